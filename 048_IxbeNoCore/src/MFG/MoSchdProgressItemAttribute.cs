/*
 * Attribute for methods or classes that pairs a progress message with a numeric progress value;
 * known message codes are replaced by localized text and any other message is kept as given.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.MFG
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class MoSchdProgressItemAttribute: Attribute
    {
        private Dictionary<string, string> dicProgressMessages;
        public MoSchdProgressItemAttribute(string message,string value)
        {
            dicProgressMessages = new Dictionary<string, string>();
            // The code table must be filled before the lookup below, or every code would fall
            // through unchanged.
            InitialProgressMessages();
            string msg = string.Empty;
            // TryGetValue sets msg to null on a miss, so a code such as "P0002" gets its localized
            // text while an unknown message such as "Done" is kept as is.
            dicProgressMessages.TryGetValue(message, out msg);
            if (msg == null || msg == "")
            {
                msg = message;
            }
            this.Message = msg;
            decimal proValue = new decimal(0);
            // On a failed parse proValue is left at 0, so "50" gives 50 and "abc" gives 0.
            decimal.TryParse(value,out proValue);
            this.ProgressValue = proValue;
        }

        public string Message { get; private set; }
        public decimal ProgressValue { get; private set; }

        private void InitialProgressMessages()
        {
            this.dicProgressMessages.Add("P0001", ResManager.LoadKDString("正在进行数据校验...", "002405000002971", SubSystemType.MFG));
            this.dicProgressMessages.Add("P0002", ResManager.LoadKDString("正在加载基础资料...", "002405000002972", SubSystemType.MFG));
            this.dicProgressMessages.Add("P0003", ResManager.LoadKDString("正在进行排程处理...", "002405000002973", SubSystemType.MFG));
        }


    }
}
