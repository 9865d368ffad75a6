/*
 * Plain settable holder for one write-back step: the source business object, the rule, the source
 * entity and data object, the active source row, the operation name and the rule row. It has no
 * constructor logic, so every member stays null until a caller assigns it.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    public class WriteBackLogicEventArgs
    {
        public BusinessInfo SourceBusinessInfo { get; set; }
        public WriteBackRuleElement Rule { get; set; }
        /// <summary>
        /// 存放源单数据的分录
        /// </summary>
        public Entity SourceEntity { get; set; }
        public DynamicObject SourceDataObject { get; set; }
        /// <summary>
        /// 该参数会随着执行规则的逐行运行重新赋值
        /// </summary>
        public DynamicObject SourceActiveRow { get; set; }
        /// <summary>
        /// 触发回写的操作名
        /// </summary>
        public string OperationName { get; set; }
        /// <summary>
        /// 回写规则的行
        /// </summary>
        public object WriteBackRuleRow { get; set; }
        
    }


}
