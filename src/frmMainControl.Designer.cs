using System.Drawing;
using System.Windows.Forms;

namespace Nsf2Pdf
{
    public partial class frmMainControl
    {
        private Button btnExit;
        private Button btnQuickStart;

        /// <summary>
        /// Creates the controls that the code uses, laid out plainly, and wires their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rbUseMultipleFiles = new RadioButton();
            this.rbUseDirectory = new RadioButton();
            this.rbMultPathToFile = new RadioButton();
            this.rbUseFile = new RadioButton();
            this.btnLoadLogFile = new Button();
            this.buttonGetNsf = new Button();
            this.txtNsfPath = new TextBox();
            this.dataGridView1 = new DataGridView();
            this.label2 = new Label();
            this.txtFilesFolder = new TextBox();
            this.comboBoxOutputFomat = new ComboBox();
            this.btnDestination = new Button();
            this.txtDestination = new TextBox();
            this.btnStart = new Button();
            this.progBar = new ProgressBar();
            this.lblNumLogFiles = new Label();
            this.btnQuickStart = new Button();
            this.btnVendorPage = new Button();
            this.btnExit = new Button();
            this.btnUseNatServer = new Button();
            this.PictureBox1 = new PictureBox();
            this.openNsfFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.FolderBrowserDialog1 = new FolderBrowserDialog();

            this.rbUseMultipleFiles.Text = "Multiple NSF files";
            this.rbUseMultipleFiles.Checked = true;
            this.rbUseMultipleFiles.SetBounds(12, 10, 150, 22);
            this.rbUseDirectory.Text = "NSF files of a folder";
            this.rbUseDirectory.SetBounds(168, 10, 160, 22);
            this.rbUseDirectory.CheckedChanged += new System.EventHandler(this.rbUseDirectory_CheckedChanged);
            this.rbMultPathToFile.Text = "Files of many paths";
            this.rbMultPathToFile.SetBounds(334, 10, 150, 22);
            this.rbUseFile.Text = "Into one .nsf / .pst";
            this.rbUseFile.SetBounds(490, 10, 150, 22);

            this.btnLoadLogFile.Text = "Add NSF Files...";
            this.btnLoadLogFile.SetBounds(12, 40, 130, 26);
            this.btnLoadLogFile.Click += new System.EventHandler(this.btnLoadLogFile_Click);
            this.buttonGetNsf.Text = "Add Folder...";
            this.buttonGetNsf.SetBounds(150, 40, 110, 26);
            this.buttonGetNsf.Click += new System.EventHandler(this.buttonGetNsf_Click);
            this.txtNsfPath.SetBounds(268, 42, 372, 22);
            this.openNsfFileDialog.Multiselect = true;
            this.openNsfFileDialog.Filter = "Lotus Notes databases (*.nsf)|*.nsf|All files (*.*)|*.*";

            this.dataGridView1.SetBounds(12, 74, 628, 180);
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ReadOnly = true;
            this.label2.SetBounds(12, 260, 300, 20);
            this.txtFilesFolder.SetBounds(318, 258, 322, 22);
            this.txtFilesFolder.ReadOnly = true;

            this.comboBoxOutputFomat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxOutputFomat.Items.AddRange(new object[] { "PDF", "MSG", "EML", "HTML", "MHT", "MBOX", "DXL", "EML without tasks" });
            this.comboBoxOutputFomat.SetBounds(12, 290, 160, 24);
            this.btnDestination.Text = "Destination...";
            this.btnDestination.SetBounds(180, 289, 110, 26);
            this.btnDestination.Click += new System.EventHandler(this.btnDestination_Click);
            this.txtDestination.SetBounds(298, 291, 342, 22);
            this.txtDestination.ReadOnly = true;
            this.saveFileDialog.Filter = "Lotus Notes database (*.nsf)|*.nsf|Outlook data file (*.pst)|*.pst";

            this.btnStart.Text = "Start";
            this.btnStart.SetBounds(12, 324, 110, 30);
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            this.progBar.SetBounds(130, 328, 510, 22);
            this.lblNumLogFiles.SetBounds(12, 362, 628, 20);

            this.btnQuickStart.Text = "Quick Start";
            this.btnQuickStart.SetBounds(12, 392, 110, 28);
            this.btnQuickStart.Click += new System.EventHandler(this.btnQuickStart_Click);
            this.btnVendorPage.Text = "Vendor Page";
            this.btnVendorPage.SetBounds(130, 392, 110, 28);
            this.btnVendorPage.Click += new System.EventHandler(this.btnVendorPage_Click);
            this.btnExit.Text = "Exit";
            this.btnExit.SetBounds(530, 392, 110, 28);
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.btnUseNatServer.Text = "Notes Server";
            this.btnUseNatServer.SetBounds(248, 392, 110, 28);
            this.PictureBox1.SetBounds(366, 392, 28, 28);

            this.ClientSize = new Size(652, 432);
            this.Controls.AddRange(new Control[] { this.rbUseMultipleFiles, this.rbUseDirectory, this.rbMultPathToFile, this.rbUseFile,
                this.btnLoadLogFile, this.buttonGetNsf, this.txtNsfPath, this.dataGridView1, this.label2, this.txtFilesFolder,
                this.comboBoxOutputFomat, this.btnDestination, this.txtDestination, this.btnStart, this.progBar, this.lblNumLogFiles,
                this.btnQuickStart, this.btnVendorPage, this.btnExit, this.btnUseNatServer, this.PictureBox1 });
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Load += new System.EventHandler(this.frmMainControl_Load);
        }
    }
}
