using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Outlook.Pst;
using Domino;

namespace Nsf2Pdf
{
    public partial class frmMainControl
    {
        private NotesDatabase objNotesSourceDB;
        private NotesDatabase objNotesDestDB;
        private string strNsfFileName = String.Empty;
        private string strTreePathLabel = String.Empty;
        private string strSourceFolder = String.Empty;
        private string userName = Environment.UserName;
        private int iSavingType = 5;
        private int iSubSavingType;
        private int nMailDateTimeFormat;
        private bool chkIncludeBodyCBChecked;
        private bool KillThread, bStopped, User_Selected_Close;

        // The ReadFolderStructure type and iSubSavingType of each entry of comboBoxOutputFomat:
        // PDF, MSG, EML, HTML, MHT, MBOX, DXL, EML without tasks.
        private static readonly int[] arrSavingTypes = { 5, 1, 2, 3, 3, 4, 10, 9 };
        private static readonly int[] arrSubSavingTypes = { 0, 0, 3, 0, 7, 0, 0, 0 };

        /// <summary>Gives back the first nCount bytes, copied.</summary>
        private byte[] GetBytes(byte[] byValue, int nCount)
        {
            byte[] byResult = new byte[nCount];
            Array.Copy(byValue, byResult, nCount);
            return byResult;
        }

        private string CountryCodeToString(string strCode)
        {
            return strCode;
        }

        /// <summary>What to open for a converted file: the file itself.</summary>
        private string GetRegistry(string strPath)
        {
            return strPath;
        }

        private void LoadControls()
        {
            CenterTitle();
            int.TryParse(ConfigurationManager.AppSettings["MailDateTimeFormat"], out nMailDateTimeFormat);
        }

        private void SetProgressBarValue(int nValue)
        {
            Invoke(new MethodInvoker(delegate { progBar.Value = Math.Max(progBar.Minimum, Math.Min(nValue, progBar.Maximum)); }));
        }

        /// <summary>Shows how many items of the current folder are done.</summary>
        private void TotalCount(int nCount)
        {
            Invoke(new MethodInvoker(delegate { lblNumLogFiles.Text = strTreePathLabel + " : " + nCount + " items"; }));
        }

        private void SetControlsEnabled(bool bEnabled)
        {
            foreach (Control objControl in new Control[] { btnLoadLogFile, buttonGetNsf, btnDestination, btnStart, comboBoxOutputFomat })
                objControl.Enabled = bEnabled;
        }

        /// <summary>The run is over: the controls are usable again.</summary>
        private void SetControlStatus()
        {
            if (IsDisposed) return;
            Invoke(new MethodInvoker(delegate { SetControlsEnabled(true); IsCopyInProgress = false; }));
        }

        /// <summary>Writes the conversion log, the files now in strFolder, and gives back its path.</summary>
        private string evhReturnLogFileName(string strFolder)
        {
            string[] arrFiles = Directory.GetFiles(strFolder, "*", SearchOption.AllDirectories);
            string strLogFile = Path.Combine(strFolder, "ConversionLog.txt");
            File.WriteAllLines(strLogFile, new[] { "Converted on " + DateTime.Now + " into " + strFolder }.Concat(arrFiles));
            return strLogFile;
        }

        private void buttonGetNsf_Click(object sender, System.EventArgs e)
        {
            // An empty folder leaves no row to select in PopulateFileList; that is swallowed as in
            // btnLoadLogFile_Click.
            try
            {
                if (FolderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    txtNsfPath.Text = FolderBrowserDialog1.SelectedPath;
                    PopulateFileList("Directory", null);
                }
            }
            catch { }
        }

        private void frmMainControl_Closing(object sender, FormClosingEventArgs e)
        {
            KillThread = true;
            bStopped = true;
            User_Selected_Close = true;
        }

        /// <summary>
        /// Runs on BackGroundCopierThread: a destination folder gets the chosen format, a .nsf file
        /// the imported messages, a .pst file the Notes databases or the messages.
        /// </summary>
        private void StartConversion()
        {
            string strDestination = txtDestination.Text.Trim().ToLower();
            if (strOutputKind == "Directory")
                StartPageConversion();
            else if (strDestination.EndsWith(".nsf"))
                ConvertToNSF();
            else if (strDestination.EndsWith(".pst") && fileList.Count > 0 && fileList[0].ToString().ToLower().EndsWith(".nsf"))
                StartPstConversion();
            else if (strDestination.EndsWith(".pst"))
                ConvertToPst();
            else
                SetControlStatus();
        }

        /// <summary>Writes every Notes database of the selection into one PST at txtDestination.</summary>
        private void StartPstConversion()
        {
            try
            {
                objPstWriter = PersonalStorage.Create(txtDestination.Text.Trim(), FileFormatVersion.Unicode);
                foreach (object objSource in fileList)
                {
                    if (KillThread) break;
                    ReadFolderStructure(0, null, objPstWriter.RootFolder, String.Empty, objSource.ToString(), String.Empty);
                }
                objPstWriter.Dispose();
                SetControlStatus();
                TopMostMessageBox.Show((KillThread ? "Conversion aborted." : "Conversion completed.") +
                    "\r\n\r\nView the converted files in " + txtDestination.Text.Trim(), Title);
            }
            catch (Exception ex)
            {
                SetControlStatus();
                TopMostMessageBox.Show(ex.Message, Title);
            }
        }
    }
}
