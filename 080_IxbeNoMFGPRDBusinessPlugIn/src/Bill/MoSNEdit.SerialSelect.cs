/*
 * Drives serial-number entry on a production order's serial sub-entity. The F7 lookup on the
 * serial number field opens a modal multi-select list of serial master records filtered by
 * material and production organization, and the picked numbers are written into blank or new
 * sub-entity rows. GetCanSelectSerialFilter supplies an extra SQL condition that hides serials
 * already recorded on other order entries of the same material. When the form is closed with
 * unsaved changes, the user is asked to save; choosing No gathers unsaved serial numbers per
 * material, merged with the mserila field, and passes them to the service helper's delete calls
 * before closing.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{

    /// <summary>
    /// 生产订单：序列号编辑插件 — 控制序列号录入逻辑、校验与保存调用。
    /// </summary>
    // 序列号插件 — 生产订单表体序列号录入与校验
    public partial class MoSNEdit : BaseControlEdit
    {
        #region override

        /// <summary>
        /// Handles F7 on FSerialNo only, since other fields just go through the base handler.
        /// Before opening the picker it requires a material on the parent tree entry and a
        /// production organization, and cancels the F7 with a message when either id is not
        /// positive.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // 序列号 F7 选择 — 基于物料/组织等条件弹出序列号选择页面
            if ("FSerialNo".Equals(e.FieldKey))
            {
                long prdOrgId = this.View.Model.GetValue<long>("FPrdOrgId");
                DynamicObject model = null;
                int rowIndex = 0;
                // The current serial sub-entity row is read so that its parent tree entry, the
                // order line, can supply the material and the entry id.
                this.View.Model.TryGetEntryCurrentRow("FSerialSubEntity", out model, out rowIndex);

                DynamicObject mainEntry = (model as DataEntityBase).Parent as DynamicObject;
                DynamicObject material = mainEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
                if (material == null)
                {
                    return;
                }

                // Only the first record of the material's MaterialStock collection is read, and
                // with no record the serial-management flag stays false.
                DynamicObject materialStock = material.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault();

                bool isSnManage = false;
                if (materialStock != null)
                {
                    isSnManage = materialStock.GetDynamicValue<bool>("IsSNManage", false);
                }
                if (isSnManage)
                {
                    return;
                }

                // MsterID is the value used in the list filter below, while the material's own Id
                // is what the occupancy filter compares against.
                long materialId = material.GetDynamicValue<long>("MsterID", 0L);
                if (materialId <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料编码,再选择序列号！", "015078000025207", SubSystemType.MFG, new object[0]));
                    e.Cancel = true;
                    return;
                }
                if (prdOrgId <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织,再选择序列号！", "015078000025208", SubSystemType.MFG, new object[0]));
                    e.Cancel = true;
                    return;
                }

                // The bill type parameter decides whether the occupancy filter is applied. When
                // its ProductType is "2" the list shows every serial of the material and
                // organization; otherwise serials held by other order entries are removed.
                string billTypeId = this.View.Model.GetValue<string>("FBillType", -1, null);
                DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", billTypeId, true);
                bool isReverse = moBillTypePara != null && moBillTypePara.GetDynamicValue<string>("ProductType", null) == "2";
                StringBuilder sbFilter = new StringBuilder();
                // Example: material master 1001 in organization 1 gives " FMATERIALID=1001 AND
                // FORGID = 1 ".
                sbFilter.AppendLine(string.Format(" FMATERIALID={0} AND FORGID = {1} ", materialId, prdOrgId));
                ListSelBillShowParameter dynamicFormShowParameter = new ListSelBillShowParameter();
                dynamicFormShowParameter.FormId = "BD_MTSerialMainFile";
                dynamicFormShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                // A fresh page id is created for each opening of the picker, and ParentPageId
                // links it to this order's page.
                dynamicFormShowParameter.PageId = SequentialGuid.NewGuid().ToString();
                dynamicFormShowParameter.ParentPageId = this.View.PageId;
                dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                // Organization isolation is turned off, so the organization condition in the
                // filter string is what restricts the rows; multi-select lets several serials be
                // filled from one pick.
                dynamicFormShowParameter.IsIsolationOrg = false;
                dynamicFormShowParameter.MultiSelect = true;
                dynamicFormShowParameter.ListFilterParameter.Filter = sbFilter.ToString();
                if (!isReverse)
                {
                    long materialEntryId = material.GetDynamicValue<long>("Id", 0L);
                    long id = mainEntry.GetDynamicValue<long>("Id", 0L);
                    string appendfilter = this.GetCanSelectSerialFilter(materialEntryId, id);
                    if (!string.IsNullOrEmpty(appendfilter))
                    {
                        // SqlAppendAnd joins the base material and organization filter with the
                        // NOT IN subquery, so both must hold.
                        dynamicFormShowParameter.ListFilterParameter.Filter = SqlAppendAnd(dynamicFormShowParameter.ListFilterParameter.Filter, appendfilter);
                    }

                }
                // The callback runs when the modal list returns. Nothing happens if no rows were
                // selected or the model is gone.
                this.View.ShowForm(dynamicFormShowParameter, delegate (FormResult action)
                {
                    if (action != null && action.ReturnData != null && ((ListSelectedRowCollection)action.ReturnData).Count > 0)
                    {
                        if (ObjectUtils.IsNullOrEmpty(this.View.Model))
                        {
                            return;
                        }
                        ListSelectedRowCollection list = (ListSelectedRowCollection)action.ReturnData;
                        List<string> selectSerialNos = list.Select(o => o.Number).ToList();
                        // If the row that launched the F7 holds a number that is not among the
                        // selected ones, that row is cleared so it becomes a blank row the fill
                        // step can reuse. Example: the row holds S1 and the user picks S2 and S3;
                        // the row is cleared, and then S2 goes into it.
                        string currRowSerialNo = this.View.Model.GetValue<string>("FSerialNo", e.Row, null, null);
                        if (!selectSerialNos.Contains(currRowSerialNo))
                        {
                            this.View.Model.SetValue("FSerialNo", "", e.Row);
                        }
                        this.FillSerialNosAfterSelectReturn(selectSerialNos, mainEntry, e.Row);
                    }
                });
            }
        }

        /// <summary>
        /// 在窗体关闭前检查数据是否已修改，未保存时提示用户保存
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // _bIsClose is set only just before the forced close below, so that close passes this
            // check without prompting again. Choosing Cancel keeps the form open because the close
            // is already cancelled here.
            if (!_bIsClose && this.View.Model.DataChanged)  // 判断数据是否已经修改
            {
                e.Cancel = true;  //取消界面关闭
                this.View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否保存？", "015078000012658", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNoCancel, delegate (MessageBoxResult result)   // 系统提示
                {
                    if (result == MessageBoxResult.No)  // "否"不保存并退出
                    {
                        // Unsaved serial numbers are grouped by material master id into two maps:
                        // dicZI for materials flagged IsSNManage, and dicPRD for materials flagged
                        // only IsSNPRDTracy. A material with neither flag contributes nothing.
                        Dictionary<long, List<string>> dicZI = new Dictionary<long, List<string>>();
                        Dictionary<long, List<string>> dicPRD = new Dictionary<long, List<string>>();
                        DynamicObjectCollection treeObjects = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
                        long prdOrgId = this.View.Model.GetValue<long>("FPrdOrgId");
                        foreach (DynamicObject currTreeEntry in treeObjects)
                        {
                            //物料信息
                            DynamicObject materialInfo = currTreeEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
                            if (materialInfo == null)
                            {
                                continue;
                            }

                            DynamicObject materialStock = materialInfo.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault();
                            bool isSNManage = false;
                            bool isSNPRDTracy = false;
                            if (materialStock != null)
                            {
                                isSNManage = materialStock.GetDynamicValue<bool>("IsSNManage", false);
                                isSNPRDTracy = materialStock.GetDynamicValue<bool>("IsSNPRDTracy", false);
                            }
                            long materialId = materialInfo.GetDynamicValue<long>("MsterID", 0L);
                            DynamicObjectCollection DynamicObjectCollections = currTreeEntry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
                            if (!ListUtils.IsEmpty<DynamicObject>(DynamicObjectCollections))
                            {
                                // Only rows that have a non-blank serial number and no linked
                                // SerialId_Id (zero or less) are collected.
                                List<DynamicObject> snSerialEntrys = DynamicObjectCollections.Where(o => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo", (string)null)) && o.GetDynamicValue<long>("SerialId_Id", 0) <= 0).ToList();
                                if (!ListUtils.IsEmpty(snSerialEntrys))
                                {
                                    List<string> serialNos = snSerialEntrys.Select(o => o.GetDynamicValue<string>("SerialNo", (string)null)).ToList();
                                    if (!ListUtils.IsEmpty(serialNos))
                                    {
                                        if (isSNManage)
                                        {
                                            // The first list for a material is stored as it is,
                                            // and later lists for the same material, coming from
                                            // other tree entries, are appended to it.
                                            if (!dicZI.Keys.Contains(materialId))
                                                dicZI.Add(materialId, serialNos);
                                            else
                                                dicZI[materialId].AddRange(serialNos);
                                        }
                                        else if (isSNPRDTracy)
                                        {
                                            if (!dicPRD.Keys.Contains(materialId))
                                                dicPRD.Add(materialId, serialNos);
                                            else
                                                dicPRD[materialId].AddRange(serialNos);
                                        }
                                    }
                                }
                            }
                        }

                        List<long> materialIds = new List<long>();

                        // Each mserila entry is merged into whichever map already holds its
                        // material. Materials found in neither map are queued for a lookup.
                        foreach (long key in this.mserila.Keys)
                        {
                            if (dicZI.Keys.Contains(key))
                            {
                                dicZI[key].AddRange(this.mserila[key]);
                            }
                            else if (dicPRD.Keys.Contains(key))
                            {
                                dicPRD[key].AddRange(this.mserila[key]);
                            }
                            else
                            {
                                materialIds.Add(key);
                            }
                        }

                        if (!ListUtils.IsEmpty(materialIds))
                        {
                            // The service returns serial-management info for the queued materials
                            // in this production organization, which is grouped by FMASTERID, and
                            // the first row for each material decides the map. FISSNMANAGE "1"
                            // sends the numbers to dicZI and any other value sends them to dicPRD.
                            // A material missing from the result is dropped. Add cannot collide
                            // here, because the queued keys were absent from both maps.
                            DynamicObjectCollection res = MoSNServiceHelper.GetSnManageInfo(this.Context, materialIds, new List<long>() { prdOrgId });
                            if (!ListUtils.IsEmpty(res))
                            {
                                Dictionary<long, IGrouping<long, DynamicObject>> dic = new Dictionary<long, IGrouping<long, DynamicObject>>();
                                dic = res.GroupBy(o => o.GetDynamicValue<long>("FMASTERID", 0L)).ToDictionary(k => k.Key, k => k);
                                foreach (long id in materialIds)
                                {
                                    if (dic.TryGetValue(id, out var value))
                                    {
                                        var snManber = value.FirstOrDefault().GetDynamicValue<string>("FISSNMANAGE", null);
                                        if (snManber == "1")
                                        {
                                            dicZI.Add(id, this.mserila[id]);
                                        }
                                        else
                                        {
                                            dicPRD.Add(id, this.mserila[id]);
                                        }
                                    }
                                }
                            }
                        }

                        // Each map goes to its own delete call, and an empty map skips its call.
                        if (!ListUtils.IsEmpty(dicZI))
                        {
                          MoSNServiceHelper.DeleteSerialIdForCloseNoSave(this.Context, dicZI, prdOrgId);
                        }

                        if (!ListUtils.IsEmpty(dicPRD))
                        {
                            MoSNServiceHelper.DeleteSerialIdForPrdCloseNoSave(this.Context, dicPRD, prdOrgId);
                        }

                        // The flag must be set before Close so that the close re-entering this
                        // handler is not cancelled again.
                        this._bIsClose = true;
                        this.View.Close();
                    }
                    else if (result == MessageBoxResult.Yes)
                    {
                        // Yes runs the normal Save operation; the form is not closed here.
                        this.View.InvokeFormOperation(FormOperationEnum.Save);
                    }
                });
            }
        }

        #endregion override

        #region 私有

        /// <summary>
        /// Mutates selectSerialNos. Numbers already present in any sub-entity row of this order
        /// line are removed first, so no serial is written twice.
        /// </summary>
        private void FillSerialNosAfterSelectReturn(List<string> selectSerialNos, DynamicObject mainEntry, int rowIndex)
        {
            DynamicObjectCollection snEntityRows = mainEntry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
            if (!ListUtils.IsEmpty(snEntityRows))
            {
                List<string> existSNList = (from en in snEntityRows
                                            where !en.GetDynamicValue<string>("SerialNo", (string)null).IsNullOrEmptyOrWhiteSpace()
                                            select en.GetDynamicValue<string>("SerialNo", (string)null)).ToList();
                if (!ListUtils.IsEmpty(existSNList))
                {
                    existSNList.ForEach(item => selectSerialNos.Remove(item));
                }

            }
            if (ListUtils.IsEmpty(selectSerialNos))
            {
                return;
            }
            // Each remaining number goes into the first blank row, which is searched again on
            // every pass because the previous SetValue filled one. When no blank row remains, a
            // row is appended and filled at the last index. Example: rows [S1, blank, blank] and
            // picks [S1, S2, S3, S4] give S2 in row 1, S3 in row 2 and S4 in a new row 3.
            foreach (string serialno in selectSerialNos)
            {
                List<DynamicObject> noInputRows = (from en in snEntityRows
                                                   where en.GetDynamicValue<string>("SerialNo", (string)null).IsNullOrEmptyOrWhiteSpace()
                                                   select en).ToList();
                if (ListUtils.IsEmpty(noInputRows))
                {
                    // 没有空白行
                    this.View.Model.CreateNewEntryRow("FSerialSubEntity");
                    // The row count after appending, minus one, is the index of the new row.
                    int newrowIndex = this.View.Model.GetEntryRowCount("FSerialSubEntity");
                    this.View.Model.SetValue("FSerialNo", serialno, newrowIndex - 1);
                }
                else
                {
                    // 有空白先赋值空白行
                    int i = snEntityRows.IndexOf(noInputRows.FirstOrDefault());
                    this.View.Model.SetValue("FSerialNo", serialno, i);
                }
            }

            // The sub-entity grid is refreshed once after all values are set, rather than once per
            // row.
            this.View.UpdateView("FSerialSubEntity");
        }

        /// <summary>
        /// 获取可选序列号过滤条件：排除已被该物料其他有效生产订单分录占用的序列号
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="entryId"></param>
        /// <returns></returns>
        private string GetCanSelectSerialFilter(long materialId, long entryId)
        {
            // The returned condition is never empty. It is a NOT IN over a subquery of FSERIALID
            // values from production order serial detail rows whose entry has the given material,
            // whose order cancel status is 'A' and whose entry status is not '7'. It excludes
            // entryId itself, so this order line's own serials stay selectable. Example:
            // materialId 500 and entryId 88 give " FSERIALID NOT IN ( SELECT ... WHERE
            // MOE.FMATERIALID=500 ... AND MOE.FENTRYID <> 88 )".
            string strFilter = string.Empty;
            StringBuilder sb3 = new StringBuilder();
            sb3.AppendFormat(@" SELECT MOSND.FSERIALID 
             FROM T_PRD_MOSNDETAIL MOSND 
             INNER JOIN T_PRD_MOENTRY MOE ON MOSND.FENTRYID = MOE.FENTRYID 
             INNER JOIN T_PRD_MOENTRY_A MOEA ON MOEA.FENTRYID= MOE.FENTRYID
             INNER JOIN T_PRD_MO MO ON MOE.FID = MO.FID                
             WHERE MOE.FMATERIALID={0} AND MO.FCANCELSTATUS='A' AND MOEA.FSTATUS <> '7' AND MOE.FENTRYID <> {1}  ", materialId, entryId);
            strFilter = string.Format(" FSERIALID NOT IN ({0})", sb3.ToString());
            return strFilter;
        }

        #endregion 私有
    }
}
