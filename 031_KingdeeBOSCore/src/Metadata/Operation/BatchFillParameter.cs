using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 批量填充及文本批量替换操作编码方案参数实体类(子单据体，对应表：T_BF_OPERATION)
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BatchFillParameter : OperationParameter
    {
        #region Property

        /// <summary>
        /// 目标字段类型
        /// </summary>
        [SimpleProperty]
        public int GetParamType { get; set; }

        /// <summary>
        /// 填充范围
        /// </summary>
        [SimpleProperty]
        public int FillRange { get; set; }

        /// <summary>
        /// 填充类型
        /// </summary>
        [SimpleProperty]
        public int FillType { get; set; }

        /// <summary>
        /// 填充类型是否显示弹出界面
        /// </summary>
        [SimpleProperty]
        public int IsShowParameterForm { get; set; }
        #endregion
    }
}
