/*
 * Describes one grouping: the data field whose value change starts a new group, and whether each
 * new group should begin a new page. SimpleGridExecuteContext reads the field from each leading
 * group row to build its group levels.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
    public class GroupDesc
    {
        private string _field;//分组字段 
        private bool _isDividePageWhenDifferent;

        public void setGroupField(string groupField)
        {
            _field = groupField;
        }

        public string getGroupField()
        {
            return _field;
        }

        /// <summary>
        /// 是否每组都开始新的一页
        /// </summary>
        /// <param name="isflag"></param>
        public void setDividePageWhenDifferent(bool isflag)
        {
            _isDividePageWhenDifferent = isflag;
        }

        public bool isDividePageWhenDifferent()
        {
            return _isDividePageWhenDifferent;
        }
    }
}
