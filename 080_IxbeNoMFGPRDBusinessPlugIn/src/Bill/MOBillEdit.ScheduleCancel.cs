/*
 * Implements two actions on the production order edit form: cancelling scheduled detail rows, and
 * opening a form that syncs the order's material lists with their BOMs. ScheduleCancel passes each
 * selected row of the scheduled-detail grid through ScheduleDeleteValidate. That check reads two
 * organization-level system parameters and records the plan start dates of the rows it refuses.
 * The rows that pass are grouped by their parent entry Id and handed to a server service that runs
 * behind a loading form. SynUpdatePPBom checks a cached function permission, the document status
 * and the selected entries, collects BOM ids, keeps only the BOMs whose status values qualify, and
 * opens the sync form with them and the user's BOM parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 取消排产
        /// </summary>
        private void ScheduleCancel()
        {
            // An empty selection ends the method silently, before any message or service call.
            int[] selectedRows = View.GetControl<EntryGrid>("FScheduledEntity").GetSelectedRows();
            if (selectedRows.Count() <= 0)
            {
                return;
            }

            List<DynamicObject> selectedEntries = new List<DynamicObject>();
            Entity detailEntity = this.View.BusinessInfo.GetEntity("FScheduledEntity");
            // Holds the distinct plan start dates of refused rows; it is shared by the early
            // message below and by the completion callback.
            List<DateTime> detailSeqLst = new List<DateTime>();
            // The server date is cut to the start of the day, so a row planned for any time today
            // is not earlier than it; only rows dated before today's midnight fall under the date
            // parameter.
            DateTime sysDate = MFGServiceHelper.GetSysDate(this.Context).BeginDateTimeOfDay();
            foreach (int entryIndex in selectedRows)
            {
                var entryData = this.View.Model.GetEntityDataObject(detailEntity, entryIndex);
                // Validation adds to detailSeqLst as a side effect, so a row refused for both
                // reasons still adds its date once.
                if (!entryData.IsNullOrEmptyOrWhiteSpace() && this.ScheduleDeleteValidate(entryData, sysDate, ref detailSeqLst))
                {
                    selectedEntries.Add(entryData);
                }
            }
            // Rows without a SchDtlRowId are dropped only after validation, so their dates may
            // already be in detailSeqLst.
            selectedEntries = selectedEntries.Where(x => !x.GetDynamicObjectItemValue("SchDtlRowId", (string)null).IsNullOrEmptyOrWhiteSpace()).ToList();
            if (selectedEntries.IsEmpty())
            {
                // When no row remains, an empty date list means no row was refused, so the user is
                // asked to select rows; otherwise the refused dates are shown joined by commas.
                if (detailSeqLst.IsEmpty())
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择行进行删除排产操作！", "015078000021081", SubSystemType.MFG, new object[0]));
                }
                else
                {
                    View.ShowMessage(string.Format(ResManager.LoadKDString("存在不能删除的排产明细行，排产日期为：{0}，请检查是否勾选参数不允许删除当前日期之前或已执行过的排产明细！"
                        , "015078000021393", SubSystemType.MFG, new object[0]), string.Join(",", detailSeqLst)));
                }
            }

            // Groups rows by the Id of their parent object, e.g. rows under parents 101, 101 and
            // 102 give two keys holding two and one rows; this dictionary is the service's second
            // parameter.
            var dicSelectedEntries = selectedEntries.GroupBy(x => (x.Parent as DynamicObject).GetDynamicObjectItemValue("Id",0L)).ToDictionary(x=>x.Key);
            TaskProxyItem item = new TaskProxyItem();
            // The service is found at run time by this assembly-qualified type string and method
            // name, so renaming either on the server side fails only when the task runs.
            item.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
            item.MethodName = "ScheduleDeleteForMo";
            item.ProgressQueryInterval = 1;
            item.Title = ResManager.LoadKDString("生产订单排产明细表体-[删除排产]操作", "015078000021082", SubSystemType.MFG, new object[0]);
            // Parameters are positional: context, grouped rows, the task id used for progress
            // polling, and the name of the row key field.
            item.Parameters = new List<object>
            {
                base.Context,
                dicSelectedEntries,
                item.TaskId,
                "SchDtlRowId"
            }.ToArray();
            FormUtils.ShowLoadingForm(this.View, item, null, true, delegate (IOperationResult op)
            {
                // The view may be gone when the task finishes, in which case the callback does
                // nothing.
                if (View != null)
                {
                    IOperationResult operationResult = op;
                    // Refused dates are appended to the service's result as an unsuccessful,
                    // normal-type entry so they show with the service's own messages.
                    if(!detailSeqLst.IsEmpty())
                        operationResult.OperateResult.Add(new OperateResult()
                        {
                            Message = string.Format(ResManager.LoadKDString("存在不能删除的排产明细行，排产日期为：{0}，请检查是否勾选参数不允许删除当前日期之前或已执行过的排产明细！"
                        , "015078000021393", SubSystemType.MFG, new object[0]), string.Join(",", detailSeqLst)),
                            MessageType = MessageType.Normal,
                            SuccessStatus = false
                        });

                    // Refreshing reloads the form so removed schedule rows no longer appear.
                    View.Refresh();
                }
            });           
        }

        /// <summary>
        /// 删除排产单据体行
        /// </summary>
        /// <param name="entryData">单据体行数据</param>
        /// <param name="dateNow">当前服务器日期</param>
        /// <param name="detailSeqLst">无法删除的排产日期列表</param>
        /// <returns></returns>
        private bool ScheduleDeleteValidate(DynamicObject entryData, DateTime dateNow, ref List<DateTime> detailSeqLst)
        {
            // A row passes unless an enabled parameter refuses it; both checks always run, and
            // either can set the result to false.
            bool result = true;
            // Both parameters belong to the organization in FPrdOrgId and are fetched again for
            // each row validated.
            long prdOrgId = MFGBillUtil.GetValue<long>(Model, "FPrdOrgId", -1, 0L);
            bool isNotAllowDeleteBeforeDateDetail = MFGServiceHelper.GetSystemProfile<bool>(Context, prdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteBeforeDateDetail", false);
            bool isNotAllowDeleteScheduledDetail = MFGServiceHelper.GetSystemProfile<bool>(Context, prdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteScheduledDetail", false);
            // A missing plan start date reads as the DateTime default, which is earlier than any
            // real date, so such a row is refused whenever the date parameter is on.
            DateTime scheduleDate = entryData.GetDynamicObjectItemValue("PlanStartDateD", default(DateTime));
            if (isNotAllowDeleteBeforeDateDetail && scheduleDate < dateNow)
            {
                // Each date is kept once, e.g. three refused rows planned on the same day add a
                // single entry to the message.
                if(!detailSeqLst.Contains(scheduleDate))
                    detailSeqLst.Add((scheduleDate));
                result = false;
            }

            if (isNotAllowDeleteScheduledDetail)
            {
                decimal matchQty1 = entryData.GetDynamicObjectItemValue("MatchQty1", 0M);
                decimal matchQty2 = entryData.GetDynamicObjectItemValue("MatchQty2", 0M);  
                decimal finsishedQty = entryData.GetDynamicObjectItemValue("FINISHEDQTY", 0M);
                decimal IssueQty = entryData.GetDynamicObjectItemValue("DIssueQty", 0M);
                // Any positive value among the two match quantities, the finished quantity and the
                // issue quantity marks the row as executed; all zero or missing (read as 0) lets
                // it pass.
                if(matchQty1> 0 || matchQty2 > 0 || finsishedQty > 0 || IssueQty > 0)
                {
                    if (!detailSeqLst.Contains(scheduleDate))
                        detailSeqLst.Add((scheduleDate));
                    result = false;
                }
            }
            return result;
        }       
           
        /// <summary>
        /// 同步更新生产订单表体用料清单
        /// </summary>
        /// <param name="e">点击事件</param>
        private void SynUpdatePPBom(BarItemClickEventArgs e)
        {
            // The permission result is stored in a field, so the permission service is asked once
            // per form instance and later clicks reuse it.
            if (ObjectUtils.IsNullOrEmpty(this.authSynsResult))
            {
                // Checks the given permission item on the ENG_BOM business object; a failed check
                // cancels the click with a message.
                this.authSynsResult = PermissionServiceHelper.FuncPermissionAuth(View.Context, new BusinessObject
                {
                    Id = "ENG_BOM"
                }, "55488307023b99");
            }
            if (!this.authSynsResult.Passed)
            {
                View.ShowMessage(ResManager.LoadKDString("用户无物料清单中同步更新权限，请检查", "015078000017201", SubSystemType.MFG, new object[0]));
                e.Cancel = true; 
                return;
            }
            string value = MFGBillUtil.GetValue<string>(base.View.Model, "FDocumentStatus", -1, null);
            // The message for status "Z" calls it the temporary-save state; it is refused before
            // any entry is examined.
            if (value == "Z")
            {
                View.ShowMessage(ResManager.LoadKDString("生产订单单据状态为暂存状态，不允许同步更新用料清单", "015078000017202", SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FTreeEntity");
            int[] selectedRows = View.GetControl<EntryGrid>("FTreeEntity").GetSelectedRows();
            // A first index below zero is taken as no selection and returns without a message.
            if (selectedRows[0] < 0)
            {
                return;
            }         
            var list = this.View.GetSelectedRowDatas(entryEntity.Key).ToList();//寻找选择单据体集合
            // Entries with Id 0 have not been stored yet and are left out; if every selected entry
            // is unsaved, the user is told to save first.
            List<DynamicObject> chooseList = list.Where(w => w.GetDynamicValue<long>("Id", 0L) != 0).ToList();
            if (chooseList.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选的生产订单分录未保存过，请先保存", "015078000017203", SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }   
            
            // Entries with Status "6" or "7" are dropped; the message for an empty result names
            // these as closed or settled states.
            List<DynamicObject> filterMoList = chooseList.Where(w => w.GetDynamicValue<string>("Status", null) != "6" && w.GetDynamicValue<string>("Status", null) != "7").ToList();
            if (filterMoList.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选的生产订单分录是结案或结算状态，不允许同步更新用料清单操作", "015078000017204", SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }         
            var mainProductItemLst = filterMoList.Where(w => w.GetDynamicValue<string>("ProductType", null) == "1").ToList();
            var byProductItemLst = filterMoList.Where(w => w.GetDynamicValue<string>("ProductType", null) == "2" || w.GetDynamicValue<string>("ProductType", null) == "3").ToList();

            // Each selected ProductType 2 or 3 row adds its Group, and every ProductType 1 row of
            // the whole order in those groups is then included even if not selected, e.g.
            // selecting only a type-2 row in group 3 brings in the type-1 row of group 3.
            var groups = byProductItemLst.Select(s => s.GetDynamicValue<int>("Group", 0)).Distinct().ToList();
            var moTreeData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
            List<DynamicObject> mainMoEntryLst = moTreeData.Where(w => w.GetDynamicValue<string>("ProductType", null) == "1"&& groups.Contains(w.GetDynamicValue<int>("Group", 0))).ToList();

            List<long> bomLst = new List<long>();
            List<long> entryIdLst = new List<long>();

            // BOM id 0 is skipped, but entry ids are taken from every main row, so entries without
            // a BOM still appear in EntryIds.
            var bomLstMain = mainProductItemLst.Where(w => w.GetDynamicValue<long>("BomId_Id", 0) != 0).Select(s => s.GetDynamicValue<long>("BomId_Id", 0)).ToList();
            var entryIdLstMain = mainProductItemLst.Select(s => s.GetDynamicValue<long>("Id", 0)).ToList();
            bomLst.AddRange(bomLstMain);
            entryIdLst.AddRange(entryIdLstMain);

            var bomLstOther = mainMoEntryLst.Where(w => w.GetDynamicValue<long>("BomId_Id", 0) != 0).Select(s => s.GetDynamicValue<long>("BomId_Id", 0)).ToList();
            var entryIdLstOther = mainMoEntryLst.Select(s => s.GetDynamicValue<long>("Id", 0)).ToList();
            bomLst.AddRange(bomLstOther);
            entryIdLst.AddRange(entryIdLstOther);

            // The action is cancelled only when no collected row carries a BOM at all.
            if (bomLst.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("所选的生产订单分录未填入BOM版本，不允许同步更新用料清单操作", "015078000017205", SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }
            List<long> userOrg = new List<long>();

            List<DynamicObject> bomDatas = new List<DynamicObject>();
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(((IDynamicFormView)base.View).Context, "ENG_BOM");
            // Duplicate ids are removed before loading, as several entries can share one BOM.
            bomDatas = BusinessDataServiceHelper.LoadFromCache(((IDynamicFormView)base.View).Context, bomLst.Distinct().Select(s => (object)s).ToArray(), metadata.BusinessInfo.GetDynamicObjectType()).ToList<DynamicObject>();
            // Only BOMs with DocumentStatus "C" and ForbidStatus "A" are kept; the message for an
            // empty result describes these as the audited and not-forbidden states.
            bomDatas = bomDatas.Where(w => w.GetDynamicValue<string>("DocumentStatus", null) == "C" && w.GetDynamicValue<string>("ForbidStatus", null) == "A").ToList();
            if(bomDatas.Count == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("选择生产订单分录对应的BOM数据状态不为已审核或禁用状态为禁用，请重新选择数据", "015078000017206", SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }
            // The id list is rebuilt from the kept BOMs, so ids of filtered-out BOMs are not
            // passed on, while EntryIds stays as collected above.
            bomLst = bomDatas.Select(x => x.GetDynamicValue<long>("Id", 0)).Distinct().ToList();
            userOrg = bomDatas.Select(x => x.GetDynamicValue<long>("UseOrgId_Id", 0)).Distinct().ToList();
            FormMetadata metadata1 = (FormMetadata)MetaDataServiceHelper.Load(((IDynamicFormView)base.View).Context, "ENG_BOM_BILLPARAM");
            // Loads the current user's stored parameters for ENG_BOM; the consult date and
            // skip-expand flag read from it are passed through to the sync form.
            DynamicObject userParam = UserParamterServiceHelper.Load(((IDynamicFormView)base.View).Context, metadata1.BusinessInfo, ((IDynamicFormView)base.View).Context.UserId, "ENG_BOM", "UserParameter");
            var updateRange = userParam.GetDynamicValue<string>("UpdateRange", null);
            var consultDate = userParam.GetDynamicValue<string>("ConSultDate", null);
            var IsSkipExpand = userParam.GetDynamicValue<bool>("IsSkipExpand", false);
            // The sync form opens in a new main tab and gets all its input through
            // CustomComplexParams, keyed by the names added below.
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter
            {
                OpenStyle = { ShowType = ShowType.MainNewTabPage },
                FormId = "ENG_SYNSUPDATEPPBOM"
            };
            showParameter.CustomComplexParams.Add("BomData", bomDatas);
            showParameter.CustomComplexParams.Add("BomId", bomLst);
            showParameter.CustomComplexParams.Add("UserOrgId", userOrg);
            // The two display flags turn on the production list and turn off the sub list in the
            // opened form.
            showParameter.CustomComplexParams.Add("IsShowPrdList", true);
            showParameter.CustomComplexParams.Add("IsShowSubList", false);
            showParameter.CustomComplexParams.Add("ConSultDate", consultDate);
            showParameter.CustomComplexParams.Add("IsSkipExpand", IsSkipExpand);
            showParameter.CustomComplexParams.Add("EntryIds", entryIdLst.Distinct().ToList());
            showParameter.ParentPageId = "PRD_MO";
            this.View.ShowForm(showParameter);         
        }
    }
}
