using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Nsf2Pdf.Tests
{
    /// <summary>A folder of message files imported from Start into a new Notes database or a PST.</summary>
    public class ImportTests
    {
        private const string strPaid = "Please contact support@vendor.example to get paid full version.";

        /// <summary>Writes nCount .eml files over two subfolders, the first with an attachment, and one .msg file.</summary>
        private static string MessageFolder(Harness objHarness, int nCount)
        {
            string strFolder = Path.Combine(objHarness.strWork, "Export");
            for (int n = 1; n <= nCount; n++)
            {
                MimeKit.MimeMessage objMime = new MimeKit.MimeMessage();
                objMime.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
                objMime.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
                objMime.Subject = "Message " + n;
                objMime.Date = new System.DateTime(2024, 3, n % 28 + 1, 9, 7, 0);
                MimeKit.BodyBuilder objBody = new MimeKit.BodyBuilder { TextBody = "Body of message " + n };
                if (n == 1) objBody.Attachments.Add("figures.txt", System.Text.Encoding.UTF8.GetBytes("Q1: 42"));
                objMime.Body = objBody.ToMessageBody();
                string strSub = Path.Combine(strFolder, n % 2 == 0 ? "Sent" : "Inbox");
                Directory.CreateDirectory(strSub);
                objMime.WriteTo(Path.Combine(strSub, "m" + n + ".eml"));
            }
            Aspose.Email.Mail.MailMessage objMsg = new Aspose.Email.Mail.MailMessage { Subject = "Saved in Outlook", From = "carol@example.com", Body = "From a .msg file" };
            objMsg.Save(Path.Combine(strFolder, "outlook.msg"), Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
            return strFolder;
        }

        /// <summary>Adds the folder as buttonGetNsf_Click does once the folder is picked.</summary>
        private static void AddFolder(Harness objHarness, string strFolder)
        {
            objHarness.Get<TextBox>("txtNsfPath").Text = strFolder;
            objHarness.Call("PopulateFileList", "Directory", null);
        }

        [Fact]
        public void ImportIntoNotesDatabaseWritesMemosThatConvertToPdf()
        {
            using (Harness objHarness = new Harness())
            {
                AddFolder(objHarness, MessageFolder(objHarness, 5));
                string strNsf = Path.Combine(objHarness.strWork, "mail.nsf");
                objHarness.Destination(strNsf, false);

                var arrMessages = objHarness.Start(0);

                Assert.StartsWith("Messages have been successfully imported,", arrMessages[0]);
                Assert.Equal(strPaid, arrMessages[1]);
                XElement[] arrMemos = XElement.Load(strNsf).Elements("document").ToArray();
                Assert.Equal(6, arrMemos.Length);
                XElement objFirst = arrMemos.Single(d => d.Elements("item").Any(i => i.Value == "Message 1"));
                string Item(string strName) => objFirst.Elements("item").Single(i => (string)i.Attribute("name") == strName).Value;
                Assert.Equal("Memo", Item("Form"));
                Assert.Equal("alice@example.com", Item("From").Split('<', '>')[1]);
                Assert.Equal("2024-03-02 09:07:00", Item("PostedDate"));
                Assert.Equal("Body of message 1", Item("Body").Trim());
                Assert.Equal("figures.txt", (string)objFirst.Element("attachment").Attribute("name"));

                string strOut = Path.Combine(objHarness.strWork, "pdf");
                objHarness.objForm.ReadFolderStructure(5, null, null, strOut, strNsf, string.Empty);
                Assert.Equal(6, Harness.FilesEnding(strOut, ".pdf").Length);
            }
        }

        [Fact]
        public void EvaluationImportStopsAtTwentyFiveMessages()
        {
            using (Harness objHarness = new Harness())
            {
                AddFolder(objHarness, MessageFolder(objHarness, 30));
                string strNsf = Path.Combine(objHarness.strWork, "mail.nsf");
                objHarness.Destination(strNsf, false);

                Assert.Equal(strPaid, objHarness.Start(0).Last());

                Assert.Equal(25, XElement.Load(strNsf).Elements("document").Count());
            }
        }

        [Fact]
        public void ImportIntoMissingFolderSaysSoAndLeavesTheControlsUsable()
        {
            using (Harness objHarness = new Harness())
            {
                AddFolder(objHarness, MessageFolder(objHarness, 1));
                objHarness.Destination(Path.Combine(objHarness.strWork, "missing", "mail.nsf"), false);

                Assert.Equal("Cannot read path.\r\nConversion cannot continue.", objHarness.Start(0).Single());

                Assert.True(objHarness.Get<Button>("btnStart").Enabled);
                Assert.False(File.Exists(Path.Combine(objHarness.strWork, "missing", "mail.nsf")));
            }
        }

        [Fact]
        public void ImportIntoPstWritesEveryMessage()
        {
            using (Harness objHarness = new Harness())
            {
                AddFolder(objHarness, MessageFolder(objHarness, 5));
                string strPst = Path.Combine(objHarness.strWork, "mail.pst");
                objHarness.Destination(strPst, false);

                var arrMessages = objHarness.Start(0);

                Assert.StartsWith("Messages have been successfully imported,", arrMessages[0]);
                XElement objRoot = XElement.Load(strPst).Element("folder");
                Assert.Equal(6, objRoot.Descendants("message").Count());
                Assert.Equal("figures.txt", (string)objRoot.Descendants("attachment").Single().Attribute("name"));
                Assert.Contains("Deleted Items", objRoot.Elements("folder").Select(f => (string)f.Attribute("name")));
            }
        }
    }
}
