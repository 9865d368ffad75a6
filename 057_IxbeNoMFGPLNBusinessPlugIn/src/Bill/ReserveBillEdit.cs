/*
 * Adds behaviour to the reserve bill edit form. Toolbar clicks on the FEntity grid either open a
 * supply-bill picker or release reservations. Copying a bill or changing the header material
 * clears the FEntity rows, and lookups on the header material get an extra filter appended.
 * Picking supplies first checks that the demand organization and material are set, then passes a
 * GetSupplyBillListOption to the picker through the view session under "FormInputParam", and the
 * picker's callback appends each returned supply as a new row with status "1". Releasing checks a
 * function permission, sends the Ids of selected rows in status "2" to the server, sets those rows
 * to '3', saves, and shows a result for each row.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveBillView;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 预留单编辑插件
    /// </summary>
    [Description("预留单编辑插件维护")]
    public class ReserveBillEdit : AbstractMFGBillPlugIn
    {
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            // Only two entry toolbar keys are handled here; any other key does nothing beyond the
            // base handler.
            switch (e.BarItemKey)
            {
                //选单
                case "tbSelBill":
                    // The picker is not opened when the header demand organization or material is
                    // missing, because SelSupplyBillList builds the picker's option from both
                    // values.
                    if (!this.CheckBeforeSelSupplyBill())
                    {
                        return;
                    }
                    this.SelSupplyBillList();
                    break;
                //释放预留
                case "tbReleaseReserve":
                    // When MFGBillUtil.IsViewOnlyUser reports the user as view-only, the click
                    // stops here, before the permission check in ReleaseReserve.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.ReleaseReserve();
                    break;
            }
        }

        public override void AfterCopyData(CopyDataEventArgs e)
        {
            base.AfterCopyData(e);

            //复制时清除单据体
            this.Model.DeleteEntryData("FEntity");
            // The grid is refreshed after the model rows are deleted, so the copied bill opens
            // with an empty supply list.
            this.View.UpdateView("FEntity");
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // The keys are compared case-insensitively by upper-casing both sides. Only the
            // material field gets the extra filter, both when a number is typed here and in the F7
            // lookup in BeforeF7Select.
            if (e.BaseDataFieldKey.ToUpper() == "FMATERIALID".ToUpper())
            {
                //过滤控制
                e.Filter = base.SqlAppendAnd(e.Filter, this.GetMaterialFilter());
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            //表头物料
            if (e.FieldKey.ToUpper() == "FMATERIALID".ToUpper())
            {
                //过滤控制
                e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, this.GetMaterialFilter());
            }            
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // A material change removes every row, because each row's supply was picked for the
            // previous material.
            switch (e.Field.Key)
            {
                case "FMATERIALID":
                    //物料变更后，删除单据体行，防止在单据体中录入其它物料行
                    this.Model.DeleteEntryData("FEntity");
                    this.View.UpdateView("FEntity");
                    break;
            }
        }
        /// <summary>
        /// 检查选择供应单前信息是否齐全
        /// </summary>
        private bool CheckBeforeSelSupplyBill()
        {
            //需求组织
            long demandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDEMANDORGID");
            //物料
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMATERIALID");
            // The demand organization is checked before the material, so when both are missing
            // only the organization warning is shown.
            if (demandOrgId == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请先录入需求组织。", "015098000002910", Kingdee.BOS.Resource.SubSystemType.MFG,
                         new object[0]), string.Empty);
                return false;
            }

            if (materialId == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请先录入物料。", "015098000002911", Kingdee.BOS.Resource.SubSystemType.MFG,
                         new object[0]), string.Empty);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 打开选单
        /// </summary>
        private void SelSupplyBillList()
        {
            // The picker opens the SupplyBillsList form as a child of this page with single
            // selection. Its filter values travel through the session rather than through this
            // parameter object.
            DynamicFormShowParameter formShowParameter = new BillShowParameter();
            //form id
            formShowParameter.FormId = "SupplyBillsList";
            
            //父级页面标识
            formShowParameter.ParentPageId = this.View.PageId;
            //不支持多选
            formShowParameter.MultiSelect = false;
            // 参数对象
            GetSupplyBillListOption option = new GetSupplyBillListOption();
            // 物料内码
            option.MaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMATERIALID");
            // 需求组织内码
            option.DemandOrgId = new List<long> { MFGBillUtil.GetValue<long>(this.View.Model, "FDEMANDORGID") };
            // 允许出现的供应组织
            option.SupplyOrgId = GetSupplyOrgIds(option.DemandOrgId.FirstOrDefault());
            // 不显示的供应单据
            option.NotShowBills = this.GetEntitySupplyBills();
            // 参数设置
            if (option != null)
            {
                // The picker reads the option from the shared session under "FormInputParam". The
                // callback below removes the same key, so the value lives only while the picker is
                // open.
                this.View.Session["FormInputParam"] = option;
            }
            // 显示窗体。
            this.View.ShowForm(formShowParameter, (result) =>
            {
                // When the picker returns no data, no rows are added, but the session entry is
                // still removed further down.
                if (result.ReturnData != null)
                {
                    //获取单据体数据包
                    var entryEntity = this.Model.BillBusinessInfo.GetEntity("FEntity");
                    // Existing rows are kept and new ones are appended to this same collection.
                    // Numbering continues after the existing rows: with 3 rows already present,
                    // the first returned supply gets Seq 4 and the next gets Seq 5.
                    var entryData = this.Model.GetEntityDataObject(entryEntity);
                    //开始序号
                    int seq = entryData.Count + 1;
                    //返回的供应清单
                    var supplyBills = result.ReturnData as List<DynamicObject>;

                    foreach (var item in supplyBills)
                    {
                        // Each row is filled through the typed Entity view over a new object of
                        // the entry's dynamic type, then cast back to DynamicObject when it is
                        // added.
                        Entity entry = new Entity(new DynamicObject(entryEntity.DynamicObjectType));
                        entry.Seq = seq++;
                        entry.SupplyEntityKey = Convert.ToString(item["SupplyEntityKey"]);
                        entry.SupplyInterID = Convert.ToString(item["SupplyBillInterId"]);
                        entry.SupplyEntryID = Convert.ToString(item["SupplyBillEntryId"]);
                        entry.SupplyFormID_Id = Convert.ToString(item["SupplyType_Id"]);
                        entry.SupplyBillNO = Convert.ToString(item["SupplyBillNo"]);
                        entry.SupplySeqNO = Convert.ToInt32(item["SupplyBillEntrySeq"]);
                        entry.SupplyOrgID_Id = Convert.ToInt64(item["SupplyOrgId_Id"]);
                        entry.SupplyMaterialID_Id = Convert.ToInt64(item["MaterialId_Id"]);
                        entry.SupplyBomID_Id = Convert.ToInt64(item["BomId_Id"]);
                        entry.SupplyAuxpropID_Id = Convert.ToInt64(item["AuxPropertyId_Id"]);
                        entry.SupplyLot_Id = Convert.ToInt64(item["LotNo_Id"]);
                        entry.SupplyMtoNO = Convert.ToString(item["MtoNo"]);

                        // Warehouse and location ids are copied only for inventory supplies
                        // ("STK_Inventory"); other supply types leave those fields unset.
                        if (entry.SupplyFormID_Id == "STK_Inventory")
                        {
                            entry.SupplyStockID_Id = Convert.ToInt64(item["StockId_Id"]);
                            entry.SupplyStockLocID_Id = Convert.ToInt64(item["StockPlaceId_Id"]);
                        }
                        entry.SupplyUnitID_Id = Convert.ToInt64(item["UnitId_Id"]);
                        entry.BaseSupplyUnitID_Id = Convert.ToInt64(item["BaseUnitId_Id"]);
                        entry.BaseSupplyQty = Convert.ToDecimal(item["BaseQty"]);
                        entry.SupplyQty = Convert.ToDecimal(item["Qty"]);
                        entry.SupplyDate = Convert.ToDateTime(item["SupplyDate"]);
                        //预留状态
                        entry.ReserveStatus = "1";

                        // New rows enter with ReserveStatus "1". ReleaseReserve acts only on rows
                        // in status "2", so a row picked here is reported as having no reservation
                        // if it is released while still in "1".
                        entryData.Add((DynamicObject)entry);
                    }

                    //加载引用属性
                    DBServiceHelper.LoadReferenceObject(this.View.Context, entryData.ToArray(), 
                        entryEntity.DynamicObjectType, false);
                    // Reference data is loaded for the whole collection before the redraw, so the
                    // id fields set above can show their related records.
                    this.View.UpdateView("FEntity");
                }

                //打开选单时由于SessionKey会报错，因此打开选单前先Put后Get
                if (option != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }

            });
        }
        /// <summary>
        /// 释放预留
        /// </summary>
        private void ReleaseReserve()
        {
            // Collects one result per selected row, whether it passed or failed, and shows them
            // together at the end.
            IOperationResult operationResult = new OperationResult();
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
            //定位到单据体
            var entryEntity = this.View.BillBusinessInfo.GetEntity("FEntity");
            var entryData = this.Model.GetEntityDataObject(entryEntity);
            var list = new List<long>();
            //获取选中的单据体行
            var checkRows = new int[] { };
            // The selected indexes from the grid index entryData directly, so they refer to the
            // same rows the model holds.
            checkRows = this.View.GetControl<EntryGrid>(entryEntity.Key).GetSelectedRows();
            if (checkRows.Count() < 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择要释放预留关系的分录。", "015098000003412", SubSystemType.MFG,
                                               new object[0]), "", MessageBoxType.Notice);
                return;
            }
            foreach (var row in checkRows)
            {
                // Only rows whose ReserveStatus is "2" are released. Any other row gets a failure
                // message, sets IsSuccess to false and is skipped, so a mix of eligible and
                // ineligible rows still releases the eligible ones.
                if (Convert.ToString(entryData[row]["ReserveStatus"]) != "2")
                {
                    operationResult.IsSuccess = false;
                    OperateResult OperateResult = new OperateResult(entryData[row])
                    {
                        //执行状态
                        SuccessStatus = false,
                        //设置分录序号
                        RowIndex = Convert.ToInt32(entryData[row]["Seq"]),                        
                        MessageType = MessageType.All,
                        //错误提示
                        Message = string.Format(ResManager.LoadKDString("第{0}行不存在预留关系，不需要释放;", "015098000003430", SubSystemType.MFG,
                                                    new object[0]), Convert.ToInt32(entryData[row]["Seq"])),
                    };
                    operationResult.OperateResult.Add(OperateResult);
                    continue;
                    
                }
                else
                {
                    // The row's Id is the value sent to ReleaseReserveLinkForReserveBill.
                    list.Add(Convert.ToInt64(entryData[row]["Id"]));
                    OperateResult operateResult = new OperateResult(entryData[row])
                    {
                        //执行状态
                        SuccessStatus = true,
                        //设置分录序号
                        RowIndex = Convert.ToInt32(entryData[row]["Seq"]),
                        MessageType = MessageType.All,
                        //错误提示
                        Message = string.Format(ResManager.LoadKDString("预留单{0}第{1}行已成功释放预留关系;", "015098000013099", SubSystemType.MFG,
                                                    new object[0]), MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo"), Convert.ToInt32(entryData[row]["Seq"])),
                    };
                    operationResult.OperateResult.Add(operateResult);
                    // Writes one log entry for each eligible row, using that row's success message
                    // as the description.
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
            }
            //判断是否存在预留关系，不存在则不调用释放预留关系接口
            if (list.Count < 1)
            {
                // When no row was eligible, there is no server call and no save; only the failure
                // messages are shown.
                MFGBillUtil.ShowOperateResult(this.View, operationResult);
                return;
            }
            //释放预留的供应单锁定关系，调用服务端
            ReserveBillServiceHelper.ReleaseReserveLinkForReserveBill(this.Context, list, null, true);
            //释放完成后，将对应勾选行状态更新为释放
            foreach (var row in checkRows)
            {                
                // This second pass checks status "2" again, so exactly the rows whose Ids were
                // sent to the server are updated.
                if (Convert.ToString(entryData[row]["ReserveStatus"]) != "2")
                {
                    continue;
                }
                // The new status '3' is set only after the server call returns, and the Save below
                // writes it.
                this.View.Model.SetValue("FRESERVESTATUS", '3', row);               
            }
            //保存
            this.View.Model.Save();
            //提示操作结果
            MFGBillUtil.ShowOperateResult(this.View, operationResult);
        }
        
        #region Other
        /// <summary>
        /// 获取供应组织
        /// </summary>
        private List<long> GetSupplyOrgIds(long demandOrgId)
        {
            List<long> list = new List<long>();
            // A demand organization of 0 returns an empty list. Otherwise the demand organization
            // comes first, followed by the organizations from the planning relation. For example,
            // demand org 100 related to orgs 200 and 300 gives [100, 200, 300].
            if (demandOrgId == 0)
            {
                return list;
            }
            //清单上的供应组织允许显示需求组织
            list.Add(demandOrgId);
            list.AddRange(PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, true));
            return list;
        }
        /// <summary>
        /// 获取当前供应清单中的供应单，避免重复
        /// </summary>
        private List<OriBillInfo> GetEntitySupplyBills()
        {
            List<OriBillInfo> notShowBills = new List<OriBillInfo>();
            var entryEntity = this.Model.BillBusinessInfo.GetEntity("FEntity");
            var entryData = this.Model.GetEntityDataObject(entryEntity);
            // Builds one OriBillInfo per existing row from its supply form, header Id, entry Id
            // and entity key. The list is passed as NotShowBills so supplies already in the grid
            // are not offered again. An empty grid gives an empty list.
            notShowBills = (from c in entryData
                            select new OriBillInfo
                            (
                            Convert.ToString(c["SupplyFormID_Id"]),
                            Convert.ToString(c["SupplyInterID"]),
                            Convert.ToString(c["SupplyEntryID"]),
                            Convert.ToString(c["SupplyEntityKey"])
                            )
                            ).ToList();
            return notShowBills;
        }
        /// <summary>
        /// 获取物料过滤条件
        /// </summary>
        private string GetMaterialFilter()
        {
            string filter = string.Empty;

            return filter;
        }

        #endregion
    }
}
