/*
 * Holds one grouping level's settings: the field to group on, whether to start a new page when its
 * value changes, and whether to restart page numbering at that point.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
    public class GroupDesc
    {
        /// <summary>
        /// Null until setGroupField is called; both flags default to false.
        /// </summary>
        private string _field;
        private bool _isDividePageWhenDifferent;

        // 分组不同时重新编页码
        private bool isNewPageNumberWhenDifferentGroup;

        public void setGroupField(string groupField)
        {
            _field = groupField;
        }

        public string getGroupField()
        {
            return _field;
        }

        public void setDividePageWhenDifferent(bool isflag)
        {
            _isDividePageWhenDifferent = isflag;
        }

        public bool isDividePageWhenDifferent()
        {
            return _isDividePageWhenDifferent;
        }

        public void SetNewPageNumberWhenDifferentGroup(bool isNewPageNumber)
        {
            isNewPageNumberWhenDifferentGroup = isNewPageNumber;
        }

        public bool isNewPageNumberWhenDifferent()
        {
            return isNewPageNumberWhenDifferentGroup;
        }
    }
}
