/*
 * Dialog that posts one miscellaneous transaction for a chosen expense type against a reservation,
 * an account on a reservation, or a debtor account. The constructors fill the expense types and
 * set up the amount box, and the reservation constructor moves the effective date to a future
 * arrival. SaveButton_Click builds the transaction from a template loaded from the server, taxes
 * it with ApplyFirstTax, saves it and logs an activity. ApplyFirstTax is static and works on any
 * transaction it is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Posts an expense (an active SdlExpenseType: refund, discount, ...) on a reservation's folio, on its account's folio
    /// (FennolioCustomContextMenu "expense"), or on a debtor account (SuhPayments), as the write-off and gratuity rows are
    /// posted: a transaction with the expense type, amount, comment and the expense type's first active tax, saved through
    /// SaveReservationTransaction. (The form was missing from the first commit.)
    /// </summary>
    public class SuhExpense : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Null when the expense is for a debtor account only.
        /// </summary>
        private SdhReservation mRes;
        /// <summary>
        /// A value of 0 or less means no account, and the transaction then gets AccountID -1.
        /// </summary>
        private int mAccountID = -1;
        private Label TypeLabel;
        private ComboBox ExpenseTypeComboBox;
        private Label AmountLabel;
        private TextBox AmountTextBox;
        private Label CommentLabel;
        private TextBox CommentTextBox;
        private Label DateLabel;
        private DateTimePicker EffectiveDateTimePicker;
        private Button SaveButton;
        private Button CancelButton1;

        /// <summary>An expense on the reservation's folio; pAccountID > 0 puts it on that account's folio of the reservation.</summary>
        public SuhExpense(SdhReservation pRes, int pAccountID) : this(pAccountID)
        {
            // The chained constructor has already built the form, so the date picker exists when
            // the arrival date is applied.
            mRes = pRes;
            // Only a future arrival moves the date; otherwise the picker keeps its default.
            if (mRes != null && mRes.DateArrival > DateTime.Now)
                EffectiveDateTimePicker.Value = mRes.DateArrival;
        }

        /// <summary>An expense on a debtor account.</summary>
        public SuhExpense(int pAccountID)
        {
            InitializeComponent();
            mAccountID = pAccountID;
            // Without an active database the type list stays empty, so Save can only show its
            // prompt, and the amount box is not set up.
            if (!SdlDB.Active)
                return;
            foreach (SdlExpenseType lType in SdlCache.ExpenseTypes.Where(E => E.IsActive))
                ExpenseTypeComboBox.Items.Add(new SdlCache.ComboStruct { mID = lType.ExpenseTypeID, mDesc = lType.Description });
            if (ExpenseTypeComboBox.Items.Count > 0)
                ExpenseTypeComboBox.SelectedIndex = 0;
            JalvaVel.FennolioValidateText.initialise(this.AmountTextBox, 10, "0-9,.", false);
        }

        private void ExpenseTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a type overwrites the comment with the type's description, replacing any
            // text typed before.
            if (ExpenseTypeComboBox.SelectedItem != null)
                CommentTextBox.Text = ((SdlCache.ComboStruct)ExpenseTypeComboBox.SelectedItem).mDesc;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            decimal lAmount;
            // An unparseable or zero amount is refused; negative amounts pass.
            if (ExpenseTypeComboBox.SelectedItem == null || !decimal.TryParse(AmountTextBox.Text, out lAmount) || lAmount == 0M)
            {
                MessageBox.Show(this, "Choose an expense type and enter the amount.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            int lExpenseTypeID = ((SdlCache.ComboStruct)ExpenseTypeComboBox.SelectedItem).mID;
            // A txMisc transaction loaded from the server is filled in below.
            SdhTransaction lTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.txMisc);
            lTran.VenueID = SdlCache.ActiveVenueID;
            lTran.ExpenseTypeID = lExpenseTypeID;
            lTran.Comments = CommentTextBox.Text;
            lTran.Amount = lAmount;
            lTran.Quantity = 1;
            lTran.UserID = SdlCache.ActiveUserID;
            lTran.TerminalID = SdlCache.ActiveTerminal.TerminalNo;
            lTran.AccountID = mAccountID > 0 ? mAccountID : -1;
            lTran.ReservationID = mRes == null ? -1 : mRes.ReservationID;
            // ConfResID is set only for conference reservations.
            lTran.ConfResID = mRes != null && mRes.IsConference ? mRes.ConfResID : -1;
            // An account id takes precedence: when one is set, the reservation's contact is not
            // copied.
            if (mRes != null && lTran.AccountID <= 0)
                lTran.ContactID = mRes.ContactID;
            lTran.DateEffective = EffectiveDateTimePicker.Value;
            lTran.DateCreated = DateTime.Now;
            // Tax is applied after Amount, Quantity and DateEffective are set, because the
            // calculation reads them.
            ApplyFirstTax(lTran, SdlCache.GetExpenseTaxInfos(lExpenseTypeID));
            // The transaction is passed by ref, and the activity below reads TransactionID from it
            // after the call.
            if (!SdlDB.DBServer.SaveReservationTransaction(ref lTran, SdlCache.ActiveUserID))
            {
                MessageBox.Show(this, "The expense could not be saved !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            SdlDB.DBServer.AddActivity("Expense " + lTran.Comments + " " + lAmount.ToString("0.00") + " posted", ActivityCategory.Transaction, lTran.TransactionID, SdlCache.ActiveUserID);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>Taxes a transaction with the first of its taxes, when that one is active.</summary>
        internal static void ApplyFirstTax(SdhTransaction pTran, List<TaxInfo> pTaxes)
        {
            // Only the first tax is used; nothing changes when the list is null or empty or that
            // tax is inactive, and any later taxes are ignored.
            if (pTaxes != null && pTaxes.Count > 0 && pTaxes[0].mIsActive)
            {
                bool lIsLongStay = false;
                // Locals are used because properties cannot be passed by ref; their values are
                // written back after the call.
                string lTaxLabel = pTran.TaxLabel;
                pTran.Tax1ID = pTaxes[0].mTaxID;
                // CalculateTax returns the tax for the amount and quantity and may update the
                // long-stay flag and the label.
                pTran.Tax1 = SdlCache.CalculateTax(ref lIsLongStay, pTran.Amount, pTaxes[0].mTaxID, pTran.ProductID, pTran.DateEffective, pTran.RateNameID, ref lTaxLabel, pTran.Quantity);
                pTran.Tax1Perc = pTaxes[0].mPercentage;
                pTran.IsLongStay = lIsLongStay;
                pTran.TaxLabel = lTaxLabel;
            }
        }

        private void CancelButton1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Save is the form's AcceptButton, so pressing Enter saves.
        /// </summary>
        private void InitializeComponent()
        {
            this.TypeLabel = new Label();
            this.ExpenseTypeComboBox = new ComboBox();
            this.AmountLabel = new Label();
            this.AmountTextBox = new TextBox();
            this.CommentLabel = new Label();
            this.CommentTextBox = new TextBox();
            this.DateLabel = new Label();
            this.EffectiveDateTimePicker = new DateTimePicker();
            this.SaveButton = new Button();
            this.CancelButton1 = new Button();
            this.SuspendLayout();
            this.TypeLabel.Location = new Point(12, 15);
            this.TypeLabel.Size = new Size(100, 20);
            this.TypeLabel.Text = "Expense type";
            this.ExpenseTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ExpenseTypeComboBox.Location = new Point(118, 12);
            this.ExpenseTypeComboBox.Size = new Size(224, 21);
            this.ExpenseTypeComboBox.SelectedIndexChanged += new EventHandler(this.ExpenseTypeComboBox_SelectedIndexChanged);
            this.AmountLabel.Location = new Point(12, 45);
            this.AmountLabel.Size = new Size(100, 20);
            this.AmountLabel.Text = "Amount";
            this.AmountTextBox.Location = new Point(118, 42);
            this.AmountTextBox.Size = new Size(100, 20);
            this.CommentLabel.Location = new Point(12, 75);
            this.CommentLabel.Size = new Size(100, 20);
            this.CommentLabel.Text = "Comment";
            this.CommentTextBox.Location = new Point(118, 72);
            this.CommentTextBox.Size = new Size(224, 20);
            this.DateLabel.Location = new Point(12, 105);
            this.DateLabel.Size = new Size(100, 20);
            this.DateLabel.Text = "Effective date";
            this.EffectiveDateTimePicker.Location = new Point(118, 102);
            this.EffectiveDateTimePicker.Size = new Size(224, 20);
            this.SaveButton.Location = new Point(186, 138);
            this.SaveButton.Size = new Size(75, 25);
            this.SaveButton.Text = "Save";
            this.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            this.CancelButton1.Location = new Point(267, 138);
            this.CancelButton1.Size = new Size(75, 25);
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.Click += new EventHandler(this.CancelButton1_Click);
            this.AcceptButton = this.SaveButton;
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new Size(354, 175);
            this.Controls.AddRange(new Control[] { this.TypeLabel, this.ExpenseTypeComboBox, this.AmountLabel, this.AmountTextBox, this.CommentLabel,
                this.CommentTextBox, this.DateLabel, this.EffectiveDateTimePicker, this.SaveButton, this.CancelButton1 });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Expense";
            this.ResumeLayout(false);
        }
    }
}
