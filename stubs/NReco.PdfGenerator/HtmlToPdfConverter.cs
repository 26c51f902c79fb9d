// Replacement for the NReco.PdfGenerator library: the HTML goes to Debian's wkhtmltopdf on standard
// input, so its file may have any name.
using System;
using System.Diagnostics;
using System.IO;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        /// <summary>
        /// Writes the HTML file strHtmlFile as the PDF strOutputFile; throws when no PDF comes out.
        /// strCoverHtml is not used.
        /// </summary>
        public void GeneratePdfFromFile(string strHtmlFile, string strCoverHtml, string strOutputFile)
        {
            // wkhtmltopdf writes a temporary file, which is then copied to the output path by this
            // runtime, so that a Windows-style path works where the runtime maps it.
            string strTempPdf = Path.GetTempFileName();
            ProcessStartInfo objStart = new ProcessStartInfo("wkhtmltopdf", "--quiet --encoding utf-8 - \"" + strTempPdf + "\"");
            objStart.UseShellExecute = false;
            objStart.RedirectStandardInput = true;
            objStart.EnvironmentVariables["QT_QPA_PLATFORM"] = "offscreen";
            using (Process objProcess = Process.Start(objStart))
            {
                using (Stream objInput = objProcess.StandardInput.BaseStream)
                {
                    byte[] byHtml = File.ReadAllBytes(strHtmlFile);
                    objInput.Write(byHtml, 0, byHtml.Length);
                }
                objProcess.WaitForExit();
            }
            if (new FileInfo(strTempPdf).Length == 0)
                throw new IOException("wkhtmltopdf wrote no PDF for " + strHtmlFile);
            File.Copy(strTempPdf, strOutputFile, true);
            File.Delete(strTempPdf);
        }
    }
}
