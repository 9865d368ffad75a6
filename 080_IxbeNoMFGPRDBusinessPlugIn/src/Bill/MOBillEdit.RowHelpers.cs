/*
 * Holds row helpers for the bill's FTreeEntity and FScheduledEntity grids. They decide whether a
 * row should drive linked rows, compare old and new base-data ids, lock fields by row status,
 * delete rows of a product group or rows without material, pick fields to copy, compute lead time
 * from material master data, clone row objects, and check schedule sequences against the page and
 * the database. SetValue and DeleteLFProduct set the fields isCancelDataChangedEvent and
 * bForceDeleteLFProduct around model calls, so those flags hold only while the calls run.
 * ScheduledDetailLock writes the lock state to the database first, and only then to the rows in
 * memory and the grid.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.WebApi.ForgaldeRo;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单编辑插件维护
    /// </summary>
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 是否需要联动更新子产品
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool IsNeedSync(int rowIndex)
        {
            //判断是否是无效行，如果是，直接返回False
            if (rowIndex < 0)
            {
                // A negative index means no valid row, so the method returns before any row
                // lookup.
                return false;
            }
            //判断分录行数是否>0，如果否，则直接返回False
            if (this.View.Model.GetEntryRowCount("FTreeEntity") <= 0)
            {
                return false;
            }
            // The result starts as true, and each check below can only clear it. The checks do not
            // short-circuit, so the material id is still read for rows that are not the master
            // product.
            bool result = true;
            //判断是否是主产品
            if (!this.IsMasterProduct(rowIndex))
            {
                result = false;
            }
            //判断物料的ID是否值为0
            long materialId = MFGBillUtil.GetValue<Int64>(this.View.Model, "FMaterialId", rowIndex, 0, "FTreeEntity");
            // The row counts as having no material only if both the model field and the
            // MaterialId_Id of the underlying data object are 0. If either one is nonzero, the
            // result stays as it is.
            if (materialId==0 && ((DynamicObjectCollection)this.Model.DataObject["TreeEntity"])[rowIndex].GetDynamicObjectItemValue<Int64>("MaterialId_Id", 0)==0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断基础资料是否有变化
        /// 值为0认为没有变化
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lOldValue"></param>
        /// <param name="lNewValue"></param>
        /// <returns></returns>
        private bool CheckBaseDataChanged(DataChangedEventArgs e, ref Int64 lOldValue, ref Int64 lNewValue)
        {

            // The ids are passed back through the ref parameters. A null side leaves the caller's
            // starting value in place, so with starting values of 0 a null counts as id 0. For
            // example, old null and new object with Id 5 compares 0 with 5 and returns true.
            bool result = true;
            if (e.OldValue != null)
            {
                if (e.OldValue is DynamicObject)
                {
                    // A base-data object gives its Id property, or 0 if it has none.
                    lOldValue = (e.OldValue as DynamicObject).GetDynamicObjectItemValue<Int64>("Id", 0);
                }
                else
                {
                    // Any other value is taken as the raw id. A string that is not numeric makes
                    // Convert.ToInt64 throw.
                    lOldValue = Convert.ToInt64(e.OldValue);
                }
            }
            if (e.NewValue != null)
            {
                if (e.NewValue is DynamicObject)
                {
                    lNewValue = (e.NewValue as DynamicObject).GetDynamicObjectItemValue<Int64>("Id", 0);
                }
                else
                {
                    lNewValue = Convert.ToInt64(e.NewValue);
                }
            }
            //如果新旧值相等，则返回False,否则返回True
            if (lOldValue == lNewValue)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 通过键值对获得集合中指定键的值集合（该方法可能会返回重复的内码）
        /// </summary>
        /// <param name="pkEntryIds">键值对集合</param>
        /// <param name="pkId">要查找的键</param>
        /// <returns></returns>
        private List<object> GetEntryIds(List<KeyValuePair<object, object>> pkEntryIds, string pkId)
        {
            List<object> lstEntryId = new List<object>();
            // Keys are matched by their ToString text, so a key of any type whose text equals pkId
            // matches. Matching values are kept in list order, duplicates included.
            var lstEntry = pkEntryIds.Where(p => p.Key.ToString() == pkId).ToList();
            foreach (var item in lstEntry)
            {
                lstEntryId.Add(item.Value);
            }
            return lstEntryId;
        }

        /// <summary>
        /// 按分录状态锁定字段
        /// </summary>
        private void SetConditionedLock()
        {
            int iRowCount = this.Model.GetEntryRowCount("FTreeEntity");
            for (int i = 0; i < iRowCount; i++)
            {
                //作废任务单取消物料控制
                if (!MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus", -1).EqualsIgnoreCase("Z"))
                {
                    // For bills whose status is not "Z", material and unit stay editable only on
                    // rows that were not loaded from the database, meaning rows added in this
                    // session. The header status is read again on each row.
                    bool bMaterialEnabled = !this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FTreeEntity"), i).DataEntityState.FromDatabase;
                    this.View.GetFieldEditor("FMaterialId", i).SetEnabled("BillStatus", bMaterialEnabled);
                    this.View.GetFieldEditor("FUnitId", i).SetEnabled("BillStatus", bMaterialEnabled);
                }
                // A missing status reads as 1. All the locks below use the "BillStatus" key of
                // SetEnabled, and the thresholds stack. For example, status 4 locks both the BOM
                // and the plan start date.
                int iStatus = MFGBillUtil.GetValue<int>(this.View.Model, "FStatus", i, 1, "FTreeEntity");
                //1、锁定BOM版本；非下达、计划确认状态
                if (iStatus > 1)
                {
                    // Any status above 1 locks the BOM field, so only rows at status 1 or below
                    // keep it editable.
                    this.View.GetFieldEditor("FBomId", i).SetEnabled("BillStatus", false);
                }
                //2、生产任务单为完工状态，则不可修改计划开始日期

                if (iStatus == 4)
                {
                    this.View.GetFieldEditor("FPlanStartDate", i).SetEnabled("BillStatus", false);
                }
                if (iStatus == 5 || iStatus == 6)
                { //结案、终止
                    List<string> parentHeadFields = new List<string> { "FBillType", "FDate", "FWorkShopID",
                    "FPrdOrgId", "FWorkGroupId", "FPlannerID", "FTrustteed"};
                    // Header fields are locked from inside the row loop, so a single row at status
                    // 5 or 6 is enough to lock them for the whole bill.
                    MFGBillUtil.LockHeadEntity(this.View, i,parentHeadFields);
                }
            }
        }

        /// <summary>
        /// 删除联副产品
        /// </summary>
        /// <param name="iGroupNo">组号</param>
        /// <param name="bIsDelMaster">是否删除主产品，默认不删除</param>
        private void DeleteLFProduct(int iGroupNo, bool bIsDelMaster = false)
        {
            // The flag is true only while the deletions below run and is cleared afterwards.
            this.bForceDeleteLFProduct = true;
            int iRows = this.Model.GetEntryRowCount("FTreeEntity");
            // Walking backwards means deleting row i does not shift the indexes of rows still to
            // be visited.
            for (int i = iRows - 1; i >= 0; i--)
            {
                if (MFGBillUtil.GetValue<int>(this.View.Model, "FGroup", i, 1, "FTreeEntity") == iGroupNo)
                {
                    Enu_ProductType origType = (Enu_ProductType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", i, 1, "FTreeEntity");
                    // Every non-KeyPart row in the group is removed. The KeyPart row is removed
                    // only when bIsDelMaster is true. For example, group 2 with rows KeyPart,
                    // co-product and by-product loses two rows and keeps the KeyPart row by
                    // default.
                    if (origType != Enu_ProductType.KeyPart)
                    {
                        this.Model.DeleteEntryRow("FTreeEntity", i);
                    }
                    else if (bIsDelMaster)
                    {
                        this.Model.DeleteEntryRow("FTreeEntity", i);
                    }
                }
            }
            this.bForceDeleteLFProduct = false;
        }

        /// <summary>
        /// 判断字段是否需要复制
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="eProductType"></param>
        /// <returns></returns>
        private bool NeedCopyBomLCField(string fieldKey, Enu_ProductType eProductType)
        {
            bool result = true;
            // Only these twelve field keys return true, and every other key returns false.
            if (fieldKey != "FMaterialId" &&
                fieldKey != "FBomId" &&
                fieldKey != "FCostRate" &&
                fieldKey != "FOperId" &&
                fieldKey != "FProcessId" &&
                fieldKey != "FCopyEntryId" &&
                fieldKey != "FUnitId" &&
                fieldKey != "FAuxPropId" &&
                fieldKey != "FBaseUnitId" &&
                fieldKey != "FISBACKFLUSH" &&
                fieldKey != "FOutPutOptQueue" &&
                fieldKey != "FNOTECOBY")
            {
                result = false;
            }
            //通过取原始bom行的值复制至联副产品行  需求优化
            if (fieldKey == "FCostRate" &&
                eProductType == Enu_ProductType.BACKWASH)
            {
                // FCostRate is on the list above but is still excluded for BACKWASH rows.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 获取物料的批量天数-秒
        /// </summary>
        /// <param name="materialID">物料ID</param>
        /// <param name="dProductQty">单据上产品的数量</param>
        /// <returns>批量天数对应的秒数</returns>
        private long GetMateriaLeadSeconds(long materialID, decimal dProductQty)
        {
            //物料表中按天+批量换算成秒计算

            long iLeadSecond = 0;
            DynamicObject matData = null;
            // Reads the fixed and variable lead time settings of the one material id from the
            // material master.
            DynamicObjectCollection coll  = MFGServiceHelper.GetDynamicObjectCollection(this.Context, new QueryBuilderParemeter()
            {
                FormId = "BD_MATERIAL",
                SelectItems = SelectorItemInfo.CreateItems(new string[] { "FFixLeadTimeType as FixLeadTimeType", "FFixLeadTime as FixLeadTime", "FVarLeadTimeType as VarLeadTimeType", "FVarLeadTime as VarLeadTime", "FVarLeadTimeLotSize as VarLeadTimeLotSize" }),
                FilterClauseWihtKey = string.Format("FMATERIALID={0}", materialID)
            });
            matData = coll.FirstOrDefault();


            // The fixed part turns FixLeadTime days into seconds and divides by FixLeadTimeType,
            // with missing values read as 1. For example, FixLeadTime 3 and type 1 give 259200.
            // This is integer division, so any remainder is dropped.
            iLeadSecond = matData.GetDynamicObjectItemValue<Int64>("FixLeadTime", 1) * 24 * 60 * 60 / matData.GetDynamicObjectItemValue<Int64>("FixLeadTimeType", 1);
            // The variable part is added only when both the lot size and the quantity are
            // positive. It is computed in decimal, and Convert.ToInt64 rounds the decimal result
            // to the nearest whole second.
            if (matData.GetDynamicObjectItemValue<Int32>("VarLeadTimeLotSize", 1) > 0 && dProductQty > 0)
            {
                // The variable part scales with quantity per lot size. Example: quantity 50,
                // VarLeadTime 2, type 1, lot size 100 adds 50*2*86400/(1*100) = 86400 seconds.
                iLeadSecond += Convert.ToInt64(dProductQty * matData.GetDynamicObjectItemValue<Int64>("VarLeadTime", 1) * 24M * 60M * 60M /
                        (matData.GetDynamicObjectItemValue<Int64>("VarLeadTimeType", 1)
                        * matData.GetDynamicObjectItemValue<decimal>("VarLeadTimeLotSize", 1)));
            }

            return iLeadSecond;
        }


        /// <summary>
        /// 删除空行
        /// </summary>
        private void DelEmptyRow()
        {
            // A row is empty when its MaterialId_Id is 0 or less.
            DynamicObjectCollection dc = ((DynamicObjectCollection)this.Model.DataObject["TreeEntity"]);
            IEnumerable<DynamicObject> emptyRow = dc.AsEnumerable<DynamicObject>().Where(o => o.GetDynamicObjectItemValue<Int64>("MaterialId_Id", 0) <= 0);
            // emptyRow is a deferred query, so ElementAt runs the filter again on the live
            // collection each time. Deleting from the last empty row backwards keeps the earlier
            // matches at the same positions. Seq minus 1 is used as the zero-based row index, and
            // the backward order keeps the Seq of the rows not yet deleted pointing at the right
            // rows.
            int row = emptyRow.Count();
            for (int i = row - 1; i >= 0; i--)
            {
                int seq = emptyRow.ElementAt(i).GetDynamicObjectItemValue<int>("Seq", 0) - 1;
                this.Model.DeleteEntryRow("FTreeEntity", seq);
            }
        }

        /// <summary>
        /// 设置值，新增控制避免死锁
        /// 死锁调用栈：LaborPrd.SetValue->M_BillView_DataChanged->MOBillEdit.DataChanged->LaborPrd.SetValue
        /// 在10.3.2水晶报告打印，补丁升级的时候更改值引发死锁，NetPushServerTask中引起事务执行失败
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="value"></param>
        /// <param name="iRow"></param>
        /// <param name="bUpdateView"></param>
        /// <param name="bPreventDeadLock">防止死锁</param>
        public void SetValue(string fieldKey, object value, int iRow = -1, bool bUpdateView = true, bool bPreventDeadLock = false)
        {
            // The current flag is saved so that nested calls restore their caller's state.
            bool isCancel = isCancelDataChangedEvent;
            try
            {
                // The flag holds bPreventDeadLock only while the model call runs, and the finally
                // block restores it even if SetValue throws.
                isCancelDataChangedEvent = bPreventDeadLock;
                this.View.Model.SetValue(fieldKey, value, iRow);
            }
            finally
            {
                isCancelDataChangedEvent = isCancel;
            }
        }

        /// <summary>
        /// 克隆任务单单据体
        /// </summary>
        /// <param name="sourceDataEntity"></param>
        /// <param name="targetDataEntity"></param>
        public void CloneMoBillDataEntity(DynamicObject sourceDataEntity, DynamicObject targetDataEntity)
        {
            // Each property of the target is filled from the source property of the same name. A
            // target property that equals the source type's primary key is skipped.
            foreach (DynamicProperty currProperty in targetDataEntity.DynamicObjectType.Properties)
            {
                if (!currProperty.Equals(sourceDataEntity.DynamicObjectType.PrimaryKey))
                {
                    DynamicProperty property = null;
                    if (sourceDataEntity.DynamicObjectType.Properties.TryGetValue(currProperty.Name, out property))
                    {
                        object value = null;
                        if (property != null && sourceDataEntity != null)
                        {
                            value = property.GetValue(sourceDataEntity);
                        }
                        if (property != null)
                        {
                            // The type test uses the source property. A non-bool value is parsed
                            // as an integer, and a value above 0 becomes true while anything else
                            // becomes false. For example, "1" gives true, and "0" or "abc" gives
                            // false.
                            if (string.Equals(property.PropertyType.Name, "Boolean"))
                            {
                                if (value is bool)
                                {
                                    property.SetValue(targetDataEntity, value);
                                }
                                else
                                {
                                    Int64 result = 0;
                                    if (Int64.TryParse(value.ToString(), out result) && result > 0)
                                    {
                                        property.SetValue(targetDataEntity, true);
                                    }
                                    else
                                    {
                                        property.SetValue(targetDataEntity, false);
                                    }
                                }
                            }
                            else if (string.Equals(property.PropertyType.Name, "LocalDynamicObjectCollection") ||
                                string.Equals(property.PropertyType.Name, "DynamicObjectCollection"))
                            { }
                            else
                            {
                                // Collection-typed properties fall into the empty branch above, so
                                // child entry rows are never cloned. Every other type is assigned
                                // as it is.
                                property.SetValue(targetDataEntity, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 校验排产序号
        /// </summary>
        /// <param name="value"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool ValidateScheduleSeq(decimal value, int row)
        {
            // A sequence of 0 is treated as unset and always passes.
            if (value == 0) { return true; }
            DynamicObject dataEntity = this.View.Model.DataObject;
            var rows = dataEntity["TreeEntity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(rows)) { return true; }
            //组织名称
            var prdOrgOrgObj = dataEntity.GetDynamicValue<DynamicObject>("PrdOrgId", null);
            // One message is built for both checks, using the production organization's name in
            // the user's locale. The "#.##" format prints 12 as "12" and 3.5 as "3.5".
            string cachErrorMsg = string.Format(ResManager.LoadKDString("排产序号{0}已经在组织{1}中存在！", "015078000011759", SubSystemType.MFG), value.ToString("#.##"), prdOrgOrgObj.GetDynamicValue<LocaleValue>("Name", null)[this.View.Context.UserLocale.LCID]);
            //先在页面上进行排产序号的校验，因为数据库中可能存在问题或者数据库中还没有保存成功
            if (rows.Any(m => m.GetDynamicValue<int>("Seq", 0) != row + 1 && m.GetDynamicValue<decimal>("ScheduleSeq", 0) == value))
            {
                // The page check looks for another row, where Seq is not row + 1, with the same
                // sequence. row is zero-based and Seq is one-based.
                this.View.ShowErrMessage(cachErrorMsg, Consts.ERROR_TITLE);
                return false;
            }
            //再到“数据库页面”按照制造组织查询

            var queryBuilderParm = new QueryBuilderParemeter();
            queryBuilderParm.FormId = "PRD_MO";
            queryBuilderParm.SelectItems = new List<SelectorItemInfo> { new SelectorItemInfo("FID") };
            // The database check is limited to the same production organization and excludes this
            // bill's own FID, so its saved rows never clash with themselves.
            queryBuilderParm.FilterClauseWihtKey = string.Format(" FPRDORGID={0} AND FScheduleSeq={1} AND FID<>{2} ", dataEntity.GetDynamicValue<Int64>("PrdOrgId_Id", 0), value, dataEntity.GetDynamicValue<Int64>("Id", 0));
            var dynObjs = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryBuilderParm);
            if (!ListUtils.IsEmpty(dynObjs))
            {
                this.View.ShowErrMessage(cachErrorMsg, Consts.ERROR_TITLE);
                return false;
            }

            // Reached only when neither the page nor the database has the sequence.
            return true;
        }

        /// <summary>
        /// 刷新子单位数量
        /// </summary>
        /// <param name="data"></param>
        /// <param name="rowIndex"></param>
        private void RefreshSelAuxQty(DynamicObject data, int rowIndex)
        {
            // The six quantities are written inside the BeginIniti/EndIniti bracket, then each
            // field is refreshed on the view with UpdateView. data must carry every key that is
            // read here.
            this.Model.BeginIniti();
            this.Model.SetValue("FRepQuaSelAuxQty", data["FRepQuaSelAuxQty"], rowIndex);
            this.Model.SetValue("FRepQuaAuxQty", data["FRepQuaAuxQty"], rowIndex);

            this.Model.SetValue("FRepFailSelAuxQty", data["FRepFailSelAuxQty"], rowIndex);

            this.Model.SetValue("FStockInQuaSelAuxQty", data["FStockInQuaSelAuxQty"], rowIndex);
            this.Model.SetValue("FStockInQuaAuxQty", data["FStockInQuaAuxQty"], rowIndex);

            this.Model.SetValue("FStockInFailSelAuxQty", data["FStockInFailSelAuxQty"], rowIndex);

            this.Model.EndIniti();

            this.View.UpdateView("FRepQuaSelAuxQty");
            this.View.UpdateView("FRepQuaAuxQty");

            this.View.UpdateView("FRepFailSelAuxQty");

            this.View.UpdateView("FStockInQuaSelAuxQty");
            this.View.UpdateView("FStockInQuaAuxQty");

            this.View.UpdateView("FStockInFailSelAuxQty");
        }

        /// <summary>
        /// 明细锁定或者解锁
        /// </summary>
        private void ScheduledDetailLock(bool IsLock)
        {
            // The lock state is stored as 1 for lock and 0 for unlock.
            int iLockStatus = 0;
            if (IsLock) { iLockStatus = 1; }
            int[] selRows = this.View.GetControl<EntryGrid>("FScheduledEntity").GetSelectedRows();
            // With no selected rows the method returns without showing any message.
            if (selRows.Count() <= 0) { return; }//没有选中行，无需操作，直接返回
            List<DynamicObject> selectedRows = new List<DynamicObject>();
            Entity scheduledEntity = this.View.BusinessInfo.GetEntity("FScheduledEntity");
            foreach (int row in selRows)
            {
                DynamicObject detailData = this.Model.GetEntityDataObject(scheduledEntity, row);
                // Empty row objects are skipped.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(detailData)) { continue; }
                selectedRows.Add(detailData);
            }
            //执行要操作的行
            selectedRows = selectedRows.Where(x => x.GetDynamicObjectItemValue<bool>("ISLOCKED", false) != IsLock && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicObjectItemValue<string>("SchDtlRowId"))).ToList();
            // The filter above drops rows already in the requested state and rows without a
            // SchDtlRowId. If nothing is left, the user sees a message and nothing is written.
            if (ListUtils.IsEmpty(selectedRows))
            {
                this.View.ShowMessage(ResManager.LoadKDString("至少选择一行分录进行锁定或取消锁定！", "015078000013598", SubSystemType.MFG));
                return;
            }
            List<string> strRowIdlist = selectedRows.Select(x => x.GetDynamicObjectItemValue<string>("SchDtlRowId")).ToList();
            // The database is updated first, and only then are the rows in memory set, so both
            // carry the same 0 or 1.
            MoSchedulingServiceHelper.UpdateLockFieldInDB(this.Context, strRowIdlist, iLockStatus);
            foreach (DynamicObject item in selectedRows)
            {
                item.SetDynamicObjectItemValue("ISLOCKED", iLockStatus);
            }
            // The whole scheduled grid is refreshed so the new lock values show.
            this.View.UpdateView("FScheduledEntity");
        }

    }
}
