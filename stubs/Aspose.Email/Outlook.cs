// Working replacement for the paid Aspose.Email library (namespace Aspose.Email.Outlook), with only the
// members the program calls. MSG files are written through MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Aspose.Email.Mail;

namespace Aspose.Email.Outlook
{
    public enum MapiMessageFlags { MSGFLAG_READ = 1 }

    public enum ContactSaveFormat { Msg }

    public enum TaskSaveFormat { Msg }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat { get { return new MapiConversionOptions(); } }
    }

    /// <summary>An item that a PST folder keeps; it is written there as XML.</summary>
    public abstract class MapiMessageItemBase
    {
        internal abstract XElement ToXml();
    }

    public class MapiAttachment
    {
        private readonly Mail.Attachment objAttachment;

        internal MapiAttachment(Mail.Attachment attachment)
        {
            objAttachment = attachment;
        }

        public string LongFileName { get { return objAttachment.Name; } }

        public string DisplayName { get { return objAttachment.Name; } }

        public string FileName { get { return objAttachment.Name; } }

        public void Save(string strPath)
        {
            objAttachment.Save(strPath);
        }
    }

    public class MapiMessage : MapiMessageItemBase
    {
        internal readonly MailMessage objMessage;

        private MapiMessage(MailMessage message)
        {
            objMessage = message;
        }

        /// <summary>
        /// This stub always gives IPM.Note, whatever the item. In Aspose.Email this is the
        /// message's own class, such as a contact or task class.
        /// </summary>
        public string MessageClass { get { return "IPM.Note"; } }

        public MapiMessageFlags Flags { get; private set; }

        public List<MapiAttachment> Attachments
        {
            // A new list is built on every read, so adding to it or removing from it changes
            // nothing. Aspose.Email's attachment collection is kept by the message.
            get { return objMessage.Attachments.Select(a => new MapiAttachment(a)).ToList(); }
        }

        public static MapiMessage FromMailMessage(MailMessage objMailMessage)
        {
            return new MapiMessage(objMailMessage);
        }

        public static MapiMessage FromMailMessage(MailMessage objMailMessage, MapiConversionOptions objOptions)
        {
            return new MapiMessage(objMailMessage);
        }

        public void SetMessageFlags(MapiMessageFlags nFlags)
        {
            Flags = nFlags;
        }

        /// <summary>
        /// Flags set through SetMessageFlags are not written into the MSG in this stub.
        /// Aspose.Email saves them with the message's other properties.
        /// </summary>
        public void Save(string strPath)
        {
            objMessage.Save(strPath, Mail.SaveOptions.DefaultMsgUnicode);
        }

        internal override XElement ToXml()
        {
            return new XElement("message", new XAttribute("subject", objMessage.Subject),
                new XAttribute("from", objMessage.From == null ? string.Empty : objMessage.From.ToString()),
                new XAttribute("to", objMessage.To.ToString()), new XAttribute("date", objMessage.Date.ToString("s")),
                new XElement("body", objMessage.Body),
                objMessage.Attachments.Select(a => new XElement("attachment", new XAttribute("name", a.Name), Convert.ToBase64String(a.byData))));
        }
    }

    public class MailMessageInterpretor
    {
        public MailMessage Interpret(MapiMessage objMapiMessage)
        {
            return objMapiMessage.objMessage;
        }
    }

    public class MailMessageInterpretorFactory
    {
        public static MailMessageInterpretorFactory Instance { get { return new MailMessageInterpretorFactory(); } }

        /// <summary>
        /// The message class is ignored, and every call gives the same interpreter. Aspose.Email
        /// picks the interpreter by class.
        /// </summary>
        public MailMessageInterpretor GetIntepretor(string strMessageClass)
        {
            return new MailMessageInterpretor();
        }
    }

    public class MapiContactNamePropertySet
    {
        public string GivenName = string.Empty, Surname = string.Empty, DisplayName = string.Empty;
    }

    public class MapiContactTelephonePropertySet
    {
        public string MobileTelephoneNumber, BusinessTelephoneNumber, HomeTelephoneNumber;
    }

    public class MapiContactPhysicalAddress
    {
        public string City, Country, PostalCode, StateOrProvince, Street, Address;
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress WorkAddress = new MapiContactPhysicalAddress(), HomeAddress = new MapiContactPhysicalAddress();
    }

    public class MapiContactElectronicAddress
    {
        public string FaxNumber;
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public string Email1;
        public MapiContactElectronicAddress BusinessFax = new MapiContactElectronicAddress(), HomeFax = new MapiContactElectronicAddress();
    }

    public class MapiContactProfessionalPropertySet
    {
        public string Title, CompanyName, DepartmentName;
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string PersonalHomePage;
    }

    public class MapiContact : MapiMessageItemBase
    {
        public MapiContactNamePropertySet NameInfo = new MapiContactNamePropertySet();
        public MapiContactTelephonePropertySet Telephones = new MapiContactTelephonePropertySet();
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses = new MapiContactPhysicalAddressPropertySet();
        public MapiContactElectronicAddressPropertySet ElectronicAddresses = new MapiContactElectronicAddressPropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo = new MapiContactProfessionalPropertySet();
        public MapiContactPersonalInfoPropertySet PersonalInfo = new MapiContactPersonalInfoPropertySet();

        /// <summary>Writes the contact as an Outlook contact MSG.</summary>
        public void Save(string strPath, ContactSaveFormat nFormat)
        {
            // The company name, business fax and work state are never written here. Aspose.Email
            // saves every set field of the contact.
            using (MsgKit.Contact objContact = new MsgKit.Contact(new MsgKit.Sender(ElectronicAddresses.Email1 ?? string.Empty, NameInfo.DisplayName), NameInfo.DisplayName))
            {
                objContact.GivenName = NameInfo.GivenName;
                objContact.SurName = NameInfo.Surname;
                if (ElectronicAddresses.Email1 != null) objContact.Email1 = new MsgKit.Address(ElectronicAddresses.Email1, NameInfo.DisplayName);
                objContact.MobileTelephoneNumber = Telephones.MobileTelephoneNumber;
                objContact.Title = ProfessionalInfo.Title;
                objContact.DepartmentName = ProfessionalInfo.DepartmentName;
                objContact.PersonalHomePage = PersonalInfo.PersonalHomePage;
                objContact.Work = new MsgKit.ContactWork { Address = PhysicalAddresses.WorkAddress.Address, City = PhysicalAddresses.WorkAddress.City,
                    Country = PhysicalAddresses.WorkAddress.Country, PostalCode = PhysicalAddresses.WorkAddress.PostalCode,
                    Street = PhysicalAddresses.WorkAddress.Street, TelephoneNumber = Telephones.BusinessTelephoneNumber };
                objContact.Home = new MsgKit.ContactHome { Address = PhysicalAddresses.HomeAddress.Address, City = PhysicalAddresses.HomeAddress.City,
                    Country = PhysicalAddresses.HomeAddress.Country, PostalCode = PhysicalAddresses.HomeAddress.PostalCode,
                    State = PhysicalAddresses.HomeAddress.StateOrProvince, Street = PhysicalAddresses.HomeAddress.Street,
                    TelephoneNumber = Telephones.HomeTelephoneNumber, FaxNumber = ElectronicAddresses.HomeFax.FaxNumber };
                objContact.Save(strPath);
            }
        }

        internal override XElement ToXml()
        {
            return new XElement("contact", new XAttribute("name", NameInfo.DisplayName),
                new XAttribute("email", ElectronicAddresses.Email1 ?? string.Empty),
                new XAttribute("company", ProfessionalInfo.CompanyName ?? string.Empty),
                new XAttribute("mobile", Telephones.MobileTelephoneNumber ?? string.Empty));
        }
    }

    public class MapiTask : MapiMessageItemBase
    {
        private readonly string strSubject, strBody;
        private readonly DateTime dtStart, dtDue;

        public MapiTask(string strTaskSubject, string strTaskBody, DateTime dtStartDate, DateTime dtDueDate)
        {
            strSubject = strTaskSubject;
            strBody = strTaskBody;
            dtStart = dtStartDate;
            dtDue = dtDueDate;
        }

        /// <summary>Writes the task as an MSG whose body holds its dates.</summary>
        public void Save(string strPath, TaskSaveFormat nFormat)
        {
            // The task is written as a plain note whose body lists the dates. Aspose.Email writes
            // an Outlook task item instead.
            MailMessage objMessage = new MailMessage();
            objMessage.Subject = strSubject;
            objMessage.Body = strBody + "\r\nStart: " + dtStart + "\r\nDue: " + dtDue;
            objMessage.Save(strPath, Mail.SaveOptions.DefaultMsgUnicode);
        }

        internal override XElement ToXml()
        {
            return new XElement("task", new XAttribute("subject", strSubject), new XAttribute("start", dtStart.ToString("s")), new XAttribute("due", dtDue.ToString("s")));
        }
    }

    public class MapiCalendarTimeZone
    {
        internal readonly TimeZoneInfo objZone;

        public MapiCalendarTimeZone(TimeZoneInfo zone)
        {
            objZone = zone;
        }
    }

    public class MapiCalendar : MapiMessageItemBase
    {
        private readonly string strLocation, strSummary, strDescription;
        private readonly DateTime dtStart, dtEnd;

        public MapiCalendar(string location, string summary, string description, DateTime startDate, DateTime endDate)
        {
            strLocation = location;
            strSummary = summary;
            strDescription = description;
            dtStart = startDate;
            dtEnd = endDate;
        }

        public MapiCalendarTimeZone StartDateTimeZone { get; set; }

        public void Save(string strPath, AppointmentSaveFormat nFormat)
        {
            File.WriteAllText(strPath, ICalendar.Write(strSummary, strLocation, strDescription, dtStart, dtEnd,
                StartDateTimeZone == null ? null : StartDateTimeZone.objZone));
        }

        internal override XElement ToXml()
        {
            return new XElement("appointment", new XAttribute("summary", strSummary ?? string.Empty),
                new XAttribute("location", strLocation ?? string.Empty),
                new XAttribute("start", dtStart.ToString("s")), new XAttribute("end", dtEnd.ToString("s")));
        }
    }
}
