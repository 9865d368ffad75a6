/*
 * Checks whether materials, stocks, bills of materials and other base-data references are usable
 * in a target organization. It builds SQL over the master-data tables and returns the failing ids,
 * and for most checks also localized validation messages. A record passes when some row sharing
 * its master id is approved (document status 'C') and enabled (forbid status 'A') and belongs to
 * the target use org; the org condition is dropped when that data type is shared across
 * organizations. The target-org checks wrap a caller-supplied query as a derived table and read
 * each row's org from a column the caller names. GetMessage builds readable messages for the
 * generic reference check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.SCM.App.Core.SP.ValidateAllocate;
using IxbeNo.SCM.Contracts.SP;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Holds no state, so each call stands alone and depends only on its arguments and the
    /// database.
    /// </summary>
    public class SPCommonService : ISPCommonService
    {
        /// <summary>
        /// 验证在分配目标组织中未分配物料
        /// </summary>
        public List<long> ValidateMtrlHasAllocated(Context ctx, List<long> lstMtrl, long PrdOrgId)
        {
            var errMtrls = new List<long>();
            // Returns an empty list, not null, when the ids are missing, PrdOrgId is not positive
            // or the context is single-org.
            if (lstMtrl == null || lstMtrl.Count <= 0 || PrdOrgId <= 0 || !ctx.IsMultiOrg) return errMtrls;
            // Collects the master ids of the passed materials that have an approved, enabled row,
            // limited to PrdOrgId unless material data is shared; for example, material 101 with
            // master 100 passes if a master-100 row in PrdOrgId has status C and forbid status A.
            string filterSql = string.Format(@"  (
 select tbm.fmasterid from t_bd_material tbm where 
 tbm.fmasterid in ( select distinct fmasterid from t_bd_material where fmaterialid in ({0})  ) {1} and tbm.fdocumentstatus = 'C' and tbm.fforbidstatus='A' ) ", string.Join(",", lstMtrl), CommonService.IsBaseDataShare(ctx, "BD_MATERIAL") ? "" : string.Format(" and tbm.fuseorgid = {0} ", PrdOrgId));
            //选出来的物料，在分配组织中未分配数据的物料
            var querySql = string.Format(@"select t0.fmaterialid from t_bd_material t0 where 
 t0.fmasterid > 0 AND t0.fmaterialid in ( {0} ) and t0.fmasterid not in ( {1} ) ", string.Join(",", lstMtrl), filterSql);
            // Keeps the passed ids whose master id is not in that set; fmasterid > 0 skips rows
            // without a master.
            var errs = DBUtils.ExecuteDynamicObject(ctx, querySql);
            if (errs != null && errs.Count > 0)
            {
                errMtrls = errs.GetDynamicObjectColumnValues<long>("fmaterialid");
            }
            return errMtrls;
        }

        public IEnumerable<ValidationErrorInfo> ValidateMtrlHasAllocatedToTargetOrg(Context ctx, string queryBomExpandSql, string targetOrgId, out List<long> errMtrls)
        {
            // The out list is assigned before any return, so callers never receive null.
            errMtrls = new List<long>();
            List<ValidationErrorInfo> vs = new List<ValidationErrorInfo>();
            // Returns early for a single-org context, or when both the query and the column name
            // are blank.
            if (string.IsNullOrWhiteSpace(queryBomExpandSql) && string.IsNullOrWhiteSpace(targetOrgId) || !ctx.IsMultiOrg) return vs;
            // The caller's query must expose fmaterialid and the column named by targetOrgId; the
            // left join attaches each material's master id.
            string viewSql = string.Format(@"( select n0.fmaterialid, n0.{0} targetorgid, n1.fmasterid  
                                    from ( {1} ) n0 left join t_bd_material n1 on n0.fmaterialid = n1.fmaterialid )", targetOrgId, queryBomExpandSql);
            // For each view row r1, the correlated subquery lists master ids that have an
            // approved, enabled row in r1's own target org, or in any org when materials are
            // shared.
            string filterSql = string.Format(@"  (
 select tbm.fmasterid from t_bd_material tbm where 
 tbm.fmasterid = r1.fmasterid {1} and tbm.fdocumentstatus = 'C' and tbm.fforbidstatus='A' ) ", viewSql, CommonService.IsBaseDataShare(ctx, "BD_MATERIAL") ? "" : " and tbm.fuseorgid = r1.targetorgid ");
            //选出来的物料，在分配组织中未分配数据的物料
            var querySql = string.Format(@"select r0.fmaterialid, r0.fnumber 
 from t_bd_material r0 right join {0} r1 on r0.fmaterialid = r1.fmaterialid 
 where r0.fmasterid > 0 AND r0.fmasterid not in ( {1} ) ", viewSql, filterSql);
            // The where clause on r0.fmasterid drops view rows that match no material, so only
            // existing materials lacking a usable row come back, once per view row.
            var errs = DBUtils.ExecuteDynamicObject(ctx, querySql);
            if (errs != null && errs.Count > 0)
            {
                errMtrls = errs.GetDynamicObjectColumnValues<long>("fmaterialid");
                // One error per failing row, keyed on fmaterialid and naming the material number,
                // in the same order as errMtrls.
                vs.AddRange(errs.Select(s => new ValidationErrorInfo("fmaterialid", "0", 0, 0, "0", string.Format(ResManager.LoadKDString("物料编码 {0} 在主业务组织中禁用、未审核或不存在！", "004001030004816", SubSystemType.SCM), s.GetDynamicObjectItemValue<string>("fnumber")))));
            }
            return vs;
        }

        public IEnumerable<ValidationErrorInfo> ValidateStockHasAllocatedToTargetOrg(Context ctx, string queryBomExpandSql, string targetOrgId, out List<long> errStocks)
        {
            errStocks = new List<long>();
            List<ValidationErrorInfo> vs = new List<ValidationErrorInfo>();
            if (string.IsNullOrWhiteSpace(queryBomExpandSql) && string.IsNullOrWhiteSpace(targetOrgId) || !ctx.IsMultiOrg) return vs;
            // Same pattern as the material check over t_bd_stock; the view must expose fstockid,
            // and sharing is read for BD_STOCK.
            string viewSql = string.Format(@"( select n0.fstockid, n0.{0} targetorgid, n1.fmasterid  
                                    from ( {1} ) n0 left join t_bd_stock n1 on n0.fstockid = n1.fstockid )", targetOrgId, queryBomExpandSql);
            string filterSql = string.Format(@"  (
 select tbs.fmasterid from t_bd_stock tbs where 
 tbs.fmasterid = r1.fmasterid {1} and tbs.fdocumentstatus = 'C' and tbs.fforbidstatus='A' ) ", viewSql, CommonService.IsBaseDataShare(ctx, "BD_STOCK") ? "" : " and tbs.fuseorgid = r1.targetorgid ");
            var querySql = string.Format(@"select r0.fstockid, r0.fnumber 
 from t_bd_stock r0 right join {0} r1 on r0.fstockid = r1.fstockid 
 where r0.fmasterid > 0 AND r0.fmasterid not in ( {1} ) ", viewSql, filterSql);
            var errs = DBUtils.ExecuteDynamicObject(ctx, querySql);
            if (errs != null && errs.Count > 0)
            {
                errStocks = errs.GetDynamicObjectColumnValues<long>("fstockid");
                // One error per failing row, keyed on fstockid and naming the stock number.
                vs.AddRange(errs.Select(s => new ValidationErrorInfo("fstockid", "0", 0, 0, "0", string.Format(ResManager.LoadKDString("仓库 {0} 在主业务组织中中禁用、未审核或不存在！", "004001030004819", SubSystemType.SCM), s.GetDynamicObjectItemValue<string>("fnumber")))));
            }
            return vs;
        }

        public IEnumerable<ValidationErrorInfo> ValidateBomHasAllocatedToTargetOrg(Context ctx, string queryBomExpandSql, string targetOrgId, out List<long> errBoms)
        {
            errBoms = new List<long>();
            List<ValidationErrorInfo> vs = new List<ValidationErrorInfo>();
            if (string.IsNullOrWhiteSpace(queryBomExpandSql) && string.IsNullOrWhiteSpace(targetOrgId) || !ctx.IsMultiOrg) return vs;
            // Unlike the material and stock views this uses an inner join, so view rows whose
            // fbomid matches no BOM are dropped before filtering.
            string viewSql = string.Format(@"( select n1.fid, n0.{0} targetorgid, n1.fmasterid  
                                    from ( {1} ) n0 inner join t_eng_bom n1 on n0.fbomid = n1.fid )", targetOrgId, queryBomExpandSql);
            // Matches by fid rather than master id, so only the referenced BOM row itself counts,
            // not other rows of its master.
            string filterSql = string.Format(@"  (
 select teb.fmasterid from t_eng_bom teb where 
 teb.fid = r1.fid {1} and teb.fdocumentstatus = 'C' and teb.fforbidstatus='A' ) ", viewSql, CommonService.IsBaseDataShare(ctx, "ENG_BOM") ? "" : " and teb.fuseorgid = r1.targetorgid ");
            var querySql = string.Format(@"select r0.fid, r0.fnumber 
 from t_eng_bom r0 right join {0} r1 on r0.fid = r1.fid 
 where r0.fmasterid > 0 AND r0.fmasterid not in ( {1} ) ", viewSql, filterSql);
            var errs = DBUtils.ExecuteDynamicObject(ctx, querySql);
            if (errs != null && errs.Count > 0)
            {
                errBoms = errs.GetDynamicObjectColumnValues<long>("fid");
                // Errors are keyed on fbomid, while errBoms holds the fid values.
                vs.AddRange(errs.Select(s => new ValidationErrorInfo("fbomid", "0", 0, 0, "0", string.Format(ResManager.LoadKDString("物料清单 {0} 在主业务组织中中禁用、未审核或不存在！", "004001030004822", SubSystemType.SCM), s.GetDynamicObjectItemValue<string>("fnumber")))));
            }
            return vs;
        }

        public IEnumerable<ValidationErrorInfo> ValidateBaseDataFieldValidateAllocate1(Context ctx, string tableName, string fieldName, BusinessInfo businessInfo, string fieldKey, long targetOrgId, out List<long> errRows)
        {
            // Any blank name, null BusinessInfo or non-positive org yields empty outputs without a
            // query; unlike the other checks, multi-org is not tested here.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(fieldName) || businessInfo == null || string.IsNullOrWhiteSpace(fieldKey) || targetOrgId <= 0)
            {
                errRows = new List<long>();
                return new List<ValidationErrorInfo>();
            }
            // Reads every value of the column from the whole table, with no filter.
            var idsSql = string.Format(@"select {1} from {0}", tableName, fieldName);
            var dos = DBUtils.ExecuteDynamicObject(ctx, idsSql);
            if (dos.IsEmpty())
            {
                errRows = new List<long>();
                return new List<ValidationErrorInfo>();
            }
            // Delegates the check to BaseDataFieldValidateAllocate; fieldKey must name a
            // BaseDataField of businessInfo.
            var validator = new BaseDataFieldValidateAllocate(businessInfo, businessInfo.GetField(fieldKey) as BaseDataField);
            // Distinct ensures each referenced id is checked once.
            validator.SourceRefIds = dos.GetDynamicObjectColumnValues<long>(fieldName).Distinct().ToList();
            validator.TargetUseOrgId = targetOrgId;
            var vs = validator.ValidateSourceRefIds(ctx);
            // ErrSourceRefIds is read only after ValidateSourceRefIds has run.
            errRows = validator.ErrSourceRefIds;
            return vs;
        }

        public IEnumerable<ValidationErrorInfo> ValidateBaseDataFieldValidateAllocate(Context ctx, string tarOrgId, BusinessInfo SourceBusinessInfo, List<long> ids, BusinessInfo TargetBusinessInfo, string tarfieldKey, out List<long> errRows)
        {
            errRows = new List<long>();
            List<ValidationErrorInfo> vs = new List<ValidationErrorInfo>();
            if (SourceBusinessInfo == null || TargetBusinessInfo == null || !ctx.IsMultiOrg) return vs;
            // tarfieldKey must name a BaseDataField; its lookup object supplies the table, primary
            // key, master id and org column names used in the SQL.
            var targetField = TargetBusinessInfo.GetField(tarfieldKey) as BaseDataField;
            var lookupField = targetField.LookUpObject;
            var tabTargetName = lookupField.TableName;
            var tabTargetPkFieldName = lookupField.PkFieldName;
            var tarMastIdFieldName = lookupField.MasterIdFieldName;
            var tarOrgIdFieldName = lookupField.OrgFieldName;

            // Source rows come from the FBomResult entity's table; ids are its entry keys and
            // tarOrgId names a column on that table.
            var tabSourceName = SourceBusinessInfo.GetEntity("FBomResult").TableName;
            var tabSourceEntryPkFieldName = SourceBusinessInfo.GetEntity("FBomResult").EntryPkFieldName;

            // Pairs each source entry with its target org and the referenced record's key and
            // master id, joining on the key column name both tables share; for example entry 5
            // with org 1 referencing record 200 of master 199 gives (5, 1, 200, 199).
            var queryOrgSql = string.Format(@"select a.{2} SId, a.{0} TOrgId, b.{4}, b.{5} 
                                        from {1} a inner join {3} b on a.{4} = b.{4}
                                        where a.{2} in ({6})", tarOrgId, tabSourceName, tabSourceEntryPkFieldName, tabTargetName, tabTargetPkFieldName, tarMastIdFieldName, string.Join(",", ids));

            // Keeps source rows for which no row sharing the master id sits in the target org
            // approved and enabled; group by removes duplicates from repeated source rows.
            var queryTargetOrgSql = string.Format(@"select d.SId, d.{1} TId, d.TOrgId from ({4}) d 
	                        where not exists (select 1 from {0} c where c.{2} = d.{2}
	                        and c.FDocumentStatus='C' and c.FFORBIDSTATUS='A' and c.{3} = d.TOrgId)
                            group by d.SId, d.{1}, d.TOrgId", tabTargetName, tabTargetPkFieldName, tarMastIdFieldName, tarOrgIdFieldName, queryOrgSql);
            // In the example, entry 5 comes back unless some master-199 row in org 1 is approved
            // and enabled.
            var errs = DBUtils.ExecuteDynamicObject(ctx, queryTargetOrgSql);

            // When the query returns nothing, no passed id failed.
            errRows = errs.IsEmpty() ? new List<long>() : errs.GetDynamicObjectColumnValues<long>("SId");
            if (!errs.IsEmpty())
            {
                // Every failing row becomes a message, so the error list and errRows cover the
                // same rows.
                vs.AddRange(errs.Select(s => new ValidationErrorInfo("fbomid", "0", 0, 0, "0", GetMessage(ctx, TargetBusinessInfo, targetField, s.GetDynamicObjectItemValue<long>("TOrgId", 0L), s.GetDynamicObjectItemValue<long>("TId", 0L)))));
            }
            else
            {
                // Repeats the empty-result assignment made above; errRows is already empty here.
                errRows = new List<long>();
            }
            return vs;
        }

        /// <summary>
        /// Formats one failure message; sid is the referenced record's key and orgId the target
        /// org.
        /// </summary>
        private string GetMessage(Context context, BusinessInfo businessInfo, BaseDataField targetField, long orgId, object sid)
        {
            var service = ServiceFactory.GetService<IViewService>(context);
            // Loads the referenced record; a null result switches to the message that shows the
            // raw key.
            var vdy = service.LoadSingle(context, sid, targetField.RefFormDynamicObjectType);
            // The org form comes from the field's own OrgFieldKey when set, otherwise from the
            // main org field.
            var field = businessInfo.MainOrgField;
            if (!string.IsNullOrWhiteSpace(targetField.OrgFieldKey))
            {
                field = businessInfo.GetField(targetField.OrgFieldKey) as OrgField;
            }
            var ody = service.LoadSingle(context, orgId, field.RefFormDynamicObjectType);
            if (vdy == null)
            {
                var name = ResManager.LoadKDString("{0}内码=“{1}”,在组织({2})中禁用、未审核或不存在。", "004001030004825", SubSystemType.SCM);
                return string.Format(name, targetField.Name, sid, ody["Name"]);
            }
            else
            {
                var name = ResManager.LoadKDString("{0}:{1},在{2}中禁用、未审核或不存在。", "004001030004828", SubSystemType.SCM);
                // Builds the display label: Name "Steel" with Number "M01" gives "Steel(M01)", an
                // empty Name gives "M01", and a Name equal to the Number stays as the Name alone.
                var id = vdy["Name"].ToString();
                if (string.IsNullOrWhiteSpace(id)
                    && vdy.DynamicObjectType.Properties.ContainsKey("Number"))
                {
                    id = vdy["Number"].ToString();
                }
                else if (vdy.DynamicObjectType.Properties.ContainsKey("Number")
                    && !ObjectUtils.IsNullOrEmpty(vdy["Number"])
                    && !vdy["Name"].ToString().Equals(vdy["Number"].ToString()))
                {
                    id = string.Format("{0}({1})", id, vdy["Number"]);
                }
                return string.Format(name, targetField.Name, id, ody["Name"]);
            }
        }
    }
}
