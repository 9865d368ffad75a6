using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.BD
{
    /// <summary>
    /// Arguments for pushing selected rows of one document into another document. The same rows and
    /// rule keys describe which source data feeds which target form.
    /// </summary>
    public class AutoPushArgs 
    {
        /// <summary>
        /// 单据View。源单单据View
        /// </summary>
        public IDynamicFormView SourceView { get; set; }
        /// <summary>
        /// 源单单据标识
        /// </summary>
        public string SourceBill { get; set; }        
        /// <summary>
        /// 目标单单据标识
        /// </summary>
        public string TargetBill { get; set; }
        /// <summary>
        /// 待下推的单据
        /// </summary>
        public ListSelectedRow[] SelectRows { get; set; }
        /// <summary>
        /// 下推规则
        /// </summary>
        public string RuleKey { get; set; }
        /// <summary>
        /// 目标单单据DynamicObject - 使用下推生成器的OpenSelPushForm方法时，必须给此值赋值
        /// </summary>
        public DynamicObject DyTargetDataObject { get; set; }

        /// <summary>
        /// AutoPush构造函数
        /// </summary>
        /// <param name="_sourceBill">源单单据标识</param>
        /// <param name="_targetBill">目标单单据标识</param>
        /// <param name="_selectRows">待下推的单据</param>
        /// <param name="_dyTargetDataObject">目标单单据DynamicObject - 使用下推生成器的OpenSelPushForm方法时，必须给此值赋值</param>
        /// <param name="_ruleKey">下推规则</param>
        public AutoPushArgs(String _sourceBill, String _targetBill, ListSelectedRow[] _selectRows, DynamicObject _dyTargetDataObject=null, String _ruleKey = "")
        {
            // The constructor does not set SourceView, so callers that need the source view assign
            // it separately.
            SourceBill = _sourceBill;
            TargetBill = _targetBill;
            SelectRows = _selectRows;
            DyTargetDataObject = _dyTargetDataObject;
            // The default for RuleKey is an empty string, not null. Code that reads it should test
            // for empty rather than null.
            RuleKey = _ruleKey;
        }
    }
}
