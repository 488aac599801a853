/*
 * Lists the transactions returned by GetTransactionTax and lets the user run FixTransactionTax
 * over them. The constructor loads a sales transaction into mTran, whose TransactionID later tags
 * the activity log entry. It then calls initialise, which fills the text box and turns Run on only
 * when the list has rows. Run passes the list to the server, logs the activity and calls
 * initialise again, so the display shows what the server returns afterwards.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using JalvaVel;
using BelraBex;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhTransactionTax.
	/// </summary>
	public class SuhTransactionTax : FormTemplate
	{
		/// <summary>
		/// Loaded once at construction; only its TransactionID is read, as the record the activity
		/// entry is attached to.
		/// </summary>
		private SdhTransaction mTran;
		/// <summary>
		/// Refilled by every initialise call and passed by ref to FixTransactionTax, so the server
		/// call may replace it.
		/// </summary>
		private System.Collections.Generic.List<SdhTransaction> mTranArr;

		private RichTextBox richTextBox;
		private Button CloseButton;
		private Button RunButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SuhTransactionTax()
		{
			InitializeComponent();

			mTran= JalvaVel.SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Sales);

			initialise();
		}

	
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhTransactionTax));
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.CloseButton = new System.Windows.Forms.Button();
			this.RunButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// richTextBox
			// 
			resources.ApplyResources(this.richTextBox, "richTextBox");
			this.richTextBox.Name = "richTextBox";
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// RunButton
			// 
			resources.ApplyResources(this.RunButton, "RunButton");
			this.RunButton.Name = "RunButton";
			this.RunButton.Click += new System.EventHandler(this.RunButton_Click);
			// 
			// SuhTransactionTax
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.richTextBox);
			this.Controls.Add(this.RunButton);
			this.Controls.Add(this.CloseButton);
			this.Name = "SuhTransactionTax";
			this.ResumeLayout(false);

		}
		#endregion

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void initialise()
		{
			mTranArr=SdlDB.DBServer.GetTransactionTax();

			// A null list and an empty list give the same message with Run disabled, so Run is
			// enabled only when at least one row exists.
			if(mTranArr!=null)
			{
				if(mTranArr.Count>0)
				{
					 richTextBox.Text=displayStatus(mTranArr) ;
					RunButton.Enabled=true;
				}
				else
				{
					richTextBox.Text=displayNoTrans();
					RunButton.Enabled=false;
				}
			}
			else
			{
				richTextBox.Text=displayNoTrans();
				RunButton.Enabled=false;
			}
		}

		private string displayNoTrans()
		{
			return "There are no transactions to correct.";
		}
		
		private string displayStatus(System.Collections.Generic.List<SdhTransaction> tranArr)
		{
			// With two rows the text starts "There are 2 transactions to correct." and a blank
			// line, then one line per row: comments, amount to two decimals (12.5 shows as 12.50),
			// product name and description, each pair separated by two tabs.
			string message = "There are ";
			message += tranArr.Count +" transactions to correct." + "\n" + "\n";

			if(tranArr!=null)
			{
				foreach(SdhTransaction t in tranArr)
				{
					message += t.Comments +  "\t" +"\t";	
					message += t.Amount.ToString("0.00")+ "\t" +"\t";
					message += SdlCache.GetProductName(t.ProductID) + "\t" + "\t";
					message += SdlCache.GetProductDescription(t.ProductID)+ "\n";
				}
			}
			return message ;
		}
		
		private void RunButton_Click(object sender, System.EventArgs e)
		{
			// Run stays off while the fix runs; the initialise call at the end decides whether it
			// comes back on.
			RunButton.Enabled=false;
			Cursor old=Cursor.Current;
			Cursor.Current=Cursors.WaitCursor;

			if(mTranArr!=null)
			{
				SdlDB.DBServer.FixTransactionTax(ref mTranArr, SdlCache.ActiveUserID);
				richTextBox.Text+="Fixing Transactions... Please wait " +"\n"+"\n";
			}
			else
			{
				richTextBox.Text="There are no commission Transactions to update";
			}

			richTextBox.Text += "All Transactions Fixed!" + "\n" ;
			SdlDB.DBServer.AddActivity("User fixed commission transactions", Enums.ActivityCategory.Edit, mTran.TransactionID, SdlCache.ActiveUserID);
			// Reloading replaces the whole text, including the progress lines appended above, with
			// the fresh status.
			initialise();
			Cursor.Current=old;

		}


	}
}
