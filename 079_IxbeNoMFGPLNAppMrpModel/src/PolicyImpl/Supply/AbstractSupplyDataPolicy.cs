/*
 * Base class for policies that load supply bills into the MRP data set. BeforeExecuteDataPolicy
 * can skip the load depending on scheme options. OnPrepareQueryObject adds a join to the scheme's
 * selected supply options and limits rows to the plan areas' supply organisations.
 * PreprocessDataObject drops rows without a positive quantity and fills defaults, priority, yield
 * rate, date scope and planner exceptions on the rest. AfterExecuteDataPolicy logs how many bills
 * took part and then saves. Subclasses supply the organisation field, the log label and the log
 * detail class.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;
using Enu_ModelRunMode = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode;
using Enu_MrpExceptionCode = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.Enu_MrpExceptionCode;
using MrpExceptionGroup = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.MrpExceptionGroup;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    #region 供给管理
    /// <summary>
    /// 供给策略
    /// </summary>
    [DebuggerDisplay("供给策略--({ProgressMessage})--{Name}")]
    public abstract class AbstractSupplyDataPolicy : AbstractMrpDSDataPolicy
    {
        /// <summary>
        /// Field whose value must be among the plan areas' supply organisation ids; its query table
        /// alias is resolved in OnPrepareQueryObject.
        /// </summary>
        protected abstract Field SupplyOrgField { get; }

        /// <summary>
        /// Label used in the participation log; an empty or whitespace value turns that log off.
        /// </summary>
        protected abstract string LogKeyString { get; }

        protected abstract Enu_MrpLogDetailClass DetialClass { get; }

        protected override Entity EntryEntity => BusinessInfo?.GetEntryEntity("FSupplyEntity");

        /// <summary>
        /// Delayed bills are considered only when the first calculation option has a positive
        /// CsdWillDays, which DelayMonths returns unchanged.
        /// </summary>
        protected override bool CsdDelayBill
        {
            get
            {
                return DelayMonths > 0;
            }
        }

        protected override long DelayMonths
        {
            get
            {
                var calcOption = this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
                return calcOption.CsdWillDays;
            }
        }

        protected override string DateUnit
        {
            get
            {
                var calcOption = this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
                return calcOption.DateUnit;
            }
        }

        /// <summary>
        /// Returns true to cancel loading. A cancel from the base class wins first. Next, the load
        /// is cancelled when expected quantities are off and force overlay is on. Finally, when the
        /// scheme filter is used, the load is cancelled only if the scheme has options for this
        /// form and none of them is selected.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            bool bCancel = base.BeforeExecuteDataPolicy();
            if (bCancel)
                return bCancel;

            // 不考虑预计量且强制覆盖时，不取供给数据
            bCancel = !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillQty
                        && this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay;
            if (bCancel)
                return bCancel;


            if (UseSchemeFilter && TargetFormMetadata != null)
            {
                string currFormId = this.TargetFormMetadata.BusinessInfo.GetForm().Id;
                var supplyOptions = this.MrpGlobalDataContext.SchemaDataView.SupplyOptionList.Where(w => { return w.FormId_Id.EqualsIgnoreCase(currFormId); }).ToList();

                // 方案未选择该单据的供给类型时，不取单据数据
                if (!supplyOptions.IsEmpty())
                {
                    // For example, two options for this form with IsSelect false and true give
                    // bCancel false; all false gives true.
                    bCancel = !supplyOptions.Any(w => { return w.IsSelect; });
                }
            }
            return bCancel;
        }

        protected override void AfterExecuteDataPolicy()
        {
            WriteSupplyInfoLog();

            SaveDataObject();
        }

        /// <summary>
        /// The join uses alias ho from the base query and keeps only the scheme's selected options.
        /// It also requires a matching form id and bill type when those fields exist.
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            var joinSB = new StringBuilder();
            if (UseSchemeFilter && TargetFormMetadata != null)
            {
                var hTable = queryInfo.GetEntityTable(TargetFormMetadata.BusinessInfo.Entrys[0].Key);
                joinSB.AppendFormat(" inner join t_pln_mrpsupplyoption so on so.fid=ho.fid and so.fid={0} and so.fisselect='1' ", this.MrpGlobalDataContext.SchemaDataView.Id);
                if (!String.IsNullOrWhiteSpace(TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName))
                {
                    joinSB.AppendFormat(" and so.fformid={0}.{1} ", hTable.TableNameAs, TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName);
                }
                if (this.BillTypeField != null)
                {
                    var joinTable = GetQueryTableInfo(queryInfo, this.BillTypeField);
                    joinSB.AppendFormat(" and so.fbilltypeid={0}.{1} ", joinTable.TableNameAs, BillTypeField.FieldName);
                }

                // For plan and requirement orders the document status rule depends on the option's
                // fcsdnoapprove flag. With '0', status must be C or B, with
                // PlanConfirmFilterString added inside that test. With '1', any status except Z is
                // accepted.
                if (TargetFormId.EqualsIgnoreCase("PLN_PLANORDER")
                    || TargetFormId.EqualsIgnoreCase("PLN_REQUIREMENTORDER"))
                {
                    if (this.DocumentStatusField != null)
                    {
                        var joinTable = GetQueryTableInfo(queryInfo, this.DocumentStatusField);
                        joinSB.AppendFormat(" and (so.fcsdnoapprove='0' and ({0}.{1}='{2}' or {0}.{1}='{3}' {4}) ", joinTable.TableNameAs, DocumentStatusField.FieldName, 'C', 'B', PlanConfirmFilterString)
                                .AppendFormat(" or so.fcsdnoapprove='1' and {0}.{1} <> '{2}') ", joinTable.TableNameAs, DocumentStatusField.FieldName, 'Z');
                    }
                }
            }

            var orgTable = GetQueryTableInfo(queryInfo, this.SupplyOrgField);
            // Prefixes " and " only when the base query already has a WHERE clause, so no leading
            // operator is produced.
            var isAnd = string.IsNullOrWhiteSpace(queryObj.SQLWhere) ? "" : " and ";
            // Distinct supply organisation ids taken from the plan area options through an
            // overridable selector. An empty set becomes an "= -1" filter instead of an empty IN
            // list.
            var orgIds = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(this.GetSupplyOrgIdSelector()).Distinct();
            if (!orgIds.IsEmpty())
            {
                queryObj.SQLWhere += string.Format("{0} {1}.{2} in ({3}) ", isAnd, orgTable.TableNameAs, this.SupplyOrgField.FieldName, string.Join(",", orgIds));
            }
            else
            {
                // 计划区域未设置供给组织时，不取数
                queryObj.SQLWhere += string.Format("{0} {1}.{2} = -1 ", isAnd, orgTable.TableNameAs, this.SupplyOrgField.FieldName);
            }

            // Joins are appended to SQLFrom after the base preparation, so they can refer to its
            // tables.
            queryObj.SQLFrom += "\r\n" + joinSB.ToString();
        }

        /// <summary>
        /// Subclasses can override this to filter by a different organisation id of the plan area
        /// option.
        /// </summary>
        protected virtual Func<PlanAreaOption, long> GetSupplyOrgIdSelector()
        {
            return o => { return o.SupplyOrgId_Id; };
        }

        /// <summary>
        /// A row cancelled earlier is left untouched. A row with BaseSupplyQty of zero or less is
        /// cancelled, so it never reaches the later steps.
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            if (bCancel)
                return;
            var supplyRow = (SupplyData)dataEntity;
            var itemMaterialRow = (MrpMaterialDataForDSView)this.MrpGlobalDataContext.DSMaterialItems[supplyRow.MaterialId_Id];

            if (supplyRow.BaseSupplyQty <= 0)
            {
                bCancel = true;
                return;
            }
            UpdateInStockOrgId(supplyRow);
            UpdateSupplyDataSource(supplyRow);
            // A missing plan finish date becomes 9999-12-31, so the row counts as finishing at the
            // latest possible date.
            if (supplyRow.PlanFinishDate == null)
            {
                supplyRow.PlanFinishDate = new DateTime(9999, 12, 31);
            }

            // Inventory rows get a fixed wide date range and skip priority, yield rate, date scope
            // and exception checks.
            if (supplyRow.RelationFormId_Id == "STK_Inventory")
            {
                // 即时库存供给的日期范围
                supplyRow.StartDate = new DateTime(1993, 8, 8);
                supplyRow.EndDate = new DateTime(9999, 12, 31);
            }
            else
            {
                // Priority is looked up by the row's source form and bill type.
                supplyRow.Priority = this.MrpGlobalDataContext.GetSupplyPriority(supplyRow.RelationFormId_Id, supplyRow.RelationBillTypeId);
                MrpDSDataUtil.UpdateSupplyYieldRate(Context, supplyRow.DataEntity, itemMaterialRow.DataEntity);

                // 仅该运行模式下更新日期范围并判断计划员异常
                if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdRunDSData)
                {
                    MrpDSDataUtil.UpdateSupplyDateScope(Context, supplyRow.DataEntity, itemMaterialRow.DataEntity, ExtendServiceProvider);

                    // 建议日期较早。如果开始日期或完成日期小于系统当前日期则添加计划员异常；
                    var sysDate = this.MrpGlobalDataContext.SysDateTime;
                    DateTime orignDate = sysDate.Date;
                    if (!this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException)
                    {
                        // At most one exception is raised per row: the finish date is checked
                        // first, and the start date only when the finish date is not earlier than
                        // today.
                        if (supplyRow.PlanFinishDate != null && supplyRow.PlanFinishDate.Value.Date < orignDate)
                            MrpAdjustUtil.CreateMrpExceptionRow(ExtendServiceProvider, supplyRow, Enu_MrpExceptionCode.DSData_PlanFinishDate, MrpExceptionGroup.MRP_DSCalc);
                        else if (supplyRow.PlanStartDate != null)
                        {
                            if (supplyRow.PlanStartDate.Value.Date < orignDate)
                                MrpAdjustUtil.CreateMrpExceptionRow(ExtendServiceProvider, supplyRow, Enu_MrpExceptionCode.DSData_PlanStartDate, MrpExceptionGroup.MRP_DSCalc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An InStockOrgId of 0 counts as empty and is replaced with the supply organisation.
        /// </summary>
        private void UpdateInStockOrgId(SupplyData supplyRow)
        {
            // 入库组织为空时，取供货组织。
            if (supplyRow.InStockOrgId == 0)
            {
                supplyRow.InStockOrgId = supplyRow.SupplyOrgId_Id;
            }
        }

        protected virtual void WriteSupplyInfoLog()
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(LogKeyString))
            {
                // The count is the number of entities this policy ended up with; the last argument
                // to WriteLog is true only when that count is above zero.
                var logMessage = string.Format(ResManager.LoadKDString("参与本次计算的{0}共{1}张.", "015095000003058", SubSystemType.MFG), LogKeyString, this.RelativeDataEntities.Count);
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(logMessage, Enu_MrpLogClass.Supply, DetialClass, this.RelativeDataEntities.Count > 0);   // 增加该单据最终取出数据的日志
            }
        }

        /// <summary>
        /// Inventory rows are marked R and every other source form O.
        /// </summary>
        private void UpdateSupplyDataSource(SupplyData supplyDataRow)
        {
            switch (supplyDataRow.RelationFormId_Id)
            {
                case "STK_Inventory":
                    supplyDataRow.DataSource = "R";
                    break;
                default:
                    supplyDataRow.DataSource = "O";
                    break;
            }
        }
    }
    #endregion
}
