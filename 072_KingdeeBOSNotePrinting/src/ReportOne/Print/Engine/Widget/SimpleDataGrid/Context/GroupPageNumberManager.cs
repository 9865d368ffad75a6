/*
 * Numbers pages within a group and builds keys that identify one occurrence of a group.
 * registGroupStart records the page where a level's group began and draws a new random key for
 * that level. getGroupPageNumber counts pages from that start. createWaitingKey joins the level's
 * current random key, the level and the grid ID, so each restart of a group yields a different
 * key.
 */
using System;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context
{
    public class GroupPageNumberManager
    {
        private int[] _pageNumbersOfGroupStart;
        private string[] _dynamicGroupKey;
        private int _currentLevel;
        private string _currentWaitingKey;
        private Random random;

        public GroupPageNumberManager(int levels)
        {
            // Valid levels are 0..levels-1; SimpleGridExecuteContext passes its group level count
            // plus one.
            _pageNumbersOfGroupStart = new int[levels];
            _dynamicGroupKey = new string[levels];
            random = new Random();
        }

        public void registGroupStart(int level, int pageIndex)
        {
            _pageNumbersOfGroupStart[level] = pageIndex;
            _dynamicGroupKey[level] = random.Next().ToString();
        }

        /// <summary>
        /// One-based. A group that started on page index 3 gives 1 on page 3 and 3 on page 5. For a
        /// level never registered, the start is 0 and the result is pageIndex + 1.
        /// </summary>
        public int getGroupPageNumber(int level, int pageIndex)
        {
            return (pageIndex - _pageNumbersOfGroupStart[level] + 1);
        }

        public void setCurrentLevel(int level)
        {
            _currentLevel = level;
        }

        public int getCurrentLevel()
        {
            return _currentLevel;
        }

        public void setCurrentWaitingKey(string key)
        {
            _currentWaitingKey = key;
        }

        public string getCurrentWaitingKey()
        {
            return _currentWaitingKey;
        }

        public string createWaitingKey(PWSimpleDataGrid grid, int level)
        {
            StringBuilder buf = new StringBuilder();
            // Produces "<random number>_level:<level>@<grid ID>". Before registGroupStart runs for
            // that level, the random part is null and appends nothing.
            buf.Append(_dynamicGroupKey[level]);
            buf.Append("_level:");
            buf.Append(level);
            buf.Append("@");
            buf.Append(grid.ID);

            return buf.ToString();
        }
    }
}
