/*
 * Defines the two grid row kinds. Detail rows report ROWTYPE_DETAIL and carry a repeat-at-page
 * count and an auto-adjust flag. Group rows report ROWTYPE_GROUP and carry an appear-every-page
 * flag and a group description.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Stat;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
    public class PWSimpleDetailRow : AbstractPWSimpleDataGridRow
    {

        private bool isAutoAdjustRows;
        public override int getRowType()
        {
            return ROWTYPE_DETAIL;
        }

        /// <summary>
        /// Read and written only through setRepeatAtPage and getRepeatAtPage; it starts at zero.
        /// </summary>
        private int _repeatAtPage = 0;

        public PWSimpleDetailRow()
        {
        }

        public PWSimpleDetailRow(int size) : base(size)
        {
        }

        public void setRepeatAtPage(int times)
        {
            _repeatAtPage = times;
        }

        public int getRepeatAtPage()
        {
            return _repeatAtPage;
        }

        public bool IsAutoAdjustRows { get => isAutoAdjustRows; set => isAutoAdjustRows = value; }

        public override IPrintWidget Copy()
        {
            // Adds nothing beyond base.Copy apart from casting the result to the detail row type.
            PWSimpleDetailRow detailRow = (PWSimpleDetailRow)base.Copy();
            return detailRow;
        }
    }

    public class PWGroupRow : AbstractPWSimpleDataGridRow
    {
        private bool _isAppearEveryPage = false;
        public override int getRowType()
        {
            return ROWTYPE_GROUP;
        }
        private GroupDesc _groupDesc;

        public PWGroupRow()
        {
        }

        public PWGroupRow(int size) : base(size)
        {
        }

        public void setAppearEveryPage(bool flag)
        {
            _isAppearEveryPage = flag;
        }

        public bool isAppearEveryPage()
        {
            return this._isAppearEveryPage;
        }

        public void setGroupDesc(GroupDesc desc)
        {
            _groupDesc = desc;
        }

        public GroupDesc getGroupDesc()
        {
            // Created on first access, so callers always receive a description, even when none was
            // set.
            if (_groupDesc == null)
            {
                _groupDesc = new GroupDesc();
            }
            return _groupDesc;
        }

        public override IPrintWidget Copy()
        {
            PWGroupRow groupRow = (PWGroupRow)base.Copy();
            // The copy gets the appear-every-page flag set explicitly after base.Copy.
            groupRow.setAppearEveryPage(isAppearEveryPage());
            return groupRow;
        }

    }
}
