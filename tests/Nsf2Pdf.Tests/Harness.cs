using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nsf2Pdf.Tests
{
    /// <summary>
    /// The program's main window, shown as the program shows it, with its private members reached
    /// by name.
    /// </summary>
    public sealed class Harness : IDisposable
    {
        public readonly frmMainControl objForm = new frmMainControl();
        public readonly string strWork = Path.Combine(Path.GetTempPath(), "nsf2pdf-test-" + Guid.NewGuid().ToString("N"));

        public Harness()
        {
            Directory.CreateDirectory(strWork);
            // The Notes import makes its template under the current folder.
            Directory.SetCurrentDirectory(strWork);
            objForm.Show();
            Application.DoEvents();
        }

        public T Get<T>(string strName)
        {
            return (T)Field(strName).GetValue(objForm);
        }

        public void Set(string strName, object objValue)
        {
            Field(strName).SetValue(objForm, objValue);
        }

        public object Call(string strName, params object[] arrArgs)
        {
            MethodInfo objMethod = typeof(frmMainControl).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == strName && m.GetParameters().Length == arrArgs.Length);
            return objMethod.Invoke(objForm, arrArgs);
        }

        private static FieldInfo Field(string strName)
        {
            return typeof(frmMainControl).GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        /// <summary>Runs the action, closing each message box it shows (or pressing Yes); gives back their texts.</summary>
        public List<string> AnsweringMessageBoxes(Action objAction, bool bYes = false)
        {
            List<string> arrTexts = new List<string>();
            Timer objTimer = new Timer { Interval = 100 };
            objTimer.Tick += delegate
            {
                foreach (Form objBox in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    arrTexts.Add((string)objBox.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objBox));
                    if (bYes) objBox.AcceptButton.PerformClick();
                    else objBox.Close();
                }
            };
            objTimer.Start();
            try
            {
                objAction();
            }
            finally
            {
                objTimer.Stop();
            }
            return arrTexts;
        }

        /// <summary>
        /// Chooses the format and presses Start, runs objWhileRunning, then waits for the conversion
        /// thread, closing the message boxes it shows; gives back their texts.
        /// </summary>
        public List<string> Start(int nFormat, Action objWhileRunning = null)
        {
            return AnsweringMessageBoxes(delegate
            {
                Get<ComboBox>("comboBoxOutputFomat").SelectedIndex = nFormat;
                Call("btnStart_Click", null, EventArgs.Empty);
                if (objWhileRunning != null) objWhileRunning();
                System.Threading.Thread objThread = Get<System.Threading.Thread>("BackGroundCopierThread");
                while (objThread.IsAlive)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Application.DoEvents();
            });
        }

        /// <summary>Chooses the destination as btnDestination_Click does: a folder, or a file.</summary>
        public void Destination(string strPath, bool bFolder)
        {
            Get<TextBox>("txtDestination").Text = strPath;
            Set("strOutputKind", bFolder ? "Directory" : "File");
        }

        /// <summary>Picks files as the open dialog hands them to PopulateFileList.</summary>
        public void PickFiles(params string[] arrFiles)
        {
            Call("PopulateFileList", "Waiting", arrFiles);
        }

        public void Dispose()
        {
            objForm.Dispose();
            try
            {
                if (Environment.GetEnvironmentVariable("KEEP") == null) Directory.Delete(strWork, true);
            }
            catch { }
        }

        /// <summary>A memo document of the Notes stand-in's database file; strFrom is XML text.</summary>
        public static string Memo(string strUnid, string strSubject, string strPostedDate, string strAttachment = null, string strFrom = "alice@example.com", string strContent = "Q1: 42")
        {
            string strFile = strAttachment == null ? string.Empty :
                "<attachment name='" + strAttachment + "'>" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strContent)) + "</attachment>";
            return "<document unid='" + strUnid + "'><item name='Form'>Memo</item><item name='Subject'>" + strSubject + "</item>" +
                "<item name='From'>" + strFrom + "</item><item name='SendTo'>bob@example.com</item>" +
                "<item name='PostedDate'>" + strPostedDate + "</item><item name='Body'>See the attached figures.</item>" + strFile + "</document>";
        }

        /// <summary>A view (or folder) of the Notes stand-in that holds the documents named.</summary>
        public static string View(string strName, bool bFolder, bool bDefault, params string[] arrUnids)
        {
            return "<view name='" + strName + "' folder='" + (bFolder ? "true" : "false") + "' default='" + (bDefault ? "true" : "false") + "'>" +
                string.Concat(arrUnids.Select(u => "<entry unid='" + u + "'/>")) + "</view>";
        }

        public string Database(string strName, params string[] arrParts)
        {
            string strPath = Path.Combine(strWork, strName);
            File.WriteAllText(strPath, "<database>" + string.Concat(arrParts) + "</database>");
            return strPath;
        }

        /// <summary>Every file under the folder whose name ends in strEnding, by name.</summary>
        public static string[] FilesEnding(string strFolder, string strEnding)
        {
            return Directory.GetFiles(strFolder, "*", SearchOption.AllDirectories).Where(f => f.EndsWith(strEnding))
                .Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }
    }
}
