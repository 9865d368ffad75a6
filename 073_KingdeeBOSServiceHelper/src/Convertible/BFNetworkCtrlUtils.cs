/*
 * Handles business mutual-exclusion locks for bill conversion, from a list of selected rows or
 * from one open bill. DrawNetWorkCtrl asks BeginNetworkCtrl for a lock on each distinct selected
 * bill. It retries the current user's own conflicts as forced records, and shows the conflict form
 * through ShowNetworkCtrl when any lock still fails. Successful results go into the parent view's
 * session under "ConvertDrawNetworkCtrlResults", and GetDrawNetworkCtrl reads that entry once and
 * removes it. BeginNetworkCtrl and BeginBillNetworkCtrl find the control object through
 * GetNetworkCtrlObject and build descriptions with bill numbers from GetBillNOs. CommitNetworkCtrl
 * commits the held results.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.CvpManage;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ServiceHelper.Convertible
{
    public class BFNetworkCtrlUtils
    {
        /// <summary>
        /// Marker custom parameter: IsDrawOpShowForm returns true only when the open parameter
        /// carries this same string as its value, compared ignoring case.
        /// </summary>
        public const string DRAWOPSHOWFORMKEY = "__DrawOpShowForm__";

        /// <summary>
        /// 工具栏上统一使用该方法检查单据转换过程中的并发状态（包括业务互斥提示）
        /// </summary>
        public static void DrawNetWorkCtrl(Core.List.IListView listView)
        {
            // With nothing selected the list is neither returned to the parent nor closed.
            if (listView.SelectedRowsInfo == null || listView.SelectedRowsInfo.Count == 0)
            {
                return;
            }

            DrawNetWorkCtrl(listView, listView.SelectedRowsInfo);
        }

        public static void DrawNetWorkCtrl(IListView listView, ListSelectedRowCollection selectedRowsInfo)
        {
            if (selectedRowsInfo == null || selectedRowsInfo.Count == 0)
            {
                return;
            }

            // Several selected rows that share a primary key value yield a single id, so each bill
            // is locked once.
            var billIds = selectedRowsInfo.Select(t => t.PrimaryKeyValue).Distinct().ToArray();
            // The parent view's form name is the target bill name shown in each operation
            // description.
            var tformName = listView.ParentFormView.BillBusinessInfo.GetForm().Name.ToString();
            // Null means no enabled control object exists, so no locking happens and every
            // selected row is returned below.
            var lstNetworkCtrlResults = BFNetworkCtrlUtils.BeginNetworkCtrl(listView.Context, listView.BillBusinessInfo, billIds, tformName);
            if (lstNetworkCtrlResults != null)
            {
                // Failures whose conflicting user name equals the current user, compared ignoring
                // case, are the user's own earlier locks.
                var lstConflictsName = lstNetworkCtrlResults.Where(t => !t.StartSuccess && StringUtils.EqualsIgnoreCase(t.ConflictUserName, listView.Context.UserName)).ToList();
                if ((lstConflictsName != null) && (lstConflictsName.Count > 0))
                {
                    //如果有已经自己发起的并发控制标识，则进行强制串行并发控制
                    List<string> billIdsIgnoreMutex = new List<string>();
                    // Each such failure is removed from the list so that the second-pass result
                    // for the same bill takes its place.
                    foreach (var itemResult in lstConflictsName)
                    {
                        billIdsIgnoreMutex.Add(itemResult.InterID);
                        lstNetworkCtrlResults.Remove(itemResult);
                    }
                    // Passing true makes BeginNetworkCtrl call BatchCreateNetCtrlRecord instead of
                    // BatchBeginNetCtrl for these ids.
                    var SecondCheck = BFNetworkCtrlUtils.BeginNetworkCtrl(listView.Context, listView.BillBusinessInfo, billIdsIgnoreMutex, tformName, true);
                    lstNetworkCtrlResults.AddRange(SecondCheck);
                }
                // Any failure left after the second pass defers the return to the conflict form's
                // callback.
                if (lstNetworkCtrlResults.Any(t => !t.StartSuccess))
                {
                    BFNetworkCtrlUtils.ShowNetworkCtrl(listView, lstNetworkCtrlResults, (res) =>
                    {
                        if (res != null)
                        {
                            // Only a "Continue" reply proceeds; any other reply leaves the list
                            // open and stores nothing in the session.
                            if (res.ReturnData != null && res.ReturnData.ToString().EqualsIgnoreCase("Continue"))
                            {
                                var successResults = lstNetworkCtrlResults.Where(p => p.StartSuccess).ToList();
                                // Failed ids are kept in a dictionary for constant-time lookup
                                // against the selected rows.
                                var failResults = lstNetworkCtrlResults.Where(p => !p.StartSuccess).Select(p => p.InterID).Distinct().ToDictionary(k => k, v => v);
                                var removeRowInfos = new ListSelectedRowCollection();
                                // The collection gets only rows whose bill did not fail, e.g. with
                                // A, B and C selected and B failed, A and C are returned.
                                foreach (var item in selectedRowsInfo)
                                {
                                    if (!failResults.ContainsKey(item.PrimaryKeyValue))
                                    {
                                        removeRowInfos.Add(item);
                                    }
                                }

                                // Only successful results are stored, so a later
                                // GetDrawNetworkCtrl sees just the bills actually locked.
                                listView.ParentFormView.Session["ConvertDrawNetworkCtrlResults"] = successResults;

                                listView.ReturnToParentWindow(removeRowInfos);
                                listView.Close();
                            }
                        }
                    });
                    // Returning here keeps the code below from returning all rows and closing
                    // before the user answers the form.
                    return;
                }
                else
                {
                    // Every lock succeeded, so the whole result list is stored for the parent.
                    listView.ParentFormView.Session["ConvertDrawNetworkCtrlResults"] = lstNetworkCtrlResults;
                }
            }

            // Reached when no control object exists or every lock succeeded.
            listView.ReturnToParentWindow(selectedRowsInfo);
            listView.Close();
        }

        /// <summary>
        /// 获取单据转换进行并发控制的结果
        /// </summary>
        public static List<Core.NetworkCtrl.NetworkCtrlResult> GetDrawNetworkCtrl(IDynamicFormView view)
        {
            // Without a session entry an empty list is returned; a stored value of another type
            // makes the as-cast return null.
            List<NetworkCtrlResult> lstRes = new List<NetworkCtrlResult>();
            object res = null;
            if (view.Session.TryGetValue("ConvertDrawNetworkCtrlResults", out res))
            {
                // The entry is removed so a second call returns an empty list instead of the same
                // results again.
                view.Session["ConvertDrawNetworkCtrlResults"] = null;
                view.Session.Remove("ConvertDrawNetworkCtrlResults");
                if (res!=null)
                {
                    lstRes = res as List<NetworkCtrlResult>;
                }
            }
            return lstRes;
        }

        /// <summary>
        /// 根据铭细的结果，提示并发提示
        /// </summary>
        public static void ShowNetworkCtrl(IDynamicFormView view, List<NetworkCtrlResult> networkCtrlResults, Action<FormResult> action)
        {
            if (networkCtrlResults != null)
            {
                // The full list, successes included, is placed in the session under this key
                // before the conflict form opens.
                view.Session["AllConvertNetworkCtrlResults"] = networkCtrlResults;
                DynamicFormShowParameter showParamenter = new DynamicFormShowParameter
                {
                    FormId = "BOS_ConvertNetworkCtrl",
                    ParentPageId = view.PageId
                };
                // A null list shows nothing, and the callback is then never invoked.
                view.ShowForm(showParamenter, action);
            }
        }

        /// <summary>
        /// 业务互斥控制
        /// </summary>
        /// <param name="tformName">目的单据名称</param>
        public static List<NetworkCtrlResult> BeginNetworkCtrl(Context context, BusinessInfo info,
            IEnumerable<string> billIds, string tformName, bool isIgnoreMutexRecord = false)
        {
            // The form id is stamped on every result as ObjectName.
            var objectTypeId = info.GetForm().Id;

            var networkCtrlObject = GetNetworkCtrlObject(context, info);
            if (networkCtrlObject == null)
            {
                // Callers must handle null, which means the form has no enabled business control
                // for its conversion operation.
                return null;
            }
            var operationName = ResManager.LoadKDString("单据转换", "002012000002594", SubSystemType.BOS);
            var billName = info.GetForm().Name;
            // Numbers come keyed by primary key value with a leading "-"; ids not found get an
            // empty number.
            var billNos = GetBillNOs(context, info, billIds);

            var runTimeParams = new List<NetWorkRunTimeParam>();
            foreach (var billId in billIds)
            {
                var billNo = string.Empty;
                var runTimeParam = new NetWorkRunTimeParam
                {
                    BillName = billName,
                    InterID = billId,
                    OperationName = new LocaleValue(operationName),
                };
                if (billNos.Keys.Contains(billId))
                {
                    billNo = billNos[billId];
                }
                // E.g. billName "Order", billNo "-SO01", tformName "Invoice" gives "<operation>:
                // Order-SO01 --> Invoice".
                runTimeParam.OperationDesc = $"{operationName}: {(string)billName}{billNo} --> {tformName}";
                runTimeParams.Add(runTimeParam);
            }

            var lstResults = new List<NetworkCtrlResult>();
            // The forced path creates records without checking mutual exclusion; the normal path
            // begins control and reports conflicts.
            if (isIgnoreMutexRecord)
            {
                lstResults = NetworkCtrlServiceHelper.BatchCreateNetCtrlRecord(context, networkCtrlObject, runTimeParams, false, true);
            }
            else
            {
                lstResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(context, networkCtrlObject, runTimeParams, false);
            }
            // Each result is stamped with the form id and operation name, which the service call
            // itself is not given directly.
            lstResults.ForEach(t =>
            {
                t.ObjectName = objectTypeId;
                t.OperationName = operationName;
            });
            return lstResults;
        }

        /// <summary>
        /// 业务互斥控制
        /// </summary>
        /// <param name="tformName">目的单据名称</param>
        public static List<NetworkCtrlResult> BeginBillNetworkCtrl(Core.Bill.IBillView billView, string tformName)
        {
            var objectTypeId = billView.BillBusinessInfo.GetForm().Id;

            var networkCtrlObject = GetNetworkCtrlObject(billView.Context, billView.BillBusinessInfo);
            if (networkCtrlObject == null)
            {
                return null;
            }
            var operationName = ResManager.LoadKDString("单据转换", "002012000002594", SubSystemType.BOS);
            var billName = billView.BillBusinessInfo.GetForm().Name;
            var billNo = string.Empty;
            // A form without a bill number field leaves the number empty in the description.
            var field = billView.BillBusinessInfo.GetBillNoField();
            if (field != null)
            {
                var objBillno = billView.Model.GetValue(field.Key);
                billNo = objBillno == null ? "" : objBillno.ToString();
            }

            var runTimeParams = new NetWorkRunTimeParam()
            {
                BillName = billName,
                InterID = billView.Model.GetPKValue().ToString(),
                OperationName = new LocaleValue(operationName),
                OperationDesc = $"{operationName}: {(string) billName}{billNo} --> {tformName}"
            };

            List<NetworkCtrlResult> lstResults = new List<NetworkCtrlResult>();
            // Only one record is requested, for the bill currently loaded in the model.
            var result = NetworkCtrlServiceHelper.BeginNetCtrl(billView.Context, networkCtrlObject, runTimeParams);
            result.InterID = runTimeParams.InterID;
            result.ObjectName = objectTypeId;
            result.OperationName = (string)runTimeParams.OperationName;
            lstResults.Add(result);
            if (!result.StartSuccess && billView != null && billView.NetworkCtrlResults != null && billView.NetworkCtrlResults.Count > 0)
            {
                var editNetCtrlIds = new List<string>(billView.NetworkCtrlResults.Select(p => p.TaskID));
                // A conflict counts as the view's own when its monitor id is one of the view's
                // task ids and its token equals this context id.
                var editConflict = result.ConflictMonitorInfos.Where(p => editNetCtrlIds.Contains(p.Id) && p.Token == billView.Context.ContextId);
                // The forced record is created only when there is at most one conflict monitor and
                // it matches the view's own edit lock.
                if (editConflict.Any() && result.ConflictMonitorInfos.Count <= 1)
                {
                    //自己发起的并发控制标识
                    var _operationies = new List<NetWorkRunTimeParam>() { runTimeParams };
                    // The list is replaced, so the failed result is dropped and only the forced
                    // record's results are returned.
                    lstResults = NetworkCtrlServiceHelper.BatchCreateNetCtrlRecord(billView.Context, networkCtrlObject, _operationies, false, true);
                }
            }
            return lstResults;
        }

        [Obsolete("该函数已弃用")]
        public static NetworkCtrlObject GetNetworkCtrlObject(Context context, string objectTypeId)
        {
            return null;
        }

        /// <summary>
        /// 通过业务对象获取并发控制对象
        /// </summary>
        private static NetworkCtrlObject GetNetworkCtrlObject(Context context, BusinessInfo info)
        {
            if (info == null)
            {
                return null;
            }
            // Only enabled control entries of business-control type for this form id are fetched.
            string filter = string.Format(" FMetaObjectID = '{0}' and ftype={1}  and FStart = '1'  ", info.GetForm().Id, (int)(NetworkCtrlType.BusinessControl));

            var lstNetCtrlList = NetworkCtrlServiceHelper.GetNetCtrlList(context, filter);
            if (lstNetCtrlList == null || lstNetCtrlList.Count == 0)
            {
                return null;
            }

            // The form operation with OperationId 52 is required; without it no control object is
            // returned.
            var op = info.GetForm().FormOperations.Where(p => p.OperationId == 52).FirstOrDefault();
            if (op == null)
            {
                return null;
            }
            NetworkCtrlObject networkCtrlObject = null;
            // The first entry whose OperationId matches that operation's Id, ignoring case, is
            // used; no match yields null.
            foreach (var networkObj in lstNetCtrlList)
            {
                if (networkObj.OperationId.EqualsIgnoreCase(op.Id))
                {
                    networkCtrlObject = networkObj;
                    break;
                }
            }
            return networkCtrlObject;
        }

        public static bool CommitNetworkCtrl(Context context, List<NetworkCtrlResult> networkCtrlResults)
        {
            // A null or empty list commits nothing and reports true.
            bool success = true;
            if (networkCtrlResults != null && networkCtrlResults.Count > 0)
            {
                success = NetworkCtrlServiceHelper.BatchCommitNetCtrl(context, networkCtrlResults);
                // The caller's list is emptied, so repeating the call with it commits nothing and
                // returns true.
                networkCtrlResults.Clear();
            }
            return success;
        }

        private static Dictionary<string, string> GetBillNOs(Context context, BusinessInfo sInfo, IEnumerable<string> billIds)
        {
            var billNos = new Dictionary<string, string>();

            // No ids gives an empty map without a query.
            if (billIds.Count() == 0)
            {
                return billNos;
            }

            var billNoField = sInfo.GetBillNoField();
            if (billNoField == null)
            {
                return billNos;
            }
            var form = sInfo.GetForm();

            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = form.Id;
            parameter.SelectItems.Add(new SelectorItemInfo(billNoField.Key));
            // FID is read back so each number can be keyed by primary key value.
            parameter.SelectItems.Add(new SelectorItemInfo("FID"));

            // Flag 1 with Int32Array suits integer keys; string keys need flag 2 and
            // StringArray, or the IN-list parameter binds the wrong type.
            var primaryKeyParamFlag = 1;
            var PKDbType = KDDbType.Int32Array;
            if (form.PkFieldType == EnumPkFieldType.STRING)
            {
                primaryKeyParamFlag = 2;
                PKDbType = KDDbType.StringArray;
            }
            var sqlWithCardinality = StringUtils.GetSqlWithCardinality(billIds.Distinct().Count(), "@PKValue", primaryKeyParamFlag, true);
            parameter.FilterClauseWihtKey = string.Format(" {0} IN {1}", form.PkFieldName, sqlWithCardinality);
            parameter.SqlParams.Add(new SqlParam("@PKValue", PKDbType, billIds));

            var dy = QueryServiceHelper.GetDynamicObjectCollection(context, parameter);

            if (dy == null || dy.Count == 0)
            {
                return billNos;
            }

            foreach (DynamicObject dataModel in dy)
            {
                // The "-" prefix joins name and number in descriptions, e.g. "Order-SO01".
                var billNo = "-" + Convert.ToString(dataModel[billNoField.Key]);
                var pkVal = Convert.ToString(dataModel["FID"]);
                billNos.Add(pkVal, billNo);
            }

            return billNos;
        }

        /// <summary>
        /// 判断是否用精确下推OP标准插件打开表单的方式制单
        /// </summary>
        public static bool IsDrawOpShowForm(ListOpenParameter OpenParameter)
        {
            // True only for a SuspendAddNew list opened with the marker parameter set to
            // DRAWOPSHOWFORMKEY.
            if (OpenParameter.ListType == ((int)ListType.SuspendAddNew) &&
                OpenParameter.GetCustomParameter(DRAWOPSHOWFORMKEY) != null &&
                OpenParameter.GetCustomParameter(DRAWOPSHOWFORMKEY).ToString().EqualsIgnoreCase(DRAWOPSHOWFORMKEY))
            {
                return true;
            }

            return false;
        }
    }
}
