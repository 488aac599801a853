/*
 * Hosts the input fields for one set of bank details: bank name, branch, branch code, account
 * holder, account number, account type and Swift code. The constructor puts a character filter and
 * length limit on each text box when a database is active. initialise then binds each text box and
 * the account type combo to columns of a caller's data source, and doValidation checks the fields
 * in a fixed order. The string properties read and write the controls' Text directly, so a caller
 * can get or set values with or without a bound data source.
 */
using System.Windows.Forms;
using SharedUtils;
using JalvaVel;
namespace WelroVex
{
    /// <summary>
    /// Summary description for FennolioBankInfo.
    /// </summary>
    public class FennolioBankInfo : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The account type box is a drop-down list, so users pick from the items filled in by
        /// initialise rather than typing a value.
        /// </summary>
        private System.Windows.Forms.ComboBox AccTypeCmb;
        private System.Windows.Forms.TextBox SwiftCodeTxt;
        private System.Windows.Forms.TextBox BranchCodeTxt;
        private System.Windows.Forms.TextBox AccNoTxt;
        private System.Windows.Forms.TextBox AccHoldTxt;
        private System.Windows.Forms.TextBox BranchTxt;
        private System.Windows.Forms.TextBox NameTxt;
        private System.Windows.Forms.Label AccNoLabl;
        private System.Windows.Forms.Label AccHoldLabl;
        private System.Windows.Forms.Label NameLabl;
        private System.Windows.Forms.Label SwiftCodeLabl;
        private System.Windows.Forms.Label AccTypeLabl;
        private System.Windows.Forms.Label BranchLabl;
        private System.Windows.Forms.Label BranchCodeLabl;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds whatever object was last passed to initialise, including null, even when no
        /// bindings were added for it.
        /// </summary>
        private object mDataSource;

        /// <summary>
        /// Each of these properties passes straight to one control's Text with no check or
        /// conversion, so a value set here is not filtered or validated.
        /// </summary>
        public string AccType
        {
            get { return AccTypeCmb.Text; }
            set { AccTypeCmb.Text = value; }
        }

        public string SwiftCode
        {
            get { return SwiftCodeTxt.Text; }
            set { SwiftCodeTxt.Text = value; }
        }

        public string BranchCode
        {
            get { return BranchCodeTxt.Text; }
            set { BranchCodeTxt.Text = value; }
        }
        public string AccNo
        {
            get { return AccNoTxt.Text; }
            set { AccNoTxt.Text = value; }
        }
        public string AccHold
        {
            get { return AccHoldTxt.Text; }
            set { AccHoldTxt.Text = value; }
        }
        public string Branch
        {
            get { return BranchTxt.Text; }
            set { BranchTxt.Text = value; }
        }
        /// <summary>
        /// BName maps to NameTxt, the field bound to the BankName column.
        /// </summary>
        public string BName
        {
            get { return NameTxt.Text; }
            set { NameTxt.Text = value; }
        }

