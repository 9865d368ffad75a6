/*
 * Buffers the grid rows output since the last accept, together with per-level flags saying whether
 * a detail row or a tail group was seen, and checks each level against two rules. addRow and
 * markContainsTailGroup set the flags, and isIllogical reads them together with the buffer.
 * accept(level) empties the buffer and clears the flags for that level and every deeper level,
 * meaning every higher index.
 */
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context
{
    public class TemporaryOutput
    {
        /// <summary>
        /// Per level; every entry is set at once when any detail row is added.
        /// </summary>
        private bool[] _isContainsDetail;
        private bool[] _isContainsTailGroup;
        /// <summary>
        /// Rows are kept in insertion order; getOutputsSize reports how many are buffered.
        /// </summary>
        private IList _listOutputs = new ArrayList();

        /// <summary>
        ///   根据分组级数进行初始化
        /// </summary>
        /// <param name="levels">分组级数</param>
        public TemporaryOutput(int levels)
        {
            _isContainsDetail = new bool[levels];
            _isContainsTailGroup = new bool[levels];
        }

        /// <summary>
        ///   获取不合理的分组
        /// </summary>
        public bool[] isIllogical()
        {
            var result = new bool[_isContainsDetail.Length];
            // With nothing buffered, no level is reported, whatever the flags say.
            if (_listOutputs.Count == 0)
            {
                return result;
            }
            for (int i = _isContainsDetail.Length - 1; i >= 0; i--)
            {
                result[i] = isIllogical_Principle_1(i) || isIllogical_Principle_2(i);
            }
            return result;
        }

        /// <summary>
        ///   合法性原则1 分组中没有明细和尾部分组的情况下，分组中的所有分组页头在页面上必须浮动
        /// </summary>
        /// <param name="level">分组下标</param>
        /// <returns>true/false</returns>
        private bool isIllogical_Principle_1(int level)
        {
            // Applies only to a level with neither detail nor tail group. The level is then
            // reported when the buffer holds at least one row of that level and each such row
            // appears on every page; a level with no buffered rows is not reported.
            if (!_isContainsDetail[level] && !_isContainsTailGroup[level])
            {
                var isOK = true;
                var isContain = false;
                for (var i = _listOutputs.Count - 1; i >= 0; i--)
                {
                    var row = (PWGroupRow)_listOutputs[i];
                    if (row.getGroupLevel() == level)
                    {
                        isContain = true;
                        if (!row.isAppearEveryPage())
                        {
                            isOK = false;
                            break;
                        }
                    }
                }
                if (isContain && isOK)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///   合法性原则2 分组内没有详细，有尾部分组时，上次分栏中必须有该分组内详细
        /// </summary>
        /// <param name="level">分组下标</param>
        /// <returns>true/false</returns>
        private bool isIllogical_Principle_2(int level)
        {
            // Reported whenever a tail group was marked for the level but no detail was.
            if (!_isContainsDetail[level] && _isContainsTailGroup[level])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///   清除缓冲区
        /// </summary>
        public void accept(int level)
        {
            // The buffer is cleared entirely, but flags are reset only from level upward: with
            // three levels, accept(1) resets levels 1 and 2 and keeps level 0.
            _listOutputs.Clear();
            markContaines(_isContainsDetail, level, false);
            markContaines(_isContainsTailGroup, level, false);
        }

        /// <summary>
        ///   增加输出行，明细行时标记含有明细
        /// </summary>
        /// <param name="row"></param>
        public void addRow(AbstractPWDataGridRow row)
        {
            _listOutputs.Add(row);
            // Row type 2 marks a detail row; rows of other types are buffered without changing any
            // flag.
            if (row.getRowType() == 2) // 明细行
            {
                markContainsDetail();
            }
        }

        /// <summary>
        ///   标记临时缓存中已经有了明细
        /// </summary>
        public void markContainsDetail()
        {
            markContaines(_isContainsDetail, 0, true);
        }

        /// <summary>
        ///   设置分组中含有尾部分组
        /// </summary>
        /// <param name="level"></param>
        public void markContainsTailGroup(int level)
        {
            // Unlike detail marking, this sets only the given level.
            _isContainsTailGroup[level] = true;
        }

        /// <summary>
        ///  缓冲区还真实记录了多少行
        /// </summary>
        /// <returns></returns>
        public int getOutputsSize()
        {
            return _listOutputs.Count;
        }

        /// <summary>
        ///   将下标大于等于level的标记设置为state
        /// </summary>
        /// <param name="target"></param>
        /// <param name="level"></param>
        /// <param name="state"></param>
        private void markContaines(bool[] target, int level, bool state)
        {
            for (int i = target.Length - 1; i >= level; i--)
            {
                target[i] = state;
            }
        }
    }
}
