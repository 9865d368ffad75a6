/*
 * Builds production feed-material bills in sets from chosen production order entries. The user
 * sets a production organization (defaulted on load), pulls released order entries through a list
 * selector into the entry grid, and enters a set count per row. The Create button reads those rows
 * back and fetches their production BOM lines from a service. It then checks add permission for
 * each supplying organization and pushes the BOM lines through a conversion rule. The resulting
 * bills are opened for the user, with one bill shown directly and several shown in a result list.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 成套补料单
    /// </summary>
    [Description("成套补料")]
    public class SetOfFeedMtr : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 点击菜单
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Each toolbar key is handled here; unknown keys fall through and do nothing.
            switch (e.BarItemKey)
            {
                case "tbCancel":
                    View.Close();
                    break;

                case "tbPull":
                    // Pulling is refused until a production organization is entered: the click is
                    // cancelled and the method returns before the order list is shown.
                    var prdOrgObj = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FPrdOrgId", -1, null, null);
                    if (ObjectUtils.IsNullOrEmpty(prdOrgObj))
                    {
                        e.Cancel = true;
                        base.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                        return;
                    }
                    ShowMoListForm();
                    break;

                case "tbCreate":
                    CreateFeed(e);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// F7选单之前
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FHeadWorkShopID":
                    // The workshop lookup is cancelled the same way while no production
                    // organization is set.
                    var prdOrgObj = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FPrdOrgId", -1, null, null);
                    if (ObjectUtils.IsNullOrEmpty(prdOrgObj))
                    {
                        e.Cancel = true;
                        base.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stops at the first failed check, in this order: an empty grid, rows with a zero set
        /// count, no BOM data from the service, then any failed permission result. Only if all pass
        /// are the BOM lines pushed and the bills shown.
        /// </summary>
        private void CreateFeed(BarItemClickEventArgs e)
        {
            //校验订单明细
            var moEntity = this.View.Model.DataObject["MoEntity"] as DynamicObjectCollection;
            if (moEntity.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("生产订单明细中没有数据！", "0151515153530000016512", SubSystemType.MFG), "");
                e.Cancel = true;
                return;
            }
            // All rows whose Qty1 is zero are gathered so that one message can list every
            // offending sequence; for example, rows 2 and 5 produce the text "2,5".
            var scrapZeroRows = moEntity.Where(w => w.GetDynamicValue<decimal>("Qty1", 0) == 0m).ToList();
            if (!scrapZeroRows.IsEmpty())
            {
                var scrapZeroSeqs = scrapZeroRows.Select(s => s.GetDynamicValue<Int32>("Seq", 0)).ToArray();
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行，补料套数不能为0！", "0151515153530000016513", SubSystemType.MFG), string.Join(",", scrapZeroSeqs)), "");
                return;
            }
            //订单分录内码
            var moEntryIds = moEntity
                .Select(s => s.GetDynamicValue<long>("MoEntryId", 0)).ToList();
            //是否单据倒冲
            var backFlushSupport = View.Model.DataObject.GetDynamicValue<bool>("SopportBackFlush");
            var FeedMtrlAndScrap = View.Model.DataObject.GetDynamicValue<bool>("FeedMtrlAndScrap");
            //调用服务，获取订单对应BOM分录数据
            var ppBomData = IxbeNo.MFG.ServiceHelper.PRD.SetOfFeedMtrServiceHelper.GetPpBomInfo(this.Context, moEntryIds, backFlushSupport);
            if (ppBomData.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("无符合条件的数据！", "0151515153530000016514", SubSystemType.MFG), "");
                return;
            }        
            //权限校验
            List<BusinessObject> businessObjects = new List<BusinessObject>();
            // One permission check is made per distinct FSUPPLYORG; for example, ten BOM lines
            // spread over two supplying organizations give two checks. A single failed result
            // blocks the whole creation.
            foreach(var supplyOrd in ppBomData.Select(i => i.GetDynamicValue<long>("FSUPPLYORG", 0)).Distinct())
            {
                businessObjects.Add(new BusinessObject(supplyOrd) { Id = "PRD_FeedMtrl", SubSystemId = this.View.Model.SubSytemId });
            }
            var permissionResults = PermissionServiceHelper.FuncPermissionAuth(
                    this.View.Context,
                    businessObjects,
                    "fce8b1aca2144beeb3c6655eaf78bc34");
            if (permissionResults.Select(i => i.Passed).Contains(false))
            {
                e.Cancel = true;
                this.View.ShowErrMessage(
                    string.Format(ResManager.LoadKDString("用户“{0}”没有生产补料单的新增权限", "0151515153530000016515", SubSystemType.MFG), this.Context.UserName),
                    "",
                    MessageBoxType.Notice);
                return;
            }
            //定义列表参数
            var rows = new List<ListSelectedRow>();
            // Each BOM line becomes a selected source row. FID is the bill key and FENTRYID the
            // entry key, and the row index starts at 1, so the rows read as entries of FEntity on
            // PRD_PPBOM.
            for (int i = 0; i < ppBomData.Count(); i++)
            {
                var fid = Convert.ToString(ppBomData[i].GetDynamicValue<long>("FID", 0));
                var billNo = ppBomData[i].GetDynamicValue<string>("FBILLNO");
                ListSelectedRow row = new ListSelectedRow(
                    fid,
                    ppBomData[i].GetDynamicValue<long>("FENTRYID", 0).ToString(),
                    i + 1,
                    "PRD_PPBOM");
                row.BillNo = billNo;
                row.EntryEntityKey = "FEntity";
                rows.Add(row);
            }
            List<ConvertRuleElement> rules = ConvertServiceHelper.GetConvertRules(Context, "PRD_PPBOM", "PRD_FeedMtrl");//源单标识，目标单标识
            // The rule is picked by its Id from the PPBOM-to-FeedMtrl rules; if it is not found,
            // nothing is pushed and no message appears.
            ConvertRuleElement rule = rules.Where(w => w.Id.Equals("PRD_MOFEEDMTRL")).FirstOrDefault();
            if (rule != null && !rows.IsEmpty())
            {
                PushArgs pushArgs = new PushArgs(rule, rows.ToArray());
                pushArgs.TargetBillTypeId = "ca103ed148d0492dbe81d89f54d9ef85";
                // The option carries the grid rows, the BOM data and the flags with the push, so
                // they are available during the conversion.
                OperateOption option = OperateOption.Create();
                option.SetVariableValue("ValidatePermission", true);
                option.SetVariableValue("MoEntityData", moEntity.ToList());
                option.SetVariableValue("ppbominfo", ppBomData.ToList());
                option.SetVariableValue("MtrReplenishment", true);
                option.SetVariableValue("SopportBackFlush", backFlushSupport);
                var pushErrors = ConvertServiceHelper.Push(Context, pushArgs, option);
                // Validation messages from a failed push are joined with commas into one error
                // box.
                if (!pushErrors.IsSuccess)
                {
                    var errorMessage = pushErrors.ValidationErrors.Select(i => i.Message);
                    View.ShowErrMessage(string.Join(",", errorMessage));
                    return;
                }
                var targetBillList = pushErrors.TargetDataEntities.Select(p => p.DataEntity).ToArray().ToList();
                // When FeedMtrlAndScrap is set, every entry of every generated bill gets its
                // actual quantities copied into its scrap quantities before display. For example,
                // ActualQty 8 sets ScrapQty to 8, and BaseActualQty is copied into BaseScrapQty
                // the same way.
                if (FeedMtrlAndScrap)
                {
                    targetBillList.ForEach(i =>
                    {
                        var orderRows = i.GetDynamicValue<DynamicObjectCollection>("Entity").ToList();
                        orderRows.ForEach(j =>
                        {
                            j.SetDynamicObjectItemValue("BaseScrapQty", j.GetDynamicValue<decimal>("BaseActualQty", 0));
                            j.SetDynamicObjectItemValue("ScrapQty", j.GetDynamicValue<decimal>("ActualQty", 0));
                        });
                    });
                }
                ShowResult(targetBillList, "PRD_FeedMtrl");
            }
        }

        /// <summary>
        /// Hands the generated bills to the next form through the view session. A single bill opens
        /// in the target form as a new bill under the session key ConverOneResult. Several bills go
        /// to BOS_ConvertResultForm under ConvertResults, and an empty list returns without opening
        /// anything.
        /// </summary>
        private void ShowResult(List<DynamicObject> objs, string targetFormId)
        {
            BillShowParameter showParameter = new BillShowParameter();
            showParameter.ParentPageId = View.PageId;
            if (objs.Count == 1)
            {
                showParameter.Status = OperationStatus.ADDNEW;
                showParameter.CustomParams.Add("_ConvertSessionKey", "ConverOneResult");
                View.Session["ConverOneResult"] = objs[0];
                showParameter.FormId = targetFormId;
            }
            else if (objs.Count > 1)
            {
                showParameter.FormId = "BOS_ConvertResultForm";
                View.Session["ConvertResults"] = objs.ToArray();
                showParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
            }
            else return;
            // The user token is compared case-insensitively with "bosidetest"; a match opens the
            // form inside the current form, and any other token opens it modally.
            if (this.View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
            {
                showParameter.OpenStyle.ShowType = ShowType.InCurrentForm;
            }
            else
            {
                showParameter.OpenStyle.ShowType = ShowType.Modal;
            }
            View.ShowForm(showParameter);
        }

        private void ShowMoListForm()
        {
            // Without view permission on production orders the selector is never opened;
            // ValidatePermission has already shown the message.
            if (!ValidatePermission()) return;
            ListSelBillShowParameter showListParameter = new ListSelBillShowParameter
            {
                FormId = "PRD_MO",
                //单选查看权限
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                IsShowApproved = true,
                IsLookUp=true,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = GetMoFilter(),
                    OrderBy = "FBILLNO DESC "
                }
            };
            View.ShowForm(showListParameter, result =>
            {
                // The callback runs after the selector closes and ignores a cancel or an empty
                // selection.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    var list = result.ReturnData as ListSelectedRowCollection;
                    //只取明细的ID
                    var moEntryIdLst = list.GetEntryPrimaryKeyValues()
                       .Select(s => s.ConvertTo<long>(0)).Distinct().ToList();
                    if (moEntryIdLst.IsEmpty())
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("选单界面过滤请勾选明细！", "015078000036405", SubSystemType.MFG));
                        return;
                    }
                    // After the rows are bound, the organization and workshop are locked, because
                    // the pulled rows were filtered by those values.
                    BindMoEntity(moEntryIdLst);
                    LockFieldByHead();
                }
            });
        }

        /// <summary>
        /// 锁定生产组织和车间
        /// </summary>
        private void LockFieldByHead()
        {
            this.View.StyleManager.SetEnabled("FPrdOrgId", "locked", false);
            this.View.StyleManager.SetEnabled("FHeadWorkShopID", "locked", false);
        }

        /// <summary>
        /// 用户是否有生产订单查看权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool result = true;
            // The initial true is always replaced by the result of the permission check.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!result)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG), MessageBoxType.Notice);
                result = false;
            }
            return result;
        }

        private string GetMoFilter()
        {
            StringBuilder strWhere = new StringBuilder();
            // The values are formatted in as literals, so the condition reads FPRODUCTTYPE ='1',
            // FDOCUMENTSTATUS='C', FCancelStatus != 'B' and FStatus in ('3','4','5').
            strWhere.AppendLine(string.Format(" FPRODUCTTYPE ='{0}' AND FDOCUMENTSTATUS='{1}' AND FCancelStatus != '{2}' " +
                " AND FStatus in ('{3}','{4}','{5}') AND FIsSuspend ='0'  ", 1,
                'C',
                'B',
                3,
                4,
                5));//正常生产订单，审核状态为已审核，作业状态为已下达、已开工或已完工

            var prdOrgId = this.Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0);
            var workShopId = this.Model.DataObject["HeadWorkShopID_Id"].ConvertTo<long>(0);
            // A zero id adds only a blank line, leaving that column unfiltered; for example,
            // organization 100 adds " AND FPRDORGID=100".
            strWhere.AppendLine((prdOrgId == 0) ? " " : string.Format(" AND FPRDORGID={0}", prdOrgId));
            strWhere.AppendLine((workShopId == 0) ? " " : string.Format(" AND FWORKSHOPID={0}", workShopId));

            //分录过滤
            var entryDataObjs = this.Model.DataObject["MoEntity"] as DynamicObjectCollection;
            if (!entryDataObjs.IsEmpty())
            {
                var filterMoEntryIds = entryDataObjs.Select(x => x.GetDynamicValue<long>("MoEntryId")).ToList();
                // Entries already in the grid are excluded so that pulling again does not add
                // duplicates; ids 11 and 12 give NOT IN ('11','12').
                strWhere.AppendLine(string.Format(" AND FTreeEntity_FEntryId NOT IN ('{0}')"
                    , string.Join<long>("','", filterMoEntryIds)));
            }
            return strWhere.ToString();
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Defaults the production organization as soon as the form loads.
            this.InitPrdOrgId("FPrdOrgId");
        }

        private void InitPrdOrgId(string fieldKey)
        {
            // The current organization is used only when its function ids include 104; otherwise
            // the field stays empty for the user to fill.
            if (this.Context.CurrentOrganizationInfo.FunctionIds.Contains(104L))
            {
                this.View.Model.SetValue(fieldKey, this.Context.CurrentOrganizationInfo.ID);
            }
        }

        /// <summary>
        /// Loads order details for the chosen entry ids through the service and shows the operation
        /// result if the call fails. The returned rows are sorted by BillNo and numbered on from
        /// the existing rows, so three existing rows followed by two new ones get Seq 4 and 5. The
        /// additions happen between BeginIniti and EndIniti, and then FEntity is redrawn.
        /// </summary>
        private void BindMoEntity(List<long> moEntryIdLst)
        {
            //显示分录
            var billView = this.View;
            var entity = billView.BusinessInfo.GetEntity("FEntity");
            var entityDataObject = billView.Model.GetEntityDataObject(entity);
            var operationResult = SetOfFeedMtrServiceHelper.GetMoOrderInfo(this.Context, moEntryIdLst);
            if (!operationResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(this.View, operationResult);
                return;
            }
            var moOrderList = (List<DynamicObject>)operationResult.FuncResult;
            base.View.Model.BeginIniti();
            if (!moOrderList.IsEmpty())
            {
                var rowIndex = entityDataObject.Count() + 1;
                var orderByMoList = moOrderList
                                        .OrderBy(o => o.GetDynamicObjectItemValue<string>("BillNo", null)).ToList();
                foreach (var item in orderByMoList)
                {
                    item.SetDynamicObjectItemValue("Seq", rowIndex++);
                    entityDataObject.Add(item);
                }
            }
            base.View.Model.EndIniti();
            this.View.UpdateView("FEntity");
        }
    }
}
