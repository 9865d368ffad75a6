/*
 * Drives periodic loading with a System.Threading.Timer. Start creates the timer once, each tick
 * calls the handler's DoLoad, and Dispose drops the handler and releases the timer. The handler
 * can be given in the constructor or later through SetLoadHanlder.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 程序集定时加载类
    /// </summary>
    public class AssemblLoadTimer : IAssemblLoadTimer, IDisposable
    {
        #region 属性
        
        private TimeSpan _periodTimeSpan;
        /// <summary>
        /// 执行Load的时间间隔
        /// </summary>
        protected TimeSpan PeriodTimeSpan
        {
            get { return _periodTimeSpan; }
        }

        /// <summary>
        /// 需要执行Load代码
        /// </summary>
        private Timer _timer;

        private IAssemblLoadHandler _assemblLoadHandler;
        #endregion

        #region 构造方法

        /// <summary>
        /// 
        /// </summary>
        /// <param name="periodTimeSpan"></param>
        public AssemblLoadTimer(TimeSpan periodTimeSpan)
            : this(periodTimeSpan, null)
        {

        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="periodTimeSpan"></param>
        /// <param name="assemblLoadHandler"></param>
        public AssemblLoadTimer(TimeSpan periodTimeSpan, IAssemblLoadHandler assemblLoadHandler)
        {
            this._periodTimeSpan = periodTimeSpan;
            this._assemblLoadHandler = assemblLoadHandler;
        }

        #endregion

        #region IAssemblLoadTimer 成员

        /// <summary>
        /// 
        /// </summary>
        public void Start()
        {
            if (_timer == null)
            {
                // The first tick fires half a second after Start and then once per period.
                // Callbacks run on thread-pool threads and can overlap if a load lasts longer than
                // the period.
                _timer = new Timer(new TimerCallback(TimerLoad), null, new TimeSpan(0, 0, 0, 0, 500), this.PeriodTimeSpan);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Stop()
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="assemblLoadHandler"></param>
        public void SetLoadHanlder(IAssemblLoadHandler assemblLoadHandler)
        {
            // A new handler takes effect from the next tick, since each tick reads the field anew.
            this._assemblLoadHandler = assemblLoadHandler;
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            // The handler is cleared before the timer is disposed, so a callback still queued
            // finds null and does nothing.
            this._assemblLoadHandler = null;
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }

        }

        #endregion

        #region 私有方法
        private void TimerLoad(object obj)
        {
            // Reading the field into a local once means a concurrent Dispose that nulls the field
            // cannot cause a null call between the check and DoLoad.
            IAssemblLoadHandler handler = this._assemblLoadHandler;
            if (handler != null)
            {
                handler.DoLoad();
            }
        }
        #endregion
    }
}
