/*
 * Static helpers used by finance bill and list plug-ins. CheckEIAuthInfo reads cached tokens and
 * user names. It then either runs the caller's callback at once or opens a modal authorisation
 * form and runs the callback only when that form returns true. The two CheckWriteOffNetControl
 * overloads look for network-control lock rows joined to a given table, so a caller can refuse
 * operations on bills whose write-off is in progress. The remaining methods each work on their
 * own: a checkout check, an AR/AP hook parameter read, customer-material to material mapping,
 * showing or hiding auxiliary-property sub-fields, opening the electronic receipt viewer, and a
 * cached base-data load.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Business.PlugIn.Common;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.IV.GoldenTax;
using IxbeNo.FIN.ServiceHelper;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 基础类(暂时放在这里)
    /// </summary>
    public static partial class BaseFunction
    {
        /// <summary>
        /// 检查授权码和userName缓存，如果没有则弹出扫码签名窗口
        /// </summary>
        /// <param name="view"></param>
        /// <param name="ctx"></param>
        /// <param name="action"></param>
        /// <param name="tid"></param>
        /// <param name="checkType">-2:调用电子签名接口进行授权码验证。-3:调用票易通token生成接口进行授权码验证。-4:调用over接口进行oauth-token验证</param>
        public static void CheckEIAuthInfo(IDynamicFormView view, Context ctx, Action<FormResult> action, string tid, GTOperateType checkType, string phoneNumber = "")
        {
            // isNull stays false for any checkType other than ESign, PYTBGenerateToken or
            // ElectronicInvoice. Those types skip the token check, so only the phone-number
            // comparison can open the form.
            bool isNull = false;
            object userName = null;

            if (checkType == GTOperateType.ESign)
            {
                // Each key is a prefix joined to tid with an underscore; tid "abc" gives
                // "AuthCodeForElectronicIV_abc". The Temp_ keys are read only when the main key
                // yields null.
                string acKey = string.Format("{0}_{1}", "AuthCodeForElectronicIV", tid);
                string accessTokenTempKey = string.Format("{0}_{1}", "Temp_AuthCodeForElectronicIV", tid);
                string userKey = string.Format("{0}_{1}", "UserNameForElectronicIV", tid);
                string userNameTempKey = string.Format("{0}_{1}", "Temp_UserNameForElectronicIV", tid);

                // ?? falls back only on null, not on an empty string, so an empty main value is
                // kept and then counts as missing in the next check.
                object accesstoken = FINCommonFunc.GetCache(ctx, acKey) ?? FINCommonFunc.GetCache(ctx, accessTokenTempKey);
                userName = FINCommonFunc.GetCache(ctx, userKey) ?? FINCommonFunc.GetCache(ctx, userNameTempKey);

                isNull = accesstoken.IsNullOrEmptyOrWhiteSpace(); //授权码验证 
            }
            else if (checkType == GTOperateType.PYTBGenerateToken || checkType == GTOperateType.ElectronicInvoice)
            {
                //票易通授权码验证、oauth-token验证
                string useKey = string.Format("{0}_{1}", "UserNameForReceiveInvoice", tid);
                userName = FINCommonFunc.GetCache(ctx, useKey);

                string acKey = string.Format("{0}_{1}", "AccessTokenForReceiveInvoice", tid);//access_token先从下载发票授权码
                object accesstoken = FINCommonFunc.GetCache(ctx, acKey);
                // Both the download-invoice token and the PiaoZone token must be cached. When the
                // first is missing, the second is not read and the form is required.
                if (accesstoken.IsNullOrEmptyOrWhiteSpace())
                {
                    isNull = true;
                }
                else //下载发票授权码不为空，就看是否需要获取票受理授权码
                {
                    acKey = string.Format("{0}_{1}", "AccessTokenForPiaoZone", tid);
                    accesstoken = FINCommonFunc.GetCache(ctx, acKey);
                    isNull = accesstoken.IsNullOrEmptyOrWhiteSpace(); //授权码验证
                }
            }
            // The form opens when a token is missing, or when a non-blank phoneNumber differs from
            // the cached user name as a string. A null userName converts to "", so any non-blank
            // phoneNumber then forces the form.
            if (isNull || (!phoneNumber.IsNullOrEmptyOrWhiteSpace() && !phoneNumber.Equals(Convert.ToString(userName))))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "IV_CheckCloudPass";
                showParameter.CustomComplexParams.Add("tid", tid);
                showParameter.CustomComplexParams.Add("checkType", checkType);
                // This compares with "" only, so a whitespace-only phoneNumber is still passed as
                // userName even though it could not trigger the form on its own.
                if (phoneNumber != "")
                {
                    showParameter.CustomComplexParams.Add("userName", phoneNumber);
                }

                showParameter.OpenStyle.ShowType = ShowType.Modal;
                // action runs only when the modal returns data that converts to true; a closed
                // form or a false result leaves action uncalled.
                view.ShowForm(showParameter, (formresult) =>
                {
                    if (formresult.ReturnData != null && Convert.ToBoolean(formresult.ReturnData))
                    {
                        action(new FormResult(true));
                    }
                });
            }
            else
            {
                // With all required tokens cached and no phone mismatch, the callback runs
                // synchronously before this method returns.
                action(new FormResult(true));
            }
        }

        /// <summary>
        /// 验证单据转销中网控 注：bos重写反审核时，下游反审核未做
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="ids"></param>
        /// <param name="message"></param>
        public static bool CheckWriteOffNetControl(Context ctx, string tableName, object[] ids, out string message)
        {
            message = "";
            // 使用hint进行优化索引字段使用
            string sql = @"
SELECT C.FID 
FROM (select /*+ cardinality(T {0})*/FID from table(fn_StrSplit(@FID, ',', 1)) T) A
INNER JOIN {1} B ON A.FID = B.FID 
INNER JOIN T_BAS_NETWORKCTRLOBJECT C ON B.FBILLNO = C.FID AND C.FMETAOBJECTID = 'ARAP_MatchLockRecord_Temp' AND C.FTYPE = '100'
";
            // {0} is filled with the distinct id count for the cardinality hint and {1} with
            // tableName as plain SQL text; ids {5,5,7} give count 2 and the table parameter [5,7].
            // A lock row matches when its FID equals the table row's FBILLNO and it has
            // FMETAOBJECTID ARAP_MatchLockRecord_Temp and FTYPE 100.
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            string result = NetControlServiceHelper.GetZXRecordBillNOFromNetControl(ctx, string.Format(sql, ids.Distinct().Count(), tableName), parameters);
            // A non-blank result names the locked bill numbers; they go into the message and false
            // is returned, while no match returns true with an empty message.
            if (!string.IsNullOrEmpty(result.Trim()))
            {
                message = string.Format(ResManager.LoadKDString("单据{0}正在转销中，不允许审核、反审核、下推等操作", "003192000018751", SubSystemType.FI), result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证单据转销中网控 注：bos重写反审核时，下游反审核未做
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="ids"></param>
        /// <param name="fformid"></param>
        /// <param name="message"></param>
        public static bool CheckWriteOffNetControl(Context ctx, string tableName, object[] ids, string fformid, out string message)
        {
            message = "";
            // 使用hint进行优化索引字段使用
            string sql = @"
SELECT B.FBILLNO as FID 
FROM (select /*+ cardinality(T {0})*/FID from table(fn_StrSplit(@FID, ',', 1)) T) A
INNER JOIN {1} B ON A.FID = B.FID 
INNER JOIN T_BAS_NETWORKCTRLOBJECT C ON CONCAT(convert(nvarchar(20),B.FID),@FSUFFIX) = C.FID AND C.FMETAOBJECTID = 'ARAP_MatchLockRecord_Temp' AND C.FTYPE = '100'
";
            // Unlike the first overload, the lock FID here is the row's numeric FID as text
            // followed by "_" and fformid. FID 1001 with fformid "AR_RECEIVEBILL" matches lock
            // "1001_AR_RECEIVEBILL", and the bill number is returned under the alias FID.
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            // The suffix goes in as a parameter, while the table name and count are still
            // formatted into the SQL text.
            parameters.Add(new SqlParam("@FSUFFIX", KDDbType.String, "_" + fformid));
            string result = NetControlServiceHelper.GetZXRecordBillNOFromNetControl(ctx, string.Format(sql, ids.Distinct().Count(), tableName), parameters);
            if (!string.IsNullOrEmpty(result.Trim()))
            {
                message = string.Format(ResManager.LoadKDString("单据{0}正在转销中，不允许审核、反审核、下推等操作", "003192000018751", SubSystemType.FI), result);
                return false;
            }
            return true;
        }
        #region 检查是否已结账
        /// <summary>
        /// 检查是否已结账
        /// </summary>
        /// <returns></returns>
        public static bool CheckIsNowCheckOut(Context ctx, long acctSysId, long acctOrgId, long acctPolicyId, int curYear, int curPeriod)
        {
            // This delegates directly to the common service with the same accounting system,
            // organisation, policy, year and period.
            var result = CommonServiceHelper.CheckIsNowCheckOut(ctx, acctSysId, acctOrgId, acctPolicyId, curYear, curPeriod);
            return result;
        }
        #endregion
        #region 检查钩稽方式(true为使用过钩稽，false为未使用过钩稽)

        /// <summary>
        /// 检查钩稽方式(true为使用过钩稽，false为未使用过钩稽)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ARorAP"></param>
        /// <param name="lngOrgId"></param>
        /// <returns></returns>
        public static bool CheckHookMode(Context ctx, string ARorAP, long lngOrgId)
        {
            // ARorAP "AP" reads the AP hook-return parameter for the organisation; any other
            // value, null included, reads the AR one.
            object hookFlag = null;
            if (ARorAP == "AP")
            {
                hookFlag = SystemParameterServiceHelper.GetParamter(ctx, lngOrgId, 0, "AP_SystemParameter", SystemParaKeyConst.AP_FHookAPReturn, 0);
            }
            else
            {
                hookFlag = SystemParameterServiceHelper.GetParamter(ctx, lngOrgId, 0, "AR_SystemParameter", SystemParaKeyConst.AR_FHookARReturn, 0);
            }

            // A missing parameter counts as false; otherwise the stored value must convert to a
            // boolean.
            if (hookFlag != null)
            {
                if (Convert.ToBoolean(hookFlag))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion


        /// <summary>
        /// 解析客户物料和商品编码以得到物料和辅助属性
        /// </summary>
        /// <param name="billPlugin"></param>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        public static void SetMaterialIdAndAuxpropIdByCustMatId(Context ctx, AbstractBillPlugIn billPlugin, CustomerMaterialMappingArgs args,DynamicObject dySettleOrgId)
        {
            // A null mapping result leaves the row's material and auxiliary property unchanged.
            CustomerMaterialResult retMain = SCGaldeRoHelperForBD.GetCustomMaterialInfo(billPlugin.Context, args);
            if (retMain != null)
            {
                DynamicObject objMaterial = billPlugin.View.Model.GetValue(args.MaterialIdKey, args.Row) as DynamicObject;
                // An empty material field gives 0, so any mapped material with a non-zero id
                // differs and is written.
                long MaterialId = objMaterial == null ? 0 : Convert.ToInt64(objMaterial["id"]);
                if (MaterialId != retMain.FMaterialId)
                {
                    // The mapped material is moved into the settlement organisation in two steps:
                    // first its FMASTERID under the main organisation, then that master's
                    // FMATERIALID under dySettleOrgId, which must not be null. If no settlement
                    // material is found, 0 is written.
                    long materialMasterId = CommonServiceHelper.GetMaterialByMainOrgAndKey(ctx, args.MainOrgId, retMain.FMaterialId, "FMASTERID");
                    long settleMaterial = CommonServiceHelper.GetMaterialByMainOrgAndKey(ctx, Convert.ToInt64(dySettleOrgId["Id"]), materialMasterId, "FMATERIALID");
                    billPlugin.View.Model.SetValue(args.MaterialIdKey, settleMaterial > 0 ? settleMaterial : 0,args.Row);
                    // After SetValue, the field's update service runs on the same row so that
                    // values depending on the material refresh.
                    billPlugin.View.InvokeFieldUpdateService(args.MaterialIdKey, args.Row);
                }
   
                // The auxiliary property is written only when the mapping supplies a positive id;
                // otherwise the row's current value stays.
                if (retMain.FAuxpropId > 0)
                {
                    billPlugin.View.Model.SetValue(args.AuxpropIdKey, retMain.FAuxpropId > 0 ? retMain.FAuxpropId : 0, args.Row);
                }
            }
        }
        /// <summary>
        /// 解析客户物料和商品编码以得到物料和辅助属性
        /// </summary>
        /// <param name="billPlugin"></param>
        /// <param name="ctx"></param>
        public static void GetMaterialByCustMatId(AbstractBillPlugIn billPlugin, Context ctx, DynamicObject dyCustMatId, DynamicObject dyMainOrgId, int row)
        {
            Dictionary<string, Boolean> dicDataControlType = new Dictionary<string, Boolean>();
            // The lookup by "BD_MATERIAL" needs that key in the returned dictionary, otherwise
            // indexing throws KeyNotFoundException.
            dicDataControlType = CustMatMapping.GetSalBaseDataCtrolType(ctx);
            CustomerMaterialMappingArgs args = new CustomerMaterialMappingArgs();
            // A null customer material gives an empty CustMatId and a null main organisation gives
            // 0; the field keys are fixed to FMaterialId and FAuxpropId.
            args.CustMatId = dyCustMatId == null ? "" : dyCustMatId["Id"].ToString();
            args.MainOrgId = dyMainOrgId == null ? 0 : Convert.ToInt64(dyMainOrgId["Id"]);
            args.NeedOrgCtrl = dicDataControlType["BD_MATERIAL"];
            args.MaterialIdKey = "FMaterialId";
            args.AuxpropIdKey = "FAuxpropId";
            args.Row = row;
            // This overload hands the mapping straight to CustMatMapping, without the
            // settlement-organisation translation done by the overload below.
            CustMatMapping.SetMaterialIdAndAuxpropIdByCustMatId(billPlugin, args);
        }
        /// <summary>
        /// 解析客户物料和商品编码以得到物料和辅助属性
        /// </summary>
        /// <param name="billPlugin"></param>
        /// <param name="ctx"></param>
        public static void GetMaterialByCustMatId(AbstractBillPlugIn billPlugin, Context ctx, DynamicObject dyCustMatId, DynamicObject dyMainOrgId, DynamicObject dySettleOrgId, int row)
        {
            Dictionary<string, Boolean> dicDataControlType = new Dictionary<string, Boolean>();
            dicDataControlType = CustMatMapping.GetSalBaseDataCtrolType(ctx);
            CustomerMaterialMappingArgs args = new CustomerMaterialMappingArgs();
            args.CustMatId = dyCustMatId == null ? "" : dyCustMatId["Id"].ToString();
            args.MainOrgId = dyMainOrgId == null ? 0 : Convert.ToInt64(dyMainOrgId["Id"]);
            args.NeedOrgCtrl = dicDataControlType["BD_MATERIAL"];
            args.MaterialIdKey = "FMaterialId";
            args.AuxpropIdKey = "FAuxpropId";
            args.Row = row;
            // It routes through SetMaterialIdAndAuxpropIdByCustMatId above, so the material is
            // re-resolved in the settlement organisation.
            SetMaterialIdAndAuxpropIdByCustMatId(ctx, billPlugin, args,dySettleOrgId);
        }
        /// <summary>
        /// 解析物料得到客户物料和商品
        /// </summary>
        /// <param name="billPlugin">插件服务对象</param>
        public static void GetCustMatByMaterialId(AbstractBillPlugIn billPlugin, string key, long materialId, long customerId, long saleOrgId, int row)
        {
            // The reverse lookup always writes into the FCustMatId field for the given material,
            // customer, sale organisation and row.
            CustMatMapping.SetRelativeCodeByMaterialId(billPlugin, "FCustMatId",materialId, customerId, saleOrgId, row);
        }
        /// <summary>
        /// 辅助属性组控制显示隐藏字段
        /// </summary>
        /// <param name="auxPropField"></param>
        /// <param name="policyKey"></param>
        /// <param name="visible"></param>
        public static void SetVisibleForAuxProp(this IDynamicFormView view, RelatedFlexGroupField auxPropField, string policyKey, bool visible)
        {

            // The cast requires the field's appearance to be a RelatedFlexGroupFieldAppearance;
            // any other appearance type throws InvalidCastException.
            RelatedFlexGroupFieldAppearance appearance = (RelatedFlexGroupFieldAppearance)view.LayoutInfo.GetFieldAppearance(auxPropField.Key);

            foreach (var item in appearance.RelateFlexLayoutInfo.GetFieldAppearances())
            {
                // Sub-controls use the key "$$PARENT__CHILD" in upper case; field "FAuxPropId"
                // with sub-field "Ff100001" gives "$$FAUXPROPID__FF100001".
                string controlKey = string.Format("$${0}__{1}", auxPropField.Key.ToUpperInvariant(), item.Field.Key.ToUpperInvariant());
                view.StyleManager.SetVisible(controlKey, policyKey, visible);
            }

        }
        /// <summary>
        /// 查看单据
        /// </summary>
        /// <param name="view">视图对象</param>
        public static void ShowReceiptBill(IDynamicFormView view)
        {
            // Permission to view WB_ReceiptBill in CN is checked first; without it a warning is
            // shown and nothing else runs.
            if (!AccessServiceHelper.PermissionAuthExView(view.Context, "CN", "WB_ReceiptBill", 0))
            {
                view.ShowWarnningMessage(ResManager.LoadKDString("没有查看电子回单的权限！", "003192000021420", SubSystemType.FI));
                return;
            }
            List<long> ids = new List<long>();
            // A list view uses the primary keys of all selected rows and reports an error when
            // none are selected; a bill view uses the open bill's Id.
            if (view is IListView)
            {
                ListSelectedRowCollection listSelectRow = ((IListView)view).SelectedRowsInfo;
                if (listSelectRow != null && listSelectRow.Count() > 0)
                {
                    foreach (ListSelectedRow rowInfo in listSelectRow)
                    {
                        ids.Add(Convert.ToInt64(rowInfo.PrimaryKeyValue));
                    }
                }

                if (ids.Count == 0)
                {
                    view.ShowErrMessage(ResManager.LoadKDString("请选择单据", "003192000021421", SubSystemType.FI));
                    return;
                }
            }
            else
            {
                ids.Add(Convert.ToInt64(view.Model.DataObject["Id"]));
            }

            string strFormId = view.BillBusinessInfo.GetForm().Id;
            string strCheckNoKey = string.Empty;
            // This picks the field that holds the receipt or settlement number for the source
            // form; forms not listed use FCHECKCODE.
            switch (strFormId)
            {
                case "AR_RECEIVEBILL":
                case "AP_REFUNDBILL":
                case "SC_RECEIVESETTLEBILL":
                    strCheckNoKey = "FWBSETTLENO";
                    break;
                case "WB_RecBankTradeDetail":
                    strCheckNoKey = "FRECEIPTNO";
                    break;
                default:
                    strCheckNoKey = "FCHECKCODE";
                    break;
            }
            //首先查询电子回单号/结算号
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            // AP_PAYBILL also selects FMoreReceive and FCHECKCODE_M, and bank trade detail adds
            // FSETTLENO next to FRECEIPTNO.
            if (strFormId.Equals("AP_PAYBILL"))
            {
                queryParam.SelectItems = SelectorItemInfo.CreateItems("FMoreReceive", "FCHECKCODE", "FCHECKCODE_M");
            }
            else if (!strFormId.Equals("WB_RecBankTradeDetail"))
            {
                queryParam.SelectItems = SelectorItemInfo.CreateItems(strCheckNoKey);
            }
            else
            {
                queryParam.SelectItems = SelectorItemInfo.CreateItems(strCheckNoKey, "FSETTLENO");
            }
            queryParam.FormId = strFormId;
            // The filter is built by joining long ids, so it holds only numeric values.
            queryParam.FilterClauseWihtKey = $" FID IN ({string.Join(",", ids)}) ";
            var data = QueryServiceHelper.GetDynamicObjectCollection(view.Context, queryParam);
            // The common service turns the queried numbers into the show parameter for the receipt
            // form, which is then opened from the current view.
            var receiptParam = CommonServiceHelper.ShowAssociatedReceiptBill(view.Context, strCheckNoKey, data, strFormId, ids);
            view.ShowForm(receiptParam);
        }
        public static DynamicObject GetBaseDataRefDynamicObject(Context ctx, object pkId, BaseDataField baseDataField)
        {
            DynamicObject result = null;
            // A null field or a field without a referenced object type returns null; otherwise the
            // single key is loaded from cache and FirstOrDefault yields null when nothing is
            // found.
            if (baseDataField != null && baseDataField.RefFormDynamicObjectType != null)
            {
                result = BusinessDataServiceHelper.LoadFromCache(ctx, new object[] { pkId }, baseDataField.RefFormDynamicObjectType).FirstOrDefault<DynamicObject>();
            }
            return result;
        }

    }
}
