/*
 * Orders ListView items by the text of one sub-item column, compared case-insensitively. A caller
 * sets SortColumn and Order, and Compare then asks compareColumn for the comparison and keeps or
 * negates its sign according to Order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MineLia
{
    /// <summary>
    /// リストビューのカラムソーター
    /// 選択カラムのサブアイテム文字列を大文字小文字を区別せずに比較する。
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        protected int _columnToSort = 0;
        protected SortOrder _orderOfSort = SortOrder.None;
        protected CaseInsensitiveComparer _objectCompare = new CaseInsensitiveComparer();

        public int SortColumn
        {
            get { return _columnToSort; }
            set { _columnToSort = value; }
        }

        public SortOrder Order
        {
            get { return _orderOfSort; }
            set { _orderOfSort = value; }
        }

        public int Compare(object x, object y)
        {
            // Both arguments must be ListViewItem, or the cast throws.
            int result = compareColumn((ListViewItem)x, (ListViewItem)y);
            if (_orderOfSort == SortOrder.Ascending)
            {
                return result;
            }
            if (_orderOfSort == SortOrder.Descending)
            {
                return -result;
            }
            // With Order None every pair compares as equal (0).
            return 0;
        }

        protected virtual int compareColumn(ListViewItem listViewX, ListViewItem listViewY)
        {
            // Example: "bob" against "Carol" compares b with c and gives a negative result, so
            // ascending yields alice,bob,Carol and descending yields Carol,bob,alice. Each item
            // needs at least SortColumn+1 sub-items, or the index throws.
            return _objectCompare.Compare(listViewX.SubItems[_columnToSort].Text, listViewY.SubItems[_columnToSort].Text);
        }
    }
}
