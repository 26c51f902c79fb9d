/*
 * Converts the files in fileList into either a Notes database or a PST file, and builds file-name
 * text from a message's subject, sender and date. Both converters walk fileList in order and stop
 * early when bStopped is set. Each maps a file's path below strSourceFolder onto a folder in the
 * target, catches per-message failures and goes on. After the loop, each restores the controls
 * through SetControlStatus, shows the result, opens the destination's folder in Explorer and tries
 * to open the output through GetRegistry. They share form state: the file list, the source folder,
 * the destination text box, userName, and the bStopped and hasDomino flags.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Security.Cryptography;

using System.Collections.Generic;
using NReco.PdfGenerator;

using Aspose.Email;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;

using System.Net.Mail;

using Domino;

using itp = iTextSharp.text.pdf;
using icote = iTextSharp.text;
using System.Drawing.Imaging;
using System.Net.Mime;





namespace Nsf2Pdf
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {

        /// <summary>
        /// Imports every file in fileList into a new Notes database created from a template at
        /// txtDestination. Each message goes into a folder named after its path relative to the parent of
        /// strSourceFolder. A message that fails is reported and skipped, and the loop goes on.
        /// </summary>
        private void ConvertToNSF()
        {

            try
            {
                String strDBName = "";
                String strDBPath = "";
                String strVersionFolder = string.Empty;
                string strOutputFolder = "";
                string strfolder="";
                string strResult;

                /////Create Database
                try
                {
                    SetProgressBarValue(-1);
                    // A new session is created on each run and kept in objNotesSession, which the
                    // loop below uses to create streams and which is set to null at the end.
                    objNotesSession = new NotesSession();
                    objNotesSession.Initialize("");
                    strResult = objNotesSession.NotesVersion;
                    // The text from CountryCodeToString("rel") is removed before the first three
                    // characters are taken; Substring throws when fewer than three remain, which
                    // lands in the catch below and ends the conversion.
                    strResult = strResult.Replace(CountryCodeToString("rel"), "");
                    strVersionFolder = strResult.Substring(0, 3);
                    
                    if (strVersionFolder.Length > 0)
                    {
                         // Any '8' or '9' among those three characters is dropped and the rest is
                         // kept, so "9.0" would become ".0".
                         strVersionFolder  = strVersionFolder.Replace("8", "");
                         strVersionFolder  = strVersionFolder.Replace("9", "");
                    }
                }
                catch
                {
                    strDBPath = "Cannot detect Notes version.\r\nConversion cannot continue.";
                    TopMostMessageBox.Show(strDBPath, Title, MessageBoxButtons.OK);

                    SetControlStatus();

                    return;

                }

                NotesDatabase objNotesDatabase = null;
                try
                {
                    objNotesSourceDB = null;
                    objNotesDestDB = null;

                    strDBName = this.txtDestination.Text;
                    // The template path is built from the version segment; an empty segment gives
                    // "notes/data//mt-template.nsf".
                    strDBPath = "notes/data/" + strVersionFolder + "/mt-template.nsf";
                    objNotesDatabase = objNotesSession.GetDatabase("", strDBPath, true);

                    // The new database is made at the path typed in txtDestination and kept in
                    // objNotesDestDB for the document loop; a failure in opening the template,
                    // creating the copy or granting access ends the run with a message.
                    objNotesDestDB = objNotesDatabase.CreateFromTemplate("", strDBName, true, 0);
                    objNotesDestDB.GrantAccess(userName, ACLLEVEL.ACLLEVEL_READER);
                }
                catch
                {
                    strDBPath = "Cannot read path.\r\nConversion cannot continue.";

                    TopMostMessageBox.Show(strDBPath, Title, MessageBoxButtons.OK);

                    SetControlStatus();
                    
                    return;
                }

                int nflist = 0;
                for (nflist = 0; nflist < fileList.Count; nflist++)
                {
                    try
                    {
                        // The stop flag is checked at the top of each pass, so a file already
                        // being imported finishes before the loop ends.
                        if (bStopped == true) break;

                        // The offset is the last backslash of strSourceFolder, so the kept path starts
                        // with the source folder's own name. For example, with strSourceFolder
                        // "C:\mail\Export" and the file "C:\mail\Export\Inbox\a.eml", the kept
                        // text is "Export\Inbox\a.eml" and the folder is "Export\Inbox". This
                        // assumes every listed file lies under strSourceFolder.
                        int nIndex = strSourceFolder.LastIndexOf('\\');
                        strfolder =fileList[nflist].ToString().Substring(nIndex + 1);
                        nIndex = strfolder.LastIndexOf('\\');
                        if (nIndex!=-1)
                            strfolder= strfolder.Substring(0,nIndex);
                        else
                            strfolder="";
                       

                      
                            // When hasDomino is true the loop ends at index 25, so at most 25
                            // files, indexes 0 to 24, are imported.
                            if (hasDomino == true && nflist >= 25)
                            {
                                break;
                            }
                        

                        try
                        {
                            // The message is loaded and written to a temp file as a Unicode MSG
                            // under a per-index name such as temp3.eml. It is then reloaded from
                            // that copy and saved again as HTML, such as html_3.html, which
                            // becomes the body of the Notes document.
                            Aspose.Email.Mail.MailMessage mailMessage = Aspose.Email.Mail.MailMessage.Load(fileList[nflist].ToString());

                            string tempPath = System.IO.Path.GetTempPath();
                            string tempFileName = tempPath + "temp" + nflist.ToString() + ".eml";                            
                            mailMessage.Save(tempFileName, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                            try
                            {
                                Aspose.Email.Mail.MailMessage mailMessagecopy = Aspose.Email.Mail.MailMessage.Load(tempFileName);
                                string tempFileHTMLName = tempPath + "html_" + nflist.ToString() + ".html";
                                mailMessagecopy.Save(tempFileHTMLName, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                
                                // The document is built only when the HTML file was written;
                                // otherwise nothing is added for this message and no error is
                                // shown.
                                if (File.Exists(tempFileHTMLName) == true)
                                {
                                    /////Create Document
                                    String strMailTo;
                                    String strMailFrom;
                                    String strSubject;

                                    // The sender comes from the reloaded copy, while subject,
                                    // recipients and date come from the message as first loaded.
                                    strMailFrom = mailMessagecopy.From.ToString();
                                    strSubject = mailMessage.Subject;

                                    NotesStream notesStream = objNotesSession.CreateStream();
                                    NotesDocument notesDoc = objNotesDestDB.CreateDocument();
                                    // The Form item is set to Memo and Body is created as a MIME
                                    // entity whose headers carry the subject, To and From.
                                    notesDoc.ReplaceItemValue("Form", "Memo");
                                    NotesMIMEEntity notesBodyMIME = notesDoc.CreateMIMEEntity("Body");

                                    notesBodyMIME.CreateHeader("Subject").SetHeaderVal(strSubject);

                                    strMailTo = mailMessage.To.ToString();
                                    notesBodyMIME.CreateHeader("To").SetHeaderVal(strMailTo);

                                    notesBodyMIME.CreateHeader("From").SetHeaderVal(strMailFrom);
                                    
                                    notesDoc.ReplaceItemValue("PostedDate", mailMessage.Date);

                                    // The HTML temp file is streamed into the Body entity and
                                    // labelled as ISO-8859-1 HTML. The stream stays open until the
                                    // document is saved and is closed just before the temp files
                                    // are deleted.
                                    notesStream.Open(tempFileHTMLName, "");

                                    notesBodyMIME.SetContentFromBytes(notesStream, "text/html; charset=ISO-8859-1", default(MIME_ENCODING));
                                    // ConvertMime is set on the shared session only after the MIME
                                    // body has been written.
                                    objNotesSession.ConvertMime = true;  
                                    
                                    NotesRichTextItem objRichTextItem = notesDoc.CreateRichTextItem("tempbody");

                                    // Each attachment is saved into the temp folder under its file
                                    // name with colons removed, embedded into the tempbody rich
                                    // text item, and then deleted. An attachment that fails is
                                    // skipped without notice, and the others still go in.
                                    foreach(Aspose.Email.Mail.Attachment attachment in mailMessage.Attachments)
                                    {
                                        try
                                        {
                                            string attachmentPath = tempPath + System.IO.Path.GetFileName(attachment.Name.Replace(":", string.Empty));
                                            attachment.Save(attachmentPath);
                                            objRichTextItem.EmbedObject(EMBED_TYPE.EMBED_ATTACHMENT, "", attachmentPath, "tempbody");
                                            File.Delete(attachmentPath);
                                        }
                                        catch(Exception ex)
                                        {
                                        }
                                    }

                                    // The document is saved before it is filed, and PutInFolder
                                    // receives the folder computed from the file path.
                                    notesDoc.Save(true, true, false);
                                    notesDoc.PutInFolder(strfolder , true);
                                    notesStream.Close();                                    
                                    // The temp files are removed only on this success path.
                                    File.Delete(tempFileHTMLName);
                                    File.Delete(tempFileName); 
                                }
                            }
                            catch (Exception ex)
                            
                            { }
                                                            
                        }catch(Exception ex) { TopMostMessageBox.Show(fileList[nflist] + "\r\n" + ex.Message, Title); }

                        // The progress bar moves to nflist + 1 whether the message was imported,
                        // failed silently in the inner block, or was reported by the outer one. A
                        // failure while loading or writing the MSG copy shows the file path with
                        // the error text.
                        SetProgressBarValue(nflist + 1);
                    }catch(Exception ex) { }


                }



                /////Release COM Object
                try
                {
                    // The Notes objects are only dereferenced here; the shown code closes none of
                    // them.
                    objNotesSourceDB = null;
                    objNotesDestDB = null;
                    objNotesDatabase = null;
                    objNotesSession = null;
                }
                catch (Exception ex)
                {
                }

                // bStopped picks the first part of the report, and the destination path is
                // appended in both cases.
                if (bStopped)/////Stop Button Click
                    strResult = "Stopped.\r\nWork complete!\r\n";
                else
                    strResult = "Messages have been successfully imported,";
                strResult += " pls. check " + this.txtDestination.Text.Trim();

                int nLastSlash;
                // The output folder keeps the trailing backslash, so "C:\out\mail.nsf" gives
                // "C:\out\". Without a backslash it stays empty, and the Directory.Exists check
                // below skips Explorer.
                nLastSlash = this.txtDestination.Text.LastIndexOf('\\');

                if (nLastSlash != -1)
                {
                    strOutputFolder = this.txtDestination.Text.Remove(nLastSlash + 1);
                    
                }
                SetControlStatus();

                TopMostMessageBox.Show(strResult, Title);

                // When hasDomino is true, a second message box follows the result.
                if(hasDomino == true)
                {
                    strResult = "Please contact support@vendor.example to get paid full version.";

                    DialogResult result2 = TopMostMessageBox.Show(strResult, Title);
                }



                if (Directory.Exists(strOutputFolder))
                {
                    Process.Start("explorer.exe", strOutputFolder);
                }
                

                // Any failure in GetRegistry or in starting its result is ignored, since the
                // import has already finished.
                try
                {
                    /////Open Notes Database
                    Process.Start(GetRegistry(txtDestination.Text.Trim()));
                }
                catch (Exception ex)
                {
                }

            }
            catch (System.Exception ex)
            {
                // An error not caught by the inner handlers is shown, and the controls are
                // restored.
                MessageBox.Show(ex.Message);
                SetControlStatus();
            }
        }

        /// <summary>
        /// Builds a Unicode PST at txtDestination. It recreates the folder tree under a top folder named
        /// after the last segment of strSourceFolder, then adds a fixed set of standard folders.
        /// </summary>
        private void ConvertToPst()
        {
            PersonalStorage objPersonalStorage = null;
            try
            {
                // PersonalStorage.Create writes the file at the trimmed destination path; if this
                // throws, the outer catch sees objPersonalStorage still null and skips disposing
                // it.
                objPersonalStorage = PersonalStorage.Create(this.txtDestination.Text.Trim(), Aspose.Email.Outlook.Pst.FileFormatVersion.Unicode);
                // The store's display name is set to userName.
                objPersonalStorage.Store.ChangeDisplayName(userName);

                // These names are created under the root after all messages are added, and only if
                // they are not already present.
                ArrayList arrFolders = new ArrayList();
                arrFolders.Add("Deleted Item");
                arrFolders.Add("Deleted Items");
                arrFolders.Add("Sent Item");
                arrFolders.Add("Sent Items");
                arrFolders.Add("Calendar");
                arrFolders.Add("Contacts");
                arrFolders.Add("Task");


               
                int nSourceLength = strSourceFolder.Length;

                int nflist = 0;
                for (nflist = 0; nflist < fileList.Count; nflist++)
                {
                    // The stop flag is checked before the folder work, so a stop leaves the
                    // current file's folders uncreated.
                    if (bStopped == true) break;

                    Aspose.Email.Outlook.Pst.FolderInfo pst_folder = null;

                    string strPstFolder = string.Empty;
                    // The top folder is worked out again on every pass. It is named after the last
                    // segment of strSourceFolder and created as a predefined Inbox-type folder; if
                    // creation throws, the store's predefined Inbox is used instead.
                    int nStart = strSourceFolder.LastIndexOf('\\');
                    if (nStart != -1)
                    {
                        strPstFolder = strSourceFolder.Substring(nStart + 1);
                        try
                        {
                            pst_folder = objPersonalStorage.CreatePredefinedFolder(strPstFolder, StandardIpmFolder.Inbox);
                        }
                        catch (Exception ex)
                        {
                            pst_folder = objPersonalStorage.GetPredefinedFolder(StandardIpmFolder.Inbox);
                        }
                    }
                    else
                        pst_folder = objPersonalStorage.CreatePredefinedFolder("Deleted Item", StandardIpmFolder.Inbox);


                    // nSourceLength is the full length of strSourceFolder, so name is the path relative to
                    // the source folder. For example, "Inbox\Sub\a.eml" walks through Inbox and
                    // then Sub, leaving "a.eml".
                    string name = fileList[nflist].ToString().Substring(nSourceLength + 1);
                    // The walk runs only when strSourceFolder contains a backslash and reuses
                    // nStart as its loop test; otherwise messages from nested paths all land in
                    // the top folder.
                    nStart = strSourceFolder.LastIndexOf('\\');
                    if (nStart != -1)
                        while (nStart != -1)
                        {
                            // Each pass takes the next path segment; when none is left, name holds
                            // only the file name.
                            nStart = name.IndexOf('\\');
                            if (nStart == -1)
                                break;

                            string sub_name = name.Substring(0, nStart);
                            // An existing subfolder with the segment's name is reused, so files
                            // from the same directory share one folder.
                            Aspose.Email.Outlook.Pst.FolderInfo subf = pst_folder.GetSubFolder(sub_name);
                            if (subf == null)
                                pst_folder = pst_folder.AddSubFolder(sub_name);
                            else
                                pst_folder = subf;
                            name = name.Remove(0, nStart + 1);
                        }

                    // This check comes after the folder walk, so the folders for the file at index
                    // 25 are created before the loop ends; at most 25 messages are added.
                    if (hasDomino == true && nflist >= 25)
                    {
                        break;
                    }

                    
                    

                    try
                    {
                        if (pst_folder != null)
                        {
                            // Each file is loaded, converted to a MAPI message and added to the
                            // folder reached by the walk. A failure shows the file path and error
                            // text, and the loop goes on.
                            Aspose.Email.Mail.MailMessage mailMessage = Aspose.Email.Mail.MailMessage.Load(fileList[nflist].ToString());
                            Aspose.Email.Outlook.MapiMessage mapiMessage = Aspose.Email.Outlook.MapiMessage.FromMailMessage(mailMessage);
                            pst_folder.AddMessage(mapiMessage);                                
                        }
                    }
                    catch(Exception ex) { TopMostMessageBox.Show(fileList[nflist] + "\r\n" + ex.Message, Title); }

                    SetProgressBarValue(nflist + 1);
                }
                

                // This runs also after a stop or the hasDomino break, so the listed folders are
                // present in every finished PST.
                foreach (string sMapiFolderName in arrFolders)
                {
                    if (objPersonalStorage.RootFolder.GetSubFolder(sMapiFolderName) == null)
                        objPersonalStorage.RootFolder.AddSubFolder(sMapiFolderName);
                }

                // The store is disposed before the report, and so before Explorer or the program
                // from GetRegistry is started.
                objPersonalStorage.Dispose();
                
                string strResult;
                if (bStopped)/////Stop Button Click
                    strResult = "Stopped.\r\nWork complete!\r\n";
                else
                    strResult = "Messages have been successfully imported,";
                strResult += " pls. check " + this.txtDestination.Text.Trim();

                string strOutputFolder = "";

                int nLastSlash;
                // The output folder is cut at the last backslash in the same way as in
                // ConvertToNSF, keeping the backslash.
                nLastSlash = this.txtDestination.Text.LastIndexOf('\\');

                if (nLastSlash != -1)
                {
                    strOutputFolder = this.txtDestination.Text.Remove(nLastSlash + 1);
                    
                }


                SetControlStatus();

                TopMostMessageBox.Show(strResult, Title);


                if(hasDomino == true)
                {
                    strResult = "Please contact support@vendor.example to get paid full version.";

                    DialogResult result2 = TopMostMessageBox.Show(strResult, Title);
                }


                if (Directory.Exists(strOutputFolder))
                {
                    Process.Start("explorer.exe", strOutputFolder);
                }

                try
                {
                    // A failure to open the PST through GetRegistry is ignored.
                    Process.Start(GetRegistry(txtDestination.Text.Trim()));
                } catch(Exception ex) { }
            }
            catch (System.Exception ex)
            {
                // The store is disposed only if creation succeeded, and the controls are restored
                // before the error is shown.
                if (objPersonalStorage != null) objPersonalStorage.Dispose();
                SetControlStatus();
                MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Builds a name with no extension from the message's subject, sender and date, in the
        /// layout chosen by nMailDateTimeFormat; values outside 0 to 9 give an empty string. Each
        /// part is read in its own try block, so a part that throws stays empty and the rest is
        /// still used.
        /// </summary>
        string NewMailSubject(Aspose.Email.Mail.MailMessage mailMessage, int CounterMail)
        {
            string strFileName = string.Empty;
            String strSubject = "";
            String strName = "";
            String strDay = "";
            String strMonth = "";
            String strYear = "";
            String strHour = "";
            String strMinute = "";
            String strSecond = "";

            try
            {
                // An empty subject stays "". Characters Windows forbids in file names, plus tab
                // and newline, become underscores, so "Re: Q1/Q2" becomes "Re_ Q1_Q2".
                if (mailMessage.Subject.Length > 0)
                {

                    strSubject = mailMessage.Subject;
                    strSubject = strSubject.Replace(':', '_');
                    strSubject = strSubject.Replace('*', '_');
                    strSubject = strSubject.Replace('?', '_');
                    strSubject = strSubject.Replace('>', '_');
                    strSubject = strSubject.Replace('<', '_');
                    strSubject = strSubject.Replace('|', '_');
                    strSubject = strSubject.Replace('"', '_');
                    strSubject = strSubject.Replace('\\', '_');
                    strSubject = strSubject.Replace('/', '_');
                    strSubject = strSubject.Replace('\t', '_');
                    strSubject = strSubject.Replace('\n', '_');
                }
            }
            catch
            {
            }

            try
            {
                // The sender text is trimmed first and then goes through the same replacements as
                // the subject.
                if (mailMessage.From.ToString().Length > 0)
                {
                    strName = mailMessage.From.ToString();
                    strName = strName.Trim();

                    strName = strName.Replace(':', '_');
                    strName = strName.Replace('*', '_');
                    strName = strName.Replace('?', '_');
                    strName = strName.Replace('>', '_');
                    strName = strName.Replace('<', '_');
                    strName = strName.Replace('|', '_');
                    strName = strName.Replace('"', '_');
                    strName = strName.Replace('\\', '_');
                    strName = strName.Replace('/', '_');
                    strName = strName.Replace('\t', '_');
                    strName = strName.Replace('\n', '_');
                }
            }
            catch
            { }

            // Date parts but the year have two digits. For example, 5 March 2024 gives "05032024"
            // in layout 0, and 9:07 gives "0907" in layouts 5 and 6.
            try
            {
                strDay = mailMessage.Date.Day.ToString("00");
                strMonth = mailMessage.Date.Month.ToString("00");
                // Unlike the other parts, the year is written with as many digits as it has.
                strYear = mailMessage.Date.Year.ToString();

                strHour = mailMessage.Date.Hour.ToString("00");
                strMinute = mailMessage.Date.Minute.ToString("00");
                strSecond = mailMessage.Date.Second.ToString("00");
            }
            catch
            { }


            // For a message from "Sales" with subject "Plan" dated 5 March 2024 at 09:07:02,
            // layout 1 gives "Sales_Plan_20240305" and layout 4 gives
            // "20240305_09_07_02_Sales_Plan". Layout 9 ignores the message and returns only
            // CounterMail, such as "12".
            if (nMailDateTimeFormat == 0)
                strFileName = strSubject + "_" + strDay + strMonth + strYear;
            else if (nMailDateTimeFormat == 1)
                strFileName = strName + "_" + strSubject + "_" + strYear + strMonth + strDay;
            else if (nMailDateTimeFormat == 2)
                strFileName = strName + "_" + strSubject + "_" + strDay + strMonth + strYear;
            else if (nMailDateTimeFormat == 3)
                strFileName = strDay + strMonth + strYear + "_" + strName + "_" + strSubject;
            else if (nMailDateTimeFormat == 4)
                strFileName = strYear + strMonth + strDay + "_" + strHour + "_" + strMinute + "_" + strSecond + "_" + strName + "_" + strSubject;
            else if (nMailDateTimeFormat == 5)
                strFileName = strYear + strMonth + strDay + strHour + strMinute;
            else if (nMailDateTimeFormat == 6)
                strFileName = strName + "_" + strYear + strMonth + strDay + strHour + strMinute;
            else if (nMailDateTimeFormat == 7)
                strFileName = strMonth + strDay + strYear + "_" + strSubject + "_" + strName;
            else if (nMailDateTimeFormat == 8)
                strFileName = strYear + strMonth + strDay + "_" + strName + "_" + strSubject;
            else if (nMailDateTimeFormat == 9)
                strFileName = CounterMail.ToString();


            return strFileName;
        }

    }
}
