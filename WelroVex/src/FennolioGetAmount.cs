/*
 * Shows a small dialog that asks for a write-off amount for an invoice, and exposes the chosen
 * value through Amount once it closes. The constructor makes the passed amount positive. It then
 * subtracts the sum of earlier uncancelled write-offs for the invoice, read from SdTransactions,
 * and the result becomes both the default text and the upper limit. Add parses the text, makes it
 * positive and caps it at that limit, while Cancel sets Amount to zero.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class FennolioGetAmount : JalvaVel.FormTemplate
	{
    private decimal					mAmount;
    
    public decimal Amount { get { return mAmount; } }

    /// <summary>
    /// The MaxAmount of this Tran.
    /// </summary>
    private decimal					  mMaxAmount;
	  private System.Windows.Forms.Label AmountLabel;
	  private System.Windows.Forms.TextBox AmountTextBox;
	  private System.Windows.Forms.Button CloseTranButton;
	  private System.Windows.Forms.Button AddTranButton;
    /// <summary>
    /// The ID of the Invoice for Write Off.
    /// </summary>
    private int mInvID = -1;
	  private System.ComponentModel.Container components = null;

    public FennolioGetAmount( int pInvID, decimal pAmount )
    {
      InitializeComponent();

      // When the database is not active the fields are left unset, so the box keeps its designer
      // text of 0.00 and Amount reads zero.
      if ( !SdlDB.Active )
        return;

      mInvID  = pInvID;
      mAmount = pAmount;

      if ( mAmount < 0 )
        mAmount = mAmount * ( -1 );

		  if ( mMaxAmount < 0 )
			  mMaxAmount = mMaxAmount * ( -1 );

      getPrevWriteOffAmount();

      this.AmountTextBox.Text = mAmount.ToString("0.00");

      JalvaVel.FennolioValidateText.initialise( this.AmountTextBox, 10, "0-9,.", false );
    }
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
          components.Dispose();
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
      this.AmountLabel = new System.Windows.Forms.Label();
      this.AmountTextBox = new System.Windows.Forms.TextBox();
      this.CloseTranButton = new System.Windows.Forms.Button();
      this.AddTranButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // AmountLabel
      // 
      this.AmountLabel.AutoSize = true;
      this.AmountLabel.Location = new System.Drawing.Point(12, 15);
      this.AmountLabel.Name = "AmountLabel";
      this.AmountLabel.Size = new System.Drawing.Size(49, 13);
      this.AmountLabel.TabIndex = 1;
      this.AmountLabel.Text = "Amount :";
      this.AmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // AmountTextBox
      // 
      this.AmountTextBox.Location = new System.Drawing.Point(91, 12);
      this.AmountTextBox.Name = "AmountTextBox";
      this.AmountTextBox.Size = new System.Drawing.Size(100, 20);
      this.AmountTextBox.TabIndex = 0;
      this.AmountTextBox.Text = "0.00";
      this.AmountTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // CloseTranButton
      // 
      this.CloseTranButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.CloseTranButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.CloseTranButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.CloseTranButton.Location = new System.Drawing.Point(111, 46);
      this.CloseTranButton.Name = "CloseTranButton";
      this.CloseTranButton.Size = new System.Drawing.Size(80, 25);
      this.CloseTranButton.TabIndex = 5;
      this.CloseTranButton.Text = "Cancel";
      this.CloseTranButton.Click += new System.EventHandler(this.CloseTranButton_Click);
      // 
      // AddTranButton
      // 
      this.AddTranButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.AddTranButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.AddTranButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.AddTranButton.Location = new System.Drawing.Point(12, 46);
      this.AddTranButton.Name = "AddTranButton";
      this.AddTranButton.Size = new System.Drawing.Size(80, 25);
      this.AddTranButton.TabIndex = 4;
      this.AddTranButton.Text = "Add";
      this.AddTranButton.Click += new System.EventHandler(this.AddTranButton_Click);
      // 
      // FennolioGetAmount
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.ClientSize = new System.Drawing.Size(203, 83);
      this.ControlBox = false;
      this.Controls.Add(this.CloseTranButton);
      this.Controls.Add(this.AddTranButton);
      this.Controls.Add(this.AmountTextBox);
      this.Controls.Add(this.AmountLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "FennolioGetAmount";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Please enter the amount";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    private void getPrevWriteOffAmount()
    {
      // Without an invoice ID above zero no query runs, so mAmount keeps the passed value and
      // mMaxAmount stays zero, which makes Add cap any entry at zero.
      if ( this.mInvID <= 0 )
        return;

      string sql = "SELECT SUM(Amount) FROM SdTransactions WHERE WriteOff_InvoiceID="
      + this.mInvID.ToString() + " AND Cancel_TransactionID IS NULL";

      DataSet ds = SdlDB.DBServer.GetDataSet1( sql );
      DataTable dt = SdlDB.GetDataSetTable( ds );

      // SUM yields NULL when no rows match, and that is taken as zero.
      decimal TransactionAmount = Convert.ToDecimal( (dt.Rows[0].ItemArray[0] != DBNull.Value) ? 
                                                                                 dt.Rows[0].ItemArray[0] : 0 );

		  // Reverse Transaction is always negative.
		  if ( TransactionAmount < 0 )
			  TransactionAmount = TransactionAmount * ( -1 );

      // For example, a passed amount of 100 with earlier write-offs summing to -30 gives 100 - 30
      // = 70, used as both the default and the limit.
      this.mAmount = this.mMaxAmount = this.mAmount - TransactionAmount;
    }
    private void CloseTranButton_Click(object sender, System.EventArgs e)
    {
      this.mAmount = 0;
      this.Close();
    }

    private void AddTranButton_Click(object sender, System.EventArgs e)
    {
      try
      {
        this.mAmount = Convert.ToDecimal( this.AmountTextBox.Text );

			  if ( this.mAmount < 0 )
				  this.mAmount = this.mAmount * ( -1 );

        // Entering 80 against a limit of 70 stores 70, and negative input such as -20 has already
        // become 20.
        if ( this.mAmount > mMaxAmount )
          this.mAmount = this.mMaxAmount;

        this.Close();
      }
      catch
      {
        // Reached when the text does not parse as a decimal: Amount is reset and the box is
        // refocused with its text selected for another try.
        MessageBox.Show( this, "Please enter a valid amount.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
        this.mAmount = 0;
        this.AmountTextBox.Text = "0.00";
        this.AmountTextBox.Focus();
        this.AmountTextBox.SelectAll();
      }
    }
	}
}
