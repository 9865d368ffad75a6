/*
 * Handles the split-row command for a subcontract order entry selected on the platform. It first
 * checks the user's function permission on SUB_SUBREQORDER, then loads the whole order and finds
 * the matching TreeEntity row. A chain of guards follows: closing date, material, void status,
 * product type, entry status, purchase-selectable quantity, unprepared quantity and unaudited
 * change bills. Each failing guard shows a message and returns, and most also cancel the bar
 * click. When every guard passes, the prepared quantities go into the view session and the
 * SUB_REQORDER_SPLITROW form opens on the entry; a DynamicObject returned from it writes a log
 * entry and reloads the platform data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        #region 参数
        private string FilterDimenSion = string.Empty;

        private string OrderLoadData = string.Empty;


        /// <summary>
        /// 查询参数
        /// </summary>
        private PCPlatQueryOption queryOption = new PCPlatQueryOption();


        /// <summary>
        /// 查询参数-BOM用料
        /// </summary>
        private PCPlatQueryPPBOMOption queryPPBOMOption = new PCPlatQueryPPBOMOption();

        #endregion

        #region 拆分行
        /// <summary>
        /// Takes a platform order row carrying ORDERID and ORDERENTRYID; setting e.Cancel on
        /// refusal cancels the caller's bar click.
        /// </summary>
        private void SubSplitRow(DynamicObject orderEntryData, BarItemClickEventArgs e)
        {
            Kingdee.BOS.Context context = this.Context;
            var btnPermissionCtrl = new BusinessObject()
            {
                Id = "SUB_SUBREQORDER",
                SubSystemId = "SUB"
            };
            // Checks the fixed permission item id against the subcontract order business object
            // for the current user; only a Passed result lets the split continue.
            var permissResult = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(context, btnPermissionCtrl, "61c308592a590f");

            if (permissResult.Passed == false)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有“委外订单”的“拆分行”权限！", "015085030039904", SubSystemType.MFG), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            var billId = orderEntryData.GetDynamicValue<object>("ORDERID", null);
            var orderEntryId = orderEntryData.GetDynamicValue<long>("ORDERENTRYID", 0);
            var formMetadata = MetaDataServiceHelper.Load(this.Context, "SUB_SUBREQORDER") as FormMetadata;
            // Loads the full order by its id, so every guard below reads the saved order and entry
            // values rather than the platform row.
            var orderData = BusinessDataServiceHelper.LoadSingle(this.Context, billId, formMetadata.BusinessInfo.GetDynamicObjectType());
            var billEntryData = orderData.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
            DynamicObject entryData = null;
            if (!ListUtils.IsEmpty(billEntryData))
            {
                // Matches the entry by ID against ORDERENTRYID; with an empty collection or no
                // match, entryData stays null and the next check stops the split.
                entryData = billEntryData.Where(w => w.GetDynamicValue<long>("ID", 0) == orderEntryId).FirstOrDefault();
            }
            if (ObjectUtils.IsNullOrEmpty(entryData))
            {
                this.View.ShowMessage("选中的分录在委外订单上不存在，无法进行拆分行操作！", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            //判断关账
            var subOrgId = orderData.GetDynamicValue<long>("SubOrgId_Id", 0);
            // The closing-date check runs only when the subcontract parameter
            // IsPermitDoConveryBfHSClose is false for the order's subcontract org; true is passed
            // as the default.
            var isPermitConveryClosedDt = MFGServiceHelper.GetSystemProfile<bool>(this.Context, subOrgId, "MFG_SubContractParameter", "IsPermitDoConveryBfHSClose", true);
            if (!isPermitConveryClosedDt)
            {
                var orgList = new List<long>();
                orgList.Add(subOrgId);
                var closedDtDic = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context, orgList.Distinct().ToList());
                if (!ObjectUtils.IsNullOrEmpty(closedDtDic))
                {
                    var conveyDt = entryData.GetDynamicValue<DateTime>("ConveyDate");
                    // A convey date at or outside the system minimum and maximum skips the
                    // comparison, so such entries are not blocked by the closing date.
                    if(!ObjectUtils.IsNullOrEmpty(conveyDt)&&conveyDt>KDTimeZone.MinSystemDateTime&&conveyDt<KDTimeZone.MaxSystemDateTime)
                    {
                        var TimeZone = this.Context.SystemTimeZone;
                        conveyDt = TimeZone.ConvertTime(conveyDt, this.Context.CurrentUserTimeZone);
                        // Both dates are converted to the user's time zone before comparing; a
                        // convey date earlier than the closed date blocks the split, while the
                        // same moment or later passes.
                        var closedDt = OtherExtend.ConvertTo<DateTime>(closedDtDic.Where(x =>x.Key== subOrgId).FirstOrDefault().Value, DateTime.MinValue);
                        closedDt = TimeZone.ConvertTime(closedDt, this.Context.CurrentUserTimeZone);
                        if (DateTime.Compare(conveyDt,closedDt)<0)
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("委外订单下达日期，在关账日期之前，不允许订单拆分行!", "015085000025243", SubSystemType.MFG, new object[0]), string.Empty);
                            return;
                        }
                    }
                }
            }


            var materialId = entryData.GetDynamicValue<long>("MaterialId_Id", 0);
            if (materialId == 0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("请选择有主产品的行进行拆分行！", "015085000003388", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            var cancelStatus = orderData.GetDynamicValue<string>("CancelStatus", null);
            if (cancelStatus == "B")
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("委外订单已经作废，不允许拆分行！", "015085000003485", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            var productType = entryData.GetDynamicValue<string>("ProductType", null);
            if (productType != "1")
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("请选择主产品进行拆分行！", "015085000002767", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            var entryStatus = entryData.GetDynamicValue<string>("Status", null);
            // Only statuses 1, 2 and 3 (plan, plan confirmed, released, per the message) may be
            // split.
            if (entryStatus != "1" && entryStatus != "2" && entryStatus != "3")
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("委外订单分录的业务状态必须为计划、计划确认、下达，才允许拆分行！", "015085000003487", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }
            //检查待交付数量
            var subQtyInfo = IxbeNo.MFG.ServiceHelper.SUB.SubReqServiceHelper.GetSubReqOrderEntrySelQty(this.Context, orderEntryId).First();
            if (subQtyInfo["FDEV"].ConvertTo<decimal>(0)<= (decimal)0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("委外订单分录数量-采购选单数量必须大于0！", "015085000003488", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            var qty = entryData.GetDynamicValue<decimal>("Qty", 0);
            var stockReaddyQty = entryData.GetDynamicValue<decimal>("StockReadyqty", 0);
            // For example, Qty 50 with StockReadyqty 50 gives 0 and is refused, while Qty 50 with
            // 20 prepared leaves 30 and continues.
            if (qty - stockReaddyQty <= 0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("委外订单分录的数量-已备料数量<=0,不能进行拆分！", "015085000019053", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            ///获取变更单
            List<long> moIds = new List<long>();
            // The change-bill check runs only for a positive order id; since one id is passed, the
            // first dictionary value holds that order's unaudited change bills, and their distinct
            // bill numbers are joined into the message.
            if (Convert.ToInt64(billId) > 0)
            {
                moIds.Add(Convert.ToInt64(billId));
                var changesDirty = IxbeNo.MFG.ServiceHelper.SUB.SubReqServiceHelper.GetRoChNotAuditDatas(this.Context, moIds);
                if (!ListUtils.IsEmpty(changesDirty))
                {
                    var changesDyDatas = changesDirty.Values.FirstOrDefault();
                    var changesDyData = changesDyDatas.ToList();
                    var changeBillNos = changesDyData.Select(x => x.GetDynamicValue<string>("FBILLNO", null)).Distinct().ToList();
                    this.View.ShowErrMessage(string.Format("当前选中行存在未审核的委外订单变更单{0},不允许拆分！", string.Join(",", changeBillNos)), string.Empty);
                    e.Cancel = true;
                    return;
                }
            }

            // Passes the prepared quantity and its base-unit counterpart through the view session
            // before the split form opens.
            this.View.Session["StockReadyQty"] = entryData.GetDynamicValue<decimal>("StockReadyqty", 0);//已备料数量
            this.View.Session["BaseStockReadyQty"] = entryData.GetDynamicValue<decimal>("BaseStockReadyqty", 0);//已备料基本数量

            // The callback runs when the split form returns; only a DynamicObject in ReturnData
            // counts as a completed split, and any other result leaves the log and platform data
            // untouched.
            MFGBillUtil.ShowForm(this.View, "SUB_REQORDER_SPLITROW", entryData, result =>
             {
                 if (result.ReturnData is DynamicObject)
                 {
                     string billNo = orderData.GetDynamicValue<string>("BillNo", null);
                     int moSeq = entryData.GetDynamicValue<int>("Seq", 0);
                     string messgae = $"委外订单{billNo}第{moSeq}行明细分录行拆分成功";
                     this.WriteSplitLog(messgae);
                     //重新获取界面数据
                     this.GetPlatDatas(this.filterParam);
                 }
             });
        }
        #endregion

        /// <summary>
        /// Returns true when at least one SFC_OperationPlanning record in document status C exists
        /// for the given entry id, and false when the query returns nothing; the id is bound as a
        /// parameter.
        /// </summary>
        private bool ValidateLowerOperPlaning(long MoEntryId)
        {


            bool validateResult = true;
            QueryBuilderParemeter builderParemeter = new QueryBuilderParemeter
            {
                FormId = "SFC_OperationPlanning",
                SelectItems = SelectorItemInfo.CreateItems(new string[]
                {
                    "FMOENTRYID"
                }),
                FilterClauseWihtKey = "FMOENTRYID = @FMOENTRYID and FDOCUMENTSTATUS = 'C'"
            };
            List<SqlParam> sqlParams = new List<SqlParam>
            {
                new SqlParam("@FMOENTRYID", KDDbType.Int64, MoEntryId)
            };
            DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(Context, builderParemeter, sqlParams);
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                validateResult = false;
            }
            return validateResult;
        }


        /// <summary>
        /// Writes one server-side log entry under object type PLN_PCPLATFORM with the given text as
        /// its description.
        /// </summary>
        private void WriteSplitLog(string messgae)
        {
            List<LogObject> logs = new List<LogObject>();
            logs.Add(new LogObject()
            {
                Description = messgae,
                Environment = OperatingEnvironment.Server,
                OperateName = "生管平台行拆分",
                ObjectTypeId = "PLN_PCPLATFORM",
                SubSystemId = "PLN"
            });
            if (logs.Count > 0)
            {
                LogServiceHelper.BatchWriteLog(Context, logs);
            }
        }
    }
}
