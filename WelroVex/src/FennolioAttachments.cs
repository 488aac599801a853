/*
 * Shows a fixed-size dialog that lists file attachments tied to a reservation, account and
 * contact, and lets the user add, remove, open and inspect them. The constructor fills the list
 * either with one given attachment or with every attachment the database returns for the three
 * IDs. Each row keeps its attachment object in Tag, which the remove, open and details handlers
 * and doEnable read back. Adding is split across two handlers: Add only shows the file dialog, and
 * its FileOk handler reads, saves and lists the file. Opening writes the stored bytes into an
 * Attachments folder under the startup path and launches that copy, and doEnable runs after each
 * list or selection change to keep the buttons in step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;

using SharedUtils;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Summary description for Attachments.
    /// </summary>
    public class FennolioAttachments : JalvaVel.FormTemplate
    {
        private System.Windows.Forms.Button button_Add;
        private System.Windows.Forms.Button button_Remove;
        private System.Windows.Forms.Button button_Open;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ListView ListViewAttachments;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button button_Details;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// These IDs come from the constructor, select which attachments are loaded and are stamped
        /// on each new attachment; mReservationID also goes into the activity log entries.
        /// </summary>
        private int mReservationID = -1;
        private int mAccountID = -1;
        private int mContactID = -1;

        /// <summary>
        /// When pAtt is given, the list shows only that attachment and nothing is loaded from the
        /// database.
        /// </summary>
        public FennolioAttachments(int pReservationID, int pAccountID, int pContactID, SdlAttachment pAtt = null)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            mReservationID = pReservationID;
            mAccountID = pAccountID;
            mContactID = pContactID;

            // BeginUpdate and EndUpdate suppress redrawing while the rows are added one by one.
            ListViewAttachments.BeginUpdate();
            ListViewAttachments.Items.Clear();
            if (pAtt != null)
            {
                addItem(pAtt);
            }
            else
            {
                foreach (SdlAttachment att in SdlDB.DBServer.LoadAttachments(mReservationID, mAccountID, mContactID))
                {
                    addItem(att);
                }
            }
            
            ListViewAttachments.EndUpdate();
            // Nothing is selected after filling, so this leaves Remove, Open and Details disabled.
            doEnable();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_Add = new System.Windows.Forms.Button();
            this.button_Remove = new System.Windows.Forms.Button();
            this.button_Open = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ListViewAttachments = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.button_Details = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button_Add
            // 
            this.button_Add.Location = new System.Drawing.Point(12, 327);
            this.button_Add.Name = "button_Add";
            this.button_Add.Size = new System.Drawing.Size(66, 25);
            this.button_Add.TabIndex = 1;
            this.button_Add.Text = "Add";
            this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
            // 
            // button_Remove
            // 
            this.button_Remove.Enabled = false;
            this.button_Remove.Location = new System.Drawing.Point(84, 327);
            this.button_Remove.Name = "button_Remove";
            this.button_Remove.Size = new System.Drawing.Size(66, 25);
            this.button_Remove.TabIndex = 2;
            this.button_Remove.Text = "Remove";
            this.button_Remove.Click += new System.EventHandler(this.button_Remove_Click);
            // 
            // button_Open
            // 
            this.button_Open.Enabled = false;
            this.button_Open.Location = new System.Drawing.Point(156, 327);
            this.button_Open.Name = "button_Open";
            this.button_Open.Size = new System.Drawing.Size(66, 25);
            this.button_Open.TabIndex = 3;
            this.button_Open.Text = "Open";
            this.button_Open.Click += new System.EventHandler(this.button_Open_Click);
            // 
            // button_Close
            // 
            this.button_Close.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Close.Location = new System.Drawing.Point(337, 327);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(80, 25);
            this.button_Close.TabIndex = 4;
            this.button_Close.Text = "Close";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // ListViewAttachments
            // 
            this.ListViewAttachments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader5});
            this.ListViewAttachments.FullRowSelect = true;
            this.ListViewAttachments.GridLines = true;
            this.ListViewAttachments.HideSelection = false;
            this.ListViewAttachments.Location = new System.Drawing.Point(12, 12);
            this.ListViewAttachments.Name = "ListViewAttachments";
            this.ListViewAttachments.Size = new System.Drawing.Size(405, 309);
            this.ListViewAttachments.TabIndex = 0;
            this.ListViewAttachments.UseCompatibleStateImageBehavior = false;
            this.ListViewAttachments.View = System.Windows.Forms.View.Details;
            this.ListViewAttachments.SelectedIndexChanged += new System.EventHandler(this.ListViewAttachments_SelectedIndexChanged);
            this.ListViewAttachments.DoubleClick += new System.EventHandler(this.ListViewAttachments_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Filename";
            this.columnHeader1.Width = 91;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Username";
            this.columnHeader2.Width = 99;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Date Added";
            this.columnHeader3.Width = 105;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Table Name";
            this.columnHeader5.Width = 105;
            // 
            // button_Details
            // 
            this.button_Details.Location = new System.Drawing.Point(228, 327);
            this.button_Details.Name = "button_Details";
            this.button_Details.Size = new System.Drawing.Size(66, 25);
            this.button_Details.TabIndex = 5;
            this.button_Details.Text = "Details";
            this.button_Details.UseVisualStyleBackColor = true;
            this.button_Details.Click += new System.EventHandler(this.button_Details_Click);
            // 
            // FennolioAttachments
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(429, 362);
            this.Controls.Add(this.button_Details);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.ListViewAttachments);
            this.Controls.Add(this.button_Remove);
            this.Controls.Add(this.button_Open);
            this.Controls.Add(this.button_Add);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(435, 390);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(435, 390);
            this.Name = "FennolioAttachments";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Attachments";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The FileOk handler does the actual work, and a cancelled dialog never raises FileOk, so
        /// nothing is added then.
        /// </summary>
        private void button_Add_Click(object sender, System.EventArgs e)
        {
            // add attachment
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "All files (*.*)|*.*";
            openFileDialog.Title = "Select a file to attach";
            openFileDialog.ShowDialog();
        }

        private void openFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string filename;
            SdlAttachment att;
            System.IO.FileStream fs;
            System.IO.BinaryReader br;

            // Keeps only the text after the last backslash, e.g. "C:\docs\plan.pdf" gives
            // "plan.pdf"; with no backslash, LastIndexOf returns -1 and the whole string is kept.
            filename = openFileDialog.FileName.Substring(openFileDialog.FileName.LastIndexOf("\\") + 1);

            // Compares the bare name with the Filename column of each row and shows a message on
            // the first match.
            if (ListViewAttachments.Items.Count > 0)
            {
                foreach (ListViewItem li in ListViewAttachments.Items)
                {
                    if (li.SubItems[0].Text == filename)
                    {
                        MessageBox.Show(this, SdlResources.getValue("strFileNameExists"), SdlResources.getValue("strDupFileName"), MessageBoxButtons.OK);
                        break;
                    }
                }
            }

            // Open file and create attachment object
            att = SdlDB.DBServer.LoadAttachment(-1);
            // The whole file is read into memory, with its length cast to int for both ReadBytes
            // and FileDataLength.
            fs = new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            br = new System.IO.BinaryReader(fs);
            att.FileData = br.ReadBytes((int)fs.Length);
            att.FileDataLength = (int)fs.Length;
            att.FileName = openFileDialog.FileName.Substring(openFileDialog.FileName.LastIndexOf("\\") + 1); 
            br.Close();
            att.AttachmentID = -1;
            att.ReservationID = mReservationID;
            att.AccountID = mAccountID;
            att.DateCreated = DateTime.Now;
            // The new attachment records the logged-in user, which addItem later turns into the
            // Username column.
            att.UserID = SdlCache.ActiveUser.UserID;
            att.ContactID = mContactID;

            // save attachment
            if (SdlDB.DBServer.SaveAttachment(ref att))
            {
                // The row is added and the activity logged only when SaveAttachment returns true;
                // att is passed by ref, so the listed object is whatever the save leaves in it.
                addItem(att);

                SdlDB.DBServer.AddActivity("User added an attachment to a reservation", BelraBex.Enums.ActivityCategory.Events, mReservationID, SdlCache.ActiveUserID);
                doEnable();
            }
        }

        /// <summary>
        /// Builds one row whose sub-items follow the column order Filename, Username, Date Added,
        /// Table Name, and stores the attachment itself in Tag for the other handlers.
        /// </summary>
        private void addItem(SdlAttachment pAtt)
        {
            string userName = SdlCache.GetUserFirstLastName(pAtt.UserID);
            ListViewItem li = new ListViewItem(pAtt.FileName);
            li.SubItems.Add(string.IsNullOrEmpty(userName) ? "" : userName);
            li.SubItems.Add(pAtt.DateCreated.ToString());
            // A PosTabID of -1 or below means no table, so the Table Name cell stays empty;
            // otherwise the table is loaded to read its name.
            if (pAtt.PosTabID > -1)
            {
                SdhPosTab postab = new SdhPosTab();
                SdlDB.DBServer.LoadPosTab1(ref postab, pAtt.PosTabID);
                li.SubItems.Add(postab.Name.ToString());
            }
            else
            {
                li.SubItems.Add("");
            }
            li.Tag = pAtt;
            ListViewAttachments.Items.Add(li);
        }

        /// <summary>
        /// Acts on the first selected row only, after a Yes/No confirmation; the row leaves the
        /// list only if DeleteAttachment returns true.
        /// </summary>
        private void button_Remove_Click(object sender, System.EventArgs e)
        {
            // remove attachment
            SdlAttachment att;

            if (ListViewAttachments.SelectedItems.Count <= 0)
            {
                return;
            }

            if (MessageBox.Show(this, SdlResources.getValue("strRemFile"), SdlResources.getValue("strConfRem"), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                att = (SdlAttachment)ListViewAttachments.SelectedItems[0].Tag;

                if (SdlDB.DBServer.DeleteAttachment(att.AttachmentID, att.ReservationID, att.FileName, SdlCache.ActiveUserID))
                    {
                        ListViewAttachments.Items.Remove(ListViewAttachments.SelectedItems[0]);

                        SdlDB.DBServer.AddActivity("User removed an attachment from a reservation", BelraBex.Enums.ActivityCategory.Events, mReservationID, SdlCache.ActiveUserID);
                        doEnable();
                    }
            }
        }

        /// <summary>
        /// Any exception from creating the folder, resolving the path, writing the file or starting
        /// the process is caught and shown in an error box.
        /// </summary>
        private void button_Open_Click(object sender, System.EventArgs e)
        {
            // open/run
            SdlAttachment att;
            System.Diagnostics.Process p;
            System.IO.FileStream fs;

            try
            {
                if (ListViewAttachments.SelectedItems.Count <= 0)
                {
                    return;
                }

                if (!System.IO.Directory.Exists(Application.StartupPath + "\\Attachments\\"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Attachments\\");
                }

                att = (SdlAttachment)ListViewAttachments.SelectedItems[0].Tag;

                string attachmentPath = getAttachmentPath(att.FileName);

                // FileMode.Create overwrites an earlier copy with the same name, so reopening an
                // attachment writes a fresh copy each time.
                fs = new System.IO.FileStream(attachmentPath, System.IO.FileMode.Create);
                fs.Write(att.FileData, 0, att.FileData.Length);
                fs.Close();

                if (System.IO.File.Exists(attachmentPath))
                {
                    p = new System.Diagnostics.Process();
                    p.StartInfo = new System.Diagnostics.ProcessStartInfo(attachmentPath);
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Could not load attachment!\n\n" + ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Maps a stored file name to a full path inside the Attachments folder, keeping only its
        /// last path part and throwing if the result is empty or resolves outside or onto the
        /// folder itself.
        /// </summary>
        private string getAttachmentPath(string pFileName)
        {
            string folder = Path.GetFullPath(Application.StartupPath + "\\Attachments\\");
            // GetFileName drops any directory part, e.g. "sub\report.doc" gives "report.doc"; null
            // is treated as empty and rejected below.
            string name = Path.GetFileName(pFileName ?? "");
            if (string.IsNullOrEmpty(name))
            {
                throw new InvalidOperationException("Invalid attachment file name.");
            }
            string fullPath = Path.GetFullPath(Path.Combine(folder, name));
            // A name such as ".." survives GetFileName but resolves to the parent of Attachments,
            // which fails the prefix check; the length check rejects a path equal to the folder.
            if (!fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || fullPath.Length == folder.Length)
            {
                throw new InvalidOperationException("Invalid attachment file name.");
            }
            return fullPath;
        }

        private void button_Close_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// All three buttons need exactly one selected row; Details further needs a PosTabID of 0
        /// or more, the same case in which addItem fills the Table Name column.
        /// </summary>
        private void doEnable()
        {
            button_Remove.Enabled = this.button_Open.Enabled = button_Details.Enabled = (ListViewAttachments.SelectedItems.Count == 1);
            if (button_Details.Enabled && ((SdlAttachment)ListViewAttachments.SelectedItems[0].Tag).PosTabID < 0)
            {
                button_Details.Enabled = false;
            }
        }

        private void ListViewAttachments_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            doEnable();
        }

        /// <summary>
        /// Double-clicking a row reuses the Open button's handler.
        /// </summary>
        private void ListViewAttachments_DoubleClick(object sender, System.EventArgs e)
        {
            button_Open.PerformClick();
        }

        /// <summary>
        /// Reads the first selected row, which doEnable ensures exists whenever this button is
        /// enabled.
        /// </summary>
        private void button_Details_Click(object sender, EventArgs e)
        {
            FennolioAttachmentDetails det = new FennolioAttachmentDetails((SdlAttachment)ListViewAttachments.SelectedItems[0].Tag);
            det.ShowDialog(this);
        }
    }
}
