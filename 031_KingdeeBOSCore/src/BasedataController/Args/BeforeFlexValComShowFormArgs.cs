using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.BasedataController.Args
{
    /// <summary>
    /// 弹出动态辅助资料F7显示参数
    /// 需要修改辅助资料基本资料时再扩展
    /// </summary>
    public class BeforeFlexValComShowFormArgs : System.EventArgs
    {
        /// <summary>
        /// 列表页面带出页面参数
        /// </summary>
        public  ListShowParameter ListParameter { get; set; }

        /// <summary>
        /// 行
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 字段
        /// </summary>
        public Field FlexField { get; set; }

        /// <summary>
        /// 基本资料字段
        /// </summary>
        public BaseDataField BaseDataField { get; set; }

        /// <summary>
        /// 表单对象
        /// </summary>
        public IDynamicFormModel Model { get; set; }
    }
}
