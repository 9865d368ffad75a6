/*
 * Event data for a focused-row change in a KDPropertyGridExt. The constructor records the grid and
 * the focused row index, and both remain settable afterwards.
 */
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using Kingdee.BOS.Util;
using System;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDPropertyGridExtFocusedRowChangedEventArgs : EventArgs
    {

        /// <summary>
        /// Backing field for FocusedRow. The constructor writes it directly instead of going
        /// through the property.
        /// </summary>
        private int iFocusedRow;
        /// <summary>
        /// 当前行
        /// </summary>
        public int FocusedRow
        {
            get { return iFocusedRow; }
            set { iFocusedRow = value; }
        }
        /// <summary>
        /// 属性网格
        /// </summary>
        public KDPropertyGridExt PropertyGridExt { get; set; }

        public KDPropertyGridExtFocusedRowChangedEventArgs(KDPropertyGridExt propertyGridExt, int iRow)
        {
            PropertyGridExt = propertyGridExt;
            iFocusedRow = iRow;
        }


    }

}
