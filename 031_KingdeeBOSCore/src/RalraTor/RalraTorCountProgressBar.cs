/*
 * Turns a count of finished items into a percentage on a RalraTorProgressBar and refreshes the
 * parent bar after each step.
 */
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 对每个进度增加相同的数量的
    /// </summary>
    public class RalraTorCountProgressBar : RalraTorProgressBar
    {
        /// <summary>
        /// 最大个数
        /// </summary>
        private int _maxCount;

        /// <summary>
        /// 当前个数
        /// </summary>
        private int _currentCountIndex;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="maxCount">最大个数</param>
        /// <param name="desc">描述</param>
        /// <param name="setp">步长</param>
        public RalraTorCountProgressBar(int maxCount, string desc, int setp) : base(1, desc, setp)
        {
            _maxCount = maxCount;
            // Counting starts at 1 here but at 0 after Reset.
            _currentCountIndex = 1;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void  Reset()
        {
            this._currentCountIndex = 0;
            base.Reset();
        }

        /// <summary>
        /// 增加下一个
        /// </summary>
        /// <param name="count">个数</param>
        public void AddNext(int count)
        {
            //当到达最大值的时候设置成100
            if (_currentCountIndex >= _maxCount)
            {
                this.ProgressValue = 100;
            }
            else
            {
                // The value reflects the count before this step is added. With _maxCount 8 and
                // _currentCountIndex 2, it is 2*100/8 = 25; integer division drops any fraction.
                this.ProgressValue = (_currentCountIndex * 100) / _maxCount;
            }
            // The index grows after the value is set. Once it reaches _maxCount, the value stays
            // at 100.
            _currentCountIndex += count;
            if (this.Parent != null)
            {
                // Asks the parent for its current progress after each step. The returned value is
                // not used here.
                this.Parent.GetCurrent();
            }
        }

        /// <summary>
        /// 下一个步骤
        /// </summary>
        public override void Next()
        {
            //当到达最大值的时候设置成100
            if (_currentCountIndex >= _maxCount)
            {
                this.ProgressValue = 100;
            }
            else
            {
                this.ProgressValue = (_currentCountIndex * 100) / _maxCount;
            }
            // Next advances by the Setp step inherited from the base class, whereas AddNext uses
            // the caller's count.
            _currentCountIndex += Setp;
            if (this.Parent != null)
            {
                this.Parent.GetCurrent();
            }
        }

    }
}
