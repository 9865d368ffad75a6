// (written for 048 IxbeNo.Core, namespace IxbeNo.Core.MFG) Attributes that the MRP logic units and data
// policies carry: [MrpProgressItem("P0012", "10")] (progress text code and weight, read by 079
// AbstractMrpProgressObject/AbstractMrpLogicUnit/AbstractMrpDataPolicy as Message/ProgressValue) and
// [StartLog("L0025"), EndLog("L0026")] (log text read by 079 MrpLogUtil as LogContent). Same shape as 048's
// MoSchdProgressItemAttribute; the MRP code tables are in no file, so a code stands for its own text.
using System;

namespace IxbeNo.Core.MFG
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class MrpProgressItemAttribute : Attribute
    {
        public MrpProgressItemAttribute(string message, string value)
        {
            this.Message = message;
            decimal proValue = 0m;
            // A value that does not parse leaves ProgressValue at zero.
            decimal.TryParse(value, out proValue);
            this.ProgressValue = proValue;
        }

        public string Message { get; private set; }
        public decimal ProgressValue { get; private set; }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class StartLogAttribute : Attribute
    {
        public StartLogAttribute(string logContent)
        {
            this.LogContent = logContent;
        }

        public string LogContent { get; private set; }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class EndLogAttribute : Attribute
    {
        public EndLogAttribute(string logContent)
        {
            this.LogContent = logContent;
        }

        public string LogContent { get; private set; }
    }
}
