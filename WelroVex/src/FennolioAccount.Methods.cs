using System;
using System.Windows.Forms;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    // The staff POS account of an agent account (its POS Account tab): shown from, and read back into,
    // SdlAccount.sPosAccount.
    public partial class FennolioAccount
    {
        /// <summary>Shows the account's staff POS account: active, rate (or cost price), percentage increment and rounding.</summary>
        private void loadStaffPosAcc()
        {
            mStaffPosAccount = mAccount.StaffPosAccount;

            EmpAccRoundCombo.BeginUpdate();
            EmpAccRoundCombo.Items.Clear();
            foreach (RoundOption lOption in Enum.GetValues(typeof(RoundOption)))
                EmpAccRoundCombo.Items.Add(lOption);
            EmpAccRoundCombo.EndUpdate();
            EmpAccRoundCombo.SelectedItem = Enum.IsDefined(typeof(RoundOption), mStaffPosAccount.RoundOption) ? (RoundOption)mStaffPosAccount.RoundOption : RoundOption.None;

            EmpAccFennolioRateName.LoadAllRateNames(false);
            EmpAccFennolioRateName.SetActiveRateNameID(mStaffPosAccount.RateNameID);
            EmpAccUseCostPriceCbx.Checked = mStaffPosAccount.UseCostPrice;
            EmpAccPercIncrementTxb.Text = mStaffPosAccount.Percentage.ToString();
            EmployeeAccCbx.Checked = mStaffPosAccount.IsActive;
            EmployeeAccGroupBox.Enabled = EmployeeAccCbx.Checked;
        }

        /// <summary>The staff POS account as the tab shows it (the values loaded when the tab is not shown).</summary>
        private SdlAccount.sPosAccount getStaffPosAccount()
        {
            if (!tabControl_Account.TabPages.Contains(tabPage_PosAcc))
                return mStaffPosAccount;
            double lPercentage;
            double.TryParse(EmpAccPercIncrementTxb.Text.Trim(), out lPercentage);
            mStaffPosAccount.IsActive = EmployeeAccCbx.Checked;
            mStaffPosAccount.UseCostPrice = EmpAccUseCostPriceCbx.Checked;
            mStaffPosAccount.RateNameID = EmpAccUseCostPriceCbx.Checked ? -1 : EmpAccFennolioRateName.getActiveRateNameID();
            mStaffPosAccount.Percentage = lPercentage;
            mStaffPosAccount.RoundOption = EmpAccRoundCombo.SelectedItem == null ? 0 : (int)(RoundOption)EmpAccRoundCombo.SelectedItem;
            return mStaffPosAccount;
        }
    }
}
