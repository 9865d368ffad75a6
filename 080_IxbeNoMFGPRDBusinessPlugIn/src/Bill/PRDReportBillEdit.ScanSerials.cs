/*
 * Turns a block of scanned serial numbers into rows of the current report row's serial sub-entry.
 * ProcessScanSerials reads the current FEntity row and looks up its production order's bill type.
 * If that type's MoConfirmSN parameter is set, it builds the set of allowed serials from the
 * order's serial records; otherwise it accepts every non-blank line. Serials already in the
 * sub-entry are then set aside as repeats, the rest are written into blank rows, and errors are
 * shown last. The fields after the method are per-instance state for this partial plug-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS.App;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App.Core;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN;
using IxbeNo.MFG.PRD.Business.PlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Core.Const;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产汇报单编辑插件
    /// </summary>
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 上传序列号回车事件
        /// </summary>
        /// <param name="newSerial">序列号行新值</param>
        private void ProcessScanSerials(object newSerial)
        {
            // Splitting on each newline character means a "\r\n" pair leaves an empty entry
            // between the two characters; the blank check in each branch drops such entries.
            List<string> scanNewSerialList = newSerial.ToString().Split(Environment.NewLine.ToCharArray()).ToList(); //获取扫描的序列号
            List<string> passSerialList = new List<string>();
            List<string> errUpStreamSerialList = new List<string>();
            List<string> repeatSerialList = new List<string>();
            DynamicObject currRow;
            int index;
            // Without a current FEntity row there is no order or sub-entry to work on, so the
            // upload stops with an error.
            if (!View.Model.TryGetEntryCurrentRow("FEntity", out currRow, out index))
            {
                View.ShowErrMessage(ResManager.LoadKDString("上传序列号时发生错误，请重新上传!", "015078000013544", SubSystemType.MFG), "");
                return;
            }
            var moId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(currRow, "MoId");//取生产订单ID
            var moEntryID = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<long>(currRow, "MoEntryId");//取生产订单分录ID
            var moIds = new List<long>();
            moIds.Add(moId);
            //先拿到当前这一行的生产订单类型
            //当前行执行生产订单的类型ID
            Dictionary<long, String> moIdMaptype = BD.ServiceHelper.MFGServiceHelperForBD.GetMoTypeByMoId(this.Context, moIds);
            string moBillTypeId;
            // The lookup has no entry when the row's order is not found, for example when MoId is
            // 0 on a row with no order, so nothing can be checked.
            if (!moIdMaptype.TryGetValue(moId, out moBillTypeId))
            {
                View.ShowErrMessage(ResManager.LoadKDString("生产汇报单分录未指定对应的生产订单，请先指定再上传序列号!", "015078000013545", SubSystemType.MFG), "");
                return;
            }
            var snEntry = currRow.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity");
            HashSet<string> SerialNos = new HashSet<string>();
            // Bill type parameters are read for the order's bill type. Only a non-empty result
            // whose MoConfirmSN is true turns on checking against the order's serials.
            var billTypePara = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", moBillTypeId, true);
            if (!billTypePara.IsNullOrEmpty() && Convert.ToBoolean(billTypePara["MoConfirmSN"]))
            {
                //获取上游生产订单上的序列号
                var snList = IxbeNo.MFG.ServiceHelper.PRD.MoSNServiceHelper.GetMoSNInfo(this.Context, new List<long>() { moEntryID });
                if (!snList.IsEmpty<DynamicObject>())
                {
                    var matobj = currRow.GetDynamicValue<DynamicObject>("MaterialId");//取当前行的物料
                    // Only the material's first stock record is read. With no such record, both
                    // flags stay false, no serial is allowed, and the empty-set error below fires.
                    var stockObj = matobj.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault(); //取当前行物料的库存资料
                    var IsSNManage = false;//默认为不启序列号
                    var IsSNPRDTracy = false;//默认不是生产订单追溯
                    if (stockObj != null)
                    {
                        IsSNManage = stockObj.GetDynamicValue<bool>("IsSNManage", false);
                        IsSNPRDTracy = stockObj.GetDynamicValue<bool>("IsSNPRDTracy", false);
                    }
                    if (IsSNManage) //如果启用序列号
                    {

                        var rptEntryId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(currRow, "Id");
                        //过滤出没有关联报工单的序列号(可能已经被其他单据关联了)
                        var noRptIdLst = snList.Where(o => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(o, "FSNRPTSELQTY") <= 0).ToList();
                        //只需要加载没有被汇报过的序列号
                        if (!noRptIdLst.IsEmpty<DynamicObject>())
                        {
                            noRptIdLst.ForEach(s => SerialNos.Add(s.GetDynamicValue<string>("FSERIALNO")));
                        }
                        // Reported records are kept only if they belong to a report entry other
                        // than this row. The current row's own records are handled further down.
                        var hasRptIdLst = snList.Where(o => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(o, "FSNRPTSELQTY") > 0
                        && IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(o, "FRPTENTRYID") != rptEntryId).ToList();
                        //已经被汇报过的序列号
                        var groupSn = hasRptIdLst.GroupBy(en => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(en, "FSERIALNO"));
                        //检查所有汇报单是否完工(在报工单序列号上检查)
                        foreach (var item in groupSn)
                        {
                            //序列号
                            var key = item.Key;
                            //汇报单是否全部确认为true(及完功)
                            var allConfirmed = true;
                            foreach (var newitem in item)
                            {
                                // For one serial, rows whose FINSPECTRESULT is not "4" are counted
                                // twice: distinct nonzero FRESENTRYID values and distinct nonzero
                                // FRPTENTRYID values. Example: the serial sits on report entries
                                // 11 and 12 (srcount 2) but carries only one FRESENTRYID (sncount
                                // 1), so 1 < 2 and the serial is not allowed.
                                var sncount = item.Where(w => Convert.ToString(w["FINSPECTRESULT"]) != "4" && Convert.ToInt64(w["FRESENTRYID"]) > 0).Select(s => Convert.ToInt64(s["FRESENTRYID"])).Distinct().Count();
                                var srcount = item.Where(w => Convert.ToString(w["FINSPECTRESULT"]) != "4" && Convert.ToInt64(w["FRPTENTRYID"]) > 0).Select(s => Convert.ToInt64(s["FRPTENTRYID"])).Distinct().Count();
                                if (sncount < srcount)//检测是否有防错
                                {
                                    allConfirmed = false;
                                    break;
                                }
                            }
                            // A serial whose counts pass is added, so it can be entered again on
                            // this report.
                            if (allConfirmed)
                            {
                                SerialNos.Add(key);
                            }
                        }
                        var modSerialNolst = new List<string>();//验货不良生成的序列号，需要保留其序列号
                        // Serials already tied to this row's own Id are added back, so the row can
                        // keep its own serials when they are scanned again. A row with Id 0
                        // matches none.
                        if (rptEntryId > 0)
                        {
                            modSerialNolst = snList.Where(en => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(en, "FRPTENTRYID") == rptEntryId).Select(en => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(en, "FSERIALNO")).ToList();
                        }
                        if (!modSerialNolst.IsEmpty<string>())
                        {
                            foreach (var item in modSerialNolst)
                            {
                                if (!SerialNos.Contains(item))
                                {
                                    SerialNos.Add(item);
                                }
                            }
                        }
                    }
                    else if (IsSNPRDTracy)//是生产订单追溯 就bom用料下的序列号均可带出
                    {
                        // Under order traceability, the set is replaced by every serial on the
                        // order, whatever its reported quantity.
                        SerialNos = new HashSet<string>(snList.Select(o => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<string>(o, "FSERIALNO")));
                    }
                }

                // The set is also empty when the order has no serial records, or when the material
                // has neither flag, so every such case blocks the whole upload.
                if (SerialNos.IsEmpty<string>())//如果当前上游生产订单上的序列号都已经汇报过了
                {
                    View.ShowErrMessage(ResManager.LoadKDString("生产订单单据类型勾选生产订单指定序列号且生产订单上不存在满足条件未汇报的序列号，当前单据不允许上传序列号!", "015078000013546", SubSystemType.MFG), "");
                    return;
                }
                foreach (var item in scanNewSerialList)
                {
                    if (!string.IsNullOrWhiteSpace(item.Trim()))
                    {
                        // Matching is exact and case-sensitive against the allowed set. Misses are
                        // collected and reported together at the end rather than stopping the
                        // loop.
                        if (SerialNos.Contains(item))
                        {
                            passSerialList.Add(item);
                        }
                        else
                        {
                            errUpStreamSerialList.Add(item);
                        }
                    }
                }
            }
            else
            {
                // Without MoConfirmSN, every non-blank scanned line passes with no check against
                // the order.
                foreach (var item in scanNewSerialList)
                {
                    if (!string.IsNullOrWhiteSpace(item.Trim()))
                    {
                        passSerialList.Add(item);
                    }
                }
            }

            if (!snEntry.IsEmpty<DynamicObject>())
            {
                // Every non-blank serial already in the sub-entry is gathered. Each one that was
                // also scanned is moved from the pass list to the repeat list, so no second row is
                // written for it.
                var totalSerialList = snEntry.Where(en => !en.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).Select(en => en.GetDynamicValue<string>("SerialNo")).ToList();
                foreach (var item in totalSerialList)
                {
                    if (passSerialList.Contains(item))
                    {
                        passSerialList.Remove(item);
                        repeatSerialList.Add(item);
                    }
                }
            }
            if (!passSerialList.IsEmpty<string>())
            {
                // Blank rows include the default empty row the form shows, so those are filled
                // first before any new rows are added.
                var rowLst = snEntry.Where(en => en.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).ToList();//获取序列号字段为空的行(此字段控制界面上的分录是否存在一行空值默认添加的行)
                //获取当前表体行数和要写入的序列号数目之间的差值
                int add = passSerialList.Count - rowLst.Count;
                if (add > 0)
                {
                    //批量增行
                    View.Model.BatchCreateNewEntryRow("FSerialSubEntity", add);
                }
                
                int k = 0;
                // 将扫描的序列号，录入到序列号序列表中，从序列号为空的行开始。  
                for (int h = 0; h < snEntry.Count; h++)
                {
                    var item = snEntry[h];
                    var val = item.GetDynamicValue<string>("SerialNo");
                    if (val.IsNullOrEmptyOrWhiteSpace())
                    {
                        View.Model.SetValue("FSerialNo", passSerialList[k], h);
                        // CalQty is called once for each serial written, with the arguments 0 and
                        // "ELSE".
                        CalQty(0, "ELSE");
                        k++;
                        // Stopping once k reaches the count keeps passSerialList[k] within range
                        // when there are more blank rows than serials.
                        if (k >= passSerialList.Count)
                        {
                            break;
                        }
                    }
                }
                // After the refresh, the scan box is cleared and focused so the next scan can be
                // entered at once.
                View.UpdateView("FSerialSubEntity");//刷新序列号序列表行
                View.Model.SetValue("FScanBox", "");
                View.GetControl("FScanBox").SetFocus();//序列号录入完成后定位到序列号录入文本框
            }
            // Errors come after the write, so valid serials are kept even when some scanned ones
            // are rejected.
            if (!repeatSerialList.IsEmpty<string>())
            {
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("序列号{0}在当前序列号表体已经存在，不允许重复录入！", "015078000013078", SubSystemType.MFG), string.Join(",", repeatSerialList)), "");

            }
            if (!errUpStreamSerialList.IsEmpty<string>())
            {
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单单据类型勾选生产订单指定序列号，序列号{0}不存在于上游生产订单上或者已经汇报，不允许录入！", "015078000013079", SubSystemType.MFG), string.Join(",", errUpStreamSerialList)), "");
            }

        }

        #region  序列号上传用
        /// <summary>
        /// 行上数量变化标识，第一次赋值不做处理，后续再计算
        /// </summary>
        private bool isFirstIn = true;

        /// <summary>
        /// 是否需要重新计算合格数量（如果前面已经计算过并且填入合格数量，那么刷新后则不用再重新计算了）
        /// </summary>
        private bool isCal = true;
        /// <summary>
        /// 生产订单-生产订单类型
        /// </summary>
        private Dictionary<long, string> MoIdMapTypes = new Dictionary<long, string>();

        /// <summary>
        /// A list of long values that starts empty for each plug-in instance. ProcessScanSerials
        /// does not read it.
        /// </summary>
        private List<long> delentryIds = new List<long>();

        /// <summary>
        /// Maps a long key to a list of strings and starts empty. ProcessScanSerials does not use
        /// it.
        /// </summary>
        private Dictionary<long, List<string>> mserila = new Dictionary<long, List<string>>();

        /// <summary>
        /// Maps a string key to a collection of rows and starts empty. tResults below has the same
        /// shape.
        /// </summary>
        private Dictionary<string, DynamicObjectCollection> sResults = new Dictionary<string, DynamicObjectCollection>();

        private Dictionary<string, DynamicObjectCollection> tResults = new Dictionary<string, DynamicObjectCollection>();
        /// <summary>
        /// 生产汇报单序列号表体提交保存时使用
        /// </summary>
        private List<DynamicObject> needValidateEntry = new List<DynamicObject>();
        /// <summary>
        /// 需要删除的分录
        /// </summary>
        private List<DynamicObject> deleteEntrys = new List<DynamicObject>();

        /// <summary>
        /// A second list of entry objects, kept apart from deleteEntrys and also starting empty.
        /// </summary>
        private List<DynamicObject> allDeleteEntrys = new List<DynamicObject>();

        /// <summary>
        /// Starts true for each plug-in instance. ProcessScanSerials never reads or changes it.
        /// </summary>
        private bool isChangeSerialEntrys = true;

        /// <summary>
        /// These overrides give BaseControlEdit the keys for locking MTO numbers: FMaterialId is
        /// the material field, FMtoNo is the locked field, and FMaterialId is also the field the
        /// lock depends on.
        /// </summary>
        protected override string LockMtoNoField_MaterialFieldKey { get { return "FMaterialId"; } }
        protected override string[] LockMtoNoField_FieldList { get { return new string[] { "FMtoNo" }; } }
        protected override string[] LockMtoNoField_DependencyFields { get { return new string[] { "FMaterialId" }; } }
        #endregion
    }
}
