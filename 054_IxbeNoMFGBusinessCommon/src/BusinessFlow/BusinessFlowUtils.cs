/*
 * Opens business flow tracking for a view whose form is PRD_MO or SUB_SUBREQORDER, and lists a
 * bill's entry ids. ViewBusinessFlow builds the matching flow object and runs its operation. When
 * that yields no flow ids, it falls back through ViewPPBomBusinessFlow to the PPBOM flow of a
 * single linked entry. Both paths end in ShowBusinessFlow, which passes the parameter to the
 * MFG_BusinessFlowView form through the caller's Session and can flag that form to show only the
 * PPBOM flow. GetEntryIdsByBillId is a separate query helper.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using System.Linq;
using Kingdee.BOS.JSON;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SUB;

namespace IxbeNo.MFG.BusinessCommon.BusinessFlow
{
    /// <summary>
    /// 业务流程工具类
    /// </summary>
    public static class BusinessFlowUtils
    {
        /// <summary>
        /// 显示业务流程
        /// </summary>
        /// <param name="view"></param>
        public static void ViewBusinessFlow(this IDynamicFormView view)
        {
            // Stays null for any other form id, and the method then returns without a message.
            AbstractBusinessFlow businessFlow = null;
            if (StringUtils.EqualsIgnoreCase(view.BillBusinessInfo.GetForm().Id, "PRD_MO"))
            {
                businessFlow = new MoBusinessFlow(view);
            }
            if (StringUtils.EqualsIgnoreCase(view.BillBusinessInfo.GetForm().Id, "SUB_SUBREQORDER"))
            {
                businessFlow = new SubReqBusinessFlow(view);
            }
            if (businessFlow == null)
            {
                return;
            }
            // If the operation fails, its LocErrorInfo is shown and no page opens.
            if (!businessFlow.ExecuteOperation())
            {
                view.ShowMessage(businessFlow.LocErrorInfo);
                return;
            }
            // With no flow ids, the link ids decide: more than one gives a message, exactly one
            // tries the PPBOM flow, and zero falls through to ShowBusinessFlow with the empty
            // parameter.
            if (businessFlow.viewParameter.FlowIds.Count == 0)
            {
                var ids = businessFlow.GetLinkIds();
                if (ids.Count() > 1)
                {
                    //多个没有下级组件，无需展示计划BOM流程
                    businessFlow.LocErrorInfo = ResManager.LoadKDString("没有采用业务流程图", "015065000002544", SubSystemType.MFG);
                    view.ShowMessage(businessFlow.LocErrorInfo);
                    return;
                }
                else if (ids.Count() == 1)
                {
                    // The message appears only when the PPBOM flow could not be opened; either way
                    // this path returns.
                    if (!ViewPPBomBusinessFlow(ids, view))
                    {
                        businessFlow.LocErrorInfo = ResManager.LoadKDString("没有采用业务流程图！", "015065000002545", SubSystemType.MFG);
                        view.ShowMessage(businessFlow.LocErrorInfo);
                    }
                    return;
                }
            }
            ShowBusinessFlow(view, businessFlow.viewParameter);
        }

        /// <summary>
        /// 根据链接ids展示计划BOM业务流程
        /// </summary>
        /// <param name="linkIds"></param>
        /// <param name="view"></param>
        static bool ViewPPBomBusinessFlow(List<long> linkIds, IDynamicFormView view)
        {
            // Maps the linked entry ids to PPBOM entry ids with the helper for the view's form and
            // pairs them with PRD_PPBOM or SUB_PPBOM. It returns false without showing anything if
            // the form is neither, no PPBOM entries are found, the operation fails or no flow ids
            // result.
            List<long> pPBomIds = new List<long>();
            var formKey = "";
            if (StringUtils.EqualsIgnoreCase(view.BillBusinessInfo.GetForm().Id, "PRD_MO"))
            {
                pPBomIds = PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(view.Context, linkIds, true);
                formKey = "PRD_PPBOM";
            }
            else if (StringUtils.EqualsIgnoreCase(view.BillBusinessInfo.GetForm().Id, "SUB_SUBREQORDER"))
            {
                pPBomIds = SUBPPBOGaldeRoHelper.GetPPBOMEntryIdesBySUBEntryID(view.Context, linkIds, true);
                formKey = "SUB_PPBOM";
            }

            if (pPBomIds == null || pPBomIds.Count <= 0)
            {
                return false;
            }
            var businessFlow = new PPBomBusinessFlow(view.Context, formKey, pPBomIds);
            if (!businessFlow.ExecuteOperation())
            {
                return false;
            }
            if (businessFlow.viewParameter.FlowIds.Count == 0)
            {
                return false;
            }
            // Passing true flags the opened page to show only the PPBOM flow.
            ShowBusinessFlow(view, businessFlow.viewParameter, true);
            return true;
        }

        /// <summary>
        /// 弹出业务流程分页查看页面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="viewParameter"></param>
        /// <param name="onlyShowPPBom"></param>
        static void ShowBusinessFlow(IDynamicFormView view, ViewBusinessFlowParameter viewParameter, bool onlyShowPPBom = false)
        {
            // This must be set before ShowForm, because MFGBusinessFlowEditPlugIn.OnInitialize
            // reads this key from its parent view's Session and then removes it.
            view.Session["ViewBusinessFlowParameter"] = viewParameter;
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "MFG_BusinessFlowView";
            param.ParentPageId = view.PageId;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;

            if (onlyShowPPBom)
            {
                // The custom parameter carries a Session key name, not the flag itself; the
                // plug-in looks up that key in the parent Session, treats the value "1" as
                // only-PPBOM mode and removes the entry.
                var key = "_OnlyShowPPBomFlowKey";
                var result = "OnlyShowPPBomFlow";
                view.Session[result] = "1";
                param.CustomParams.Add(key, result);
            }
            view.ShowForm(param);
        }

        /// <summary>
        /// 根据单据ID获取分录ID列表
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billID"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static List<string> GetEntryIdsByBillId(this IDynamicFormView view, long billID, Entity entity)
        {
            List<string> entryIds = null;
            // For an entity with Key FEntity and EntryPkFieldName FEntryID, the selector is
            // "FEntity_FEntryID as EntryID"; a bill id 1001 with PkFieldName FID gives the filter
            // "FID=1001".
            var selector = string.Format("{0}_{1} as EntryID", entity.Key, entity.EntryPkFieldName);
            var filter = string.Format("{0}={1}", view.BillBusinessInfo.GetForm().PkFieldName, billID);

            DynamicObjectCollection list = QueryServiceHelper.GetDynamicObjectCollection(view.Context, new QueryBuilderParemeter()
            {
                FormId = view.BillBusinessInfo.GetForm().Id,
                SelectItems = SelectorItemInfo.CreateItems(selector),
                FilterClauseWihtKey = filter
            });
            // Each returned row gives one entry id as a string, and no matching rows give an empty
            // list.
            entryIds = list.Select(o=> o["EntryID"].ToString()).ToList();
            return entryIds;
        }
    }
}
