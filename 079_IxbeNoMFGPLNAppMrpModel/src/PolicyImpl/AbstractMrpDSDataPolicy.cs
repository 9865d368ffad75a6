/*
 * Joins the query that reads source documents for MRP to the MRP material data rows of the current
 * run. The query is made distinct. The source material field is joined to the table named by
 * MrpGlobalDataContext.T_MRP_MATERIALDATA, and date conditions from the overridable business date
 * properties narrow that join to rows whose FStartDate–FEndDate range fits. Further joins add the
 * material control table and the MRP option rows of the current scheme. Subclasses choose fields
 * and delay rules by overriding the virtual properties, which the builders read on each call, and
 * the cancel status condition is added to the base filter string.
 */
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl
{
    public abstract class AbstractMrpDSDataPolicy : AbstractMrpMemDataPolicy
    {
        /// <summary>
        /// 物料字段，只支持基础资料
        /// </summary>
        protected virtual BaseDataField MaterialField
        {
            get
            {
                // Returns null until both the field map and the target metadata are set;
                // OnPrepareQueryObject and Materialid dereference the result, so they need both to
                // be present.
                if (FieldMapDataObject == null || TargetFormMetadata == null)
                {
                    return null;
                }
                MrpPolicyView fieldMap = (MrpPolicyView)FieldMapDataObject;
                Entity entity = TargetFormMetadata.
                    BusinessInfo.GetEntity(fieldMap.DstControlEntity);
                if (entity != null)
                {
                    // Takes the first base data field, in field order, on the entity named by
                    // DstControlEntity whose lookup form is BD_MATERIAL; any later material fields
                    // on that entity are ignored.
                    return entity.Fields.
                        FirstOrDefault(o => o is BaseDataField && StringUtils.EqualsIgnoreCase((o as BaseDataField).LookUpObject.FormId, "BD_MATERIAL")) as BaseDataField;
                }
                return null;
            }
        }

        /// <summary>
        /// 业务结束时间
        /// </summary>
        protected virtual Field BizFinishDateField
        {
            get
            {
                // Null means no finish date condition is added; subclasses override this to return
                // the field compared with the material data date range.
                return null;
            }
        }

        /// <summary>
        /// 业务开始日期
        /// </summary>
        protected virtual Field BizStartDateField
        {
            get
            {
                // Null drops the start date condition and also the combined start/finish
                // condition, which needs both fields.
                return null;
            }
        }


        /// <summary>
        /// 单据状态
        /// </summary>
        protected virtual BillStatusField DocumentStatusField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    // Looks the key up across the whole business info, so the field may sit on any
                    // entity; the result is null if the field is absent or is not a
                    // BillStatusField.
                    return TargetFormMetadata.BusinessInfo.GetField("FDocumentStatus") as BillStatusField;
                }
                return null;
            }
        }

        /// <summary>
        /// 作废状态
        /// </summary>
        protected virtual BillStatusField CancelStatusField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    // A null result makes FilterString skip the cancel status condition.
                    return TargetFormMetadata.BusinessInfo.GetField("FCancelStatus") as BillStatusField;
                }
                return null;
            }
        }

        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected virtual BillTypeField BillTypeField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    // Searches only the first entity in Entrys, so Entrys must hold at least one
                    // entity or the indexer throws.
                    return TargetFormMetadata.BusinessInfo.Entrys[0].
                        Fields.
                        FirstOrDefault(o => o is BillTypeField) as BillTypeField;
                }
                return null;
            }
        }

        /// <summary>
        /// 是否推迟单据
        /// </summary>
        protected virtual bool CsdDelayBill
        {
            get
            {
                // Only together with DelayMonths > 0 does this add the delay window in
                // GetDateFieldFilterString; with the default false no window is added.
                return false;
            }
        }

        /// <summary>
        /// 推迟月数
        /// </summary>
        protected virtual long DelayMonths
        {
            get
            {
                // The unit of this count is set by DateUnit, so it may mean days; zero or less
                // disables the delay window.
                return 0;
            }
        }

        /// <summary>
        /// 日期单位
        /// </summary>
        protected virtual string DateUnit
        {
            get
            {
                // Compared case-insensitively with "M" to count the delay in months; any other
                // value makes it count days.
                return "M";
            }
        }
        /// <summary>
        /// 启用方案过滤条件
        /// </summary>
        protected virtual bool UseSchemeFilter
        {
            get { return false; }
        }

        /// <summary>
        /// 关联物料时是否使用FMasterId
        /// </summary>
        protected virtual bool UseMaterialMasterId
        {
            get { return false; }
        }

        /// <summary>
        /// When true the join uses MaterialField.FieldName directly; when false it uses Materialid,
        /// which a subclass may override to name another column.
        /// </summary>
        protected virtual bool IsSupplyMaterialid
        {
            get { return true; }
        }

        protected virtual string Materialid
        {
            // Throws if MaterialField is null, so the field map and target metadata must already
            // be set.
            get { return this.MaterialField.FieldName; }
        }


        /// <summary>
        /// 计划确认方案过滤条件。
        /// </summary>
        protected virtual string PlanConfirmFilterString
        {
            get { return string.Empty; }
        }

        protected override void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {
            base.OnPrepareQueryParameter(para);
            // Distinct rows are needed because the joins added in OnPrepareQueryObject can return
            // a source row once for each material data row that matches it.
            para.IsDistincted = true;
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            StringBuilder sbSQLFrom = new StringBuilder();
            // MaterialField must be non-null here; the alias of its entity table is the side the
            // material data join compares against.
            EntityTable table = queryInfo.GetEntityTable(MaterialField.EntityKey);
            // The date filter appended next begins with " and ", so it has to follow this join
            // directly and extend its on clause.
            sbSQLFrom.AppendLine(GetJoinMaterialSql(table.TableNameAs));
            
            //B.根据物料运算类型信息，匹配计算结果
            sbSQLFrom.AppendLine(OnPrepareMaterialFilter(queryInfo, MrpGlobalDataContext.T_MRP_MATERIALDATA));

            // Joins the control rows by fentryid; the control filter appended next also extends
            // this on clause, by default keeping only rows with FCsdWillQty '1'.
            sbSQLFrom.AppendFormat(" inner join {0} "
                + " on {0}.fentryid={1}.fentryid ", MrpGlobalDataContext.T_MRP_MATERIALDATA_C, MrpGlobalDataContext.T_MRP_MATERIALDATA);
            sbSQLFrom.AppendFormat(OnPrepareMaterialControlFilter(queryInfo, MrpGlobalDataContext.T_MRP_MATERIALDATA_C));
            // Keeps only material data of the current MRP scheme's run by matching fcomputeid
            // against the option rows whose FID is the scheme id.
            sbSQLFrom.AppendFormat(" inner join t_pln_mrpoption ho on ho.fcomputeid={0}.fcomputeid and ho.FID={1} ", MrpGlobalDataContext.T_MRP_MATERIALDATA, MrpGlobalDataContext.SchemaDataView.Id);
            // Adds to the existing from clause on a new line instead of replacing it, so the joins
            // built by the base class stay in place.
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sbSQLFrom.ToString();
        }

        protected virtual string GetJoinMaterialSql(string materialTableNameAs)
        {
            // Example: alias t1 with default flags gives " inner join <material data> on <material
            // data>.FMaterialId=t1.<MaterialField.FieldName> "; with UseMaterialMasterId true the
            // material data side becomes FMasterId.
            return string.Format(" inner join {0} on {0}.{3}={1}.{2} ", MrpGlobalDataContext.T_MRP_MATERIALDATA, materialTableNameAs, this.IsSupplyMaterialid ? MaterialField.FieldName : Materialid, UseMaterialMasterId ? "FMasterId" : "FMaterialId");
        }

        protected virtual string OnPrepareMaterialFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            StringBuilder sbSQLFrom = new StringBuilder();
            
            StringBuilder bizFinishDateFilter = new StringBuilder();
            StringBuilder bizStartDateFilter = new StringBuilder();
            StringBuilder bizFilter = new StringBuilder();

            // Each single-field filter is empty when its field is null, so the branches below
            // depend only on which date properties a subclass overrides.
            bizFinishDateFilter.Append(GetDateFieldFilterString(BizFinishDateField, queryInfo, materialTableNameAs));
            bizStartDateFilter.Append(GetDateFieldFilterString(BizStartDateField, queryInfo,materialTableNameAs));
            if (BizStartDateField != null && BizFinishDateField != null)
            {
                bizFilter.Append(GetDateFieldFilterString(BizStartDateField, BizFinishDateField, queryInfo, materialTableNameAs));
            }
            sbSQLFrom = new StringBuilder();
            // Example: with only a finish field the result is " and  (<finish> between
            // M.FStartDate and M.FEndDate ) " with no outer parentheses; with both fields it is "
            // and (finish or start or combined)".
            if (bizStartDateFilter.Length > 0 || bizFinishDateFilter.Length > 0)
            {
                sbSQLFrom.Append(" and ");
                bool bothExist = bizStartDateFilter.Length > 0 && bizFinishDateFilter.Length > 0;
                sbSQLFrom.Append(bothExist ? "(" : "");
                sbSQLFrom.Append(bizFinishDateFilter.ToString());
                sbSQLFrom.Append(bothExist ? " or " : "");
                sbSQLFrom.Append(bizStartDateFilter.ToString());
                if (bizFilter.Length>0)
                {
                    // bizFilter is filled only when both fields exist, so bothExist is always true
                    // here and all three parts are joined by or.
                    sbSQLFrom.Append(bothExist ? " or " : "");
                    sbSQLFrom.Append(bizFilter.ToString());
                }
                sbSQLFrom.Append(bothExist ? ")" : "");
            }
            return sbSQLFrom.ToString();
        }


        protected virtual string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            // Begins with " and " because it is appended after the on clause of the control table
            // join.
            return string.Format(" and {0}.{1}='{2}' ", materialTableNameAs, "FCsdWillQty", "1");
        }

        private string GetDateFieldFilterString(Field dateField, QueryInfo queryInfo, string materialTableNameAs)
        {
            StringBuilder sbSQLFrom = new StringBuilder();
            if (dateField != null)
            {
                EntityTable tableInfo = GetQueryTableInfo(queryInfo, dateField);
                // Opens a parenthesis that is closed at the end of this method, so the optional
                // delay clause is ORed inside the same group.
                sbSQLFrom.AppendFormat(" ({1}.{2} between {0}.FStartDate and {0}.FEndDate ", materialTableNameAs,
                    tableInfo.TableNameAs, dateField.FieldName);
                if (CsdDelayBill && DelayMonths > 0)
                {
                    if (StringUtils.EqualsIgnoreCase(DateUnit, "M"))
                    {
                        // Matches dates from DelayMonths months before FStartDate up to but
                        // excluding FStartDate; with DelayMonths 2, a date one month before
                        // FStartDate matches. Dates from FStartDate on are left to the between
                        // test.
                        sbSQLFrom.AppendFormat(" OR (DATEDIFF(d, DATEADD(m,0-{3}, {0}.FStartDate), {1}.{2}) >= 0 AND DATEDIFF(d, {1}.{2}, {0}.FStartDate) > 0) ",
                            materialTableNameAs, tableInfo.TableNameAs, dateField.FieldName, DelayMonths);
                    }
                    else
                    {
                        // The same window counted in days: with DelayMonths 3, dates one to three
                        // days before FStartDate match.
                        sbSQLFrom.AppendFormat(" OR (DATEDIFF(d, DATEADD(d,0-{3}, {0}.FStartDate), {1}.{2}) >= 0 AND DATEDIFF(d, {1}.{2}, {0}.FStartDate) > 0) ",
                            materialTableNameAs, tableInfo.TableNameAs, dateField.FieldName, DelayMonths);
                    }

                }
                sbSQLFrom.Append(") ");
            }
            return sbSQLFrom.ToString();
        }

        private string GetDateFieldFilterString(Field startDate,Field endDate, QueryInfo queryInfo, string materialTableNameAs)
        {
            StringBuilder sbSQLFrom = new StringBuilder();
            if (startDate != null && endDate!=null)
            {
                // The two fields may lie on different entities, so each gets its own table alias.
                EntityTable tableInfo = GetQueryTableInfo(queryInfo, startDate);
                EntityTable tableInfo2 = GetQueryTableInfo(queryInfo, endDate);
                // Matches only documents whose start is on or before FStartDate and whose finish
                // is on or after FEndDate, so the document period must cover the whole range.
                sbSQLFrom.AppendFormat(" ({1}.{2} <= {0}.FStartDate and  {3}.{4} >= {0}.FEndDate ", materialTableNameAs,
                    tableInfo.TableNameAs, startDate.FieldName, tableInfo2.TableNameAs, endDate.FieldName);
                sbSQLFrom.Append(") ");
            }
            return sbSQLFrom.ToString();
        }

        protected override string FilterString
        {
            get
            {
                string filterString = base.FilterString;
                if (CancelStatusField != null)
                {
                    // With an empty or whitespace base filter the condition stands alone;
                    // otherwise it is joined to the base filter with and.
                    filterString += string.Format(" {0} {1}='A' ", string.IsNullOrWhiteSpace(filterString) ? "" : "and", CancelStatusField.Key);
                }
                return filterString;
            }
        }
    }
}
