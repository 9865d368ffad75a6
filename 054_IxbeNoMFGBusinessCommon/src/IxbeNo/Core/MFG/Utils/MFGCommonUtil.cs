/*
 * Provides static helpers shared by manufacturing forms and services on the BOS platform. They
 * cover per-form field keys, opening look-up and list forms after a permission check,
 * network-control start and commit around bill operations, unit-of-measure conversion and
 * rounding, flattening bill rows into display rows, writing operation logs, and submitting bills
 * with or without workflow. Most helpers are stateless and work only through service helpers with
 * the caller's Context or view; the one piece of shared state is a concurrent cache of
 * operation-command prototypes. The network-control helpers are meant to be used in order: a start
 * call returns per-bill results, FindSucessDataFormNCResult picks the bills that started, and
 * DoCommitNetworkCtrl or StopNetworkCtrl hands the results back to BatchCommitNetCtrl.
 * ReflushDynamicObjectTypeSource drives the private display-value helpers, which read base data,
 * combo captions and auxiliary property names.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.Core.Metadata.FlexType;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Template;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Workflow.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.BusinessCommon.Operation.Command;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.Core.MFG.Utils
{
    /// <summary>
    /// Static extension and utility class; it holds no per-call state apart from the
    /// operation-command cache declared near its end.
    /// </summary>
    public static class MFGCommonUtil
    {
        /// <summary>
        /// Default effective-date field key, returned for every form id that has no key of its own.
        /// </summary>
        private const string FIELDKEY_EFFECTDATE = "FEffectDate";

        /// <summary>
        /// Default expiry-date field key; only BD_MATERIAL and BD_Department map to other keys.
        /// </summary>
        private const string FIELDKEY_EXPIREDATE = "FExpireDate";

        /// <summary>
        /// 获取生效日期字段标识
        /// </summary>
        /// <param name="mfgFormId"></param>
        /// <returns></returns>
        public static string GetEffectDateFieldKey(string mfgFormId)
        {
            // The comparison is exact and case-sensitive, so "bd_material" falls through to the
            // default FEffectDate.
            if (mfgFormId == "BD_MATERIAL")
            {
                return "FEffectiveDate";
            }
            return FIELDKEY_EFFECTDATE;
        }

        /// <summary>
        /// 获取失效日期字段标识
        /// </summary>
        /// <param name="mfgFormId"></param>
        /// <returns></returns>
        public static string GetExpireDateFieldKey(string mfgFormId)
        {
            // Example: "BD_Department" gives FLapseDate, "BD_MATERIAL" gives FExpiryDate, and any
            // other id, null included, gives FExpireDate.
            switch (mfgFormId)
            {
                case "BD_MATERIAL":
                    return "FExpiryDate";

                case "BD_Department":
                    return "FLapseDate";

                default:
                    return FIELDKEY_EXPIREDATE;
            }
        }

        /// <summary>
        /// 创建展开数据源
        /// </summary>
        /// <param name="bomQueryOption"></param>
        /// <param name="materialId"></param>
        /// <param name="bomId"></param>
        /// <param name="needQty"></param>
        /// <param name="timeUnit"></param>
        /// <returns></returns>
        public static DynamicObject GetBomExpandSourceRow(BomQueryOption bomQueryOption, long materialId, long bomId, decimal needQty, BOSEnums.Enu_TimeUnit timeUnit = BOSEnums.Enu_TimeUnit.KdDay)
        {
            // The row is created through the forward-source row type, so it carries that type's
            // properties before the values below are set.
            DynamicObject dynamicObject = BomForwardSourceDynamicRow.CreateInstance();
            // The cast gives typed access to the new row's properties; the values written through
            // it are read back from DataEntity at the end.
            BomForwardSourceDynamicRow bomForwardSourceRow = (BomForwardSourceDynamicRow)dynamicObject;

            bomForwardSourceRow.MaterialId_Id = materialId;
            bomForwardSourceRow.BomId_Id = bomId;
            bomForwardSourceRow.NeedQty = needQty;
            // The time unit is stored as the enum's integer value in text form, not as its name.
            bomForwardSourceRow.TimeUnit = (((int)timeUnit).ToString());

            // The caller gets the raw DynamicObject, not the typed wrapper, so it can be added to
            // a BOM expand source collection.
            return bomForwardSourceRow.DataEntity;
        }

        /// <summary>
        /// 根据F7字段主键打开界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="key"></param>
        /// <param name="value">非空，表示打开界面时需要带入的值</param>
        /// <param name="field"></param>
        public static void DoF7ButtonClick(this IDynamicFormView view, string key, string value, ILookUpField field, bool bAllowMultiSel = false, string retPropertyName = "FNumber", bool IsShowApprovedAndUsed = true, BOSEnums.Enu_ListType listType = BOSEnums.Enu_ListType.BaseList, int iRow = 0)
        {
            // Without a look-up field there is nothing to open, so the click is ignored and no
            // form is shown.
            if (field == null)
            {
                return;
            }

            // 打开界面时，取字段所在实体的数据行用于过滤
            DynamicObject entityDataObject = null;
            // The key is resolved in the bill's metadata to find the entity that owns it; an
            // unknown key or one with no entity leaves entityDataObject null, and the look-up
            // parameter is then built without a data row.
            Field fld = view.BillBusinessInfo.GetField(key);
            if (fld != null && fld.Entity != null)
            {
                // Header fields filter against the whole bill object, entry fields against row
                // iRow of their own entity, so iRow must be a valid row index in that entity.
                if (fld.Entity is HeadEntity)
                {
                    entityDataObject = view.Model.DataObject;
                }
                else
                {
                    entityDataObject = view.Model.GetEntityDataObject(fld.Entity, iRow);
                }
            }

            // The look-up field builds the show parameter itself from the model and the chosen
            // row; a null parameter means nothing is opened.
            DynamicFormShowParameter showParam = field.GetLookUpListParameter(view.Model, entityDataObject);
            if (showParam != null)
            {
                // Only list parameters get the approved/used flags and the list type; other
                // show-parameter kinds keep the settings the field gave them.
                if (showParam is ListShowParameter)
                {
                    ListShowParameter newParam = showParam as ListShowParameter;
                    newParam.IsShowApproved = IsShowApprovedAndUsed;
                    newParam.IsShowUsed = IsShowApprovedAndUsed;
                    newParam.ListType = (int)listType;
                }

                showParam.ParentPageId = view.PageId;
                showParam.MultiSelect = bAllowMultiSel;
                showParam.SyncCallBackAction = true;
                // The check runs only after the parameter is complete, because it needs the form
                // id and permission item chosen by the field; when it fails the form is simply not
                // shown and no message is raised here.
                if (!AuthPermissionBeforeShowF7Form(view, showParam.FormId, showParam.PermissionItemId))
                {
                    return;
                }
                // The callback runs when the look-up form closes and writes the chosen value into
                // field key on the current model.
                view.ShowForm(showParam, new Action<FormResult>(result =>
                {
                    object returnData = result.ReturnData;
                    // Only a row-selection result is handled; closing without choosing, or an
                    // empty selection, leaves the field unchanged.
                    if (returnData is ListSelectedRowCollection)
                    {
                        var lstF7Selected = returnData as ListSelectedRowCollection;
                        if (lstF7Selected.Count > 0)
                        {
                            object retValue = null;
                            // When the wanted property is the looked-up object's name or number,
                            // the value comes straight from the selected rows, with duplicates
                            // removed and the rest joined by ';'. Example: selected numbers M1,
                            // M1, M2 give "M1;M2".
                            if (StringUtils.EqualsIgnoreCase(retPropertyName, field.LookUpObject.NameFieldName))
                            {
                                retValue = string.Join(";", lstF7Selected.Select(w => w.Name).Distinct());
                            }
                            else if (StringUtils.EqualsIgnoreCase(retPropertyName, field.LookUpObject.NumberFieldName))
                            {
                                retValue = string.Join(";", lstF7Selected.Select(w => w.Number).Distinct());
                            }
                            else
                            {   // 按要返回字段的值
                                // Any other property is read from the database for the first
                                // selected row only, matched on its primary key; other selected
                                // rows are not used in this branch.
                                var queryParamBillInfoLU = new QueryBuilderParemeter()
                                {
                                    FormId = field.LookUpObject.FormId,
                                    SelectItems = SelectorItemInfo.CreateItems(retPropertyName),
                                    FilterClauseWihtKey = string.Format("{0}=@pk", field.LookUpObject.PkFieldName),
                                };

                                List<SqlParam> lstCondition = new List<SqlParam>();
                                // The key parameter type follows the looked-up object's primary
                                // key: String for string keys, Int64 for all other kinds.
                                lstCondition.Add(new SqlParam("@pk",
                                                field.LookUpObject.PkFieldType == EnumPkFieldType.String ? KDDbType.String : KDDbType.Int64,
                                                lstF7Selected[0].PrimaryKeyValue));
                                DynamicObjectCollection retCollection = QueryServiceHelper.GetDynamicObjectCollection(view.Context, queryParamBillInfoLU, lstCondition);
                                if (retCollection.Count > 0)
                                {
                                    // The query selects only retPropertyName, so the first column
                                    // of the first row is that property's value.
                                    retValue = retCollection[0][0];
                                }
                            }
                            // If the query returned no rows, retValue is still null and the field
                            // is set to null.
                            view.Model.SetValue(key, retValue);
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 解析调整信息的参数：!@;@字符相隔，内部是#$(!
        /// </summary>
        /// <param name="paraString"></param>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetParas(string paraString)
        {
            // Null, empty or whitespace input gives an empty list rather than null, so callers can
            // always enumerate the result.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(paraString))
            {
                return new List<KeyValuePair<string, string>>();
            }
            List<KeyValuePair<string, string>> lstKV = new List<KeyValuePair<string, string>>();
            // The outer marker separates pairs and empty segments are dropped, so leading,
            // trailing or doubled markers add no entries.
            string[] parasArray = paraString.Split(new string[] { "!@;@" }, StringSplitOptions.RemoveEmptyEntries);

            if (parasArray.Length > 0)
            {
                foreach (var para in parasArray)
                {
                    // Inside a pair the inner marker splits key from value; with more than one
                    // inner marker, the pieces after the second are ignored.
                    var arg = para.Split(new string[] { "#$(!" }, StringSplitOptions.None);
                    // Example: "a#$(!1!@;@b#$(!2" yields the pairs (a, 1) and (b, 2), in input
                    // order; a duplicate key is kept as a separate pair.
                    lstKV.Add(new KeyValuePair<string, string>(arg[0], arg[1]));
                }
            }

            return lstKV;
        }

        /// <summary>
        /// 显示列表
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId"></param>
        /// <param name="filter"></param>
        public static void ShowListForm(this IDynamicFormView view,
            string formId, string filter = "", Action<ListShowParameter> paraCallback = null, Action<ListSelectedRowCollection> lookupCallback = null)
        {
            // The list opens as a plain list rather than a look-up, with the given filter applied;
            // an empty filter shows every row the list would show by default.
            ListShowParameter listShowParameter = new ListShowParameter();

            listShowParameter.IsLookUp = false;
            listShowParameter.ListFilterParameter.Filter = filter;
            listShowParameter.FormId = formId;

            // 列表显示窗口高度
            listShowParameter.Height = 600;

            // 列表显示窗口宽度
            listShowParameter.Width = 800;

            // 权限项ID
            listShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";

            listShowParameter.IsShowApproved = true;
            listShowParameter.IsShowUsed = true;
            listShowParameter.ListType = (int)BOSEnums.Enu_ListType.BaseList;

            // 父页面ID
            listShowParameter.OpenStyle.ShowType = ShowType.Modal;
            // Tying the list to this page's id makes it a child page of the calling view.
            listShowParameter.ParentPageId = view.PageId;

            // 多选 = 设置该值是设置返回值的时候能够多选
            listShowParameter.MultiSelect = true;

            listShowParameter.SyncCallBackAction = true;// 可以支持ShowForm后模型属性的更新

            // paraCallback runs after every default above is set, so any change it makes to size,
            // filter, list type or selection mode overrides them.
            if (paraCallback != null)
            {
                paraCallback.Invoke(listShowParameter);
            }

            // 模态显示列表，返回选中行后回调
            view.ShowForm(listShowParameter, new Action<FormResult>(result =>
            {
                object returnData = result.ReturnData;
                if (returnData is ListSelectedRowCollection)
                {
                    var lstF7Selected = returnData as ListSelectedRowCollection;
                    // lookupCallback receives the selected-row collection as returned, even when
                    // it is empty; with no callback the selection is discarded.
                    if (lookupCallback != null)
                    {
                        lookupCallback.Invoke(lstF7Selected);
                    }
                }
            }));
        }

        /// <summary>
        /// 在显示F7列表界面之前做权限检测
        /// </summary>
        /// <param name="view"></param>
        /// <param name="strFormId"></param>
        /// <param name="strPermissionItemId"></param>
        /// <returns>没有对应的权限结果时返回true</returns>
        public static bool AuthPermissionBeforeShowF7Form(IDynamicFormView view, string strFormId, string strPermissionItemId)
        {
            // A single business object is checked: the target form, with no specific primary key
            // and the calling view's subsystem.
            List<BusinessObject> businessObjects = new List<BusinessObject>();
            BusinessObject businessObject = new BusinessObject
            {
                Id = strFormId,
                pkId = "",
                SubSystemId = view.OpenParameter.SubSystemId,
                PermissionControl = SupportPermissionControl(view, strFormId)
            };
            businessObjects.Add(businessObject);
            // The function permission service is asked whether the current user holds
            // strPermissionItemId on the target form.
            List<PermissionAuthResult> permissionAuthResults = PermissionServiceHelper.FuncPermissionAuth(view.Context, businessObjects, strPermissionItemId);
            var authResult = permissionAuthResults.Where(p => StringUtils.EqualsIgnoreCase(p.Id, ""));
            // Only results whose Id equals the empty string are considered; if none match the
            // check passes, otherwise the first match's Passed flag decides.
            return (authResult.Count() <= 0) || authResult.FirstOrDefault().Passed;
        }

        /// <summary>
        /// 根据当前用户的查看权限创建单据打开参数
        /// </summary>
        /// <param name="ctx">应用程序上下文</param>
        /// <param name="formId">查看的单据ID</param>
        /// <param name="PKey">打开单据的单据内码</param>
        /// <param name="sMessage">查看失败原因</param>
        /// <returns></returns>
        public static BillShowParameter CreateBillShowParameterByPermission(Context ctx, string formId, string PKey, out string sMessage)
        {
            sMessage = string.Empty;
            OperationStatus opSts;
            // Form metadata supplies the business info needed by the data-permission check and the
            // form name used in the denial message.
            FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(ctx, formId);
            // The service both decides whether the user may see this bill and returns the
            // operation status to open it with.
            bool gotResult = BusinessDataServiceHelper.TryGetStatusByFuncDataAuth(ctx,
                meta.BusinessInfo,
                formId,
                PKey,
                out opSts);

            if (gotResult)             // 看得了
            {
                // The bill opens with the status granted by the permission check, so a user
                // allowed only to view gets whatever status the service returned for that access.
                return new BillShowParameter() { FormId = formId, PKey = PKey, Status = opSts };
            }
            else
            {
                // On denial the caller gets null plus a localized message naming the form, and
                // must show that message itself.
                sMessage = string.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "002130030027452", SubSystemType.BOS), meta.BusinessInfo.GetForm().Name);
                return null;
            }
        }

        /// <summary>
        /// 判断该动态表单的UI模板是否开启权限控制
        /// </summary>
        /// <param name="view"></param>
        /// <param name="strFormId"></param>
        /// <returns></returns>
        private static int SupportPermissionControl(IDynamicFormView view, string strFormId)
        {
            // Returns 1 when t_SEC_ObjectTypePermission has a row for the form with
            // fpermissioncontrol = '1', otherwise 0; the form id goes in as a bound parameter,
            // only the table name is formatted in.
            var strSql = string.Format(@"select fpermissioncontrol from {0} where fobjecttypeid=@FormId and fpermissioncontrol='1'", "t_SEC_ObjectTypePermission");
            DynamicObjectCollection dbQueryResult = DBServiceHelper.ExecuteDynamicObject(view.Context, strSql, null, null, CommandType.Text,
                new SqlParam("@FormId", KDDbType.String, strFormId));
            if (!ListUtils.IsEmpty(dbQueryResult))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Loads MRP data-policy rows whose source form is PLN_MRPCALCBILL and whose source control
        /// entity is one of lstControlEntity, limited to the properties named in selFields.
        /// </summary>
        public static IEnumerable<DynamicObject> LoadMrpDataMode(Context ctx, List<string> selFields, List<string> lstControlEntity)
        {
            var mrpDataModelMetadata = MetaDataServiceHelper.Load(ctx, "MRP_DATAPOLICY", true) as FormMetadata;
            // Restricting the business info to selFields keeps the loaded objects small; callers
            // must include every property they later read.
            var policyBusinessInfo = mrpDataModelMetadata.BusinessInfo.GetSubBusinessInfo(selFields);
            var dyPolicys = BusinessDataServiceHelper.LoadFromCache(ctx, policyBusinessInfo.GetDynamicObjectType(),
                              new QueryBuilderParemeter()
                              {
                                  BusinessInfo = policyBusinessInfo,
                                  FilterClauseWihtKey = string.Format(" {0}='{1}' and {2} in ('{3}') ",
                                      "FSrcFormId", "PLN_MRPCALCBILL", "FSrcControlEntity",
                                      string.Join("','", lstControlEntity.Select(s => (s ?? string.Empty).Replace("'", "''"))))
                              });
            return dyPolicys;
        }

        /// <summary>
        /// 启动影响分析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="lstBillIdNum"></param>
        public static List<NetworkCtrlResult> DoStartNetworkCtrl(Context ctx, BusinessInfo businessInfo, Dictionary<object, string> lstBillIdNum)
        {

            // No bills means nothing to lock, and null is returned instead of an empty list;
            // DoCommitNetworkCtrl accepts that null.
            if (ListUtils.IsEmpty(lstBillIdNum))
            {
                return null;
            }
            //数据集
            IEnumerable<NetworkCtrlObject> lstNetworkCtrlObject = null;
            // BuildNetworkCtrlInfo also returns the configured control objects through the out
            // parameter; only the first one is used below.
            List<NetWorkRunTimeParam> lstParams = BuildNetworkCtrlInfo(ctx, businessInfo, lstBillIdNum
                , out lstNetworkCtrlObject);

            // The batch start returns one result per bill; callers inspect StartSuccess and later
            // pass the results to DoCommitNetworkCtrl.
            List<NetworkCtrlResult> networkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(ctx, lstNetworkCtrlObject.FirstOrDefault(), lstParams
                , true);

            return networkCtrlResults;


        }
        /// <summary>
        /// 根据业务对象和操作名生成需要启动影响分析的参数
        /// 其中单据号OperationDesc 根据单据编号获取
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="lstBillIdNum"></param>
        /// <param name="lstNetworkCtrlObject"></param>
        /// <returns></returns>
        private static List<NetWorkRunTimeParam> BuildNetworkCtrlInfo(Context ctx, BusinessInfo businessInfo, Dictionary<object, string> lstBillIdNum, out IEnumerable<NetworkCtrlObject> lstNetworkCtrlObject)
        {
            List<NetWorkRunTimeParam> lstParams = new List<NetWorkRunTimeParam>();
            // The control objects are looked up for this form's Edit operation, so the form must
            // define an operation named "Edit".
            Form form = businessInfo.GetForm();
            FormOperation edit = form.GetOperation("Edit");
            // 准备影响分析的参数
            string netCtrlFilter = string.Format(@" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  "
                , form.Id, edit.Id, 6);
            // The filter matches enabled control objects of type 6 bound to this form and its Edit
            // operation; ids are formatted straight from metadata.
            lstNetworkCtrlObject = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, netCtrlFilter);
            //启动影响分析
            if (ListUtils.IsEmpty(lstNetworkCtrlObject))
            {
                // With no enabled control object no parameters are built, and the batch start
                // receives an empty list.
                return lstParams;
            }
            NetWorkRunTimeParam pas;
            //同时影响分析的参数
            foreach (var Bill in lstBillIdNum)
            {

                // Each bill gets its own runtime parameter; InterID is the key's string form,
                // which later matching in FindSucessDataFormNCResult and StopNetworkCtrl relies
                // on.
                pas = new NetWorkRunTimeParam();
                pas.BillName = form.Name;
                pas.InterID = Bill.Key.ToString();
                //操作名称 -- 执行的操作的描述
                pas.OperationName = edit.OperationName;
                //操作描述
                pas.OperationDesc = string.IsNullOrWhiteSpace(Bill.Value)
                    ? string.Join("-", form.Name, edit.OperationName)
                    : string.Join("-", form.Name, Bill.Value, edit.OperationName);

                // The description is form, bill number and operation joined by '-'; example: form
                // "Order", number "PO001", operation "Edit" gives "Order-PO001-Edit", and a blank
                // number gives "Order-Edit".
                lstParams.Add(pas);
            }
            return lstParams;
        }

        /// <summary>
        /// 提交影响分析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="results"></param>
        public static void DoCommitNetworkCtrl(Context ctx, List<NetworkCtrlResult> results)
        {
            // A null or empty result list skips the service call, so it is fine to pass whatever
            // DoStartNetworkCtrl returned.
            if (results != null && !ListUtils.IsEmpty(results))
            {
                NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, results);
            }
        }


        /// <summary>
        /// 启动影响分析操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="targertFormMeta">当前业务单据</param>
        /// <param name="dicBillData">key = 单据内码 value = 单据编号 等 描述此业务的可唯一识别的信息</param>
        /// <param name="OperationNumber">操作编码</param>
        /// <param name="desction"></param>
        /// <returns></returns>
        public static List<NetworkCtrlResult> StartNetworkCtrl(Context ctx, FormMetadata targertFormMeta,
            Dictionary<object, string> dicBillData, string OperationNumber, string desction)
        {
            // Unlike DoStartNetworkCtrl, the control object here is chosen by operation number
            // rather than by the Edit operation.
            List<NetWorkRunTimeParam> lstWorkRunTimeParam = new List<NetWorkRunTimeParam>();

            // The operation number has single quotes doubled before being placed in the filter; a
            // null number matches only an empty FNumber.
            string strWhere = string.Format(" FMetaObjectID = '{0}' and FNumber = '{1}'  and ftype={2}  and FStart = '1'  ", targertFormMeta.BusinessInfo.GetForm().Id, (OperationNumber ?? string.Empty).Replace("'", "''"), 6);
            // If no control object is configured for this operation, netCtrlObject is null: the
            // bills still go to the service without a control object and with no operation name.
            NetworkCtrlObject netCtrlObject = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, strWhere).FirstOrDefault();
            //同时影响分析的参数
            foreach (var dicBillDataItem in dicBillData)
            {
                string strProp = string.Empty;
                NetWorkRunTimeParam paramItem = new NetWorkRunTimeParam();
                // Example: bill number "MO001" and operation "Release" give strProp
                // "-MO001-Release".
                strProp = "-" + dicBillDataItem.Value + '-' + OperationNumber;

                paramItem.BillName = targertFormMeta.Name;
                paramItem.InterID = dicBillDataItem.Key.ToString();

                // The form name is taken in the current thread's culture; with form name "MO" and
                // desction "batch", the description becomes "MO-MO001-Release-batch".
                paramItem.OperationDesc = string.Format("{0}{1}-{2}", targertFormMeta.Name.ToString(ctx.CurrentThread.CurrentCulture), strProp, desction);
                paramItem.OperationName = netCtrlObject == null ? null : netCtrlObject.NetCtrlName;
                lstWorkRunTimeParam.Add(paramItem);
            }

            // The batch start receives every bill at once and returns one result per bill for the
            // caller to check.
            List<NetworkCtrlResult> networkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(ctx, netCtrlObject, lstWorkRunTimeParam, false);

            return networkCtrlResults;
        }

        /// <summary>
        /// 从数据源获取 启动网控成功的数据根据Id
        /// </summary>
        /// <param name="lstBillData"></param>
        /// <param name="networkCtrlResults"></param>
        /// <returns></returns>
        public static List<DynamicObject> FindSucessDataFormNCResult(IEnumerable<DynamicObject> lstBillData, IEnumerable<NetworkCtrlResult> networkCtrlResults)
        {
            // Results are visited in order, so the returned bills follow the order of
            // networkCtrlResults, not of lstBillData.
            List<DynamicObject> sucessDyData = new List<DynamicObject>();
            foreach (var netWorkCtrlResult in networkCtrlResults)
            {
                // Bills whose lock did not start are left out; the caller decides what to report
                // for them.
                if (netWorkCtrlResult.StartSuccess)
                {
                    // The bill's "Id" in string form is compared with InterID, which the start
                    // helpers fill from the key's string form; the first matching bill is taken
                    // and a result with no match adds nothing.
                    DynamicObject dyValue = lstBillData.FirstOrDefault(e => (e["Id"]).ToString().Equals(netWorkCtrlResult.InterID));

                    if (dyValue != null)
                    {
                        sucessDyData.Add(dyValue);
                    }
                }
            }

            return sucessDyData;
        }

        /// <summary>
        /// 停止影响分析
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlResults"></param>
        /// <param name="pkIds">操作的单据Id</param>
        public static void StopNetworkCtrl(Context ctx, List<NetworkCtrlResult> networkCtrlResults, IEnumerable<object> pkIds = null)
        {
            List<NetworkCtrlResult> ctrlResults = null;
            // With no pkIds, every result is committed. Otherwise only results whose InterID is in
            // pkIds are committed, compared by their string form.
            if (ListUtils.IsEmpty(pkIds))
            {
                ctrlResults = networkCtrlResults;
            }
            else
            {
                ctrlResults = networkCtrlResults.Where(o => pkIds.Any(id => Convert.ToString(id) == o.InterID)).ToList();
            }
            // The filtered list goes to the service even when no InterID matched pkIds.
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, ctrlResults);

        }

        /// <summary>
        /// 启动影响分析后刷新一下界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="errorNetworkCtrlResults">影响分析失败的结果</param>
        public static void DoChangeViewStateShowMessageByNetCtrl(IDynamicFormView view, IEnumerable<NetworkCtrlResult> errorNetworkCtrlResults)
        {
            // With no failed results the view keeps its current state and title.
            if (ListUtils.IsEmpty(errorNetworkCtrlResults))
            {
                return;
            }
            // Only the first failure's message is shown, even when several bills failed.
            view.ShowMessage(errorNetworkCtrlResults.First().Message);//（此单据先让别人处理）
            // The view is switched to read-only status and redrawn so the user cannot edit a bill
            // locked elsewhere.
            view.OpenParameter.Status = OperationStatus.VIEW;
            view.UpdateViewState();
            LocaleValue localeValue = new LocaleValue();
            // The title starts from the layout caption; the localized "view" label is then
            // appended after " - ", giving for example "Caption - View".
            localeValue.Merger(view.LayoutInfo.GetFormAppearance().Caption, "", true);

            localeValue.Merger(new
               LocaleValue(ResManager.LoadKDString("查看", "015065000001360", SubSystemType.MFG),
               view.Context.UserLocale.LCID), " - ", true);
            view.SetFormTitle(localeValue);
        }


        /// <summary>
        /// 批量保存系统日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="business"></param>
        /// <param name="result"></param>
        /// <param name="operation"></param>
        public static void BatchWriteLog(Context ctx, BusinessInfo business, IOperationResult result, FormOperation operation)
        {
            // A null result writes no log and does not touch names or validation errors.
            if (result == null)
            {
                return;
            }
            bool isWarning = false;
            // Names are filled in first so that each log entry's message is built from completed
            // results; the warning flag is not used after this call.
            GetFormatValidationInfo(result, operation, ref isWarning);
            // When there are no operate results nothing is written.
            if (ListUtils.IsEmpty(result.OperateResult)) return;                                //没数据就不写
            string subSystemId = business.GetForm().SubsysId;
            string fromId = business.GetForm().Id;
            // One log entry is written per operate result, all with the business-operation
            // environment, the operation's name and this form's subsystem and id.
            IEnumerable<LogObject> logObjects = result.OperateResult.Select(w => new LogObject()
            {
                Description = w.Message,
                Environment = OperatingEnvironment.BizOperate,
                OperateName = (string)operation.OperationName,
                SubSystemId = subSystemId,
                ObjectTypeId = fromId,
            });
            LogServiceHelper.BatchWriteLog(ctx, logObjects.ToList());
        }

        /// <summary>
        /// 获取格式化验证消息
        /// </summary>
        /// <param name="resultes">提交结果</param>
        /// <param name="operation">操作</param>
        /// <param name="isWarning">是否为警告类型消息</param>
        public static void GetFormatValidationInfo(IOperationResult resultes, FormOperation operation, ref bool isWarning)
        {
            string keyName;
            Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty dyNumberProp;
            ExtendedDataEntity extDataEntity;

            // Only the first row decides which key field is used; when it carries no data entity,
            // nothing is renamed and validation errors are not merged.
            extDataEntity = resultes.Rows.FirstOrDefault();
            if (extDataEntity.DataEntity == null)
            {
                return;
            }
            // Base data exposes "Number", bills "BillNo"; the first row's type picks the key used
            // for every result.
            if (extDataEntity.DataEntity.DynamicObjectType.Properties.TryGetValue("Number", out dyNumberProp))
            {
                keyName = "Number";
            }
            else
            {
                keyName = "BillNo";
            }

            foreach (var result in resultes.OperateResult)
            {
                // 消息为空字符串，但验证结果与实体数据PK能对应上

                if (string.IsNullOrWhiteSpace(result.Name) && !ListUtils.IsEmpty(resultes.Rows) && !result.PKValueIsNullOrEmpty)
                {
                    // The row is matched by its "Id" value against the result's primary key.
                    ExtendedDataEntity dataEntity = resultes.Rows.FirstOrDefault(w => w.DataEntity.GetDynamicObjectItemValue<object>("Id", null) == result.PKValue);
                    string number = null;
                    // When the matched row has no data entity, number stays null and the name ends
                    // with an empty value.
                    if (dataEntity.DataEntity != null)
                    {
                        number = dataEntity.DataEntity.GetDynamicObjectItemValue<string>(keyName, null);
                        if (string.IsNullOrWhiteSpace(number))
                        {
                            number = result.PKValue.ToString();
                        }
                    }
                    // Example: operation "Audit" and bill number "MO001" give the name
                    // "Audit：MO001"; a blank number falls back to the primary key text.
                    result.Name = string.Format("{0}：{1}", operation.OperationName, number);
                }
            }
            // Merging runs after every name is filled, so the merged errors carry the new names.
            resultes.MergeValidateErrors();
        }

        /// <summary>
        /// 获取预留关系配置
        /// </summary>
        /// <param name="formId"></param>
        /// <returns>
        /// [Key=位置类型：Field 字段|EntityMenu 分录右键菜单|Control 控件|BillMenu 菜单|ListMenu 列表行菜单]
        /// [Value=Eg: F_TAG1;F_TAG2]
        /// </returns>
        public static Dictionary<string, List<string>> GetReserveLinkKeys(string formId)
        {
            // A new dictionary is built on each call, so callers may change it without affecting
            // later calls.
            Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
            // Unlisted form ids return an empty dictionary; every key is one of the position types
            // in the summary, and each list holds field or control keys of that form.
            switch (formId)
            {
                #region 计划工作平台
                case "PLN_PLANORDER":
                    dict.Add("Control", new List<string> { "FProxyField10", "FProxyField29" });
                    dict.Add("EntityMenu", new List<string> { "FEntity_tbSplitButton" });
                    dict.Add("BillMenu", new List<string> { "tbSplitBussinessQuery", "tbButton_1" });
                    dict.Add("ListMenu", new List<string> { "tbSplitBussinessQuery", "tbButton_4" });
                    break;

                case "PLN_REQUIREMENTORDER":
                    dict.Add("Field", new List<string> { "FReserveType", "FPriority" });
                    dict.Add("BillMenu", new List<string> { "tbSplit_Reserve" });
                    dict.Add("ListMenu", new List<string> { "tbReserve" });
                    break;

                case "PLN_BATCHROEDIT":
                    dict.Add("BillMenu", new List<string> { "tbSplitReserve" });
                    break;

                case "PLN_PLANWORKBENCH":
                    dict.Add("Field", new List<string> { "FProprity" });
                    dict.Add("BillMenu", new List<string> { "tbSplitButton_1" });
                    break;

                case "PLN_FORECAST":
                    dict.Add("Field", new List<string> { "FReserveType", "FPriority" });
                    dict.Add("EntityMenu", new List<string> { "FEntity_tbReserveOpt", "FEntity_tbReserveLinkQuery" });
                    dict.Add("ListMenu", new List<string> { "tbReserveOpt", "tbReserveLinkQuery" });
                    break;
                #endregion
                #region 生产制造
                case "PRD_MO":
                    dict.Add("Field", new List<string> { "FPriority" });
                    dict.Add("EntityMenu", new List<string> { "FTreeEntity_tbReserveOpt", "FTreeEntity_tbReserveLinkQuery" });
                    dict.Add("ListMenu", new List<string> { "tbReserveOpt", "tbReserveLinkQuery" });
                    break;

                case "PRD_PPBOM":
                    dict.Add("Field", new List<string> { "FProxyReqType", "FProxyPriority" });
                    dict.Add("EntityMenu", new List<string> { "FEntity_tbReserveOpt", "FEntity_tbReserveLinkQuery" });
                    dict.Add("ListMenu", new List<string> { "tbReserveOpt", "tbReserveLinkQuery" });
                    break;
                #endregion
                #region 委外管理
                case "SUB_SUBREQORDER":
                    dict.Add("Field", new List<string> { "FPriority" });
                    dict.Add("EntityMenu", new List<string> { "FTreeEntity_tbReserveOpt", "FTreeEntity_tbReserveLinkQuery" });
                    dict.Add("ListMenu", new List<string> { "tbReserveOpt", "tbReserveLinkQuery" });
                    break;

                case "SUB_PPBOM":
                    dict.Add("Field", new List<string> { "FProxyReserveType", "FProxyPriority" });
                    dict.Add("EntityMenu", new List<string> { "FEntity_tbReserveOpt", "FEntity_tbReserveLinkQuery" });
                    dict.Add("ListMenu", new List<string> { "tbReserveOpt", "tbReserveLinkQuery" });
                    break;
                #endregion
                case "PRD_MOChange":
                    dict.Add("Field", new List<string> { "FPriority" });
                    break;
                #region MRP
                case "PLN_MRPCALCWIZARD":
                    dict.Add("Field", new List<string> { "FPriority" });
                    dict.Add("Control", new List<string> { "FBtnCalcPriority" });
                    break;

                case "PLN_PLANSCHEME":
                    dict.Add("Field", new List<string> { "FAutoCalcPriority", "FLinkFreeType", "FFreeLinkByCalBill",
                    "FFreeLinkByForecast", "FGrabReserveByPriority", "FCsdDemandPriority" });
                    dict.Add("Control", new List<string> { "FPanel15", "FGroup2" });
                    break;
                #endregion
            }
            // Forms with no matching case return an empty dictionary, never null.
            return dict;
        }

        /// <summary>
        /// 转化成基本单位QTY
        /// </summary>
        /// <param name="unitInfo">参考数量单位</param>
        /// <param name="qty">当前数量</param>
        /// <param name="baseUnitInfo">基本单位</param>
        /// <returns>基本单位的数量</returns>
        public static decimal GetToBasePrecisionQty(DynamicObject unitInfo, decimal qty, DynamicObject baseUnitInfo)
        {
            // The first unit-conversion-rate row supplies numerator and denominator; both default
            // to 0 when the property is missing.
            int denominator = unitInfo.GetDynamicObjectItemValue<DynamicObjectCollection>("UNITCONVERTRATE", null)
                .FirstOrDefault().GetDynamicObjectItemValue<int>("ConvertDenominator", 0);
            int numerator = unitInfo.GetDynamicObjectItemValue<DynamicObjectCollection>("UNITCONVERTRATE", null)
                .FirstOrDefault().GetDynamicObjectItemValue<int>("ConvertNumerator", 0);
            // Rounding follows the base unit: RoundType "2" rounds up, "3" rounds down, any other
            // value or null uses the default midpoint rounding.
            string roundType = baseUnitInfo.GetDynamicObjectItemValue<string>("RoundType", null);
            int precision = baseUnitInfo.GetDynamicObjectItemValue<int>("Precision", 0);
            // 取舍类型 默认四舍五入
            RoundMode roundMode = RoundMode.MidpointRounding;
            switch (roundType)
            {
                case "2":
                    roundMode = RoundMode.Carry;
                    break;

                case "3":
                    roundMode = RoundMode.Floor;
                    break;
            }
            // Example: qty 2.5 of a unit with numerator 12 and denominator 1 gives 30 base units;
            // with precision 0 and type "3", 30.4 would become 30.
            return MathUtil.Round(qty * numerator / denominator, precision, roundMode);
        }

        /// <summary>
        /// 转化数量去当前单位的精度
        /// </summary>
        /// <param name="qty">当前数量</param>
        /// <param name="destUnitInfo">当前单位</param>
        /// <returns>当前单位的数量</returns>
        public static decimal getToDestPrecisionQty(decimal qty, DynamicObject destUnitInfo)
        {
            // Here numerator and denominator default to 1, so a unit without rate data keeps the
            // quantity unchanged before rounding.
            int denominator = destUnitInfo.GetDynamicObjectItemValue<DynamicObjectCollection>("UNITCONVERTRATE", null)
                .FirstOrDefault().GetDynamicObjectItemValue<int>("ConvertDenominator", 1);
            int numerator = destUnitInfo.GetDynamicObjectItemValue<DynamicObjectCollection>("UNITCONVERTRATE", null)
                .FirstOrDefault().GetDynamicObjectItemValue<int>("ConvertNumerator", 1);
            int precision = destUnitInfo.GetDynamicObjectItemValue<int>("Precision", 0);
            // 取舍类型 舍位
            RoundMode roundMode = RoundMode.Floor;
            // The rate is applied in reverse of GetToBasePrecisionQty; example: 30 base units,
            // numerator 12, denominator 1, precision 0 gives 2.5, floored to 2.
            return MathUtil.Round(qty * denominator / numerator, precision, roundMode);
        }

        /// <summary>
        /// 转化成基本单位QTY
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId"></param>
        /// <param name="unitInfo">参考数量单位</param>
        /// <param name="qty">当前数量</param>
        /// <param name="baseUnitInfo">基本单位</param>
        /// <returns>基本单位的数量</returns>
        public static decimal GetToBasePrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, decimal qty, DynamicObject baseUnitInfo)
        {
            // Units in the same unit group convert by their own rate row without a service call;
            // otherwise the material-specific rate is fetched.
            if (unitInfo.GetDynamicObjectItemValue<long>("UnitGroupId_Id", 0) == baseUnitInfo.GetDynamicObjectItemValue<long>("UnitGroupId_Id", 0))
            {
                return GetToBasePrecisionQty(unitInfo, qty, baseUnitInfo);
            }
            // The rate request goes from the given unit to the base unit for this material.
            GetUnitConvertRateArgs rateArgs = new GetUnitConvertRateArgs();
            rateArgs.MasterId = materialId;
            rateArgs.SourceUnitId = unitInfo.GetDynamicObjectItemValue<long>("Id", 0);
            rateArgs.DestUnitId = baseUnitInfo.GetDynamicObjectItemValue<long>("Id", 0);
            IxbeNo.Core.BD.UnitConvert unitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(ctx, rateArgs);
            // The converted quantity is rounded with the base unit's precision and RoundType, like
            // the same-group branch.
            return IxbeNo.Core.BD.UnitConvert.RoundQty(unitConvert.ConvertQtyEx(qty, ""), baseUnitInfo.GetDynamicObjectItemValue<long>("Precision", 0), baseUnitInfo.GetDynamicObjectItemValue<string>("RoundType", null));
        }

        /// <summary>
        /// 转化成目标单位的数量QTY
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId"></param>
        /// <param name="unitInfo"></param>
        /// <param name="qty"></param>
        /// <param name="baseUnitInfo"></param>
        /// <returns></returns>
        public static decimal GetToDestPrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, decimal qty, DynamicObject baseUnitInfo)
        {
            // Same-group units use the local reverse conversion, which always rounds down with the
            // destination unit's precision.
            if (unitInfo.GetDynamicObjectItemValue<long>("UnitGroupId_Id", 0) == baseUnitInfo.GetDynamicObjectItemValue<long>("UnitGroupId_Id", 0))
            {
                return getToDestPrecisionQty(qty, unitInfo);
            }
            GetUnitConvertRateArgs rateArgs = new GetUnitConvertRateArgs();
            rateArgs.MasterId = materialId;
            // Source and destination are swapped compared with GetToBasePrecisionQty: the rate
            // goes from the base unit to unitInfo.
            rateArgs.SourceUnitId = baseUnitInfo.GetDynamicObjectItemValue<long>("Id", 0);
            rateArgs.DestUnitId = unitInfo.GetDynamicObjectItemValue<long>("Id", 0);
            IxbeNo.Core.BD.UnitConvert unitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(ctx, rateArgs);
            // Rounding here uses unitInfo's precision and RoundType rather than the base unit's.
            return IxbeNo.Core.BD.UnitConvert.RoundQty(unitConvert.ConvertQtyEx(qty, ""), unitInfo.GetDynamicObjectItemValue<long>("Precision", 0), unitInfo.GetDynamicObjectItemValue<string>("RoundType", null));
        }

        /// <summary>
        /// 向动态类型添加数据源
        /// </summary>
        /// <param name="view"></param>
        /// <param name="businessInfo"></param>
        /// <param name="sourceKey">原单和单单标识</param>
        /// <param name="sourceObjectType"></param>
        /// <param name="sourceDynamicObject"></param>
        /// <returns></returns>
        public static DynamicObject[] ReflushDynamicObjectTypeSource(IDynamicFormView view, BusinessInfo businessInfo, string sourceKey, DynamicObjectType sourceObjectType, List<DynamicObject> sourceDynamicObject)
        {
            // Every output row has sourceObjectType, and each of its properties is filled from the
            // matching field of the source row.
            DynamicObjectCollection listSource = new DynamicObjectCollection(sourceObjectType);
            // The field keys of businessInfo decide which property-name prefixes are treated as
            // field keys.
            List<string> keys = businessInfo.GetFieldList().Select(x => x.Key).ToList();

            foreach (var value in sourceDynamicObject)
            {
                // A new row is built for each source row; the source rows themselves are not
                // changed.
                DynamicObject newSource = sourceObjectType.CreateInstance() as DynamicObject;
                foreach (var item in sourceObjectType.Properties)
                {
                    string strFiledKey = item.Name;
                    string propKey = item.Name;
                    string suffixion = "";
                    object middleValue = null;
                    // A property name such as "FMaterialId_FNumber" names a field key before the
                    // first underscore and a property of that field's looked-up data after it.
                    if (strFiledKey.Contains("_"))
                    {
                        var strTmpKey = string.Empty;
                        // Splitting at most in two keeps any further underscores in the suffix,
                        // e.g. "FKey_F_Name" gives "FKey" and "F_Name".
                        string[] arrayPrefixFiledKey = strFiledKey.Split(new string[] { "_" }, 2, StringSplitOptions.RemoveEmptyEntries);
                        strTmpKey = arrayPrefixFiledKey[0];//原单标识
                        // The prefix replaces the full name only when it is a known field key;
                        // otherwise the full property name is looked up as a field.
                        if (keys.Contains(strTmpKey))
                        {
                            propKey = strTmpKey;
                        }
                        suffixion = arrayPrefixFiledKey.Count() == 2 ? arrayPrefixFiledKey[1] : "";
                        // The source key's FSEQ property is skipped by the continue, so it is
                        // never written on the new row and keeps its default value.
                        if (string.Compare(strTmpKey, sourceKey, StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(suffixion, "FSEQ", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            middleValue = value["Seq"];
                            continue;
                        }
                    }
                    // Properties that map to no field of businessInfo are left at their default
                    // value.
                    Field bsdField = businessInfo.GetField(propKey);
                    if (bsdField == null)
                    {
                        continue;
                    }
                    // Base-property fields take their value from the base data of their
                    // controlling field, shown through the field's SrcDisplayFieldName.
                    if (bsdField is BasePropertyField)
                    {
                        BasePropertyField bsField = bsdField as BasePropertyField;

                        BaseDataField lookup = bsField.ControlField as BaseDataField;
                        if (lookup != null)
                        {
                            DynamicObject lookupValue = value[lookup.PropertyName] as DynamicObject;

                            // bsField is passed as the property field so the name-versus-number
                            // display choice follows its SrcBaseDataDisplayType.
                            middleValue = GetBaseDataFieldValue(view, lookup, lookupValue, bsField.SrcDisplayFieldName, bsField);
                        }
                    }
                    else if (bsdField is BaseDataField)
                    {
                        List<DynamicObject> baseDataObj = new List<DynamicObject>();
                        // A collection value means a multi-select field; each item's inner object
                        // under the same property name is collected for display.
                        if (value[bsdField.PropertyName] is DynamicObjectCollection)
                        {
                            DynamicObjectCollection dyCollection = value[bsdField.PropertyName] as DynamicObjectCollection;
                            foreach (DynamicObject dyValue in dyCollection)
                            {
                                baseDataObj.Add(dyValue.GetDynamicValue<DynamicObject>(bsdField.PropertyName, null));
                            }
                        }

                        object bValue = null;
                        string str = string.Empty;
                        string strtmp = string.Empty;
                        // Example: two selected items whose suffix values are "A01" and "A02" give
                        // "A01,A02"; blank values are skipped.
                        if (baseDataObj.Count() > 0)
                        {
                            foreach (var by in baseDataObj)
                            {
                                bValue = GetBaseDataFieldValue(view, bsdField, by, suffixion, null);
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(bValue))
                                {
                                    if (bValue is IEnumerable<LocaleValue>)
                                    {
                                        var multiValues = bValue as IEnumerable<LocaleValue>;
                                        // Localized values are rendered in the current user's
                                        // language before being joined.
                                        strtmp = string.Join(",", multiValues.Select(o => o[view.Context.UserLocale.LCID]));
                                        str = str + strtmp.ToString() + ",";
                                    }
                                    else
                                        str = str + bValue.ToString() + ",";
                                }
                            }
                            // Only the trailing comma is trimmed; if every value was blank, the
                            // result is an empty string.
                            middleValue = str.TrimEnd(new char[] { ',' });
                        }
                        else
                        {
                            // A single base-data value is read through the suffix property of its
                            // looked-up form.
                            var baseDataValue = value[bsdField.PropertyName] as DynamicObject;
                            middleValue = GetBaseDataFieldValue(view, bsdField, baseDataValue, suffixion, null);
                        }
                    }
                    else if (bsdField is QtyField)
                    {
                        middleValue = value[bsdField.PropertyName];
                        // Empty or zero quantities become null, which is written below as an empty
                        // string, so zero quantities show blank.
                        if (ObjectUtils.IsNullOrEmpty(middleValue)
                            || OtherExtend.ConvertTo<decimal>(middleValue, 0) == 0)
                        {
                            middleValue = null;
                        }
                        else
                        {
                            QtyField lookup = bsdField as QtyField;
                            // When the quantity is controlled by a unit field, it is rounded with
                            // that unit's precision and RoundType.
                            BaseDataField quantifier = lookup.ControlField as BaseDataField;
                            if (quantifier != null)
                            {
                                DynamicObject quantifierObj = value[quantifier.PropertyName] as DynamicObject;
                                middleValue = getPrecisionQty(Convert.ToDecimal(middleValue), quantifierObj);
                            }
                        }
                    }
                    else if (bsdField is ComboField)
                    {
                        ComboField comboField = bsdField as ComboField;
                        EnumObject enumObject = (EnumObject)comboField.EnumObject;
                        object comboValue = value[bsdField.PropertyName];
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(comboValue))
                        {
                            // The stored value is matched against each enum item's value as text;
                            // no match gives null, shown as an empty string.
                            EnumItem enumItem = enumObject.Items.Where(p => p.Value.Equals(comboValue.ToString())).FirstOrDefault();
                            middleValue = (enumItem == null ? null : (enumItem.Caption).ToString());
                        }
                        else
                        {
                            middleValue = value[bsdField.PropertyName];
                        }
                    }
                    else if (bsdField is MultiLangTextField)
                    {
                        // Multi-language text is written as the ToString of the stored value.
                        var multiLangTextvalue = (value[bsdField.PropertyName]).ToString();
                        middleValue = multiLangTextvalue;
                    }
                    else if (bsdField is RelatedFlexGroupField)
                    {
                        List<long> FlexIds = new List<long>();
                        DynamicObject objflex = value.GetDynamicValue<DynamicObject>(bsdField.PropertyName, null);
                        if (objflex != null)
                        {
                            FlexIds.Add(objflex.GetDynamicValue<long>("Id", 0));

                            var auxPropDatas = new Dictionary<long, string>();
                            // Display names are computed first; when the suffix contains "FNumber"
                            // they are computed again as numbers and replace the names.
                            auxPropDatas = GetAuxPropShowName(view, FlexIds, false);
                            if (suffixion.Contains("FNumber"))
                            {
                                auxPropDatas = GetAuxPropShowName(view, FlexIds, isNumber: true);
                            }
                            string auxpropvalue = string.Empty;
                            // Only the single flex id of this row is looked up; if no display text
                            // was built for it, the property gets an empty string.
                            if (auxPropDatas.TryGetValue(objflex.GetDynamicValue<long>("Id", 0), out auxpropvalue))
                            {
                                middleValue = auxpropvalue;
                            }
                        }
                    }
                    else
                    {
                        middleValue = value[bsdField.PropertyName];
                    }

                    // Null values become empty strings, so each written property holds text or the
                    // value read from the source.
                    if (middleValue == null)
                    {
                        middleValue = "";
                    }
                    item.SetValue(newSource, middleValue);

                }

                // Output rows follow the order of sourceDynamicObject.
                listSource.Add(newSource);
            }
            return listSource.ToArray();
        }

        /// <summary>
        /// 获取辅助属性字段的显示值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="obj"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static object GetFlexFieldValue(IDynamicFormView view, DynamicObject obj, Field field)
        {
            object value = null;
            var relatedFlexGroupField = field as RelatedFlexGroupField;
            // The related base-data flex-group field is taken from the view's business info; if it
            // is missing or not a base-data field, null is returned.
            var relatedBaseDataFlexGroup = view.BusinessInfo.GetField(relatedFlexGroupField.RelatedBaseDataFlexGroupField) as BaseDataField;
            if (relatedBaseDataFlexGroup != null)
            {
                object relatedBaseDataFlexGroupValue = obj["Id"];
                // Loading only runs for a non-blank id whose numeric value is positive; the id
                // comes from obj["Id"].
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(relatedBaseDataFlexGroupValue) && Convert.ToInt64(relatedBaseDataFlexGroupValue) > 0)
                {
                    DynamicObject flexGroupObject = null;
                    // Any error while loading the flex-group object makes the method return null
                    // instead of throwing.
                    try
                    {
                        flexGroupObject = BusinessDataServiceHelper.LoadSingle(view.Context, relatedBaseDataFlexGroupValue,
                        relatedFlexGroupField.RelateFlexBusinessInfo.GetDynamicObjectType());
                    }
                    catch
                    {
                        return value;
                    }
                    // The related base data's metadata comes from the form-metadata cache and
                    // supplies the type for loading the looked-up object.
                    var relatedMetadata =
                        FormMetaDataCache.GetCachedFormMetaData(view.Context, relatedBaseDataFlexGroup.LookUpObject.FormId);


                    var lookUpObject = BusinessDataServiceHelper.LoadSingle(view.Context, obj["Id"],
                        relatedMetadata.BusinessInfo.GetDynamicObjectType());
                    // The field's own display-name logic combines the flex-group object and the
                    // looked-up object, in automatic display mode.
                    value = relatedFlexGroupField.GetDisplayName(view, flexGroupObject,
                    relatedBaseDataFlexGroup, lookUpObject, EnumDisplayNameSpecies.Auto);
                }
            }
            return value;
        }

        /// <summary>
        /// 批量获取辅助属性显示值
        /// </summary>
        /// <param name="view">主动态表单页面</param>
        /// <param name="auxPropIds">辅助属性ID集合</param>
        /// <param name="isNumber">是否是编码</param>
        /// <returns>辅助属性显示值字典</returns>
        private static Dictionary<long, string> GetAuxPropShowName(IDynamicFormView view, List<long> auxPropIds, bool isNumber)
        {
            Dictionary<long, string> auxPropDatas = new Dictionary<long, string>();
            // An id equal to long.MaxValue is removed first; List.Remove drops only its first
            // occurrence.
            auxPropIds.Remove(long.MaxValue);
            if (ListUtils.IsEmpty(auxPropIds))
            {
                return auxPropDatas;
            }

            FormMetadata flePropDataType = MetaDataServiceHelper.Load(view.Context, "BD_FLEXSITEMDETAILV", true) as FormMetadata;
            // Duplicate ids are loaded once from the data cache; if none load, an empty dictionary
            // is returned.
            DynamicObject[] auxpropDatas = BusinessDataServiceHelper.LoadFromCache(view.Context, auxPropIds.Distinct().Select(s => (object)s).ToArray(), flePropDataType.BusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(auxpropDatas))
            {
                return auxPropDatas;
            }
            // Only auxiliary properties matching forbid status 'A' and document status 'C' are
            // read; each gives a property name and a value type.
            QueryBuilderParemeter queryParamBillInfo = new QueryBuilderParemeter()
            {
                FormId = "BD_FLEXAUXPROPERTY",

                SelectItems = SelectorItemInfo.CreateItems("FFlexNumber", "FValueType"),
                FilterClauseWihtKey = string.Format("FFORBIDSTATUS='A' AND FDOCUMENTSTATUS='C'"),
            };
            DynamicObjectCollection auxProperties = QueryServiceHelper.GetDynamicObjectCollection(view.Context, queryParamBillInfo);

            foreach (DynamicObject auxProp in auxpropDatas)
            {
                long auxPropId = Convert.ToInt64(auxProp["Id"]);

                List<string> auxPropNames = new List<string>();

                // Every auxiliary property is tried on every detail row, in query order, so the
                // parts of a display name follow that order.
                foreach (DynamicObject flePropTemp in auxProperties)
                {
                    // The first character of FFlexNumber is dropped to get the property name on
                    // the detail row.
                    string flePropNameTemp = Convert.ToString(flePropTemp["FFlexNumber"]).Substring(1);
                    string fleExValueTemp = Convert.ToString(flePropTemp["FValueType"]);

                    string auxPropNameTemp = string.Empty;

                    // Value type "0" reads Name or Number of the referenced object, "1" reads
                    // FDataValue or FNumber of the enum item, "2" reads plain text; other types
                    // add nothing.
                    switch (fleExValueTemp)
                    {
                        case "0": //引用数据类型
                            auxPropNameTemp = auxProp[flePropNameTemp] != null ? Convert.ToString((auxProp[flePropNameTemp] as DynamicObject)["Name"]) : "";
                            if (isNumber)
                            {
                                auxPropNameTemp = auxProp[flePropNameTemp] != null ? Convert.ToString((auxProp[flePropNameTemp] as DynamicObject)["Number"]) : "";
                            }
                            break;

                        case "1": //枚举数据类型
                            auxPropNameTemp = auxProp[flePropNameTemp] != null ? Convert.ToString((auxProp[flePropNameTemp] as DynamicObject)["FDataValue"]) : "";
                            if (isNumber)
                            {
                                auxPropNameTemp = auxProp[flePropNameTemp] != null ? Convert.ToString((auxProp[flePropNameTemp] as DynamicObject)["FNumber"]) : "";
                            }
                            break;

                        case "2": //文本数据类型
                            auxPropNameTemp = Convert.ToString(auxProp[flePropNameTemp]);
                            break;
                    }

                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(auxPropNameTemp))
                    {
                        auxPropNames.Add(auxPropNameTemp);
                    }
                }
                // Non-blank parts are joined with '.'; example: colour "Red" and size "L" give
                // "Red.L".
                auxPropDatas.Add(auxPropId, string.Join(".", auxPropNames));
            }

            return auxPropDatas;
        }

        /// <summary>
        /// 从基础资料获取需要的值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="bsdField">当前列</param>
        /// <param name="baseDataObj">当前基础资料数据</param>
        /// <param name="propertyKey">基础资料列的Key</param>
        /// <param name="baseProField">基础资料属性字段</param>
        /// <returns></returns>
        private static object GetBaseDataFieldValue(IDynamicFormView view, Field bsdField, DynamicObject baseDataObj, string propertyKey, Field baseProField)
        {
            object value = null;
            //获取基础列
            BaseDataField baseDataField = bsdField as BaseDataField;
            // The looked-up form's metadata comes from the cache; propertyKey is resolved against
            // that form, not against the calling form.
            var cachedMetadata = FormMetaDataCache.GetCachedFormMetaData(view.Context, baseDataField.LookUpObject.FormId);
            Field nameFiled = cachedMetadata.BusinessInfo.GetField(propertyKey);
            // An unknown propertyKey or a missing base-data object gives null.
            if (nameFiled == null || baseDataObj == null)
            {
                return value;
            }
            List<LocaleValue> strValueMulti = new List<LocaleValue>();
            // Header fields are read from the object itself; entry fields are gathered from every
            // row of their entity.
            if (nameFiled.Entity is HeadEntity)
            {
                // A header property missing from the loaded object's type gives null rather than
                // an error.
                if (baseDataObj.DynamicObjectType.Properties.Contains(nameFiled.PropertyName))
                {
                    if (nameFiled is BaseDataField)  //如果是基础信息
                    {
                        BaseDataField dataField = nameFiled as BaseDataField;
                        BasePropertyField bsField = baseProField as BasePropertyField;

                        // Assistant data returns its "name" property at once, before any localized
                        // collection is done.
                        if (dataField is AssistantField) //如果是辅助属性,直接取名称属性返回
                        {
                            DynamicObject dataObj1 = dataField.GetFieldValue(baseDataObj) as DynamicObject;
                            if (!ObjectUtils.IsNullOrEmpty(dataObj1))
                            {
                                return value = dataObj1["name"];
                            }
                        }
                        //获取基础资料数据
                        var dataObj = dataField.GetFieldValue(baseDataObj) as DynamicObject;
                        object tempValue = null;
                        if (dataObj != null)
                        {
                            //去取名称属性，如果取的到并且基础信息界面也体现是显示名称，则显示名称
                            if (dataField.NameProperty != null && dataObj.DynamicObjectType.Properties.Contains(dataField.NameProperty.PropertyName))
                            {
                                // The name is used only when the property field says display by
                                // Name; with no property field, or another display type, the code
                                // falls back to "Number" below.
                                if (bsField != null && bsField.SrcBaseDataDisplayType == "Name")
                                {
                                    tempValue = dataObj[dataField.NameProperty.PropertyName];
                                }
                            }
                            else if (dataField.NumberProperty != null && dataObj.DynamicObjectType.Properties.Contains(dataField.NumberProperty.PropertyName)
                                && bsField != null && bsField.SrcBaseDataDisplayType == "Number")
                            {
                                tempValue = dataObj[dataField.NumberProperty.PropertyName];
                            }
                            // "Number" is the fallback whenever no name or number was picked
                            // above.
                            if (tempValue == null && dataObj.DynamicObjectType.Properties.Contains("Number"))
                            {
                                tempValue = dataObj["Number"];
                            }
                        }
                        if (tempValue != null)
                        {
                            // Localized values are collected for the final list rather than
                            // returned as text.
                            if (tempValue is LocaleValue)
                            {
                                strValueMulti.Add(tempValue as LocaleValue);
                            }
                            else
                            {
                                value = tempValue;
                            }
                        }

                    }
                    else if (nameFiled is ImageFileServerField)
                    {
                        // Image fields return the file's data from the file server, read by the
                        // stored file id; a blank id gives null.
                        object imagefilename = nameFiled.GetFieldValue(baseDataObj);
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(imagefilename))
                        {
                            return value;
                        }

                        TFileInfo tfileInfo = new TFileInfo { FileId = Convert.ToString(imagefilename), CTX = view.Context };
                        UpDownloadService uploadSer = new UpDownloadService();
                        value = uploadSer.GetFileData(tfileInfo);

                    }
                    else if (nameFiled is BillStatusField)
                    {
                        object fieldvalue = baseDataObj[nameFiled.PropertyName];
                        BillStatusField billStatusField = nameFiled as BillStatusField;
                        // Bill-status fields return the status name for the stored value.
                        value = billStatusField.GetStatusName(fieldvalue);

                    }
                    else if (nameFiled is ComboField)
                    {
                        ComboField comboField = nameFiled as ComboField;
                        EnumObject enumObject = (EnumObject)comboField.EnumObject;
                        object comboValue = baseDataObj[nameFiled.PropertyName];
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(comboValue))
                        {
                            EnumItem enumItem = enumObject.Items.Where(p => p.Value.Equals(comboValue.ToString())).FirstOrDefault();
                            // The combo caption is given in the user's language; no matching item
                            // gives null, and a blank stored value is returned as it is.
                            value = (enumItem == null ? null : (enumItem.Caption)[view.Context.UserLocale.LCID]);
                        }
                        else
                        {
                            value = baseDataObj[nameFiled.PropertyName];
                        }
                    }
                    else
                    {
                        // Any other header field returns its stored value; localized text is
                        // collected instead.
                        object fieldValue = baseDataObj[nameFiled.PropertyName];
                        if (fieldValue is LocaleValue)
                        {
                            strValueMulti.Add(fieldValue as LocaleValue);
                        }
                        else
                        {
                            value = fieldValue;
                        }
                    }
                }
            }
            else
            {
                // Entry fields are read through the entity's entry name, which must be a property
                // of the loaded object.
                string strEntityName = cachedMetadata.BusinessInfo.GetEntity(nameFiled.EntityKey).EntryName;  // 分录名称\表名
                if (baseDataObj.DynamicObjectType.Properties.Contains(strEntityName))
                {
                    string strValue = string.Empty;
                    DynamicObjectCollection lstBaseData = baseDataObj[strEntityName] as DynamicObjectCollection;
                    foreach (DynamicObject baseDataDetail in lstBaseData)
                    {
                        //如果这个列名存在
                        if (baseDataDetail.DynamicObjectType.Properties.Contains(nameFiled.PropertyName))
                        {
                            // In entry rows, base data prefers the name property, then the number
                            // property, then "Number"; plain values are joined with commas.
                            if (nameFiled is BaseDataField) //如果是基础信息
                            {
                                BaseDataField dataField = nameFiled as BaseDataField;
                                //获取基础资料数据
                                DynamicObject dataObj = dataField.GetFieldValue(baseDataDetail) as DynamicObject;
                                object tempValue = null;
                                //判断当前明细数据中包含基础资料的键值，从基础资料数据中获取对应键值
                                if (dataObj != null && dataField.NameProperty != null && dataObj.DynamicObjectType.Properties.Contains(dataField.NameProperty.PropertyName))
                                {
                                    tempValue = dataObj[dataField.NameProperty.PropertyName];
                                }
                                else if (dataObj != null && dataField.NumberProperty != null && dataObj.DynamicObjectType.Properties.Contains(dataField.NumberProperty.PropertyName))
                                {
                                    tempValue = dataObj[dataField.NumberProperty.PropertyName];
                                }
                                //如果基础资料没有取要希望的值，默认取做Number
                                if (tempValue == null && dataObj != null && dataObj.DynamicObjectType.Properties.Contains("Number"))
                                {
                                    tempValue = dataObj["Number"];
                                }
                                if (tempValue != null)
                                {
                                    if (tempValue is LocaleValue)
                                    {
                                        strValueMulti.Add(tempValue as LocaleValue);
                                    }
                                    else
                                    {
                                        //基础资料会返回多个，用逗号分开
                                        strValue += tempValue.ToString() + ",";
                                    }
                                }
                            }
                            else if (nameFiled is RelatedFlexGroupField)
                            {
                                var relf = nameFiled as RelatedFlexGroupField;

                                // Flex-group display names are built per row and joined with
                                // commas.
                                strValue += relf.GetDisplayName(
                                    view,
                                    baseDataDetail[nameFiled.PropertyName] as DynamicObject,
                                    bsdField as BaseDataField, baseDataObj,
                                    EnumDisplayNameSpecies.Auto) + ",";
                            }
                            else if (nameFiled is ComboField)
                            {
                                ComboField comboField = nameFiled as ComboField;
                                // The combo caption is assigned, not appended, so the last row's
                                // caption is what remains.
                                strValue = GetComboFieldEnumItem(comboField, Convert.ToString(baseDataDetail[nameFiled.PropertyName]));
                            }
                            else if (baseDataDetail[nameFiled.PropertyName] is LocaleValue)
                            {
                                strValueMulti.Add(baseDataDetail[nameFiled.PropertyName] as LocaleValue);
                            }
                            else
                            {
                                // Blank plain values are skipped; others are appended with a
                                // comma.
                                if (!string.IsNullOrWhiteSpace(((object)baseDataDetail[nameFiled.PropertyName]).ToString()))
                                    strValue += ((object)baseDataDetail[nameFiled.PropertyName]).ToString() + ",";
                            }
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        // The trailing comma is trimmed; example: rows "A" and "B" give "A,B".
                        value = strValue.TrimEnd(new char[] { ',' });
                    }
                }
            }

            // Any localized values found replace the result with their list, overriding plain text
            // gathered from other rows.
            if (!ListUtils.IsEmpty(strValueMulti))
            {
                value = strValueMulti;
            }

            return value;
        }

        /// <summary>
        /// 获取枚举字段的值
        /// </summary>
        /// <param name="comboField"></param>
        /// <param name="comboValue"></param>
        /// <returns></returns>
        private static string GetComboFieldEnumItem(ComboField comboField, string comboValue)
        {
            string value = string.Empty;
            EnumObject enumObject = (EnumObject)comboField.EnumObject;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(comboValue))
            {
                // Matching is on the item's value as text; no match gives null, and blank input is
                // returned as it is.
                EnumItem enumItem = enumObject.Items.Where(p => p.Value.Equals(comboValue)).FirstOrDefault();
                value = (enumItem == null ? null : (enumItem.Caption).ToString());
            }
            else
            {
                value = comboValue;
            }
            return value;
        }

        /// <summary>
        /// 赋值视图
        /// </summary>
        /// <param name="dynamicFormView"></param>
        /// <param name="entity"></param>
        /// <param name="data"></param>
        /// <param name="row"></param>
        public static void SetDyFormViewFieldsValue(this IDynamicFormView dynamicFormView, Entity entity, DynamicObject data, int row)
        {
            // Each field of the entity is set from data at the given row, through the model so
            // that normal value-change handling runs.
            foreach (Field field in entity.Fields)
            {
                Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty dynamicProperty;
                // The dynamic property picked here only decides whether the field has a backing
                // property; fields without one are skipped.
                if (field is MulBaseDataField)
                {
                    dynamicProperty = (field as MulBaseDataField).RefEntityDynamicProperty;
                }
                else if (field is BaseDataField)
                {
                    dynamicProperty = (field as BaseDataField).RefIDDynamicProperty;
                }
                else if (field is RelatedFlexGroupField)
                {
                    dynamicProperty = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
                else
                {
                    dynamicProperty = field.DynamicProperty;
                }
                if (dynamicProperty != null)
                {
                    // The value is read by the field's property name, so data must carry
                    // properties with those names.
                    dynamicFormView.Model.SetValue(field.Key, data[field.PropertyName], row);
                }
            }
        }

        /// <summary>
        /// 转化单位精度数量
        /// </summary>
        /// <param name="qty">当前数量</param>
        /// <param name="unitInfo">当前单位</param>
        /// <returns></returns>
        public static decimal getPrecisionQty(decimal qty, DynamicObject unitInfo)
        {
            int dvalue = unitInfo.GetDynamicObjectItemValue<int>("Precision", 0);
            string roundType = unitInfo.GetDynamicObjectItemValue<string>("RoundType", null);
            // 取舍类型 默认四舍五入
            RoundMode roundMode = RoundMode.MidpointRounding;
            // RoundType "2" rounds up, "3" rounds down, anything else rounds to nearest; example
            // with precision 2: 2.341 with "2" gives 2.35, 2.349 with "3" gives 2.34.
            switch (roundType)
            {
                case "2":
                    roundMode = RoundMode.Carry;
                    break;

                case "3":
                    roundMode = RoundMode.Floor;
                    break;
            }

            // No unit conversion is applied; only precision and rounding change.
            return MathUtil.Round(qty, dvalue, roundMode);
        }

        /// <summary>
        /// Formats an exception as source, message and stack trace, one per line, then repeats that
        /// format for each inner exception.
        /// </summary>
        public static string FormatException(this Exception ex)
        {
            StringBuilder sbEx = new StringBuilder();

            // A null exception gives an empty string, which also ends the recursion.
            if (ex == null) return sbEx.ToString();
            sbEx.AppendFormat("source:{0}\r\n", ex.Source);
            sbEx.AppendFormat("message:{0}\r\n", ex.Message);
            sbEx.AppendFormat("stacktrace:{0}\r\n", ex.StackTrace);

            if (ex.InnerException != null)
            {
                sbEx.AppendLine("\r\ninner exception:");
                // Recursion walks the whole inner-exception chain, each level under its own "inner
                // exception:" header.
                sbEx.AppendLine(FormatException(ex.InnerException));
            }

            return sbEx.ToString();
        }

        /// <summary>
        /// 获取当前用户的业务员ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <param name="opertype"></param>
        /// <returns></returns>
        public static long GetUserOperatorId(Context ctx, long userId, long orgId, string opertype)
        {
            // Finds the operator entry of the given type in the given business organization whose
            // staff's person is linked to the user, counting only entries with FISUSE '1'.
            string sql = @"SELECT t0.FENTRYID 
FROM T_BD_OPERATORENTRY t0
join T_BD_STAFF t1 on t0.FSTAFFID=t1.FSTAFFID
JOIN T_SEC_USER t3 on t1.FPERSONID = t3.FLINKOBJECT
WHERE t3.FUSERID = @UserId and t0.FOPERATORTYPE = @OpType and t0.FBIZORGID=@OrgId and t0.FISUSE='1'";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            parameters.Add(new SqlParam("@OpType", KDDbType.String, opertype));
            parameters.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
            long retVal = 0;
            // The reader is disposed when the block ends; every row overwrites retVal, so with
            // several matches the last one read is returned.
            using (IDataReader reader = DBServiceHelper.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    retVal = Convert.ToInt64(reader.GetValue(0));
                }
            }

            // 0 is returned when no operator entry matches.
            return retVal;
        }

        /// <summary>
        /// 获取错误信息
        /// </summary>
        public static string GetErrMsgFromOperationResult(IOperationResult result)
        {
            StringBuilder strBuilderMsg = new StringBuilder();
            // A successful result gives an empty string even if it holds messages.
            if (!result.IsSuccess)
            {
                foreach (ValidationErrorInfo errInfo in result.ValidationErrors)
                {
                    strBuilderMsg.AppendLine(errInfo.Message);
                }

                // Messages are collected in order: validation errors, then failed operate results.
                foreach (OperateResult operResult in result.OperateResult.Where(o => !o.SuccessStatus))
                {
                    strBuilderMsg.AppendLine(operResult.Message);
                }

                // Fatal errors are added only when nothing was collected above, so they are not
                // listed twice.
                if (strBuilderMsg.Length == 0)
                {
                    List<ValidationErrorInfo> validationErrors = result.GetFatalErrorResults();
                    if (validationErrors.Count > 0)
                        strBuilderMsg.Append(string.Join("\r\n", validationErrors.Select(o => o.Message)));
                }
                // An interaction message is always appended last when present.
                if (result.InteractionContext != null && result.InteractionContext.SimpleMessage != null)
                {
                    strBuilderMsg.AppendLine(result.InteractionContext.SimpleMessage);
                }
            }
            return strBuilderMsg.ToString();
        }

        /// <summary>
        /// Validates the bill date against the organization and the creation date, and shows an
        /// error dialog when the check returns a message.
        /// </summary>
        public static void CheckFDateRange(AbstractBillPlugIn billPlugIn, string fOrganizationId, string fDate, string fCreateDate)
        {
            //验证日期
            long orgid = GetBaseDataLongValue(billPlugIn, fOrganizationId, -1);
            // Both dates are read from the header; a null value becomes DateTime.MinValue through
            // Convert.ToDateTime.
            DateTime tranferdate = Convert.ToDateTime(billPlugIn.View.Model.GetValue(fDate));
            DateTime createDate = Convert.ToDateTime(billPlugIn.View.Model.GetValue(fCreateDate));
            string errMsg = SCGaldeRoHelperForBD.CheckFDateRange(billPlugIn.Context, orgid, tranferdate, createDate);
            if (!string.IsNullOrEmpty(errMsg))
            {
                // The message is only shown; nothing is cancelled, so callers must stop their own
                // flow if needed.
                billPlugIn.View.ShowErrMessage(errMsg, ResManager.LoadKDString("单据日期校验不通过", "015065000020342", SubSystemType.MFG));
            }
        }

        /// <summary>
        /// 获取基础资料字段的内码
        /// </summary>
        /// <param name="billPlugin"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static long GetBaseDataLongValue(AbstractBillPlugIn billPlugin, string key, int row = -1)
        {
            DynamicObject retValue = null;
            // Row -1 reads the header value; any other row reads that entry row.
            if (row == -1)
            {
                retValue = billPlugin.Model.GetValue(key) as DynamicObject;
            }
            else
            {
                retValue = billPlugin.Model.GetValue(key, row) as DynamicObject;
            }

            if (retValue != null)
            {
                // The field's value must be a base-data object with "Id"; otherwise 0 is returned.
                return Convert.ToInt64(retValue["Id"]);
            }

            return 0;
        }

        /// <summary>
        /// Writes one business-operation log entry per result message, all under the given
        /// subsystem, form and operation name.
        /// </summary>
        public static void WriteSystemOperateLog(Context ctx, string subsysId, string formId, string OperateName, OperateResultCollection result)
        {
            List<LogObject> logs = new List<LogObject>();
            foreach (var item in result)
            {
                logs.Add(new LogObject
                {
                    Description = item.Message,
                    Environment = OperatingEnvironment.BizOperate,
                    OperateName = OperateName,
                    ObjectTypeId = formId,
                    SubSystemId = subsysId,
                });
            }
            // No entries means no service call.
            if (logs.Count > 0)
            {
                LogServiceHelper.BatchWriteLog(ctx, logs);
            }
        }

        /// <summary>
        /// Cache of operation-command prototypes keyed by class name, shared by all threads.
        /// </summary>
        private static ConcurrentDictionary<string, IOperationCommand> _operatonCommandTypes = new ConcurrentDictionary<string, IOperationCommand>();

        /// <summary>
        /// 生产类完整名路径
        /// </summary>
        /// <param name="operationClass"></param>
        /// <returns></returns>
        public static IOperationCommand CreateOperationCommandService(string operationClass)
        {
            if (string.IsNullOrWhiteSpace(operationClass))
            {
                return null;
            }

            // GetOrAdd keeps one prototype per class name; a class that cannot be resolved is
            // cached as null, so later calls return null without trying again.
            IOperationCommand operCmdList = _operatonCommandTypes.GetOrAdd(operationClass, (svcClass) =>
            {
                Type type = TypesContainer.GetOrRegister(svcClass);
                if (type == null) { return null; }
                else { return (IOperationCommand)Activator.CreateInstance(type); }
            });

            if (operCmdList == null)
            {
                return null;
            }

            // Each caller gets a fresh instance from GetNewInstance, never the cached prototype
            // itself.
            IOperationCommand output = operCmdList.GetNewInstance();

            return output;
        }

        /// <summary>
        /// 提交校验-启用工作流的提交【无法用ViewService】
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">FormId</param>
        /// <param name="pkIdBillNos">pkId-billNo</param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static List<IOperationResult> SubmitWithWorkFlow(Context ctx, string formId, Dictionary<string, string> pkIdBillNos, OperateOption option)
        {
            List<IOperationResult> result = new List<IOperationResult>();
            // An empty dictionary gives an empty list; otherwise the first entry is always the
            // collected per-bill errors.
            if (ListUtils.IsEmpty(pkIdBillNos))
            {
                return result;
            }
            IOperationResult operateError = new OperationResult();
            result.Add(operateError);

            // 实现无流程单步提交
            List<string> noProcBillIds = new List<string>();
            // 实现有流程匹配流程启动工作流提交
            List<string> hasProcBillIds = new List<string>();
            // 获取标识已启动工作流的单据
            FormMetadata formMetadata = MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            String formName = formMetadata.BusinessInfo.GetForm().Name[ctx.UserLocale.LCID];
            bool hasProc;
            // Bills with an unfinished process are rejected; the rest are sent to template
            // matching.
            foreach (var pkIdBillNo in pkIdBillNos)
            {
                // 判断单据是够有"未完成"的流程
                hasProc = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(ctx, formId, pkIdBillNo.Key);
                if (hasProc)
                {
                    operateError.OperateResult.Add(new OperateResult()
                    {
                        PKValue = pkIdBillNo.Key,
                        SuccessStatus = false,
                        Message = string.Format(ResManager.LoadKDString("{0}{1}该单据已经启用了流程，不允许重复提交！", "015065000018261", SubSystemType.MFG), formName, pkIdBillNo.Value),
                        Name = string.Format(ResManager.LoadKDString("提交:{0}", "015065000018262", SubSystemType.MFG), pkIdBillNo.Value),
                    });
                }
                else
                {   // 这些单据是未有启用工作流的单据
                    // Despite its name, hasProcBillIds first holds bills with no unfinished
                    // process.
                    hasProcBillIds.Add(pkIdBillNo.Key);
                }
            }

            if (ListUtils.IsEmpty(hasProcBillIds))
            {
                return result;
            }

            // 流程模板匹配
            List<FindPrcResult> findPrcResults = WorkflowTemplateServiceHelper.GetPrcListByFormID(formId, hasProcBillIds.ToArray(), ctx);
            List<FindPrcResult> apporvalbillids = new List<FindPrcResult>();
            // Duplicate match results for a bill are grouped by key and only the first is kept.
            Dictionary<string, FindPrcResult> findprcResultsDict = findPrcResults.GroupBy(g => Convert.ToString(g.KeyValue))
                .ToDictionary(k => k.Key, v => v.First());
            FindPrcResult findPrcResult;
            // The loop runs backwards so RemoveAt does not shift the indices still to be visited.
            for (int i = hasProcBillIds.Count - 1; i >= 0; i--)
            {
                string pkId = hasProcBillIds[i];
                // A bill with no successful match or no process ids is submitted normally.
                if (!findprcResultsDict.TryGetValue(pkId, out findPrcResult)
                    || findPrcResult.Result != EnumStatus.TemplateResultType.Succ
                    || ListUtils.IsEmpty(findPrcResult.ProcessIdList))
                {
                    // 无流程单据的处理
                    noProcBillIds.Add(pkId);
                    // 匹配小于1个清除，表示不用放入交流程[审批单据】
                    hasProcBillIds.RemoveAt(i);
                }
                else if (findPrcResult.ProcessIdList.Count > 1)
                {
                    // Several matching processes cannot be chosen automatically, so the bill is
                    // rejected with a message and removed.
                    operateError.OperateResult.Add(new OperateResult()
                    {
                        PKValue = pkId,
                        SuccessStatus = false,
                        Message = string.Format(ResManager.LoadKDString("{0}{1}匹配到多个流程，无法自动启动流程，请手动提交单据并选择需要启动的流程！", "015065000018263", SubSystemType.MFG), formName, pkIdBillNos[pkId]),
                        Name = string.Format(ResManager.LoadKDString("提交:{0}", "015065000018262", SubSystemType.MFG), pkIdBillNos[pkId])
                    });
                    hasProcBillIds.RemoveAt(i);
                }
                else
                {
                    // 处理存在一个流程的单据情况
                    apporvalbillids.Add(findPrcResult);
                }
            }

            // Bills without a process go through the plain Submit operation in one batch, and its
            // result is added to the list.
            if (!ListUtils.IsEmpty(noProcBillIds))
            {
                // 无流程单据直接提交
                IOperationResult noProcResult = BusinessDataServiceHelper.Submit(ctx, formMetadata.BusinessInfo, noProcBillIds.ToArray(), "Submit", option);
                result.Add(noProcResult);
            }

            // 启用工作流的单据提交
            if (ListUtils.IsEmpty(hasProcBillIds))
            {
                return result;
            }

            IEnumerable<int> postIds = Kingdee.BOS.Workflow.Providers.ServiceProvider.Participant.GetPostsByUserId(ctx, ctx.UserId);
            int noposit = -1; // 非岗位
            int? currPostId = null;
            // With several posts the non-post id -1 is preferred, else the first post; with one
            // post that post; with none, null.
            if (postIds.Count() > 1)
            {
                if (postIds.Contains(noposit))
                {
                    currPostId = noposit;
                }
                else
                {
                    currPostId = postIds.First();
                }
            }
            else if (postIds.Count() == 1)
            {
                currPostId = postIds.First();
            }

            // The workflow submit result is added last, after the error entry and any plain-submit
            // result.
            IOperationResult audtResult = BOSWorkflowServiceHelper.ListSubmit(ctx, formMetadata.BusinessInfo, currPostId, hasProcBillIds.ToArray(), apporvalbillids, option);
            result.Add(audtResult);
            return result;
        }

        /// <summary>
        /// 是否只有查询用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsOnlyQueryUser(Context ctx)
        {
            // The license verifier decides whether the current user may only view data.
            return LicenseVerifier.IsViewOnlyUser(ctx);
        }

        /// <summary>
        /// free模式下进行数据行权限规则进行业务对象校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="pkIds"></param>
        /// <returns></returns>
        public static bool GetAuthDetailDataRulePassed(Context ctx, BusinessInfo businessInfo, List<long> pkIds)
        {
            // An empty id list passes without asking the permission service.
            if (ListUtils.IsEmpty(pkIds))
            {
                return true;
            }

            // Ids are passed as strings to the data-rule check.
            var authModel = new Kingdee.BOS.Core.Objects.Permission.Objects.FilterObjectByDataRuleParamenter(businessInfo,
                pkIds.Select(o => o.ToString()).ToList());
            var dataruleResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.AuthDetailDataRule(ctx, authModel);

            // A null result from the service counts as passed.
            return dataruleResult == null || dataruleResult.Passed;
        }

        /// <summary>
        /// free模式下进行数据行权限规则进行业务对象校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="pkIds"></param>
        /// <returns></returns>
        public static bool GetAuthDetailDataRulePassed(Context ctx, string formId, List<long> pkIds)
        {
            // Loads the form metadata by id and runs the same check on its business info.
            FormMetadata metaInfo = (FormMetadata)MetaDataServiceHelper.Load(ctx, formId, true);
            return MFGCommonUtil.GetAuthDetailDataRulePassed(ctx, metaInfo.BusinessInfo, pkIds);
        }
    }
}
