/*
 * The constructor fills both text boxes from the given room type and collects the IDs of its
 * current facilities. Then, only while SdlDB is active, it deserializes the full facility list
 * from a buffer and adds each facility that matches the channel filter, ticked when its ID was
 * among those IDs. OK rebuilds the selection from the ticked items and closes with
 * DialogResult.OK, while Cancel closes without touching it. The two text properties read the boxes
 * directly, so they return whatever is typed, whichever button closed the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// The web details of one room type (SuhInternetForm's rooms tab, Change): its internet description, child policy and
    /// the facilities it offers, ticked from the web site's list (PMS2WEB.GetAllRoomTypeFacilities: the channel's
    /// LANREVO.SdlRoomType.RoomTypeFacility list; pChannelID > 0 shows only that channel's). OK hands back
    /// ProductTypeDescription, ChildPolicy and SelectedFacilities; the caller keeps them. (The form was missing from the
    /// first commit.)
    /// </summary>
    public class InternetRoomSetupForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// This starts empty and is replaced only in OKButton_Click, so after Cancel the caller
        /// gets an empty list rather than the room type's original facilities.
        /// </summary>
        private List<WebRoomType.RoomTypeFacility> mSelectedFacilities = new List<WebRoomType.RoomTypeFacility>();
        private Label NameLabel;
        private Label DescriptionLabel;
        private TextBox DescriptionTextBox;
        private Label ChildPolicyLabel;
        private TextBox ChildPolicyTextBox;
        private Label FacilitiesLabel;
        private CheckedListBox FacilitiesCheckedListBox;
        private Button OKButton;
        private Button CancelButton1;

        public string ProductTypeDescription { get { return DescriptionTextBox.Text; } }
        public string ChildPolicy { get { return ChildPolicyTextBox.Text; } }
        public List<WebRoomType.RoomTypeFacility> SelectedFacilities { get { return mSelectedFacilities; } }

        public InternetRoomSetupForm(WebRoomType pRoomType, int pChannelID)
        {
            InitializeComponent();
            NameLabel.Text = pRoomType.ProductTypeName;
            DescriptionTextBox.Text = pRoomType.ProductTypeDescription;
            ChildPolicyTextBox.Text = pRoomType.ChildPolicy;
            // A null Facilities list counts as none ticked. For example, facilities with IDs 3 and
            // 7 give lChecked {3, 7}, and only list entries with those IDs start checked.
            List<int> lChecked = pRoomType.Facilities == null ? new List<int>() : pRoomType.Facilities.Select(F => F.RoomTypeFacilityID).ToList();
            // With no active database the facility list stays empty, but the form still opens with
            // the name and both text boxes filled.
            if (!SdlDB.Active)
                return;
            try
            {
                byte[] lBuffer;
                // A false return or a null buffer leaves the list empty without any message.
                if (SdlDB.PMS2WEB.GetAllRoomTypeFacilities(out lBuffer) && lBuffer != null)
                {
                    List<LANREVO.SdlRoomType.RoomTypeFacility> lAll;
                    using (MemoryStream lStream = new MemoryStream(lBuffer))
                        lAll = (List<LANREVO.SdlRoomType.RoomTypeFacility>)new BinaryFormatter { Binder = new LanteLio.ServiceBufferBinder() }.Deserialize(lStream);
                    // A pChannelID of zero or less keeps every facility, while 4 keeps only those
                    // whose ChannelID is 4.
                    foreach (LANREVO.SdlRoomType.RoomTypeFacility lFacility in lAll.Where(F => pChannelID <= 0 || F.ChannelID == pChannelID))
                    {
                        // The server type is copied field by field into the web type, so
                        // SelectedFacilities carries WebRoomType items.
                        WebRoomType.RoomTypeFacility lItem = new WebRoomType.RoomTypeFacility();
                        lItem.RoomTypeFacilityID = lFacility.RoomTypeFacilityID;
                        lItem.Description = lFacility.Description;
                        lItem.BookingComFacilityID = lFacility.BookingComFacilityID;
                        lItem.TripAdvisorFacilityID = lFacility.TripAdvisorFacilityID;
                        lItem.AirbnbDescription = lFacility.AirbnbDescription;
                        FacilitiesCheckedListBox.Items.Add(new FacilityItem(lItem), lChecked.Contains(lItem.RoomTypeFacilityID));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the fetch or the deserialization is logged and swallowed, and
                // items added before it stay in the list.
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Wraps a facility so the CheckedListBox shows its Description through ToString, while OK
        /// can cast each checked item back to its facility.
        /// </summary>
        private class FacilityItem
        {
            public readonly WebRoomType.RoomTypeFacility Facility;
            public FacilityItem(WebRoomType.RoomTypeFacility pFacility) { Facility = pFacility; }
            public override string ToString() { return Facility.Description; }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // The list is rebuilt from scratch, so facilities that were unticked drop out of it.
            mSelectedFacilities = new List<WebRoomType.RoomTypeFacility>();
            foreach (object lItem in FacilitiesCheckedListBox.CheckedItems)
                mSelectedFacilities.Add(((FacilityItem)lItem).Facility);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButton1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.NameLabel = new Label();
            this.DescriptionLabel = new Label();
            this.DescriptionTextBox = new TextBox();
            this.ChildPolicyLabel = new Label();
            this.ChildPolicyTextBox = new TextBox();
            this.FacilitiesLabel = new Label();
            this.FacilitiesCheckedListBox = new CheckedListBox();
            this.OKButton = new Button();
            this.CancelButton1 = new Button();
            this.SuspendLayout();
            this.NameLabel.Location = new Point(12, 12);
            this.NameLabel.Size = new Size(448, 20);
            this.NameLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.DescriptionLabel.Location = new Point(12, 38);
            this.DescriptionLabel.Size = new Size(200, 18);
            this.DescriptionLabel.Text = "Internet description";
            this.DescriptionTextBox.Location = new Point(12, 58);
            this.DescriptionTextBox.Size = new Size(448, 90);
            this.DescriptionTextBox.Multiline = true;
            this.DescriptionTextBox.ScrollBars = ScrollBars.Vertical;
            this.ChildPolicyLabel.Location = new Point(12, 154);
            this.ChildPolicyLabel.Size = new Size(200, 18);
            this.ChildPolicyLabel.Text = "Child policy";
            this.ChildPolicyTextBox.Location = new Point(12, 174);
            this.ChildPolicyTextBox.Size = new Size(448, 60);
            this.ChildPolicyTextBox.Multiline = true;
            this.ChildPolicyTextBox.ScrollBars = ScrollBars.Vertical;
            this.FacilitiesLabel.Location = new Point(12, 240);
            this.FacilitiesLabel.Size = new Size(200, 18);
            this.FacilitiesLabel.Text = "Facilities";
            this.FacilitiesCheckedListBox.CheckOnClick = true;
            this.FacilitiesCheckedListBox.Location = new Point(12, 260);
            this.FacilitiesCheckedListBox.Size = new Size(448, 154);
            this.OKButton.Location = new Point(304, 424);
            this.OKButton.Size = new Size(75, 25);
            this.OKButton.Text = "OK";
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CancelButton1.Location = new Point(385, 424);
            this.CancelButton1.Size = new Size(75, 25);
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.Click += new EventHandler(this.CancelButton1_Click);
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new Size(472, 461);
            this.Controls.AddRange(new Control[] { this.NameLabel, this.DescriptionLabel, this.DescriptionTextBox, this.ChildPolicyLabel,
                this.ChildPolicyTextBox, this.FacilitiesLabel, this.FacilitiesCheckedListBox, this.OKButton, this.CancelButton1 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Room type";
            this.ResumeLayout(false);
        }
    }
}
