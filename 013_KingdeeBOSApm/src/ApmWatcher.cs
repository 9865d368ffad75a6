/*
 * Disposable scope for timing a block by hand. When tracing is on, construction opens a trace
 * record on the current thread, and Dispose closes it through ApmDataProcess.FinishApmLog or by
 * adding it to the thread's ApmCollecter aggregate. The constructor pushes the record id onto
 * LinkIds and Dispose pops the top, so scopes must be disposed on the creating thread in nested
 * order.
 */
using System;
using System.Reflection;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class ApmWatcher : IDisposable
    {
        private bool _isOpenApm;
        private DispatcherSegmentContext _ctxDispatcher;
        public string ClassName { get; set; }

        public string MethodName { get; set; }

        public DateTime StartTime { get; set; }
        internal ApmCollecter ApmCollecter { get; set; }

        public ApmWatcher(MethodBase method, string customData = null) : this(method.DeclaringType.FullName, method.Name, customData, false)
        {
        }

        public ApmWatcher(MethodBase method, bool isApmCollecter, string customData = null) : this(method.DeclaringType.FullName, method.Name, customData, isApmCollecter)
        {
        }
        public ApmWatcher(string className, string methodName, string customData, bool isApmCollecter = false)
        {
            this.StartTime = DateTime.Now;
            this.ClassName = className;
            this.MethodName = methodName;

            // The decision is made once here, and Dispose acts on it even if tracing is switched
            // off in the meantime.
            if (ApmConfig.IsOpenApm())
            {
                _isOpenApm = true;
                if (isApmCollecter)
                    this.ApmCollecter = ApmConfig.Config.ApmCollecter;
                ApmTaskWatcher.StartCheckThread();
                _ctxDispatcher = ApmDataProcess.CreateApmContext(ClassName, MethodName, customData);
                // Backdates the record to StartTime, which was taken before the tracing checks.
                _ctxDispatcher.MonitorData.BeginTime = StartTime;
                _ctxDispatcher.MonitorData.IsHasApmCollecter = this.ApmCollecter != null;
                if (!isApmCollecter)
                    ApmTaskWatcher.AddTask(_ctxDispatcher);
            }
        }

        public void UpdateCustomData(string customData)
        {
            if (_ctxDispatcher != null)
                _ctxDispatcher.MonitorData.Data = customData;
        }

        public void Dispose()
        {
            if (_isOpenApm)
            {
                if (this.ApmCollecter != null)
                {
                    // ApmCollecter.AddTask measures elapsed time from BeginTime to now itself;
                    // EndTime is only stamped on the record.
                    _ctxDispatcher.MonitorData.EndTime = DateTime.Now;
                    this.ApmCollecter.AddTask(_ctxDispatcher);
                }
                else
                    ApmDataProcess.FinishApmLog(_ctxDispatcher);

                if (ApmConfig.Config != null && ApmConfig.Config.LinkIds != null)
                {
                    string fid;
                    ApmConfig.Config.LinkIds.TryPop(out fid);
                }
            }
        }
    }
}
