using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Nsf2Pdf.Tests
{
    /// <summary>Each format of the format list, from Start, on a database of mail, a calendar and contacts.</summary>
    public class FormatTests
    {
        private static string Appointment(string strUnid, string strSubject, string strStart, string strEnd)
        {
            return "<document unid='" + strUnid + "'><item name='Form'>Appointment</item><item name='Subject'>" + strSubject + "</item>" +
                "<item name='StartDateTime'>" + strStart + "</item><item name='EndDateTime'>" + strEnd + "</item>" +
                "<item name='Location'>Room 4</item><item name='Body'>Bring the figures.</item></document>";
        }

        private static string Person(string strUnid, string strFirst, string strLast, string strAddress)
        {
            return "<document unid='" + strUnid + "'><item name='Form'>Person</item><item name='FirstName'>" + strFirst + "</item>" +
                "<item name='LastName'>" + strLast + "</item><item name='InternetAddress'>" + strAddress + "</item></document>";
        }

        private static string MailDatabase(Harness objHarness)
        {
            return objHarness.Database("mail.nsf",
                Harness.Memo("1", "Quarterly report", "2024-03-05 09:07:00", "figures.txt", "Alice Lund &lt;alice@example.com&gt;"),
                Harness.Memo("2", "From the board", "2024-03-06 12:30:00", "figures.txt", strContent: "Q2: 43"),
                Appointment("3", "Review", "2024-03-07 10:00:00", "2024-03-07 11:00:00"),
                Appointment("4", "Planning", "2024-03-08 14:00:00", "2024-03-08 15:30:00"),
                Person("5", "Carol", "Jones", "carol@example.com"),
                Person("6", "Dan", "Smith", "dan@example.com"),
                Harness.View("($Inbox)", true, true, "1", "2"),
                Harness.View("Calendar", false, false, "3", "4"),
                Harness.View("Contacts", true, true, "5", "6"));
        }

        /// <summary>Converts the mail database from Start in the format of that list entry; gives back the folder.</summary>
        private static string Convert(Harness objHarness, int nFormat)
        {
            string strOut = Path.Combine(objHarness.strWork, "out");
            Directory.CreateDirectory(strOut);
            objHarness.PickFiles(MailDatabase(objHarness));
            objHarness.Destination(strOut, true);
            Assert.StartsWith("Conversion completed.", objHarness.Start(nFormat).Single());
            return strOut;
        }

        private static string Find(string strFolder, string strName)
        {
            return Directory.GetFiles(strFolder, strName, SearchOption.AllDirectories).Single();
        }

        [Fact]
        public void MsgWritesMessagesContactsAndTheCalendar()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 1);

                using (var objMsg = new MsgReader.Outlook.Storage.Message(Find(strOut, "Quarterly report_05032024.msg")))
                {
                    Assert.Equal("Quarterly report", objMsg.Subject);
                    Assert.Equal("alice@example.com", objMsg.Sender.Email);
                    Assert.Equal("Alice Lund", objMsg.Sender.DisplayName);
                    Assert.Equal("figures.txt", objMsg.Attachments.Cast<MsgReader.Outlook.Storage.Attachment>().Single().FileName);
                }
                // Each message carries its own file, though both are named figures.txt.
                using (var objMsg = new MsgReader.Outlook.Storage.Message(Find(strOut, "From the board_06032024.msg")))
                    Assert.Equal("Q2: 43", System.Text.Encoding.UTF8.GetString(objMsg.Attachments.Cast<MsgReader.Outlook.Storage.Attachment>().Single().Data));
                Assert.Equal(new[] { "Contact_1.abw", "Contact_2.abw" }, Harness.FilesEnding(strOut, ".abw"));
                using (var objContact = new MsgReader.Outlook.Storage.Message(Find(strOut, "Contact_2.abw")))
                    Assert.Equal("Dan Smith", objContact.Subject);

                string strCalendar = File.ReadAllText(Find(strOut, "Calendar.aba"));
                Assert.Equal(2, strCalendar.Split(new[] { "BEGIN:VEVENT" }, StringSplitOptions.None).Length - 1);
                Assert.Contains("DTSTART;TZID=" + TimeZoneInfo.Local.Id + ":20240307T100000", strCalendar);
                Assert.Contains("DTEND;TZID=" + TimeZoneInfo.Local.Id + ":20240308T153000", strCalendar);
                Assert.Contains("SUMMARY:Planning", strCalendar);
                Assert.Contains("LOCATION:Room 4", strCalendar);
            }
        }

        [Fact]
        public void EmlWritesMimeMessagesWithTheirAttachment()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 2);

                MimeKit.MimeMessage objMime = MimeKit.MimeMessage.Load(Find(strOut, "Quarterly report_05032024.abm.eml"));
                Assert.Equal("Alice Lund", objMime.From.Mailboxes.Single().Name);
                Assert.Equal("alice@example.com", objMime.From.Mailboxes.Single().Address);
                Assert.Equal("figures.txt", objMime.Attachments.Single().ContentDisposition.FileName);
                Assert.Equal(2, Harness.FilesEnding(strOut, ".eml").Length);
            }
        }

        [Fact]
        public void HtmlWritesTheHeaderTableAboveTheBody()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 3);

                string strHtml = File.ReadAllText(Find(strOut, "Quarterly report_05032024.abw"));
                Assert.InRange(strHtml.IndexOf("<b>Subject:</b>"), 0, strHtml.IndexOf("See the attached figures."));
                Assert.Contains("figures.txt|", strHtml);
                Assert.Empty(Harness.FilesEnding(strOut, ".msg"));
            }
        }

        [Fact]
        public void MhtWritesTheBodyAsHtml()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 4);

                MimeKit.MimeMessage objMime = MimeKit.MimeMessage.Load(Find(strOut, "Quarterly report_05032024.mht"));
                Assert.Contains("See the attached figures.", objMime.HtmlBody);
                Assert.Equal("Quarterly report", objMime.Subject);
            }
        }

        [Fact]
        public void MboxWritesOneFileAFolderWithEveryMessage()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 5);

                string[] arrLines = File.ReadAllLines(Find(strOut, "($Inbox) - 2.mbx"));
                Assert.Equal(2, arrLines.Count(l => l.StartsWith("From alice@example.com ")));
                Assert.Contains("Subject: Quarterly report", arrLines);
                Assert.Contains("Subject: From the board", arrLines);
            }
        }

        [Fact]
        public void DxlWritesEachDocumentWithItsItemsAndFiles()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 6);

                XElement objDxl = XElement.Load(Find(strOut, "Quarterly report_05032024.dxl"));
                Assert.Equal("Quarterly report", objDxl.Elements("item").Single(i => (string)i.Attribute("name") == "Subject").Value);
                Assert.Equal("UTE6IDQy", objDxl.Descendants("filedata").Single().Value);
                Assert.Equal(new[] { "Contact_1.dxl", "Contact_2.dxl" }, Harness.FilesEnding(strOut, ".dxl").Where(n => n.StartsWith("Contact")));
                Assert.Equal(2, Harness.FilesEnding(strOut, ".dxl").Count(n => n.StartsWith("Calendar_")));
            }
        }

        [Fact]
        public void EmlWithoutTasksWritesMimeMessages()
        {
            using (Harness objHarness = new Harness())
            {
                string strOut = Convert(objHarness, 7);

                Assert.Equal("Quarterly report", MimeKit.MimeMessage.Load(Find(strOut, "Quarterly report_05032024.abm")).Subject);
                Assert.Equal(2, Harness.FilesEnding(strOut, ".abm").Length);
                Assert.Empty(Harness.FilesEnding(strOut, ".eml"));
            }
        }

        [Fact]
        public void PstFromNotesDatabasesHoldsTheFoldersAndEveryItem()
        {
            using (Harness objHarness = new Harness())
            {
                string strPst = Path.Combine(objHarness.strWork, "mail.pst");
                objHarness.PickFiles(MailDatabase(objHarness));
                objHarness.Destination(strPst, false);

                Assert.StartsWith("Conversion completed.", objHarness.Start(0).Single());

                XElement objRoot = XElement.Load(strPst).Element("folder");
                XElement objInbox = objRoot.Elements("folder").Single(f => (string)f.Attribute("name") == "($Inbox) - 2");
                Assert.Equal(new[] { "Quarterly report", "From the board" }, objInbox.Elements("message").Select(m => (string)m.Attribute("subject")));
                Assert.Equal("figures.txt", (string)objInbox.Element("message").Element("attachment").Attribute("name"));
                XElement objContacts = objRoot.Elements("folder").Single(f => (string)f.Attribute("class") == "IPF.Contact");
                Assert.Equal(new[] { "Carol Jones", "Dan Smith" }, objContacts.Elements("contact").Select(c => (string)c.Attribute("name")));
                XElement objCalendar = objRoot.Elements("folder").Single(f => (string)f.Attribute("class") == "IPF.Appointment");
                Assert.Equal(new[] { "Review", "Planning" }, objCalendar.Elements("appointment").Select(a => (string)a.Attribute("summary")));
            }
        }
    }
}
