/*
 * Checks entry rows against a condition expression and adds one error per bill that lists the Seq
 * numbers of the rows that fail. Nothing is checked without ValidateExpressionStr, and a missing
 * ErrerMessage gets a default built from OperationName. Rows in curDataEntities are grouped by
 * DataEntityIndex, one group per bill. A single DynamicFormModelProxy is reused, with each row's
 * head object loaded into it before ConditionParser.VerifyExpression evaluates the expression for
 * EntityKey.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Linq;

namespace IxbeNo.MFG.App.ServiceValidator
{
    /// <summary>
    /// 简单的表达式校验器
    /// </summary>
    public class SimpleExpressionValidator:AbstractMfgServiceValidator
    {
        #region 属性
        /// <summary>
        /// 不符合预期条件的错误提示
        /// </summary>
        public string ErrerMessage { get; set; }

        /// <summary>
        /// 校验条件表达式，使用@表示当前字段
        /// </summary>
        public string ValidateExpressionStr { get; set; }
        
        #endregion

        #region 重载
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            // An empty expression disables this validator rather than failing every row.
            if (string.IsNullOrWhiteSpace(this.ValidateExpressionStr))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(this.ErrerMessage))
            {
                this.ErrerMessage = string.Format(ResManager.LoadKDString("不符合{0}条件", "015064000002278", SubSystemType.MFG), this.OperationName);
            }
            //按单据分组
            var groupByBillDatas = this.curDataEntities.GroupBy(o => o.DataEntityIndex);
            //创建动态对象数据模型校验
            DynamicFormModelProxy model = DynamicFormModelHelper.CreateModelProxy(ctx, validateContext.BusinessInfo);
            // Each group holds the rows of one bill. The group key is the bill index passed to
            // AddError.
            foreach (var billData in groupByBillDatas)
            {
                // The filter is lazy: it is run again by both IsEmpty and the Select below, which
                // reloads the model's head object each time. The entries kept are the ones where
                // the expression does not evaluate true.
                var filterValidateEntity = billData.Where(w =>
                {
                    model.DataObject = DynamicFormModelHelper.GetHeadDataObject(w.DataEntity);
                    bool isSuccess = ConditionParser.VerifyExpression(model, w.DataEntity,this.EntityKey,this.ValidateExpressionStr, validateContext.FunctionLib);
                    return !isSuccess;
                });
                // An error is added only when at least one row in the bill fails the expression.
                if (!ListUtils.IsEmpty<ExtendedDataEntity>(filterValidateEntity))
                {
                    // The error is attached to the Parent of the group's first row. The message
                    // lists the failing rows' Seq values, with 0 used when Seq is missing, so rows
                    // 2 and 5 show as "2,5".
                    SysBclExtend.AddError(vContext, (DynamicObject)billData.First().DataEntity.Parent, billData.Key,
                          string.Format(ResManager.LoadKDString("{0}{1}，其行号为 {2} 的分录{3}，{4}{5}不成功！", "015064000002279", SubSystemType.MFG),
                            this.BillName,
                          billData.First().BillNo,
                          string.Join(",", filterValidateEntity.Select(w => w.DataEntity.GetDynamicObjectItemValue<int>("Seq",0)).ToList()),
                          this.ErrerMessage,
                          this.BillName,
                          this.OperationName
                      ), "", ""
                      );
                }
            }

        }
        #endregion 重载
    }
}
