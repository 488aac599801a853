using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace SharedUtils
{
    /// <summary>
    /// Sorts a ListView by the column clicked, comparing the column's text as the given data type.
    /// Clicking the same column again reverses the order; a list that was refilled since its last
    /// sort is sorted ascending again.
    /// </summary>
    public class FennolioListViewSorterClass : IComparer
    {
        /// <summary>How a column's text is compared. The callers' several names for each kind are kept.</summary>
        public enum dataType
        {
            Text, String = Text, StringData = Text, CHAR = Text, charSort = Text, ciString = Text, datatypeChar = Text, dtString = Text, typeString = Text,
            Int, Number = Int, Numeric = Int, intSort = Int, datatypeNumber = Int, dtNumeric = Int, typeNumeric = Int, IntegerData = Int,
            Decimal, DECIMAL = Decimal, dtDecimal = Decimal, DecimalData = Decimal,
            Date, DATE = Date, dateSort = Date, datatypeDate = Date, typeDate = Date,
            DateTime, DateTimeData = DateTime, dtDateTime = DateTime,
            bit
        }

        private readonly int mColumn;
        private readonly dataType mType;
        private readonly SortOrder mOrder;
        private ListViewItem mFirstItem;
        private int mItemCount;

        private FennolioListViewSorterClass(int pColumn, dataType pType, SortOrder pOrder)
        {
            mColumn = pColumn;
            mType = pType;
            mOrder = pOrder;
        }

        /// <summary>
        /// Sorts pSender (a ListView) on column pColumn: ascending on the first click of a column,
        /// then the other way on each further click of the same column.
        /// </summary>
        public static void SortListView(object pSender, int pColumn, dataType pType)
        {
            ListView lListView = pSender as ListView;
            if (lListView == null)
                return;
            FennolioListViewSorterClass lCurrent = lListView.ListViewItemSorter as FennolioListViewSorterClass;
            bool lSameItems = lCurrent != null && lCurrent.mItemCount == lListView.Items.Count
                && lCurrent.mFirstItem == (lListView.Items.Count > 0 ? lListView.Items[0] : null);
            SortOrder lOrder = (lSameItems && lCurrent.mColumn == pColumn && lCurrent.mOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            FennolioListViewSorterClass lSorter = new FennolioListViewSorterClass(pColumn, pType, lOrder);
            lListView.ListViewItemSorter = lSorter;
            lListView.Sort();
            lSorter.mItemCount = lListView.Items.Count;
            lSorter.mFirstItem = lListView.Items.Count > 0 ? lListView.Items[0] : null;
        }

        public int Compare(object x, object y)
        {
            string lX = getText(x as ListViewItem), lY = getText(y as ListViewItem);
            int lResult;
            switch (mType)
            {
                case dataType.Int:
                case dataType.Decimal:
                case dataType.bit:
                    lResult = toDecimal(lX).CompareTo(toDecimal(lY));
                    break;
                case dataType.Date:
                case dataType.DateTime:
                    lResult = toDate(lX).CompareTo(toDate(lY));
                    break;
                default:
                    lResult = string.Compare(lX, lY, StringComparison.CurrentCultureIgnoreCase);
                    break;
            }
            return mOrder == SortOrder.Descending ? -lResult : lResult;
        }

        private string getText(ListViewItem pItem)
        {
            if (pItem == null || mColumn < 0 || mColumn >= pItem.SubItems.Count)
                return string.Empty;
            return pItem.SubItems[mColumn].Text ?? string.Empty;
        }

        /// <summary>Text that is not a number (currency symbols and group separators aside) sorts first.</summary>
        private static decimal toDecimal(string pText)
        {
            string lText = pText.Trim();
            int lStart = 0;
            while (lStart < lText.Length && !char.IsDigit(lText[lStart]) && lText[lStart] != '-' && lText[lStart] != '.') lStart++;
            decimal lValue;
            if (decimal.TryParse(lText.Substring(lStart), NumberStyles.Any, CultureInfo.CurrentCulture, out lValue)) return lValue;
            if (pText.Trim().Equals("true", StringComparison.OrdinalIgnoreCase)) return 1;
            return decimal.MinValue;
        }

        private static System.DateTime toDate(string pText)
        {
            System.DateTime lValue;
            return System.DateTime.TryParse(pText, CultureInfo.CurrentCulture, DateTimeStyles.None, out lValue) ? lValue : System.DateTime.MinValue;
        }
    }
}
