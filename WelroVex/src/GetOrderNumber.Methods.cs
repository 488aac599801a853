using System;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;

    public partial class GetOrderNumber
    {
        /// <summary>
        /// Takes the new order number (upper case) and the receiving employee for the copy; the number must be given
        /// and not be used by another delivery or order already.
        /// </summary>
        private void CopyButton_Click(object sender, EventArgs e)
        {
            // The number is trimmed and upper-cased before the checks, so " ab1" and "AB1" count
            // as the same number.
            string lOrderNumber = OrderNoTextBox.Text.Trim().ToUpper();
            if (lOrderNumber.Length == 0)
            {
                MessageBox.Show(this, "Please enter the order number !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                OrderNoTextBox.Focus();
                return;
            }
            // The number must be free among both deliveries and purchase orders, because a
            // completed purchase order becomes a goods received under its own number.
            if (SdlDB.DBServer.CountRows("SdlGoodsReceivedHeader", "WHERE OrderNumber=" + SdlDB.SQLString(lOrderNumber, false)) > 0
                || SdlDB.DBServer.CountRows("SdlPurchaseOrderHeader", "WHERE OrderNumber=" + SdlDB.SQLString(lOrderNumber, false)) > 0)
            {
                MessageBox.Show(this, "This order number is already in use !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                OrderNoTextBox.SelectAll();
                OrderNoTextBox.Focus();
                return;
            }
            // The number is checked before the employee, so an unused number is confirmed before
            // this prompt appears.
            if (ReceivingUserComboBox.SelectedItem == null)
            {
                MessageBox.Show(this, "Please select the receiving employee !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The results are set only after every check has passed; an early return leaves them
            // unset and the dialog open.
            OrderNumber = lOrderNumber;
            ReceivingUserID = ((SdlCache.EmployeeInfo)ReceivingUserComboBox.SelectedItem).mUserID;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
