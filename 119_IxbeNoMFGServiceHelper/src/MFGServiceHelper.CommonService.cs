// Written for 119: MFGServiceHelper members 080 calls whose service method stands in 022's CommonService
// (public, implementing ICommonService); 056's partial ICommonService declares them, and these wrappers call them.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.ServiceHelper
{
    public static partial class MFGServiceHelper
    {
        /// <summary>
        /// The entry id list and both strings are forwarded unchanged, so an empty list reaches the
        /// service as empty; nothing is filtered or de-duplicated here.
        /// </summary>
        public static void DeleteBusinessConflictData(Context ctx, List<long> confilctEntryIds, string confilctFormId, string srcBillType)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                service.DeleteBusinessConflictData(ctx, confilctEntryIds, confilctFormId, srcBillType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// All three entities are passed through untouched, and the DynamicObject the service
        /// returns is handed back as the result.
        /// </summary>
        public static DynamicObject DoFieldMapping(Context ctx, DynamicObject billLinkDataEntity, DynamicObject sourceDataEntity, DynamicObject targetDataEntity)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.DoFieldMapping(ctx, billLinkDataEntity, sourceDataEntity, targetDataEntity);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// lstBillIdNum maps each bill id to one string per bill. The list of NetworkCtrlResult
        /// items comes straight from the service.
        /// </summary>
        public static List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> DoStartNetworkCtrl(Context ctx, BusinessInfo businessInfo, Dictionary<object, string> lstBillIdNum)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.DoStartNetworkCtrl(ctx, businessInfo, lstBillIdNum);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Differs from DoStartNetworkCtrl only by also forwarding the FormOperation operation, and
        /// it targets the service's DoStartNetworkCtrlAll.
        /// </summary>
        public static List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> DoStartNetworkCtrlAll(Context ctx, BusinessInfo businessInfo, Kingdee.BOS.Core.Metadata.FormElement.FormOperation operation, Dictionary<object, string> lstBillIdNum)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.DoStartNetworkCtrlAll(ctx, businessInfo, operation, lstBillIdNum);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the only wrapper here without a Context parameter: the context is read from
        /// view. A null view therefore fails with NullReferenceException before any service is
        /// obtained, and the view itself is also passed on to the service.
        /// </summary>
        public static Kingdee.BOS.Core.Metadata.ConvertElement.ConvertRuleElement GetConvertRule(IDynamicFormView view, string sourceFormId, string targetFormId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(view.Context);
            try
            {
                return service.GetConvertRule(view, sourceFormId, targetFormId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Only the name is sent; the DynamicObject found for it comes back unchanged from the
        /// service.
        /// </summary>
        public static DynamicObject GetFieldMapping(Context ctx, string mappingName)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetFieldMapping(ctx, mappingName);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Two overloads reach the service's GetMFGBusinessConflict: this one sends only the two
        /// bill type strings, and the next also sends orgIds.
        /// </summary>
        public static DynamicObjectCollection GetMFGBusinessConflict(Context ctx, string bizBillType, string srcBillType)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetMFGBusinessConflict(ctx, bizBillType, srcBillType);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// orgIds is forwarded as given; the helper does not check it for null or empty.
        /// </summary>
        public static DynamicObjectCollection GetMFGBusinessConflict(Context ctx, string bizBillType, string srcBillType, List<long> orgIds)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetMFGBusinessConflict(ctx, bizBillType, srcBillType, orgIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// GetMaterialStockFromProduce and GetMaterialStockFromStock take the same (useOrgId,
        /// materialId) pair and differ only in which service method they call.
        /// </summary>
        public static DynamicObject GetMaterialStockFromProduce(Context ctx, long useOrgId, long materialId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetMaterialStockFromProduce(ctx, useOrgId, materialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        public static DynamicObject GetMaterialStockFromStock(Context ctx, long useOrgId, long materialId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetMaterialStockFromStock(ctx, useOrgId, materialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// billIds and netCtrlId are forwarded unchanged, and the list of strings returned is the
        /// service's own.
        /// </summary>
        public static List<string> GetNetworkCtrl(Context ctx, List<string> billIds, string netCtrlId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetNetworkCtrl(ctx, billIds, netCtrlId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// sourceOrgId and the relationship type ids are forwarded as given, and the organization
        /// ids come back in whatever order the service lists them.
        /// </summary>
        public static List<long> GetOrgByBizRelationOrgs(Context ctx, long sourceOrgId, List<long> bizRelationshipTypeIds)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetOrgByBizRelationOrgs(ctx, sourceOrgId, bizRelationshipTypeIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The three strings select the form, the permission item and the organization functions;
        /// none of them is validated here.
        /// </summary>
        public static List<long> GetPermtedOrgList(Context ctx, string formId, string permItem, string orgFunctions)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetPermtedOrgList(ctx, formId, permItem, orgFunctions);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The four name strings and the rows go to the service in one call, and the result maps
        /// DynamicObject keys to one string each.
        /// </summary>
        public static Dictionary<DynamicObject, string> GetPlanDimensionString(Context ctx, string curMaterialName, string curAuxPtyName, string bomName, string strMtoNoName, List<DynamicObject> rowData)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetPlanDimensionString(ctx, curMaterialName, curAuxPtyName, bomName, strMtoNoName, rowData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The source bill number and entry id are sent together, and the form id string comes
        /// straight from the service.
        /// </summary>
        public static string GetSrcSplitBillFormId(Context ctx, string srcBillNo, long srcEntryId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetSrcSplitBillFormId(ctx, srcBillNo, srcEntryId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// isPositive is forwarded with orgId and brTypePk, with no defaults or checks.
        /// </summary>
        public static List<DynamicObject> GetStockInfosByBizOrgRel(Context ctx, long orgId, long brTypePk, bool isPositive)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetStockInfosByBizOrgRel(ctx, orgId, brTypePk, isPositive);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// userId goes to the service alone, and the rows it returns are handed back as a List.
        /// </summary>
        public static List<DynamicObject> GetUserLinkInfo(Context ctx, long userId)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.GetUserLinkInfo(ctx, userId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Like the other void wrappers it returns nothing, so a failure shows only as an
        /// exception, which reaches the caller after the finally block has closed the service.
        /// </summary>
        public static void InsertBusinessConflictData(Context ctx, List<DynamicObject> savaData)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                service.InsertBusinessConflictData(ctx, savaData);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Only the context is sent. The flag is fetched from the service on every call, with no
        /// caching in this helper.
        /// </summary>
        public static bool IsEnabledForbidOrgQuery(Context ctx)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.IsEnabledForbidOrgQuery(ctx);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// materialId defaults to 0 and is passed on as 0 when omitted; the other three ids are
        /// required. Boolean here is the same type as bool.
        /// </summary>
        public static Boolean IsMaterialInvptyAffectPlan(Context ctx, long masteriId, long useOrgId, long InvptyId, long materialId = 0)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                return service.IsMaterialInvptyAffectPlan(ctx, masteriId, useOrgId, InvptyId, materialId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The dictionary maps a long id to a bill type string, and all of it goes to the service
        /// in one call.
        /// </summary>
        public static void UpdateConsumeAndNoInStockQty(Context ctx, Dictionary<long, string> DctMoeIdBillTypeIds)
        {
            ICommonService service = MFGServiceFactory.GetService<ICommonService>(ctx);
            try
            {
                service.UpdateConsumeAndNoInStockQty(ctx, DctMoeIdBillTypeIds);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}
