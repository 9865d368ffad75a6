/*
 * Buffers the grid rows output since the last accept and records, per group level, whether detail
 * content or a tail group row was seen. isIllogical uses these to judge which levels would give an
 * unreasonable result by two principles; accept empties the buffer and clears the flags from a
 * given level upward.
 */
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context
{
    public class TemporaryOutput
    {
        private bool[] _isContainsDetail;
        private bool[] _isContainsTailGroup;
        private IList _listOutputs = new ArrayList();

        public TemporaryOutput(int levels)
        {
            _isContainsDetail = new bool[levels];
            _isContainsTailGroup = new bool[levels];
        }

        /// <summary>
        /// Returns one flag per level; with an empty buffer every flag is false.
        /// </summary>
        public bool[] isIllogical()
        {
            bool[] result = new bool[_isContainsDetail.Length];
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

        private bool isIllogical_Principle_1(int level)
        {
            /*
             * 原则：
             * 该level没有被Detail包围
             * 也没有被尾部的Group包围（比如该level的group被反向群组，那么尾部肯定有level
             * 但是我们没有遇到它）
             * 并且level必须是总是出现在Page Header、Page Footer或者有可重复出现的（否则是不合理的情况）
             * 并且该level至少在缓存中出现过一次（否则不判定）
             */
            if ((!_isContainsDetail[level]) &&
                (!_isContainsTailGroup[level]))
            {
                bool allAppearEveryPage = true;
                bool anyAppearEveryPage = false;
                for (int i = _listOutputs.Count - 1; i >= 0; i--)
                {
                    // The cast relies on this level having no detail flag. Adding any detail row
                    // sets that flag on every level, so the buffer then holds no detail rows.
                    PWGroupRow row = (PWGroupRow)_listOutputs[i];
                    if (row.getGroupLevel() == level)
                    {
                        anyAppearEveryPage = true;
                        if (!row.isAppearEveryPage())
                        {
                            allAppearEveryPage = false;
                            break;
                        }
                    }
                }

                // True only if the level was buffered at least once and every occurrence appears
                // on every page; the first occurrence that does not ends the scan with false.
                if (anyAppearEveryPage && allAppearEveryPage)
                {
                    return true;
                }
            }

            return false;
        }

        private bool isIllogical_Principle_2(int level)
        {
            /*
             * 原则：
             * 该level没有被Detail包围，并且有类似Key的东西与Head挂钩
             */
            if ((!_isContainsDetail[level]) &&
                (_isContainsTailGroup[level]))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Levels below the given level keep their flags.
        /// </summary>
        public void accept(int level)
        {
            _listOutputs.Clear();
            markContaines(_isContainsDetail, level, false);
            markContaines(_isContainsTailGroup, level, false);
        }

        public void addRow(AbstractPWSimpleDataGridRow row)
        {
            _listOutputs.Add(row);
            if (row.getRowType() == AbstractPWSimpleDataGridRow.ROW_DETAIL)
            {
                markContainsDetail();
            }
        }

        public void markContainsDetail()
        {
            markContaines(_isContainsDetail, 0, true);
        }

        /// <summary>
        /// Marks only the given level, whereas detail content marks every level.
        /// </summary>
        public void markContainsTailGroup(int level)
        {
            _isContainsTailGroup[level] = true;
        }

        public int getOutputsSize()
        {
            return _listOutputs.Count;
        }

        /// <summary>
        /// Sets target[level] through the last entry; with level 0 this covers every level.
        /// </summary>
        private void markContaines(bool[] target, int level, bool state)
        {
            for (int i = target.Length - 1; i >= level; i--)
            {
                target[i] = state;
            }
        }
    }
}
