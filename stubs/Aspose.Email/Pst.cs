// Plain stand-in for the PST part of the paid Aspose.Email library (namespace Aspose.Email.Outlook.Pst):
// no served package writes PST, so the store keeps its folders (name, container class) and items and
// writes them as plain XML to the .pst path on Dispose.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Email.Outlook.Pst
{
    public enum FileFormatVersion { Unicode }

    public enum StandardIpmFolder { Inbox, Appointments, Notes, Drafts, SentItems, Tasks }

    public class FolderInfo
    {
        private readonly List<FolderInfo> arrSubFolders = new List<FolderInfo>();
        private readonly List<MapiMessageItemBase> arrItems = new List<MapiMessageItemBase>();

        internal FolderInfo(string strName, string strContainerClass)
        {
            DisplayName = strName;
            ContainerClass = strContainerClass;
        }

        public string DisplayName { get; private set; }

        public string ContainerClass { get; private set; }

        public FolderInfo GetSubFolder(string strName)
        {
            return GetSubFolder(strName, false);
        }

        public FolderInfo GetSubFolder(string strName, bool bIgnoreCase)
        {
            return arrSubFolders.FirstOrDefault(f => string.Equals(f.DisplayName, strName,
                bIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        public FolderInfo AddSubFolder(string strName)
        {
            return AddSubFolder(strName, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string strName, string strContainerClass)
        {
            FolderInfo objFolder = new FolderInfo(strName, strContainerClass);
            arrSubFolders.Add(objFolder);
            return objFolder;
        }

        /// <summary>Adds the message and gives back its entry id, its place in the folder.</summary>
        public string AddMessage(MapiMessage objMessage)
        {
            AddMapiMessageItem(objMessage);
            return (arrItems.Count - 1).ToString();
        }

        public void AddMapiMessageItem(MapiMessageItemBase objItem)
        {
            arrItems.Add(objItem);
        }

        internal XElement ToXml()
        {
            return new XElement("folder", new XAttribute("name", DisplayName), new XAttribute("class", ContainerClass),
                arrItems.Select(i => i.ToXml()), arrSubFolders.Select(f => f.ToXml()));
        }
    }

    public class PersonalStorageStore
    {
        internal string strDisplayName = string.Empty;

        public void ChangeDisplayName(string strName)
        {
            strDisplayName = strName;
        }
    }

    public class PersonalStorage : IDisposable
    {
        private readonly string strFilePath;
        private readonly Dictionary<StandardIpmFolder, FolderInfo> arrPredefined = new Dictionary<StandardIpmFolder, FolderInfo>();

        private PersonalStorage(string strPath)
        {
            strFilePath = strPath;
            RootFolder = new FolderInfo(string.Empty, "IPF.Note");
            Store = new PersonalStorageStore();
        }

        public FolderInfo RootFolder { get; private set; }

        public PersonalStorageStore Store { get; private set; }

        public static PersonalStorage Create(string strPath, FileFormatVersion nVersion)
        {
            return new PersonalStorage(strPath);
        }

        /// <summary>Makes the folder of that kind under the root, or gives back the one already made.</summary>
        public FolderInfo CreatePredefinedFolder(string strName, StandardIpmFolder nKind)
        {
            if (!arrPredefined.ContainsKey(nKind))
            {
                string[] arrClasses = { "IPF.Note", "IPF.Appointment", "IPF.StickyNote", "IPF.Note", "IPF.Note", "IPF.Task" };
                arrPredefined[nKind] = RootFolder.AddSubFolder(strName, arrClasses[(int)nKind]);
            }
            return arrPredefined[nKind];
        }

        /// <summary>The folder of that kind, made under its standard name when missing.</summary>
        public FolderInfo GetPredefinedFolder(StandardIpmFolder nKind)
        {
            string[] arrNames = { "Inbox", "Calendar", "Notes", "Drafts", "Sent Items", "Tasks" };
            return CreatePredefinedFolder(arrNames[(int)nKind], nKind);
        }

        public void Dispose()
        {
            new XDocument(new XElement("pst", new XAttribute("displayName", Store.strDisplayName), RootFolder.ToXml())).Save(strFilePath);
        }
    }
}
