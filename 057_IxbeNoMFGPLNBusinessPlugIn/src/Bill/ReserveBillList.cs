/*
 * Handles the release-reservation button on the reserve bill list. After the same function
 * permission check the edit form uses, it reads the selected list rows and sends their ids to
 * ReserveBillServiceHelper.ReleaseReserveLinkForReserveBill. The returned rows are turned into a
 * success or failure message for each entry, and each success is also logged. Selected rows that
 * have a bill key but a zero entry key get a message saying temporarily saved bills need no
 * release. The list is refreshed before the collected messages are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveBillView;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 预留单列表插件
    /// </summary>
    [Description("预留单列表插件")]
    public class ReserveBillList : AbstractMFGListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                //释放预留
                case "tbReleaseReserve":
                    // View-only users are stopped before the permission check and any server call.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.ReleaseReserve();
                    break;
            }
        }
        /// <summary>
        /// 释放预留
        /// </summary>
        private void ReleaseReserve()
        {
            //校验是否拥有释放预留权限
            PermissionAuthResult permitResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject()
            {
                Id = "PLN_RESERVE"
            }, "c69b26423c8a4ceeb256d3bffe6e0344");
            // Without the "PLN_RESERVE" function permission, a notice is shown and nothing else
            // runs.
            if (!permitResult.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("您没有“预留单”的“释放预留”权限！", "015098000003280", SubSystemType.MFG,
                                          new object[0]), MessageBoxType.Notice);
                return;
            }
            //获取选中的行
            ListSelectedRowCollection listSelectedRowCollection = (this.View as IListView).SelectedRowsInfo;
            // An empty selection shows an error, and the service is not called.
            if (listSelectedRowCollection.Count < 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要释放预留的数据！", "015098000003284", SubSystemType.MFG,
                                               new object[0]), "", MessageBoxType.Notice);
                return;
            }
            //判断当前行是整单还是分录行
            bool isBill = true;
            //预留单ID列表
            var idList = new List<long>();
            //判断整单还是分录
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(listSelectedRowCollection.First().EntryEntityKey))
            {
                // Only the first selected row's EntryEntityKey decides the mode for the whole
                // selection. With no entry key, header primary keys are sent with the flag false;
                // otherwise, entry primary keys are sent with the flag true.
                isBill = false;
                idList = (from c in listSelectedRowCollection select Convert.ToInt64(c.PrimaryKeyValue)).ToList();
            }
            else
            {
                isBill = true;
                idList = (from c in listSelectedRowCollection select Convert.ToInt64(c.EntryPrimaryKeyValue)).ToList();
            }
            //释放操作
            IOperationResult result = ReserveBillServiceHelper.ReleaseReserveLinkForReserveBill(this.Context, idList, null, isBill);
            // The messages shown to the user are built here. The service result is read only
            // through its FuncResult rows.
            IOperationResult operationResult = new OperationResult();
            // Selects rows whose entry key converts to 0 while the bill key does not, for example
            // a bill with no entries. Each such row gets a failure message, and these messages
            // come before the ones built from the service result.
            var rowsNone = from c in listSelectedRowCollection where Convert.ToInt64(c.EntryPrimaryKeyValue) == 0 && Convert.ToInt64(c.PrimaryKeyValue) != 0 select c;
            foreach (var item in rowsNone)
            {
                OperateResult operateResult = new OperateResult()
                {
                    SuccessStatus = false,
                    MessageType = MessageType.All
                };
                operateResult.Message = ResManager.LoadKDString("暂存状态的预留单不须要释放预留关系;", "015098000003421", SubSystemType.MFG,
                                                new object[0]);
                operationResult.OperateResult.Add(operateResult);
            }
            //循环获取结果
            if (ObjectUtils.IsNullOrEmpty(result.FuncResult) == false)
            {
                //本次释放成功
                var formData = (DynamicObjectCollection)result.FuncResult;
                // FuncResult is cast to a DynamicObjectCollection. Rows with FRESERVESTATUS "2"
                // are reported as released in this call, and every other row as having no
                // reservation. Each message cites the row's FBILLNO and FSEQ.
                var sucessList = formData.Where(c => Convert.ToString(c["FRESERVESTATUS"]) == "2").ToList();
                var nonList = formData.Where(c => Convert.ToString(c["FRESERVESTATUS"]) != "2").ToList();
                
                foreach (var item in sucessList)
                {
                    OperateResult operateResult = new OperateResult()
                    {
                        //执行状态
                        SuccessStatus = true,
                        MessageType = MessageType.All
                    };
                    operateResult.Message = string.Format(ResManager.LoadKDString("预留单{0}第{1}条分录已成功释放预留关系;", "015098000003424", SubSystemType.MFG,
                                                new object[0]), Convert.ToString(item["FBILLNO"]), Convert.ToInt32(item["FSEQ"]));
                    operationResult.OperateResult.Add(operateResult);
                    // Only successful rows are logged, one entry each, with the success message as
                    // the description.
                    LogObject logObject = new LogObject
                    {
                        pkValue = "",
                        Description = operateResult.Message,
                        OperateName = ResManager.LoadKDString("手工释放预留", "015098000013100", SubSystemType.MFG,
                                                    new object[0]),
                        ObjectTypeId = "PLN_RESERVE",
                        SubSystemId = this.View.Model.SubSytemId,
                        Environment = OperatingEnvironment.UI
                    };
                    LogServiceHelper.WriteLog(this.Context, logObject);
                }
                //已释放
                foreach (var item in nonList)
                {
                    OperateResult operateResult = new OperateResult()
                    {
                        //执行状态
                        SuccessStatus = false,
                        MessageType = MessageType.All
                    };
                    operateResult.Message = string.Format(ResManager.LoadKDString("预留单{0}第{1}条分录不存在预留关系，不需要释放;", "015098000003433", SubSystemType.MFG,
                                                new object[0]), Convert.ToString(item["FBILLNO"]), Convert.ToInt32(item["FSEQ"]));
                    operationResult.OperateResult.Add(operateResult);
                }
            }
            
            //刷新列表
            this.View.Refresh();
            //提示用户
            MFGBillUtil.ShowOperateResult(this.View, operationResult);
        }
    }
}
