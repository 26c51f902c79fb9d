using System;
using System.Windows.Forms;

namespace Nsf2Pdf
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // As the .NET Framework does by default: an error in a handler is shown, and the
            // program goes on (under Mono, opening a web page fails).
            Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
            {
                if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort) Application.Exit();
            };
            Application.Run(new frmMainControl());
        }
    }
}
