/*
 * A plain list of warning display field settings with nothing beyond List.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息设置的预警属性字段设置集合
    /// </summary>
    public class WarnDisplayFieldCollection : List<WarnDisplayField>
    {
        public WarnDisplayFieldCollection()
        { }
    }
}
