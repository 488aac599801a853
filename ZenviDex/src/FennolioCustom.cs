/*
 * Builds a report-filter panel from a date range, a choice of date kind, a category kind, an
 * optional item within that category and a detail flag, and exposes each choice as a read-only
 * property. Choosing a category radio button reloads the shared combo box from the matching cached
 * list and forces the date kind back to effective. The two date pickers keep the end date no
 * earlier than the start date. The combo box stays empty unless SdlDB is active when the control
 * is built.
 */
using System;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	public partial class FennolioCustom : UserControl
	{
		/// <summary>
		/// Combo entry holding an ID and a label; the combo box shows the ToString text and also
		/// sorts by it.
		/// </summary>
		public struct myComboBoxItem
		{
			public int mID;
			public string mDesc;
			public override string ToString()
			{
				return mDesc.Trim();
			}
		}

        public int ComboID
        {
            get 
            { 
                // Gives -1 when nothing is selected, because the nullable cast then yields null,
                // and also when the "< ALL >" entry is selected, so callers cannot tell the two
                // apart.
                return (TransComboBox.SelectedItem as myComboBoxItem?) == null ? -1 : ((myComboBoxItem)TransComboBox.SelectedItem).mID; 
            }
        }

        public bool Detailed
        {
            get { return (DetailedCheckBox.Checked); }
        }

        public DateTime StartDate
        {
            get { return (StartDateTimePicker.Value); }
        }

        public DateTime EndDate
        {
            get { return (EndDateTimePicker.Value); }
        }

        public DateSelectionConsts DateSelection
        {
            get
            {
                // Effective is the fallback for any state where Capture is not checked.
                if (CaptureRadioButton.Checked)
                    return (DateSelectionConsts.Capture);
                
                return (DateSelectionConsts.Effective);
            }
        }

        public TypeSelectionConsts TypeSelection
        {
            get
            {
                // Checks the three non-default buttons in turn and falls back to Product when none
                // of them is checked.
                if (ExpenseTypesRadioButton.Checked)
                    return (TypeSelectionConsts.ExpenseType);

                if (ProdTypesRadioButton.Checked)
                    return (TypeSelectionConsts.ProdType);

                if (PayTypesRadioButton.Checked)
                    return (TypeSelectionConsts.PayType);

                return (TypeSelectionConsts.Product);
            }
        }

		public FennolioCustom()
		{
			// The designer checks Products before wiring its CheckedChanged handler, so that
			// handler never runs during setup; the first load is done here instead.
			InitializeComponent();

			if (!SdlDB.Active)
				return;

			loadProductsInCombo();
		}

		private void PayTypesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires on both the button being cleared and the one being set; this
			// guard acts only on the newly checked one.
			if (PayTypesRadioButton.Checked)
			{
				EffectiveRadioButton.Checked = true;
				loadPaymentTypesInCombo();
			}
		}

		private void ProductsRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ProductsRadioButton.Checked)
			{
				EffectiveRadioButton.Checked = true;
				loadProductsInCombo();
			}
		}

		private void ProdTypesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ProdTypesRadioButton.Checked)
			{
				EffectiveRadioButton.Checked = true;
				loadProductTypesInCombo();
			}
		}

		private void ExpenseTypesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ExpenseTypesRadioButton.Checked)
			{
				EffectiveRadioButton.Checked = true;
				loadExpenseTypesInCombo();
			}
		}

		private void DetailedCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// With details off the item choice is disabled, but ComboID still returns whatever
			// stays selected.
			if (DetailedCheckBox.Checked)
            {
				TransComboBox.Enabled = true;
			}
			else
			{
				TransComboBox.Enabled = false;
			}
		}

		private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Both pickers share this rule: if start moves to or past end, end is pulled up to
			// start, e.g. start 10 March and end 5 March make end 10 March.
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
				EndDateTimePicker.Value = StartDateTimePicker.Value;
		}

		private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
				EndDateTimePicker.Value = StartDateTimePicker.Value;
		}


		private void loadProductsInCombo()
		{
			// One struct is reused for every entry; Insert boxes a copy each time, so later edits
			// to cb do not change entries already added.
			myComboBoxItem cb = new myComboBoxItem();
			
			// BeginUpdate holds back repainting until EndUpdate while the list is cleared and
			// refilled.
			TransComboBox.BeginUpdate();
			TransComboBox.Items.Clear();

			cb.mID = -1;
			cb.mDesc = "< ALL >";
			TransComboBox.Items.Insert(0 , cb);

			int count = 1;
			foreach (SdhProduct prod in SdlCache.Products)
			{
				cb.mID = prod.ProductID;
				cb.mDesc = prod.Name + " - " + prod.Description;
				TransComboBox.Items.Insert(count++, cb);
			}

			TransComboBox.EndUpdate();
			TransComboBox.SelectedIndex = 0;
		}


		private void loadProductTypesInCombo()
		{
			myComboBoxItem cb = new myComboBoxItem();

			TransComboBox.BeginUpdate();
			TransComboBox.Items.Clear();

			cb.mID = -1;
			cb.mDesc = "< ALL >";
			TransComboBox.Items.Insert(0 , cb);

			int count = 1;
			foreach (SdhProductType typ in SdlCache.ProductTypes)
			{
				cb.mID = typ.ProductTypeID;
				cb.mDesc = typ.Name + " - " + typ.Description;
				TransComboBox.Items.Insert(count++, cb);
			}

			TransComboBox.EndUpdate();
			TransComboBox.SelectedIndex = 0;
		}


		private void loadExpenseTypesInCombo()
		{
			myComboBoxItem cb = new myComboBoxItem();

			TransComboBox.BeginUpdate();
			TransComboBox.Items.Clear();

			cb.mID = -1;
			cb.mDesc = "< ALL >";
			TransComboBox.Items.Insert(0 , cb);

			int count = 1;
			foreach (SdlExpenseType typ in SdlCache.ExpenseTypes)
			{
				cb.mID = typ.ExpenseTypeID;
				cb.mDesc = typ.Name + " - " + typ.Description;
				TransComboBox.Items.Insert(count++, cb);
			}

			TransComboBox.EndUpdate();
			TransComboBox.SelectedIndex = 0;
		}


		private void loadPaymentTypesInCombo()
		{
			myComboBoxItem cb = new myComboBoxItem();

			TransComboBox.BeginUpdate();
			TransComboBox.Items.Clear();

			cb.mID = -1;
			cb.mDesc = "< ALL >";
			TransComboBox.Items.Insert(0 , cb);

			int count = 1;
			foreach (SdlPaymentType typ in SdlCache.Payments)
			{
				cb.mID = typ.PaymentTypeID;
				cb.mDesc = typ.Name + " - " + typ.Description;
				TransComboBox.Items.Insert(count++, cb);
			}

			TransComboBox.EndUpdate();
			TransComboBox.SelectedIndex = 0;
		}
	}
}
