namespace WelroVex
{
    partial class SuhQuickCheckOut
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhQuickCheckOut));
            this.ReservationListView = new System.Windows.Forms.ListView();
            this.FoliocolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RoomcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.NamescolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.GroupcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ArrivalcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DepartcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.GSTBalcolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.OpenButton = new System.Windows.Forms.Button();
            this.SelectButton = new System.Windows.Forms.Button();
            this.UnSelectButton = new System.Windows.Forms.Button();
            this.CheckOutButton = new System.Windows.Forms.Button();
            this.SMSButton = new System.Windows.Forms.Button();
            this.dateTimePickerCheckOut = new System.Windows.Forms.DateTimePicker();
            this.fennolioEmailDisplayButtonProForma = new WelroVex.FennolioEmailDisplayButton();
            this.fennolioEmailDisplayButtonInvoice = new WelroVex.FennolioEmailDisplayButton();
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
            this.GroupcolumnHeader,
            this.ArrivalcolumnHeader,
            this.DepartcolumnHeader,
            this.GSTBalcolumnHeader});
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
            // FoliocolumnHeader
            // 
            resources.ApplyResources(this.FoliocolumnHeader, "FoliocolumnHeader");
            // 
            // RoomcolumnHeader
            // 
            resources.ApplyResources(this.RoomcolumnHeader, "RoomcolumnHeader");
            // 
            // NamescolumnHeader
            // 
            resources.ApplyResources(this.NamescolumnHeader, "NamescolumnHeader");
            // 
            // GroupcolumnHeader
            // 
            resources.ApplyResources(this.GroupcolumnHeader, "GroupcolumnHeader");
            // 
            // ArrivalcolumnHeader
            // 
            resources.ApplyResources(this.ArrivalcolumnHeader, "ArrivalcolumnHeader");
            // 
            // DepartcolumnHeader
            // 
            resources.ApplyResources(this.DepartcolumnHeader, "DepartcolumnHeader");
            // 
            // GSTBalcolumnHeader
            // 
            resources.ApplyResources(this.GSTBalcolumnHeader, "GSTBalcolumnHeader");
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // OpenButton
            // 
            resources.ApplyResources(this.OpenButton, "OpenButton");
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // SelectButton
            // 
            resources.ApplyResources(this.SelectButton, "SelectButton");
            this.SelectButton.Name = "SelectButton";
            this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
            // 
            // UnSelectButton
            // 
            resources.ApplyResources(this.UnSelectButton, "UnSelectButton");
            this.UnSelectButton.Name = "UnSelectButton";
            this.UnSelectButton.Click += new System.EventHandler(this.UnSelectButton_Click);
            // 
            // CheckOutButton
            // 
            resources.ApplyResources(this.CheckOutButton, "CheckOutButton");
            this.CheckOutButton.Name = "CheckOutButton";
            this.CheckOutButton.Click += new System.EventHandler(this.CheckOutButton_Click);
            // 
            // SMSButton
            // 
            resources.ApplyResources(this.SMSButton, "SMSButton");
            this.SMSButton.Name = "SMSButton";
            this.SMSButton.Click += new System.EventHandler(this.SMSButton_Click);
            // 
            // dateTimePickerCheckOut
            // 
            resources.ApplyResources(this.dateTimePickerCheckOut, "dateTimePickerCheckOut");
            this.dateTimePickerCheckOut.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerCheckOut.Name = "dateTimePickerCheckOut";
            this.dateTimePickerCheckOut.ValueChanged += new System.EventHandler(this.dateTimePickerCheckOut_ValueChanged);
            // 
            // fennolioEmailDisplayButtonProForma
            // 
            this.fennolioEmailDisplayButtonProForma.ButtonEnabled = true;
            this.fennolioEmailDisplayButtonProForma.ButtonText = "Pro-forma";
            resources.ApplyResources(this.fennolioEmailDisplayButtonProForma, "fennolioEmailDisplayButtonProForma");
            this.fennolioEmailDisplayButtonProForma.Name = "fennolioEmailDisplayButtonProForma";
            this.fennolioEmailDisplayButtonProForma.RadioButton1Text = "Email";
            this.fennolioEmailDisplayButtonProForma.RadioButton2Text = "Display";
            this.fennolioEmailDisplayButtonProForma.evButtonClick += new WelroVex.FennolioEmailDisplayButton.delButtonClick(this.fennolioEmailDisplayButtonProForma_evButtonClick);
            // 
            // fennolioEmailDisplayButtonInvoice
            // 
            this.fennolioEmailDisplayButtonInvoice.ButtonEnabled = true;
            this.fennolioEmailDisplayButtonInvoice.ButtonText = "Invoice";
            resources.ApplyResources(this.fennolioEmailDisplayButtonInvoice, "fennolioEmailDisplayButtonInvoice");
            this.fennolioEmailDisplayButtonInvoice.Name = "fennolioEmailDisplayButtonInvoice";
            this.fennolioEmailDisplayButtonInvoice.RadioButton1Text = "Email";
            this.fennolioEmailDisplayButtonInvoice.RadioButton2Text = "Display";
            this.fennolioEmailDisplayButtonInvoice.evButtonClick += new WelroVex.FennolioEmailDisplayButton.delButtonClick(this.fennolioEmailDisplayButtonInvoice_evButtonClick);
            // 
            // GOAActivationBtn
            // 
            this.GOAActivationBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.GOAActivationBtn, "GOAActivationBtn");
            this.GOAActivationBtn.Name = "GOAActivationBtn";
            this.GOAActivationBtn.Click += new System.EventHandler(this.GOAActivationBtn_Click);
            // 
            // SuhQuickCheckOut
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.GOAActivationBtn);
            this.Controls.Add(this.fennolioEmailDisplayButtonInvoice);
            this.Controls.Add(this.fennolioEmailDisplayButtonProForma);
            this.Controls.Add(this.dateTimePickerCheckOut);
            this.Controls.Add(this.SMSButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.OpenButton);
            this.Controls.Add(this.SelectButton);
            this.Controls.Add(this.ReservationListView);
            this.Controls.Add(this.CheckOutButton);
            this.Controls.Add(this.UnSelectButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhQuickCheckOut";
            this.Load += new System.EventHandler(this.SuhQuickCheckOut_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView ReservationListView;
        private System.Windows.Forms.ColumnHeader FoliocolumnHeader;
        private System.Windows.Forms.ColumnHeader RoomcolumnHeader;
        private System.Windows.Forms.ColumnHeader ArrivalcolumnHeader;
        private System.Windows.Forms.ColumnHeader DepartcolumnHeader;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Button OpenButton;
        private System.Windows.Forms.ColumnHeader NamescolumnHeader;
        private System.Windows.Forms.ColumnHeader GroupcolumnHeader;
        private System.Windows.Forms.Button SelectButton;
        private System.Windows.Forms.Button UnSelectButton;
        private System.Windows.Forms.Button CheckOutButton;
        private System.Windows.Forms.ColumnHeader GSTBalcolumnHeader;
        private System.Windows.Forms.Button SMSButton;
        private System.Windows.Forms.DateTimePicker dateTimePickerCheckOut;
        private FennolioEmailDisplayButton fennolioEmailDisplayButtonProForma;
        private FennolioEmailDisplayButton fennolioEmailDisplayButtonInvoice;
        private System.Windows.Forms.Button GOAActivationBtn;
    }
}
