using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Nsf2Pdf.Tests
{
    public class PdfTests
    {
        private static string Run(string strCommand, string strArguments)
        {
            ProcessStartInfo objStart = new ProcessStartInfo(strCommand, strArguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process objProcess = Process.Start(objStart))
            {
                string strOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                return strOutput;
            }
        }

        [Fact]
        public void StartWritesOnePdfPerMemoWithItsHeaderTableAndAttachment()
        {
            using (Harness objHarness = new Harness())
            {
                string strDb = objHarness.Database("mail.nsf",
                    Harness.Memo("1", "Quarterly report", "2024-03-05 09:07:00", "figures.txt"),
                    Harness.Memo("2", "Lunch", "2024-03-06 12:30:00"),
                    Harness.View("($Inbox)", true, true, "1"),
                    Harness.View("Projects", true, false, "2"));
                string strOut = Path.Combine(objHarness.strWork, "out");
                Directory.CreateDirectory(strOut);
                objHarness.PickFiles(strDb);
                objHarness.Destination(strOut, true);

                var arrMessages = objHarness.Start(0);

                Assert.StartsWith("Conversion completed.", arrMessages.Single());
                string strPdf = Path.Combine(strOut, "($Inbox) - 1", "Quarterly report_05032024.pdf");
                Assert.True(File.Exists(strPdf), string.Join(", ", Directory.GetFiles(strOut, "*", SearchOption.AllDirectories)));
                Assert.True(File.Exists(Path.Combine(strOut, "Folder - Projects - 1", "Lunch_06032024.pdf")));
                Assert.Equal(new[] { "Lunch_06032024.pdf", "Quarterly report_05032024.pdf" }, Harness.FilesEnding(strOut, ".pdf"));

                string strText = Run("pdftotext", "-layout \"" + strPdf + "\" -");
                int nBody = strText.IndexOf("See the attached figures.");
                foreach (string strHeader in new[] { "Date:", "From:", "alice@example.com", "To:", "bob@example.com", "Subject:", "Quarterly report" })
                    Assert.InRange(strText.IndexOf(strHeader), 0, nBody);
                Assert.Contains("figures.txt", Run("pdfdetach", "-list \"" + strPdf + "\""));

                string strLog = File.ReadAllText(Path.Combine(strOut, "ConversionLog.txt"));
                Assert.Contains("Quarterly report_05032024.pdf", strLog);
                Assert.True(objHarness.Get<System.Windows.Forms.Button>("btnStart").Enabled);
            }
        }
    
        [Fact]
        public void EvaluationModeWritesAtMostTwentyFiveItemsOfAView()
        {
            using (Harness objHarness = new Harness())
            {
                string[] arrUnids = Enumerable.Range(1, 26).Select(n => n.ToString()).ToArray();
                string strDb = objHarness.Database("many.nsf", string.Concat(arrUnids.Select(u => Harness.Memo(u, "Memo " + u, "2024-03-05 09:07:00"))),
                    Harness.View("($Inbox)", true, true, arrUnids));
                string strOut = Path.Combine(objHarness.strWork, "out");

                objHarness.objForm.ReadFolderStructure(2, null, null, strOut, strDb, string.Empty);

                Assert.Equal(25, Harness.FilesEnding(strOut, ".abm").Length);
            }
        }

        [Fact]
        public void ClosingTheWindowEndsTheConversionAfterItsCurrentItem()
        {
            using (Harness objHarness = new Harness())
            {
                string[] arrUnids = Enumerable.Range(1, 20).Select(n => n.ToString()).ToArray();
                string strDb = objHarness.Database("many.nsf", string.Concat(arrUnids.Select(u => Harness.Memo(u, "Memo " + u, "2024-03-05 09:07:00"))),
                    Harness.View("($Inbox)", true, true, arrUnids));
                string strOut = Path.Combine(objHarness.strWork, "out");
                Directory.CreateDirectory(strOut);
                objHarness.PickFiles(strDb);
                objHarness.Destination(strOut, true);
                // The window is kept open, so that the end of the run can be seen.
                objHarness.objForm.FormClosing += (sender, e) => e.Cancel = true;

                var arrMessages = objHarness.Start(0, delegate
                {
                    while (Harness.FilesEnding(strOut, ".pdf").Length == 0) System.Windows.Forms.Application.DoEvents();
                    objHarness.objForm.Close();
                });

                Assert.StartsWith("Conversion aborted.", arrMessages.Single());
                Assert.InRange(Harness.FilesEnding(strOut, ".pdf").Length, 1, 3);
            }
        }

        [Fact]
        public void NewMailSubjectNamesFilesInEachLayout()
        {
            using (Harness objHarness = new Harness())
            {
                Aspose.Email.Mail.MailMessage objMail = new Aspose.Email.Mail.MailMessage();
                objMail.Subject = "Q1: report?";
                objMail.From = "alice@example.com";
                objMail.Date = new DateTime(2024, 3, 5, 9, 7, 3);
                string[] arrExpected = { "Q1_ report__05032024", "alice@example.com_Q1_ report__20240305", "alice@example.com_Q1_ report__05032024",
                    "05032024_alice@example.com_Q1_ report_", "20240305_09_07_03_alice@example.com_Q1_ report_", "202403050907",
                    "alice@example.com_202403050907", "03052024_Q1_ report__alice@example.com", "20240305_alice@example.com_Q1_ report_", "17", "" };
                for (int nLayout = 0; nLayout <= 10; nLayout++)
                {
                    objHarness.Set("nMailDateTimeFormat", nLayout);
                    Assert.Equal(arrExpected[nLayout], objHarness.Call("NewMailSubject", objMail, 17));
                }
            }
        }
    }
}
