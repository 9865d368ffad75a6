/*
 * Checks the serial numbers entered on one production order entry's serial sub-entity and blanks
 * every one that fails. The check reads the order's bill type parameters and the material's stock
 * flags, then passes the serials to SCGaldeRoHelperForBD.SaveSerialMain. It then loads the order
 * serial records that already exist and the stock status of each serial. Each serial row is
 * checked in turn for duplicates, for a missing status record, for a disallowed stock status and
 * for use by another order line. Failures go into four lists that are joined into one error
 * message at the end.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MoSNEdit : BaseControlEdit
    {
        private void isCanSetSerialNo(List<DynamicObject> serialEntrys, List<string> allSerialNo)
        {
            // errorSNList holds stock status or bill type failures, errorSNList2 holds serials
            // held by another order line, errorSNList3 holds duplicates within the entry and
            // errorSNList4 holds serials with no matching status record.
            List<string> errorSNList = new List<string>();
            List<string> errorSNList2 = new List<string>();
            List<string> errorSNList3 = new List<string>();
            List<string> errorSNList4 = new List<string>();

            string billTypyId = MFGBillUtil.GetValue<string>(this.View.Model, "FBillType");
            var paraObj = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", billTypyId);
            // The order counts as rework only when the bill type parameter ProductType equals "2".
            // With no parameter object, both isRework and ReworkNotValidateSN stay false.
            bool isRework = paraObj != null && paraObj.GetDynamicValue<string>("ProductType") == "2";//判断是否返工
            bool ReworkNotValidateSN = false;
            if (paraObj != null)
            {
                ReworkNotValidateSN = paraObj.GetDynamicValue<bool>("ReworkNotValidateSN");//返工不校验序列号
            }
            SNSubEntryEntity snEntry = this.View.BillBusinessInfo.GetEntity("FSerialSubEntity") as SNSubEntryEntity;
            string tracyType = snEntry.SNInputSet.OutInvSNBillTypeSet;//返工出库的单据类型范围
            // The configured bill type range is a comma-separated string. A serial whose last
            // status change came from a bill type outside this array cannot pass a status "3"
            // check.
            string[] tracyTypeArr = tracyType.Split(',');
            // Every row in serialEntrys is taken to share the same parent entry, so the material,
            // entry Id and stock-in org are read once from the first row's parent.
            var dy = serialEntrys.FirstOrDefault().Parent as DynamicObject;
            DynamicObject material = dy.GetDynamicValue<DynamicObject>("MaterialId");
            if (material == null)
            {
                return;
            }
            // materialId is the material's MsterID. It is used for the order serial query, the
            // status lookup key and SaveSerialMain. The separate matId read below is the key into
            // existMoSNs.
            long materialId = material.GetDynamicValue<long>("MsterID");
            List<long> materialIds = new List<long>();
            materialIds.Add(materialId);
            // Only the first MaterialStock row is read. With none, both SN flags stay false and
            // the status checks further down are skipped.
            DynamicObject materialStockObj = material.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault();
            bool isSNManage = false;
            bool isSNPRDTracy = false;
            if (materialStockObj != null)
            {
                isSNManage = materialStockObj.GetDynamicValue<bool>("IsSNManage");
                isSNPRDTracy = materialStockObj.GetDynamicValue<bool>("IsSNPRDTracy");//生产追溯
            }
            long matId = dy.GetDynamicValue<long>("MaterialId_Id");//物料Id
            material = dy.GetDynamicValue<DynamicObject>("MaterialId");//物料
            if (matId <= 0)
            {
                return;
            }
            List<long> matIds = new List<long>();
            matIds.Add(matId);
            // Blank serials are dropped and repeats collapsed. Entering "A", "", "A", "B" gives
            // ["A", "B"].
            var serialList = serialEntrys.Where(o => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo"))).Select(k => k.GetDynamicValue<string>("SerialNo"))
                .Distinct().ToList(); 
            List<long> orgIds = new List<long>();
            // The production org is always queried. The stock-in org is added only for SN-managed
            // materials, when it is set and differs from the production org.
            long orgId1 = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId");
            orgIds.Add(orgId1);
            long orgId2 = dy.GetDynamicValue<long>("StockInOrgId_Id");
            if (isSNManage && orgId2 > 0 && !orgIds.Contains(orgId2))
            {
                orgIds.Add(orgId2);
            }
            SCGaldeRoHelperForBD.SaveSerialMain(Context, materialId, orgIds, serialList);

            DynamicObjectCollection moSerialNos = null;
            Dictionary<long, IGrouping<long, DynamicObject>> existMoSNs = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(materialIds) && !ListUtils.IsEmpty(serialList))
            {
                moSerialNos = IxbeNo.MFG.ServiceHelper.PRD.MoSNServiceHelper.GetMoSerialNos(Context, materialIds, serialList);
                if (!ListUtils.IsEmpty(moSerialNos))
                {
                    // The IsSNValExpBalanceMO profile decides which existing order serial records
                    // count as occupying a serial. Records with FSTATUS "7" are always ignored.
                    // When the profile is on, records with FSTATUS "6" are ignored as well. What
                    // remains is grouped by FMATERIALID.
                    bool isSNValExpBalanceMO = MFGServiceHelper.GetSystemProfile<bool>(Context, orgId1, "MFG_ProducutonParameter", "IsSNValExpBalanceMO", false);
                    if (!isSNValExpBalanceMO)
                    {
                        existMoSNs = moSerialNos.Where(o => o.GetDynamicValue<string>("FSTATUS") != "7").
                            GroupBy(o => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary(k => k.Key, v => v);
                    }
                    else
                    {
                        existMoSNs = moSerialNos.Where(o => o.GetDynamicValue<string>("FSTATUS") != "7" && o.GetDynamicValue<string>("FSTATUS") != "6").
                            GroupBy(o => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary(k => k.Key, v => v);
                    }
                }
            }
            else//生产订单序列号表体所有单据行都没有录入序列号
            {
                // With no non-blank serial there is nothing to check, so the method returns before
                // any message is built.
                return;
            }

            IGrouping<MoSNEdit.groupKey, DynamicObject> snStockStatus = null;
            Dictionary<MoSNEdit.groupKey, IGrouping<MoSNEdit.groupKey, DynamicObject>> dicSNRD = new Dictionary<MoSNEdit.groupKey, IGrouping<MoSNEdit.groupKey, DynamicObject>>();
            if (isSNManage)
            {
                DynamicObjectCollection dyc = null;
                DynamicObjectCollection dyc2 = null;
                List<DynamicObject> lstSN = new List<DynamicObject>();
                if (!ListUtils.IsEmpty(serialList) && !ListUtils.IsEmpty(orgIds))
                {
                    // The master status query runs first. If it returns nothing, the archived
                    // query runs for the whole list. Otherwise the archived query runs only for
                    // serials the master did not return. For example, with ["A", "B"] and a master
                    // hit only for "A", the archive is asked about ["B"].
                    dyc = MoRptServiceHelper.GetSerialStatus(Context, orgIds, serialList, matIds);//在主档中查询
                    if (ListUtils.IsEmpty(dyc))
                    {
                        dyc = MoRptServiceHelper.GetSerialStatusFromArchivedSerial(Context, orgIds, serialList, matIds);
                    }
                    else
                    {
                        var existSN = dyc.Select(o => o.GetDynamicValue<string>("FNUMBER")).ToList();
                        List<string> serialList2 = new List<string>();
                        foreach (var sn in serialList)
                        {
                            if (!existSN.Contains(sn))
                            {
                                serialList2.Add(sn);
                            }
                        }
                        if (!ListUtils.IsEmpty(serialList2))
                        {
                            dyc2 = MoRptServiceHelper.GetSerialStatusFromArchivedSerial(Context, orgIds, serialList2, matIds);//在序列号账簿底表中查询
                        }
                    }
                    // dyc2 can only be set when dyc had rows, so appending it inside this branch
                    // still combines both sources.
                    if (!ListUtils.IsEmpty(dyc))
                    {
                        foreach (var obj in dyc)
                        {
                            lstSN.Add(obj);
                        }
                        if (!ListUtils.IsEmpty(dyc2))
                        {
                            foreach (var obj in dyc2)
                            {
                                lstSN.Add(obj);
                            }
                        }
                    }
                    if (!ListUtils.IsEmpty(lstSN))
                    {
                        // Status rows are indexed by org, serial number and material, the same
                        // three values the loop builds to look each serial up.
                        dicSNRD = lstSN.GroupBy(o => new groupKey()
                        {
                            orgId = o.GetDynamicValue<long>("FORGID"),
                            serialNo = o.GetDynamicValue<string>("FNUMBER"),
                            materialId = o.GetDynamicValue<long>("FMATERIALID")
                        }).ToDictionary(k => k.Key, v => v);
                    }
                }
            }
            else if (isSNPRDTracy)
            {
                // For production-traced materials that are not SN-managed, only the production org
                // and master material are queried.
                var lstSN = MoRptServiceHelper.GetSerialInfoForPrdTrace(Context, new List<long>() { orgId1 }, serialList, new List<long> { materialId });
                if (!ListUtils.IsEmpty(lstSN))
                {
                    dicSNRD = lstSN.GroupBy(o => new groupKey()
                    {
                        orgId = o.GetDynamicValue<long>("FORGID"),
                        serialNo = o.GetDynamicValue<string>("FNUMBER"),
                        materialId = o.GetDynamicValue<long>("FMATERIALID")
                    }).ToDictionary(k => k.Key, v => v);
                }
            }
            foreach (DynamicObject srialNoEntryEntry in serialEntrys)
            {
                string serialNo = srialNoEntryEntry.GetDynamicValue<string>("SerialNo");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serialNo))
                {
                    continue;
                }
                //判断当前分录里序列号是否重复
                if (allSerialNo.Where(o => serialNo.Equals(o)).Count() > 1)
                {
                    // allSerialNo is matched against every entered serial. If "A" appears on two
                    // rows, both rows are blanked and "A" is listed twice in the duplicate
                    // message.
                    errorSNList3.Add(serialNo);
                    MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                    continue;
                }
                // The lookup org follows the source that filled dicSNRD: the stock-in org for
                // SN-managed materials, the production org for traced ones, and otherwise 0. If
                // neither flag is set, dicSNRD stays empty and every remaining serial lands in
                // errorSNList4.
                long orgId = 0;
                if (isSNManage)
                {
                    orgId = orgId2;
                }
                else if (isSNPRDTracy)
                {
                    orgId = orgId1;
                }
                MoSNEdit.groupKey groupKey = new MoSNEdit.groupKey()
                {
                    orgId = orgId,
                    serialNo = serialNo,
                    materialId = materialId
                };
                if (!dicSNRD.TryGetValue(groupKey, out snStockStatus))
                {
                    errorSNList4.Add(serialNo);
                    MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                    continue;
                }
                var lstsn = snStockStatus.ToList();
                if (ListUtils.IsEmpty(lstsn))
                {
                    return;
                }
                // Only the first status row of the group is used. A null FSTOCKSTATUS becomes ""
                // so the Equals calls below are safe.
                string stockStatus = lstsn.FirstOrDefault().GetDynamicValue<string>("FSTOCKSTATUS") ?? "";
                // Status rules for SN-managed materials: an empty status always passes, and status
                // "3" passes only when its FBILLFORMID is in the configured range. For rework,
                // status "1" also passes and any other status fails. For non-rework, any status
                // other than "3" fails. So a rework serial with status "1" is accepted, and the
                // same serial on a non-rework order is rejected.
                if (isSNManage)
                {
                    string billTypeId = lstsn.FirstOrDefault().GetDynamicValue<string>("FBILLFORMID");
                    if (isRework && stockStatus.Equals("3") && !tracyTypeArr.Contains(billTypeId))
                    {
                        errorSNList.Add(serialNo);
                        MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                        continue;
                    }
                    else if (isRework && !stockStatus.Equals("3") && !stockStatus.Equals("1")
                        && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatus))
                    {
                        errorSNList.Add(serialNo);
                        MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                        continue;
                    }
                    else if (!isRework && !stockStatus.Equals("3") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatus))
                    {
                        errorSNList.Add(serialNo);
                        MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                        continue;
                    }
                    else if (!isRework && stockStatus.Equals("3") && !tracyTypeArr.Contains(billTypeId))
                    {
                        errorSNList.Add(serialNo);
                        MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                        continue;
                    }
                }
                //判断在该序列号在当前生产订单中是否已经存在
                long entryId = dy.GetDynamicValue<long>("Id");
                IGrouping<long, DynamicObject> existMoSN;
                bool isExistOtherMo = false;
                DynamicObject existMoSNObj = null;
                if (existMoSNs.TryGetValue(matId, out existMoSN))
                {
                    var existMoSNList = existMoSN.ToList();
                    var existMoSNList2 = existMoSNList.Where(o => o.GetDynamicValue<long>("FENTRYID") != entryId && o.GetDynamicValue<string>("FSERIALNO").Equals(serialNo)).ToList();
                    if (!ListUtils.IsEmpty(existMoSNList2))
                    {
                        if (isRework)//返工校验部分
                        {
                            if (isSNManage)
                            {
                                // Caches loaded bill type parameters by FBILLTYPE so that each
                                // type is loaded once per matching serial. The cache reuses the
                                // paraObj variable, which is safe because isRework was already
                                // computed from it.
                                Dictionary<string, DynamicObject> formIdParaObjDic = new Dictionary<string, DynamicObject>();
                                foreach (var existMoSNObj1 in existMoSNList2)
                                {
                                    string strFormId = existMoSNObj1.GetDynamicValue<string>("FBILLTYPE");//单据类型
                                    long inSEntryId = existMoSNObj1.GetDynamicValue<long>("FINSENTRYID");//入库分录id
                                    // For SN-managed rework, only records without a stock-in entry
                                    // (FINSENTRYID <= 0) can block the serial. The first blocking
                                    // record ends the scan.
                                    if (inSEntryId <= 0)
                                    {
                                        // When the serial has no stock status, any such record
                                        // blocks it regardless of that record's bill type.
                                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatus))
                                        {
                                            isExistOtherMo = true;
                                            existMoSNObj = existMoSNObj1;
                                            break;
                                        }
                                        if (!formIdParaObjDic.TryGetValue(strFormId, out paraObj))
                                        {
                                            paraObj = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", strFormId);
                                            formIdParaObjDic.Add(strFormId, paraObj);
                                        }
                                        // Otherwise the record blocks only when its own bill type
                                        // is a rework type and ReworkNotValidateSN is off. Rework
                                        // orders for materials that are not SN-managed never reach
                                        // a blocking branch here.
                                        if (!ObjectUtils.IsNullOrEmpty(paraObj) && paraObj.GetDynamicValue<string>("ProductType") == "2" && !ReworkNotValidateSN)//返工单据且未设置返工不校验序列号
                                        {
                                            isExistOtherMo = true;
                                            existMoSNObj = existMoSNObj1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For non-rework orders, any matching record on another entry blocks
                            // the serial.
                            isExistOtherMo = true;
                            existMoSNObj = existMoSNList2.FirstOrDefault();
                        }
                    }
                    if (isExistOtherMo && !ObjectUtils.IsNullOrEmpty(existMoSNObj))
                    {
                        errorSNList2.Add(serialNo);
                        MFGBillUtil.SetValue(View, "FSerialNo", srialNoEntryEntry, "");
                        continue;
                    }
                }
            }

            // Messages are emitted in this order: occupied by another order, status or bill type
            // not allowed, not found in the serial master, duplicated on this bill. Each message
            // lists its serials joined by commas, and all messages are shown together in one error
            // dialog only when at least one list is non-empty.
            StringBuilder sb = new StringBuilder();
            if (!ListUtils.IsEmpty(errorSNList2))
            {
                sb.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}已经被其他生产订单占用，不允许录入", "015078000028257", SubSystemType.MFG), string.Join(",", errorSNList2)));
            }
            if (!ListUtils.IsEmpty(errorSNList))
            {
                sb.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}的库存状态或者对应状态转换的单据不符合序列号录入设置，不允许录入", "015078000028258", SubSystemType.MFG), string.Join(",", errorSNList)));
            }
            if (!ListUtils.IsEmpty(errorSNList4))
            {
                sb.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}在对应序列号主档不存在，不允许录入", "015078000028259", SubSystemType.MFG), string.Join(",", errorSNList4)));
            }
            if (!ListUtils.IsEmpty(errorSNList3))
            {
                sb.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}在当前单据上已经存在，不允许重复录入", "015078000028260", SubSystemType.MFG), string.Join(",", errorSNList3)));
            }
            if (sb.Length > 0)
            {
                this.View.ShowErrMessage(sb.ToString());
            }
        }
    }
}
