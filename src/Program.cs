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
            Application.Run(new frmMainControl());
        }
    }
}
