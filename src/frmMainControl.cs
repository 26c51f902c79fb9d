/*
 * A Windows Forms window that gathers input file paths into a grid, lets the user pick an output
 * folder or file, and starts a conversion on a background thread. On load, WriteRegistry checks a
 * registry key and sets the title and which buttons are visible; LoadControls runs next, and the
 * grid then gets a one-row placeholder. File picks or a recursive directory scan go through
 * PopulateFileList, which fills the grid, the count label and the progress bar. btnStart_Click
 * reads the source path and output format, disables the controls, and runs StartConversion on its
 * own thread.
 */
using Aspose.Email.Outlook.Pst;
using Domino;
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Formats.Mbox;

namespace Nsf2Pdf
{
    public partial class frmMainControl : System.Windows.Forms.Form
	{

        int numOfThreads;
        int sleepInterval;
        private PersonalStorage objPstWriter;
        private MboxrdStorageWriter mBoxFile;
        private string mboxFileName;
        private NotesSession objNotesSession;
        private NotesDatabase db;
        private NotesDatabase dbForAddr;
        private NotesDatabase dbForLog;
        /// <summary>
        /// hasDomino stays true unless WriteRegistry finds an AppPath value under its key.
        /// IsCopyInProgress is set when a conversion thread starts.
        /// </summary>
        private bool hasDomino, IsCopyInProgress;
        private System.Threading.Thread BackGroundCopierThread;
        private string textToDisplay;
        private IContainer components;
        private Button btnVendorPage;
        private System.Windows.Forms.ProgressBar progBar;
        private OpenFileDialog openFileDialog1;
        private TextBox txtDestination;
        private Button btnLoadLogFile;
        private SaveFileDialog saveFileDialog;
        private Button buttonGetNsf;
        private RadioButton rbUseFile;
        private TextBox txtNsfPath;
        private Button btnDestination;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private FolderBrowserDialog FolderBrowserDialog1;
        private System.Windows.Forms.Label label5;
        private ProgressBar progLogFiles;
        private System.Windows.Forms.Label lblNumLogFiles;
        private System.Windows.Forms.Label label7;
        private DataGridView dataGridView1;
        private GroupBox groupBox1;
        private PictureBox PictureBox4;
        private PictureBox PictureBox3;
        private PictureBox PictureBox2;
        private PictureBox PictureBox1;
        private Button btnUseNatServer;
        private RadioButton rbEntireServer;
        private RadioButton rbMultPathToFile;
        private RadioButton rbUseDirectory;
        private RadioButton rbUseMultipleFiles;
        private Button btnStart;
        private ComboBox comboBoxOutputFomat;
        private System.Windows.Forms.Label label1;
        private TextBox txtFilesFolder;
        private Button btnLoadFile;
        private OpenFileDialog openNsfFileDialog;
        private String fullpath = String.Empty;
        private String NSFfullpath = String.Empty;
        private String directoryPath = String.Empty;
        private String localIntPath = String.Empty;
		private string Title = String.Empty;
		private string vendor = String.Empty;
		private string version = String.Empty;
        /// <summary>
        /// Holds "Directory" or "File", depending on which destination dialog was confirmed. It
        /// stays empty until one is confirmed.
        /// </summary>
        private String strOutputKind = String.Empty;
        /// <summary>
        /// fileList is cleared on every PopulateFileList call and holds only the latest selection.
        /// files keeps growing across calls and is the grid's data source. arrayOfFiles records
        /// dialog-picked paths so picking one again adds no second row. cnter goes up once per row
        /// added.
        /// </summary>
        private ArrayList fileList = new ArrayList();
        public string GlobalFolderName = String.Empty;
        ArrayList files = new ArrayList();
        int cnter = 1;
        ArrayList arrayOfFiles = new ArrayList();


		
		public frmMainControl()
        {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            FormClosing += new FormClosingEventHandler(frmMainControl_Closing);

        }
        /// <summary>
        /// Binds a one-row list with an empty FileName so that Columns[0] exists and can be styled
        /// before any file is picked.
        /// </summary>
        private void fillRows_FilesList() {
            dataGridView1.DataSource = fillFileListArray();              
            dataGridView1.Columns[0].HeaderText = "Files List";
            dataGridView1.Columns[0].Width = 1000;
        }
        private void btnVendorPage_Click(object sender, System.EventArgs e)
        {   
            Process.Start("http://www.vendor-site.example/ltr/pdf.htm");
        }
		private void btnLoadLogFile_Click(object sender, System.EventArgs e)
		{
			try 
			{
                if (openNsfFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
                    // Passes every selected path, since FileNames holds each file chosen in the
                    // dialog.
                    PopulateFileList("Waiting", openNsfFileDialog.FileNames);
					string path = String.Empty;
					// This runs after PopulateFileList, so fileList[0] is the first file picked. The
					// output path keeps the trailing backslash, for example "C:\Mail\a.nsf" gives
					// "C:\Mail\".
					int ndx = fileList[0].ToString().LastIndexOf('\\');
					if (ndx != -1)
					{
						path = fileList[0].ToString().Substring(0, (ndx + 1));
						txtFilesFolder.Text = path;
					}	
				}
			}
			catch{}
		}
		private void btnDestination_Click(object sender, System.EventArgs e)
		{			
			// The three multi-source modes write into a folder; any other mode asks for a single
			// output file.
			if (rbUseDirectory.Checked || rbMultPathToFile.Checked || rbUseMultipleFiles.Checked) 
			{					
				// Clearing first means that cancelling the dialog leaves the destination blank,
				// while strOutputKind keeps its previous value.
				txtDestination.Text = String.Empty;
				FolderBrowserDialog1.SelectedPath = String.Empty;
				if (FolderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
				{
					string datetime = System.DateTime.Now.ToString("MM-dd-yyyy");						
					string PathExtensionName = FolderBrowserDialog1.SelectedPath;								
					// For example, choosing "D:\Out" gives "D:\Out\NSF-PDFFILES-" followed by
					// month, day and four-digit year joined by hyphens.
					string DestDirPath = PathExtensionName + "\\NSF-PDFFILES-" + datetime;
					// The folder is created as soon as it is chosen, before any conversion.
					// CreateDirectory does nothing if it already exists.
					Directory.CreateDirectory(DestDirPath);
					txtDestination.Text = DestDirPath;
					strOutputKind = "Directory";
				}
			}
			else
			{
				textToDisplay = String.Empty;
				txtDestination.Text = String.Empty;
				string datetime = System.DateTime.Now.ToString("MM-dd-yyyy");
				// The suggested file name uses the same date suffix; textToDisplay keeps a copy of
				// it.
				string filename = "Domino-Notes-" + datetime;					
				textToDisplay = filename;					
				saveFileDialog.FileName = filename;
				if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
				{
					txtDestination.Text = saveFileDialog.FileName;
					strOutputKind = "File";
				}										
			}
		}
		private void rbUseDirectory_CheckedChanged(object sender, System.EventArgs e) {}		
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			String message = "Do you want to close Nsf2Pdf Converter Program as Administrator ?";
			MessageBoxButtons buttont = MessageBoxButtons.YesNo;
			DialogResult result = MessageBox.Show(message, Title, buttont, MessageBoxIcon.Question);
			if (result == DialogResult.Yes)				
			{
				// Kills this program's own process, when its name contains "nsf" in any letter
				// case; other processes are left running.
				foreach(Process clsProcess in Process.GetProcesses())
				{					
					string procName = clsProcess.ProcessName.ToLower();
					if (procName.Contains("nsf") && clsProcess.Id == Process.GetCurrentProcess().Id) clsProcess.Kill();
				}
			}
		}		
		private void btnQuickStart_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.vendor-site.example/pdfwiz.htm");
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			strSourceFolder = txtNsfPath.Text.Trim();
			// Both type arrays are indexed by the combo position; WriteRegistry sets SelectedIndex
			// to 0 so a valid index is in place.
			iSavingType = arrSavingTypes[comboBoxOutputFomat.SelectedIndex];
			iSubSavingType = arrSubSavingTypes[comboBoxOutputFomat.SelectedIndex];
			IsCopyInProgress = true;
			// Controls are disabled before the thread starts so the inputs captured above can't be
			// changed during the run.
			SetControlsEnabled(false);
			BackGroundCopierThread = new Thread(new ThreadStart(StartConversion));
			BackGroundCopierThread.Start();
		}

