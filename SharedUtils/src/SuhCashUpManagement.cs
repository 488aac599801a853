/*
 * Lets a user browse cash-ups by date range, user and application, then drill into them and report
 * on them. The constructor fills the user combo and calls loadCashUps, which lists the days with
 * cash-ups and keeps each day's user IDs in mCashUpEmployees. Open passes those IDs to
 * loadPerUserCashUp, or to loadSummarizedUserCashUp when mSummarizeCashups is set, and both fill
 * UsersListView and keep its rows in mItems. The Excel export, the Excel summary and the POS
 * printout all read UsersListView's subitems by position, so the subitem order set by those two
 * loaders is shared by every report. Panels swap visibility, and each swap resizes and locks the
 * form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using BelraBex;
using DorraVan;

namespace SharedUtils
{ using ClosedXML = DorraVan.ClosedXML;
  using SdlCache = JalvaVel.SdlCache;
  public partial class SuhCashUpManagement : FormTemplate
  { public SuhCashUpManagement(SdhTerminal pPosTerm = null)
    { InitializeComponent();
      // Minimum and maximum are both the home panel's size, so the dialog cannot be resized;
      // GenerateButton_Click, UsersBackButton_Click and DetailedBackButton_Click set other fixed
      // sizes when they swap panels.
      MaximumSize = new System.Drawing.Size(246, 440);
      MinimumSize = new System.Drawing.Size(246, 440);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      mPosTerm = pPosTerm;
      // mIgnore stays true while the pickers and the user combo get their first values, because
      // each of those raises a handler that calls loadCashUps; with the flag set those calls
      // return at once, and the single explicit loadCashUps at the end of the constructor makes
      // the first server round trip.
      mIgnore = true;
      // Both pickers start on today's date with the time dropped, so the first list covers one
      // day.
      FromDateTimePicker.Value = ToDateTimePicker.Value = System.DateTime.Now.Date;
      loadUsers();
      mIgnore = false;
      // Under AUTH_BAR and AUTH_POS the application checkboxes and Show All are hidden and the day
      // list is moved up and stretched into their space. Because getCashUpManagementData reports a
      // filter as enabled only when it is both Enabled and Visible, the server is then told none
      // of these filters apply.
      if ((int)SdlDB.CurrentApp == (int)SdlDB.SdlApps.AUTH_BAR || (int)SdlDB.CurrentApp == (int)SdlDB.SdlApps.AUTH_POS)
      { AccomCheckBox.Visible = false;
        POSCheckBox.Visible = false;
        ConfCheckBox.Visible = false;
        ShowAllCheckBox.Visible = false;
        CashUpListView.Top = 89;
        CashUpListView.Height = 270;
      }
      if ((int)SdlDB.CurrentApp == (int)SdlDB.SdlApps.AUTH_POS) generateReport.Visible = true;
      Size = new System.Drawing.Size(255, 440);
      loadCashUps();
    }

    private void loadUsers()
    { UsersComboBox.BeginUpdate();
      // The "< ALL >" entry with mID -1 is a sentinel: UsersComboBox_SelectedIndexChanged,
      // getCashUpManagementData and loadSummarizedUserCashUp compare against that exact text, so
      // renaming it here means changing those comparisons too.
      var s = new SdlCache.ComboStruct {mID = -1, mDesc = "< ALL >"};
      UsersComboBox.Items.Add(s);
      // Only active users are offered; each entry carries the user ID in mID and the first and
      // last name in mDesc.
      foreach (SdlUser U in SdlCache.Users.Where(U => U.IsActive))
      { s = new SdlCache.ComboStruct {mID = U.UserID, mDesc = SdlCache.GetUserFirstLastName(U.UserID)};
        UsersComboBox.Items.Add(s);
      }
      UsersComboBox.EndUpdate();
      // Sorting is switched on after all items are in, and setting Text on a DropDownList combo
      // selects the item whose display text matches, which makes "< ALL >" the selected entry.
      UsersComboBox.Sorted = true;
      UsersComboBox.Text = "< ALL >";
    }

    /// <summary>
    /// Shared by the Accommodation, POS and Conference checkboxes; any tick change reloads the day
    /// list with the new filters.
    /// </summary>
    private void AccomCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
    { loadCashUps();
    }

    /// <summary>
    /// The application filters and Show All are usable only while "&lt; ALL &gt;" is chosen;
    /// picking one user disables them, so getCashUpManagementData sends them as not enabled and the
    /// server filters by that user alone.
    /// </summary>
    private void UsersComboBox_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    { POSCheckBox.Enabled = ConfCheckBox.Enabled = AccomCheckBox.Enabled = ShowAllCheckBox.Enabled = UsersComboBox.Text == "< ALL >";
      loadCashUps();
    }

    /// <summary>
    /// Shared by the Close buttons of all three panels. Clearing the summary flag before closing
    /// leaves the form in detailed mode if the same instance is shown again.
    /// </summary>
    private void CloseButton_Click(System.Object sender, System.EventArgs e)
    { mSummarizeCashups = false;
      Close();
    }

    /// <summary>
    /// Open needs a selected day; with none selected the button disables itself and nothing else
    /// happens. CashUpListView_DoubleClick also lands here through PerformClick.
    /// </summary>
    private void GenerateButton_Click(System.Object sender, System.EventArgs e)
    { if (CashUpListView.SelectedItems.Count <= 0)
      { GenerateButton.Enabled = false;
        return;
      }
      // Detailed mode lists each cash-up of the selected day; summary mode lists one row per user
      // for the whole picker range.
      if (!mSummarizeCashups) loadPerUserCashUp();
      else loadSummarizedUserCashUp();
      // The title set here is later passed to the ClosedXML type and to setHeader by both Excel
      // exports. Detailed mode shows the selected day's Tag date as dd/MM/yyyy; summary mode shows
      // the picker range as yyyy/MM/dd - yyyy/MM/dd, because its single day-list row stands for
      // the whole range.
      if (!mSummarizeCashups) Text = "Cash-Ups" + (CashUpListView.SelectedItems.Count > 0 && CashUpListView.SelectedItems[0].Tag != null ? " For " + ((System.DateTime)CashUpListView.SelectedItems[0].Tag).ToString("dd/MM/yyyy") : "");
      else Text = "Cash-Ups" + (CashUpListView.SelectedItems.Count > 0 && CashUpListView.SelectedItems[0].Tag != null ? " For " + FromDateTimePicker.Value.ToString("yyyy/MM/dd") + " - " + ToDateTimePicker.Value.ToString("yyyy/MM/dd") : "");

      // UsersPanel is moved to HomePanel's left edge before the swap so the visible panel starts
      // at the form's left, then the form is locked to 1605 by 280 to fit the wide user list.
      UsersPanel.Left = HomePanel.Left;
      HomePanel.Visible = false;
      UsersPanel.Visible = true;
      MaximumSize = new System.Drawing.Size(1605, 280);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimumSize = new System.Drawing.Size(1605, 280);
      CenterToParent();
    }

    /// <summary>
    /// Shared by both pickers; keeps From on or before To. Moving From past To drags To along, and
    /// moving To before From drags From back: with To on the 10th, choosing the 12th in From sets
    /// To to the 12th. Setting the other picker raises this handler again for that picker; by then
    /// the range is in order, so that call only reloads.
    /// </summary>
    private void FromDateTimePicker_ValueChanged(System.Object sender, System.EventArgs e)
    { if (FromDateTimePicker.Value.Date > ToDateTimePicker.Value.Date && ReferenceEquals(sender, FromDateTimePicker)) ToDateTimePicker.Value = FromDateTimePicker.Value.Date;
      else if (ToDateTimePicker.Value.Date < FromDateTimePicker.Value.Date) FromDateTimePicker.Value = ToDateTimePicker.Value.Date;
      loadCashUps();
    }

    /// <summary>
    /// MultiSelect is off, so the count is 0 or 1; Open and Summary are usable only while a day is
    /// selected.
    /// </summary>
    private void CashUpListView_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    { GenerateButton.Enabled = SummarizeCashupButton.Enabled = CashUpListView.SelectedItems.Count == 1;
    }

    /// <summary>
    /// Restores the home title, panel and fixed home size. mSummarizeCashups is left as it is, so a
    /// following Open uses the same mode.
    /// </summary>
    private void UsersBackButton_Click(System.Object sender, System.EventArgs e)
    { Text = "Cash-Up Management";
      CenterToParent();
      HomePanel.Visible = true;
      UsersPanel.Visible = false;
      MaximumSize = new System.Drawing.Size(246, 440);
      MinimumSize = new System.Drawing.Size(246, 440);
      FormBorderStyle = FormBorderStyle.FixedDialog;
    }

    private void CashUpListView_DoubleClick(System.Object sender, System.EventArgs e)
    { if (CashUpListView.SelectedItems.Count <= 0)
        return;
      // Double-clicking a day behaves like the Open button, including its choice between summary
      // and detailed mode.
      GenerateButton.PerformClick();
    }

    /// <summary>
    /// Builds a line-by-line breakdown of one cash-up into DetailedListView in groups, each
    /// followed by a total row: products and levies (green, both summed into the sales total),
    /// expenses (orange) and payments (blue). x counts the rows added and is passed as each item's
    /// image index.
    /// </summary>
    private void loadDetailedCashUp()
    { var x = 0;
      decimal amt = default, sumExp = default, totSales = default, payments = default;
      string qry = "";
      // The selected row's Tag must be the (cash-up number, user) pair set by loadPerUserCashUp;
      // summary rows carry a TagStruct instead, so this cast works only for detailed rows.
      KeyValuePair<int, int> tg = (KeyValuePair<int, int>)UsersListView.SelectedItems[0].Tag;
      int cashUpNumber = tg.Key;
      // A non-positive cash-up number returns before the cursor or the list is touched.
      if (cashUpNumber <= 0)
        return;
      var SaveCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      DetailedListView.BeginUpdate();
      DetailedListView.Items.Clear();
      // Any database or conversion error inside is rethrown wrapped with a message, with the
      // original as the inner exception.
      try
      { qry = "SELECT SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.CashUpNumber=" + cashUpNumber.ToString() + " ORDER BY SdlProducts.Name";
        foreach (DataRow pRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry)).Rows)
        { amt = SdlDB.SQLGetDecimal(pRow[3]);
          var item = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), x);
          item.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
          item.SubItems.Add(amt.ToString("0.00").Trim());
          item.ForeColor = System.Drawing.Color.Green;
          DetailedListView.Items.Add(item);
          totSales += amt;
          x += 1;
        }
        qry = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL AND SdTransactions.CashUpNumber=" + cashUpNumber.ToString() + " ORDER BY SdlLevies.Name";
        foreach (DataRow pRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry)).Rows)
        { amt = SdlDB.SQLGetDecimal(pRow[3]);
          var item = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), x);
          item.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
          item.SubItems.Add(amt.ToString("0.00").Trim());
          item.ForeColor = System.Drawing.Color.Green;
          DetailedListView.Items.Add(item);
          totSales += amt;
          x += 1;
        }
        // Each group total row uses white text on the group's colour so it stands apart from the
        // detail lines of the same colour.
        var totalItem = new ListViewItem("Sales", x);
        totalItem.SubItems.Add("Total Sales Made");
        totalItem.SubItems.Add(totSales.ToString("0.00").Trim());
        totalItem.ForeColor = System.Drawing.Color.White;
        totalItem.BackColor = System.Drawing.Color.Green;
        DetailedListView.Items.Add(totalItem);
        x += 1;
        // Expense types listed by SdlCache.GetExpensePayments are left out here and picked up by
        // the payments query instead, so those expense types are counted under payments rather
        // than expenses.
        qry = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + " AND SdTransactions.CashUpNumber=" + cashUpNumber.ToString() + " ORDER BY SdlExpenseTypes.Name";
        foreach (DataRow pRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry)).Rows)
        { amt = SdlDB.SQLGetDecimal(pRow[3]);
          var item = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), x);
          item.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
          item.SubItems.Add(amt.ToString("0.00").Trim());
          item.ForeColor = System.Drawing.Color.Orange;
          DetailedListView.Items.Add(item);
          sumExp += amt;
          x += 1;
        }
        totalItem = new ListViewItem("Expenses", x);
        totalItem.SubItems.Add("Total Expenses Made");
        totalItem.SubItems.Add(sumExp.ToString("0.00").Trim());
        totalItem.ForeColor = System.Drawing.Color.White;
        totalItem.BackColor = System.Drawing.Color.Orange;
        DetailedListView.Items.Add(totalItem);
        x += 1;
        // Payment rows take their name and description from SdlPaymentTypes when there is a
        // payment type and fall back to SdlExpenseTypes for the expense types that count as
        // payments; both joins are left joins so a row survives when only one of them finds a
        // match.
        qry = "SELECT SdTransactions.PaymentTypeID, isnull(SdlPaymentTypes.Name,SdlExpenseTypes.Name), isnull(SdlPaymentTypes.Description,SdlExpenseTypes.Description),SdTransactions.Amount FROM SdTransactions LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + ")) AND SdTransactions.CashUpNumber=" + cashUpNumber.ToString() + " ORDER BY SdlPaymentTypes.Name,SdlExpenseTypes.Name";
        foreach (DataRow pRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry)).Rows)
        { amt = SdlDB.SQLGetDecimal(pRow[3]);
          var item = new ListViewItem(SdlDB.SQLGetString(pRow[1]).Trim(), x);
          item.SubItems.Add(SdlDB.SQLGetString(pRow[2]).Trim());
          item.SubItems.Add(amt.ToString("0.00").Trim());
          item.ForeColor = System.Drawing.Color.Blue;
          DetailedListView.Items.Add(item);
          payments += amt;
          x += 1;
        }
        totalItem = new ListViewItem("Payments", x);
        totalItem.SubItems.Add("Total Payments Received");
        totalItem.SubItems.Add(payments.ToString("0.00").Trim());
        totalItem.ForeColor = System.Drawing.Color.White;
        totalItem.BackColor = System.Drawing.Color.Blue;
        DetailedListView.Items.Add(totalItem);
        x += 1;
      }
      catch (System.Exception E)
      { throw new Exception("Could not load transactions", E);
      }
      DetailedListView.EndUpdate();
      Cursor.Current = SaveCursor;
    }

    private void UsersOpenButton_Click(System.Object sender, System.EventArgs e)
    { if (UsersListView.SelectedItems.Count <= 0)
      { UsersOpenButton.Enabled = false;
        return;
      }
      // Detailed rows open a cash-up dialog. In summary mode only user rows, whose text starts
      // with "+" or "-", react: a click toggles that user's group between collapsed ("+") and
      // expanded ("-"). The selection handler does not enable Open in summary mode, but a
      // double-click on the list still reaches this handler.
      if (!mSummarizeCashups)
      { string msg = "Cash-Up User : " + UsersListView.SelectedItems[0].Text;
        KeyValuePair<int, int> tg = (KeyValuePair<int, int>)UsersListView.SelectedItems[0].Tag;
        var cashUpNumber = tg.Key;
        // The cash-up number comes from the Key of the Tag pair; the SuhCashUp dialog is created
        // for the active user and the terminal this form was given, and is shown modally.
        var cp = new SuhCashUp(SdlCache.ActiveUser.UserID, mPosTerm);
        cp.OpenFromCashUpManagement(cashUpNumber, msg);
        cp.ShowDialog(this);
        // The border style is set again after the modal dialog closes, keeping the form fixed.
        FormBorderStyle = FormBorderStyle.FixedDialog;
      }
      else if (UsersListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") || UsersListView.SelectedItems[0].SubItems[0].Text.StartsWith("-"))
      { var clickedListItem = (ListViewItem)UsersListView.SelectedItems[0].Clone();
        // mItems is refreshed from what is on screen so the rebuild starts from the current
        // expanded state, not from the list the loader first produced.
        mItems = new System.Windows.Forms.ListViewItem[UsersListView.Items.Count];
        UsersListView.Items.CopyTo(mItems, 0); //n Save the items incase of printing
        // The clicked row was cloned just before because printCashupManagmentData renames the
        // original row object in place; the clone keeps the text as it was before the toggle.
        printCashupManagmentData(clickedListItem, out var output);
        //n Locate item in output to select
        ListViewItem itemToSelect = null;
        // The clicked row is found again by its Tag reference, which the clone shares with the
        // original, and by its text with the sign flipped either way; for example a clicked "+Ann"
        // matches the rebuilt "-Ann".
        for (var i = 0; i < output.Count; i++)
        { if (output[i].Tag == clickedListItem.Tag)
            if (output[i].SubItems[0].Text == clickedListItem.SubItems[0].Text.Replace("+", "-") || output[i].SubItems[0].Text == clickedListItem.SubItems[0].Text.Replace("-", "+"))
            { itemToSelect = output[i];
              break;
            }
        }
        // The list is replaced first, and only then is the toggled row scrolled into view,
        // selected and focused.
        usersListView(output.ToArray());
        if (itemToSelect != null)
        { itemToSelect.EnsureVisible(); //n Make sure that row is visible
          itemToSelect.Selected = true;
          itemToSelect.Focused = true;
        }
      }
    }

    /// <summary>
    /// Rebuilds the user list from mItems for a toggle of pItem's group, grouping rows by
    /// TagStruct.Description. A "+" row of that group becomes "-" and is followed by its sub-rows
    /// from mExpandedList; a row of that group with other text has "-" turned into "+"; other rows
    /// are kept, except this group's sub-rows, which are dropped. For example [+Ann, +Bob] with Ann
    /// clicked becomes [-Ann, Ann's sub-rows, +Bob], and clicking again gives [+Ann, +Bob].
    /// </summary>
    private void printCashupManagmentData(ListViewItem pItem, out List<ListViewItem> pItems)
    { ListViewItem lstItem = null;
      pItems = new List<ListViewItem>();
      // Every tagged row is cast to TagStruct, so this handles only the rows
      // loadSummarizedUserCashUp and this method produce; rows without a Tag pass through
      // unchanged.
      var tgItem = (TagStruct)pItem.Tag;
      foreach (ListViewItem itm in mItems)
      { if (itm.Tag != null)
        { var tagItem = (TagStruct)itm.Tag;
          // A row belongs to the clicked group when its Description equals the clicked row's; a
          // row of another group is kept unless its Description begins with the group's
          // Description plus " - ", which marks it as a sub-row of the clicked group.
          if (tagItem.Description == tgItem.Description)
          { if (itm.SubItems[0].Text.StartsWith("+"))
            { lstItem = itm;
              // The row object from mItems is renamed in place, so the same object, now showing
              // "-", goes back into the list.
              lstItem.SubItems[0].Text = lstItem.SubItems[0].Text.Replace("+", "-");
              pItems.Add(lstItem);
              // Sub-rows are added only when the group's Description equals the row's name without
              // its sign, which holds for the user rows built with the "+" prefix.
              string str = itm.SubItems[0].Text.Replace("+", "").Replace("-", ""); //n Specifies Users First and Last name
              // A sub-row is added for each mExpandedList entry whose tag CashupID is among the
              // clicked row's CashupIDs, in mExpandedList order; entries with subRow false are
              // passed over.
              if (mExpandedList != null && mExpandedList.Count > 0 && tgItem.Description == str)
              { for (var i = 0; i < mExpandedList.Count; i++)
                { foreach (var cashupNumber in tgItem.CashupIDs)
                  { if (cashupNumber == mExpandedList[i].tag.CashupID)
                    { if (mExpandedList[i].subRow)
                      { var lstItem2 = new ListViewItem("  " + mExpandedList[i].displayName);
                        // Sub-rows are indented by two spaces and tagged with Description "<user>
                        // - <cash-up>", the prefix the collapse test removes; their subitems
                        // follow the same column order as the user rows, with amounts formatted to
                        // two decimals.
                        lstItem2.Tag = new TagStruct {Description = tgItem.Description + " - " + mExpandedList[i].cashupID};
                        lstItem2.SubItems.Add(mExpandedList[i].cashupID); //n Summarize Cashup ID
                        lstItem2.SubItems.Add(mExpandedList[i].time); //n Time
                        lstItem2.SubItems.Add(mExpandedList[i].salesIncl.ToString("0.00")); //n Sales
                        lstItem2.SubItems.Add(mExpandedList[i].expenses.ToString("0.00")); //n Expenses
                        lstItem2.SubItems.Add(mExpandedList[i].returns.ToString("0.00")); //n Returns
                        lstItem2.SubItems.Add(mExpandedList[i].revenue.ToString("0.00")); //n Revenue
                        lstItem2.SubItems.Add(mExpandedList[i].postedSales.ToString("0.00")); //n Posting Rooms
                        lstItem2.SubItems.Add(mExpandedList[i].postedExpense.ToString("0.00")); //n Posting Expenses
                        lstItem2.SubItems.Add(mExpandedList[i].cash.ToString("0.00")); //n Cash
                        lstItem2.SubItems.Add(mExpandedList[i].payoutPayments.ToString("0.00")); //n Payout Payments
                        lstItem2.SubItems.Add(mExpandedList[i].cashOnHand.ToString("0.00")); //n Cash On Hand
                        lstItem2.SubItems.Add(mExpandedList[i].creditCard.ToString("0.00")); //n Credit Card
                        lstItem2.SubItems.Add(mExpandedList[i].transfers.ToString("0.00")); //n Transfers
                        lstItem2.SubItems.Add(mExpandedList[i].otherPayments.ToString("0.00")); //n Total Other Payments
                        lstItem2.SubItems.Add(mExpandedList[i].totalPayments.ToString("0.00")); //n Total Payments
                        lstItem2.SubItems.Add(mExpandedList[i].postedPayments.ToString("0.00")); //n Posted Payments
                        lstItem2.SubItems.Add(mExpandedList[i].gratuities.ToString("0.00")); //n Gratuities
                        lstItem2.SubItems.Add(mExpandedList[i].gratuitiesPosted.ToString("0.00")); //n Posted Gratuities
                        lstItem2.SubItems.Add(mExpandedList[i].Balance.ToString("0.00")); //n Balance
                        lstItem2.SubItems.Add(mExpandedList[i].employeeComissions.ToString("0.00")); //n Commissions
                        lstItem2.SubItems.Add(mExpandedList[i].floatReceived.ToString("0.00")); //n Float Received
                        lstItem2.SubItems.Add(mExpandedList[i].shortOver.ToString("0.00")); //n Short/Over
                        pItems.Add(lstItem2);
                      }
                    }
                  }
                }
              }
            }
            else
            { lstItem = (ListViewItem)itm;
              // This branch also handles the "-" row of an expanded group, turning it back into
              // "+"; its sub-rows are dropped by the prefix test as the loop reaches them.
              if (!string.IsNullOrEmpty(lstItem.SubItems[0].Text))
                lstItem.SubItems[0].Text = lstItem.SubItems[0].Text.Replace("-", "+");
              pItems.Add(lstItem);
            }
          }
          else if (!tagItem.Description.StartsWith(tgItem.Description + " - "))
          { pItems.Add(itm);
          }
        }
        else
        { pItems.Add(itm);
        }
      }
    }

    /// <summary>
    /// The filters of the home panel, as the server's cash-up management reads them.
    /// </summary>
    private CashupManagement.CashUpManagementData getCashUpManagementData()
    { var user = UsersComboBox.SelectedItem is SdlCache.ComboStruct ? (SdlCache.ComboStruct)UsersComboBox.SelectedItem : new SdlCache.ComboStruct {mID = -1, mDesc = "< ALL >"};
      // ToDate is pushed to the last second of the To day so the whole day is covered: a To date
      // at midnight becomes 23:59:59 of that day. With no ComboStruct selected, the user falls
      // back to the "< ALL >" sentinel with ID -1.
      return new CashupManagement.CashUpManagementData
      { UserDesc = UsersComboBox.Text, UserID = user.mID,
        FromDate = FromDateTimePicker.Value.Date, ToDate = ToDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1),
        ShowAllChecked = ShowAllCheckBox.Checked, AccomChecked = AccomCheckBox.Checked, ConfChecked = ConfCheckBox.Checked, POSChecked = POSCheckBox.Checked,
        ShowAllEnabled = ShowAllCheckBox.Enabled && ShowAllCheckBox.Visible, AccomEnabled = AccomCheckBox.Enabled && AccomCheckBox.Visible,
        ConfEnabled = ConfCheckBox.Enabled && ConfCheckBox.Visible, POSEnabled = POSCheckBox.Enabled && POSCheckBox.Visible };
    }

    /// <summary>
    /// Lists the days in the date range with cash-ups (for the chosen user and applications),
    /// with their number of cash-ups; each row's Tag is its date.
    /// </summary>
    private void loadCashUps()
    { if (mIgnore || !SdlDB.Active)
        return;
      // The server applies every filter; fillCashUpList then replaces the day list and the per-day
      // user lists together.
      fillCashUpList(SdlDB.DBServer.LoadCashUpManagement(getCashUpManagementData()));
    }

    /// <summary>
    /// One row for the whole date range, for the summarized view.
    /// </summary>
    private void loadSummarizedCashUps()
    { if (mIgnore || !SdlDB.Active)
        return;
      // Uses the same filters and the same fillCashUpList as loadCashUps, so the day list and
      // mCashUpEmployees are refilled from the server's summarized reply.
      fillCashUpList(SdlDB.DBServer.LoadSummarizedCashUps(getCashUpManagementData()));
    }

    /// <summary>
    /// mCashUpEmployees is cleared along with the list so both describe the same rows;
    /// loadPerUserCashUp and loadSummarizedUserCashUp later read the user IDs from it.
    /// </summary>
    private void fillCashUpList(List<CashupManagement.CashupManagementUsers> pDays)
    { mCashUpEmployees.Clear();
      CashUpListView.BeginUpdate();
      CashUpListView.Items.Clear();
      // A null reply is treated as no days.
      foreach (var day in pDays ?? new List<CashupManagement.CashupManagementUsers>())
      { var date = System.DateTime.ParseExact(day.Date, "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
        var item = new ListViewItem(day.Date);
        item.SubItems.Add(day.EmployeeCount);
        item.Tag = date;
        mCashUpEmployees[date] = day.Employees ?? new List<int>();
        CashUpListView.Items.Add(item);
      }
      CashUpListView.EndUpdate();
      // After Clear nothing is selected, so this leaves Open and Summary disabled until the user
      // picks a day.
      GenerateButton.Enabled = SummarizeCashupButton.Enabled = CashUpListView.SelectedItems.Count == 1;
    }

    /// <summary>
    /// Turns a server text amount into a decimal, giving 0 when the text is null, empty or not a
    /// number in the current culture; for example "12.50" gives 12.50 where "." is the decimal
    /// separator, and "" gives 0.
    /// </summary>
    private static decimal toAmount(string pText)
    { decimal amount;
      return decimal.TryParse(pText, out amount) ? amount : 0M;
    }

    /// <summary>
    /// The cash-ups of the chosen day, one row per cash-up; the Tag is (cash-up number, user).
    /// </summary>
    private void loadPerUserCashUp()
    { var day = (System.DateTime)CashUpListView.SelectedItems[0].Tag;
      var data = getCashUpManagementData();
      var items = new List<ListViewItem>();
      // The day comes from the selected row's Tag, already checked by GenerateButton_Click. The
      // server receives the chosen user, that day and the user IDs fillCashUpList recorded for it,
      // or an empty list when the day has no entry.
      foreach (var row in SdlDB.DBServer.LoadPerUserCashUp(data.UserID, data.UserDesc, day, mCashUpEmployees.ContainsKey(day) ? mCashUpEmployees[day] : new List<int>()))
      { var item = new ListViewItem(row.User);
        // Subitems go in a fixed order: 1 is the cash-up number, 2 the time, 3 to 20 the amounts
        // in UsersListView's column order, 21 the float received and 22 the short/over.
        // UsersListView has 21 columns, so the last two subitems are not displayed but stay
        // readable by the reports, whose switch statements use these indices. Null values become
        // empty text.
        foreach (var text in new[] { row.CashupNumberID.ToString(), row.CashupDate, row.Sales, row.Expenses, row.Returns, row.Revenue, row.Posting, row.PostedExpenses,
          row.Cash, row.Payout, row.CashOnHand, row.CreditCard, row.Transfer, row.OtherTotalPayment, row.TotalPayments, row.PostedPayments, row.Grautities,
          row.GratuitiesPosted, row.Balance, row.EmployeeCommissions, row.floatReceived, row.Over })
          item.SubItems.Add(text ?? "");
        // The Tag pair holds the cash-up number as Key and the user ID as Value, which
        // UsersOpenButton_Click, Consolidated_Click and the POS report read back.
        item.Tag = new KeyValuePair<int, int>(row.CashupNumberID, row.UserID);
        items.Add(item);
      }
      // mItems keeps the loaded rows so later rebuilds start from the same objects shown on
      // screen.
      mItems = items.ToArray();
      usersListView(mItems);
    }

    /// <summary>
    /// Per user, one "+" row summing the user's cash-ups over the date range; its cash-ups are
    /// kept in mExpandedList and shown beneath it when it is expanded.
    /// </summary>
    private void loadSummarizedUserCashUp()
    { var data = getCashUpManagementData();
      // The user IDs of every listed day are merged without duplicates, so the server sees every
      // user with a cash-up on any day shown.
      var users = mCashUpEmployees.Values.SelectMany(u => u).Distinct().ToList();
      var items = new List<ListViewItem>();
      // mExpandedList and mShowUserIDs are replaced on every load, so sub-rows and user IDs from
      // an earlier load are not carried into this one.
      mExpandedList = new List<DisplaySummarizedCashupModel>();
      mShowUserIDs = new List<int>();
      // Each server row's CashupNumberIDs is split on commas and spaces with empty parts dropped,
      // so "12, 15" gives [12, 15]; a token that is not an integer makes int.Parse throw.
      foreach (var row in SdlDB.DBServer.LoadSummarizedUserCashUps(data.UserID, data.UserDesc, data.FromDate, data.ToDate, users))
      { var ids = (row.CashupNumberIDs ?? "").Split(new[] {',', ' '}, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        // Rows flagged SubRow are not shown; they are kept in mExpandedList with their amounts
        // parsed by toAmount, and printCashupManagmentData shows them under their user when that
        // user is expanded.
        if (row.SubRow)
        { mExpandedList.Add(new DisplaySummarizedCashupModel
          { displayName = row.User, cashupNumbers = ids, cashupID = row.CashupNumberID.ToString(), time = row.CashupDate, subRow = true,
            salesIncl = toAmount(row.Sales), expenses = toAmount(row.Expenses), returns = toAmount(row.Returns), revenue = toAmount(row.Revenue),
            postedSales = toAmount(row.Posting), postedExpense = toAmount(row.PostedExpenses), cash = toAmount(row.Cash), payoutPayments = toAmount(row.Payout),
            cashOnHand = toAmount(row.CashOnHand), creditCard = toAmount(row.CreditCard), transfers = toAmount(row.Transfer), otherPayments = toAmount(row.OtherTotalPayment),
            totalPayments = toAmount(row.TotalPayments), postedPayments = toAmount(row.PostedPayments), gratuities = toAmount(row.Grautities),
            gratuitiesPosted = toAmount(row.GratuitiesPosted), Balance = toAmount(row.Balance), employeeComissions = toAmount(row.EmployeeCommissions),
            floatReceived = toAmount(row.floatReceived), shortOver = toAmount(row.Over),
            tag = new TagStruct {CashupID = row.CashupNumberID, UserID = row.UserID, Description = row.User} });
          continue;
        }
        // The "+" prefix marking an expandable row is added only when "< ALL >" is chosen; with a
        // single user the row carries no sign, and in summary mode UsersOpenButton_Click ignores
        // clicks on it.
        var item = new ListViewItem((data.UserDesc == "< ALL >" ? "+" : "") + row.User);
        // Subitem 1 here holds the whole comma-separated cash-up list instead of a single number,
        // which is why Consolidated_Click and the POS report split it in summary mode; the other
        // subitems keep the positions used by loadPerUserCashUp.
        foreach (var text in new[] { row.CashupNumberIDs, row.CashupDate, row.Sales, row.Expenses, row.Returns, row.Revenue, row.Posting, row.PostedExpenses,
          row.Cash, row.Payout, row.CashOnHand, row.CreditCard, row.Transfer, row.OtherTotalPayment, row.TotalPayments, row.PostedPayments, row.Grautities,
          row.GratuitiesPosted, row.Balance, row.EmployeeCommissions, row.floatReceived, row.Over })
          item.SubItems.Add(text ?? "");
        // The Tag's CashupID is the first listed cash-up, or the row's own number when the list is
        // empty; Description is the plain user name that printCashupManagmentData groups by.
        item.Tag = new TagStruct {CashupID = ids.Count > 0 ? ids[0] : row.CashupNumberID, CashupIDs = ids, UserID = row.UserID, Description = row.User};
        // mShowUserIDs records each shown user's ID so Consolidated_Click can map a row's name
        // back to a user.
        mShowUserIDs.Add(row.UserID);
        items.Add(item);
      }
      mItems = items.ToArray();
      usersListView(mItems);
    }

    /// <summary>
    /// Clear must come before AddRange: the rows being added are often the same ListViewItem
    /// objects already in the list, and a ListViewItem can belong to only one list at a time.
    /// </summary>
    private void usersListView(ListViewItem[] pItems)
    { UsersListView.BeginUpdate();
      UsersListView.Items.Clear();
      UsersListView.Items.AddRange(pItems);
      UsersListView.EndUpdate();
    }

    /// <summary>
    /// Only detailed mode ties the Open button to the selection; in summary mode the button state
    /// is left as it was.
    /// </summary>
    private void UsersListView_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    { if (!mSummarizeCashups)
        UsersOpenButton.Enabled = UsersListView.SelectedItems.Count == 1;
    }

    /// <summary>
    /// Returns from the detailed panel to the user list, restoring the title for the selected day
    /// and a fixed 880 by 280 size.
    /// </summary>
    private void DetailedBackButton_Click(System.Object sender, System.EventArgs e)
    { Text = "Cash-Ups" + (CashUpListView.SelectedItems.Count > 0 && CashUpListView.SelectedItems[0].Tag != null ? " For " + ((System.DateTime)CashUpListView.SelectedItems[0].Tag).ToString("dd/MM/yyyy") : "");
      DetailedPanel.Visible = false;
      UsersPanel.Visible = true;
      MaximumSize = new System.Drawing.Size(880, 280);
      MinimumSize = new System.Drawing.Size(880, 280);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      CenterToParent();
    }

    /// <summary>
    /// Ticking Show All switches off the three application filters and unticking it turns them back
    /// on; the day list is reloaded either way.
    /// </summary>
    private void ShowAllCheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
    { AccomCheckBox.Enabled = POSCheckBox.Enabled = ConfCheckBox.Enabled = !ShowAllCheckBox.Checked;
      loadCashUps();
    }

    //n Generates Excel Spreadsheet with Data
    private void generateReport_Click(System.Object sender, System.EventArgs e)
    { var W = new FennolioWaitDiag("Generating report...", Text.Trim());
      // Exports UsersListView as shown, one spreadsheet row per list row, with column titles above
      // and a SUM row below. Any exception is written to the log instead of being shown, and the
      // finally block kills the FennolioWaitDiag and restores the cursor whatever happens.
      var save = Cursor;
      Cursor = Cursors.WaitCursor;
      try
      {
        var xlCashUp = new ClosedXML(Text.Trim());
        int i = 1;
        int c = 1;
        int firstMoneyCol = 1;
        bool incl = false;
        // The row returned by setHeader receives the column titles.
        i = xlCashUp.setHeader(Text.Trim());
        // Columns 22 and 23 hold Float Received and Short/Over. They are hidden in this per-row
        // export.
        xlCashUp.setColHidden(22);
        xlCashUp.setColHidden(23); //n Hide Float and Short/Over Columns
        xlCashUp.setCellValue(i, c++, "User");
        xlCashUp.setCellValue(i, c++, "Nr:");
        // Column 3 gets the HH:mm:ss format before its title is written; firstMoneyCol then
        // records column 4 as the first amount column.
        xlCashUp.setColFormat(c, "HH:mm:ss");
        xlCashUp.setCellValue(i, c++, "Time:");
        firstMoneyCol = c;
        xlCashUp.setCellValue(i, c++, "Sales");
        xlCashUp.setCellValue(i, c++, "Expenses");
        xlCashUp.setCellValue(i, c++, "Returns");
        xlCashUp.setCellValue(i, c++, "Revenue");
        xlCashUp.setCellValue(i, c++, "Posting");
        xlCashUp.setCellValue(i, c++, "Posted Expenses");
        xlCashUp.setCellValue(i, c++, "Cash");
        xlCashUp.setCellValue(i, c++, "Payout");
        xlCashUp.setCellValue(i, c++, "Cash On Hand");
        xlCashUp.setCellValue(i, c++, "Credit Card");
        xlCashUp.setCellValue(i, c++, "Transfer");
        xlCashUp.setCellValue(i, c++, "Other Total Payments");
        xlCashUp.setCellValue(i, c++, "Total Payments");
        xlCashUp.setCellValue(i, c++, "Posted Payments");
        xlCashUp.setCellValue(i, c++, "Gratuities");
        xlCashUp.setCellValue(i, c++, "Posted Gratuities");
        xlCashUp.setCellValue(i, c++, "Balance");
        xlCashUp.setCellValue(i, c++, "Employee Commissions");
        xlCashUp.setCellValue(i, c++, "Float Received");

        // Checks whether any row has a subitem 21, that is at least 22 subitems; if so the
        // Short:/Over: title is written once in column 23, after Float Received, and i advances.
        // Once incl is set, later rows are not checked.
        foreach (ListViewItem li in UsersListView.Items)
        { int i2 = 0;
          if (!incl) //n Check here, if there are any lookups, and add only one row.
          { foreach (ListViewItem.ListViewSubItem sb in li.SubItems)
            { if (i2 == 21)
              { incl = true;
                xlCashUp.setCellValue(i++, c, "Short:/Over:"); //n Add Only 1 to move to next row for data insert 
              }
              i2++;
            }
          }
        }

        xlCashUp.setRowFontBold(i);

        // Every used column gets width 15 and left alignment, and columns from firstMoneyCol on
        // are switched to the currency format and right alignment.
        for (c = 1; c <= xlCashUp.LastCol; c++)
        { xlCashUp.setColWidth(c, 15);
          xlCashUp.setColAlignment(c, HorizontalAlignment.Left);
          if (c >= firstMoneyCol)
          { xlCashUp.setColFormat(c, xlCashUp.getCurrencyFormat());
            xlCashUp.setColAlignment(c, HorizontalAlignment.Right);
          }

        }

        // Data starts one row below the current row, and firstInsertRow remembers that row for the
        // SUM formulas.
        int firstInsertRow = i += 1;
        foreach (ListViewItem li in UsersListView.Items)
        { c = 1;
          foreach (ListViewItem.ListViewSubItem sb in li.SubItems)
          { string s = sb.Text.Replace("+", "");
            // Subitem k goes to column k+1 with any "+" removed, so the summary rows' expand
            // marker does not reach the sheet; subitems 21 and 22 land in the hidden columns 22
            // and 23.
            xlCashUp.setCellValue(i, c, s.Trim());
            c += 1;
          }
          i += 1;
        }

        // After the loop i is the row below the last data row; each amount column gets a SUM from
        // firstInsertRow to i-1, built from the cell names getCellName returns. For example with
        // data in rows 5 to 7, row 8 sums rows 5 to 7.
        for (int j = firstMoneyCol; j <= xlCashUp.LastCol; j++)
          xlCashUp.setCellFormula1(i, j, "=Sum(" + xlCashUp.getCellName(firstInsertRow, j) + ":" + xlCashUp.getCellName(i - 1, j) + ")");

        // Columns 7, 10 and 20 are sized like the others when ActiveUserMayExecute(1000) allows it
        // and hidden otherwise.
        if (SdlCache.ActiveUserMayExecute(1000))
        { xlCashUp.setColWidth(7, 15);
          xlCashUp.setColWidth(10, 15);
          xlCashUp.setColWidth(20, 15);
        }
        else
        { xlCashUp.setColHidden(7);
          xlCashUp.setColHidden(10);
          xlCashUp.setColHidden(20);
        }

        xlCashUp.setRowFontBold(i);

        // showExcel is reached only when every step above succeeded; an exception skips it and
        // goes to the log.
        xlCashUp.showExcel();
      }
      catch (Exception ee)
        { SdlDB.WriteLog(ee, SdlDB.LogType.ALL); }
      finally
        { W.kill();
          Cursor = save;
        }
    }

    /// <summary>
    /// Returns the cash-up's DateCashedUp, or the current time when the database is not active or
    /// no row matches. Consolidated numbers are looked up in SxConsCashup; others take the first
    /// distinct DateCashedUp among the cash-up's transactions. Query errors are rethrown wrapped.
    /// </summary>
    System.DateTime getCashUpDate(int pCashUpID, bool consolidated)
    { var ret = System.DateTime.Now;
      string query = "";
      if (!SdlDB.Active)
        return ret;
      try
      { if (consolidated)
          query = "SELECT DateCashedUp FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();
        else
          query = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID.ToString();
        var pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
        if (pDT.Rows.Count > 0)
          ret = SdlDB.SQLGetDateTime(pDT.Rows[0].ItemArray[0]);
      }
      catch (Exception e)
      { throw new Exception("Could not get date", e);
      }
      return ret;
    }

    /// <summary>
    /// True only when the database is active, the number is positive and SxConsCashup has at least
    /// one row with that CashUpNumber.
    /// </summary>
    private bool isConsolidatedCashup(int pCashUpID)
    { if (!SdlDB.Active)
        return false;
      if (pCashUpID <= 0)
        return false;
      return SdlDB.DBServer.CountRows("SxConsCashup", "WHERE CashUpNumber=" + pCashUpID.ToString()) > 0;
    }

    /// <summary>
    /// Produces the summary either as a POS printout or as an Excel sheet;
    /// ActiveUserMayExecute(301, this) must pass first, otherwise the click does nothing.
    /// </summary>
    private void Consolidated_Click(object sender, EventArgs e)
    { if (!SdlCache.ActiveUserMayExecute(301, this))
        return;

      // The answer defaults to No, so the Excel summary is produced unless the app is AUTH_POS, a
      // terminal was given and the user chooses to print.
      DialogResult dialogResult = DialogResult.None;
      dialogResult = DialogResult.No;
      if ((int)SdlDB.CurrentApp == (int)SdlDB.SdlApps.AUTH_POS)
        if (mPosTerm != null)
          dialogResult = MessageBox.Show(@"Would you like to print the report at the terminal printer?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

      // Summary mode reloads the per-user rows first, so expanded groups collapse and the report
      // reads one row per user.
      if (mSummarizeCashups)
      { loadSummarizedUserCashUp();
      }

      if (dialogResult == DialogResult.Yes)
      { List<string> listForPOSToPrint = new List<string>();
        // The printout lines come from SummaryReportForPOSFromCashupManagement and are sent to the
        // terminal only when there is at least one.
        listForPOSToPrint.AddRange(SummaryReportForPOSFromCashupManagement());
        if (listForPOSToPrint.Count > 0)
        { SdlDB.DBServer.PrintPosCashUp(mPosTerm, listForPOSToPrint);
        }
      }
      else
      { var W = new FennolioWaitDiag("Generating Summary Report...", Text.Trim());
        // The Excel summary is laid out vertically: for each list row, labels go down column 1 and
        // the row's values down column 2, then the cash control and payment tables follow, and
        // totals over all rows come last. Errors are logged and the cursor is restored in finally.
        var save = Cursor;
        Cursor = Cursors.WaitCursor;
        try
        { ClosedXML XL1 = new ClosedXML(Text.Trim());
          int R = 1;
          int C = 1;
          int C2 = 2;
          bool incl = false;
          int firstCashupNumber = -1;
          int userID = -1;
          int gratCol = 0;

          //n Create Headings
          R = XL1.setHeader(Text.Trim());
          // Column 1 holds labels, left-aligned at width 15; column 2 holds values, right-aligned
          // at width 20.
          XL1.setColWidth(C, 15);
          XL1.setColAlignment(C, HorizontalAlignment.Left);
          XL1.setColAlignment(C2, HorizontalAlignment.Right);
          XL1.setColWidth(C2, 20);
          // gratCol marks the first label row of the block being written; the value pass resets R
          // to it.
          gratCol = R;

          int cashupNumber = 0;
          decimal totalSales = 0.00M;
          decimal totalPosted = 0.00M;
          decimal totalExpenses = 0.00M;
          decimal totalReturns = 0.00M;
          decimal totalRevenue = 0.00M;
          decimal totalPostedExpense = 0.00M;
          decimal totalCash = 0.00M;
          decimal totalCreditCard = 0.00M;
          decimal totalOtherPayments = 0.00M;
          decimal totalPayments = 0.00M;
          decimal totalPostedPayments = 0.00M;
          decimal totalGratuity = 0.00M;
          decimal totalPostedGratuity = 0.00M;
          decimal totalPayout = 0.00M;
          decimal totalBankTransfer = 0.00M;
          decimal totalCommission = 0.00M;

          foreach (ListViewItem li in UsersListView.Items)
          { List<int> tmpCashUps = new List<int>();
            DateTime dt = getCashUpDate(firstCashupNumber, false);
            // The report heading is written once, before the first block. In detailed mode the
            // first row's Tag supplies the cash-up, user and date, and the heading shows that
            // cash-up's date; in summary mode it shows the picker range.
            if (!incl)
            { incl = true;
              if (!mSummarizeCashups)
              { KeyValuePair<int, int> tg = (KeyValuePair<int, int>)li.Tag;
                firstCashupNumber = tg.Key;
                mCashupID = firstCashupNumber.ToString();
                mUserID = tg.Value;
                mCashupDate = getCashUpDate(firstCashupNumber, false);
              }

              XL1.setRowFontBold(R);
              XL1.setCellValue(R++, C, "Cash-Ups Report");
              XL1.setRowFontBold(R);
              if (!mSummarizeCashups) XL1.setCellValue(R++, C, "Date: " + mCashupDate.Date.ToString("dd MMM yyyy"));
              else XL1.setCellValue(R++, C, "Date: " + FromDateTimePicker.Value.ToString("dd MMM yyyy") + " - " + ToDateTimePicker.Value.ToString("dd MMM yyyy"));
              // Two blank rows separate the heading from the first block, and gratCol moves to
              // where that block's labels start.
              R++;
              R++;
              gratCol = R;
            }

            // These 21 labels match subitems 0 to 20, with the Time row formatted as HH:mm:ss;
            // subitems 21 and 22 produce the cash control section instead of a labelled value.
            XL1.setRowFontBold(R);
            XL1.setCellValue(R++, C, "ID:");
            XL1.setCellValue(R++, C, "Nr:");
            XL1.setRowFormat(R, "HH:mm:ss");
            XL1.setCellValue(R++, C, "Time:");
            XL1.setCellValue(R++, C, "Sales");
            XL1.setCellValue(R++, C, "Expenses");
            XL1.setCellValue(R++, C, "Returns");
            XL1.setCellValue(R++, C, "Revenue");
            XL1.setCellValue(R++, C, "Total Posted Sales");
            XL1.setCellValue(R++, C, "Posted Expenses");
            XL1.setCellValue(R++, C, "Cash");
            XL1.setCellValue(R++, C, "Payout");
            XL1.setCellValue(R++, C, "Cash On Hand");
            XL1.setCellValue(R++, C, "Credit Card");
            XL1.setCellValue(R++, C, "Transfer");
            XL1.setCellValue(R++, C, "Total Other Payments");
            XL1.setCellValue(R++, C, "Total Payments");
            XL1.setCellValue(R++, C, "Posted Payments");
            XL1.setCellValue(R++, C, "Gratuities");
            XL1.setCellValue(R++, C, "Posted Gratuities");
            XL1.setCellValue(R++, C, "Balance");
            XL1.setCellValue(R++, C, "Employee Commissions");
            R = gratCol;  //n Reset Row for labels to insert data.

            // The value pass walks the subitems with c as the subitem index and R as the current
            // label row. Writing a value advances R; a zero amount instead deletes the label row,
            // so the next label moves up into row R and stays beside the next value. For example
            // if Expenses is 0.00 its label row is deleted and the Returns value goes into the row
            // Returns has moved up to.
            int c = 0;
            var cellData = "";
            //n Populate Data
            foreach (ListViewItem.ListViewSubItem sb in li.SubItems)
            { if (c > 2)
              { XL1.setCellFormat(R, C2, XL1.getCurrencyFormat());
              }

              // Every value cell after the time has just been given the currency format; the
              // switch below only adds amounts to the report-wide totals.
              switch (c)
              { case 0: //n User
                  cellData = sb.Text;
                  // The "+" marker is stripped, and the bare name is compared with the full name
                  // of each user in mShowUserIDs to find userID; the float and short/over branches
                  // below run only when userID is positive.
                  if (cellData.StartsWith("+")) //n Remove Marker to start drilling down
                    cellData = sb.Text.Remove(0, 1);
                  foreach (int i in mShowUserIDs)
                  { if (cellData == SdlCache.GetUserFirstLastName(i))
                      userID = i;
                  }
                  // In summary mode the on-screen row loses its "+" as well, since sb is the
                  // list's own subitem.
                  if (mSummarizeCashups) sb.Text = cellData;
                  break;
                case 1: //n Cashup Number
                  // In summary mode this subitem is the comma-separated cash-up list from
                  // loadSummarizedUserCashUp; int.Parse accepts the spaces left after splitting on
                  // commas, so "12, 15" gives [12, 15]. In detailed mode it is the single cash-up
                  // number.
                  if (mSummarizeCashups)
                    tmpCashUps = sb.Text.Split(',').ToList().Select(int.Parse).ToList(); //Convert a comma seperated string into a int list
                  else
                    cashupNumber = Convert.ToInt32(sb.Text);
                  break;
                case 3:
                  // The totals use Convert.ToDecimal on the displayed text, so an empty or
                  // non-numeric cell throws, and the catch below logs it and the sheet is not
                  // shown.
                  totalSales = totalSales + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 4:
                  totalExpenses = totalExpenses + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 5:
                  totalReturns = totalReturns + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 6:
                  totalRevenue = totalRevenue + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 7:
                  totalPosted = totalPosted + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 8:
                  totalPostedExpense = totalPostedExpense + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 9:
                  totalCash = totalCash + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 10:
                  totalPayout = totalPayout + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 12:
                  totalCreditCard = totalCreditCard + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 13:
                  totalBankTransfer = totalBankTransfer + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 14:
                  totalOtherPayments = totalOtherPayments + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 15:
                  totalPayments = totalPayments + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 16:
                  totalPostedPayments = totalPostedPayments + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 17:
                  totalGratuity = totalGratuity + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 18:
                  totalPostedGratuity = totalPostedGratuity + Convert.ToDecimal(sb.Text.Trim());
                  break;
                case 20:
                  totalCommission = totalCommission + Convert.ToDecimal(sb.Text.Trim());
                  break;
              }

              // A non-zero float received is kept in mFloatAmount for the summary branch of the
              // cash control block, which runs at subitem 22 of the same row.
              if (c == 21 && userID > 0) //n Float Row
              { if (Convert.ToDecimal(sb.Text.Trim()) != 0M)
                { mFloatAmount = Convert.ToDecimal(sb.Text.Trim());
                }
              }
              else //n Short/Over Row
              if (c == 22 && userID > 0)
              { decimal totalControlCash = 0.00M;
                // Builds the Cash Control section. getComputerUserValues fills its outputs in this
                // order: computerCash and computerPayout receive the user-declared cash and
                // payout, while computerCashAmount and computerCashOnHand receive the computer's
                // cash and payout.
                decimal totalUserCash = 0.00M;
                decimal computerCashAmount = 0.00M;
                decimal computerCash;
                decimal computerPayout;
                decimal computerCashOnHand;

                if (!mSummarizeCashups)
                { mFloatAmount = getClosedToAmount("Float Amount", cashupNumber);
                  if (mFloatAmount != 0)
                  { //n Check to see if any saved records, if none, nothing to print
                    mUserCashOnHand = SdlDB.DBServer.LoadUserCashPayments(Convert.ToInt32(cashupNumber), false);
                    if (mUserCashOnHand != null)
                    { R++;
                      XL1.setRowFontBold(R);
                      XL1.setCellValue(R, 1, "Cash Control");
                      R++;

                      if (mFloatAmount != 0)
                      { XL1.setCellValue(R, 1, "Float Received");
                        XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                        XL1.setCellValue(R, 2, mFloatAmount.ToString());
                        R++;
                      }

                      // Declared cash plus payout gives the first cash-on-hand figure; the
                      // computer's cash plus payout gives the second.
                      getComputerUserValues(cashupNumber, false, out computerCash, out computerPayout, out computerCashAmount, out computerCashOnHand);

                      var totalComputerCashOnHand = default(decimal);
                      if (computerCash != 0 || computerPayout != 0)
                        totalComputerCashOnHand = computerCash + computerPayout;

                      if (!SdlCache.IsZero(computerCash))
                      { XL1.setCellValue(R, 1, "Cash");
                        XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                        XL1.setCellValue(R, 2, computerCash.ToString());
                        R++;
                      }

                      if (!SdlCache.IsZero(computerPayout))
                      { XL1.setCellValue(R, 1, "Payout");
                        XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                        XL1.setCellValue(R, 2, computerPayout.ToString());
                        R++;
                      }

                      if (totalComputerCashOnHand != 0)
                      { XL1.setCellValue(R, 1, "Cash On Hand");
                        XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                        XL1.setCellValue(R, 2, totalComputerCashOnHand.ToString());
                        R++;
                      }

                      var totalComputerCashOnHand2 = default(decimal);
                      if (computerCashAmount != 0 || computerCashOnHand != 0)
                        totalComputerCashOnHand2 = computerCashAmount + computerCashOnHand;
                      // Short/over compares magnitudes, |declared| minus |computer|. For example
                      // declared cash 500 with payout -50 gives 450, and computer cash -480 with
                      // no payout gives 480, so the result is -30, labelled Short: and written as
                      // 30.
                      decimal computerShortOver2 = System.Math.Abs(totalComputerCashOnHand) - System.Math.Abs(totalComputerCashOnHand2);

                      if (computerShortOver2 != 0)
                      { if (computerShortOver2 < 0)
                          XL1.setCellValue(R, 1, "Short:");
                        else if (computerShortOver2 > 0)
                          XL1.setCellValue(R, 1, "Over:");

                        XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                        XL1.setCellValue(R, 2, (-computerShortOver2).ToString());
                        R++;
                      }
                      R++;

                      //n Display Outstanding Float Payouts
                      XL1.setRowFontBold(R);
                      // The Float Declared table lists each declared payment except the "Total
                      // Cash on Hand" line beside the computer's amount for it: by payment type
                      // for positive IDs, by closed-to name for negative IDs. A line is shown when
                      // either amount is non-zero.
                      XL1.setCellValue(R, 1, "Float Declared");//n  Tender/Closed to
                      XL1.setCellValue(R, 2, "User Entered");//n  User Entered
                      XL1.setCellValue(R, 3, "Computer");
                      R++;
                      foreach (UserCashupPayments upm in mUserCashOnHand)
                      { if (upm.Name != "Total Cash on Hand")
                        { if (upm.PaymentTypeID > 0)
                          //n Specified Payment Type
                          { foreach (var item in SdlCache.Payments)
                            { if (upm.PaymentTypeID == item.PaymentTypeID)
                              { computerCashAmount = getPaymentAmount(item.PaymentTypeID, Convert.ToInt32(cashupNumber));
                                if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                                { XL1.setCellValue(R, 1, upm.Name);
                                  XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                                  XL1.setCellValue(R, 2, upm.Amount);
                                  XL1.setCellFormat(R, 3, XL1.getCurrencyFormat());
                                  XL1.setCellValue(R, 3, computerCashAmount);
                                  // totalUserCash sums the computer column, while totalControlCash
                                  // sums every declared amount, including lines that were not
                                  // shown; Difference is declared minus computer.
                                  totalUserCash = totalUserCash + computerCashAmount;
                                  R++;
                                }
                              }
                            }
                          }

                          if (upm.PaymentTypeID < 0)
                          { //n Closed to
                            computerCashAmount = getClosedToAmount(upm.Name, Convert.ToInt32(cashupNumber));
                            if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                            { XL1.setCellValue(R, 1, upm.Name);
                              XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                              XL1.setCellValue(R, 2, upm.Amount);
                              XL1.setCellFormat(R, 3, XL1.getCurrencyFormat());
                              XL1.setCellValue(R, 3, computerCashAmount);
                              totalUserCash = totalUserCash + computerCashAmount;
                              R++;
                            }
                          }
                          totalControlCash = totalControlCash + upm.Amount;
                        }
                      }
                      XL1.setRowFontBold(R);
                      XL1.setCellFormat(R, C + 1, XL1.getCurrencyFormat());
                      XL1.setCellFormat(R, C + 2, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, C, "Total");
                      XL1.setCellValue(R, C + 1, totalControlCash);
                      XL1.setCellValue(R, C + 2, totalUserCash);
                      R++;
                      XL1.setRowFontBold(R);
                      XL1.setCellFormat(R, C + 1, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, C, "Difference");
                      XL1.setCellValue(R, C + 1, (totalControlCash - totalUserCash));
                    }
                  }
                }
                else
                {
                  //n Check to see if any saved records, if none, nothing to print
                  mUserCashOnHand = SdlDB.DBServer.LoadCashupManagementPayments(tmpCashUps);
                  // Summary mode uses the float saved at subitem 21, shown as a negative figure,
                  // and sums the declared and computer cash and payout over every cash-up in the
                  // row's list before comparing them the same way as the detailed branch.
                  if (mUserCashOnHand != null)
                  { R++;
                    XL1.setRowFontBold(R);
                    XL1.setCellValue(R, 1, "Cash Control");
                    R++;

                    if (mFloatAmount != 0)
                    { XL1.setCellValue(R, 1, "Float Received");
                      XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, 2, -Math.Abs(mFloatAmount));
                      R++;
                    }

                    decimal sumCash = 0.00M;
                    decimal sumPayout = 0.00M;
                    decimal sumComputerCash = 0.00M;
                    decimal sumComputerPayout = 0.00M;
                    foreach (int item in tmpCashUps)
                    { getComputerUserValues(item, false, out computerCash, out computerPayout, out computerCashAmount, out computerCashOnHand);
                      sumCash += computerCash;
                      sumPayout += computerPayout;
                      sumComputerCash += computerCashAmount;
                      sumComputerPayout += computerCashOnHand;
                    }

                    var cashOnHand = default(decimal);
                    if (sumCash != 0 || sumPayout != 0)
                      cashOnHand = sumCash + sumPayout;

                    if (!SdlCache.IsZero(sumCash))
                    { XL1.setCellValue(R, 1, "Cash");
                      XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, 2, sumCash.ToString());
                      R++;
                    }

                    if (!SdlCache.IsZero(sumPayout))
                    { XL1.setCellValue(R, 1, "Payout");
                      XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, 2, sumPayout.ToString());
                      R++;
                    }

                    if (cashOnHand != 0)
                    { XL1.setCellValue(R, 1, "Cash On Hand");
                      XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, 2, cashOnHand.ToString());
                      R++;
                    }

                    var totalComputerCashOnHand2 = default(decimal);
                    if (sumComputerCash != 0 || sumComputerPayout != 0)
                      totalComputerCashOnHand2 = sumComputerCash + sumComputerPayout;
                    decimal temp = Math.Abs(cashOnHand) - Math.Abs(totalComputerCashOnHand2);
                    if (temp != 0)
                    { if (temp < 0)
                        XL1.setCellValue(R, 1, "Short:");
                      else if (temp > 0)
                        XL1.setCellValue(R, 1, "Over:");

                      XL1.setCellFormat(R, 2, XL1.getCurrencyFormat());
                      XL1.setCellValue(R, 2, (-temp).ToString());
                      R++;
                    }
                    R++;

                    //n Display Outstanding Float Payouts
                    XL1.setRowFontBold(R);
                    XL1.setCellValue(R, C, "Float Declared");//n  Tender/Closed to
                    XL1.setCellValue(R, C + 1, "User Entered");//n  User Entered
                    XL1.setCellValue(R, C + 2, "Computer");
                    R++;
                    foreach (UserCashupPayments upm in mUserCashOnHand)
                    { if (upm.Name != "Total Cash on Hand")
                      { if (upm.PaymentTypeID > 0)
                        //n Specified Payment Type
                        { foreach (var item in SdlCache.Payments)
                          { if (upm.PaymentTypeID == item.PaymentTypeID)
                            { computerCashAmount = getCashupManagementPaymentAmount(item.PaymentTypeID, tmpCashUps);
                              if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                              { XL1.setCellValue(R, C, upm.Name);
                                XL1.setCellFormat(R, C + 1, XL1.getCurrencyFormat());
                                XL1.setCellValue(R, C + 1, upm.Amount);
                                XL1.setCellFormat(R, C + 2, XL1.getCurrencyFormat());
                                XL1.setCellValue(R, C + 2, computerCashAmount);
                                totalUserCash += computerCashAmount;
                                R++;
                              }
                            }
                          }
                        }

                        if (upm.PaymentTypeID < 0)
                        { //n Closed to
                          computerCashAmount = getCashupManagementClosedToAmount(upm.Name, tmpCashUps);
                          if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                          { XL1.setCellValue(R, C, upm.Name);
                            XL1.setCellFormat(R, C + 1, XL1.getCurrencyFormat());
                            XL1.setCellValue(R, C + 1, upm.Amount);
                            XL1.setCellFormat(R, C + 2, XL1.getCurrencyFormat());
                            XL1.setCellValue(R, C + 2, computerCashAmount);
                            totalUserCash += computerCashAmount;
                            R++;
                          }
                        }
                        totalControlCash += upm.Amount;
                      }
                    }
                    XL1.setRowFontBold(R);
                    XL1.setCellFormat(R, C + 1, XL1.getCurrencyFormat());
                    XL1.setCellFormat(R, C + 2, XL1.getCurrencyFormat());
                    XL1.setCellValue(R, C, "Total");
                    XL1.setCellValue(R, C + 1, totalControlCash);
                    XL1.setCellValue(R, C + 2, totalUserCash);
                    R++;
                    XL1.setRowFontBold(R);
                    XL1.setCellFormat(R, C + 1, XL1.getCurrencyFormat());
                    XL1.setCellValue(R, C, "Difference");
                    XL1.setCellValue(R, C + 1, (totalControlCash - totalUserCash));
                  }
                }
              }
              else if (c == 13)
              { if (Convert.ToDecimal(sb.Text.Trim()) != 0M)
                { List<SuhCashUp.OtherPayments> outstandingList = new List<SuhCashUp.OtherPayments>();
                  // When this subitem is non-zero, its label row is replaced by one row per other
                  // payment type with a non-zero amount: the first entry overwrites the label, and
                  // each later one inserts a row above R so the labels below are pushed down. A
                  // zero value deletes the label row instead.
                  outstandingList = getAllOtherPayments(cashupNumber, mSummarizeCashups, tmpCashUps);
                  if (outstandingList != null)
                  { bool isFirst = true;
                    foreach (var itemOutstanding in outstandingList)
                    { foreach (var item in SdlCache.Payments)
                      { if (itemOutstanding.PaymentID == item.PaymentTypeID)
                        { if (itemOutstanding.Amount != 0M)
                          { if (!isFirst)
                            { XL1.InsertRowsAbove(R, 1);
                            }
                            isFirst = false;
                            XL1.setCellValue(R, C, itemOutstanding.Description);
                            XL1.setCellValue(R, C + 1, itemOutstanding.Amount);
                            R++;
                          }
                        }
                      }
                    }
                  }
                }
                else
                { XL1.DeleteRow(R);
                }
              }
              else if (c == 18)
              { XL1.setCellValue(R++, C + 1, sb.Text.Trim());
              }
              else if (c > 2)
              { var skipRow = false; //n Skip this row, since no float amount specified

                // For the payout subitem, and the float subitem of a known user, the labelled row
                // is deleted instead of written: in summary mode when the user has FloatControl
                // set, in detailed mode when the cash-up has a non-zero float amount.
                if (c == 10 | c == 21)
                { if (userID > 0)
                  { mFloatAmount = getClosedToAmount("Float Amount", cashupNumber);
                    if (mSummarizeCashups)
                    { if (SdlCache.GetUserFromUserID(userID).FloatControl == true)
                      { XL1.DeleteRow(R);
                        skipRow = true;
                      }
                    }
                    else if (mFloatAmount != 0)
                    { XL1.DeleteRow(R);
                      skipRow = true;
                    }
                  }
                }

                // A remaining value is written only when non-zero; a zero deletes its label row,
                // keeping the labels below aligned.
                if (!skipRow)
                { if (Convert.ToDecimal(sb.Text.Trim()) != 0M)
                    XL1.setCellValue(R++, C + 1, sb.Text.Trim());
                  else
                    XL1.DeleteRow(R);
                }
              }
              else
              { XL1.setCellValue(R++, C + 1, sb.Text.Trim());
              }
              // The user name, cash-up number and time reach the else branch above and are written
              // as text with no zero check; the posted gratuities value is likewise written even
              // when zero.
              c += 1;
            }
            // Two rows are skipped after each block and gratCol moves to the next block's first
            // label row.
            R++;
            R++;
            gratCol = R;
          }

          var form = new SuhCashUp(SdlCache.ActiveUser.UserID, mPosTerm);
          //n Totals from the Users
          if (totalSales != 0M)
          { XL1.setCellValue(R, C++, "Total Sales");
            // Each closing total covers all rows and is written, with a bold row, only when
            // non-zero; C is reset to 1 after each one.
            XL1.setCellValue(R, C, totalSales);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalPosted != 0M)
          { XL1.setCellValue(R, C++, "Total Posting");
            XL1.setCellValue(R, C, totalPosted);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalExpenses != 0M)
          { XL1.setCellValue(R, C++, "Total Expenses");
            XL1.setCellValue(R, C, totalExpenses);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalReturns != 0M)
          { XL1.setCellValue(R, C++, "Total Returns");
            XL1.setCellValue(R, C, totalReturns);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalPostedExpense != 0M)
          { XL1.setCellValue(R, C++, "Total Posted Expenses");
            XL1.setCellValue(R, C, totalPostedExpense);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalRevenue != 0M)
          { XL1.setCellValue(R, C++, "Total Revenue");
            XL1.setCellValue(R, C, totalRevenue);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalCash != 0M)
          { XL1.setCellValue(R, C++, "Total Cash");
            XL1.setCellValue(R, C, totalCash);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalCreditCard != 0M)
          { XL1.setCellValue(R, C++, "Total Credit Card");
            XL1.setCellValue(R, C, totalCreditCard);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalOtherPayments != 0M)
          { XL1.setCellValue(R, C++, "Other Total Payments");
            XL1.setCellValue(R, C, totalOtherPayments);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalBankTransfer != 0M)
          { XL1.setCellValue(R, C++, "Total Bank Transfer");
            XL1.setCellValue(R, C, totalBankTransfer);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalPayments != 0M)
          { XL1.setCellValue(R, C++, "Total Payments");
            XL1.setCellValue(R, C, totalPayments);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalPostedPayments != 0M)
          { XL1.setCellValue(R, C++, "Total Posted Payments");
            XL1.setCellValue(R, C, totalPostedPayments);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalPayout != 0M)
          { XL1.setCellValue(R, C++, "Total Payouts");
            XL1.setCellValue(R, C, totalPayout);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalGratuity != 0M)
          { XL1.setCellValue(R, C++, "Total Gratuities");
            XL1.setCellValue(R, C, totalGratuity);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalPostedGratuity != 0M)
          { XL1.setCellValue(R, C++, "Total Posted Gratuities");
            XL1.setCellValue(R, C, totalPostedGratuity);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          if (totalCommission != 0M)
          { XL1.setCellValue(R, C++, "Total Commission Due");
            XL1.setCellValue(R, C, totalCommission);
            XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
            XL1.setRowFontBold(R);
            C = 1;
            R++;
          }

          XL1.setCellValue(R, C++, "Total Balance");
          // Total Balance is always written: revenue plus payments plus gratuities, less the
          // magnitude of all posted amounts together. For example revenue 1000, payments 200,
          // gratuities 50 and posted amounts summing to -300 give 1250 - 300 = 950.
          XL1.setCellValue(R, C, (totalRevenue + totalPayments + totalGratuity - Math.Abs(totalPosted + totalPostedExpense + totalPostedPayments + totalPostedGratuity)));
          XL1.setCellFormat(R, C, XL1.getCurrencyFormat());
          XL1.setRowFontBold(R);
          XL1.showExcel();
        }
        catch (Exception ee)
        { SdlDB.WriteLog(ee, SdlDB.LogType.ALL);
        }
        finally
        { W.kill();
          Cursor = save;
        }
      }
    }

    /// <summary>
    /// Sums one closed-to figure over a list of cash-ups, turned into an IN list by
    /// SuhCashUp.GetCashupString. "Closed to Account" counts POS receipt or tab transactions on an
    /// account without a reservation, plus tabs with an external account and no external
    /// reservation; "Closed to Reservation" counts those tied to a reservation; "Float Amount" sums
    /// FloatReceived from SXCashUps. Any other name runs no query and returns 0.
    /// </summary>
    private decimal getCashupManagementClosedToAmount(string pName, List<int> pCashupIDs = null)
    { var cashups = "";
      if (pCashupIDs.Count > 0)
      { cashups = SuhCashUp.GetCashupString(pCashupIDs);
      }

      decimal amt = default;
      string query = "";
      if (pName == "Closed to Account")
        query = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) " +
                " WHERE  CashUpNumber in (" + cashups + " ) AND ((T.AccountID IS NOT NULL AND T.ReservationID IS NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalAccountID IS NOT NULL AND P.ExternalReservationID IS NULL)))";
      else if (pName == "Closed to Reservation")
        query = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) " +
                " WHERE  CashUpNumber in (" + cashups + " )" +
                "AND ((T.ReservationID IS NOT NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalReservationID IS NOT NULL)))";
      else if (pName == "Float Amount")
        query = "SELECT SUM(FloatReceived) FROM SXCashUps  WHERE  CashUpNumber in (" + cashups + " )";

      if (!string.IsNullOrEmpty(query))
      { DataTable pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
        foreach (DataRow pRow in pDT.Rows)
          amt = SdlDB.SQLGetDecimal(pRow[0]);
      }

      // The float is negated, so a float received of 200 is returned as -200.
      if (pName == "Float Amount")
        amt = amt * -1;

      return amt;
    }

    /// <summary>
    /// Sums transactions of one payment type over the listed cash-ups. A positive sum is negated
    /// unless payTypeID is 20, so a sum of 150 returns -150 while -40 stays -40.
    /// </summary>
    private decimal getCashupManagementPaymentAmount(int payTypeID, List<int> pCashupIDs = null)
    { var cashUps = "";
      if (pCashupIDs.Count > 0)
      { cashUps = SuhCashUp.GetCashupString(pCashupIDs);
      }

      decimal amt = default;
      string query = "SELECT SUM(Amount) FROM SdTransactions WHERE PaymentTypeID= " + payTypeID.ToString() + "AND CashUpNumber in (" + cashUps + " )";
      DataTable pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
      foreach (DataRow pRow in pDT.Rows)
        amt = SdlDB.SQLGetDecimal(pRow[0]);

      if (amt > 0 & payTypeID != 20)
        amt = amt * -1;

      return amt;
    }

    /// <summary>
    /// Returns the summed amount and name of each payment type outside the seven excluded
    /// CASH_PAYMENT_TYPES, ordered by type. Summary mode queries the joined cash-up list, detailed
    /// mode the single number; with no matches the result is an empty list, not null.
    /// </summary>
    private List<SuhCashUp.OtherPayments> getAllOtherPayments(int pCashupID, bool pIsSummarizedCashup, List<int> pCashupIds)
    { var ret = new List<SuhCashUp.OtherPayments>();
      int paymentID;
      decimal amount;
      string description;
      string cashUps = "";
      if (pIsSummarizedCashup)
        cashUps = String.Join(",", pCashupIds.ToArray());

      string query = "SELECT PaymentTypeID, SUM(Amount), (SELECT Name FROM SdlPaymentTypes PT WHERE T.PaymentTypeID = PT.PaymentTypeID)" +
                     " FROM SdTransactions T WITH  (NOLOCK) ";
      if (!pIsSummarizedCashup)
        query = query + "WHERE CashUpNumber = " + pCashupID.ToString();
      else
        query = query + "WHERE CashUpNumber IN (" + cashUps + ")";
      query = query + " AND PaymentTypeID NOT IN (" + ((int)SdlDB.CASH_PAYMENT_TYPES.CASH).ToString() + "," + ((int)SdlDB.CASH_PAYMENT_TYPES.CREDIT_CARD).ToString() + "," + ((int)SdlDB.CASH_PAYMENT_TYPES.BANK_TRANSFER).ToString() + "," + ((int)SdlDB.CASH_PAYMENT_TYPES.CLOSED_TO_ACCOUNT).ToString() + "," + ((int)SdlDB.CASH_PAYMENT_TYPES.CLOSED_TO_RESERVATION).ToString() + "," + ((int)SdlDB.CASH_PAYMENT_TYPES.COMPLIMENTRY).ToString() + "," + ((int)SdlDB.CASH_PAYMENT_TYPES.PAYOUT).ToString() + ") " +
                     "GROUP BY PaymentTypeID ORDER BY PaymentTypeID";
      DataTable pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
      foreach (DataRow pRow in pDT.Rows)
      { paymentID = SdlDB.SQLGetId(pRow[0]);
        amount = SdlDB.SQLGetDecimal(pRow[1]);
        description = SdlDB.SQLGetString(pRow[2]);
        var o = new SuhCashUp.OtherPayments();
        o.PaymentID = paymentID;
        o.Amount = amount;
        o.Description = description;
        ret.Add(o);
      }

      return ret;
    }

    /// <summary>
    /// Single cash-up form of getCashupManagementPaymentAmount, over all users' transactions, with
    /// the same sign rule.
    /// </summary>
    private decimal getPaymentAmount(int payTypeID, int cashupID)
    { decimal amt = default;
      string query = "SELECT SUM (Amount) FROM SdTransactions WHERE PaymentTypeID=" + payTypeID.ToString() + " AND CashUpNumber=" + cashupID.ToString();
      DataTable pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
      foreach (DataRow pRow in pDT.Rows)
        amt = SdlDB.SQLGetDecimal(pRow[0]);

      if (amt > 0 & payTypeID != 20)
        amt = amt * -1;

      return amt;
    }

    /// <summary>
    /// Single cash-up form of getCashupManagementClosedToAmount, with the same names, queries and
    /// float negation.
    /// </summary>
    private decimal getClosedToAmount(string pName, int cashupID)
    { decimal amt = default;
      string query = "";
      if (pName == "Closed to Account")
        query = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) " +
                " WHERE  CashUpNumber=" + cashupID.ToString() + " AND ((T.AccountID IS NOT NULL AND T.ReservationID IS NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalAccountID IS NOT NULL AND P.ExternalReservationID IS NULL)))";
      else if (pName == "Closed to Reservation")
        query = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) " +
                " WHERE  CashUpNumber=" + cashupID.ToString() + "AND ((T.ReservationID IS NOT NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalReservationID IS NOT NULL)))";
      else if (pName == "Float Amount")
        query = "SELECT SUM(FloatReceived) FROM SXCashUps WHERE CashUpNumber = " + cashupID.ToString();

      if (!string.IsNullOrEmpty(query))
      { DataTable pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
        foreach (DataRow pRow in pDT.Rows)
          amt = SdlDB.SQLGetDecimal(pRow[0]);
      }

      if (pName == "Float Amount")
        amt = amt * -1;
      return amt;
    }

    /// <summary>
    /// Builds the POS printout as text lines laid out for a 40-character width. It returns an empty
    /// list unless the app is AUTH_POS and a terminal was given. Summary mode prints one heading
    /// for the picker range; detailed mode prints a venue heading per cash-up. Each row prints its
    /// non-zero amounts, always its balance, and a cash control block when there is a float; totals
    /// over all rows follow.
    /// </summary>
    public List<string> SummaryReportForPOSFromCashupManagement()
    { List<string> strPrintLineArrayList = new List<string>();

      if ((int)SdlDB.CurrentApp != (int)SdlDB.SdlApps.AUTH_POS)
        return strPrintLineArrayList;

      if (mPosTerm == null)
        return strPrintLineArrayList;

      decimal totalSalesAmount = 0.00m;
      decimal totalPostingAmount = 0.00m;
      decimal totalExpensesAmount = 0.00m;
      decimal totalPostedExpensesAmount = 0.00m;
      decimal totalReturnsAmount = 0.00m;
      decimal totalRevenueAmount = 0.00m;
      decimal totalPayoutAmount = 0.00m;
      decimal totalPostedPaymentsAmount = 0.00m;
      decimal totalCashAmount = 0.00m;
      decimal totalCreditCardAmount = 0.00m;
      decimal totalPaymentsAmount = 0.00m;
      decimal totalGratsAmount = 0.00m;
      decimal totalPostedGratsAmount = 0.00m;
      decimal totalCommissionAmount = 0.00m;
      decimal totalOtherPaymentAmount = 0.00m;
      decimal totalBankTransferAmount = 0.00m;
      decimal floatAmount = 0.00m;

      string venueName = "";
      if (mSummarizeCashups)
      { venueName = SdlCache.ActiveVenueName + " " + SdlCache.ActiveVenueVATRegNo;
        strPrintLineArrayList.Add(SdlCache.WrapText(venueName, 40));
        strPrintLineArrayList.Add(SdlCache.WrapText("Cash-Ups Report", 40));
        strPrintLineArrayList.Add(SdlCache.WrapText("Date:" + FromDateTimePicker.Value.ToString("dd MMM yyyy") + " - " + ToDateTimePicker.Value.ToString("dd MMM yyyy"), 40));
        strPrintLineArrayList.Add("\n");//n end of heading
      }

      foreach (ListViewItem li in UsersListView.Items)
      { int cashupNumber = 0;
        List<int> cashups = new List<int>();
        // mCashupID is rebuilt for each row; in summary mode it is the row's cash-up numbers
        // joined by commas, so [12, 15] gives "12,15" with no trailing comma.
        mCashupID = "";
        if (mSummarizeCashups)
        { TagStruct tg = (TagStruct)li.Tag;
          List<int> tmpCashups = tg.CashupIDs;
          cashups = tmpCashups;
          for (int j = 0; j < tmpCashups.Count; j++) //n DO not change this FOR loop to a lambda.
          { if (j == tmpCashups.Count - 1)
              mCashupID += tmpCashups[j];
            else
              mCashupID += tmpCashups[j] + ",";
          }
          mUserID = tg.UserID;
        }
        else
        { KeyValuePair<int, int> tg = (KeyValuePair<int, int>)li.Tag;
          // Detailed rows give the cash-up number, user ID and, through getCashUpDate, the date
          // and time printed in the heading.
          cashupNumber = tg.Key;
          mCashupID = cashupNumber.ToString();
          mUserID = tg.Value;
          mCashupDate = getCashUpDate(cashupNumber, false);
          cashupNumber = Convert.ToInt32(cashupNumber);
        }

        // With more than one row, blank lines go before every cash-up, the first included.
        if (UsersListView.Items.Count > 1)
          strPrintLineArrayList.Add("\n\n");//n print empty lines before next cash up

        if (!mSummarizeCashups)
        { venueName = SdlCache.ActiveVenueName + " " + SdlCache.ActiveVenueVATRegNo;
          strPrintLineArrayList.Add(SdlCache.WrapText(venueName, 40));
          strPrintLineArrayList.Add(SdlCache.WrapText("Cash-Ups Report", 40));
          strPrintLineArrayList.Add(SdlCache.WrapText("Date:" + mCashupDate.Date.ToString("dd MMM yyyy"), 40));
        }

        int c = 0;
        foreach (ListViewItem.ListViewSubItem sb in li.SubItems)
        { switch (c)
          { case 0: //n User
              strPrintLineArrayList.Add(SdlCache.WrapText("ID:" + SdlCache.DisplayName(mUserID), 40));
              break;
            case 1: //n Cashup Nr:
              if (!mSummarizeCashups)
              { strPrintLineArrayList.Add(SdlCache.WrapText("Nr:" + mCashupID.ToString(), 40));
                cashupNumber = Convert.ToInt32(sb.Text);
              }
              else
              { strPrintLineArrayList.Add(SdlCache.WrapText("Nr:" + mCashupID.ToString(), 40));
                // Summary rows carry their comma-separated cash-up list in this subitem; it
                // replaces the list taken from the Tag for the float and payment lookups below.
                cashups = sb.Text.Split(',').ToList().Select(int.Parse).ToList(); //Convert a comma seperated string into a int list
              }
              break;

            case 2: //n time
              if (!mSummarizeCashups)
                strPrintLineArrayList.Add(SdlCache.WrapText("Time:" + mCashupDate.ToString("HH:mm:ss"), 40));
              else
                strPrintLineArrayList.Add(SdlCache.WrapText("Time:N/A", 40));
              break;

            case 3: //n Total Sales 
              decimal salesAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(salesAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Sales", salesAmount));
                totalSalesAmount += salesAmount;
              }
              break;

            case 4: //n Total Expenses 
              decimal expensesAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(expensesAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Expenses", expensesAmount));
                totalExpensesAmount += expensesAmount;
              }
              break;

            case 5: //n Returns 
              decimal returnsAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(returnsAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Returns", returnsAmount));
                totalReturnsAmount += returnsAmount;
              }
              break;

            case 6: //n Revenue 
              decimal revenueAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(revenueAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Revenue", revenueAmount));
                totalRevenueAmount += revenueAmount;
              }
              break;

            case 7: //n Posting 
              decimal postingAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(postingAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Posting", postingAmount));
                totalPostingAmount += postingAmount;
              }
              break;

            case 8: //n Posted Expenses
              decimal postedExpensesAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(postedExpensesAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Posted Expenses", postedExpensesAmount));
                totalPostedExpensesAmount += postedExpensesAmount;
              }
              break;

            case 9: //n Cash
              decimal cashAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(cashAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Cash", cashAmount));
                totalCashAmount += cashAmount;
              }
              break;

            case 10: //n Payout
              decimal payoutAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(payoutAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Payout", payoutAmount));
                totalPayoutAmount += payoutAmount;
              }
              break;

            case 11: //n Cash On Hand 
              decimal cashOnHandAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(cashOnHandAmount))
              { floatAmount = mSummarizeCashups ? getCashupManagementClosedToAmount("Float Amount", cashups) : getClosedToAmount("Float Amount", cashupNumber);
                if (floatAmount == 0)
                  strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Cash On Hand", cashOnHandAmount));
              }
              break;

            case 12: //n Credit Card
              decimal creditCardAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(creditCardAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Credit Card", creditCardAmount));
                totalCreditCardAmount += creditCardAmount;
              }
              break;

            case 13: //n Transfer
              decimal transfersAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(transfersAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Transfer", transfersAmount));
                totalBankTransferAmount += transfersAmount;
              }
              break;

            case 14: //n Other Total Payments
              decimal otherPaymentsAmount = Convert.ToDecimal(sb.Text.Trim());
              // A non-zero other-payments value is printed broken down by payment type, one line
              // per non-zero type from getAllOtherPayments, and the value itself joins the closing
              // total.
              if (otherPaymentsAmount != 0)
              { List<SuhCashUp.OtherPayments> outstandingList = getAllOtherPayments(cashupNumber, mSummarizeCashups, cashups);
                if (outstandingList != null)
                { foreach (var itemOutstanding in outstandingList)
                  { foreach (var item in SdlCache.Payments)
                    { if (itemOutstanding.PaymentID == item.PaymentTypeID)
                      { if (itemOutstanding.Amount != 0M)
                        { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine(itemOutstanding.Description, itemOutstanding.Amount));
                        }
                      }
                    }
                  }
                }
                totalOtherPaymentAmount += otherPaymentsAmount;
              }
              break;

            case 15: //n Total Payments
              decimal paymentsAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(paymentsAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Payments", paymentsAmount));
                totalPaymentsAmount += paymentsAmount;
              }
              break;

            case 16: //n Posted Payments
              decimal postedPaymentsAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(postedPaymentsAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Posted Payments", postedPaymentsAmount));
                totalPostedPaymentsAmount += postedPaymentsAmount;
              }
              break;

            case 17: //n Gratuities
              decimal gratuitiesAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(gratuitiesAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Gratuities", gratuitiesAmount));
                totalGratsAmount += gratuitiesAmount;
              }
              break;

            case 18: //n Posted Gratuities
              decimal gratuitiesPostedAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(gratuitiesPostedAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Posted Gratuities", gratuitiesPostedAmount));
                totalPostedGratsAmount += gratuitiesPostedAmount;
              }
              break;

            case 19: //n Balance
              decimal balanceAmount = Convert.ToDecimal(sb.Text.Trim());
              // The balance line is printed even when it is zero.
              strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Balance", balanceAmount));
              break;

            case 20: //n Commissions
              decimal commisionAmount = Convert.ToDecimal(sb.Text.Trim());
              if (!SdlCache.IsZero(commisionAmount))
              { strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Employee Commissions", commisionAmount));
                totalCommissionAmount += commisionAmount;
              }
              break;

            case 22: //n Short/Over
              // The cash control block is printed only when the float is non-zero; summary mode
              // looks the float up over the whole cash-up list.
              floatAmount = mSummarizeCashups ? getCashupManagementClosedToAmount("Float Amount", cashups) : getClosedToAmount("Float Amount", cashupNumber);
              if (floatAmount != 0)
              {
                strPrintLineArrayList.Add(string.Empty);

                decimal totalControlCash = 0.00m;
                decimal totalUserCash = 0.00m;
                decimal computerCashAmount = 0.00m;
                decimal computerCash = 0.00m;
                decimal computerPayout = 0.00m;
                decimal computerCashOnHand = 0.00m;
                if (!mSummarizeCashups)
                { strPrintLineArrayList.Add(getPOSManagementCashOnHandLine("Cash Control"));

                  if (floatAmount != 0M)
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Float Received", -Math.Abs(floatAmount)));
                  decimal computerCashTotal;
                  // As in the Excel summary, the declared cash and payout come back in
                  // computerCash and computerPayout, and the computer's cash and payout in
                  // computerCashTotal and computerCashOnHand.
                  getComputerUserValues(cashupNumber, false, out computerCash, out computerPayout, out computerCashTotal, out computerCashOnHand);
                  decimal totalComputerCashOnHand = default(decimal);
                  // The declared total is used only when cash or payout is positive and stays 0
                  // otherwise.
                  if (computerCash > 0 || computerPayout > 0)
                    totalComputerCashOnHand = computerCash + computerPayout;

                  if (!SdlCache.IsZero(computerCash))
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Cash", computerCash));

                  if (!SdlCache.IsZero(computerPayout))
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Payout", computerPayout));

                  if (totalComputerCashOnHand != 0)
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Cash On Hand", totalComputerCashOnHand));

                  var totalComputerCashOnHand2 = computerCashTotal + computerCashOnHand;
                  // Short/over is |declared| minus |computer|, printed negated: declared 450
                  // against computer -480 gives -30, printed as Short 30.
                  decimal temp = Math.Abs(totalComputerCashOnHand) - Math.Abs(totalComputerCashOnHand2);
                  if (temp != 0)
                  { if (temp < 0)
                      strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Short", -temp));
                    else if (temp > 0)
                      strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Over", -temp));
                  }
                  strPrintLineArrayList.Add(string.Empty);

                  //n Display Outstanding Float Payouts
                  List<UserCashupPayments> userCashOnHand = SdlDB.DBServer.LoadUserCashPayments(Convert.ToInt32(cashupNumber), false);
                  // The Float Declared table follows the Excel summary's rules: every declared
                  // line except "Total Cash on Hand", shown when either amount is non-zero, with
                  // declared and computer totals.
                  if (userCashOnHand != null)
                  { strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine("Float Declared", "User Entered", "Computer"));
                    foreach (UserCashupPayments upm in userCashOnHand)
                    { if (upm.Name != "Total Cash on Hand")
                      { if (upm.PaymentTypeID > 0)
                        //n Specified Payment Type
                        { foreach (var item in SdlCache.Payments)
                          { if (upm.PaymentTypeID == item.PaymentTypeID)
                            { computerCashAmount = getPaymentAmount(item.PaymentTypeID, Convert.ToInt32(cashupNumber));
                              if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                              { strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine(upm.Name, upm.Amount, computerCashAmount));
                                totalUserCash += computerCashAmount;
                              }
                            }
                          }
                        }

                        if (upm.PaymentTypeID < 0)
                        { //n Closed to
                          computerCashAmount = getClosedToAmount(upm.Name, Convert.ToInt32(cashupNumber));
                          if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                          { strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine(upm.Name, upm.Amount, computerCashAmount));
                            totalUserCash += computerCashAmount;
                          }
                        }
                        totalControlCash += upm.Amount;
                      }
                    }
                    strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine("Total", totalControlCash, totalUserCash));
                    // The Difference row passes null for the third amount, so its computer column
                    // is printed as blanks.
                    strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine("Difference", totalControlCash - totalUserCash, null));
                  }
                  strPrintLineArrayList.Add(string.Empty);
                }
                else
                {
                  // Summary mode prints the same block, with the float shown as a negative figure
                  // and all figures taken over the whole cash-up list.
                  strPrintLineArrayList.Add(getPOSManagementCashOnHandLine("Cash Control"));

                  if (floatAmount != 0M)
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Float Received", -Math.Abs(floatAmount)));

                  decimal computerCashTotal = 0.00m;
                  decimal pComputerCash = 0.00m;
                  decimal pComputerPayout = 0.00m;
                  decimal pComputerCashAmount = 0.00m;
                  decimal pComputerCashOnHand = 0.00m;
                  // Declared and computer cash and payout are added up over every cash-up in the
                  // list before the same short/over comparison.
                  foreach (int item in cashups)
                  { getComputerUserValues(item, false, out pComputerCash, out pComputerPayout, out pComputerCashAmount, out pComputerCashOnHand);
                    computerCash += pComputerCash;
                    computerPayout += pComputerPayout;
                    computerCashTotal += pComputerCashAmount;
                    computerCashOnHand += pComputerCashOnHand;
                  }

                  var totalComputerCashOnHand = default(decimal);
                  if (computerCash > 0 || computerPayout > 0)
                    totalComputerCashOnHand = computerCash + computerPayout;

                  if (!SdlCache.IsZero(computerCash))
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Cash", computerCash));

                  if (!SdlCache.IsZero(computerPayout))
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Payout", computerPayout));

                  if (totalComputerCashOnHand != 0)
                    strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Cash On Hand", totalComputerCashOnHand));

                  decimal totalComputerCashOnHand2 = computerCashTotal + computerCashOnHand;
                  decimal temp = Math.Abs(totalComputerCashOnHand) - Math.Abs(totalComputerCashOnHand2);
                  if (temp != 0)
                  { if (temp < 0)
                      strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Short", -temp));
                    else if (temp > 0)
                      strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Over", -temp));
                  }
                  strPrintLineArrayList.Add(string.Empty);

                  //n Display Outstanding Float Payouts
                  List<UserCashupPayments> userCashOnHand = SdlDB.DBServer.LoadCashupManagementPayments(cashups);
                  if (userCashOnHand != null)
                  { strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine("Float Declared", "User Entered", "Computer"));
                    foreach (UserCashupPayments upm in userCashOnHand)
                    { if (upm.Name != "Total Cash on Hand")
                      { if (upm.PaymentTypeID > 0)
                        //n Specified Payment Type
                        { foreach (var item in SdlCache.Payments)
                          { if (upm.PaymentTypeID == item.PaymentTypeID)
                            { computerCashAmount = getCashupManagementPaymentAmount(item.PaymentTypeID, cashups);
                              if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                              { strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine(upm.Name, upm.Amount, computerCashAmount));
                                totalUserCash += computerCashAmount;
                              }
                            }
                          }
                        }

                        if (upm.PaymentTypeID < 0)
                        { //n Closed to
                          computerCashAmount = getCashupManagementClosedToAmount(upm.Name, cashups);
                          if (!SdlCache.IsZero(computerCashAmount) || !SdlCache.IsZero(upm.Amount))
                          { strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine(upm.Name, upm.Amount, computerCashAmount));
                            totalUserCash += computerCashAmount;
                          }
                        }
                        totalControlCash += upm.Amount;
                      }
                    }
                    strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine("Total", totalControlCash, totalUserCash));
                    strPrintLineArrayList.Add(getPOSManagementFloatDeclaredCashupLine("Difference", totalControlCash - totalUserCash, null));
                  }
                  strPrintLineArrayList.Add(string.Empty);
                }
              }
              break;
          }
          c += 1;
        }
      }

      // Closing totals print only when non-zero.
      strPrintLineArrayList.Add("\n\n");
      //n Totals from the Users
      if (totalSalesAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Sales", totalSalesAmount));

      if (totalPostingAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Posting", totalPostingAmount));

      if (totalExpensesAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Expenses", totalExpensesAmount));

      if (totalPostedExpensesAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Posted Expenses", totalPostedExpensesAmount));

      if (totalReturnsAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Returns", totalReturnsAmount));

      if (totalRevenueAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Revenue", totalRevenueAmount));

      if (totalCashAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Cash", totalCashAmount));

      if (totalCreditCardAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Credit Card", totalCreditCardAmount));

      if (totalOtherPaymentAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Other Total Payments", totalOtherPaymentAmount));

      if (totalBankTransferAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Bank Transfer", totalBankTransferAmount));

      if (totalPaymentsAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Payments", totalPaymentsAmount));

      if (totalPostedPaymentsAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Posted Payments", totalPostedPaymentsAmount));

      if (totalPayoutAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Payouts", totalPayoutAmount));

      if (totalGratsAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Gratuities", totalGratsAmount));

      if (totalPostedGratsAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Posted Grat", totalPostedGratsAmount));

      if (totalCommissionAmount != 0M)
        strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Commission Due", totalCommissionAmount));

      // Total Balance is always printed and uses the same formula as the Excel summary's Total
      // Balance.
      strPrintLineArrayList.Add(getPOSManagementTotalCashupLine("Total Balance", (totalRevenueAmount + totalPaymentsAmount + totalGratsAmount - Math.Abs(totalPostingAmount + totalPostedExpensesAmount + totalPostedPaymentsAmount + totalPostedGratsAmount))));

      strPrintLineArrayList.Add("\n\n");
      // End marker indented by ten spaces.
      strPrintLineArrayList.Add("".PadRight(10) + "-- End of Report --");

      return strPrintLineArrayList;
    }

    /// <summary>
    /// Formats a label and an amount into 40 characters: the label cut or padded to 20, then the
    /// currency symbol and amount right-aligned in 20. An empty label gives an empty line, and an
    /// amount wider than 20 makes the line longer. For example "Sales" and 12.5 with symbol "$"
    /// give "Sales", 15 spaces, then 14 spaces and "$12.50".
    /// </summary>
    private static string getPOSManagementTotalCashupLine(string pText, decimal pAmount)
    { string tmpText = pText;
      if (string.IsNullOrEmpty(pText))
        return string.Empty;

      if (pText.Length > 20)
        tmpText = pText.Substring(0, 20);

      pText = tmpText.PadRight(20) + (SdlCache.ActiveVenueCurrencySymbol + pAmount.ToString("0.00")).PadLeft(20);

      return pText;
    }

    /// <summary>
    /// Three-column heading line of 18, 11 and 11 characters, each text first cut to 15, 10 and 10;
    /// for example "User Entered" becomes "User Enter".
    /// </summary>
    private static string getPOSManagementFloatDeclaredCashupLine(string pText, string pText2, string pText3)
    { if (pText.Length > 15)
        pText = pText.Substring(0, 15);
      if (pText2.Length > 10)
        pText2 = pText2.Substring(0, 10);
      if (pText3.Length > 10)
        pText3 = pText3.Substring(0, 10);

      return pText.PadRight(18) + pText2.PadLeft(11) + pText3.PadLeft(11);
    }

    /// <summary>
    /// A label cut to 15 characters and padded to 18, with no amount.
    /// </summary>
    private static string getPOSManagementCashOnHandLine(string pText)
    { if (pText.Length > 15)
        pText = pText.Substring(0, 15);
      return pText.PadRight(18);
    }

    /// <summary>
    /// Row of the Float Declared table: label cut to 15 and padded to 18, then each amount with the
    /// currency symbol right-aligned in 11 characters, or 11 spaces when the amount is null.
    /// </summary>
    private static string getPOSManagementFloatDeclaredCashupLine(string pText, decimal? pAmount1, decimal? pAmount2)
    { if (pText.Length > 15)
        pText = pText.Substring(0, 15);
      string strTxt = pText.PadRight(18);
      if (pAmount1 != null && pAmount1.HasValue)
        strTxt = strTxt + (SdlCache.ActiveVenueCurrencySymbol + pAmount1.Value.ToString("0.00")).PadLeft(11);
      else
        strTxt = strTxt + string.Empty.PadLeft(11);

      if (pAmount2 != null && pAmount2.HasValue)
        strTxt = strTxt + (SdlCache.ActiveVenueCurrencySymbol + pAmount2.Value.ToString("0.00")).PadLeft(11);
      else
        strTxt = strTxt + string.Empty.PadLeft(11);

      return strTxt;
    }

    /// <summary>
    /// Cancelling the event keeps every column of the user list at its designed width.
    /// </summary>
    private void UsersListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
    { e.Cancel = true;
      e.NewWidth = UsersListView.Columns[e.ColumnIndex].Width;
    }

    /// <summary>
    /// Returns, for one cash-up, the declared cash and payout from LoadUserCashPayments and the
    /// computer's cash and payout from getPaymentAmount. All four stay 0 when no declared payments
    /// come back.
    /// </summary>
    private void getComputerUserValues(int pCashUpID, bool pIsConsolidated, out decimal userCashAmount, out decimal userPayoutAmount, out decimal computerCashAmount, out decimal computerPayoutAmount)
    { userCashAmount = default;
      userPayoutAmount = default;
      computerCashAmount = default;
      computerPayoutAmount = default;

      List<UserCashupPayments> cashOnHandList = null;
      cashOnHandList = SdlDB.DBServer.LoadUserCashPayments(Convert.ToInt32(pCashUpID), pIsConsolidated);
      if (cashOnHandList != null)
      { userCashAmount = cashOnHandList.Sum(p => p.PaymentTypeID > 0 && p.PaymentTypeID == (int)SdlDB.CASH_PAYMENT_TYPES.CASH ? p.Amount : 0); // Name = Cash
        // Only CASH entries count towards declared cash and only PAYOUT entries towards declared
        // payout; several entries of one type are summed.
        userPayoutAmount = cashOnHandList.Sum(p => p.PaymentTypeID > 0 && p.PaymentTypeID == (int)SdlDB.CASH_PAYMENT_TYPES.PAYOUT ? p.Amount : 0); // Payout
        // The three-argument overload is chosen here, so the computer figures count only
        // transactions by users with FloatControl set.
        computerCashAmount = getPaymentAmount((int)SdlDB.CASH_PAYMENT_TYPES.CASH, Convert.ToInt32(pCashUpID), pIsConsolidated);
        computerPayoutAmount = getPaymentAmount((int)SdlDB.CASH_PAYMENT_TYPES.PAYOUT, Convert.ToInt32(pCashUpID), pIsConsolidated);
      }
    }

    /// <summary>
    /// Sums one payment type for one cash-up, counting only transactions whose UserID belongs to a
    /// user with FloatControl set, and applies the same sign rule as the other payment helpers.
    /// </summary>
    private decimal getPaymentAmount(int payTypeID, int cashupID, bool pConsolidated = false)
    { string cashups = "";
      decimal amt = default;
      string query = "SELECT SUM (Amount) FROM SdTransactions " +
                     "WHERE PaymentTypeID=" + payTypeID.ToString() + " AND UserID IN (SELECT UserID FROM SdUsers (NOLOCK) WHERE FloatControl=" + SdlDB.SQLBoolean(true) + ")";
      if (pConsolidated)
        query = query + " AND CashUpNumber in (" + cashups + " )";
      else
        query = query + " AND CashUpNumber=" + cashupID.ToString();
      DataTable pDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
      foreach (DataRow pRow in pDT.Rows)
        amt = SdlDB.SQLGetDecimal(pRow[0]);

      // A positive sum is negated unless payTypeID is 20, matching the other payment helpers.
      if (amt > 0 & payTypeID != 20)
        amt = amt * -1;

      return amt;
    }

    //n Summarize Cashup overhaul
    private void SummarizeCashupButton_Click(object sender, EventArgs e)
    { if (CashUpListView.SelectedItems.Count < 0)
      { SummarizeCashupButton.Enabled = false;
        return;
      }

      // Toggles between detailed and summary mode; the button then names the mode the next click
      // switches to, "Detailed" while summarizing and "Summary" otherwise.
      SummarizeCashupButton.Enabled = true;
      // Each branch reloads the day list, which clears the selection, so fillCashUpList disables
      // Open and this button until a day is picked again. Entering summary mode loads before
      // setting the flag; leaving it clears the flag before reloading.
      if (mSummarizeCashups)
      { mSummarizeCashups = false;
        loadCashUps();
        SummarizeCashupButton.Text = @"Summary";
      }
      else
      { loadSummarizedCashUps();
        mSummarizeCashups = true;
        SummarizeCashupButton.Text = @"Detailed";
      }
    }
    #region Properties

    /// <summary>
    /// Set while the constructor fills controls so the filter handlers skip loadCashUps and
    /// loadSummarizedCashUps.
    /// </summary>
    private bool mIgnore;
    /// <summary>
    /// Terminal given to the constructor; when null the print-at-terminal question is not asked and
    /// SummaryReportForPOSFromCashupManagement returns no lines.
    /// </summary>
    private SdhTerminal mPosTerm;
    /// <summary>
    /// Summary mode flag read by Open, the list handlers, the Excel summary and the POS printout;
    /// toggled by SummarizeCashupButton_Click and cleared on Close.
    /// </summary>
    bool mSummarizeCashups;
    /// <summary>
    /// mCashupDate, mUserID and mCashupID are set per row by the Excel summary and the POS printout
    /// and read back for their headings.
    /// </summary>
    System.DateTime mCashupDate;
    int mUserID;
    string mCashupID;
    /// <summary>
    /// Rows of the user list as last loaded or rebuilt; printCashupManagmentData works from this
    /// array.
    /// </summary>
    ListViewItem[] mItems;
    /// <summary>
    /// Declared payments of the cash-up being written in the Excel summary's cash control section.
    /// </summary>
    List<UserCashupPayments> mUserCashOnHand;
    List<int> mShowUserIDs = new List<int>(); //n Show UserIDs formatted (+/-)
    /// <summary>
    /// Hidden summary sub-rows from the last loadSummarizedUserCashUp.
    /// </summary>
    List<DisplaySummarizedCashupModel> mExpandedList = new List<DisplaySummarizedCashupModel>();
    Dictionary<System.DateTime, List<int>> mCashUpEmployees = new Dictionary<System.DateTime, List<int>>(); //the users with cash-ups on each listed day
    /// <summary>
    /// Float carried from subitem 21 to subitem 22 within a row of the Excel summary; it keeps its
    /// last value between rows and between calls.
    /// </summary>
    decimal mFloatAmount;
    /// <summary>
    /// One hidden per-cash-up line of a summarized user, as loadSummarizedUserCashUp stores it and
    /// printCashupManagmentData shows it.
    /// </summary>
    public struct DisplaySummarizedCashupModel
    { public string displayName { get; set; }
      /// <summary>
      /// The cash-up numbers parsed from the server row's list.
      /// </summary>
      public List<int> cashupNumbers { get; set; }
      public string time { get; set; }
      public decimal salesIncl { get; set; }
      public decimal expenses { get; set; }
      public decimal returns { get; set; }
      public decimal revenue { get; set; }
      public decimal postedSales { get; set; }
      public decimal postedExpense { get; set; }
      public decimal cash { get; set; }
      public decimal payoutPayments { get; set; }
      public decimal cashOnHand { get; set; }
      public decimal creditCard { get; set; }
      public decimal transfers { get; set; }
      public decimal otherPayments { get; set; }
      public decimal totalPayments { get; set; }
      public decimal postedPayments { get; set; }
      public decimal gratuities { get; set; }
      public decimal gratuitiesPosted { get; set; }
      public decimal Balance { get; set; }
      public decimal employeeComissions { get; set; }
      public decimal floatReceived { get; set; }
      public decimal shortOver { get; set; }
      /// <summary>
      /// The row's own cash-up number as text, shown in the Nr column of the sub-row.
      /// </summary>
      public string cashupID { get; set; }
      /// <summary>
      /// printCashupManagmentData shows only entries with this set; loadSummarizedUserCashUp sets
      /// it on every entry it stores.
      /// </summary>
      public bool subRow { get; set; }
      /// <summary>
      /// Its CashupID is matched against the expanded user's CashupIDs.
      /// </summary>
      public TagStruct tag { get; set; }
    }

    /// <summary>
    /// Tag of summary rows: CashupID is the row's first cash-up, CashupIDs all of them, UserID the
    /// user, and Description the user name for user rows or "&lt;user&gt; - &lt;cash-up&gt;" for
    /// sub-rows.
    /// </summary>
    public struct TagStruct
    { public int CashupID;
      public List<int> CashupIDs;
      public int UserID;
      public string Description;
    }

    public struct SummarizedCashupModel
    { public System.DateTime CashUpDate { get; set; }
      public int AuthApps { get; set; }
      public int UserID { get; set; }
    }
    #endregion
  }
}