        /// <summary>
        /// If no database is active, the text boxes get no input filter or length limit and accept
        /// any text.
        /// </summary>
        public FennolioBankInfo()
        {
            // This call is required by the Windows.Forms Form Designer.
            InitializeComponent();

            // Lengths are looked up per column, so a wider column in SdVenues widens the matching
            // field without a code change.
            if (JalvaVel.SdlDB.Active)
            {
                // The validators are only set up when a database is active, since the column
                // lengths are read from the cache.
                FennolioValidateText.initialise(SwiftCodeTxt, SdlCache.UIColumnLength("SdVenues", "BankSwiftCode"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                // The branch code is limited to 6 digits here, not a length read from a column.
                FennolioValidateText.initialise(BranchCodeTxt, 6, "0-9", true);
                // Account numbers may hold digits and spaces.
                FennolioValidateText.initialise(AccNoTxt, SdlCache.UIColumnLength("SdVenues", "BankAccountNumber"), "0-9, ", true);
                // The account holder, branch name and bank name fields share the Swift code
                // field's character set, each with its own column length.
                FennolioValidateText.initialise(AccHoldTxt, SdlCache.UIColumnLength("SdVenues", "BankAccountHolder"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                FennolioValidateText.initialise(BranchTxt, SdlCache.UIColumnLength("SdVenues", "BankBranchName"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                FennolioValidateText.initialise(NameTxt, SdlCache.UIColumnLength("SdVenues", "BankName"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure, showing one message
        /// and focusing and selecting that field.
        /// </summary>
        public bool doValidation()
        {
            // Each check sets valid through its ref argument, so the starting false does not carry
            // into the next check.
            bool valid = false;
            FennolioValidate.mFennolioValidate.IsName(NameTxt, ref valid);
            if (!valid)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTxt.Focus();
                NameTxt.SelectAll();
                // valid is always false at this point, so returning it is the same as returning
                // false.
                return valid;
            }
            FennolioValidate.mFennolioValidate.IsName(BranchTxt, ref valid);
            if (!valid)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                BranchTxt.Focus();
                BranchTxt.SelectAll();
                return valid;
            }
            FennolioValidate.mFennolioValidate.IsName(AccHoldTxt, ref valid);
            if (!valid)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AccHoldTxt.Focus();
                AccHoldTxt.SelectAll();
                return valid;
            }
            // The account number uses IsContactNum rather than IsInteger, while the branch code
            // below uses IsInteger to match its digits-only filter.
            FennolioValidate.mFennolioValidate.IsContactNum(AccNoTxt, ref valid);
            if (!valid)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                AccNoTxt.Focus();
                AccNoTxt.SelectAll();
                return valid;
            }
            // A branch code of up to six digits, as limited by its filter, is checked here as a
            // whole number.
            FennolioValidate.mFennolioValidate.IsInteger(BranchCodeTxt, ref valid);
            if (!valid)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                BranchCodeTxt.Focus();
                BranchCodeTxt.SelectAll();
                return valid;
            }
            // The Swift code is checked with the name rules here, since its input filter above also
            // allows letters.
            FennolioValidate.mFennolioValidate.IsName(SwiftCodeTxt, ref valid);
            if (!valid)
            {
                System.Windows.Forms.MessageBox.Show(this, SdlResources.getValue("strInvalidCharField"), "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SwiftCodeTxt.Focus();
                SwiftCodeTxt.SelectAll();
                return valid;
            }
            // Every check passed.
            return true;
        }

        /// <summary>
        /// Initialisation
        /// </summary>
        public bool initialise(object pDataSource)
        {
            // The source is stored before the checks below, so a later call replaces it even when
            // binding is skipped.
            mDataSource = pDataSource;

            // Returns false with no bindings made when no database is active or the source is
            // null, so callers can tell whether the control is bound.
            if (JalvaVel.SdlDB.Active && mDataSource != null)
            {
                // Bindings are added without clearing old ones, so this should run only once per
                // control.
                NameTxt.DataBindings.Add("Text", mDataSource, "BankName");
                // Each text box is bound to the Text property against a column named for the same
                // field whose length the constructor read.
                BranchTxt.DataBindings.Add("Text", mDataSource, "BankBranchName");
                AccHoldTxt.DataBindings.Add("Text", mDataSource, "BankAccountHolder");
                AccNoTxt.DataBindings.Add("Text", mDataSource, "BankAccountNumber");
                BranchCodeTxt.DataBindings.Add("Text", mDataSource, "BankBranchCode");
                SwiftCodeTxt.DataBindings.Add("Text", mDataSource, "BankSwiftCode");

                // The account type list is filled from the bank account types lookup and bound to
                // BankAccountTypeID.
                SdlCache.DataBind(AccTypeCmb, SdlCache.LuLookupBankAccountTypes.list, mDataSource, "BankAccountTypeID");
                // True means every field, including the account type list, is now bound to the
                // given source.
                return true;
            }
            return false;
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioBankInfo));
            this.AccTypeCmb = new System.Windows.Forms.ComboBox();
            this.SwiftCodeTxt = new System.Windows.Forms.TextBox();
            this.BranchCodeTxt = new System.Windows.Forms.TextBox();
            this.AccNoTxt = new System.Windows.Forms.TextBox();
            this.AccHoldTxt = new System.Windows.Forms.TextBox();
            this.BranchTxt = new System.Windows.Forms.TextBox();
            this.NameTxt = new System.Windows.Forms.TextBox();
            this.AccNoLabl = new System.Windows.Forms.Label();
            this.AccHoldLabl = new System.Windows.Forms.Label();
            this.NameLabl = new System.Windows.Forms.Label();
            this.SwiftCodeLabl = new System.Windows.Forms.Label();
            this.AccTypeLabl = new System.Windows.Forms.Label();
            this.BranchLabl = new System.Windows.Forms.Label();
            this.BranchCodeLabl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // AccTypeCmb
            // 
            this.AccTypeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.AccTypeCmb, "AccTypeCmb");
            this.AccTypeCmb.Name = "AccTypeCmb";
            // 
            // SwiftCodeTxt
            // 
            resources.ApplyResources(this.SwiftCodeTxt, "SwiftCodeTxt");
            this.SwiftCodeTxt.Name = "SwiftCodeTxt";
            // 
            // BranchCodeTxt
            // 
            resources.ApplyResources(this.BranchCodeTxt, "BranchCodeTxt");
            this.BranchCodeTxt.Name = "BranchCodeTxt";
            // 
            // AccNoTxt
            // 
            resources.ApplyResources(this.AccNoTxt, "AccNoTxt");
            this.AccNoTxt.Name = "AccNoTxt";
            // 
            // AccHoldTxt
            // 
            resources.ApplyResources(this.AccHoldTxt, "AccHoldTxt");
            this.AccHoldTxt.Name = "AccHoldTxt";
            // 
            // BranchTxt
            // 
            resources.ApplyResources(this.BranchTxt, "BranchTxt");
            this.BranchTxt.Name = "BranchTxt";
            // 
            // NameTxt
            // 
            resources.ApplyResources(this.NameTxt, "NameTxt");
            this.NameTxt.Name = "NameTxt";
            // 
            // AccNoLabl
            // 
            resources.ApplyResources(this.AccNoLabl, "AccNoLabl");
            this.AccNoLabl.Name = "AccNoLabl";
            // 
            // AccHoldLabl
            // 
            resources.ApplyResources(this.AccHoldLabl, "AccHoldLabl");
            this.AccHoldLabl.Name = "AccHoldLabl";
            // 
            // NameLabl
            // 
            resources.ApplyResources(this.NameLabl, "NameLabl");
            this.NameLabl.Name = "NameLabl";
            // 
            // SwiftCodeLabl
            // 
            resources.ApplyResources(this.SwiftCodeLabl, "SwiftCodeLabl");
            this.SwiftCodeLabl.Name = "SwiftCodeLabl";
            // 
            // AccTypeLabl
            // 
            resources.ApplyResources(this.AccTypeLabl, "AccTypeLabl");
            this.AccTypeLabl.Name = "AccTypeLabl";
            // 
            // BranchLabl
            // 
            resources.ApplyResources(this.BranchLabl, "BranchLabl");
            this.BranchLabl.Name = "BranchLabl";
            // 
            // BranchCodeLabl
            // 
            resources.ApplyResources(this.BranchCodeLabl, "BranchCodeLabl");
            this.BranchCodeLabl.Name = "BranchCodeLabl";
            // 
            // FennolioBankInfo
            // 
            this.Controls.Add(this.AccTypeCmb);
            this.Controls.Add(this.SwiftCodeTxt);
            this.Controls.Add(this.BranchCodeTxt);
            this.Controls.Add(this.AccNoTxt);
            this.Controls.Add(this.AccHoldTxt);
            this.Controls.Add(this.BranchTxt);
            this.Controls.Add(this.NameTxt);
            this.Controls.Add(this.AccNoLabl);
            this.Controls.Add(this.AccHoldLabl);
            this.Controls.Add(this.NameLabl);
            this.Controls.Add(this.SwiftCodeLabl);
            this.Controls.Add(this.AccTypeLabl);
            this.Controls.Add(this.BranchLabl);
            this.Controls.Add(this.BranchCodeLabl);
            this.Name = "FennolioBankInfo";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
