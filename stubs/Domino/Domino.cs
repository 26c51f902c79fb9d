// Stand-in for the Lotus Notes COM API (namespace Domino). Lotus Notes is a host program and is not
// rebuilt here: this keeps a database as a plain XML file, as laid out in the README:
// <database><document unid="1"><item name="Subject">text</item><attachment name="a.txt">base64</attachment>
// </document><view name="($Inbox)" folder="true" default="true"><entry unid="1"/></view></database>
// A view with all="true" holds every document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Domino
{
    public enum IT_TYPE { TEXT = 1280, ATTACHMENT = 1084 }

    public enum ACLLEVEL { ACLLEVEL_READER = 2 }

    public enum MIME_ENCODING { ENC_NONE = 1730 }

    public enum EMBED_TYPE { EMBED_ATTACHMENT = 1454 }

    public class NotesSession
    {
        public bool ConvertMime { get; set; }

        public string NotesVersion
        {
            get { return "Release 9.0.1"; }
        }

        public void Initialize(string strPassword)
        {
        }

        /// <summary>
        /// Opens the database file; with bCreate a missing file is made, with the folders it needs,
        /// holding one default view of every document.
        /// </summary>
        public NotesDatabase GetDatabase(string strServer, string strPath, bool bCreate)
        {
            string strFullPath = Path.GetFullPath(strPath);
            if (!File.Exists(strFullPath) && bCreate)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strFullPath));
                new XDocument(new XElement("database", new XElement("view", new XAttribute("name", "($All)"),
                    new XAttribute("default", "true"), new XAttribute("all", "true")))).Save(strFullPath);
            }
            return new NotesDatabase(strFullPath, XDocument.Load(strFullPath));
        }

        public NotesStream CreateStream()
        {
            return new NotesStream();
        }

        public NotesDXLExporter CreateDXLExporter()
        {
            return new NotesDXLExporter();
        }
    }

    public class NotesSessionClass : NotesSession
    {
    }

    public class NotesDatabase
    {
        private readonly string strFilePath;
        internal readonly XDocument objXml;

        internal NotesDatabase(string strPath, XDocument objDocument)
        {
            strFilePath = strPath;
            objXml = objDocument;
        }

        public string FileName
        {
            get { return Path.GetFileName(strFilePath); }
        }

        public object Views
        {
            get { return objXml.Root.Elements("view").Select(v => (object)new NotesView(this, v)).ToArray(); }
        }

        /// <summary>
        /// Makes a new database at strPath that holds this one's views and no documents. The folder
        /// of strPath must exist.
        /// </summary>
        public NotesDatabase CreateFromTemplate(string strServer, string strPath, bool bInherit, int nMaxSize)
        {
            XDocument objNew = new XDocument(new XElement("database",
                objXml.Root.Elements("view").Select(v => new XElement("view", v.Attributes()))));
            string strFullPath = Path.GetFullPath(strPath);
            objNew.Save(strFullPath);
            return new NotesDatabase(strFullPath, objNew);
        }

        public void GrantAccess(string strName, ACLLEVEL nLevel)
        {
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this, new XElement("document", new XAttribute("unid", Guid.NewGuid().ToString("N"))));
        }

        internal void Write()
        {
            objXml.Save(strFilePath);
        }

        internal NotesDocument FindDocument(string strUnid)
        {
            XElement objDoc = objXml.Root.Elements("document").FirstOrDefault(d => (string)d.Attribute("unid") == strUnid);
            return objDoc == null ? null : new NotesDocument(this, objDoc);
        }
    }

    public class NotesView
    {
        private readonly NotesDatabase objDb;
        private readonly XElement objView;

        internal NotesView(NotesDatabase db, XElement view)
        {
            objDb = db;
            objView = view;
        }

        public string Name
        {
            get { return (string)objView.Attribute("name"); }
        }

        public bool IsFolder
        {
            get { return (string)objView.Attribute("folder") == "true"; }
        }

        public bool IsDefaultView
        {
            get { return (string)objView.Attribute("default") == "true"; }
        }

        public int EntryCount
        {
            get { return Documents().Count; }
        }

        public NotesViewNavigator CreateViewNav(int nCacheSize)
        {
            return new NotesViewNavigator(Documents());
        }

        private List<NotesDocument> Documents()
        {
            if ((string)objView.Attribute("all") == "true")
                return objDb.objXml.Root.Elements("document").Select(d => new NotesDocument(objDb, d)).ToList();
            return objView.Elements("entry").Select(e => objDb.FindDocument((string)e.Attribute("unid")))
                .Where(d => d != null).ToList();
        }
    }

    public class NotesViewNavigator
    {
        private readonly List<NotesViewEntry> arrEntries;

        internal NotesViewNavigator(List<NotesDocument> arrDocuments)
        {
            arrEntries = arrDocuments.Select(d => new NotesViewEntry(d)).ToList();
        }

        public NotesViewEntry GetFirstDocument()
        {
            return arrEntries.FirstOrDefault();
        }

        public NotesViewEntry GetNextDocument(NotesViewEntry objEntry)
        {
            int nIndex = arrEntries.IndexOf(objEntry) + 1;
            return nIndex > 0 && nIndex < arrEntries.Count ? arrEntries[nIndex] : null;
        }
    }

    public class NotesViewEntry
    {
        internal NotesViewEntry(NotesDocument objDocument)
        {
            Document = objDocument;
        }

        public NotesDocument Document { get; private set; }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase objDb;
        internal readonly XElement objDoc;

        internal NotesDocument(NotesDatabase db, XElement doc)
        {
            objDb = db;
            objDoc = doc;
        }

        /// <summary>The text items, then each attachment as an item $FILE holding its name.</summary>
        public object Items
        {
            get
            {
                return objDoc.Elements("item").Select(i => new NotesItem((string)i.Attribute("name"), i.Value, IT_TYPE.TEXT))
                    .Concat(objDoc.Elements("attachment").Select(a => new NotesItem("$FILE", (string)a.Attribute("name"), IT_TYPE.ATTACHMENT)))
                    .Cast<object>().ToArray();
            }
        }

        public NotesItem GetFirstItem(string strName)
        {
            return ((object[])Items).Cast<NotesItem>().FirstOrDefault(i => string.Equals(i.Name, strName, StringComparison.OrdinalIgnoreCase));
        }

        public NotesEmbeddedObject GetAttachment(string strName)
        {
            XElement objAttachment = objDoc.Elements("attachment").FirstOrDefault(a => (string)a.Attribute("name") == strName);
            return objAttachment == null ? null : new NotesEmbeddedObject(objAttachment);
        }

        /// <summary>Sets the item's text; a date is kept as yyyy-MM-dd HH:mm:ss.</summary>
        public NotesItem ReplaceItemValue(string strName, object objValue)
        {
            string strText = objValue is DateTime ? ((DateTime)objValue).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(objValue);
            objDoc.Elements("item").Where(i => string.Equals((string)i.Attribute("name"), strName, StringComparison.OrdinalIgnoreCase)).Remove();
            objDoc.Add(new XElement("item", new XAttribute("name", strName), strText));
            return GetFirstItem(strName);
        }

        public NotesMIMEEntity CreateMIMEEntity(string strItemName)
        {
            return new NotesMIMEEntity(this, strItemName);
        }

        public NotesRichTextItem CreateRichTextItem(string strName)
        {
            return new NotesRichTextItem(this);
        }

        public bool Save(bool bForce, bool bMakeResponse, bool bMarkRead)
        {
            XElement objLast = objDb.objXml.Root.Elements("document").LastOrDefault();
            if (objDoc.Parent == null && objLast != null) objLast.AddAfterSelf(objDoc);
            else if (objDoc.Parent == null) objDb.objXml.Root.AddFirst(objDoc);
            objDb.Write();
            return true;
        }

        /// <summary>Adds the document to the folder, made if missing; an empty name puts it in none.</summary>
        public void PutInFolder(string strFolder, bool bCreateOnFail)
        {
            if (string.IsNullOrEmpty(strFolder)) return;
            XElement objFolder = objDb.objXml.Root.Elements("view").FirstOrDefault(v => (string)v.Attribute("name") == strFolder);
            if (objFolder == null)
            {
                objFolder = new XElement("view", new XAttribute("name", strFolder), new XAttribute("folder", "true"));
                objDb.objXml.Root.Add(objFolder);
            }
            objFolder.Add(new XElement("entry", new XAttribute("unid", (string)objDoc.Attribute("unid"))));
            objDb.Write();
        }
    }

    public class NotesItem
    {
        internal NotesItem(string strName, string strText, IT_TYPE nType)
        {
            Name = strName;
            Text = strText;
            type = nType;
        }

        public string Name { get; private set; }

        public string Text { get; private set; }

        public object Values
        {
            get { return new object[] { Text }; }
        }

        public IT_TYPE type { get; private set; }
    }

    public class NotesEmbeddedObject
    {
        private readonly XElement objAttachment;

        internal NotesEmbeddedObject(XElement attachment)
        {
            objAttachment = attachment;
        }

        public void ExtractFile(string strPath)
        {
            File.WriteAllBytes(strPath, Convert.FromBase64String(objAttachment.Value));
        }
    }

    public class NotesMIMEEntity
    {
        private readonly NotesDocument objDocument;
        private readonly string strItemName;

        internal NotesMIMEEntity(NotesDocument doc, string strName)
        {
            objDocument = doc;
            strItemName = strName;
        }

        public NotesMIMEHeader CreateHeader(string strName)
        {
            return new NotesMIMEHeader(objDocument, strName == "To" ? "SendTo" : strName);
        }

        /// <summary>
        /// Stores the stream's text as this entity's item; HTML as the text that Notes gives back once
        /// it has turned the part into rich text: without tags, and with entities decoded.
        /// </summary>
        public void SetContentFromBytes(NotesStream objStream, string strContentType, MIME_ENCODING nEncoding)
        {
            string strText = objStream.strText;
            if (strContentType.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
                strText = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(strText, "<[^>]*>", string.Empty));
            objDocument.ReplaceItemValue(strItemName, strText);
        }
    }

    public class NotesMIMEHeader
    {
        private readonly NotesDocument objDocument;
        private readonly string strItemName;

        internal NotesMIMEHeader(NotesDocument doc, string strName)
        {
            objDocument = doc;
            strItemName = strName;
        }

        public bool SetHeaderVal(string strValue)
        {
            objDocument.ReplaceItemValue(strItemName, strValue);
            return true;
        }
    }

    public class NotesStream
    {
        internal string strText = string.Empty;

        public bool Open(string strPath, string strCharset)
        {
            strText = File.Exists(strPath) ? File.ReadAllText(strPath) : string.Empty;
            return true;
        }

        public void Close()
        {
        }
    }

    public class NotesRichTextItem
    {
        private readonly NotesDocument objDocument;

        internal NotesRichTextItem(NotesDocument doc)
        {
            objDocument = doc;
        }

        /// <summary>Adds the file as an attachment of the document.</summary>
        public object EmbedObject(EMBED_TYPE nType, string strClass, string strSource, string strName)
        {
            objDocument.objDoc.Add(new XElement("attachment", new XAttribute("name", Path.GetFileName(strSource)),
                Convert.ToBase64String(File.ReadAllBytes(strSource))));
            return null;
        }
    }

    public class NotesDXLExporter
    {
        /// <summary>Writes the document as DXL: its items with their text, attachments as file data.</summary>
        public string Export(object objDocument)
        {
            XElement objDoc = ((NotesDocument)objDocument).objDoc;
            XElement objDxl = new XElement("document",
                new XAttribute("form", (string)objDoc.Elements("item").FirstOrDefault(i => (string)i.Attribute("name") == "Form") ?? string.Empty),
                objDoc.Elements("item").Select(i => new XElement("item", new XAttribute("name", (string)i.Attribute("name")), new XElement("text", i.Value))),
                objDoc.Elements("attachment").Select(a => new XElement("item", new XAttribute("name", "$FILE"),
                    new XElement("object", new XElement("file", new XAttribute("name", (string)a.Attribute("name")), new XElement("filedata", a.Value))))));
            return "<?xml version='1.0' encoding='utf-8'?>\r\n" + objDxl.ToString();
        }
    }
}
