/*
 * Base data policy for demand documents whose results are kept in the FComputeEntity entry.
 * Date-window settings are read from the first calculation option of the scheme. Before running,
 * the policy decides whether it should run at all: in batch-plan mode it runs when compute objects
 * already exist, or when a selected sales-order demand source applies to a sales order or forecast
 * form. While the query is built, it adds a join against the scheme's selected demand-source
 * options. It also restricts rows to the demand organisations of the plan area. After running, it
 * loads reference data for the related entities and saves them.
 */
using System.Diagnostics;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Linq;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG;
using System.Text;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd
{
    /// <summary>
    /// 计算来源（销售订单【需求】）
    /// </summary>
    [DebuggerDisplay("计算来源策略--({ProgressMessage})--{Name}")]
    public abstract class AbstractDemandIndDataPolicy : AbstractMrpDSDataPolicy
    {
        #region 抽象属性定义

        /// <summary>
        /// 需求组织字段
        /// </summary>
        protected abstract Field DemandOrgField { get; }

        /// <summary>
        /// 计算来源（指定分录处理）
        /// </summary>
        protected override Entity EntryEntity
        {
            get
            {
                // Returns null when BusinessInfo has not been set. Otherwise it looks up the entry
                // named FComputeEntity.
                return (this.BusinessInfo == null) ? null : this.BusinessInfo.GetEntryEntity("FComputeEntity");
            }
        }

        /// <summary>
        /// 策略是否指示规划范围等过滤条件
        /// </summary>
        protected override bool UseSchemeFilter
        {
            get
            {
                // Because this returns true, OnPrepareQueryObject always builds the scheme join
                // for this class, as long as TargetFormMetadata is present.
                return true;    // 需求业务需直接参与根据规划范围（计算选项中 需求规划范围）
            }
        }

        /// <summary>
        /// 需求业务需考虑将提前计算天数加入最大需求日期（需求发生日期必须考虑提前期问题，其中销售订单需考虑货运提前期问题）
        /// </summary>
        protected override bool CsdDelayBill
        {
            get
            {
                // CsdDelayBill is true only for a strictly positive value. A CsdWillDays of 0 or
                // less gives false.
                return this.DelayMonths > 0;
            }
        }

        /// <summary>
        /// “提前计算”天数为负时，该策略取最大需求日期的补偿月数
        /// </summary>
        protected override long DelayMonths
        {
            get
            {
                // First() throws InvalidOperationException when CalcOptionList is empty, so the
                // scheme must have at least one calculation option.
                return this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillDays; // 获取提前计算天数
            }
        }

        /// <summary>
        /// 日期单位（提前计算天数与日期单位）
        /// </summary>
        protected override string DateUnit
        {
            get
            {
                // Like DelayMonths, this reads only the first calculation option and throws if the
                // list is empty.
                return this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().DateUnit; // 获取日期单位
          
            }
        }
        #endregion

        #region 公开方法重写

        /// <summary>
        /// 计算来源前操作
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // 是否选择销售备货 单据类型：保存，需求来源非物料，需求规划范围设置了维度范围、需求规划范围是否勾选计算维度、
            var existsDemandInByInventoryOption = this.MrpGlobalDataContext.SchemaDataView.DSOptionList
                .Where(c => c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO).ToString()).ToList().Count > 0;

            // 计算前：补充维度范围【规划范围中的需求维度勾选了“计算选项”且需求范围选择单据类型时，可继续补充维度范围】
            return ((this.MrpGlobalDataContext.ComputeDataObjects.Count > 0 && this.MrpGlobalDataContext.RunMode == IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.batchPlan)
                || (this.MrpGlobalDataContext.RunMode == IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.batchPlan && existsDemandInByInventoryOption && (this.TargetFormId == "SAL_SaleOrder" || this.TargetFormId == "PLN_FORECAST")));
        }

        /// <summary>
        /// 计算来源后操作
        /// </summary>
        protected override void AfterExecuteDataPolicy()
        {
            // Base post-processing runs before the write-back. The write-back only happens when
            // RelativeDataEntities is non-null and non-empty.
            base.AfterExecuteDataPolicy();
            // 根据计算实体计算对象回写到源单
            if (this.RelativeDataEntities != null && !ListUtils.IsEmpty(this.RelativeDataEntities))
            {
                // 批量加载源单数据包，源单上关联编码的时候，用于处理没选中关联字段的情况 根据计算对象数据回写到原单
                AppServiceContext.DBService.LoadReferenceObject(this.Context, this.RelativeDataEntities.ToArray(), this.EntryEntity.DynamicObjectType, true);

                // Saving comes after LoadReferenceObject, so referenced data is loaded for the
                // entities, based on the entry entity's type, before they are saved.
                this.SaveDataObject();
            }
        }

        /// <summary>
        /// 虚函数，设置查询范围前操作
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base query setup runs first. This method only adds to SQLWhere and SQLFrom
            // afterwards.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // The scheme join text is built separately and added to SQLFrom at the end. If the
            // condition below is false, only a line break is appended.
            var sbSchemaJoin = new StringBuilder();
            // The join rows are limited to the current scheme id and to options whose fisselect is
            // '1'.
            if (UseSchemeFilter && this.TargetFormMetadata != null)
            {
                // The table of the form's first entity is used only for the form-id match below.
                var headTable = queryInfo.GetEntityTable(TargetFormMetadata.BusinessInfo.Entrys[0].Key);    // 单据头表
                // 根据单据类型获取可分配量
                sbSchemaJoin.AppendFormat($" inner join t_pln_mrpdsoptionentry dso on dso.fid=ho.fid and dso.fid={this.MrpGlobalDataContext.SchemaDataView.Id} and dso.fisselect='1' ");
                // The form-id condition is added only when the form defines a FormIdFieldName.
                if (!string.IsNullOrWhiteSpace(this.TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName))
                {
                    sbSchemaJoin.AppendFormat($" and dso.fformid={headTable.TableNameAs}.{this.TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName} ");
                }

                //是否处理单据类型
                if (BillTypeField != null)
                {
                    // The bill-type match is added only when BillTypeField exists. It uses that
                    // field's table alias from queryInfo.
                    var billTypeField = GetQueryTableInfo(queryInfo, BillTypeField);  // 单据类型字段表
                    sbSchemaJoin.AppendFormat($" and dso.fbilltypeid={billTypeField.TableNameAs}.{BillTypeField.FieldName} ");
                }

                // 计划引擎过滤条件+备货计划不计划“未审核”单据过滤
                if (DocumentStatusField != null)
                {
                    // When dso.fcsdnoapprove is '0', only rows whose status is 'C' pass. When it
                    // is '1', any status other than 'Z' passes.
                    var statusField = GetQueryTableInfo(queryInfo, DocumentStatusField);  // 单据状态字段表
                    sbSchemaJoin.AppendFormat($" and (dso.fcsdnoapprove='0' and {statusField.TableNameAs}.{DocumentStatusField.FieldName}='C' " +
                        $" or dso.fcsdnoapprove='1' and {statusField.TableNameAs}.{DocumentStatusField.FieldName} <> 'Z') ");
                }
            }

            // 设置需求组织范围（控制需求组织条件）
            var demandTable = GetQueryTableInfo(queryInfo, DemandOrgField);
            // The connector is empty when no earlier WHERE text exists, so the new clause never
            // starts with a dangling "and".
            var strCondition = string.IsNullOrWhiteSpace(queryObj.SQLWhere) ? "" : " and ";
            // Collects DemandOrgId_Id from every plan-area option. Duplicates are kept, which does
            // not change the result of an IN list.
            var queryRange = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id);
            if (!ListUtils.IsEmpty(queryRange))
            {
                // For example, with org ids 100 and 101 and an existing WHERE, this appends " and
                // alias.Field in (100,101) ", using the demand-org table alias and field name.
                queryObj.SQLWhere += string.Format("{0} {1}.{2} in ({3}) ", strCondition, demandTable.TableNameAs, this.DemandOrgField.FieldName, string.Join(",", queryRange));
            }
            else
            {
                // When the plan area lists no demand organisations, the filter compares the org
                // field to -1 instead of leaving the query unrestricted by organisation.
                queryObj.SQLWhere += string.Format("{0} {1}.{2} = -1 ", strCondition, demandTable.TableNameAs, this.DemandOrgField.FieldName);
            }

            // The scheme join is placed after the existing FROM text, following a line break.
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sbSchemaJoin.ToString();
        }
        #endregion
    }
}
