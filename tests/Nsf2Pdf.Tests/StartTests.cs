using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Nsf2Pdf.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheWindowComesUpInEvaluationModeWithNoKeyMade()
        {
            using (Harness objHarness = new Harness())
            {
                Assert.True(objHarness.Get<bool>("hasDomino"));
                // Evaluation mode must not create the registry key.
                Assert.Null(Registry.ClassesRoot.OpenSubKey(objHarness.Get<string>("localIntPath")));
                Assert.Matches("^-+5373746F703B2EA$", objHarness.objForm.Text);
                Assert.Equal("Application Evaluation", objHarness.Get<string>("Title"));
                DataGridView objGrid = objHarness.Get<DataGridView>("dataGridView1");
                Assert.Equal("Files List", objGrid.Columns[0].HeaderText);
                Assert.Equal(1, objGrid.Rows.Count);
                Assert.Equal("PDF", objHarness.Get<ComboBox>("comboBoxOutputFomat").Text);
                Assert.False(objHarness.Get<Button>("btnUseNatServer").Visible);
                Assert.True(objHarness.Get<RadioButton>("rbUseMultipleFiles").Checked);
            }
        }

        [Fact]
        public void ExitLeavesOtherProcessesRunning()
        {
            using (Harness objHarness = new Harness())
            {
                string strOther = Path.Combine(objHarness.strWork, "nsfhelper");
                // A copy of sleep under the helper's name gives a running process that exit could
                // mistake for its own.
                File.Copy("/bin/sleep", strOther);
                using (Process objOther = Process.Start(strOther, "60"))
                {
                    try
                    {
                        var arrTexts = objHarness.AnsweringMessageBoxes(() => objHarness.Call("btnExit_Click", null, System.EventArgs.Empty), true);

                        Assert.StartsWith("Do you want to close", arrTexts.Single());
                        // A false result means the helper is still alive half a second after exit
                        // was confirmed, so exit spared processes it did not start.
                        Assert.False(objOther.WaitForExit(500));
                    }
                    finally
                    {
                        // Kill in finally, so a failed assertion does not leave the 60-second
                        // sleep running.
                        if (!objOther.HasExited) objOther.Kill();
                    }
                }
            }
        }
    }
}
