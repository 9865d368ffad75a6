using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill
{
    /// <summary>
    /// 携带(取数)失败信息: the messages a conversion leaves with each target bill's data object
    /// when a carry-over scheme took no data (ConvertRuleElement.EnabledTakeFailTip); the bill
    /// shows them after the push (ConvertTrackerEdit.ShowPushResultMessage). Kept per data object
    /// only while that object lives.
    /// </summary>
    public static class ConvertTakeHelper
    {
        private static readonly ConditionalWeakTable<DynamicObject, List<string>> _takeFailMsgs = new ConditionalWeakTable<DynamicObject, List<string>>();

        /// <summary>
        /// Records one take-fail message for the target data object.
        /// </summary>
        public static void AddTakeFailMsg(DynamicObject dataObject, string message)
        {
            if (dataObject == null || string.IsNullOrWhiteSpace(message))
            {
                return;
            }
            List<string> msgs = _takeFailMsgs.GetOrCreateValue(dataObject);
            lock (msgs)
            {
                msgs.Add(message);
            }
        }

        /// <summary>
        /// The recorded messages, one per line ("" when none); remove drops them once read, so
        /// they are shown a single time.
        /// </summary>
        public static string GetTakeFailMsg(DynamicObject dataObject, bool remove)
        {
            List<string> msgs;
            if (dataObject == null || !_takeFailMsgs.TryGetValue(dataObject, out msgs))
            {
                return string.Empty;
            }
            string text;
            lock (msgs)
            {
                text = string.Join("\r\n", msgs);
            }
            if (remove)
            {
                _takeFailMsgs.Remove(dataObject);
            }
            return text;
        }
    }
}
