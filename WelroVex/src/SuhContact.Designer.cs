using System.Drawing;
using System.Windows.Forms;

namespace WelroVex
{
    partial class SuhContact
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

        private System.IO.MemoryStream memStream;
        private System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormatter;
        private Bitmap mPhoto;
        private bool mRecur = false;
        private string mPostalCode;
        private string mTelNumberCell;
        private string mTelNumberHome;
        private string mTelNumberWork;
        private string mAddressHomeAddress;
        private string mAddressHomeCity;
        private string mAddressHomeCntry;
        private string mAddressHomeProv;
        private string mAddressHomeCode;
        private string mAddressWorkAddress;
        private string mAddressWorkCity;
        private string mAddressWorkCntry;
        private string mAddressWorkProv;
        private string mAddressWorkCode;
        private string mAddressPostalAddress;
        private string mAddressPostalCity;
        private string mAddressPostalCntry;
        private BelraBex.SdlContact mContact = null;
        private bool mShowSurveyTab;
        private bool mAddressInitialised = false;
        private bool mAttributesInitialised = false;
        private PictureBox mPictureBox;
        private bool mBilkerLoaded;
        private LANREVO.SdlBilkers mBilker;
        enum imageType
        {
            image1,
            image2,
            contactPhoto
        }
        private imageType mImageType;
        private TextBox NameTextBox;
        private TextBox SurnameTextBox;
        private TextBox textBox_NickName;
        private ComboBox TitleComboBox;
        private Label NameLabel;
        private Label SurnameLabel;
        private Label TitleLabel;
        private Button EmailButton;
        private CheckBox ActiveCheckBox;
        private CheckBox checkBox_BlackListed;
        private Label label1;
        private RadioButton radioButton_Female;
        private RadioButton radioButton_Male;
        private Button SMSButton;
        private Label label3;
        private Label label5;
        private ComboBox comboBox_AccountRelation;
        private System.Collections.Generic.List<BelraBex.SdlProfiles.profileClass> mClasses;
        private System.Collections.Generic.List<BelraBex.SdlProfiles.profileInstance> mInstances;
        private System.Collections.Generic.List<int> mCheckedInstances;
        private Label label11;
        private GroupBox GenderGroupBox;
        private System.Collections.Generic.List<int> mDisplayCheckedInstances;
        private Button button_SaveAndClose;
        private Button button_Cancel;
        private ContextMenu PictureContextMenu;
        private MenuItem AddMenuItem;
        private MenuItem RemoveMenuItem;
        private OpenFileDialog OpenFileDialog;
        private SharedUtils.FennolioAccounts FennolioAccounts;
        private ToolTip toolTipImage;
        private Button buttonNotes;
        private Button buttonAttachments;
        private TabPage Attributes;
        private GroupBox groupBox4;
        private CheckedListBox listBox_Instances;
        private GroupBox groupBox3;
        private ListBox listBox_Classes;
        private TabPage UndesirablesTab;
        private GroupBox groupBox9;
        private PictureBox pictureBoxBilkerPhoto2;
        private GroupBox groupBox8;
        private PictureBox pictureBoxBilkerPhoto;
        private GroupBox groupBoxBilkers;
        private Button buttonUpload;
        private GroupBox groupBoxOffence;
        private RichTextBox richTextBoxOffenceDescription;
        private ComboBox comboBoxOffenceCategory;
        private Label label25;
        private TextBox textBoxCaseNumber;
        private Label label27;
        private Label label26;
        private GroupBox groupBoxAliases;
        private Label label20;
        private TextBox textBoxAlias1;
        private Label label21;
        private TextBox textBoxAlias2;
        private Label label22;
        private TextBox textBoxAlias3;
        private Label label23;
        private TextBox textBoxAlias5;
        private TextBox textBoxAlias4;
        private Label label24;
        private TabPage GuestHistoryTab;
        private FennolioReservationHistory FennolioReservationHistory;
        private TabPage AddressTab;
        private GroupBox groupBox2;
        private PictureBox pictureBox_Photo;
        private Label label_Lang2;
        private ComboBox language2ComboBox;
        private ComboBox languageComboBox;
        private Label label_Lang;
        private GroupBox groupBox_ContactMethods;
        private CheckBox checkBox_CellPhone;
        private CheckBox checkBox_WorkPhone;
        private CheckBox checkBox_Fax;
        private CheckBox checkBox_Mail;
        private CheckBox checkBox_HomePhone;
        private CheckBox checkBox_Email;
        private GroupBox AddressesGroupBox;
        private Label labelHome;
        private ComboBox ethnicityComboBox;
        private Label label10;
        private Label label7;
        private ComboBox religionComboBox;
        private Label labelWork;
        private TabPage GeneralTab;
        private Label ContactText2Label;
        private Label ContactText1Label;
        private ComboBox ContactText2ComboBox;
        private ComboBox ContactText1ComboBox;
        private GroupBox ContactGroupBox;
        private TextBox WorkTelTextBox;
        private TextBox WorkFaxTextBox;
        private TextBox HomeTelTextBox;
        private TextBox CelTextBox;
        private TextBox HomeFaxTextBox;
        private RadioButton radioButton_Cell;
        private RadioButton radioButton_Work;
        private FennolioEmailAddress fennolioEmailAddress1;
        private Label label4;
        private Label CellTelLabel;
        private Label WorkFaxLabel;
        private Label WorkTelLabel;
        private Label HomeFaxLabel;
        private Label HomeTelLabel;
        private RadioButton radioButton_Home;
        private TextBox ContactIDTextBox;
        private TextBox IDTextBox;
        private TextBox PassportTextBox;
        private Label ContactIDNo;
        private GroupBox UserDetailsGroupBox;
        private Label labelPostal;
        private Label label6;
        private TextBox textBox_CarReg2;
        private TextBox textBox_CarReg;
        private Label label2;
        private DateTimePicker BirthdayPicker;
        private ComboBox ComboBox_Country;
        private Label NationalityLabel;
        private Label BirthdayLabel;
        private DateTimePicker dateTimePicker_Anniversary;
        private Label label9;
        private TextBox textBox_Comment;
        private Label label_Comment;
        private GroupBox groupBox_UserDetails;
        private GroupBox statusCommentGroupBox;
        private Label label12;
        private TextBox statusCommentTextBox;
        private ComboBox statusComboBox;
        private Label label8;
        private Label label13;
        private Label IDLabel;
        private TabControl ContactsTabControl;
        private TabPage Surveys;
        private FennolioSurveys FennolioSurveys;
        private Label UploadLabel;
        private CheckBox BlockFromPOSCheckBox;
        private Button TypeButton;
        private GroupBox groupBoxFilter;
        private Button buttonFilter;
        private Label labelFilterTo;
        private Label labelFilterFrom;
        private DateTimePicker dateTimePickerFilterTo;
        private DateTimePicker dateTimePickerFilterFrom;
        private CheckBox checkBoxGuestConsent;
        private TabPage tabPageBuyerDetails;
        private TextBox textBoxBuyerLPONumber;
        private Label labelBuyerLPONumber;
        private TextBox textBoxBuyerAddress;
        private Label labelBuyerAddress;
        private TextBox textBoxBuyerTaxAccName;
        private Label labelBuyerTaxAccName;
        private TextBox textBoxBuyerRegName;
        private Label labelBuyerRegName;
        private TextBox textBoxBuyerTPIN;
        private Label labelBuyerTPIN;
    }
}
