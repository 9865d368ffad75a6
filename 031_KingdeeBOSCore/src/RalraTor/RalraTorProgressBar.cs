/*
 * A node in a tree of progress bars whose percent value can include the progress of one active
 * child at a time. Next advances the active child until it ends and only then this node by its
 * step; AddNextChildProgressAction ends the previous child, folds its full share into
 * ProgressValue and makes the new one active. GetCurrent adds the active child's scaled progress
 * through ComputeProgessValue, which keeps the total at 99 until the node ends.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 进度条节点
    /// </summary>
    public class RalraTorProgressBar : IRalraTorProgressBar
    {
        /// <summary>
        /// 当前子节点的进度（如果子节点有下级，还需要递归获取）
        /// </summary>
        public int CurrentChildPercent;
        
        /// <summary>
        /// 非强制标记结束
        /// </summary>
        private bool _isEnd;

        /// <summary>
        /// 当前子节点
        /// </summary>
        public IRalraTorProgressBar CurrentChildProgressBar { get; private set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<IRalraTorProgressBar> Childs { get; private set; }


        /// <summary>
        /// 父节点
        /// </summary>
        public IRalraTorProgressBar Parent { get; set; }


        /// <summary>
        /// 每次Next的步长
        /// </summary>
        protected int Setp { get; private set; }

        /// <summary>
        /// 进度值
        /// </summary>
        public int ProgressValue { get; set; }

        /// <summary>
        /// 进度描述
        /// </summary>
        public string Desc { get; set; }

        public RalraTorProgressBar(string desc) : this(1, desc, 1) 
        { 
        }
        public RalraTorProgressBar(int progressValue, string desc) : this(progressValue, desc, 1) 
        { 
        }
        public RalraTorProgressBar(int progressValue, string desc, int setp) 
        {
            ProgressValue = progressValue;
            Desc = desc;
            _isEnd = false;
            Childs = new List<IRalraTorProgressBar>();

            Setp = setp;
            // A step of zero or less falls back to 1, so Next always moves forward.
            if (setp <= 0)
                Setp = 1;
        }

        public virtual void AddNextChildProgressAction(IRalraTorProgressBar childProgressPar, int percent)
        {
            if (CurrentChildProgressBar != null) 
            {
                // The previous child's whole percent is added on switching, e.g. ProgressValue 10
                // with a 40 percent child becomes 50, capped at 100.
                CurrentChildProgressBar.End();
                //调整
                ProgressValue = ComputeProgessValue(ProgressValue, 100, CurrentChildPercent, true);
            }


            // Parent is only set on RalraTorProgressBar children; other implementations are not
            // linked back.
            if (childProgressPar is RalraTorProgressBar)
            {
                (childProgressPar as RalraTorProgressBar).Parent = this;
            }

            CurrentChildProgressBar = childProgressPar;
            CurrentChildPercent = percent;

            Childs.Add(childProgressPar);
        }

        public virtual void Reset() 
        {
            // Reset keeps the children and the current child.
            ProgressValue = 1;
            _isEnd = false;
        }

        public virtual void Next(string desc) 
        {
            Desc = desc;
            this.Next();
        }

        public virtual void SetDesc(string desc) 
        {
            Desc = desc;
        }

        public virtual void Next() 
        {
            // 调整子节点的进度条，再设置本节点
            if (CurrentChildProgressBar != null && !CurrentChildProgressBar.IsEnd()) 
            {
                // While the active child is running, this node's own value does not move.
                CurrentChildProgressBar.Next();
                return;
            }

            ProgressValue += this.Setp;
            if (Parent != null) 
            {
                Parent.GetCurrent();
            }
        }

        public virtual void End() 
        {
            // 先结束节点
            if (CurrentChildProgressBar != null) 
            {
                CurrentChildProgressBar.End();
            }

            if (Parent != null) 
            {
                Parent.GetCurrent();
            }

            _isEnd = true;
        }
        
        /// <summary>
        /// 判断进度是否已经结束
        /// </summary>
        /// <returns></returns>
        public virtual bool IsEnd() 
        {
            // Only exactly 100 counts as finished, so a value stepped past it, e.g. 99 plus a step
            // of 2, does not end the node.
            return _isEnd || this.ProgressValue == 100;
        }

        /// <summary>
        /// 返回当前进度，如果子节点结束了，返回当前进度值+子节点所占的进度值，这个对于上层网关服务需要返回进度来说，比较方便
        /// </summary>
        public virtual RalraTorProgress GetCurrent() 
        {
            int progressValue = ProgressValue;
            string desc = Desc;

            if (CurrentChildProgressBar != null) 
            {
                // 子节点有进度的情况下
                if (!CurrentChildProgressBar.IsEnd())
                {
                    RalraTorProgress prgress = CurrentChildProgressBar.GetCurrent();
                    // If the child returns null, the child's share is left out and this node's own
                    // values are returned.
                    if (prgress != null)
                    {
                        int childProgressValue = prgress.Value;

                        // Example: ProgressValue 40, child at 60, child percent 50 gives 40 + 30 =
                        // 70.
                        progressValue = ComputeProgessValue(progressValue, childProgressValue, CurrentChildPercent, _isEnd);

                        // 返回子节点的描述信息
                        desc = prgress.Desc;
                        return new RalraTorProgress(){ Value = progressValue, Desc = prgress.Desc};
                    }
                }
                else 
                {
                    //子节点结束时
                    progressValue = ComputeProgessValue(progressValue, 100, CurrentChildPercent, _isEnd);
                }
            }
            // 如果当前为强制结束把进度条调整为100%
            return new RalraTorProgress() { Value = _isEnd ? 100 : progressValue, Desc = desc };
        }

        /// <summary>
        /// 计算进度（非线程安全）
        /// </summary>
        /// <param name="progessValue">当前进度值</param>
        /// <param name="childProgessValue">子节点进度值</param>
        /// <param name="childPercent">所占％</param>
        public virtual int ComputeProgessValue(int progessValue, int childProgessValue, int childPercent, bool isEnd) 
        {
            int p = progessValue;

            // Child values are clamped to 1..100, and an ended child counts as 100.
            if (childProgessValue <= 0)
                childProgessValue = 1;

            if (childProgessValue > 100)
                childProgessValue = 100;

            if(isEnd)
                childProgessValue = 100;

            if (childPercent > 0) 
            {
                // Decimal Math.Round uses banker's rounding, e.g. 15 * 30 / 100 = 4.5 rounds to 4;
                // a child percent of zero or less adds the child value unscaled.
                childProgessValue = (int)Math.Round((childProgessValue * childPercent) / 100.0M, 0);
            }

            p = progessValue + childProgessValue;
            // Until the node ends the sum stops at 99, e.g. 90 + 15 = 105 reports 99; once ended
            // it is capped at 100.
            if (!isEnd && p >= 100)
                p = 99;

            if (p > 100)
                p = 100;

            return p;
        }
    }
}
