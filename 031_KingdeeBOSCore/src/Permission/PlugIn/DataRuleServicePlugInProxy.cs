/*
 * Forwards the before-analysis event to each registered data rule plug-in in list order.
 */
using Kingdee.BOS.Core.Permission.Args;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.PlugIn
{
    /// <summary>
    /// 数据权限解析服务插件代理
    /// </summary>
    public class DataRuleServicePlugInProxy
    {
        List<AbstractDataRuleServicePlugIn> _plugIns;

        /// <summary>
        /// 数据权限解析服务插件代理
        /// </summary>
        /// <param name="plugIns">默认为空，不为空时框架将会依次遍历每个插件执行插件的处理方法</param>
        public DataRuleServicePlugInProxy(List<AbstractDataRuleServicePlugIn> plugIns) {
            // The list reference is kept as given; a null list makes FireBeforeAnalyzeDataRule
            // throw.
            _plugIns = plugIns;
        }
        /// <summary>
        /// 数据权限解析服务插件解析数据权限的前置方法
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeAnalyzeDataRule(DataRuleArgs e)
        {
            foreach(var plugIn in _plugIns)
            {
                // Every plug-in gets the same args object, so a change one plug-in makes is seen
                // by the next.
                plugIn.BeforeAnalyzeDataRule(e);
            }
        }
    }
}
