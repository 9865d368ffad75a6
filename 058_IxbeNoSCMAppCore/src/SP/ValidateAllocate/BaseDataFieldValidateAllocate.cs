/*
 * Checks that each source ID of a base-data field has a matching record in a target use
 * organization, one that shares the same master ID, is approved ('C') and is not forbidden ('A').
 * After construction the caller sets TargetUseOrgId and SourceRefIds, then calls
 * ValidateSourceRefIds. That method runs one lookup through GetIdOfTargetOrg. For each source ID
 * with no match, it builds a message with ShowMessage, records the ID in ErrSourceRefIds and
 * returns a fatal error. GetTargetUserOrgId is virtual, so a subclass can supply a different
 * target organization.
 */
using System;
using System.Collections.Generic;
using System.Data;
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

namespace IxbeNo.SCM.App.Core.SP.ValidateAllocate
{
    /// <summary>
    /// 基础资料字段校验（取含字段）
    /// </summary>
    public class BaseDataFieldValidateAllocate
    {
        /// <summary>
        /// 校验的字段所在的业务对象信息
        /// </summary>
        private BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 校验的基础资料字段
        /// </summary>
        private BaseDataField BaseDataField { get; set; }

        /// <summary>
        /// 目标使用组织ID
        /// </summary>
        public long TargetUseOrgId { get; set; }

        /// <summary>
        /// 被校验的原始引用的ID
        /// </summary>
        public List<long> SourceRefIds { get; set; }

        /// <summary>
        /// 校验不通过的ID列表
        /// </summary>
        public List<long> ErrSourceRefIds { get; private set; }

        /// <summary>
        /// 基础资料字段校验(取含字段)
        /// </summary>
        /// <param name="_businessInfo">字段所在的业务对象</param>
        /// <param name="_baseDataField">基础资料字段</param>
        public BaseDataFieldValidateAllocate(BusinessInfo _businessInfo, BaseDataField _baseDataField)
        {
            this.BusinessInfo = _businessInfo;
            this.BaseDataField = _baseDataField;
            // The list is created only here and is only appended to, so repeated validation calls
            // keep the IDs recorded by earlier calls.
            this.ErrSourceRefIds = new List<long>();
        }

        /// <summary>
        /// 验证原始引用的编号
        /// </summary>
        public IEnumerable<ValidationErrorInfo> ValidateSourceRefIds(Context context)
        {
            List<ValidationErrorInfo> result = new List<ValidationErrorInfo>();
            // Returns an empty list without querying when the field, business info, target org or
            // ID list is missing, or when the context is not multi-organization.
            if (this.BusinessInfo == null ||
                    this.BaseDataField == null ||
                    this.TargetUseOrgId <= 0 ||
                    this.SourceRefIds.IsEmpty() ||
                    !context.IsMultiOrg)
            {
                return result;
            }

            // 获取目标引用组织ID
            long targetUserOrgId = this.GetTargetUserOrgId();

            // 获取源ID关系表
            var sourceRefIds = this.SourceRefIds.ToArray();
            // A single query covers every source ID, rather than one query per ID.
            List<BaseDataIdRelation> relations = this.GetIdOfTargetOrg(context, this.BaseDataField.LookUpObject, targetUserOrgId, sourceRefIds);

            foreach (var sourceRefId in this.SourceRefIds)
            {
                // An ID that appears twice in SourceRefIds is checked twice, so a missing
                // duplicate produces two errors and two ErrSourceRefIds entries.
                BaseDataIdRelation relation = relations.Where(t => sourceRefId == t.SId).FirstOrDefault();
                if (relation == null)
                {
                    string message = this.ShowMessage(context, this.BusinessInfo, this.BaseDataField, targetUserOrgId, sourceRefId);
                    this.ErrSourceRefIds.Add(sourceRefId);
                    result.Add(new ValidationErrorInfo(this.BaseDataField.Key, "0", 0, 0, "0", message, string.Empty, ErrorLevel.FatalError));
                }
            }

            return result;
        }

        #region 支持方法

