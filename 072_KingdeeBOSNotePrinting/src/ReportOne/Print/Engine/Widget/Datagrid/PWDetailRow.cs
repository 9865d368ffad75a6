/*
 * A data grid row of type 2 that holds per-row print settings: a repeat-at-page count, an
 * auto-adjust-rows flag and a whole-row form-feed flag used during pagination, each kept in a
 * plain field behind accessors.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
	public class PWDetailRow : AbstractPWDataGridRow
	{
        /// <summary>
        /// Starts at 0 and is stored exactly as given, with no range check.
        /// </summary>
        private int _repeatAtPage = 0;
	    private bool isAutoAdjustRows;
        private bool isWholeRowFormFeedWhilePagination;
		
        public PWDetailRow() : base()
        {
        }

        public PWDetailRow(int size):base(size)
        {
        }

        public override int getRowType()
        {
            return 2;
        }

        public void setRepeatAtPage(int times)
        {
            _repeatAtPage = times;
        }

        public int getRepeatAtPage()
        {
            return _repeatAtPage;
        }

        public bool IsAutoAdjustRows
        {
            get { return isAutoAdjustRows; }
            set { isAutoAdjustRows = value; }
        }

        public override IPrintWidget Copy()
        {
            // The base copy is cast back to PWDetailRow, so base.Copy must produce an instance of
            // the runtime type; the form-feed flag is then set on it.
            var other = (PWDetailRow)base.Copy();
            other.WholeRowFormFeedWhilePagination = this.WholeRowFormFeedWhilePagination;
            return other;
        }

        public bool WholeRowFormFeedWhilePagination
        {
            get { return isWholeRowFormFeedWhilePagination; }
            set { isWholeRowFormFeedWhilePagination = value; }
        }
    }
}
