using System.Collections.Generic;
using Kingdee.BOS.Core.Warn.PlugIn.Args;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    /// <summary>
    /// 预警服务插件代理: hands each parse/send event to the alert service plug-ins in order,
    /// like WarnMessagePlugInProxy does for the message plug-ins.
    /// </summary>
    public class WarnServicePlugInProxy
    {
        private List<AbstractWarnServicePlugIn> _plugIns;

        public WarnServicePlugInProxy(List<AbstractWarnServicePlugIn> plugIns)
        {
            _plugIns = plugIns;
        }

        public void FireExcuteWarnParse(ExcuteWarnParseEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.ExcuteWarnParse(e);
        }

        public void FireBeforeParseWarnMessage(BeforeParseWarnMessageEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.BeforeParseWarnMessage(e);
        }

        public void FireAfterParseWarnMessage(AfterParseWarnMessageEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.AfterParseWarnMessage(e);
        }

        public void FireAfterWarnConditionParse(AfterWarnConditionParseArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.AfterWarnConditionParse(e);
        }

        public void FireBeforeSendWarnMessage(BeforeSendWarnMessageEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.BeforeSendWarnMessage(e);
        }

        public void FireAfterSendWarnMessage(AfterSendWarnMessageEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.AfterSendWarnMessage(e);
        }

        public void FireBeforeBuildMessageItem(BeforeBuildMessageItemEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.BeforeBuildMessageItem(e);
        }

        public void FireAfterBuildMessageItem(AfterBuildMessageItemEventArgs e)
        {
            foreach (var plugIn in _plugIns)
                plugIn.AfterBuildMessageItem(e);
        }
    }
}
