/*
 * Lists the help documents for one documentation area, chosen by the tab passed in, and opens the
 * one the user picks. On construction the form asks a web page for a '|'-separated list of file
 * names for that area's folder and fills the list view. Viewing a file downloads it over FTP into
 * a matching folder under the application's Documentation directory, then opens it with the shell.
 * getFolder maps the tab to the folder name used both in the web query and in the local path, and
 * creates the local folder as a side effect.
 */
using BelraBex;
using static BelraBex.Enums;
namespace WelroVex
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Windows.Forms;

	using JalvaVel;
	using JalvaVel.LordaliaWCF;

	/// <summary>
	/// Summary description for FennolioHelpFiles.
	/// </summary>
	public class FennolioHelpFiles : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button ViewButton;
        private System.Windows.Forms.ListView FilesListView;
        private System.Windows.Forms.ColumnHeader FileColumnHeader;

        /// <summary>
        /// Documentation area chosen by the caller; getFolder turns it into the folder name used
        /// both remotely and locally.
        /// </summary>
        private SelectedTab mTab;

		public FennolioHelpFiles(SelectedTab pTab)
		{
            this.InitializeComponent();
            this.mTab = pTab;
            // The file list is fetched synchronously here, so the form is not shown until the web
            // request finishes or throws.
            this.getWebFiles();           
		}

        #region Methods

        private void getWebFiles()
        {
            string strWebResponse = "";

            this.FilesListView.BeginUpdate();
            this.FilesListView.Items.Clear();

            // The folder name is sent as the document type; calling getFolder here also creates
            // the local folder if it is missing.
            HttpWebRequest HttpWReq = (System.Net.HttpWebRequest)WebRequest.Create("https://services.docs.example/Documentation/VenueBackups.aspx?DocType=" + this.getFolder());
            HttpWebResponse HttpWResp = (System.Net.HttpWebResponse)HttpWReq.GetResponse();
            // When the status is not OK the response text stays empty; splitting it gives one
            // empty entry, which the length filter below drops, leaving the list empty.
            if (HttpWResp.StatusCode == HttpStatusCode.OK)
            {
                Stream resStream = HttpWResp.GetResponseStream();
                Encoding ec = System.Text.Encoding.GetEncoding("utf-8");
                StreamReader sr = new StreamReader(resStream, ec);

                {
                    Char[] read = new Char[512];

                    // Read 512 characters at a time.    
                    int count = sr.Read(read, 0, 512);

                    while (count > 0)
                    {
                        // Only the count characters actually read are appended, so a short last
                        // chunk adds no stale characters left in the buffer from the previous
                        // read.
                        strWebResponse += new String(read, 0, count);

                        count = sr.Read(read, 0, 512);
                    }
                }
                sr.Close();
            }
            HttpWResp.Close();

            string[] strBackup = strWebResponse.Split('|');
            if (strBackup != null)
            {
                for (int i = 0; i < strBackup.Length; i++)
                {
                    // Entries of three characters or fewer are skipped, which drops the empty
                    // pieces produced by leading, trailing or doubled separators.
                    if (strBackup[i].Length > 3)
                    {
                        System.Windows.Forms.ListViewItem lvi = new ListViewItem(strBackup[i]);
                        this.FilesListView.Items.Add(lvi);
                    }
                }
            }
            this.FilesListView.EndUpdate();
        }
        #endregion

        #region Click events

        /// <summary>
        /// Handles both the View button and a double-click on the list.
        /// </summary>
        private void ViewButton_Click(object sender, EventArgs e)
        {
            if (this.FilesListView.SelectedItems.Count > 0)
            {
                string lFolder = this.getFolder();
                // The remote path is the folder, a backslash and the trimmed item text; for
                // example Admin and "Guide.pdf " give Admin\Guide.pdf, which is also appended to
                // the local Documentation directory.
                string strFile = lFolder + "\\" + this.FilesListView.FocusedItem.Text.Trim();

                string lLocalFilePath = Application.StartupPath + @"\Documentation\" + strFile;
                // A name that resolves outside the area folder, such as one containing ..\, makes
                // the click do nothing.
                if (!isInsideFolder(lLocalFilePath, Application.StartupPath + @"\Documentation\" + lFolder))
                {
                    return;
                }

                // Removing the old copy first means the existence check after the download only
                // succeeds if this download wrote the file.
                if (System.IO.File.Exists(lLocalFilePath))
                {
                    System.IO.File.Delete(lLocalFilePath);
                }

                // show waitdiag
                FennolioWaitDiag lWaitDiag = new FennolioWaitDiag("Downloading File\n\nPlease wait...", "");

                // download the file
                FTPClient.DownloadFile(strFile, lLocalFilePath, FTPFileType.PDF_BACKUP);

                // close WaitDiag
                lWaitDiag.kill();

                if (System.IO.File.Exists(lLocalFilePath))
                {
                    // Process.Start with a file path opens it in the program the system associates
                    // with its extension.
                    System.Diagnostics.Process.Start(lLocalFilePath);
                }
            }   
        }
        #endregion

        /// <summary>
        /// Returns true only when pPath, after full normalisation, lies strictly inside pFolder;
        /// any exception while resolving the paths yields false.
        /// </summary>
        private static bool isInsideFolder(string pPath, string pFolder)
        {
            try
            {
                // Trimming trailing separators and adding exactly one keeps a sibling folder such
                // as Admin2 from matching the prefix Admin.
                string lBase = Path.GetFullPath(pFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string lFull = Path.GetFullPath(pPath);
                // The length test rejects the folder itself, and case is ignored as on Windows
                // paths. Example: Documentation\Admin\..\x.pdf resolves to Documentation\x.pdf,
                // which does not start with Documentation\Admin\, so the result is false.
                return lFull.Length > lBase.Length && lFull.StartsWith(lBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string getFolder()
        {
            string strFolder = "";
            switch (this.mTab)
            {
                case SelectedTab.Accounting:
                    strFolder = "Accounting";
                    break;
                case SelectedTab.Admin:
                    strFolder = "Admin";
                    break;
                case SelectedTab.FrontDesk:
                    strFolder = "FrontDesk";
                    break;
                case SelectedTab.General:
                    strFolder = "General";
                    break;
                case SelectedTab.Reservations:
                    strFolder = "Reservations";
                    break;
                case SelectedTab.View:
                    strFolder = "View";
                    break;
                case SelectedTab.Stock:
                    strFolder = "Stock";
                    break;
                // An unlisted tab maps to the empty name, so files go to the Documentation root
                // and the query sends an empty type.
                default:
                    strFolder = "";
                    break;
            }
            // Runs on every call, so each caller can rely on the local folder existing afterwards.
            if (!Directory.Exists(Application.StartupPath + @"\Documentation\" + strFolder))
            {
                Directory.CreateDirectory(Application.StartupPath + @"\Documentation\" + strFolder);
            }

            return strFolder;
        }
        private void FilesListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // View is enabled only while an item is selected.
            this.ViewButton.Enabled = (this.FilesListView.SelectedItems.Count > 0);
        }

        private void CloseButton_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioHelpFiles));
            this.CloseButton = new System.Windows.Forms.Button();
            this.ViewButton = new System.Windows.Forms.Button();
            this.FilesListView = new System.Windows.Forms.ListView();
            this.FileColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click_1);
            // 
            // ViewButton
            // 
            resources.ApplyResources(this.ViewButton, "ViewButton");
            this.ViewButton.Name = "ViewButton";
            this.ViewButton.Click += new System.EventHandler(this.ViewButton_Click);
            // 
            // FilesListView
            // 
            resources.ApplyResources(this.FilesListView, "FilesListView");
            this.FilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FileColumnHeader});
            this.FilesListView.FullRowSelect = true;
            this.FilesListView.GridLines = true;
            this.FilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.FilesListView.HideSelection = false;
            this.FilesListView.MultiSelect = false;
            this.FilesListView.Name = "FilesListView";
            this.FilesListView.UseCompatibleStateImageBehavior = false;
            this.FilesListView.View = System.Windows.Forms.View.Details;
            this.FilesListView.SelectedIndexChanged += new System.EventHandler(this.FilesListView_SelectedIndexChanged);
            this.FilesListView.DoubleClick += new System.EventHandler(this.ViewButton_Click);
            // 
            // FileColumnHeader
            // 
            resources.ApplyResources(this.FileColumnHeader, "FileColumnHeader");
            // 
            // FennolioHelpFiles
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ViewButton);
            this.Controls.Add(this.FilesListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FennolioHelpFiles";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);

		}
		#endregion
    }
}
