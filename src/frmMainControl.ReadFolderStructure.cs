/*
 * Exports the views of a Notes database to another mail format. It opens the database at
 * strTreePath through a Domino COM session and walks its views in order. Views whose name or first
 * document matches a known pattern get a display name, and from it a target folder: a PST
 * subfolder under folderInfo_Write, or a directory under folderPath. Each document in those views
 * is then turned into a contact, calendar entry or mail message and written in the form
 * iSavingType selects: PST items, MSG, HTML/MHTML, EML, mbox, PDF or DXL. The shared flag
 * User_Selected_Close is checked before each view and each item, so either loop can stop early.
 * TotalCount receives the running item number, and %TEMP%\Res is wiped and reused as the staging
 * area for every view.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using Aspose.Email.Formats.Mbox;


namespace Nsf2Pdf
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        /// <summary>
        /// Converts one database. iSavingType picks the target format: 0 adds items to the PST
        /// folder tree under folderInfo_Write (with objPstWriter as its root), and the other values
        /// write files under folderPath. strTreePath is the database path given to GetDatabase, and
        /// it is also shown in the error box if the database cannot be read. strCurrentFolder is
        /// overwritten with each view's folder name before it is read, so the value passed in has
        /// no effect. folderInfo_Write and folderPath are reassigned while target folders are
        /// built, and are reset from saved copies at the start of each view.
        /// </summary>
        public void ReadFolderStructure(int iSavingType, Aspose.Email.Formats.Mbox.MboxrdStorageReader objMStorageReader, Aspose.Email.Outlook.Pst.FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
        {
            // The outer catch swallows anything that escapes the inner handler, including an
            // exception thrown while the error box is being shown.
            try
            {
                // Reports a count of zero before any view is read. Later calls pass the running,
                // 1-based item number of the current view.
                TotalCount(0);

                // Copies of the caller's PST folder and output path. Each view restores
                // folderInfo_Write and folderPath from these before descending into its own
                // subfolders. Without that, each view would nest inside the folder built for the
                // one before it.
                Aspose.Email.Outlook.Pst.FolderInfo folderInfo_WriteChild = folderInfo_Write;
                string folderPathChild = folderPath;

                try
                {
                    // The session is created and initialized before the database is opened,
                    // because GetDatabase is only called on an initialized session.
                    Domino.NotesSession notesSession = null;
                    notesSession = new Domino.NotesSessionClass();
                    notesSession.Initialize("");

                    // Opens the database named by strTreePath. Its FileName is kept in
                    // strNsfFileName, which other members of the form can read.
                    Domino.NotesDatabase notesDb = notesSession.GetDatabase("", strTreePath, false);
                    strNsfFileName = notesDb.FileName;
                    // The COM property returns an object array. If the cast yields null, reading
                    // Length throws, and the message box below reports the database path.
                    object[] views = notesDb.Views as object[];

                    // Views are handled one at a time, in the order the database returns them. All
                    // state declared inside this loop is rebuilt for each view.
                    for (int i = 0; i < views.Length; i++)
                    {
                        // Cancelling stops before the next view starts. Folders and files already
                        // written for earlier views are kept.
                        if (User_Selected_Close)
                        {
                            break;
                        }

                        // These flags choose which branch converts this view's documents:
                        // contacts, then calendar, then tasks. If none is set, the documents are
                        // treated as mail.
                        bool blnContacts = false;
                        bool blnCalendar = false;
                        bool blnTasks = false;
                        // Counts items processed in this view. It is incremented before each item,
                        // so the first item is 1. It is used in temporary and output file names,
                        // and in the 25-item limit.
                        int iCntItems = 0;

                        // Path.GetTempPath ends with a directory separator, so appending "Res"
                        // gives a folder directly inside the temp directory, such as %TEMP%\Res.
                        string strResTempPath = System.IO.Path.GetTempPath();
                        strResTempPath += "Res";
                        // The staging folder is deleted with all its content and created again for
                        // every view. Files staged for the previous view are therefore gone before
                        // this one starts. Any IO failure is swallowed, and the view goes on with
                        // whatever the folder then holds.
                        try
                        {
                            if (!System.IO.Directory.Exists(strResTempPath))
                            {
                                System.IO.Directory.CreateDirectory(strResTempPath);
                            }
                            else
                            {
                                System.IO.Directory.Delete(strResTempPath, true);
                                System.IO.Directory.CreateDirectory(strResTempPath);
                            }
                        }
                        catch { }

                        // Memo is the subfolder that extracted mail attachments go to. Res was
                        // just deleted recursively, so normally this only creates it. The else
                        // branch covers a Memo folder that survived a failed delete.
                        string strResMemoPath = strResTempPath;
                        strResMemoPath += "\\Memo";
                        try
                        {
                            if (!System.IO.Directory.Exists(strResMemoPath))
                            {
                                System.IO.Directory.CreateDirectory(strResMemoPath);
                            }
                            else
                            {
                                System.IO.Directory.Delete(strResMemoPath, true);
                                System.IO.Directory.CreateDirectory(strResMemoPath);
                            }
                        }
                        catch { }

                        string strDisplayName = string.Empty;
                        string strFormulaValue2 = string.Empty;
                        // The same navigator entry found here starts the item loop further down.
                        // The first document is therefore both probed for $TEXT and converted as
                        // item 1.
                        Domino.NotesView notesView = views[i] as Domino.NotesView;

                        // Positions on the view's first document. notesViewEntry is advanced later
                        // with GetNextDocument, and the item loop ends when it becomes null.
                        Domino.NotesViewNavigator notesViewNav = notesView.CreateViewNav(0);
                        Domino.NotesViewEntry notesViewEntry = notesViewNav.GetFirstDocument();

                        Domino.NotesDocument notesDocFirst;
                        Domino.NotesItem notesItemText;
                        try
                        {
                            // The trimmed $TEXT item of the first document becomes a hint used
                            // with the view name: values such as "Inbox", "Appt" and "Folder"
                            // steer the naming and classification below. An empty view, or a
                            // document without that item, throws here, and the hint stays empty.
                            notesDocFirst = notesViewEntry.Document;
                            notesItemText = notesDocFirst.GetFirstItem("$TEXT");
                            if (notesItemText.Text != null) strFormulaValue2 = notesItemText.Text.ToString().Trim();
                        }
                        catch { }

                        try
                        {
                            string strNameTemp = string.Empty;

                            // Only the views matched below get a non-empty name, in the form
                            // "<name> - <EntryCount> - True". For example, a view "Inbox" holding
                            // 12 documents gives "Inbox - 12 - True". Any other view keeps an
                            // empty name and is skipped entirely further down.
                            if (notesView.IsFolder)
                            {
                                // Folders that are the default view, or are named ($Sent),
                                // ($Calendar) or ($All), keep their bare name. Every other folder
                                // gets the "Folder - " prefix below.
                                if (notesView.IsDefaultView || (notesView.Name == "($Sent)" || notesView.Name == "($Calendar)" || notesView.Name == "($All)"))
                                {
                                    strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                                }
                                else
                                {
                                    // A folder "Work" with 7 entries becomes "Folder - Work - 7 -
                                    // True". The prefix later puts it through the "folder" test
                                    // that classifies views as mail.
                                    strNameTemp = "Folder - " + notesView.Name + " - " + notesView.EntryCount + " - True";
                                }
                            }
                            else if (notesView.Name == "Inbox")
                            {
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "Calendar")
                            {
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "($Sent)")
                            {
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "($Calendar)")
                            {
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "($All)")
                            {
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "($Inbox)" || strFormulaValue2 == "Inbox")
                            {
                                // Matches either the hidden inbox view by name, or any view whose
                                // first document's $TEXT is exactly "Inbox".
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "($Locations)")
                            {
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }
                            else if (notesView.Name == "($GroupFolders)" && strFormulaValue2 == "Folder")
                            {
                                // ($GroupFolders) is only taken when its first document's $TEXT is
                                // "Folder". Otherwise it falls through with an empty name and is
                                // skipped.
                                strNameTemp = notesView.Name + " - " + notesView.EntryCount + " - True";
                            }

                            // Stays empty when no branch matched, or when reading the view's
                            // properties threw inside the try.
                            strDisplayName = strNameTemp;
                        }
                        catch { }

                        string strFolderName = string.Empty;
                        string strFolderName2 = string.Empty;
                        try
                        {
                            // Cuts the trailing " - True" at the last " - ". "Inbox - 12 - True"
                            // becomes "Inbox - 12", so the entry count stays part of the folder
                            // name. An empty display name makes LastIndexOf return -1, and
                            // Substring(0, -1) throws.
                            strFolderName2 = strDisplayName.Substring(0, strDisplayName.LastIndexOf(" - "));
                        }
                        catch
                        {
                            // A failed cut leaves this empty, and the check below then falls back
                            // to the full display name.
                            strFolderName2 = string.Empty;
                        }

                        // A display name with no " - " would be used whole. When the display name
                        // is empty, both values are empty and the view is skipped.
                        if (strFolderName2.Length > 0)
                        {
                            strFolderName = strFolderName2;
                        }
                        else
                        {
                            strFolderName = strDisplayName;
                        }

                        try
                        {
                            // Views that got no name are not converted, and their navigator is
                            // never advanced past the first entry.
                            if (strFolderName.Length > 0)
                            {
                                try
                                {
                                    string strMsgClassTemp = strFolderName;

                                    // The checks run in this order and the first match wins. A
                                    // lowercase name containing "folder", "inbox", "sent" or
                                    // "all", or the hint "Inbox", leaves both flags false, which
                                    // means mail. For example "Folder - Calendar - 3" is mail,
                                    // because "folder" is tested before "calendar". "Calendar - 8"
                                    // sets the calendar flag.
                                    if (strMsgClassTemp.ToLower().Trim().Contains("folder") || strMsgClassTemp.ToLower().Trim().Contains("inbox") || strMsgClassTemp.ToLower().Trim().Contains("sent") || strMsgClassTemp.ToLower().Trim().Contains("all") || strFormulaValue2 == "Inbox")
                                    {
                                    }
                                    else if (strMsgClassTemp.ToLower().Trim().Contains("calendar") || strFormulaValue2 == "Appt")
                                    {
                                        blnCalendar = true;
                                    }
                                    else if (strMsgClassTemp.ToLower().Trim().Contains("contacts") || strFormulaValue2 == "Folder")
                                    {
                                        // Set by a name containing "contacts", or by the hint
                                        // "Folder" when none of the mail words above matched.
                                        blnContacts = true;
                                    }
                                }
                                catch
                                { }

                                try
                                {
                                    // Restores the caller's targets, so each view's folder path is
                                    // resolved from the same root rather than from where the
                                    // previous view ended.
                                    folderInfo_Write = folderInfo_WriteChild;
                                    folderPath = folderPathChild;

                                    strCurrentFolder = strFolderName;

                                    string strSubStr = strCurrentFolder;
                                    // Keeps only the last 40 characters for the label, prefixed
                                    // with "...". A 50-character name loses its first 10
                                    // characters and becomes 43 characters long. Shorter names are
                                    // shown unchanged.
                                    if (strSubStr.Length > 40)
                                    {
                                        strSubStr = strSubStr.Remove(0, strSubStr.Length - 40);
                                        strSubStr = "..." + strSubStr;
                                    }
                                    // Only the shortened text is stored in strTreePathLabel. The
                                    // full name stays in strCurrentFolder and drives the folder
                                    // building.
                                    strTreePathLabel = strSubStr;

                                    string strTempLine = strCurrentFolder;
                                    // Starts at 1, not -1, so the file-based loop below is entered
                                    // at least once for non-PST formats. The PST loop overwrites
                                    // this value as it scans for separators.
                                    int iParent_SubFolder = 1;
                                    // PST target only. The folder name is split at backslashes,
                                    // and one PST folder level is reused or created per segment.
                                    // folderInfo_Write ends up pointing at the deepest level,
                                    // which is where this view's items are added.
                                    while (iSavingType == 0)// For Converting to PST only
                                    {
                                        // A backslash marks a parent segment. Without one, the
                                        // else branch below handles the last, or only, segment and
                                        // leaves the loop.
                                        iParent_SubFolder = strTempLine.IndexOf("\\");
                                        if (iParent_SubFolder != -1)
                                        {
                                            string strSubString2 = strTempLine.Substring(0, iParent_SubFolder);
                                            try
                                            {
                                                // Parent segments lose their last " - " part. "Mail
                                                // - 3" becomes "Mail". A segment without " - " makes
                                                // Substring throw, the catch ignores it, and the
                                                // segment is kept whole.
                                                strSubString2 = strSubString2.Substring(0, strSubString2.LastIndexOf(" - "));
                                            }
                                            catch { }

                                            // Everything from the first '!' onward is dropped from
                                            // the segment. "Projects!x" becomes "Projects".
                                            int iIndex = strSubString2.IndexOf('!', 0);
                                            if (iIndex != -1)
                                                strSubString2 = strSubString2.Remove(iIndex, strSubString2.Length - iIndex);

                                            string strCheckMailTemp = strSubString2;
                                            // An existing subfolder of that name is reused. A new
                                            // one is only created when the lookup returns null, so
                                            // several views that share a parent segment end up
                                            // under one PST folder.
                                            Aspose.Email.Outlook.Pst.FolderInfo folderInfo_SubFolder2 = folderInfo_Write.GetSubFolder(strSubString2, true);
                                            if (folderInfo_SubFolder2 == null)
                                            {
                                                // A new folder's type is chosen from the lowercase
                                                // segment's ending, testing the suffixes in order.
                                                // Segments ending in "spam" get the "IPF.StickyNote"
                                                // class.
                                                if (strCheckMailTemp.ToLower().EndsWith("spam"))
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.StickyNote");
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("contacts") || blnTasks)
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Task");
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("drafts"))
                                                {
                                                    // Directly under the PST root, a "drafts" segment is
                                                    // created as the store's predefined Drafts folder
                                                    // under the segment name. If that call throws, a
                                                    // plain "IPF.Note" subfolder is added instead. Below
                                                    // the root it is always a plain note folder.
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strSubString2, StandardIpmFolder.Drafts);
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("sent"))
                                                {
                                                    // At the root, a "sent" segment becomes the
                                                    // predefined Sent Items folder. If creating it
                                                    // throws, the existing predefined Sent Items folder
                                                    // is used instead, rather than a new subfolder.
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strSubString2, StandardIpmFolder.SentItems);
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = objPstWriter.GetPredefinedFolder(StandardIpmFolder.SentItems);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("contacts"))
                                                {
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strSubString2, StandardIpmFolder.Notes);
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("tasks") || strCheckMailTemp.ToLower().EndsWith("to do"))
                                                {
                                                    // Segments ending in "tasks" or "to do" become the
                                                    // predefined Tasks folder at the root, with the same
                                                    // "IPF.Note" fallback as drafts.
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strSubString2, StandardIpmFolder.Tasks);
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("calendar"))
                                                {
                                                    // At the root, "calendar" segments become the
                                                    // predefined Appointments folder. Deeper down, or if
                                                    // that call throws, they become a plain note folder.
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strSubString2, StandardIpmFolder.Appointments);
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Note");
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("calendar") || blnCalendar)
                                                {
                                                    // Reached when the segment does not end in
                                                    // "calendar" but the view was classified as
                                                    // calendar. The folder gets the "IPF.Appointment"
                                                    // class.
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Appointment");
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("all") || blnContacts)
                                                {
                                                    // Segments ending in "all", or any segment of a view
                                                    // flagged as contacts, get the "IPF.Contact" class.
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2, "IPF.Contact");
                                                }
                                                else
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strSubString2);
                                            }
                                            else
                                            {
                                                // The existing folder becomes the parent for the
                                                // next segment, and nothing is created.
                                                folderInfo_Write = folderInfo_SubFolder2;
                                            }
                                            // Drops the segment just handled and its backslash.
                                            // "Mail\Archive - 4" leaves "Archive - 4" for the next
                                            // pass.
                                            strTempLine = strTempLine.Remove(0, iParent_SubFolder + 1);

                                        }
                                        else
                                        {
                                            // The last segment is only cut at '!'. Unlike parent
                                            // segments, it keeps its " - count" part, so "Inbox -
                                            // 12" is looked up and created under that full name.
                                            iParent_SubFolder = strTempLine.IndexOf('!', 0);
                                            if (iParent_SubFolder != -1)
                                                strTempLine = strTempLine.Remove(iParent_SubFolder, strTempLine.Length - iParent_SubFolder);

                                            string strCheckMailTemp = strTempLine;
                                            // The same suffix rules as for parent segments apply
                                            // here. The difference is that every branch breaks out
                                            // of the loop, leaving folderInfo_Write on the final
                                            // folder.
                                            Aspose.Email.Outlook.Pst.FolderInfo folderInfo_SubFolder2 = folderInfo_Write.GetSubFolder(strTempLine, true);
                                            if (folderInfo_SubFolder2 == null)
                                            {
                                                if (strCheckMailTemp.ToLower().EndsWith("spam"))
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.StickyNote");
                                                    break;
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("contacts") || blnTasks)
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Task");
                                                    break;
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("drafts"))
                                                {
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strTempLine, StandardIpmFolder.Drafts);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                        break;
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("sent"))
                                                {
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strTempLine, StandardIpmFolder.SentItems);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = objPstWriter.GetPredefinedFolder(StandardIpmFolder.SentItems);
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                        break;
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("contacts"))
                                                {
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strTempLine, StandardIpmFolder.Notes);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                        break;
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("tasks") || strCheckMailTemp.ToLower().EndsWith("to do"))
                                                {
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strTempLine, StandardIpmFolder.Tasks);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                        break;
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("calendar"))
                                                {
                                                    if (folderInfo_Write == objPstWriter.RootFolder)
                                                    {
                                                        try
                                                        {
                                                            folderInfo_Write = objPstWriter.CreatePredefinedFolder(strTempLine, StandardIpmFolder.Appointments);
                                                            break;
                                                        }
                                                        catch
                                                        {
                                                            folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Note");
                                                        break;
                                                    }
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("calendar") || blnCalendar)
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Appointment");
                                                    break;
                                                }
                                                else if (strCheckMailTemp.ToLower().EndsWith("all") || blnContacts)
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine, "IPF.Contact");
                                                    break;
                                                }
                                                else
                                                {
                                                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempLine);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                folderInfo_Write = folderInfo_SubFolder2;
                                                break;
                                            }
                                        }
                                    }

                                    // Runs only for iSavingType 9 on calendar views, and at most
                                    // once, since every path breaks. It rewrites folderPath to the
                                    // same directory with a trailing backslash. For example
                                    // "C:\Out\Cal" becomes "C:\Out\Cal\". It then creates that
                                    // directory if it is missing.
                                    while (iSavingType == 9 && blnCalendar)// For Converting to EML only
                                    {
                                        // A path without any backslash is left as it is.
                                        int iLastIndex = folderPath.LastIndexOf('\\');
                                        if (iLastIndex == -1) break;

                                        string strLastExt = folderPath.Substring(iLastIndex + 1);
                                        folderPath = folderPath.Remove(iLastIndex, folderPath.Length - iLastIndex);
                                        folderPath = folderPath + "\\" + strLastExt + "\\";

                                        if (System.IO.Directory.Exists(folderPath)) break;

                                        System.IO.Directory.CreateDirectory(folderPath);
                                        break;
                                    }

                                    // Builds the directory tree for the file-based formats,
                                    // mirroring the PST loop. For example, with folderPath
                                    // "C:\Out" and the name "Mail\Archive - 4", it ensures
                                    // "C:\Out\Mail" and then "C:\Out\Mail\Archive - 4". folderPath
                                    // ends as the deepest directory, where this view's files are
                                    // written.
                                    while (iSavingType != 0 && iParent_SubFolder != -1)// For Converting to file based formats
                                    {
                                        iParent_SubFolder = strTempLine.IndexOf("\\");
                                        if (iParent_SubFolder != -1)
                                        {
                                            string strSubString2 = strTempLine.Substring(0, iParent_SubFolder);
                                            try
                                            {
                                                // As in the PST loop, a parent segment loses its
                                                // last " - " part, and a segment without one is kept
                                                // whole because the exception is swallowed.
                                                strSubString2 = strSubString2.Substring(0, strSubString2.LastIndexOf(" - "));
                                            }
                                            catch { }

                                            int iIndex = strSubString2.IndexOf('!', 0);
                                            if (iIndex != -1)
                                                strSubString2 = strSubString2.Remove(iIndex, strSubString2.Length - iIndex);

                                            // Directories that already exist are reused, so a
                                            // repeated run writes into the same tree. Either way
                                            // folderPath advances one level.
                                            if (!System.IO.Directory.Exists(folderPath + '\\' + strSubString2))
                                            {
                                                folderPath = folderPath + '\\' + strSubString2;

                                                System.IO.Directory.CreateDirectory(folderPath);
                                            }
                                            else
                                            {
                                                folderPath = folderPath + '\\' + strSubString2;
                                            }

                                            strTempLine = strTempLine.Remove(0, iParent_SubFolder + 1);
                                        }
                                        else
                                        {
                                            // The last segment is only cut at '!', so the entry
                                            // count stays in the directory name. It is appended
                                            // once and the loop breaks.
                                            int iIndex = strTempLine.IndexOf('!', 0);
                                            if (iIndex != -1)
                                                strTempLine = strTempLine.Remove(iIndex, strTempLine.Length - iIndex);

                                            string strSubString3 = strTempLine;
                                            if (!System.IO.Directory.Exists(folderPath + '\\' + strSubString3))
                                            {
                                                folderPath = folderPath + '\\' + strSubString3;

                                                System.IO.Directory.CreateDirectory(folderPath);
                                                break;
                                            }
                                            else
                                            {
                                                folderPath = folderPath + '\\' + strSubString3;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch { }
                                // Declared outside the try so that the code after the item loop
                                // can close the stream and writer opened here.
                                MboxrdStorageWriter mboxWriter = null;
                                FileStream fsMS = null;
                                try
                                {
                                    if (iSavingType == 4)// For Converting to MBox (MBSD) only
                                    {
                                        string strFolderFormatMbox = string.Empty;
                                        // The mbox file is named after the last directory in
                                        // folderPath and placed inside it. For example
                                        // "C:\Out\Inbox - 12" gives "C:\Out\Inbox - 12\Inbox -
                                        // 12.mbx". A path without a backslash gives the name
                                        // ".mbx".
                                        int iLastIndex = folderPath.LastIndexOf('\\');
                                        if (iLastIndex != -1)
                                            strFolderFormatMbox = folderPath.Substring(iLastIndex + 1);
                                        string strFilePathMbox = folderPath + "\\" + strFolderFormatMbox + ".mbx";
                                        // An existing file is opened for appending, so a repeated
                                        // run adds its messages after those already there instead
                                        // of replacing them.
                                        if (System.IO.File.Exists(strFilePathMbox))
                                        {
                                            fsMS = new FileStream(strFilePathMbox, FileMode.Append, FileAccess.Write);
                                            mboxWriter = new MboxrdStorageWriter(fsMS, false);
                                        }
                                        else
                                        {
                                            fsMS = new FileStream(strFilePathMbox, FileMode.Create, FileAccess.Write);
                                            mboxWriter = new MboxrdStorageWriter(fsMS, false);
                                        }
                                    }
                                }
                                catch (Exception ex) { TopMostMessageBox.Show(ex.Message, Title); }

                                try
                                {
                                    // Processes the view's documents one entry at a time. Each
                                    // pass ends by moving to the next document, and the loop stops
                                    // when the navigator returns null.
                                    while (notesViewEntry != null)
                                    {
                                        try
                                        {
                                            // Cancelling leaves the current view early. The outer
                                            // loop then stops before the next view.
                                            if (User_Selected_Close)
                                            {
                                                break;
                                            }

                                            // While hasDomino is true, a view yields at most 25
                                            // items. The check runs before the counter is
                                            // incremented, so items 1 to 25 are processed.
                                            if (hasDomino == true && iCntItems >= 25)
                                            {
                                                break;
                                            }

                                            iCntItems = iCntItems + 1;
                                            // Reported before the item is converted, so the count
                                            // includes an item whose conversion later fails.
                                            TotalCount(iCntItems);

                                            string strPath = string.Empty;
                                            if (blnContacts == true)//For Contacts
                                            {
                                                try
                                                {
                                                    strPath = strResTempPath + "\\" + iCntItems.ToString() + ".abw";

                                                    // Each contact field is read in its own try block. A
                                                    // missing item, or one that throws, only leaves that
                                                    // one property unset, and the rest of the contact is
                                                    // still filled.
                                                    Domino.NotesDocument noteDoc = notesViewEntry.Document;

                                                    Aspose.Email.Outlook.MapiContact objMapiContact = new Aspose.Email.Outlook.MapiContact();

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("FirstName");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.NameInfo.GivenName = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("LastName");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.NameInfo.Surname = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    // When FullName is missing, the display name is
                                                    // built from the given name and surname with a space
                                                    // between them when both are present. "Ann" and
                                                    // "Lee" give "Ann Lee". A surname alone gives just
                                                    // the surname.
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("FullName");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.NameInfo.DisplayName = notesItem2.Text;
                                                        else
                                                        {
                                                            if (objMapiContact.NameInfo.GivenName.Length > 0)
                                                                objMapiContact.NameInfo.DisplayName = objMapiContact.NameInfo.GivenName;
                                                            if (objMapiContact.NameInfo.Surname.Length > 0)
                                                            {
                                                                if (objMapiContact.NameInfo.DisplayName.Length > 0)
                                                                    objMapiContact.NameInfo.DisplayName = objMapiContact.NameInfo.DisplayName + " ";
                                                                objMapiContact.NameInfo.DisplayName = objMapiContact.NameInfo.DisplayName + objMapiContact.NameInfo.Surname;
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("CellPhoneNumber");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.Telephones.MobileTelephoneNumber = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeCity");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.WorkAddress.City = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("InternetAddress");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ElectronicAddresses.Email1 = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("JobTitle");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ProfessionalInfo.Title = notesItem2.Text;

                                                    }
                                                    catch
                                                    {

                                                    }
                                                    // Title is read after JobTitle. When both items
                                                    // exist, the professional title ends up holding
                                                    // Title's text.
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Title");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ProfessionalInfo.Title = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("CompanyName");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ProfessionalInfo.CompanyName = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeCountry");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.WorkAddress.Country = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    // The address, fax, phone, department and web site
                                                    // fields are trimmed. The name, mobile, office city,
                                                    // country, email and title fields are stored as
                                                    // read.
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeZip");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.WorkAddress.PostalCode = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeState");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeStreetAddress");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.WorkAddress.Street = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeAddress");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.WorkAddress.Address = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficeFAX");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ElectronicAddresses.BusinessFax.FaxNumber = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("OfficePhoneNumber");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.Telephones.BusinessTelephoneNumber = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Department");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ProfessionalInfo.DepartmentName = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomeCity");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.HomeAddress.City = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomeCountry");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.HomeAddress.Country = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomeZip");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.HomeAddress.PostalCode = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomeState");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomeStreetAddress");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PhysicalAddresses.HomeAddress.Street = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomeFAX");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.ElectronicAddresses.HomeFax.FaxNumber = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("HomePhoneNumber");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.Telephones.HomeTelephoneNumber = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("WebSite");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            objMapiContact.PersonalInfo.PersonalHomePage = notesItem2.Text.Trim();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                    // Where the contact goes depends on the format: PST
                                                    // appends it to the view's folder, 10 exports the
                                                    // Notes document itself as DXL, and every other
                                                    // value saves the contact object as a file in
                                                    // folderPath.
                                                    if (objMapiContact != null)
                                                        if (iSavingType == 0)// For PST only
                                                        {
                                                            if (objMapiContact != null)
                                                                folderInfo_Write.AddMapiMessageItem(objMapiContact);
                                                        }
                                                        else
                                                        {
                                                            if (iSavingType == 10) //For DXL only
                                                            {
                                                                string strPath3 = string.Empty;
                                                                // DXL output is named from the item counter, so the
                                                                // third contact becomes Contact_3.dxl. A file left
                                                                // from an earlier run under that name is replaced.
                                                                strPath3 = folderPath + "\\" + "Contact_" + iCntItems.ToString() + ".dxl";

                                                                try
                                                                {
                                                                    // The exporter serializes the original Notes
                                                                    // document rather than the converted contact. The
                                                                    // DXL text is written as UTF-8 bytes.
                                                                    Domino.NotesDXLExporter dxlExporter = notesSession.CreateDXLExporter();
                                                                    string strDxl = dxlExporter.Export(noteDoc);
                                                                    File.WriteAllBytes(strPath3, System.Text.Encoding.UTF8.GetBytes(strDxl));
                                                                }
                                                                catch { }
                                                            }
                                                            else
                                                            {
                                                                string strPath3 = string.Empty;
                                                                // The contact is saved in ContactSaveFormat.Msg
                                                                // under a name ending in .abw, for example
                                                                // Contact_3.abw.
                                                                strPath3 = folderPath + "\\" + "Contact_" + iCntItems.ToString() + ".abw";
                                                                if (objMapiContact != null)
                                                                    objMapiContact.Save(strPath3, Aspose.Email.Outlook.ContactSaveFormat.Msg);
                                                            }
                                                        }

                                                }
                                                catch
                                                {

                                                }
                                            }
                                            else if (blnCalendar == true)//For Calendar
                                            {
                                                try
                                                {
                                                    // Staging file for this entry's appointment, such as
                                                    // %TEMP%\Res\5.aba.
                                                    strPath = strResTempPath + "\\" + iCntItems.ToString() + ".aba";

                                                    Domino.NotesDocument noteDoc = notesViewEntry.Document;

                                                    string strSummary = string.Empty;
                                                    string strStartDateTime = string.Empty;
                                                    string strEndDateTime = string.Empty;
                                                    string strLocation = string.Empty;
                                                    string strDescription = string.Empty;
                                                    // Text items are read with no null check on the
                                                    // item. If an item is missing, the resulting
                                                    // exception is swallowed and that field stays empty.
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Subject");
                                                        if (notesItem2.Text != null) strSummary = notesItem2.Text.ToString().Trim();
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("StartDateTime");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            strStartDateTime = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("EndDateTime");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            strEndDateTime = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Location");
                                                        if (notesItem2.Text != null) strLocation = notesItem2.Text.ToString().Trim();
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Body");
                                                        if (notesItem2.Text != null) strDescription = notesItem2.Text.ToString().Trim();
                                                    }
                                                    catch { }

                                                    Aspose.Email.Mail.MailAddressCollection objMailAddressCollection = new Aspose.Email.Mail.MailAddressCollection();
                                                    // The appointment is created with an empty attendee
                                                    // list. Convert.ToDateTime throws on an empty or
                                                    // unparsable start or end text, and the catch of
                                                    // this branch then drops the whole entry, so
                                                    // calendar documents without both dates produce no
                                                    // output.
                                                    Aspose.Email.Mail.Appointment outlookAppointment = new Aspose.Email.Mail.Appointment(strLocation, Convert.ToDateTime(strStartDateTime), Convert.ToDateTime(strEndDateTime), null, objMailAddressCollection);
                                                    try
                                                    {
                                                        outlookAppointment.Summary = strSummary;
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        outlookAppointment.Description = strDescription;
                                                    }
                                                    catch { }
                                                    // Saved to the staging path in ICS form. A failure
                                                    // here does not stop the entry, because the MAPI
                                                    // calendar object below is built from the in-memory
                                                    // appointment.
                                                    try
                                                    {
                                                        outlookAppointment.Save(strPath, Aspose.Email.Mail.AppointmentSaveFormat.Ics);
                                                    }
                                                    catch { }

                                                    // The calendar object gets the location, subject,
                                                    // description and both dates from the appointment
                                                    // built above.
                                                    Aspose.Email.Outlook.MapiCalendar objMapiCalendar = new Aspose.Email.Outlook.MapiCalendar(outlookAppointment.Location, outlookAppointment.Summary, outlookAppointment.Description, outlookAppointment.StartDate, outlookAppointment.EndDate);

                                                    // Only the start time carries a time zone, and it is
                                                    // the local zone of the machine running the
                                                    // conversion.
                                                    System.TimeZoneInfo objTZI = System.TimeZoneInfo.Local;
                                                    Aspose.Email.Outlook.MapiCalendarTimeZone tz = new Aspose.Email.Outlook.MapiCalendarTimeZone(objTZI);
                                                    objMapiCalendar.StartDateTimeZone = tz;

                                                    // PST adds the calendar object to the view's folder,
                                                    // and DXL exports the Notes document. Every other
                                                    // format goes through the per-item ICS file and the
                                                    // shared Calendar.aba file below.
                                                    if (objMapiCalendar != null)
                                                        if (iSavingType == 0)// For PST only
                                                        {
                                                            if (objMapiCalendar != null)
                                                                folderInfo_Write.AddMapiMessageItem(objMapiCalendar);
                                                        }
                                                        else
                                                        {
                                                            if (iSavingType == 10)//For DXL only
                                                            {
                                                                string strPath3 = string.Empty;
                                                                strPath3 = folderPath + "\\" + "Calendar_" + iCntItems.ToString() + ".dxl";

                                                                try
                                                                {
                                                                    Domino.NotesDXLExporter dxlExporter = notesSession.CreateDXLExporter();
                                                                    string strDxl = dxlExporter.Export(noteDoc);
                                                                    File.WriteAllBytes(strPath3, System.Text.Encoding.UTF8.GetBytes(strDxl));
                                                                }
                                                                catch { }
                                                            }
                                                            else
                                                            {
                                                                // Each entry is saved as Calendar_N.aba in ICS form,
                                                                // appended to Calendar.aba in the same folder, and
                                                                // then deleted. With three entries, Calendar.aba
                                                                // holds three ICS texts separated by line breaks,
                                                                // and no per-item files remain.
                                                                string strPath3 = string.Empty;
                                                                strPath3 = folderPath + "\\" + "Calendar_" + iCntItems.ToString() + ".aba";
                                                                string strCalendarFile = string.Empty;
                                                                strCalendarFile = folderPath + "\\" + "Calendar" + ".aba";
                                                                if (objMapiCalendar != null)
                                                                {
                                                                    objMapiCalendar.Save(strPath3, Aspose.Email.Mail.AppointmentSaveFormat.Ics);

                                                                    try
                                                                    {
                                                                        byte[] byCalendar = File.ReadAllBytes(strPath3);
                                                                        string strCalendar = System.Text.Encoding.UTF8.GetString(byCalendar);

                                                                        // The separating line break is only written when the
                                                                        // file already exists, so the first entry starts the
                                                                        // file without a leading blank line. A repeated run
                                                                        // appends to the file left by the previous one.
                                                                        if (File.Exists(strCalendarFile)) File.AppendAllText(strCalendarFile, "\r\n");
                                                                        File.AppendAllText(strCalendarFile, strCalendar);

                                                                        File.Delete(strPath3);
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                        }

                                                }
                                                catch
                                                {

                                                }
                                            }
                                            else if (blnTasks == true)//For Tasks
                                            {
                                                try
                                                {
                                                    // Task entries use the same field reads as calendar
                                                    // entries, but their date handling differs.
                                                    strPath = strResTempPath + "\\" + iCntItems.ToString() + ".msg";

                                                    Domino.NotesDocument noteDoc = notesViewEntry.Document;

                                                    string strTitle = string.Empty;
                                                    string strStartDateTime = string.Empty;
                                                    string strEndDateTime = string.Empty;
                                                    string strDescription = string.Empty;
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Subject");
                                                        if (notesItem2.Text != null) strTitle = notesItem2.Text.ToString().Trim();
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("StartDateTime");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            strStartDateTime = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("EndDateTime");
                                                        if (notesItem2 != null && notesItem2.Text != null)
                                                            strEndDateTime = notesItem2.Text;
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    try
                                                    {
                                                        Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Body");
                                                        if (notesItem2.Text != null) strDescription = notesItem2.Text.ToString().Trim();
                                                    }
                                                    catch { }

                                                    // Unlike the calendar branch, an unparsable date
                                                    // does not drop the task: the date stays at
                                                    // DateTime.MinValue and the task is still created.
                                                    DateTime dtStartDate = DateTime.MinValue;
                                                    DateTime dtDueDate = DateTime.MinValue;
                                                    try
                                                    {
                                                        dtStartDate = Convert.ToDateTime(strStartDateTime);
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        dtDueDate = Convert.ToDateTime(strEndDateTime);
                                                    }
                                                    catch { }

                                                    Aspose.Email.Outlook.MapiTask objMapiTask = new Aspose.Email.Outlook.MapiTask(strTitle, strDescription, dtStartDate, dtDueDate);
                                                    // PST adds the task to the folder, and 10 exports
                                                    // the Notes document as Task_N.dxl. iSavingType 9
                                                    // writes nothing for tasks, and every other value
                                                    // saves Task_N.msg.
                                                    if (iSavingType == 0)// For PST only
                                                    {
                                                        if (objMapiTask != null)
                                                            folderInfo_Write.AddMapiMessageItem(objMapiTask);
                                                    }
                                                    else
                                                    {
                                                        if (iSavingType == 10) //For DXL only
                                                        {
                                                            string strPath3 = string.Empty;
                                                            strPath3 = folderPath + "\\" + "Task_" + iCntItems.ToString() + ".dxl";

                                                            try
                                                            {
                                                                Domino.NotesDXLExporter dxlExporter = notesSession.CreateDXLExporter();
                                                                string strDxl = dxlExporter.Export(noteDoc);
                                                                File.WriteAllBytes(strPath3, System.Text.Encoding.UTF8.GetBytes(strDxl));
                                                            }
                                                            catch { }
                                                        }
                                                        else if (iSavingType != 9)
                                                        {
                                                            string strPath3 = string.Empty;
                                                            strPath3 = folderPath + "\\" + "Task_" + iCntItems.ToString() + ".msg";
                                                            if (objMapiTask != null)
                                                                objMapiTask.Save(strPath3, Aspose.Email.Outlook.TaskSaveFormat.Msg);
                                                        }
                                                    }

                                                }
                                                catch
                                                {

                                                }
                                            }
                                            else//Mail Messages
                                            {
                                                // Staging file for this message, such as
                                                // %TEMP%\Res\7.abm. All mail output is later read
                                                // back from this file.
                                                strPath = strResTempPath + "\\" + iCntItems.ToString() + ".abm";

                                                Domino.NotesDocument noteDoc = notesViewEntry.Document;

                                                string strSubject = string.Empty;
                                                string strSendTo = string.Empty;
                                                string strFrom = string.Empty;
                                                string strCopyTo = string.Empty;
                                                string strBlindCopyTo = string.Empty;
                                                string strSender = string.Empty;
                                                string strBody = string.Empty;
                                                string strPostedDate = string.Empty;
                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Subject");
                                                    if (notesItem2.Text != null) strSubject = notesItem2.Text.ToString().Trim();
                                                }
                                                catch { }
                                                // A value starting with "CN=" is replaced by the
                                                // document's InternetAddress item. If the result
                                                // still starts with "CN=", the Internet_Address item
                                                // is tried next. If both lookups fail, the original
                                                // value is kept.
                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("SendTo");
                                                    if (notesItem2.Text != null) strSendTo = notesItem2.Text.ToString().Trim();
                                                    if (strSendTo.IndexOf("CN=", 0) == 0)
                                                    {
                                                        try
                                                        {
                                                            notesItem2 = noteDoc.GetFirstItem("InternetAddress");
                                                            if (notesItem2.Text != null) strSendTo = notesItem2.Text.ToString().Trim();
                                                        }
                                                        catch { }

                                                        if (strSendTo.IndexOf("CN=", 0) == 0)
                                                        {
                                                            try
                                                            {
                                                                notesItem2 = noteDoc.GetFirstItem("Internet_Address");
                                                                if (notesItem2.Text != null) strSendTo = notesItem2.Text.ToString().Trim();
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                }
                                                catch { }

                                                // CopyTo and BlindCopyTo have only the
                                                // InternetAddress fallback. Note that it reads the
                                                // same document-level item used for SendTo and From.
                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("CopyTo");
                                                    if (notesItem2.Text != null) strCopyTo = notesItem2.Text.ToString().Trim();
                                                    if (strCopyTo.IndexOf("CN=", 0) == 0)
                                                    {
                                                        try
                                                        {
                                                            notesItem2 = noteDoc.GetFirstItem("InternetAddress");
                                                            if (notesItem2.Text != null) strCopyTo = notesItem2.Text.ToString().Trim();
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }
                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("BlindCopyTo");
                                                    if (notesItem2.Text != null) strBlindCopyTo = notesItem2.Text.ToString().Trim();
                                                    if (strBlindCopyTo.IndexOf("CN=", 0) == 0)
                                                    {
                                                        try
                                                        {
                                                            notesItem2 = noteDoc.GetFirstItem("InternetAddress");
                                                            if (notesItem2.Text != null) strBlindCopyTo = notesItem2.Text.ToString().Trim();
                                                        }
                                                        catch { }
                                                    }
                                                }
                                                catch { }

                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("From");
                                                    if (notesItem2.Text != null) strFrom = notesItem2.Text.ToString().Trim();
                                                    if (strFrom.IndexOf("CN=", 0) == 0)
                                                    {
                                                        try
                                                        {
                                                            notesItem2 = noteDoc.GetFirstItem("InternetAddress");
                                                            if (notesItem2.Text != null) strFrom = notesItem2.Text.ToString().Trim();
                                                        }
                                                        catch { }

                                                        if (strFrom.IndexOf("CN=", 0) == 0)
                                                        {
                                                            try
                                                            {
                                                                notesItem2 = noteDoc.GetFirstItem("Internet_Address");
                                                                if (notesItem2.Text != null) strFrom = notesItem2.Text.ToString().Trim();
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                }
                                                catch { }

                                                // Sender and PostedDate are read without trimming,
                                                // and without the "CN=" replacement.
                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Sender");
                                                    if (notesItem2 != null && notesItem2.Text != null)
                                                        strSender = notesItem2.Text;
                                                }
                                                catch
                                                {

                                                }

                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("Body");
                                                    if (notesItem2.Text != null) strBody = notesItem2.Text.ToString().Trim();
                                                }
                                                catch { }

                                                try
                                                {
                                                    Domino.NotesItem notesItem2 = noteDoc.GetFirstItem("PostedDate");
                                                    if (notesItem2 != null && notesItem2.Text != null)
                                                        strPostedDate = notesItem2.Text;
                                                }
                                                catch
                                                {

                                                }

                                                // The document's full item list is kept so its
                                                // attachment items can be extracted after the
                                                // message fields are set.
                                                object[] items = noteDoc.Items as object[];
                                                Aspose.Email.Mail.MailMessage objMailMessage = new Aspose.Email.Mail.MailMessage();

                                                // Each property is set in its own try block, so one
                                                // address text that cannot be parsed only leaves
                                                // that field empty while the others are still set.
                                                try
                                                {
                                                    objMailMessage.From = strFrom;
                                                }
                                                catch { }

                                                try
                                                {
                                                    objMailMessage.To = strSendTo;
                                                }
                                                catch { }

                                                try
                                                {
                                                    objMailMessage.CC = strCopyTo;
                                                }
                                                catch { }

                                                try
                                                {
                                                    objMailMessage.Bcc = strBlindCopyTo;
                                                }
                                                catch { }

                                                try
                                                {
                                                    objMailMessage.Sender = strSender;
                                                }
                                                catch { }

                                                try
                                                {
                                                    objMailMessage.Subject = strSubject;
                                                }
                                                catch { }

                                                try
                                                {
                                                    objMailMessage.Body = strBody;
                                                }
                                                catch { }

                                                // An empty or unparsable posted date throws and is
                                                // ignored, leaving the message's default date.
                                                try
                                                {
                                                    objMailMessage.Date = Convert.ToDateTime(strPostedDate);
                                                }
                                                catch { }

                                                // Attachment items are extracted into the Memo
                                                // staging folder and attached to the message. A
                                                // failing item is skipped and the loop moves on to
                                                // the next one.
                                                foreach (object itm in items)
                                                {
                                                    try
                                                    {
                                                        Domino.NotesItem item2 = (Domino.NotesItem)itm;
                                                        if (item2.type == Domino.IT_TYPE.ATTACHMENT)
                                                        {
                                                            // The first value of an attachment item is its
                                                            // stored file name. GetFileName removes any
                                                            // directory part, so the file always lands directly
                                                            // in Memo.
                                                            string strAttachmentName = ((object[])item2.Values)[0].ToString();
                                                            string strFilePathMemo = strResMemoPath + "\\" + System.IO.Path.GetFileName(strAttachmentName);

                                                            noteDoc.GetAttachment(strAttachmentName).ExtractFile(strFilePathMemo);

                                                            // Only a file that really reached the disk is
                                                            // attached, so a failed extraction just leaves the
                                                            // attachment out.
                                                            if (System.IO.File.Exists(strFilePathMemo))
                                                                objMailMessage.Attachments.Add(new Aspose.Email.Mail.Attachment(strFilePathMemo));
                                                        }
                                                    }
                                                    catch
                                                    { }
                                                }

                                                try
                                                {
                                                    // Converts the message to a Unicode MAPI message,
                                                    // marks it as read, and saves it to the staging
                                                    // path. If any step throws, no staging file exists
                                                    // and the item produces no output at all.
                                                    Aspose.Email.Outlook.MapiMessage objMapiMessage = Aspose.Email.Outlook.MapiMessage.FromMailMessage(objMailMessage, Aspose.Email.Outlook.MapiConversionOptions.UnicodeFormat);
                                                    objMapiMessage.SetMessageFlags(Aspose.Email.Outlook.MapiMessageFlags.MSGFLAG_READ);
                                                    objMapiMessage.Save(strPath);
                                                }
                                                catch { }

                                                if (System.IO.File.Exists(strPath))
                                                {
                                                    try
                                                    {
                                                        // The staged file is loaded back, converted to MAPI
                                                        // again, and turned back into a MailMessage by the
                                                        // interpreter for its message class. Every format
                                                        // below works from these reloaded objects rather
                                                        // than from the message built above.
                                                        Aspose.Email.Mail.MailMessage messageX = Aspose.Email.Mail.MailMessage.Load(strPath);
                                                        Aspose.Email.Outlook.MapiMessage message = Aspose.Email.Outlook.MapiMessage.FromMailMessage(messageX, Aspose.Email.Outlook.MapiConversionOptions.UnicodeFormat);

                                                        Aspose.Email.Outlook.MailMessageInterpretor m = Aspose.Email.Outlook.MailMessageInterpretorFactory.Instance.GetIntepretor(message.MessageClass);
                                                        Aspose.Email.Mail.MailMessage mailMessage = m.Interpret(message);

                                                        // PST stores the reloaded MAPI message in the folder
                                                        // chosen for this view. The other formats use the
                                                        // interpreted mailMessage.
                                                        if (iSavingType == 0) folderInfo_Write.AddMessage(message);
                                                        else if (iSavingType == 1)// For Converting to MSG only
                                                        {
                                                            string strFileName = string.Empty;
                                                            string strPath2 = string.Empty;
                                                            // File names are built from NewMailSubject and the
                                                            // item number. If that name is already taken, " - N"
                                                            // is added: item 5 with "Report.msg" present becomes
                                                            // "Report - 5.msg".
                                                            strFileName = NewMailSubject(mailMessage, iCntItems);
                                                            strPath2 = folderPath + "\\" + strFileName + ".msg";
                                                            if (System.IO.File.Exists(strPath2))
                                                            {
                                                                strPath2 = folderPath + "\\" + strFileName + " - " + iCntItems.ToString() + ".msg";
                                                            }

                                                            try
                                                            {
                                                                // Creating and closing an empty file tests whether
                                                                // the name is usable as a path. If the name has
                                                                // characters the file system rejects, Create throws,
                                                                // no file appears, and the else below falls back to
                                                                // the plain number, such as 5.msg.
                                                                System.IO.File.Create(strPath2).Close();
                                                            }
                                                            catch { }
                                                            // The test file is deleted before the real save, so
                                                            // the save never finds its own placeholder.
                                                            if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);
                                                            else strPath2 = folderPath + "\\" + iCntItems.ToString() + ".msg";

                                                            mailMessage.Save(strPath2, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                                                        }
                                                        else if (iSavingType == 3)// For Converting to HTML or MHTML only
                                                        {
                                                            // iSubSavingType 7 writes each message as MHTML,
                                                            // using the same naming and path test as MSG. Any
                                                            // other sub-type takes the HTML path below.
                                                            if (iSubSavingType == 7)
                                                            {
                                                                string strFileName = string.Empty;
                                                                string strPath2 = string.Empty;
                                                                strFileName = NewMailSubject(mailMessage, iCntItems);
                                                                strPath2 = folderPath + "\\" + strFileName + ".mht";
                                                                if (System.IO.File.Exists(strPath2))
                                                                {
                                                                    strPath2 = folderPath + "\\" + strFileName + " - " + iCntItems.ToString() + ".mht";
                                                                }

                                                                try
                                                                {
                                                                    System.IO.File.Create(strPath2).Close();
                                                                }
                                                                catch { }
                                                                if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);
                                                                else strPath2 = folderPath + "\\" + iCntItems.ToString() + ".mht";

                                                                mailMessage.Save(strPath2, Aspose.Email.Mail.SaveOptions.DefaultMhtml);
                                                            }
                                                            else
                                                            {
                                                                // The message first goes through a MSG file named
                                                                // only by the item number in the output folder. A
                                                                // file already there with that name is replaced, and
                                                                // the MSG file is deleted once the HTML exists.
                                                                string strPath2 = folderPath + "\\" + iCntItems.ToString() + ".msg";
                                                                mailMessage.Save(strPath2, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                                                                try
                                                                {
                                                                    Aspose.Email.Mail.MailMessage msgMailTemp = Aspose.Email.Mail.MailMessage.Load(strPath2);
                                                                    string strFileName = string.Empty;
                                                                    string strPath22 = string.Empty;
                                                                    strFileName = NewMailSubject(mailMessage, iCntItems);
                                                                    // The HTML file takes the .abw ending and follows
                                                                    // the same unique-name and path-test rules as the
                                                                    // other formats.
                                                                    strPath22 = folderPath + "\\" + strFileName + ".abw";
                                                                    if (System.IO.File.Exists(strPath22))
                                                                    {
                                                                        strPath22 = folderPath + "\\" + strFileName + " - " + iCntItems.ToString() + ".abw";
                                                                    }

                                                                    try
                                                                    {
                                                                        System.IO.File.Create(strPath22).Close();
                                                                    }
                                                                    catch { }
                                                                    if (System.IO.File.Exists(strPath22)) System.IO.File.Delete(strPath22);
                                                                    else strPath22 = folderPath + "\\" + iCntItems.ToString() + ".abw";

                                                                    msgMailTemp.Save(strPath22, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                                                    if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);

                                                                    // The HTML produced by the library is read into
                                                                    // memory before the file is overwritten with the
                                                                    // header table and this body.
                                                                    byte[] byHTMLTemp = System.IO.File.ReadAllBytes(strPath22);

                                                                    Aspose.Email.Outlook.MapiMessage msgTemp = Aspose.Email.Outlook.MapiMessage.FromMailMessage(msgMailTemp, Aspose.Email.Outlook.MapiConversionOptions.UnicodeFormat);

                                                                    // Attachment names are taken from the long file
                                                                    // name, then the display name, then the file name.
                                                                    // Each is followed by "|", so "a.pdf" and "b.txt"
                                                                    // give "a.pdf|b.txt|". Attachments with none of the
                                                                    // three names are left out.
                                                                    string strAttachTemp2 = string.Empty;
                                                                    foreach (Aspose.Email.Outlook.MapiAttachment objAttachment2 in msgTemp.Attachments)
                                                                    {
                                                                        string strAttachName = string.Empty;
                                                                        if (objAttachment2.LongFileName != null) strAttachName = objAttachment2.LongFileName;
                                                                        else if (objAttachment2.DisplayName != null) strAttachName = objAttachment2.DisplayName;
                                                                        else if (objAttachment2.FileName != null) strAttachName = objAttachment2.FileName;

                                                                        if (strAttachName.Length > 0)
                                                                        {
                                                                            strAttachTemp2 = strAttachTemp2 + strAttachName;
                                                                            strAttachTemp2 = strAttachTemp2 + "|";
                                                                        }
                                                                    }

                                                                    string strBodyEncodingTemp = string.Empty;
                                                                    string strBodyEncodingTemp2 = string.Empty;
                                                                    try
                                                                    {
                                                                        // The body encoding name is written only into an
                                                                        // HTML comment in the head. If reading it throws,
                                                                        // the comment is left empty.
                                                                        strBodyEncodingTemp2 = msgMailTemp.BodyEncoding.ToString();
                                                                    }
                                                                    catch { }

                                                                    // Opens a grey, full-width table that holds the
                                                                    // header rows and then the whole library HTML. The
                                                                    // closing tags are added after the body.
                                                                    strBodyEncodingTemp = "<html><head><!-- Encoding: " + strBodyEncodingTemp2 + " --></head><body><Table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"0\" bgcolor=#C0C0BB>";
                                                                    try
                                                                    {
                                                                        // Each header row is added in its own try block, so
                                                                        // a null field only loses its own row. Date, From,
                                                                        // To and Subject rows appear when their text is
                                                                        // non-empty.
                                                                        if (msgMailTemp.Date.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Date:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.Date.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    }
                                                                    catch { }
                                                                    try
                                                                    {
                                                                        if (msgMailTemp.From.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>From:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.From.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    }
                                                                    catch { }
                                                                    try
                                                                    {
                                                                        if (msgMailTemp.To.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>To:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.To.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    }
                                                                    catch { }
                                                                    try
                                                                    {
                                                                        // Cc and Bcc rows depend on the number of addresses
                                                                        // rather than on the text length, so empty
                                                                        // collections add no row.
                                                                        if (msgMailTemp.CC.Count > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Cc:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.CC.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    }
                                                                    catch { }
                                                                    try
                                                                    {
                                                                        if (msgMailTemp.Bcc.Count > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Bcc:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.Bcc.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    }
                                                                    catch { }
                                                                    try
                                                                    {
                                                                        if (msgMailTemp.Subject.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Subject:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.Subject.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    }
                                                                    catch { }
                                                                    if (strAttachTemp2.Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Attachments:</b></TD><TD height=\"20\" align=\"right\">" + strAttachTemp2.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                    strBodyEncodingTemp = strBodyEncodingTemp + "\r\n";
                                                                    // The library HTML is decoded as UTF-8 and appended
                                                                    // inside the table. The finished page then replaces
                                                                    // the .abw file, again as UTF-8.
                                                                    strBodyEncodingTemp = strBodyEncodingTemp + System.Text.Encoding.UTF8.GetString(byHTMLTemp);
                                                                    strBodyEncodingTemp = strBodyEncodingTemp + "</Table></body></html>";
                                                                    File.WriteAllBytes(strPath22, System.Text.Encoding.UTF8.GetBytes(strBodyEncodingTemp));
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                        else if (iSavingType == 2)// For Converting to EML only
                                                        {
                                                            // EML output is saved with the .abm ending,
                                                            // following the same unique-name and path-test rules
                                                            // as MSG.
                                                            string strFileName = string.Empty;
                                                            string strPath2 = string.Empty;
                                                            strFileName = NewMailSubject(mailMessage, iCntItems);
                                                            strPath2 = folderPath + "\\" + strFileName + ".abm";
                                                            if (System.IO.File.Exists(strPath2))
                                                            {
                                                                strPath2 = folderPath + "\\" + strFileName + " - " + iCntItems.ToString() + ".abm";
                                                            }

                                                            try
                                                            {
                                                                System.IO.File.Create(strPath2).Close();
                                                            }
                                                            catch { }
                                                            if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);
                                                            else strPath2 = folderPath + "\\" + iCntItems.ToString() + ".abm";

                                                            // Sub-type 3 adds ".eml" after the checked name, so
                                                            // "Report.abm" is saved as "Report.abm.eml".
                                                            if (iSubSavingType == 3) strPath2 += ".eml";
                                                            mailMessage.Save(strPath2, Aspose.Email.Mail.SaveOptions.DefaultEml);
                                                        }
                                                        else if (iSavingType == 4)// For Converting to MBox (MBSD) only
                                                        {
                                                            // Every message of the view goes into the single
                                                            // writer opened before the item loop, in view order.
                                                            mboxWriter.WriteMessage(mailMessage);
                                                        }
                                                        else if (iSavingType == 5)// For Converting to PDF only
                                                        {
                                                            // PDF output first builds the same header-table HTML
                                                            // as the HTML path. Here the MSG and HTML files are
                                                            // named only by the item number, so files from an
                                                            // earlier view with the same numbers are replaced.
                                                            string strPath2 = folderPath + "\\" + iCntItems.ToString() + ".msg";
                                                            mailMessage.Save(strPath2, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);

                                                            try
                                                            {
                                                                Aspose.Email.Mail.MailMessage msgMailTemp = Aspose.Email.Mail.MailMessage.Load(strPath2);
                                                                string strPath22 = folderPath + "\\" + iCntItems.ToString() + ".abw";
                                                                msgMailTemp.Save(strPath22, Aspose.Email.Mail.SaveOptions.DefaultHtml);

                                                                if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);

                                                                byte[] byHTMLTemp = System.IO.File.ReadAllBytes(strPath22);

                                                                Aspose.Email.Outlook.MapiMessage msgTemp = Aspose.Email.Outlook.MapiMessage.FromMailMessage(msgMailTemp, Aspose.Email.Outlook.MapiConversionOptions.UnicodeFormat);

                                                                string strAttachTemp2 = string.Empty;
                                                                foreach (Aspose.Email.Outlook.MapiAttachment objAttachment2 in msgTemp.Attachments)
                                                                {
                                                                    string strAttachName = string.Empty;
                                                                    if (objAttachment2.LongFileName != null) strAttachName = objAttachment2.LongFileName;
                                                                    else if (objAttachment2.DisplayName != null) strAttachName = objAttachment2.DisplayName;
                                                                    else if (objAttachment2.FileName != null) strAttachName = objAttachment2.FileName;

                                                                    if (strAttachName.Length > 0)
                                                                    {
                                                                        strAttachTemp2 = strAttachTemp2 + strAttachName;
                                                                        strAttachTemp2 = strAttachTemp2 + "|";
                                                                    }
                                                                }

                                                                string strBodyEncodingTemp = string.Empty;
                                                                string strBodyEncodingTemp2 = string.Empty;
                                                                try
                                                                {
                                                                    strBodyEncodingTemp2 = msgMailTemp.BodyEncoding.ToString();
                                                                }
                                                                catch { }

                                                                strBodyEncodingTemp = "<html><head><!-- Encoding: " + strBodyEncodingTemp2 + " --></head><body><Table border=\"0\" width=\"100%\" cellspacing=\"0\" cellpadding=\"0\" bgcolor=#C0C0BB>";
                                                                try
                                                                {
                                                                    if (msgMailTemp.Date.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Date:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.Date.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                }
                                                                catch { }
                                                                try
                                                                {
                                                                    if (msgMailTemp.From.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>From:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.From.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                }
                                                                catch { }
                                                                try
                                                                {
                                                                    if (msgMailTemp.To.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>To:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.To.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                }
                                                                catch { }
                                                                try
                                                                {
                                                                    if (msgMailTemp.CC.Count > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Cc:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.CC.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                }
                                                                catch { }
                                                                try
                                                                {
                                                                    if (msgMailTemp.Bcc.Count > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Bcc:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.Bcc.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                }
                                                                catch { }
                                                                try
                                                                {
                                                                    if (msgMailTemp.Subject.ToString().Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Subject:</b></TD><TD height=\"20\" align=\"right\">" + msgMailTemp.Subject.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                }
                                                                catch { }
                                                                if (strAttachTemp2.Length > 0) strBodyEncodingTemp = strBodyEncodingTemp + "<TR><TD height=\"20\" colspan=\"2\"><i></i><b>Attachments:</b></TD><TD height=\"20\" align=\"right\">" + strAttachTemp2.ToString() + "&nbsp;&nbsp;</TD></TR>";
                                                                strBodyEncodingTemp = strBodyEncodingTemp + "\r\n";
                                                                strBodyEncodingTemp = strBodyEncodingTemp + System.Text.Encoding.UTF8.GetString(byHTMLTemp);
                                                                strBodyEncodingTemp = strBodyEncodingTemp + "</Table></body></html>";
                                                                File.WriteAllBytes(strPath22, System.Text.Encoding.UTF8.GetBytes(strBodyEncodingTemp));

                                                                string strMsgClassTemp = string.Empty;
                                                                string strFileName = string.Empty;
                                                                // The PDF file name follows the usual unique-name
                                                                // and path-test rules, starting from NewMailSubject
                                                                // on the reloaded message. If the test fails, it
                                                                // falls back to a name such as 5.pdf.
                                                                strMsgClassTemp = NewMailSubject(msgMailTemp, iCntItems);
                                                                strFileName = folderPath + "\\" + strMsgClassTemp + ".pdf";
                                                                if (System.IO.File.Exists(strFileName))
                                                                {
                                                                    strFileName = folderPath + "\\" + strMsgClassTemp + " - " + iCntItems.ToString() + ".pdf";
                                                                }

                                                                try
                                                                {
                                                                    System.IO.File.Create(strFileName).Close();
                                                                }
                                                                catch { }
                                                                if (System.IO.File.Exists(strFileName)) System.IO.File.Delete(strFileName);
                                                                else strFileName = folderPath + "\\" + iCntItems.ToString() + ".pdf";

                                                                // Without attachments, the PDF is generated straight
                                                                // to its final name. With attachments, it goes to a
                                                                // fixed intermediate file in the output folder,
                                                                // which is stamped with the attachments and copied
                                                                // to the final name below.
                                                                string strAttachmentName2 = strFileName;
                                                                if (msgTemp.Attachments.Count > 0)//In all Cases, Attachment are not getting. When attachments saved as another message
                                                                    strAttachmentName2 = folderPath + "\\" + "VirtualAttachmentsExost2345" + ".pdf";

                                                                NReco.PdfGenerator.HtmlToPdfConverter pdfConverter = new NReco.PdfGenerator.HtmlToPdfConverter();
                                                                try
                                                                {
                                                                    // Failures of the HTML-to-PDF call are swallowed.
                                                                    // The existence check below decides whether to try
                                                                    // again.
                                                                    pdfConverter.GeneratePdfFromFile(strPath22, null, strAttachmentName2);
                                                                }
                                                                catch { }

                                                                // If no PDF appeared, the HTML is copied into the
                                                                // temp directory, converted there, and the result
                                                                // copied back to the expected name. Both temp files
                                                                // are removed afterwards. An exception in this retry
                                                                // ends the PDF steps of this item through the catch
                                                                // below.
                                                                if (!File.Exists(strAttachmentName2))
                                                                {
                                                                    string strAttachmentNameDup = System.IO.Path.GetTempPath();
                                                                    string strAttachmentNameDup2 = System.IO.Path.GetTempPath();

                                                                    strAttachmentNameDup2 = strAttachmentNameDup2 + "VirtualAttachmentsExost2345" + ".pdf";
                                                                    strAttachmentNameDup = strAttachmentNameDup + "VirtualAttachmentsExost2345" + ".abw";

                                                                    if (System.IO.File.Exists(strPath22)) System.IO.File.Copy(strPath22, strAttachmentNameDup, true);

                                                                    pdfConverter.GeneratePdfFromFile(strAttachmentNameDup, null, strAttachmentNameDup2);

                                                                    if (System.IO.File.Exists(strAttachmentNameDup2)) System.IO.File.Copy(strAttachmentNameDup2, strAttachmentName2, true);

                                                                    System.IO.File.Delete(strAttachmentNameDup);
                                                                    System.IO.File.Delete(strAttachmentNameDup2);
                                                                }

                                                                // The stamped PDF gets its own fixed name in the
                                                                // output folder. Because the name is fixed, each
                                                                // item reuses and replaces it.
                                                                string strfolderPath2222 = folderPath + "\\" + "VirtualAttachmentsStamped2345" + ".pdf";

                                                                // Reading a PDF that neither attempt produced throws
                                                                // here, and the catch of this item skips the
                                                                // remaining PDF steps.
                                                                PdfReader reader = new PdfReader(strAttachmentName2);
                                                                FileStream stream =
                                                                  new System.IO.FileStream(
                                                                     strfolderPath2222,
                                                                     System.IO.FileMode.Create
                                                                  );
                                                                PdfStamper stamper = new PdfStamper(reader, stream);
                                                                PdfWriter writer = stamper.Writer;

                                                                // Each attachment is saved next to the output,
                                                                // embedded into the stamped PDF as a file
                                                                // attachment, and then its loose copy is deleted. An
                                                                // attachment that fails is simply not embedded.
                                                                foreach (Aspose.Email.Outlook.MapiAttachment attachment in msgTemp.Attachments)
                                                                {
                                                                    string strAttachName = string.Empty;
                                                                    if (attachment.LongFileName != null) strAttachName = attachment.LongFileName;
                                                                    else if (attachment.DisplayName != null) strAttachName = attachment.DisplayName;
                                                                    else if (attachment.FileName != null) strAttachName = attachment.FileName;
                                                                    try
                                                                    {
                                                                        if (strAttachName != null)
                                                                        {
                                                                            // GetFileName keeps only the name part, so the saved
                                                                            // copy always lands directly in folderPath. A file
                                                                            // of the same name already there is overwritten.
                                                                            string attachmentFile = folderPath + '\\' + System.IO.Path.GetFileName(strAttachName);
                                                                            attachment.Save(attachmentFile);
                                                                            PdfFileSpecification pdfSpec = PdfFileSpecification.FileEmbedded(writer, attachmentFile,
                                                                                            attachmentFile, null);
                                                                            writer.AddFileAttachment(attachmentFile, pdfSpec);

                                                                            if (System.IO.File.Exists(attachmentFile)) System.IO.File.Delete(attachmentFile);
                                                                        }
                                                                    }
                                                                    catch { }
                                                                }

                                                                // Closing the stamper writes the stamped PDF. The
                                                                // copies below depend on that file existing.
                                                                stamper.Close();

                                                                // With attachments, the intermediate PDF is removed
                                                                // and the stamped copy is moved to the final name.
                                                                // Without attachments, the final PDF was written
                                                                // directly, and the stamped copy is deleted.
                                                                if (System.IO.File.Exists(strfolderPath2222))
                                                                    if (msgTemp.Attachments.Count > 0)
                                                                    {
                                                                        if (System.IO.File.Exists(strAttachmentName2)) System.IO.File.Delete(strAttachmentName2);
                                                                        System.IO.File.Copy(strfolderPath2222, strFileName);
                                                                        System.IO.File.Delete(strfolderPath2222);
                                                                    }
                                                                    else
                                                                    {
                                                                        if (System.IO.File.Exists(strfolderPath2222)) System.IO.File.Delete(strfolderPath2222);
                                                                    }

                                                                // The header-table HTML file is only needed to make
                                                                // the PDF and is removed at the end.
                                                                if (System.IO.File.Exists(strPath22)) System.IO.File.Delete(strPath22);
                                                            }
                                                            catch { }
                                                        }
                                                        else if (iSavingType == 9)// For Converting to EML only
                                                        {
                                                            // Format 9 writes EML files with the .abm ending,
                                                            // like format 2, but never adds the ".eml" ending.
                                                            string strFileName = string.Empty;
                                                            string strPath2 = string.Empty;
                                                            strFileName = NewMailSubject(mailMessage, iCntItems);
                                                            strPath2 = folderPath + "\\" + strFileName + ".abm";
                                                            if (System.IO.File.Exists(strPath2))
                                                            {
                                                                strPath2 = folderPath + "\\" + strFileName + " - " + iCntItems.ToString() + ".abm";
                                                            }

                                                            try
                                                            {
                                                                System.IO.File.Create(strPath2).Close();
                                                            }
                                                            catch { }
                                                            if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);
                                                            else strPath2 = folderPath + "\\" + iCntItems.ToString() + ".abm";

                                                            mailMessage.Save(strPath2, Aspose.Email.Mail.SaveOptions.DefaultEml);

                                                        }
                                                        else if (iSavingType == 10)// For Converting to DXL only
                                                        {
                                                            // The DXL file name comes from the interpreted
                                                            // message, but its content is the export of the
                                                            // Notes document, written as UTF-8.
                                                            string strFileName = string.Empty;
                                                            string strPath2 = string.Empty;
                                                            strFileName = NewMailSubject(mailMessage, iCntItems);
                                                            strPath2 = folderPath + "\\" + strFileName + ".dxl";
                                                            if (System.IO.File.Exists(strPath2))
                                                            {
                                                                strPath2 = folderPath + "\\" + strFileName + " - " + iCntItems.ToString() + ".dxl";
                                                            }

                                                            try
                                                            {
                                                                System.IO.File.Create(strPath2).Close();
                                                            }
                                                            catch { }
                                                            if (System.IO.File.Exists(strPath2)) System.IO.File.Delete(strPath2);
                                                            else strPath2 = folderPath + "\\" + iCntItems.ToString() + ".dxl";

                                                            try
                                                            {
                                                                Domino.NotesDXLExporter dxlExporter = notesSession.CreateDXLExporter();
                                                                string strDxl = dxlExporter.Export(noteDoc);
                                                                File.WriteAllBytes(strPath2, System.Text.Encoding.UTF8.GetBytes(strDxl));
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }
                                        catch { }

                                        // The next entry is fetched after every item, whether the
                                        // conversion succeeded or not. This is what ends the loop,
                                        // once the navigator returns null.
                                        try
                                        {
                                            notesViewEntry = notesViewNav.GetNextDocument(notesViewEntry);
                                        }
                                        catch { }
                                    }

                                    // For mbox output, the file stream and the writer are closed
                                    // once all items of the view are written, so each view's .mbx
                                    // file is complete before the next view opens its own.
                                    if (iSavingType == 4 &&
                                        mboxWriter != null)// For Converting to MBox (MBSD) only
                                    {
                                        fsMS.Close();
                                        mboxWriter.Dispose();
                                    }
                                }
                                catch { }

                                // Drops the references to this view's navigator and view before
                                // the next view is read.
                                if (notesViewNav != null)
                                    notesViewNav = null;
                                if (notesView != null)
                                    notesView = null;
                            }
                        }
                        catch { }
                    }

                    // The database reference is dropped once all views have been handled, or once
                    // cancelling stopped the loop.
                    if(notesDb != null)
                        notesDb = null;
                }
                catch (Exception ex) { TopMostMessageBox.Show(strTreePath + "\r\n" + ex.Message, Title); }
            }
            catch { }
        }
    }
}
