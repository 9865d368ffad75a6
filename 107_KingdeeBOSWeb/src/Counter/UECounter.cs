// Kingdee.BOS.Web (own logic): the user-experience counter of one session: the timed calls (CounterInfo)
// and which page each page was opened from, kept until Commit writes them to the log.
using System.Collections.Generic;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Web.Counter
{
    public class UECounter
    {
        private readonly object sync = new object();

        private readonly List<CounterInfo> counters = new List<CounterInfo>();

        private readonly Dictionary<string, string> prePageKeys = new Dictionary<string, string>();

        public UECounter(Context ctx)
        {
            this.Context = ctx;
        }

        public Context Context { get; private set; }

        public void Add(CounterInfo counterInfo)
        {
            lock (sync)
            {
                string pre;
                if (counterInfo.PageId != null && prePageKeys.TryGetValue(counterInfo.PageId, out pre) && counterInfo.PreFunctionKey == null)
                {
                    counterInfo.PreFunctionKey = pre;
                }
                counters.Add(counterInfo);
            }
        }

        /// <summary>Records that the page counterKey was reached from the page preCounterKey.</summary>
        public void RecordPagePreCounterKey(string counterKey, string preCounterKey)
        {
            lock (sync)
            {
                prePageKeys[counterKey] = preCounterKey;
            }
        }

        /// <summary>Writes the pending counters to the log and empties the list.</summary>
        public void Commit()
        {
            List<CounterInfo> pending;
            lock (sync)
            {
                pending = new List<CounterInfo>(counters);
                counters.Clear();
            }
            foreach (CounterInfo c in pending)
            {
                Logger.Info("UECounter", string.Format("{0}\t{1}\t{2}\t{3}\t{4}", this.Context == null ? 0 : this.Context.UserId, c.PageId, c.FunctionKey, c.PreFunctionKey, c.ProcessTime));
            }
        }
    }
}
