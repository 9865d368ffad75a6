// Kingdee.BOS.DomainSpecificLanguage (own logic; only 071 MobileAnalytics/MobileAnalyticsHelper.cs uses it):
// marks a service method whose calls are counted, with the indexes of the arguments recorded and how
// performance data are collected.
using System;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.DomainSpecificLanguage.DLPLanguage
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServiceCounterAttribute : Attribute
    {
        public ServiceCounterAttribute(bool bCount, string name, int[] paraIndex, CollectPerfDataMode collectPerfDataMode)
        {
            this.IsCount = bCount;
            this.Name = name;
            this.CountParaIndex = paraIndex;
            this.CollectPerfDataMode = collectPerfDataMode;
        }

        public bool IsCount { get; private set; }

        public string Name { get; private set; }

        public int[] CountParaIndex { get; private set; }

        public CollectPerfDataMode CollectPerfDataMode { get; private set; }
    }
}
