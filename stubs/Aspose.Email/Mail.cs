// Working replacement for the paid Aspose.Email library (namespace Aspose.Email.Mail), with only the
// members the program calls. MIME (EML, MHTML) goes through MimeKit, writing MSG through MsgKit and
// reading MSG through MsgReader; iCalendar text is written here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Email.Mail
{
    public class MailAddress
    {
        public MailAddress(string strAddress, string strDisplayName)
        {
            Address = (strAddress ?? string.Empty).Trim();
            DisplayName = (strDisplayName ?? string.Empty).Trim();
        }

        public string Address { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>Parses a text such as "Name &lt;address&gt;"; throws if it is no mail address.</summary>
        public static implicit operator MailAddress(string strAddress)
        {
            MimeKit.MailboxAddress objMailbox = MimeKit.MailboxAddress.Parse(strAddress);
            return new MailAddress(objMailbox.Address, objMailbox.Name);
        }

        public override string ToString()
        {
            return DisplayName.Length == 0 || DisplayName == Address ? Address : DisplayName + " <" + Address + ">";
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        /// <summary>Parses a list of addresses parted by commas or semicolons; throws if it is none.</summary>
        public static implicit operator MailAddressCollection(string strAddresses)
        {
            MailAddressCollection arrAddresses = new MailAddressCollection();
            arrAddresses.AddRange(MimeKit.InternetAddressList.Parse(strAddresses.Replace(';', ',')).Mailboxes.Select(m => new MailAddress(m.Address, m.Name)));
            return arrAddresses;
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(a => a.ToString()));
        }
    }

    public class Attachment
    {
        internal readonly byte[] byData;

        public Attachment(string strPath) : this(Path.GetFileName(strPath), File.ReadAllBytes(strPath))
        {
        }

        internal Attachment(string strName, byte[] data)
        {
            Name = strName;
            byData = data;
        }

        public string Name { get; private set; }

        public void Save(string strPath)
        {
            File.WriteAllBytes(strPath, byData);
        }
    }

    public class SaveOptions
    {
        internal enum Kind { Msg, Html, Eml, Mhtml }

        internal readonly Kind nKind;

        private SaveOptions(Kind kind)
        {
            nKind = kind;
        }

        public static SaveOptions DefaultMsgUnicode { get { return new SaveOptions(Kind.Msg); } }

        public static SaveOptions DefaultHtml { get { return new SaveOptions(Kind.Html); } }

        public static SaveOptions DefaultEml { get { return new SaveOptions(Kind.Eml); } }

        public static SaveOptions DefaultMhtml { get { return new SaveOptions(Kind.Mhtml); } }
    }

    public class MailMessage
    {
        public MailMessage()
        {
            To = new MailAddressCollection();
            CC = new MailAddressCollection();
            Bcc = new MailAddressCollection();
            Attachments = new List<Attachment>();
            Subject = string.Empty;
            Body = string.Empty;
            BodyEncoding = Encoding.UTF8;
        }

        public MailAddress From { get; set; }

        public MailAddress Sender { get; set; }

        public MailAddressCollection To { get; set; }

        public MailAddressCollection CC { get; set; }

        public MailAddressCollection Bcc { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        internal string HtmlBody { get; set; }

        public DateTime Date { get; set; }

        public Encoding BodyEncoding { get; set; }

        public List<Attachment> Attachments { get; private set; }

        /// <summary>Reads an MSG file (found by its compound-file signature) or a MIME file.</summary>
        public static MailMessage Load(string strPath)
        {
            byte[] bySignature = new byte[8];
            using (FileStream objStream = File.OpenRead(strPath)) objStream.Read(bySignature, 0, 8);
            return BitConverter.ToUInt64(bySignature, 0) == 0xE11AB1A1E011CFD0UL ? LoadMsg(strPath) : LoadMime(strPath);
        }

        private static MailMessage LoadMsg(string strPath)
        {
            MailMessage objMessage = new MailMessage();
            using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(strPath))
            {
                objMessage.Subject = objMsg.Subject ?? string.Empty;
                if (objMsg.Sender != null) objMessage.From = new MailAddress(objMsg.Sender.Email, objMsg.Sender.DisplayName);
                foreach (MsgReader.Outlook.Storage.Recipient objRecipient in objMsg.Recipients)
                {
                    MailAddress objAddress = new MailAddress(objRecipient.Email, objRecipient.DisplayName);
                    string strType = objRecipient.Type.ToString();
                    if (strType == "Cc") objMessage.CC.Add(objAddress);
                    else if (strType == "Bcc") objMessage.Bcc.Add(objAddress);
                    else objMessage.To.Add(objAddress);
                }
                if (objMsg.SentOn.HasValue) objMessage.Date = objMsg.SentOn.Value.DateTime;
                objMessage.Body = objMsg.BodyText ?? string.Empty;
                objMessage.HtmlBody = objMsg.BodyHtml;
                foreach (MsgReader.Outlook.Storage.Attachment objAttachment in objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>())
                    objMessage.Attachments.Add(new Attachment(objAttachment.FileName, objAttachment.Data));
            }
            return objMessage;
        }

        private static MailMessage LoadMime(string strPath)
        {
            MimeKit.MimeMessage objMime = MimeKit.MimeMessage.Load(strPath);
            MailMessage objMessage = new MailMessage();
            objMessage.Subject = objMime.Subject ?? string.Empty;
            MimeKit.MailboxAddress objFrom = objMime.From.Mailboxes.FirstOrDefault();
            if (objFrom != null) objMessage.From = new MailAddress(objFrom.Address, objFrom.Name);
            objMessage.To.AddRange(objMime.To.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)));
            objMessage.CC.AddRange(objMime.Cc.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)));
            objMessage.Bcc.AddRange(objMime.Bcc.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)));
            objMessage.Date = objMime.Date.DateTime;
            objMessage.Body = objMime.TextBody ?? string.Empty;
            objMessage.HtmlBody = objMime.HtmlBody;
            foreach (MimeKit.MimePart objPart in objMime.Attachments.OfType<MimeKit.MimePart>())
            {
                using (MemoryStream objData = new MemoryStream())
                {
                    objPart.Content.DecodeTo(objData);
                    objMessage.Attachments.Add(new Attachment(objPart.FileName, objData.ToArray()));
                }
            }
            return objMessage;
        }

        public void Save(string strPath, SaveOptions objOptions)
        {
            // Saving as HTML writes only the one table-row fragment that ToHtml builds, with no
            // html element and no header rows. Aspose.Email instead writes a whole HTML page that
            // shows the sender, recipients and subject above the body.
            if (objOptions.nKind == SaveOptions.Kind.Msg) SaveMsg(strPath);
            else if (objOptions.nKind == SaveOptions.Kind.Html) File.WriteAllText(strPath, ToHtml());
            else ToMime(objOptions.nKind == SaveOptions.Kind.Mhtml).WriteTo(strPath);
        }

        /// <summary>
        /// The body as HTML (the HTML body, else the text body escaped) in one table row: the program
        /// puts it into its table after the header rows.
        /// </summary>
        internal string ToHtml()
        {
            string strHtml = !string.IsNullOrEmpty(HtmlBody) ? HtmlBody :
                System.Net.WebUtility.HtmlEncode(Body).Replace("\r\n", "\n").Replace("\n", "<br>\r\n");
            return "<tr><td colspan=\"3\">" + strHtml + "</td></tr>";
        }

        private void SaveMsg(string strPath)
        {
            MailAddress objFrom = From ?? new MailAddress(string.Empty, string.Empty);
            MsgKit.Sender objSender = new MsgKit.Sender(objFrom.Address, objFrom.DisplayName.Length > 0 ? objFrom.DisplayName : objFrom.Address);
            using (MsgKit.Email objEmail = new MsgKit.Email(objSender, Subject))
            {
                foreach (MailAddress objAddress in To) objEmail.Recipients.AddTo(objAddress.Address, objAddress.DisplayName);
                foreach (MailAddress objAddress in CC) objEmail.Recipients.AddCc(objAddress.Address, objAddress.DisplayName);
                foreach (MailAddress objAddress in Bcc) objEmail.Recipients.AddBcc(objAddress.Address, objAddress.DisplayName);
                objEmail.SentOn = Date;
                objEmail.BodyText = Body;
                if (!string.IsNullOrEmpty(HtmlBody)) objEmail.BodyHtml = HtmlBody;
                foreach (Attachment objAttachment in Attachments)
                    objEmail.Attachments.Add(new MemoryStream(objAttachment.byData), objAttachment.Name);
                objEmail.Save(strPath);
            }
        }

        /// <summary>The message as MIME; for MHTML the body is its HTML form.</summary>
        internal MimeKit.MimeMessage ToMime(bool bHtml)
        {
            MimeKit.MimeMessage objMime = new MimeKit.MimeMessage();
            if (From != null) objMime.From.Add(new MimeKit.MailboxAddress(From.DisplayName, From.Address));
            objMime.To.AddRange(To.Select(a => new MimeKit.MailboxAddress(a.DisplayName, a.Address)));
            objMime.Cc.AddRange(CC.Select(a => new MimeKit.MailboxAddress(a.DisplayName, a.Address)));
            objMime.Bcc.AddRange(Bcc.Select(a => new MimeKit.MailboxAddress(a.DisplayName, a.Address)));
            objMime.Subject = Subject;
            if (Date != DateTime.MinValue) objMime.Date = Date;
            MimeKit.BodyBuilder objBody = new MimeKit.BodyBuilder();
            if (bHtml || !string.IsNullOrEmpty(HtmlBody)) objBody.HtmlBody = ToHtml();
            if (!bHtml) objBody.TextBody = Body;
            foreach (Attachment objAttachment in Attachments) objBody.Attachments.Add(objAttachment.Name, objAttachment.byData);
            objMime.Body = objBody.ToMessageBody();
            return objMime;
        }
    }

    public enum AppointmentSaveFormat { Ics }

    public class Appointment
    {
        /// <summary>
        /// The organizer and attendees are dropped here and never reach the saved ICS text.
        /// Aspose.Email's Appointment keeps them and writes them into the calendar.
        /// </summary>
        public Appointment(string strLocation, DateTime dtStart, DateTime dtEnd, MailAddress objOrganizer, MailAddressCollection arrAttendees)
        {
            Location = strLocation;
            StartDate = dtStart;
            EndDate = dtEnd;
        }

        public string Location { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public void Save(string strPath, AppointmentSaveFormat nFormat)
        {
            File.WriteAllText(strPath, ICalendar.Write(Summary, Location, Description, StartDate, EndDate, null));
        }
    }

    internal static class ICalendar
    {
        /// <summary>One VEVENT in a VCALENDAR; with a zone the times carry its TZID.</summary>
        internal static string Write(string strSummary, string strLocation, string strDescription, DateTime dtStart, DateTime dtEnd, TimeZoneInfo objZone)
        {
            string strZone = objZone == null ? ":" : ";TZID=" + objZone.Id + ":";
            return "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//Aspose.Email replacement//EN\r\nBEGIN:VEVENT\r\n" +
                "DTSTART" + strZone + dtStart.ToString("yyyyMMdd'T'HHmmss") + "\r\n" +
                "DTEND" + strZone + dtEnd.ToString("yyyyMMdd'T'HHmmss") + "\r\n" +
                "SUMMARY:" + Escape(strSummary) + "\r\nLOCATION:" + Escape(strLocation) + "\r\n" +
                "DESCRIPTION:" + Escape(strDescription) + "\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
        }

        private static string Escape(string strText)
        {
            return (strText ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
