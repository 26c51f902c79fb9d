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
    }
}
