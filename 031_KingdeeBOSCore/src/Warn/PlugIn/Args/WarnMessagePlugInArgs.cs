/*
 * Defines the event argument objects handed to warning plug-ins: the parsed cycle and schedule, a
 * parsed condition with a filter that plug-ins may set, and the data shown in a warning preview.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Warn.Cycle;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.PlugIn.Args
{
    public class AfterParseWarnCycleEventArgs : EventArgs
    {
        public IWarnCycle WarnCycle { get; private set; }
        public WarnSchedule WarnSchedule { get; private set; }
        public AfterParseWarnCycleEventArgs(WarnSchedule warnSchedule, IWarnCycle warnCycle)
        {
            this.WarnSchedule = warnSchedule;
            this.WarnCycle = warnCycle;
        }

    }

    public class AfterWarnConditionParseArgs : WarnEventArgs
    {
        /// <summary>
        /// Passes null to the base class, so no solution data or context is supplied on this path.
        /// </summary>
        public AfterWarnConditionParseArgs(WarnCondition warnCondition)
            : base(null)
        {
            this.WarnCondition = warnCondition;
        }
        public AfterWarnConditionParseArgs(WarnCondition warnCondition, WarnSoultionData warnSoultionData, Context ctx)
            : base(warnSoultionData, ctx)
        {
            this.WarnCondition = warnCondition;
        }
        public WarnCondition WarnCondition { get; private set; }

        public string Filter { get; set; }
    }

    public class ShowWarnMessageEventArgs : EventArgs
    {
        public List<WarnMessageDataKeyValue> MsgDataKeyValueList { get; set; }
        /// <summary>
        /// Plug-ins set this to keep the proxy from passing the arguments to later plug-ins.
        /// </summary>
        public bool IsShowByPlugIn { get; set; }
        /// <summary>
        /// Null or whitespace strings are skipped, and a null array leaves the list empty. Example:
        /// {"F1":"a"}, " " and null produce one entry holding F1=a.
        /// </summary>
        public ShowWarnMessageEventArgs(string[] keyValueStrList,IOperationResult result)
        {
            Result = result;
            MsgDataKeyValueList = new List<WarnMessageDataKeyValue>();
            if (keyValueStrList != null)
            {
                foreach (var datakeyValue in keyValueStrList)
                {
                    if (string.IsNullOrWhiteSpace(datakeyValue))
                        continue;
                    MsgDataKeyValueList.Add(new WarnMessageDataKeyValue(datakeyValue));
                }
            }

            Result = result;
        }

        public IOperationResult Result { get; set; }
    }
}