		/// <summary>
		/// Centers the caption by prefixing hyphens. Example: form width 600 gives 300; a title 200
		/// wide gives centerx1 = 200; a hyphen 5 wide lets the loop run for i = 0 to 190, adding 39
		/// hyphens to the first one, so 40 hyphens fill 200 units. The local Title hides the field
		/// of that name.
		/// </summary>
		private void CenterTitle()
        {
            System.Drawing.Graphics g;
            g=this.CreateGraphics();
            float width=this.Width/2;
            

            //Calculate center of form.

            string Title=this.Text.Trim();
            SizeF sz1 = g.MeasureString(Title,this.Font);
            double centerx1=width-sz1.Width/2;
            double centerx2;
            string temp="-";
            SizeF sz2=g.MeasureString(temp,this.Font);

            centerx2=sz2.Width;
            temp="-";
            for(double i=0;i+centerx2<centerx1;i=i+centerx2)
                temp=temp+"-";

            
            Text=temp+Title;
            g.Dispose();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
                components.Dispose();
            base.Dispose( disposing );
        }
        /// <summary>
        /// With Cmd "Waiting" the paths come from arr. Any other Cmd ignores arr and scans
        /// txtNsfPath recursively, keeping every file except .dll and .exe. The scan branch does
        /// not check arrayOfFiles, so each scan appends its rows again.
        /// </summary>
        private void PopulateFileList(string Cmd, string[] arr)
        {
            ArrayListElement alElement = null;
            string filename;
            fileList.Clear();
            if (Cmd == "Waiting")
            {
                foreach (string buff in arr)
                {
                    filename = buff;
                    fileList.Add(filename);
                    if (!arrayOfFiles.Contains(filename))
                    {
                        alElement = new ArrayListElement();
                        alElement.FileName = filename;
                        cnter++;
                        files.Add(alElement);
                        arrayOfFiles.Add(filename);
                    }
                }

            }
            else
            {
                bool ext;
               
                // GetFiles throws if the path is empty or does not exist; this method does not
                // catch that.
                foreach (string file in System.IO.Directory.GetFiles(
                    txtNsfPath.Text.Trim(), "*.*", System.IO.SearchOption.AllDirectories))
                {
                    filename = file;
                    ext = ((filename.ToLower().EndsWith(".dll")) || (filename.ToLower().EndsWith(".exe")));
                    if (!ext)
                    {
                        fileList.Add(filename);
                        alElement = new ArrayListElement();
                        alElement.FileName = filename;
                        cnter++;
                        files.Add(alElement);   
                    }
                }
            }


            // The label counts only the current selection; picking 3 files shows "3   Total Lotus
            // Notes Domino Nsf Files !" even if the grid holds more rows.
            if (fileList.Count != 0)
            {
                label2.Text = fileList.Count.ToString() + 
                        "   Total Lotus Notes Domino Nsf Files !";
            }
            else
            {
                label2.Text = fileList.Count.ToString() + 
                    "   Total Lotus Notes Domino Nsf Files !";
            }

            // Setting null first forces the grid to rebind to the same ArrayList instance and show
            // rows added since the last bind.
            dataGridView1.DataSource = null;
            dataGridView1.DataSource = files;
            dataGridView1.Columns[0].HeaderText = "Files List";
            dataGridView1.Columns[0].Width=1000;
            // If files is still empty, Rows[0] throws ArgumentOutOfRangeException.
            dataGridView1.Rows[0].Selected=true;

            // The bar's maximum follows the current selection, not the total grid row count.
            progBar.Maximum = fileList.Count;            
                                                                        
        }
        /// <summary>
        /// WriteRegistry runs first because it sets the title, button visibility and combo index
        /// before LoadControls and the placeholder row.
        /// </summary>
        private void frmMainControl_Load(object sender, System.EventArgs e)
        {
            bool retval = WriteRegistry();
            LoadControls();
            fillRows_FilesList();
        }
		/// <summary>
		/// Only reads the registry, under HKEY_CLASSES_ROOT. If the subkey exists and has an
		/// AppPath value, hasDomino becomes false; a missing key or any exception leaves it true.
		/// The flag then chooses Title, the caption string and which buttons show. Returns true in
		/// every case.
		/// </summary>
		private bool WriteRegistry()
        {
            hasDomino = true;


            // The subkey name is produced by passing these UTF-8 bytes through GetBytes with
            // length 10 and decoding the result as UTF-8.
            byte[] keyVal = System.Text.Encoding.UTF8.GetBytes("5255364548");
            byte[] xd1 = GetBytes(keyVal, 10);
            localIntPath = System.Text.Encoding.UTF8.GetString(xd1);

            try
            {

                RegistryKey regimagkey1 = Registry.ClassesRoot.OpenSubKey(localIntPath);

                if (regimagkey1 != null)
                {
                    Object AppPathValue = regimagkey1.GetValue("AppPath");
                    if (AppPathValue != null)
                        hasDomino = false;
                }
            }
            catch (System.Exception)
            {
            }

            if (hasDomino)
            {
                Title = "Application Evaluation";
                directoryPath = "5373746F703B2EA";
                btnUseNatServer.Visible = false;
            }
            else
            {
                Title = "Program License";
                directoryPath = "4FFFE7DA0FFA";
                buttonGetNsf.Visible = false;
                btnLoadLogFile.Visible = false;
                btnUseNatServer.Visible = true;
                PictureBox1.Enabled = false;
            }



            // Gives btnStart_Click a valid index into the saving-type arrays.
            comboBoxOutputFomat.SelectedIndex = 0;

            // Replaces the designer caption with the string chosen above.
            this.Text = directoryPath;
            return true;
		}
        /// <summary>
        /// Builds a fresh one-element list whose only item has an empty FileName. Because it is
        /// separate from files, the placeholder disappears once PopulateFileList binds files.
        /// </summary>
        private ArrayList fillFileListArray()
        {            
            ArrayListElement alElement = null; 
            alElement = new ArrayListElement();
            alElement.FileName = String.Empty;
            ArrayList arrayFilesOne = new ArrayList();
            arrayFilesOne.Add(alElement);
            return arrayFilesOne;
        }

	}

}
