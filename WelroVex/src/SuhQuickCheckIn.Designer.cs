namespace WelroVex
{
    partial class SuhQuickCheckIn
    {
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhQuickCheckIn));
            this.ReservationListView = new System.Windows.Forms.ListView();
            this.FoliocolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RoomcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.NamescolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RemarkscolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.GroupcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ArrivecolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DepartcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.CheckInButton = new System.Windows.Forms.Button();
            this.OpenButton = new System.Windows.Forms.Button();
            this.UnSelectButton = new System.Windows.Forms.Button();
            this.SelectButton = new System.Windows.Forms.Button();
            this.ArrDepButton = new System.Windows.Forms.Button();
            this.SMSButton = new System.Windows.Forms.Button();
            this.dateTimePickerCheckIn = new System.Windows.Forms.DateTimePicker();
            this.checkBoxAllGuests = new System.Windows.Forms.CheckBox();
            this.buttonCutKeycard = new System.Windows.Forms.Button();
            this.fennolioEmailDisplayButtonPrintReg = new FennolioEmailDisplayButton();
            this.GOAActivationBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ReservationListView
            // 
            this.ReservationListView.CheckBoxes = true;
            this.ReservationListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FoliocolumnHeader,
            this.RoomcolumnHeader,
            this.NamescolumnHeader,
            this.RemarkscolumnHeader,
            this.GroupcolumnHeader,
            this.ArrivecolumnHeader,
            this.DepartcolumnHeader});
            this.ReservationListView.FullRowSelect = true;
            this.ReservationListView.GridLines = true;
            this.ReservationListView.HideSelection = false;
            resources.ApplyResources(this.ReservationListView, "ReservationListView");
            this.ReservationListView.MultiSelect = false;
            this.ReservationListView.Name = "ReservationListView";
            this.ReservationListView.UseCompatibleStateImageBehavior = false;
            this.ReservationListView.View = System.Windows.Forms.View.Details;
            this.ReservationListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ReservationListView_ColumnClick);
            this.ReservationListView.SelectedIndexChanged += new System.EventHandler(this.ReservationListView_SelectedIndexChanged);
            this.ReservationListView.DoubleClick += new System.EventHandler(this.ReservationListView_DoubleClick);
            // 
            // column headers
            // 
            resources.ApplyResources(this.FoliocolumnHeader, "FoliocolumnHeader");
            resources.ApplyResources(this.RoomcolumnHeader, "RoomcolumnHeader");
            resources.ApplyResources(this.NamescolumnHeader, "NamescolumnHeader");
            resources.ApplyResources(this.RemarkscolumnHeader, "RemarkscolumnHeader");
            resources.ApplyResources(this.GroupcolumnHeader, "GroupcolumnHeader");
            resources.ApplyResources(this.ArrivecolumnHeader, "ArrivecolumnHeader");
            resources.ApplyResources(this.DepartcolumnHeader, "DepartcolumnHeader");
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // CheckInButton
            // 
            resources.ApplyResources(this.CheckInButton, "CheckInButton");
            this.CheckInButton.Name = "CheckInButton";
            this.CheckInButton.Click += new System.EventHandler(this.CheckInButton_Click);
            // 
            // OpenButton
            // 
            resources.ApplyResources(this.OpenButton, "OpenButton");
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // UnSelectButton
            // 
            resources.ApplyResources(this.UnSelectButton, "UnSelectButton");
            this.UnSelectButton.Name = "UnSelectButton";
            this.UnSelectButton.Click += new System.EventHandler(this.UnSelectButton_Click);
            // 
            // SelectButton
            // 
            resources.ApplyResources(this.SelectButton, "SelectButton");
            this.SelectButton.Name = "SelectButton";
            this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
            // 
            // ArrDepButton
            // 
            resources.ApplyResources(this.ArrDepButton, "ArrDepButton");
            this.ArrDepButton.Name = "ArrDepButton";
            this.ArrDepButton.Click += new System.EventHandler(this.ArrDepButton_Click);
            // 
            // SMSButton
            // 
            resources.ApplyResources(this.SMSButton, "SMSButton");
            this.SMSButton.Name = "SMSButton";
            this.SMSButton.Click += new System.EventHandler(this.SMSButton_Click);
            // 
            // dateTimePickerCheckIn
            // 
            resources.ApplyResources(this.dateTimePickerCheckIn, "dateTimePickerCheckIn");
            this.dateTimePickerCheckIn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerCheckIn.Name = "dateTimePickerCheckIn";
            this.dateTimePickerCheckIn.ValueChanged += new System.EventHandler(this.dateTimePickerCheckIn_ValueChanged);
            // 
            // checkBoxAllGuests
            // 
            this.checkBoxAllGuests.Checked = true;
            this.checkBoxAllGuests.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.checkBoxAllGuests, "checkBoxAllGuests");
            this.checkBoxAllGuests.Name = "checkBoxAllGuests";
            this.checkBoxAllGuests.UseVisualStyleBackColor = true;
            this.checkBoxAllGuests.CheckedChanged += new System.EventHandler(this.checkBoxAllGuests_CheckedChanged);
            // 
            // buttonCutKeycard
            // 
            resources.ApplyResources(this.buttonCutKeycard, "buttonCutKeycard");
            this.buttonCutKeycard.Name = "buttonCutKeycard";
            this.buttonCutKeycard.Click += new System.EventHandler(this.buttonCutKeycard_Click);
            // 
            // fennolioEmailDisplayButtonPrintReg
            // 
            this.fennolioEmailDisplayButtonPrintReg.ButtonEnabled = true;
            this.fennolioEmailDisplayButtonPrintReg.ButtonText = "Registration Forms";
            resources.ApplyResources(this.fennolioEmailDisplayButtonPrintReg, "fennolioEmailDisplayButtonPrintReg");
            this.fennolioEmailDisplayButtonPrintReg.Name = "fennolioEmailDisplayButtonPrintReg";
            this.fennolioEmailDisplayButtonPrintReg.RadioButton1Text = "Print";
            this.fennolioEmailDisplayButtonPrintReg.RadioButton2Text = "Display";
            this.fennolioEmailDisplayButtonPrintReg.evButtonClick += new FennolioEmailDisplayButton.delButtonClick(this.fennolioEmailDisplayButtonPrintReg_evButtonClick);
            // 
            // GOAActivationBtn
            // 
            this.GOAActivationBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.GOAActivationBtn, "GOAActivationBtn");
            this.GOAActivationBtn.Name = "GOAActivationBtn";
            this.GOAActivationBtn.Click += new System.EventHandler(this.GOAActivationBtn_Click);
            // 
            // SuhQuickCheckIn
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.GOAActivationBtn);
            this.Controls.Add(this.fennolioEmailDisplayButtonPrintReg);
            this.Controls.Add(this.dateTimePickerCheckIn);
            this.Controls.Add(this.checkBoxAllGuests);
            this.Controls.Add(this.buttonCutKeycard);
            this.Controls.Add(this.SMSButton);
            this.Controls.Add(this.SelectButton);
            this.Controls.Add(this.ArrDepButton);
            this.Controls.Add(this.UnSelectButton);
            this.Controls.Add(this.OpenButton);
            this.Controls.Add(this.CheckInButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ReservationListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhQuickCheckIn";
            this.Load += new System.EventHandler(this.SuhQuickCheckIn_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView ReservationListView;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button CheckInButton;
        private System.Windows.Forms.ColumnHeader FoliocolumnHeader;
        private System.Windows.Forms.ColumnHeader RoomcolumnHeader;
        private System.Windows.Forms.ColumnHeader DepartcolumnHeader;
        private System.Windows.Forms.ColumnHeader NamescolumnHeader;
        private System.Windows.Forms.ColumnHeader GroupcolumnHeader;
        private System.Windows.Forms.Button OpenButton;
        private System.Windows.Forms.Button UnSelectButton;
        private System.Windows.Forms.Button SelectButton;
        private System.Windows.Forms.Button ArrDepButton;
        private System.Windows.Forms.Button SMSButton;
        private System.Windows.Forms.ColumnHeader ArrivecolumnHeader;
        private System.Windows.Forms.DateTimePicker dateTimePickerCheckIn;
        private System.Windows.Forms.CheckBox checkBoxAllGuests;
        private System.Windows.Forms.ColumnHeader RemarkscolumnHeader;
        private System.Windows.Forms.Button buttonCutKeycard;
        private FennolioEmailDisplayButton fennolioEmailDisplayButtonPrintReg;
        private System.Windows.Forms.Button GOAActivationBtn;
    }
}
