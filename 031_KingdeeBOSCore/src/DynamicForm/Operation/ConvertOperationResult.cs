/*
 * Results of converting source bills into target bills. ConvertOperationResult keeps the generated
 * target data in TargetDataEntities, returns null for Rows, and shows its information in the
 * target bill by default. ConvertBeforeDrawResult carries a key filter clause and source
 * organization used before the target bill is drawn.
 */
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.Operation
{
    [Serializable()]
    public class ConvertOperationResult : OperationResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public ConvertOperationResult()
        {
            // Defaults to true; callers turn it off explicitly.
            this.IsShowInfoInTargetBill = true;
        }

        /// <summary>
        /// 是否中断转换
        /// </summary>
        public bool IsAbortOperation { get; set; }


        public override IEnumerable<ExtendedDataEntity> Rows
        {
            get
            {
                // Rows is always null here; callers read TargetDataEntities instead.
                return null;
            }
        }

        /// <summary>
        /// 生成下推目标单据数据内容      
        /// </summary>
        public IEnumerable<ExtendedDataEntity> TargetDataEntities { get; set; }

        /// <summary>
        /// 是否显示转换结果
        /// </summary>
        public bool IsShowInfoInTargetBill { get; set; }

        /// <summary>
        /// 网控报错返回结果列表
        /// </summary>
        public List<NetworkCtrlResult> NetworkCtrlResults { get; set; }
    }

    /// <summary>
    /// 表示表单按钮点击时，绘制下游单据之前的结果
    /// </summary>
    [Serializable]
    public class ConvertBeforeDrawResult : OperationResult
    {
        /// <summary>
        /// 原始主键整形类型的单据主键作为In查询条件的过滤条件语句
        /// </summary>
        public string FilterClauseWihtKey { get; set; }

        /// <summary>
        /// 源单组织。若选择等于目标单组织，过滤条件也包含源单组织
        /// </summary>
        public long SourceOrgId { get; set; }
    }
}
