/*
 * Loads a base-data record for a master id and use organization by first resolving the
 * organization-specific primary key through IBaseDataService, then loading the data package
 * through MFGDataManagerUtil.LoadDataWithCache, optionally trimmed to a subset of field keys. A
 * form's base-data policy type is read from META_BaseDataType and kept in a static concurrent
 * dictionary keyed by database id and form id until ClearBaseDataPolicyTypeCache empties it. The
 * network-control helpers are meant to be called in order: StartNetworkCtrl begins control for
 * each bill, FindSucessDataFormNCResult maps the successful results back to bills by the Id
 * string, and StopNetworkCtrl commits the results. SetRelatedFlexGroupdFieldValue writes one
 * sub-field inside a related flex group field of a row.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Enums;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 单据动态加载加载类单例
    /// </summary>
    public static partial class MFGBaseDataHelperUtil
    {
        /// <summary>
        /// 加载一个新的FormMetadata的实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lMasterId"></param>
        /// <param name="lUseOrgId"></param>
        /// <returns></returns>
        public static DynamicObject LoadBaseDataObject(Context ctx, string formId, long lMasterId, long lUseOrgId)
        {
            FormMetadata formMeta = AppServiceContext.MetadataService.Load(ctx, formId, true) as FormMetadata;
            // The service may return either a DynamicObject or the raw key value, so the branch
            // below extracts "Id" only in the first case.
            object objPkID = GetBaseDataPkId(ctx, formId, lMasterId, lUseOrgId);
            // The initial 0 is always overwritten by one of the two branches.
            object lPKID = 0;
            if (objPkID is DynamicObject)
            {
                lPKID = (objPkID as DynamicObject)["Id"];
            }
            else
            {
                lPKID = objPkID;
            }
            // 根据类型,加载完整单据数据包
            DynamicObjectType objType = formMeta.BusinessInfo.GetDynamicObjectType();
            // The result is null when no record is loaded for the resolved key.
            return MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { lPKID }, objType, false).FirstOrDefault();
        }

        /// <summary>
        /// 加载一个新的FormMetadata的实例
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="lMasterId"></param>
        /// <param name="lUseOrgId"></param>
        /// <returns></returns>
        public static DynamicObject LoadBaseDataObject(Context ctx, string formId, long lMasterId, long lUseOrgId, List<string> lstKeys)
        {
            FormMetadata formMeta = AppServiceContext.MetadataService.Load(ctx, formId, true) as FormMetadata;
            object objPkID = GetBaseDataPkId(ctx, formId, lMasterId, lUseOrgId);
            object lPKID = 0;
            if (objPkID is DynamicObject)
            {
                lPKID = (objPkID as DynamicObject)["Id"];
            }
            else
            {
                lPKID = objPkID;
            }
            // A null key list becomes an empty list so GetSubBusinessInfo always receives a list.
            if (lstKeys == null)
            {
                lstKeys = new List<string>();
            }
            // 根据类型,加载完整单据数据包
            DynamicObjectType objType = formMeta.BusinessInfo.GetSubBusinessInfo(lstKeys).GetDynamicObjectType();
            // The type built from the key subset decides which properties the loaded package
            // carries.
            return MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { lPKID }, objType, false).FirstOrDefault();
        }

        /// <summary>
        /// Loads the form metadata again on each call and returns the service result untouched,
        /// which callers see either as a DynamicObject or as a plain value.
        /// </summary>
        public static object GetBaseDataPkId(Context ctx, string formId, long lMasterId, long lUseOrgId)
        {
            FormMetadata formMeta = AppServiceContext.MetadataService.Load(ctx, formId, true) as FormMetadata;
            return AppServiceContext.GetService<IBaseDataService>().GetBaseDataPkId(ctx, formMeta.BusinessInfo, formId, lMasterId, lUseOrgId);
        }
        /// <summary>
        /// Normalizes the service result to a long: "Id" of a DynamicObject, defaulting to 0L when
        /// it is missing, or the value itself when it is a boxed long.
        /// </summary>
        public static long GetBaseDataPkId2(Context ctx, string formId, long lMasterId, long lUseOrgId)
        {
            object objPkID= GetBaseDataPkId(ctx,formId, lMasterId, lUseOrgId);
            if (objPkID is DynamicObject)
            {
                return (objPkID as DynamicObject).GetDynamicObjectItemValue("Id",0L);
            }
            else if (objPkID is long)
            {
                return Convert.ToInt64(objPkID);
            }
            // Any other result type, including a boxed int or a string, yields 0.
            return 0;
        }

        #region---2.0---
        public static BOSEnums.Enu_BaseDataPolicyType GetBaseDataPolicyEnumsType(Context ctx, string formId)
        {
            // Convert.ToInt32 on a null string gives 0, while a non-numeric string throws
            // FormatException.
            return (BOSEnums.Enu_BaseDataPolicyType)Convert.ToInt32(GetBaseDataPolicyType(ctx, formId));
        }
        /// <summary>
        /// Keyed by "DBId_formId"; entries never expire and are removed only by
        /// ClearBaseDataPolicyTypeCache.
        /// </summary>
        private static ConcurrentDictionary<string, string> dctBaseDataPolicyTypeCache = new ConcurrentDictionary<string, string>();
        

        public static string GetBaseDataPolicyType(Context ctx, string formId)
        {
            string type = "0";
            // For example, database id "D1" and form "F1" give the key "D1_F1", so the same form
            // id in another database is cached separately.
            string cachekey = string.Format("{0}_{1}", ctx.DBId, formId);
            // GetOrAdd may run the factory more than once under concurrency, but only one value is
            // stored; the factory uses the captured ctx and formId rather than the key.
            type = dctBaseDataPolicyTypeCache.GetOrAdd(cachekey, key =>
            {
                string retType = "0";
                FormMetadata meta = (FormMetadata)AppMetadataContext.LoadWithNoVerCheck(ctx, "META_BaseDataType");
                // The META_BaseDataType record is loaded with the form id as its primary key.
                DynamicObject obj = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { formId }, meta.BusinessInfo.GetDynamicObjectType(), false).FirstOrDefault();
                // With no record for the form, the default "0" is cached.
                if (obj != null)
                {
                    Field field = meta.BusinessInfo.GetField("FStrategyType");
                    if (field != null && field.DynamicProperty != null)
                    {
                        // If the stored value is not a string, the `as` cast yields null, and that
                        // null is cached.
                        retType = field.DynamicProperty.GetValue(obj) as string;
                    }
                }
                return retType;
            });
            return type;
        }
        public static void ClearBaseDataPolicyTypeCache()
        {
            // This clears entries for every database, so each form is reloaded on its next read.
            dctBaseDataPolicyTypeCache.Clear();
        }
        public static Dictionary<string, DynamicObject> CreateBillTypeDicCache(Context ctx, List<string> lstBillTypeId)
        {
            Dictionary<string, DynamicObject> dctBillTypeCache = new Dictionary<string, DynamicObject>();
            // An empty id list (as ListUtils.IsEmpty judges it) returns an empty dictionary
            // without any loading.
            if (ListUtils.IsEmpty(lstBillTypeId))
            {
                return dctBillTypeCache;
            }
            foreach (string billType in lstBillTypeId)
            {
                // Each bill type's parameters are loaded from the MoBillTypeParaSetting form, one
                // call per id.
                DynamicObject billTypeObj = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "MoBillTypeParaSetting", billType, true);
                // Dictionary.Add throws on an id repeated in the list and on a null id.
                dctBillTypeCache.Add(billType, billTypeObj);
            }
            return dctBillTypeCache;
        }
        public static DynamicFormModelProxy CreateBillModelProxy(Context ctx, BusinessInfo businessInfo, DynamicObject billData)
        {
            // Builds a model whose service provider holds only a DefaultValueCalculator registered
            // for IDefaultValueCalculator; the context is set before the bill data is attached.
            DynamicFormModelProxy model = new DynamicFormModelProxy();
            ForgaldeRoProvider serviceProvider = new Kingdee.BOS.Core.DynamicForm.ForgaldeRoProvider();
            serviceProvider.Add(typeof(IDefaultValueCalculator), new Kingdee.BOS.App.Core.DefaultValueService.DefaultValueCalculator());
            model.SetContext(ctx, businessInfo, serviceProvider);
            model.DataObject = billData;
            return model;
        }
        #endregion

        #region 网控辅助
        /// <summary>
        /// 网控开始网控辅助 ---2.0---
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="targertFormMeta">单据的元数据</param>
        /// <param name="lstBillData">非可能空的集合</param>
        /// <param name="OperationNumber">操作的编码，比如：Approve</param>
        /// <param name="desction">操作描述</param>
        /// <returns></returns>
        public static List<NetworkCtrlResult> StartNetworkCtrl(Context ctx,
            FormMetadata targertFormMeta,
            IEnumerable<DynamicObject> lstBillData, string OperationNumber, string desction)
        {
            //表名 T_BF_NETCTRL，主键 FID 网控表：操作号=FNumber        名称=FNETCTRLNAME  元数据ID=FMetaObjectID
            //1) 查询单据的网控信息是否存在
            string strWhere = string.Format(" FMetaObjectID = '{0}' and FNumber = '{1}'  and ftype={2}  and FStart = '1'  ", targertFormMeta.BusinessInfo.GetForm().Id.Replace("'", "''"), (OperationNumber ?? string.Empty).Replace("'", "''"), 6);
            // The where clause above doubles single quotes in the form id and operation number,
            // and it matches only records of ftype 6 that have FStart = '1'.
            var listNetworkCtrlObjects = AppServiceContext.NetworkCtrlService.GetNetCtrlList(ctx, strWhere);
            // If no matching control record exists, netItem is null: the bills still go to the
            // service without a control record (as the plan order split does) and with no
            // operation name.
            var netItem = listNetworkCtrlObjects.FirstOrDefault();
            //构建运行参数
            List<NetWorkRunTimeParam> lstNetWorkRunTimeParams = new List<NetWorkRunTimeParam>();
            // Forms without a bill number field get a null here, and their descriptions then leave
            // out the bill part.
            Field fldBillNo = targertFormMeta.BusinessInfo.GetBillNoField();
            foreach (var item in lstBillData)
            {
                //日期-单据-操作 [查询的单据]
                string tsx = string.Empty;
                if (fldBillNo != null)
                {
                    // For example, bill number "MO001" and operation "Approve" give
                    // "-MO001-Approve", and the description becomes form name + "-MO001-Approve-"
                    // + desction.
                    tsx =  "-" + item[fldBillNo.PropertyName] + '-' + OperationNumber;
                }   //判断有没有fldBillNo,没有fldBillNo的单据，就不加单据
                NetWorkRunTimeParam r = new NetWorkRunTimeParam();
                r.BillName = targertFormMeta.Name;
                // InterID carries the Id as a string, and FindSucessDataFormNCResult and
                // StopNetworkCtrl later match on it.
                r.InterID = item["Id"].ToString();
                // The form name is localized with the current thread's culture.
                r.OperationDesc = targertFormMeta.Name.ToString(ctx.CurrentThread.CurrentCulture) + tsx + "-" + desction;
                r.OperationName = netItem == null ? null : netItem.NetCtrlName;
                lstNetWorkRunTimeParams.Add(r);
            }
            //2) 开始网控
            return AppServiceContext.NetworkCtrlService.BatchBeginNetCtrl(ctx, netItem, lstNetWorkRunTimeParams, false);
        }
        /// <summary>
        /// 寻找开始网控成功的数据标记对象
        /// </summary>
        /// <param name="lstBillData"></param>
        /// <param name="networkCtrlResults"></param>
        /// <returns></returns>
        public static List<DynamicObject> FindSucessDataFormNCResult(IEnumerable<DynamicObject> lstBillData, IEnumerable<NetworkCtrlResult> networkCtrlResults)
        {
            List<DynamicObject> dynamicObjects = new List<DynamicObject>();

            //3.查找开始网控成功的id数据
            foreach (var networkCtrlResult in networkCtrlResults)
            {
                // Results that failed to start are skipped, so their bills are left out of the
                // returned list.
                if (networkCtrlResult.StartSuccess)
                {
                    // The match compares each bill's Id string with InterID and takes the first
                    // hit; results with no matching bill add nothing, and the output follows the
                    // order of the results.
                    DynamicObject dataObj = lstBillData.FirstOrDefault(e => ((object)e["Id"]).ToString().Equals(networkCtrlResult.InterID));
                    if (dataObj != null)
                    {
                        dynamicObjects.Add(dataObj);
                    }
                }
            }
            return dynamicObjects;
        }

        /// <summary>
        /// 结束网控
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="networkCtrlResults">开始网控时返回的网控结果</param>
        /// <param name="pkIds">不为空时将根据此列表过滤 networkCtrlResults</param>
        public static void StopNetworkCtrl(Context ctx, List<NetworkCtrlResult> networkCtrlResults, IEnumerable<object> pkIds = null)
        {
            List<NetworkCtrlResult> networks = null;
            // With no pk filter, every result passed in is committed.
            if (ListUtils.IsEmpty(pkIds))
            {
                networks = networkCtrlResults;
            }
            else
            {
                // pkIds items are compared with InterID by their string form, so pk values of any
                // type will match.
                networks = networkCtrlResults.Where(o => pkIds.Any(p => p != null && p.ToString().Equals(o.InterID))).ToList();
            }
            // When pkIds match none of the results, an empty list is committed.
            AppServiceContext.NetworkCtrlService.BatchCommitNetCtrl(ctx, networks);
        }

        #endregion---end---

        #region 基础资料的关联
        /// <summary>
        /// 二级变切换时 	货主相关设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <param name="rowObject"></param>
        /// <param name="flexField"></param>
        public static void SetRelatedFlexGroupdFieldValue(Context ctx, RelatedFlexGroupField field, object value, DynamicObject rowObject, Field flexField)
        {
            // The group field's complex type describes the nested object that holds every flex
            // sub-field.
            DynamicObjectType dynamicObjectType = (DynamicObjectType)(field.DynamicProperty as IComplexProperty).ComplexPropertyType;
            string key = flexField.PropertyName;
            var obj = rowObject[field.PropertyName] as DynamicObject;
            // A missing group object is created and attached to the row first, so the writes below
            // land in the row.
            if (obj == null)
            {
                obj = dynamicObjectType.CreateInstance() as DynamicObject;
                field.DynamicProperty.SetValue(rowObject, obj);
            }
            // Simple sub-fields (text, number, date) take the value directly; any other sub-field
            // is a reference that needs a loaded record.
            if (flexField.DynamicProperty is ISimpleProperty)
            {
                // A null or empty value clears the sub-field.
                if (ObjectUtils.IsNullOrEmpty(value))
                {
                    obj[key] = null;
                }
                else if (flexField is DateTimeField)
                {
                    // A string that cannot be parsed as a date throws FormatException.
                    obj[key] = Convert.ToDateTime(value);
                }
                else
                {
                    #region 【数字】的处理
                    DynamicObject prop = null;
                    // Trimming applies only to the BD_FLEXSITEMDETAILV flex type, and only when
                    // the item's FTrimOnNumber property equals "1".
                    if (field.BDFlexType.FormId == "BD_FLEXSITEMDETAILV")
                    {
                        if (field.ItemPropertys.TryGetValue(flexField.Key, out prop))
                        {
                            DynamicProperty dynamicProp;
                            if (prop.DynamicObjectType.Properties.TryGetValue("FTrimOnNumber", out dynamicProp))
                            {
                                if ("1".Equals(dynamicProp.GetValue(prop)))
                                {
                                    // Only spaces are trimmed, for example "  A01 " becomes "A01",
                                    // while tabs and other whitespace are kept.
                                    string txtvale = Convert.ToString(value).TrimStart(' ');
                                    value = txtvale.TrimEnd(' ');
                                }
                            }
                        }
                    }
                    #endregion
                    obj[key] = value;
                }
            }
            else
            {
                // The sub-field's own complex type is the type used to load the referenced record.
                DynamicObjectType type = (DynamicObjectType)(dynamicObjectType.Properties[key] as IComplexProperty).ComplexPropertyType;
                // Clearing resets the reference, its "_Id" companion and the group object's own Id
                // together.
                if (value == null || string.IsNullOrEmpty(value.ToString()))
                {
                    obj[key] = null;
                    obj[key + "_Id"] = null;
                    obj["Id"] = null;
                }
                else
                {
                    // A DynamicObject value is used as is; any other value is treated as a primary
                    // key and loaded through ViewService.LoadSingle.
                    DynamicObject dataEntity = value is DynamicObject ? (DynamicObject)value : AppServiceContext.ViewService.LoadSingle(ctx, value, type);
                    if (dataEntity != null)
                    {
                        obj[key] = dataEntity;
                        obj[key + "_Id"] = dataEntity["Id"];
                        // The group Id is reset on every change, so a changed combination does not
                        // keep the old group key.
                        obj["Id"] = null;
                    }
                    else
                    {
                        // A key that loads nothing is cleared in the same way as an empty value.
                        obj[key] = null;
                        obj[key + "_Id"] = null;
                        obj["Id"] = null;
                    }
                }
            }
        }

        #endregion
    }
}
