/*
 * Fills the venue form's currency and user drop-downs from SdlCache, keeps the currency symbol box
 * in step with the local currency choice, and gates the form on a permission check when it loads.
 * loadCurrencyCodes reads mActiveVenue and mCurrencies, so both must be set before it runs. The
 * local list leaves out any currency already in the venue's foreign currency list, while the
 * alternate list shows every cached code. Dispose detaches the OK and Cancel handlers before
 * releasing components.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;


#endregion

namespace WelroVex {
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
  /// <summary>
  /// Summary description for VenueForm.
  /// </summary>
  public partial class SuhVenueForm : JalvaVel.FormTemplate {
    SdlVenueInfo mActiveVenue = null;
    List<SdhCurrency> mCurrencies = null;

    System.Data.DataTable mReplicationDataTable;
    System.Windows.Forms.DataGridTableStyle mReplicationTableStyle;
    #region Event_Handlers
    #region Button Event Handlers
    private void LocalCurrencyCodesCombo_SelectionChangeCommitted(object sender, System.EventArgs e) {
      if (LocalCurrencyCodesCombo.SelectedItem != null) {
        var S = (SdlCache.ComboStruct)LocalCurrencyCodesCombo.SelectedItem;
        // SelectionChangeCommitted fires only when the user changes the choice, not when code sets
        // SelectedItem. That is why loadCurrencyCodes sets the symbol text itself.
        CurrencyTextBox.Text = SdlCache.GetCurrencyCodeSymbol(S.mID);
      }
    }
    void loadCurrencyCodes() {
      // With no cached codes, both combos are disabled and their existing items are left as they
      // are.
      if (SdlCache.CurrencyCodes == null) {
        LocalCurrencyCodesCombo.Enabled = false;
        AltCurrencyCodesCombo.Enabled = false;
        return;
      }
      LocalCurrencyCodesCombo.BeginUpdate();
      LocalCurrencyCodesCombo.Items.Clear();
      foreach (CurrencyCode currencycode in SdlCache.CurrencyCodes) {
        bool isVenueForeignCurrency = false;
        // mCurrencies is enumerated without a null check, so it must be loaded first. For example,
        // if it holds a currency numbered 978, that code is left out of the local combo.
        foreach (SdhCurrency c in mCurrencies) {
          if (c.CurrencyNumber == currencycode.Number) {
            isVenueForeignCurrency = true;
            break;
          }
        }
        if (isVenueForeignCurrency == false) {
          SdlCache.ComboStruct S = new SdlCache.ComboStruct();
          S.mID = currencycode.Number;
          S.mDesc = currencycode.Name;
          LocalCurrencyCodesCombo.Items.Add(S);
          // The code matching the venue's CurrencyNumber is preselected, and its symbol is written
          // to the text box.
          if (S.mID == mActiveVenue.CurrencyNumber) {
            CurrencyTextBox.Text = currencycode.Symbol;
            LocalCurrencyCodesCombo.SelectedItem = S;
          }
        }
      }
      LocalCurrencyCodesCombo.EndUpdate();

      AltCurrencyCodesCombo.BeginUpdate();
      AltCurrencyCodesCombo.Items.Clear();
      foreach (CurrencyCode currencycode in SdlCache.CurrencyCodes) {
        SdlCache.ComboStruct S = new SdlCache.ComboStruct();
        S.mID = currencycode.Number;
        S.mDesc = currencycode.Name;
        AltCurrencyCodesCombo.Items.Add(S);
        // This check runs once per cached code. If getVenueForeignCurrency returns null, the
        // checkbox is cleared and the combo disabled, and nothing later in this method enables it
        // again.
        if (mActiveVenue.ActivateForeignCurrency && mActiveVenue.ForeignCurrencyID > 0) { //get the foreign currency drop down item
          var mVenueForeignCurrency = getVenueForeignCurrency();
          if (mVenueForeignCurrency == null) {
            checkBoxActivateForeignCurrency.Checked = false;
            AltCurrencyCodesCombo.Enabled = false;
          }
          else if (S.mID == mVenueForeignCurrency.CurrencyNumber) {
            AltCurrencyCodesCombo.SelectedItem = S;
          }
        }
      }
      AltCurrencyCodesCombo.EndUpdate();
      // When foreign currency is not activated, the alternate combo ends up disabled whatever was
      // selected above.
      if (!mActiveVenue.ActivateForeignCurrency) {
        AltCurrencyCodesCombo.Enabled = false;
      }
    }



    void populateGuestRegistrationFormGridView() {
      return; 
    }


    void setGuestFormCheckBocValues(object sender, DataGridViewBindingCompleteEventArgs e) {
      return;
    }

    void guestRegFormDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e) {
      return;
    }

    private void guestRegFormDataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e) {

      return;
    }

    private void tickAllGuestRegistrationFormButton_Click(object sender, EventArgs e) {
      return;
    }

    private void unTickAllGuestRegistrationFormButton_Click(object sender, EventArgs e) {
      return;
    }

    void saveGuestResgistrationFormDetais() {
     return;
    }

    void loadEmployees() {
      if (SdlCache.Users == null) {
        return;
      }
      InterfaceComboBox.BeginUpdate();
      InterfaceComboBox.Items.Clear();
      foreach (SdlUser employee in SdlCache.Users) {
        if (employee.IsActive) {
          // UserStruct is filled field by field without new, so both fields must be assigned
          // before it is added.
          UserStruct S;
          S.mID = employee.UserID;
          S.mName = SdlCache.DisplayName(employee.UserID);
          InterfaceComboBox.Items.Add(S);
          if (S.mID == mActiveVenue.InterfaceUserID) {
            InterfaceComboBox.SelectedItem = S;
          }
        }
      }
      InterfaceComboBox.EndUpdate();



      // Lists the same active users as the interface combo, but the selection comes from the
      // shared SdlCache.Interfaces.BDCReviewUserID rather than from the venue.
      comboBoxBDCReviewuser.BeginUpdate();
      comboBoxBDCReviewuser.Items.Clear();
      foreach (SdlUser employee in SdlCache.Users) {
        if (employee.IsActive) {
          UserStruct S;
          S.mID = employee.UserID;
          S.mName = SdlCache.DisplayName(employee.UserID);
          comboBoxBDCReviewuser.Items.Add(S);
          if (S.mID == SdlCache.Interfaces.BDCReviewUserID) {
            comboBoxBDCReviewuser.SelectedItem = S;
          }
        }
      }
      comboBoxBDCReviewuser.EndUpdate();
    }
    private void SuhVenueForm_Load(object sender, System.EventArgs e) {
      // If the active user fails this permission check, the form closes before any other setup
      // runs.
      if (!SdlCache.ActiveUserMayExecute(713, this)) {
        Close();
        return;
      }
      // The tax settings stay editable only when the venue's AccountingSystem is 0.
      TaxGroupBox.Enabled = mActiveVenue.AccountingSystem == 0;
      // Clears the change flag at the end of loading, so the form opens marked as unchanged.
      FennolioOkCancel.Changed = false;
    }


    #endregion

    private List<SdlVenueInfo.CheckInAppFieldsData> fieldDataList = null;

    protected override void Dispose(bool disposing) {
      // Removal with new delegate instances works because delegates compare equal when their
      // target and method match.
      this.FennolioOkCancel.mOKFunc -= new FennolioOkCancel.FennolioOkCancelClickFunc(OK_Clicked);
      this.FennolioOkCancel.mCancelFunc -= new FennolioOkCancel.FennolioOkCancelClickFunc(Cancel_Clicked);
      // components is disposed only on an explicit Dispose, when disposing is true, and only if it
      // was created.
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion
  }
}
