/*
 * Wraps a DynamicObject as a serializable workbench statistics detail view; the implicit operator
 * lets a DynamicObject be assigned straight to a ConsoleDetail.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 工作台统计明细对象
    /// </summary>
    [Serializable]
    public class ConsoleDetail : DynamicObjectView
    {
        public static implicit operator ConsoleDetail(DynamicObject obj)
        {
            return new ConsoleDetail(obj);
        }

        public ConsoleDetail(DynamicObject obj) : base(obj) { }
    }
}
