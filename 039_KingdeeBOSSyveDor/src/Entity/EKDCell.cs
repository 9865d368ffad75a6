/*
 * Represents one spreadsheet cell by row, column and text, marked serializable and for hot update.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.Entity
{
    [Serializable]
    [HotUpdate]
    public class EKDCell
    {
        public int Row
        {
            get;
            set;
        }

        public int Column
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves Row and Column at 0 and Text null until the properties are set.
        /// </summary>
        public EKDCell()
        {
        }

        public EKDCell(int row, int column, string text)
        {
            Row = row;
            Column = column;
            Text = text;
        }
    }
}
