/*
 * Handles the list command that changes the convey date of production order entry rows. It checks
 * the list selection and a cached function permission, then loads the selected orders. It expands
 * the selected entry rows into the full set of rows to update by pulling in rows that share a
 * Group with them, and collects the in-stock owner ids of those rows. After the user picks a date
 * in the MFG_SetDate form, the ids, the loaded orders and the date go to
 * MOService.ModifyMoConveyDate as a background task shown under a loading form. The list refreshes
 * when that task ends, and every failed check shows a notice and cancels the click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.WebApi.ServicesStub;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单列表插件
    /// </summary>
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// Runs from a bar item click. Setting e.Cancel on each early return stops the click from
        /// going any further.
        /// </summary>
        private void ModifyConveyDate(BarItemClickEventArgs e)
        {
            long MoId = 0;
            // A missing current row, a key that does not parse as a long, or a key of zero or less
            // all count as no selection.
            if (this.ListView.CurrentSelectedRowInfo == null || !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out MoId) || MoId <= 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015072000002180", SubSystemType.PRD, new object[0]), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            List<string> list = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToList<string>();
            // An empty entry key means the list shows only header rows, so no entry can be
            // targeted. This check also keeps the Convert.ToInt64 call further down from failing
            // on empty strings.
            if (list.Any((string a) => ObjectUtils.IsNullOrEmptyOrWhiteSpace(a)))
            {
                this.View.ShowErrMessage("当前列表未显示订单明细，过滤方案先勾选显示订单明细表体", "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            //检测是否有权限
            if (ObjectUtils.IsNullOrEmpty(authReleaseResult))
            {
                // The result is stored in the authReleaseResult field, so the permission service
                // is called only the first time on this list instance and later clicks reuse the
                // stored result.
                var authCheck = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject
                {
                    Id = "PRD_MO"
                }, "6823DE87-4963-4AFC-8D54-968F9766B002");
                authReleaseResult = authCheck;
            }
            if (!authReleaseResult.Passed)
            {
                this.View.ShowMessage("当前用户没有执行至下达的权限!", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            // Entry ids from every selected row, across all selected orders, are used below to
            // mark which entry rows the user picked.
            List<long> pEntryIds = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
            HashSet<long> pEntryIdHashSet = new HashSet<long>();
            foreach (var pEntryId in pEntryIds)
            {
                pEntryIdHashSet.Add(pEntryId);
            }
            //加载生产订单
            var items = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => s).Distinct();
            // Only the fields returned by GetMoFields are loaded, so any field read below must be
            // on that list.
            List<DynamicObject> moDatas = BusinessDataServiceHelper.Load(this.Context, items.ToArray(), this.View.Model.BillBusinessInfo.GetSubBusinessInfo(GetMoFields()).GetDynamicObjectType()).ToList();

            List<long> moEntryIds = new List<long>();
            List<long> instockOwnerIds = new List<long>();
            foreach (DynamicObject mo in moDatas)
            {
               DynamicObjectCollection entrys = mo.GetDynamicValue<DynamicObjectCollection>("TreeEntity");
                // Keeps only the rows the user selected, minus rows whose Status is "1", "2" or
                // "7". If none remain for any order, the check after the loop rejects the command.
                List<DynamicObject> normalChilds = entrys.Where(w => w.GetDynamicValue<string>("Status") != "1"
                     && w.GetDynamicValue<string>("Status") != "2"
                     && w.GetDynamicValue<string>("Status") != "7"
                     && pEntryIds.Contains(w.GetDynamicValue<long>("Id"))).ToList();
                if (!normalChilds.IsEmpty())
                {
                    List<long> zEntryIds = new List<long>();
                    List<long> lfEntryIds = new List<long>();
                    List<long> fzEntryIds = new List<long>();

                    // Selected rows with ProductType "1" seed zEntryIds. Their Group values then
                    // pull in the matching rows from the whole entry collection.
                    List<DynamicObject> zmChilds = normalChilds.Where(w => w.GetDynamicValue<string>("ProductType") == "1").ToList();
                    if (!zmChilds.IsEmpty())
                    {
                        zEntryIds = zmChilds.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();
                        instockOwnerIds.AddRange(normalChilds.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId"))).Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList());
                        List<int> groups = zmChilds.Select(s => s.GetDynamicValue<int>("Group")).Distinct().ToList();
                        // The search runs over all entries, not just the selected ones, so
                        // unselected rows with a status excluded above are included as well. Rows
                        // with ISNEWLC 10, 20 or 30 are skipped here. Example: if A is selected
                        // with ProductType "1" and Group 1, and B (ProductType "2", ISNEWLC 0,
                        // Group 1) is not selected, then B is still added to lfEntryIds.
                        List<DynamicObject> flChilds = entrys.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                                                   && w.GetDynamicValue<int>("ISNEWLC") != 10
                                                                   && w.GetDynamicValue<int>("ISNEWLC") != 20
                                                                   && w.GetDynamicValue<int>("ISNEWLC") != 30
                                                                   && groups.Contains(w.GetDynamicValue<int>("Group"))).ToList();
                        if (!flChilds.IsEmpty())
                        {
                            instockOwnerIds.AddRange(flChilds.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId"))).Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList());
                            lfEntryIds = flChilds.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();
                        }
                    }
                    // These are selected rows that are not ProductType "1" and were not reached
                    // through a selected ProductType "1" row. They expand their own groups in the
                    // same way.
                    List<DynamicObject> invalidFlChilds = normalChilds.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                                        && w.GetDynamicValue<int>("ISNEWLC") != 10
                                                        && w.GetDynamicValue<int>("ISNEWLC") != 20
                                                        && w.GetDynamicValue<int>("ISNEWLC") != 30
                                                        && !lfEntryIds.Contains(w.GetDynamicValue<long>("ID"))).ToList();
                    if (!invalidFlChilds.IsEmpty())
                    {
                        List<long> slfEntryIds = invalidFlChilds.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();
                        lfEntryIds.AddRange(slfEntryIds);
                        instockOwnerIds.AddRange(invalidFlChilds.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId"))).Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList());
                        List<int> groups = invalidFlChilds.Select(s => s.GetDynamicValue<int>("Group")).Distinct().ToList();
                        // Example: only B is selected, in Group 2. Then slfEntryIds is [B],
                        // another non-"1" row D in Group 2 comes in here, and Group 2's
                        // ProductType "1" row E comes in next, giving [E, B, D].
                        List<DynamicObject> sflChilds = entrys.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                                        && w.GetDynamicValue<int>("ISNEWLC") != 10
                                                        && w.GetDynamicValue<int>("ISNEWLC") != 20
                                                        && w.GetDynamicValue<int>("ISNEWLC") != 30
                                                        && groups.Contains(w.GetDynamicValue<int>("Group"))
                                                        && !slfEntryIds.Contains(w.GetDynamicValue<long>("ID"))).ToList();
                        if (!sflChilds.IsEmpty())
                        {
                            lfEntryIds.AddRange(sflChilds.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList());
                            instockOwnerIds.AddRange(sflChilds.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId"))).Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList());
                        }
                        // Adds the ProductType "1" rows of those groups that zEntryIds does not
                        // already hold.
                        List<DynamicObject> zcpChilds = entrys.Where(w => w.GetDynamicValue<string>("ProductType") == "1"
                                                            && groups.Contains(w.GetDynamicValue<int>("Group"))
                                                            && !zEntryIds.Contains(w.GetDynamicValue<long>("ID"))).ToList();
                        if (!zcpChilds.IsEmpty())
                        {
                            List<long> zEntryIds3 = zcpChilds.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();
                            zEntryIds.AddRange(zEntryIds3);
                            instockOwnerIds.AddRange(zcpChilds.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId"))).Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList());
                        }
                    }
                    // Selected rows with ISNEWLC 10, 20 or 30 are added on their own and pull in
                    // no group members.
                    List<DynamicObject> fzChilds = normalChilds.Where(w => w.GetDynamicValue<string>("ProductType") != "1"
                                                                   && (w.GetDynamicValue<int>("ISNEWLC") == 10
                                                                   || w.GetDynamicValue<int>("ISNEWLC") == 20
                                                                   || w.GetDynamicValue<int>("ISNEWLC") == 30)).ToList();
                    if (!fzChilds.IsEmpty())
                    {
                        fzEntryIds = fzChilds.Select(s => s.GetDynamicValue<long>("ID")).Distinct().ToList();   //生产订单分录非主行子行id
                        instockOwnerIds.AddRange(fzChilds.Where(w => "BD_OwnerOrg".EqualsIgnoreCase(w.GetDynamicObjectItemValue<string>("InStockOwnerTypeId"))).Select(w => w.GetDynamicObjectItemValue<long>("InStockOwnerId_Id")).Distinct().ToList());
                    }
                    // The three lists can overlap across orders and steps, so duplicates are
                    // removed when the option object is built.
                    if(!zEntryIds.IsEmpty())
                    {
                        moEntryIds.AddRange(zEntryIds);
                    }
                    if (!lfEntryIds.IsEmpty())
                    {
                        moEntryIds.AddRange(lfEntryIds); 
                    }
                    if (!fzChilds.IsEmpty())
                    {
                        moEntryIds.AddRange(fzEntryIds);
                    }
                }
            }
            // This list is empty only when no selected row passed the Status filter.
            if (moEntryIds.IsEmpty())
            {
                this.View.ShowErrMessage("选择的生产订单分录业务状态为下达、开工、完工、结案状态才可进行修改下达日期的操作", "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            DynamicFormShowParameter showParam = new DynamicFormShowParameter
            {
                FormId = "MFG_SetDate",
                PageId = Guid.NewGuid().ToString()
            };
            // The callback runs when MFG_SetDate closes. A null return means no date was chosen,
            // and then nothing is changed.
            this.View.ShowForm(showParam, delegate (FormResult x)
            {
                DateTime? conveyDate = (DateTime?)x.ReturnData;
                if (conveyDate == null)
                {
                    return;
                }
                DateTime enterConveyDate = Convert.ToDateTime(conveyDate);
                // The service fills this result object, which goes in as the third parameter.
                IOperationResult mooperationResult = new OperationResult();
                TaskProxyItem tpItem = new TaskProxyItem();
                // computerId takes the id of this task item, which links the service call to its
                // progress task. Owner ids come only from rows whose InStockOwnerTypeId matches
                // BD_OwnerOrg, ignoring case.
                UpdateMoConveyDateOption updateMoConveyDateOption = new UpdateMoConveyDateOption
                {
                    moDatas = moDatas,
                    moEntryIds = moEntryIds.Distinct().ToList(),
                    instockOwnerIds = instockOwnerIds.Distinct().ToList(),
                    conveyDate = enterConveyDate,
                    isTaskProgressItem = true,
                    computerId = tpItem.TaskId
                };
                // The order of the parameters must match the signature of the service method named
                // below.
                tpItem.Parameters = new object[]
                {
                    this.Context,
                    updateMoConveyDateOption,
                    mooperationResult
                };
                tpItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MOService,IxbeNo.MFG.PRD.App.Core";
                tpItem.MethodName = "ModifyMoConveyDate";
                tpItem.ProgressQueryInterval = 1;
                tpItem.Title = "生产订单修改下达日期操作";
                // Shows a loading form that polls the task's progress while it runs. The callback
                // runs once the task finishes.
                FormUtils.ShowLoadingForm(this.View, tpItem, null, true, delegate (IOperationResult op)
                {
                    // The view may already be closed when the task ends, and then there is nothing
                    // left to refresh.
                    if (this.View == null)
                    {
                        return;
                    }
                    //刷新当前列表
                    this.View.Refresh();
                    DoEmptyFunction();
                });
            });
        }
    }
}
