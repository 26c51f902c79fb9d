using System;
using System.Windows.Forms;

namespace Nsf2Pdf
{
    /// <summary>
    /// A message box over the program's window, shown on the window's thread when called from the
    /// conversion thread. Once the window is gone nothing is shown.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string strMessage, string strTitle)
        {
            return Show(strMessage, strTitle, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string strMessage, string strTitle, MessageBoxButtons nButtons)
        {
            Form objOwner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (objOwner == null || objOwner.IsDisposed) return DialogResult.None;
            if (objOwner.InvokeRequired)
                return (DialogResult)objOwner.Invoke(new Func<DialogResult>(() => Show(strMessage, strTitle, nButtons)));
            return MessageBox.Show(objOwner, strMessage, strTitle, nButtons);
        }
    }
}
