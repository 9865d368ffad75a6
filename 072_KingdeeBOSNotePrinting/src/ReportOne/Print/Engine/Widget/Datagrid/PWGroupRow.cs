/*
 * A data grid row of type 1 for a group level. It holds whether the row appears on every page,
 * whether blank rows are hidden, and a group description that is created on first read if none was
 * set.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
	public class PWGroupRow : AbstractPWDataGridRow
	{
        private bool _isAppearEveryPage;
        private GroupDesc _groupDesc;
        private bool _isHideBlankRow;
		
        public PWGroupRow():base()
        {
        }

        public PWGroupRow(int size):base(size)
        {
        }

        public override int getRowType()
        {
            return 1;
        }

        public void setAppearEveryPage(bool flag)
        {
            _isAppearEveryPage = flag;
        }

        public bool isAppearEveryPage()
        {
            return _isAppearEveryPage;
        }

        public bool IsHideBlankRow
        {
            get { return _isHideBlankRow; }
            set { _isHideBlankRow = value; }
        }

        public void setGroupDesc(GroupDesc desc)
        {
            _groupDesc = desc;
        }

        /// <summary>
        /// Lazily creates and keeps a GroupDesc, so callers never receive null, even after
        /// setGroupDesc(null).
        /// </summary>
        public GroupDesc getGroupDesc()
        {
            if (_groupDesc == null)
            {
                _groupDesc = new GroupDesc();
            }
            return _groupDesc;
        }

        public override IPrintWidget Copy()
        {
            // The base copy is cast back to PWGroupRow, and the appear-every-page flag is then set
            // on it.
            PWGroupRow other = (PWGroupRow)base.Copy();
            other.setAppearEveryPage(isAppearEveryPage());
            return other;
        }
    }
}
