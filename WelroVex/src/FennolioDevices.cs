/*
 * Lists the device records stored on the server, each shown by its app-type name and MAC address,
 * and lets the user delete the checked ones. The constructor reads this machine's MAC address,
 * adds it to the title, then loads the list. The delete button and the filter check box both
 * rebuild the list by calling the same loader. Each row keeps its device record in Tag, which is
 * how deletion finds the MAC address and app type to send to the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class FennolioDevices : FormTemplate
    {
        /// <summary>
        /// This machine's address, read once in the constructor and used for the title and the
        /// filter.
        /// </summary>
        private string mThisMacAddr;

        private IContainer components = null;
        private ListView DevicesListView;
        private ColumnHeader Product;
        private ColumnHeader MAC;
        private Button CloseBtn;
        private Button deleteBtn;
        private CheckBox thisMacOnlyCbx;

        public FennolioDevices()
        {
            // With no active database the constructor returns before InitializeComponent, so the
            // form opens with no controls.
            if (SdlDB.Active == false)
                return;

            InitializeComponent();
            mThisMacAddr = SdlDB.GetMACAddress();
            // mThisMacAddr is set before the first load because the filter compares against it.
            Text += " - Current Address: " + mThisMacAddr; 
            loadALLDevices();
        }

        private void loadALLDevices()
        {
            List<BelraBex.Devices.DeviceInfo> lDev = SdlDB.DBServer.LoadAllDevices();

            // Clearing first means each load replaces the rows rather than adding to them.
            DevicesListView.Items.Clear();
            DevicesListView.BeginUpdate();

            foreach (BelraBex.Devices.DeviceInfo dev in lDev)
            {
                // Exact, case-sensitive match against this machine's address. When unchecked,
                // every device is shown.
                if (thisMacOnlyCbx.Checked == false || (mThisMacAddr == dev.MacAddress))
                {
                    // The first column shows the enum member name for the device's AppType.
                    var lstItem = new ListViewItem(Enum.GetName(typeof(Enums.ShAppTypes), dev.AppType));
                    // The device record is kept in Tag so delete can read back its MAC address and
                    // app type.
                    lstItem.Tag = dev;
                    lstItem.SubItems.Add(dev.MacAddress);
                    DevicesListView.Items.Add(lstItem);
                }
            }

            DevicesListView.EndUpdate();
        }


        private void CloseBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void deleteBtn_Click(object sender, EventArgs e)
        {
            // With nothing checked, nothing is removed and the list is not reloaded.
            if (DevicesListView.CheckedItems.Count > 0)
            {
                // Rows are chosen by their check boxes, not by selection, so several can be
                // removed at once even though MultiSelect is off.
                foreach (ListViewItem lstItem in DevicesListView.CheckedItems)
                {
                    BelraBex.Devices.DeviceInfo curDevice = (BelraBex.Devices.DeviceInfo)lstItem.Tag;

                    // Entries with PrimaryID of zero or less are skipped without notice.
                    if (curDevice.PrimaryID > 0)
                    {
                                SdlDB.DBServer.RemoveDeviceInfo(curDevice.MacAddress, curDevice.AppType);
                    }
                }
                // Reload runs once after the loop because it clears Items, which would break the
                // enumeration of CheckedItems.
                loadALLDevices();
            }
        }

        /// <summary>
        /// Each toggle queries the server again rather than filtering the current list.
        /// </summary>
        private void thisMacOnlyCbx_CheckedChanged(object sender, EventArgs e)
        {
            loadALLDevices();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout: the list view shows check boxes for picking rows to delete, and the
        /// window has a fixed size.
        /// </summary>
        private void InitializeComponent()
        {
            this.DevicesListView = new ListView();
            this.Product = new ColumnHeader();
            this.MAC = new ColumnHeader();
            this.CloseBtn = new Button();
            this.deleteBtn = new Button();
            this.thisMacOnlyCbx = new CheckBox();
            this.SuspendLayout();
            // 
            // DevicesListView
            // 
            this.DevicesListView.CheckBoxes = true;
            this.DevicesListView.Columns.AddRange(new ColumnHeader[] {
                this.Product,
                this.MAC});
            this.DevicesListView.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.DevicesListView.FullRowSelect = true;
            this.DevicesListView.GridLines = true;
            this.DevicesListView.HideSelection = false;
            this.DevicesListView.Location = new Point(12, 12);
            this.DevicesListView.MultiSelect = false;
            this.DevicesListView.Name = "DevicesListView";
            this.DevicesListView.Size = new Size(461, 272);
            this.DevicesListView.TabIndex = 17;
            this.DevicesListView.UseCompatibleStateImageBehavior = false;
            this.DevicesListView.View = View.Details;
            // 
            // Product
            // 
            this.Product.Text = "Product";
            this.Product.Width = 145;
            // 
            // MAC
            // 
            this.MAC.Text = "MAC Address";
            this.MAC.Width = 309;
            // 
            // CloseBtn
            // 
            this.CloseBtn.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.CloseBtn.Location = new Point(398, 290);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new Size(75, 23);
            this.CloseBtn.TabIndex = 18;
            this.CloseBtn.Text = "Close";
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new EventHandler(this.CloseBtn_Click);
            // 
            // deleteBtn
            // 
            this.deleteBtn.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.deleteBtn.ForeColor = Color.Red;
            this.deleteBtn.Location = new Point(12, 290);
            this.deleteBtn.Name = "deleteBtn";
            this.deleteBtn.Size = new Size(75, 23);
            this.deleteBtn.TabIndex = 19;
            this.deleteBtn.Text = "Delete";
            this.deleteBtn.UseVisualStyleBackColor = true;
            this.deleteBtn.Click += new EventHandler(this.deleteBtn_Click);
            // 
            // thisMacOnlyCbx
            // 
            this.thisMacOnlyCbx.AutoSize = true;
            this.thisMacOnlyCbx.Location = new Point(255, 294);
            this.thisMacOnlyCbx.Name = "thisMacOnlyCbx";
            this.thisMacOnlyCbx.Size = new Size(137, 17);
            this.thisMacOnlyCbx.TabIndex = 20;
            this.thisMacOnlyCbx.Text = "Show for this MAC Only";
            this.thisMacOnlyCbx.UseVisualStyleBackColor = true;
            this.thisMacOnlyCbx.CheckedChanged += new EventHandler(this.thisMacOnlyCbx_CheckedChanged);
            // 
            // FennolioDevices
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(485, 336);
            this.Controls.Add(this.thisMacOnlyCbx);
            this.Controls.Add(this.deleteBtn);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.DevicesListView);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(493, 367);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(493, 367);
            this.Name = "FennolioDevices";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Devices";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
