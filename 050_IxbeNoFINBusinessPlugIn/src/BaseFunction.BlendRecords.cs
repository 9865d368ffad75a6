/*
 * Helpers on the shared BaseFunction class that open the CN_BLENDDATA blend-record list for bills,
 * and that check expense-item codes for duplicates. ShowBlendRecord picks a path by view kind. A
 * list view goes to OpenBlendRecordByIListView, which loads every selected bill, drops bills whose
 * organization lacks view permission and gathers the IDs of blended entry rows. Any other view
 * goes to OpenBlendRecordDetails, which works on the current entry row of the open bill. Both
 * paths get property and entity keys from a BillBlendInfo built from the form id, and stop with a
 * warning when it has no ProOrgId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 公用功能
    /// </summary>
    public static partial class BaseFunction
    {
        /// <summary>
        /// 是否为单据ID选择
        /// </summary>
        /// <param name="view">当前界面</param>
        /// <param name="sourceFormId">来源界面FormId</param>
        /// <returns></returns>
        internal static bool IsSelectByBillId(IDynamicFormView view, string sourceFormId)
        {
            // The user parameter record is loaded for the current user and the source form against
            // the BOS_BillUserParameter metadata; when no record exists the result is false.
            FormMetadata parameterMeta = FormMetaDataCache.GetCachedFormMetaData(view.Context, "BOS_BillUserParameter");
            DynamicObject userParameter = UserParamterServiceHelper.Load(view.Context, parameterMeta.BusinessInfo, view.Context.UserId, sourceFormId, "UserParameter");
            return userParameter != null && Convert.ToBoolean(userParameter["SelectByBillId"]);
        }

        /// <summary>
        /// [联查勾兑记录]单据关联查询-查看单据的上下游关联单据。
        /// </summary>
        /// <param name="view"></param>
        public static void ShowBlendRecord(IDynamicFormView view)
        {
            if (view is IListView)
            {
                OpenBlendRecordByIListView((IListView)view);
                return;
            }
            OpenBlendRecordDetails(view);
        }

        /// <summary>
        /// 列表联查勾兑记录
        /// </summary>
        /// <param name="view"></param>
        public static void OpenBlendRecordByIListView(IListView view)
        {
            // With nothing selected there is nothing to look up, so the method stops before
            // loading any bill.
            if (view.SelectedRowsInfo == null || view.SelectedRowsInfo.Count <= 0)
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("请至少选择一条数据再进行联查！", "003192000021915", SubSystemType.FIN));
                return;
            }

            // The mapping is built from the bill's form id and supplies the property names read
            // below: organization, entry collection and blend flag. A blank ProOrgId means the
            // form has no mapping.
            AbstractARAPPlugIn.BillBlendInfo blendInfo = new AbstractARAPPlugIn.BillBlendInfo(view.BillBusinessInfo.GetForm().Id);
            if (blendInfo == null || blendInfo.ProOrgId.IsNullOrEmptyOrWhiteSpace())
            {
                view.ShowWarnningMessage(string.Format(ResManager.LoadKDString(" BillBlendInfo初始化未找到对应单据【{0}】，请检查！", "003192030033341", SubSystemType.FIN), view.BusinessInfo.GetForm().Id));
                return;
            }
            string[] pkIds = view.SelectedRowsInfo.Select(s => s.PrimaryKeyValue).ToArray();

            //无权限DynamicObj
            List<DynamicObject> permissionOrgs = new List<DynamicObject>();

            //无数据权限单据名称
            List<string> noPermissionNames = new List<string>();
            // Each selected bill is loaded in full so its organization id can be checked for view
            // permission on CN_BLENDDATA. Bills that fail the check are never searched for blended
            // rows, and their organization names are kept for the warning.
            foreach (string id in pkIds)
            {
                DynamicObject billObject = BusinessDataServiceHelper.LoadSingle(view.Context, id, view.BillBusinessInfo.GetDynamicObjectType());
                if (!AccessServiceHelper.PermissionAuthExView(view.Context, view.OpenParameter.SubSystemId, "CN_BLENDDATA", Convert.ToInt64(billObject[blendInfo.ProOrgId])))
                {
                    noPermissionNames.Add(Convert.ToString((billObject[blendInfo.ProOrg] as DynamicObject)["Name"]));
                    continue;
                }
                permissionOrgs.Add(billObject);
            }
            // Several denied bills can share one organization, so names are deduplicated; for
            // example, denied bills in organizations A, A and B give "A,B".
            List<string> unPermissionOrgNames = noPermissionNames.Distinct().ToList();
            if (permissionOrgs.IsNullOrEmpty() && permissionOrgs.Count <= 0 && unPermissionOrgNames.Count > 0)
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("当前选中单据的收付组织均没有查看勾兑记录的权限！", "003192000021917", SubSystemType.FIN));
                return;
            }
            DynamicObjectCollection[] objCollCol = permissionOrgs.Select(o => o[blendInfo.ProEntry] as DynamicObjectCollection).ToArray();
            string blendIds = string.Empty; //勾对id
            List<long> blendIdlist = new List<long>();
            foreach (DynamicObjectCollection objColl in objCollCol)
            {
                // Only entry rows whose blend flag is set contribute their ID; null rows and rows
                // with no flag value are skipped.
                blendIdlist.AddRange(objColl.Where(dy => dy != null && dy[blendInfo.ProBlend] != null && Convert.ToBoolean(dy[blendInfo.ProBlend])).Select(dy => Convert.ToInt64(dy["ID"])));
            }
            if (blendIdlist == null || blendIdlist.Count() <= 0)
            {
                // With no blended rows, the warning depends on whether some bills were left out
                // for lack of permission, since their rows were never searched.
                if (unPermissionOrgNames.Count <= 0)
                {
                    view.ShowWarnningMessage(ResManager.LoadKDString("当前选中单据没有勾对！", "003192000009328", SubSystemType.FIN));
                    return;
                }
                view.ShowWarnningMessage(ResManager.LoadKDString("当前选中单据没有勾对或收付组织没有查看勾兑记录的权限！", "003192030033343", SubSystemType.FIN));
                return;
            }
            // The target list receives the entry IDs as one comma-separated string, so rows 101
            // and 205 become "101,205".
            blendIds = string.Join<long>(",", blendIdlist);
            ListShowParameter rlt = new ListShowParameter();
            rlt.PageId = Guid.NewGuid().ToString();
            rlt.FormId = "CN_BLENDDATA";
            rlt.OpenStyle.ShowType = ShowType.Floating;
            rlt.CustomParams.Add("SRCBILLFORMID", view.BillBusinessInfo.GetForm().Id);
            rlt.CustomParams.Add("SRCENTRYID", blendIds);
            // The denied organization names are passed only when there are some, so the opened
            // list can report them alongside the permitted records.
            if (unPermissionOrgNames.Count > 0)
            {
                rlt.CustomParams.Add("UNPERMISSORGNAME", string.Join(",", unPermissionOrgNames));
            }
            view.ShowForm(rlt);
        }

        /// <summary>
        /// 详情界面联查
        /// </summary>
        /// <param name="view"></param>
        public static void OpenBlendRecordDetails(IDynamicFormView view)
        {
            AbstractARAPPlugIn.BillBlendInfo blendInfo = new AbstractARAPPlugIn.BillBlendInfo(view.BusinessInfo.GetForm().Id);
            if (blendInfo == null || blendInfo.ProOrgId.IsNullOrEmptyOrWhiteSpace())
            {
                view.ShowWarnningMessage(string.Format(ResManager.LoadKDString(" BillBlendInfo初始化未找到对应单据【{0}】，请检查！", "003192030033341", SubSystemType.FIN), view.BusinessInfo.GetForm().Id));
                return;
            }
            // Only one bill is open here, so the organization comes from the header field named by
            // ProOrgKey in the current model.
            long proOrgId = view.Model.GetBaseDataID(blendInfo.ProOrgKey);
            if (!AccessServiceHelper.PermissionAuthExView(view.Context, view.OpenParameter.SubSystemId, "CN_BLENDDATA", proOrgId))
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("没有查看勾兑记录的权限！", "003192000009326", SubSystemType.FIN));
                return;
            }
            Entity entity = view.BusinessInfo.GetEntity(blendInfo.EntryKey);
            DynamicObjectCollection objColl = view.Model.GetEntityDataObject(entity);
            if (objColl == null || objColl.Count <= 0 || 0 >= objColl.Count)
            {
                return;
            }
            // The record shown is for the entry row that has focus, not for every blended row of
            // the bill.
            int entryCurRow = view.Model.GetEntryCurrentRowIndex(blendInfo.EntryKey);
            DynamicObject select_obj = objColl[entryCurRow];
            if (select_obj.IsNullOrEmpty())
            {
                return;
            }
            if (null == select_obj || null == select_obj[blendInfo.ProBlend] || !Convert.ToBoolean(select_obj[blendInfo.ProBlend]))
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("当前选中分录行没有勾对！", "003192000009327", SubSystemType.FIN));
                return;
            }
            // The list opens floating with the same parameters as the list path, but here
            // SRCENTRYID holds a single entry ID.
            ListShowParameter rlt = new ListShowParameter();
            rlt.PageId = Guid.NewGuid().ToString();
            rlt.FormId = "CN_BLENDDATA";
            rlt.OpenStyle.ShowType = ShowType.Floating;
            rlt.CustomParams.Add("SRCBILLFORMID", view.BusinessInfo.GetForm().Id);
            rlt.CustomParams.Add("SRCENTRYID", Convert.ToString(select_obj["ID"]));
            view.ShowForm(rlt);
        }

        /// <summary>
        /// 描述：判断是否有重复的费用项目
        /// </summary>
        /// <param name="objExp"></param>
        /// <returns></returns>
        public static string CheckRepeatExpItem(DynamicObjectCollection objExp)
        {
            string strMsg = string.Empty; //记录重复的数据
            if (ListUtils.IsEmpty(objExp))
            {
                return strMsg;
            }

            // Codes are upper-cased with the invariant culture before counting, so "a01" and "A01"
            // count as one code seen twice.
            Dictionary<string, int> listExpItem = new Dictionary<string, int>();
            string strTemp = string.Empty;
            foreach (var objEntity in objExp)
            {
                strTemp = objEntity["FNUMBER"].ToString().ToUpperInvariant();
                if (listExpItem.ContainsKey(strTemp))
                {
                    listExpItem[strTemp] = listExpItem[strTemp] + 1;
                }
                else
                {
                    listExpItem.Add(strTemp, 1);
                }
            }
            // Only codes counted more than once go into the message; an empty return means no
            // duplicates were found.
            List<string> strRepeatKeys = listExpItem.Where(p => p.Value > 1).Select(p => p.Key).ToList();
            if (!ListUtils.IsEmpty(strRepeatKeys))
            {
                strMsg = string.Format("存在重复的费用项目编码【{0}】，不能执行引入操作，请先处理费用项目基础资料对应的数据。", string.Join(",", strRepeatKeys.ToArray()));
            }

            return strMsg;
        }
    }
}
