/*
 * Handles F7 lookups on the production report bill edit form and fills serial numbers from a
 * chosen serial master list. BeforeF7Select first lets GetF7AndSetNumberEvent either cancel the
 * lookup or supply an extra filter, then tunes the lookup for the BOM, serial ID and serial number
 * fields. For FSerialNo it calls GetSNFilterAndFillReturnData. That method reads material,
 * production org and MO from the parent entry of the current serial subentry row. It caches the MO
 * type in MoIdMapTypes and opens the serial master list as a modal, narrowed to the MO entry's
 * serials when the MO bill type sets MoConfirmSN. Selected numbers are then handed to
 * FillSerialNosAfterSelectReturn.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 报工单新单界面插件
    /// </summary>
    [Description("报工单新单界面插件")]
    [HotUpdate]
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 标识是否选择回冲序列号触发，控制回冲序列号后不触发序列号变化事件。
        /// </summary>
        private bool isSelSNBack = false;
        private bool isGeneralSN = false;
        private Tuple<List<long>, Dictionary<long, List<string>>> deSetialInfo;
        private bool _bIsClose = false;
        private bool isSerialNoChanged = false;
        /// <summary>
        /// 是否启用了“产品序列号必录”参数
        /// </summary>
        private bool IsPrdMoRptSnBatchValidate = false;
        /// <summary>
        /// 标记是否扫码回冲，控制扫码回冲后不触发序列号变化事件。
        /// </summary>
        private bool IsScanSNBack = false;
        /// <summary>
        /// F7字段之前的事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // 基类调用
            base.BeforeF7Select(e);

            // 启用，返回过滤条件
            string whereStr = string.Empty;
            bool isSNManage = false;
            // A true result from the helper cancels the standard lookup; otherwise its out
            // parameter may carry an extra condition for the list.
            isSNManage = this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out whereStr);
            if (isSNManage)
            {
                e.Cancel = true;
            }
            else if (!string.IsNullOrWhiteSpace(whereStr))
            {
                // The helper's condition is joined with AND onto whatever filter the lookup
                // already has.
                e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, whereStr);
            }

            // BOM版本
            if (e.FieldKey == "FBomId")
            {
                // BOM version lookups allow picking only one record.
                e.DynamicFormShowParameter.MultiSelect = false;
            }

            if (e.FieldKey == "FSerialId")
            {
                // Turns off the IsShowApproved restriction for the serial ID lookup.
                e.IsShowApproved = false;
            }

            if (e.FieldKey == "FSerialNo")
            {
                // True means the method stopped early, so the lookup is cancelled. After it opens
                // its own list it returns false, leaving e.Cancel as set above.
                if (this.GetSNFilterAndFillReturnData(e.Row))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        ///  弹出序列号主档列表，选择后回填
        /// </summary>
        /// <param name="rowIndex"></param>
        private bool GetSNFilterAndFillReturnData(int rowIndex)
        {
            // Every early return uses this true value; only the path that opens the list returns
            // false.
            bool isCancel = true;
            
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
            // 当前行数据包
            DynamicObject dyPackageRow = null;

            // 当前表体行数据包
            int nCurrentRow = 0;

            // 获取数据包和行号
            this.View.Model.TryGetEntryCurrentRow("FSerialSubEntity", out dyPackageRow, out nCurrentRow);

            // 获取主数据包
            DynamicObject mainEntry = dyPackageRow.Parent as DynamicObject;

            // 物料master ID
            DynamicObject materialObjMasterId = mainEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
            if (materialObjMasterId == null)
            {
                return isCancel;
            }
            // Only the first MaterialStock entry is read; with none, isSnam stays false.
            DynamicObject materialStorageInfo = materialObjMasterId.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault();
            // 获取单据上相应的明细字段值
            bool isSnam = false;
            if (materialStorageInfo != null)
            {
                isSnam = materialStorageInfo.GetDynamicValue<bool>("IsSNManage", false);
            }

            // When that stock entry has IsSNManage set, the method returns without opening the
            // list.
            if (isSnam)
            {
                return isCancel;
            }
            long matID = materialObjMasterId.GetDynamicValue<long>("MsterID", 0L);
            if (matID <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料编码,再选择序列号！", "015078000025207", SubSystemType.MFG, new object[0]));
                return isCancel;
            }
            if (prdOrgId <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织,再选择序列号！", "015078000025208", SubSystemType.MFG, new object[0]));
                return isCancel;
            }

            long moID = mainEntry.GetDynamicValue<long>("MoId", 0);
            // The MO type is cached per MoId, so a second lookup on the same MO skips the service
            // call.
            if (moID > 0 && !MoIdMapTypes.Keys.Contains(moID))
            {
               Dictionary<long, string> moTypeByMoIdDic = MOServiceHelper.GetMoTypeByMoId(this.Context,
                    new List<long>() { moID });
                MoIdMapTypes.Add(moID, moTypeByMoIdDic[moID]);
            }
            else if (moID <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先维护生产订单信息,再选择序列号！", "015078000025213", SubSystemType.MFG, new object[0]));
                return isCancel;
            }
            // The cached MO type selects which MoBillTypeParaSetting to load; a null result leaves
            // isMoConfirmSn false.
            var moBillTypePara = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", MoIdMapTypes[moID], true);
            var isMoConfirmSn = moBillTypePara != null && moBillTypePara.GetDynamicValue<bool>("MoConfirmSN");
            
            StringBuilder strWhere = new StringBuilder();
            // For example, material 100 and org 1 give " FMATERIALID=100 AND FORGID = 1 ".
            strWhere.AppendLine(string.Format(" FMATERIALID={0} AND FORGID = {1} ", matID, prdOrgId));

            ListSelBillShowParameter showParam = new ListSelBillShowParameter();
            showParam.FormId = "BD_MTSerialMainFile";
            showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";//基础资料-序列号查看权限
            // A fresh page ID is made for each open, so repeated lookups do not share a page.
            showParam.PageId = SequentialGuid.NewGuid().ToString();
            showParam.ParentPageId = this.View.PageId;
            showParam.OpenStyle.ShowType = ShowType.Modal;
            showParam.IsIsolationOrg = false;
            showParam.MultiSelect = true;
            showParam.ListFilterParameter.Filter = strWhere.ToString();
            // Only under MoConfirmSN is the list narrowed further, to serials recorded on the MO
            // entry.
            if (isMoConfirmSn)
            {
                long entryID = mainEntry.GetDynamicValue<long>("MoEntryId", 0);
                string filter = GetCanSelectSrcMoSerialFilter(entryID);
                if (!string.IsNullOrEmpty(filter))
                {
                    showParam.ListFilterParameter.Filter = StringUtils.JoinFilterString(showParam.ListFilterParameter.Filter, filter);
                }
            }

            this.View.ShowForm(showParam, delegate (FormResult action)
            {
                // The callback runs after the modal closes; a cancelled or empty selection changes
                // nothing.
                if (action != null
                    && action.ReturnData != null
                    && (action.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    if (this.View.Model.IsNullOrEmpty())
                    {
                        return;
                    }
                    ListSelectedRowCollection selectedRows = (ListSelectedRowCollection)action.ReturnData;
                    List<string> snNumbers = selectedRows.Select(o => o.Number).ToList();
                    string newSerialNo = MFGBillUtil.GetValue<string>(this.View.Model, "FSerialNo", rowIndex);
                    // If the row's current serial number is not among the picked ones, it is
                    // cleared before the selection is filled in.
                    if (!snNumbers.Contains(newSerialNo))
                    {
                        this.View.Model.SetValue("FSerialNo", "", rowIndex);
                    }
                    // mainEntry was captured before the dialog opened and is reused here.
                    this.FillSerialNosAfterSelectReturn(snNumbers, mainEntry, rowIndex);
                }
            });
            // Returning false keeps BeforeF7Select from setting Cancel on this path.
            return false;
        }

        /// <summary>
        /// 获取当前报工单可取序列号过滤条件:只能取生产订单分录序列号明细中的序列号
        /// </summary>
        /// <param name="moEntryId"></param>
        private string GetCanSelectSrcMoSerialFilter( long moEntryId)
        {
            string filter = string.Empty;
            StringBuilder strSql = new StringBuilder(); //可选的序列号
            // The subquery lists FSERIALID values in T_PRD_MOSNDETAIL for the given MO entry. For
            // example, moEntryId 5001 ends in "MOE.FENTRYID= 5001".
            strSql.AppendFormat(" SELECT MOSND.FSERIALID\r\n             FROM T_PRD_MOSNDETAIL MOSND \r\n             INNER JOIN T_PRD_MOENTRY MOE ON MOSND.FENTRYID = MOE.FENTRYID  AND MOE.FENTRYID= {0} ", moEntryId);
            // The filter wraps the subquery in an IN clause, so the list shows only serial master
            // records whose FSERIALID appears in it.
            filter = String.Format(" FSERIALID  IN ({0})", strSql.ToString());
            return filter;
        }
    }
}
