// Working replacement for the paid Aspose.Email library (namespace Aspose.Email.Formats.Mbox): writes
// mboxrd, the message text through MimeKit.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mail;

namespace Aspose.Email.Formats.Mbox
{
    /// <summary>Named by the program's methods; it passes none.</summary>
    public class MboxrdStorageReader
    {
    }

    public class MboxrdStorageWriter : IDisposable
    {
        private readonly Stream objStream;
        private readonly bool bLeaveOpen;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            objStream = stream;
            bLeaveOpen = leaveOpen;
        }

        /// <summary>A From line, then the message with every line that starts with >*From quoted by one more >.</summary>
        public void WriteMessage(MailMessage objMessage)
        {
            string strSender = objMessage.From == null || objMessage.From.Address.Length == 0 ? "MAILER-DAEMON" : objMessage.From.Address;
            StringBuilder objText = new StringBuilder();
            objText.Append("From " + strSender + " " + objMessage.Date.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n");
            using (MemoryStream objMime = new MemoryStream())
            {
                objMessage.ToMime(false).WriteTo(objMime);
                string strMime = Encoding.UTF8.GetString(objMime.ToArray()).Replace("\r\n", "\n");
                objText.Append(Regex.Replace(strMime, "^(>*From )", ">$1", RegexOptions.Multiline));
            }
            objText.Append("\n\n");
            byte[] byText = Encoding.UTF8.GetBytes(objText.ToString());
            objStream.Write(byText, 0, byText.Length);
        }

        public void Dispose()
        {
            if (!bLeaveOpen) objStream.Dispose();
        }
    }
}
