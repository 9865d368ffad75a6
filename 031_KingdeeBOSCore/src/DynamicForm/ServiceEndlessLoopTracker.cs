using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Guards the form services against endless loops: services that set values trigger further
    /// services, and a chain that invokes the same service of the same source more often than
    /// KDConfiguration.EndlessLoopMaxTimes is cut off. The state is kept per thread, as a form
    /// request runs on one thread.
    /// </summary>
    public static class ServiceEndlessLoopTracker
    {
        [ThreadStatic]
        private static string _stackOverExpMsg;

        [ThreadStatic]
        private static Dictionary<Tuple<object, object, object>, int> _times;

        /// <summary>
        /// Message of the loop that was cut off; empty while no loop was found.
        /// </summary>
        public static string StackOverExpMsg
        {
            get { return _stackOverExpMsg; }
        }

        /// <summary>
        /// Counts one invocation of the service for the view and source; past the limit the chain
        /// is stopped and the message is shown on the view.
        /// </summary>
        public static void CheckEndlessLoop(IDynamicFormView view, object source, FormBusinessService service)
        {
            if (_times == null)
            {
                _times = new Dictionary<Tuple<object, object, object>, int>();
            }
            Tuple<object, object, object> key = Tuple.Create<object, object, object>(view, source, service);
            int times;
            _times.TryGetValue(key, out times);
            times++;
            _times[key] = times;
            if (times > KDConfiguration.Current.EndlessLoopMaxTimes)
            {
                _stackOverExpMsg = string.Format("表单服务[{0}]被循环调用超过{1}次，已终止执行，请检查服务配置是否存在死循环。",
                    service == null ? string.Empty : service.Name, KDConfiguration.Current.EndlessLoopMaxTimes);
                Logger.Error("BOS", _stackOverExpMsg, null);
                if (view != null)
                {
                    view.ShowErrMessage(_stackOverExpMsg);
                }
            }
        }

        /// <summary>
        /// Forgets the counts of the view and source; once no chain of the view is running any more,
        /// the message is cleared too.
        /// </summary>
        public static void Clear(IDynamicFormView view, object source)
        {
            if (_times == null)
            {
                _stackOverExpMsg = null;
                return;
            }
            foreach (Tuple<object, object, object> key in _times.Keys.Where(k => k.Item1 == view && k.Item2 == source).ToList())
            {
                _times.Remove(key);
            }
            if (!_times.Keys.Any(k => k.Item1 == view))
            {
                _stackOverExpMsg = null;
            }
        }
    }
}