        /// <summary>
        /// 换取目标组织的基础资料内码
        /// </summary>
        private List<BaseDataIdRelation> GetIdOfTargetOrg(Context context, LookUpObject lookUpObject, long useOrgId, long[] ids)
        {
            string tableName = lookUpObject.TableName;
            string pkFieldName = lookUpObject.PkFieldName;
            string masterIdFieldName = lookUpObject.MasterIdFieldName;
            string orgFieldName = lookUpObject.OrgFieldName;

            // Self-join on the master ID: row a is the source record and row b is its copy in the
            // target org. Example: source 1001 whose copy in org 200 is 1050 yields (1001, 1050).
            // The IDs arrive as a table parameter, the cardinality hint is the distinct ID count,
            // and GROUP BY removes repeated pairs.
            string sqlOrg = @"select a.{1} SId, b.{1} TId from {0} a 
	                        inner join {0} b on a.{2} = b.{2}
	                        where b.FDocumentStatus='C' and b.FFORBIDSTATUS='A' and b.{3} = {4} and a.{1} 
                             in (SELECT /*+ cardinality(T2 {5})*/ T2.FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) T2)
                            group by a.{1}, b.{1}";
            string sql = string.Format(sqlOrg, tableName, pkFieldName, masterIdFieldName, orgFieldName, useOrgId, ids.Distinct().Count());
            // Duplicates are removed before binding, so the parameter matches the hinted count.
            SqlParam param = new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray());
            DynamicObjectCollection res = DBUtils.ExecuteDynamicObject(context, sql, null, null, CommandType.Text, param);
            return res.Select(t => new BaseDataIdRelation(t)).ToList();
        }

        /// <summary>
        /// 组织提示错误信息
        /// </summary>
        private string ShowMessage(Context context,
            BusinessInfo businessInfo,
            BaseDataField targetField,
            long orgId,
            object sid)
        {
            IViewService viewService = ServiceFactory.GetService<IViewService>(context);
            // A null result means the source record itself could not be loaded, which selects the
            // first message form below.
            DynamicObject sourceData = viewService.LoadSingle(context, sid, targetField.RefFormDynamicObjectType);
            // The organization name comes from the main org field unless the checked field names
            // its own org field through OrgFieldKey.
            OrgField targetFieldOrg = businessInfo.MainOrgField;
            
            if (!string.IsNullOrWhiteSpace(targetField.OrgFieldKey))
            {
                targetFieldOrg = businessInfo.GetField(targetField.OrgFieldKey) as OrgField;
            }
            DynamicObject orgInfo = viewService.LoadSingle(context, orgId, targetFieldOrg.RefFormDynamicObjectType);

            // 基础资料禁用时改变提示语
            if (sourceData == null)
            {
                // With no source record there is no name to show, so the message shows the raw ID
                // instead.
                string tip1 = ResManager.LoadKDString("{0}内码=“{1}”,在组织({2})中禁用、未审核或不存在。", "004001030004825", SubSystemType.SCM);
                return string.Format(tip1,
                    targetField.Name,
                    sid,
                    orgInfo["Name"]);
            }

            string tip = ResManager.LoadKDString("{0}:{1},在{2}中禁用、未审核或不存在。", "004001030004828", SubSystemType.SCM);
            // The label is the Name. If Name is blank it falls back to Number; if both exist and
            // differ it becomes "Name(Number)", for example "Steel" with "M01" gives "Steel(M01)",
            // while a Name equal to its Number stays as is.
            string itemName = sourceData["Name"].ToString();
            if (string.IsNullOrWhiteSpace(itemName) &&
                sourceData.DynamicObjectType.Properties.ContainsKey("Number"))
            {
                itemName = sourceData["Number"].ToString();
            }
            else if (sourceData.DynamicObjectType.Properties.ContainsKey("Number") &&
                     !ObjectUtils.IsNullOrEmpty(sourceData["Number"]) &&
                     !sourceData["Name"].ToString().Equals(sourceData["Number"].ToString()))
            {
                itemName = string.Format("{0}({1})", itemName, sourceData["Number"]);
            }

            return string.Format(tip,
                targetField.Name,
                itemName,
                orgInfo["Name"]);
        }

        /// <summary>
        /// 获取目标组织
        /// </summary>
        public virtual long GetTargetUserOrgId()
        {
            // The default target is TargetUseOrgId unchanged.
            return this.TargetUseOrgId;
        }
        #endregion

        #region 内部类
        /// <summary>
        /// Holds one row of the lookup: SId is the ID that was checked, TId is the matching ID in
        /// the target org.
        /// </summary>
        private class BaseDataIdRelation
        {
            /// <summary>
            /// 初始化
            /// </summary>
            public BaseDataIdRelation(DynamicObject obj)
            {
                this.SId = Convert.ToInt64(obj["SId"]);
                this.TId = Convert.ToInt64(obj["TId"]);
            }

            /// <summary>
            /// 原组织的值
            /// </summary>
            public long SId { get; private set; }

            /// <summary>
            /// 指定组织的值
            /// </summary>
            public long TId { get; private set; }
        }
        #endregion
    }
}
