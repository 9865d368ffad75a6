/*
 * Drives the order-scheduling line-selection form. On initialization it sets the titles and limits
 * FProcessOrgId to organizations returned by an organization query that also hold the PRD_MO
 * permission. Binding applies the ComputeId and IsShowGeneralTab open parameters. If a process
 * organization is set, binding then rebuilds FEntity from that organization's flexible product
 * lines. It pre-selects lines and copies range, lock-day, exclude-day and time settings from the
 * latest saved selection for that organization. BeforeUpdateValue handles the first assignment of
 * the main organization field, using trigChange to stop re-entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Base
{
    [Description("订单排程条件选择编辑插件")]
    public class MoScheduleLineSelEdit : BaseControlEdit
    {
        /// <summary>
        /// Re-entry guard for BeforeUpdateValue. It is set to false only around the nested SetValue
        /// on the organization field.
        /// </summary>
        private bool trigChange = true;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.View.SetFormTitle(new LocaleValue(ResManager.LoadKDString("订单排程条件选择", "015078000020002", SubSystemType.PRD)));
            this.View.SetInnerTitle(new LocaleValue(ResManager.LoadKDString("订单排程条件选择", "015078000020002", SubSystemType.PRD)));
            // The organization filter is applied at initialization, before any value can be picked
            // in the field.
            this.SetPrdOrgFilter();
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Convert.ToString turns a missing parameter into an empty string, which leaves
            // FComputeId untouched.
            string computeId = Convert.ToString(this.View.OpenParameter.GetCustomParameter("ComputeId"));
            if (!string.IsNullOrEmpty(computeId))
                this.Model.SetValue("FComputeId", computeId);

            object IsShowGeneralTab = this.View.OpenParameter.GetCustomParameter("IsShowGeneralTab");
            // Only an explicit "false" hides the tab; missing, blank or any other value shows it.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(IsShowGeneralTab) 
                && StringUtils.EqualsIgnoreCase("false", IsShowGeneralTab.ToString()))
                {
                    this.View.GetControl("FTabGeneral").Visible = false;
                }else{
                    this.View.GetControl("FTabGeneral").Visible = true;
                }

            DynamicObject processOrg = this.Model.GetValue("FProcessOrgId") as DynamicObject;

            // Without a process organization the entry is not rebuilt, no defaults are loaded, and
            // the titles at the end of the method are not reapplied.
            if (ObjectUtils.IsNullOrEmpty(processOrg))
                return;
            
            long prdOrgId = GetBaseId(processOrg);
            this.SetHeadValues();
            // The entry must be rebuilt before the saved selection is applied, because the
            // IsSelected flags are set on the rows created here.
            this.RefreshEntry(prdOrgId);


            //获取最近的条件选择作为默认选择
            DynamicObject lineSel = MOServiceHelper.GetLatestSelLines(this.Context, prdOrgId).FirstOrDefault();
            // Only the first record from GetLatestSelLines is used. With none, every rebuilt row
            // stays unselected and the header fields keep their current values.
            if(lineSel != null)
            {

                //选择产线
                EntryEntity entry = this.View.BusinessInfo.GetEntryEntity("FEntity");
                DynamicObjectCollection entryRows = this.View.Model.GetEntityDataObject(entry);

                // Only the lines marked IsSelected in the saved selection are carried over.
                List<DynamicObject> lineDys = (lineSel["Entry"] as DynamicObjectCollection).Where(o => Convert.ToBoolean(o["IsSelected"])).ToList();
                long lineId;
                long flexboleLineId;
                // Matching is by product line id. Saved lines missing from the current
                // organization's lines are skipped, and every entry row with a matching id is
                // selected.
                foreach (DynamicObject lineDy in lineDys)
                {
                    lineId = Convert.ToInt64(lineDy["FlexiblePLineId_Id"]);
                    foreach (DynamicObject entryRow in entryRows)
                    {
                        flexboleLineId = Convert.ToInt64(entryRow["FlexiblePLineId_Id"]);
                        if (flexboleLineId == lineId)
                        {
                            // Written straight onto the row data, unlike the header fields below,
                            // which go through Model.SetValue.
                            entryRow["IsSelected"] = true;
                        }
                    }
                }

                //范围调整
                this.View.Model.SetValue("FAllowLower", lineSel["AllowLower"]);
                // Each saved header value is copied as stored, including null.
                this.View.Model.SetValue("FAllowUpper", lineSel["AllowUpper"]);
                this.View.Model.SetValue("FLowerUnitId", lineSel["LowerUnitId"]);
                this.View.Model.SetValue("FUpperUnitId", lineSel["UpperUnitId"]);

                //超期锁定天数
                this.View.Model.SetValue("FPlanLockDays", lineSel["PlanLockDays"]);

                //计划排除天数
                this.View.Model.SetValue("FPlanExceptDays", lineSel["PlanExceptDays"]);

                //允许排程最长时间
                this.View.Model.SetValue("FRemainMinutes", lineSel["RemainMinutes"]);

            }

            // Titles are set again after binding; the early return for a missing organization
            // skips this.
            this.View.SetFormTitle(new LocaleValue(ResManager.LoadKDString("订单排程条件选择", "015078000020002", SubSystemType.PRD)));
            this.View.SetInnerTitle(new LocaleValue(ResManager.LoadKDString("订单排程条件选择", "015078000020002", SubSystemType.PRD)));
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            switch (e.Key)
            {
                case "FProcessOrgId":
                    // Only the main organization field is handled, and only while trigChange is
                    // true.
                    OrgField fieldOrg = this.Model.BillBusinessInfo.GetField(e.Key) as OrgField;
                    if (fieldOrg == null)
                        return;
                    if (fieldOrg.IsMainOrg != 1)
                        return;
                    if (!this.trigChange)
                        return;

                    long oldValue = GetBaseId(this.Model.GetValue(e.Key, e.Row));
                    long newValue = GetBaseId(e.Value);
                    // Only a change from empty (0) to a real id is acted on. Switching between two
                    // organizations or clearing the field falls through untouched, and the entry
                    // is not rebuilt here either way.
                    if (oldValue == 0 && newValue != 0)
                    {
                        // With the flag off, the BeforeUpdateValue raised by this nested SetValue
                        // returns early instead of recursing.
                        this.trigChange = false;
                        this.Model.SetValue(e.Key, newValue);
                        this.trigChange = true;
                        this.View.UpdateView();
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the primary key of a DynamicObject, or the value itself, as a long. Null, empty
        /// or whitespace gives 0. For example, "1001" gives 1001, and a non-numeric string makes
        /// Convert.ToInt64 throw.
        /// </summary>
        private static long GetBaseId(object value)
        {
            object obj;
            if (value is DynamicObject)
            {
                // Form主对象的值为DynamicObject类型
                obj = OrmUtils.GetPrimaryKeyValue(value as DynamicObject, false);
            }
            else
            {
                obj = value;
            }
            return obj.IsNullOrEmptyOrWhiteSpace() ? 0L : Convert.ToInt64(obj);
        }

        /// <summary>
        /// 设置界面头部内容值
        /// </summary>
        private void SetHeadValues()
        {
            OperationStatus status = this.View.OpenParameter.Status;
        }


        /// <summary>
        /// 刷新产线分录
        /// </summary>
        /// <param name="prdOrgId"></param>
        private void RefreshEntry(long prdOrgId)
        {
            //获取产线信息
            List<DynamicObject> flexProductLines = MOServiceHelper.GetFlexProductLines(this.Context, prdOrgId);
            var entity = this.View.BusinessInfo.GetEntryEntity("FEntity");


            // Existing rows are cleared first, so repeated calls never duplicate lines.
            this.View.Model.DeleteEntryData("FEntity");

            foreach (var item in flexProductLines)
            {
                this.View.Model.CreateNewEntryRow("FEntity");
                // A new row is appended last, so count minus one addresses it; after three rows it
                // is index 2.
                int entryRowCnt = this.View.Model.GetEntryRowCount("FEntity") - 1;
                // Fields are filled by id only. The LoadReferenceObject call below loads the
                // referenced objects for the whole data object.
                this.View.Model.SetItemValueByID("FFlexiblePLineId", item["Id"], entryRowCnt);
                this.View.Model.SetItemValueByID("FDeptId", item["DeptID_Id"], entryRowCnt);
            }

            DBServiceHelper.LoadReferenceObject(
              this.Context,
              new DynamicObject[] { this.Model.DataObject },
              this.View.BusinessInfo.GetDynamicObjectType(),
              true);
        }

        /// <summary>
        /// 设置产品组织过滤条件
        /// </summary>
        protected void SetPrdOrgFilter()
        {
            OrgField prdOrgField = this.View.BusinessInfo.GetField("FProcessOrgId") as OrgField;
            SetPrdOrgField(this.View.Context, prdOrgField, "PRD_MO", "56a9707a4ce383");
        }


        #region Public Method


        /// <summary>
        /// Builds an IN filter from the permitted ids, for example 100 and 200 give "FORGID IN
        /// (100,200)". An empty list gives FORGID = 0 instead of leaving the field unfiltered.
        /// </summary>
        public static void SetPrdOrgField(Context ctx, OrgField orgField, string formId, string permItem)
        {

            // 获得有权限的组织列表
            List<long> orgList = GetPermtedOrgList(ctx, formId, permItem);
            if (orgList.Count > 0)
            {
                orgField.Filter = string.Format("FORGID IN ({0})", string.Join<long>(",", orgList));
            }
            else
            {
                orgField.Filter = "FORGID = 0";
            }
        }

        /// <summary>
        /// Returns the intersection of the organization query result and the caller's permission
        /// list for formId and permItem. Order follows the query result.
        /// </summary>
        public static List<long> GetPermtedOrgList(Context ctx, string formId, string permItem)
        {
            List<long> orgList = new List<long>();

            List<SelectorItemInfo> selectorItemInfoCollection = new List<SelectorItemInfo>();
            selectorItemInfoCollection.Add(new SelectorItemInfo("FORGID"));

            // 获取启用且审核通过的生产组织
            string filterClauseWithKey = " FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FORGFUNCTIONS LIKE '%104%' ";
            // Data permission is turned off for this query; permission is applied afterwards
            // through PermissionServiceHelper.
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = selectorItemInfoCollection,
                FilterClauseWihtKey = filterClauseWithKey,
                RequiresDataPermission = false
            };
            DynamicObjectCollection orgs = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryParam, null);
            List<long> permOrgList = PermissionServiceHelper.GetPermissionOrg(ctx, new BusinessObject() { Id = formId }, permItem);
            foreach (var org in orgs)
            {
                // An organization is kept only if the permission service also returned it.
                if (permOrgList.Contains(Convert.ToInt64(org["FORGID"])))
                {
                    orgList.Add(Convert.ToInt64(org["FORGID"]));
                }
            }
            return orgList;
        }


        #endregion
    }
}
