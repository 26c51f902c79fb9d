/*
 * Runs a batch conversion over fileList. For each source it creates a destination subfolder named
 * after the text after the source's last backslash, then hands the source and that subfolder to
 * ReadFolderStructure with iSavingType. An exception on one source is shown and the loop goes on
 * to the next. Afterwards it resets the controls, reports whether the run was aborted or
 * completed, opens Explorer and opens the log.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using Aspose.Email.Outlook;
using System.Diagnostics;
using System.Linq;

namespace Nsf2Pdf
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        /// <summary>
        /// Converts each source in fileList into its own subfolder of the destination folder,
        /// then reports the result, opens the destination folder in Explorer and opens the
        /// conversion log.
        /// </summary>
        private void StartPageConversion()
        {
            try
            {
                int j;
                for (j = 0; j < fileList.Count; j++)
                {
                    try
                    {
                        // KillThread is only checked before each source starts, so an abort takes
                        // effect once the current ReadFolderStructure call returns.
                        if (KillThread)
                        {
                            break;
                        }

                        string strLastDir = string.Empty;
                        // For example, "C:\data\mail.nsf" gives strLastDir "mail.nsf". A path with
                        // no backslash leaves it empty, so strDir1 ends in a backslash and output
                        // lands in the destination folder itself.
                        int nPath = fileList[j].ToString().LastIndexOf('\\');
                        if (nPath != -1) strLastDir = fileList[j].ToString().Substring(nPath + 1);

                        string strDir1 = txtDestination.Text + "\\" + strLastDir;
                        System.IO.Directory.CreateDirectory(strDir1);
                        ReadFolderStructure(iSavingType, null, null, strDir1, fileList[j].ToString(), strLastDir);

                    }
                    catch (Exception ex)
                    {
                        TopMostMessageBox.Show(fileList[j] + "\r\n" + ex.Message, Title);
                    }
                }

                string strMsg;
                // KillThread still being true after the loop is what marks the run as aborted.
                if (KillThread) strMsg = "Conversion aborted.";
                else strMsg = "Conversion completed.";

                strMsg += "\r\n\r\nView the converted files in "+ txtDestination.Text.Trim();
                // The destination is captured before SetControlStatus runs, and it is what the later
                // Directory.Exists check and Explorer use.
                string strDestinationFolder = txtDestination.Text;
                SetControlStatus();

                TopMostMessageBox.Show(strMsg, Title);

                if (chkIncludeBodyCBChecked)
                {
                    strMsg = @"Inline Images extracted from the .eml files can be " +
                        @"viewed in the folder \2.inlineimages." +
                        @"It the internal ref is always \2.inlineimages\messageitems\.";
                    TopMostMessageBox.Show(strMsg, Title);
                }
                if (Directory.Exists(strDestinationFolder))
                {
                    Process.Start("Explorer.exe", strDestinationFolder);
                }
                // Opening the log is best effort: any exception from evhReturnLogFileName or
                // Process.Start is ignored.
                try
                {
                    Process.Start(evhReturnLogFileName(txtDestination.Text.Trim()));
                }
                catch
                {
                }

            }
            catch (Exception ex)
            {
                // Only errors outside the per-source catch reach this handler.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }



    }
}
