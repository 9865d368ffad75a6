/*
 * Checks the serial numbers entered on a production report's serial subentries against the serial
 * ledgers, the other reports that already use them and the serial entry settings. Entries that
 * fail are cleared on the view and their numbers are gathered into four lists. At the end one
 * combined error message is shown. The material's stock settings choose the lookup: serial-managed
 * materials are checked by ledger status and existing use, production-traced ones only by whether
 * the serial exists. The bill type parameters of the manufacturing order are cached in
 * MoBillTypePara, and the rework rules depend on them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

using IxbeNo.BD.ServiceHelper;

using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产汇报
    /// </summary>
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        #region sn
        // 在生产汇报单直接获取产品信息，验证序列号

        private void isCanSetSerialNo(List<DynamicObject> serialEntrys, List<string> allSerialNo)
        {
            List<string> existOrgIdSerialNoList = new List<string>();
            List<string> existSerialNoList = new List<string>();
            List<string> notExistSerialNoList = new List<string>();
            List<string> usedSerialNoList = new List<string>();
            // The report row is taken as the parent of the first subentry, so every entry passed
            // in is treated as belonging to that one row.
            var billModel = serialEntrys.FirstOrDefault()?.Parent as DynamicObject;
            var materialM = billModel.GetDynamicValue<DynamicObject>("MaterialId");
            if (materialM == null)
            {
                return;
            }
            long materialMasterID = materialM.GetDynamicValue<long>("MsterID");
            long materialID = billModel.GetDynamicValue<long>("MaterialId_Id");
            if(materialID <= 0)
            {
                return;
            }
            var rptStockConfig = materialM.GetDynamicValue<DynamicObjectCollection>("MaterialStock")?.FirstOrDefault();
            bool isSNManage = false;
            bool isSNPRDTracy = false;
            if (rptStockConfig != null)
            {
                isSNManage = rptStockConfig.GetDynamicValue<bool>("IsSNManage");
                isSNPRDTracy = rptStockConfig.GetDynamicValue<bool>("IsSNPRDTracy");
            }
            List<long> materialIDList = new List<long>();
            materialIDList.Add(materialID);
            // Only non-blank serial numbers go into the lookups; blank entries are still walked in
            // the loop below.
            List<string> serialNos = serialEntrys.Where(o => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo"))).Select(k => k.GetDynamicValue<string>("SerialNo")).ToList();

            List<long> orgIds = new List<long>();
            long fPrdOrgId = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId");
            // The production organization is always checked. The stock-in organization is added
            // only for serial-managed materials when it is set and differs: production 100 and
            // stock-in 200 give [100, 200], while stock-in 100 gives [100].
            orgIds.Add(fPrdOrgId); // 生产组织统一判断
            long stockInOrgId = billModel.GetDynamicValue<long>("StockInOrgId_Id");

            if (isSNManage && stockInOrgId > 0 && !orgIds.Contains(stockInOrgId))
            {
                orgIds.Add(stockInOrgId);
            }

            // SaveSerialMain runs before any validation, with the master id, the organizations and
            // the non-blank numbers, so it runs even for numbers that are cleared further down.
            SCGaldeRoHelperForBD.SaveSerialMain(base.Context, materialMasterID, orgIds, serialNos);

            DynamicObjectCollection useds = null;
            Dictionary<long, IGrouping<long, DynamicObject>> dicSerial = new Dictionary<long, IGrouping<long, DynamicObject>>();
            // With no non-blank serial numbers the method returns here, before the duplicate and
            // ledger checks, with nothing cleared and no message shown.
            if (!ListUtils.IsEmpty<long>(materialIDList) && !ListUtils.IsEmpty<string>(serialNos))
            {
                useds = MoRptServiceHelper.GetMoRptSerialNos(base.Context, materialIDList, serialNos);
                if (!ListUtils.IsEmpty<DynamicObject>(useds))
                {
                    var isSNValExpBalanceMO = MFGServiceHelper.GetSystemProfile<bool>(base.Context, fPrdOrgId, "MFG_ProducutonParameter", "IsSNValExpBalanceMO", false);
                    // When this production parameter is on, rows with FSTATUS "6" are also
                    // dropped. Rows with FINSPECTRESULT "4" or FSTATUS "7" are always dropped. The
                    // rows left are grouped by material id so the in-use check can look up this
                    // material.
                    if (isSNValExpBalanceMO) // 是否序列号占用失效平衡 已生产，已关闭（未核实盘点生成序列）状态计入序列号占用
                    {
                        dicSerial = useds.Where(o => o.GetDynamicValue<string>("FINSPECTRESULT") != "4" && o.GetDynamicValue<string>("FSTATUS") != "7" && o.GetDynamicValue<string>("FSTATUS") != "6")
                            .GroupBy(o => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary(k => k.Key);
                    }
                    else
                    {
                        dicSerial = useds.Where(o => o.GetDynamicValue<string>("FINSPECTRESULT") != "4" && o.GetDynamicValue<string>("FSTATUS") != "7")
                            .GroupBy(o => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary(k => k.Key);
                    }
                }
            }
            else
            {
                return;
            }

            List<long> moIDList = new List<long>();
            long moId = billModel.GetDynamicValue<long>("MoId");
            // A report row without a manufacturing order ends the check silently, even though the
            // lookups above have already run.
            if(moId <= 0)
            {
                return;
            }
            moIDList.Add(moId);
            Dictionary<long, string> moBillType = new Dictionary<long, string>();
            if (!ListUtils.IsEmpty<long>(moIDList))
            {
                moBillType = MOServiceHelper.GetMoTypeByMoId(base.Context, moIDList);
            }

            bool isRpt = false;
            bool reworkNotValidateSN = false;
            // MoBillTypePara is reused once it is set and is loaded only when it is still null.
            // isRpt is true when its ProductType is "2", and that switches on the rework rules
            // below.
            if (MoBillTypePara != null)
            {
                isRpt = MoBillTypePara.GetDynamicValue<string>("ProductType") == "2";
                reworkNotValidateSN = MoBillTypePara.GetDynamicValue<bool>("ReworkNotValidateSN");
            }
            else if (moBillType.TryGetValue(moId, out var billType))
            {
                MoBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", billType, true);
                isRpt = MoBillTypePara != null && MoBillTypePara.GetDynamicValue<string>("ProductType") == "2";
                reworkNotValidateSN = MoBillTypePara != null && MoBillTypePara.GetDynamicValue<bool>("ReworkNotValidateSN");
            }

            // The entry settings of the serial subentity hold a comma-separated list of bill form
            // ids. A serial with stock status "3" is accepted only if its FBILLFORMID is in this
            // list.
            var sns = ((this.View.BillBusinessInfo.GetEntity("FSerialSubEntity") as SNSubEntryEntity).SNInputSet.OutInvSNBillTypeSet);
            var snsConfig = sns.Split(new char[] { ',' }) as string[];

            List<long> billIDs = new List<long>();
            // This id is used as the materialId part of every lookup key built in the loop, so it
            // has to match the FMATERIALID values that the ledger queries return.
            long billID = materialM.GetDynamicValue<long>("msterID");
            billIDs.Add(billID);

            // Keys combine organization, serial number and material. The loop looks them up with a
            // newly built groupKey, so a match depends on how groupKey compares.
            Dictionary<groupKey, IGrouping<groupKey, DynamicObject>> dicSerialNO = new Dictionary<groupKey, IGrouping<groupKey, DynamicObject>>();
            if (isSNManage) // 需要采用已启用序列号的物料（物料档案-库存页签-需要用序列号进行出入库）
            {
                DynamicObjectCollection serialInfos = null; // 序列号存在物料序列号台账
                DynamicObjectCollection archivedSerialInfos = null;
                List<DynamicObject> serialIngroup = new List<DynamicObject>();
                if (!ListUtils.IsEmpty<string>(serialNos) && !ListUtils.IsEmpty<long>(orgIds))
                {
                    // Serial numbers are looked up in the live ledger first. If it returns
                    // nothing, the whole list is queried from the archived ledger instead.
                    // Otherwise only the numbers missing from the live result are queried there:
                    // for A, B and C with only A found live, the archive is asked for B and C.
                    serialInfos = MoRptServiceHelper.GetSerialStatus(base.Context, orgIds, serialNos, billIDs);
                    if (ListUtils.IsEmpty<DynamicObject>(serialInfos))
                    {
                        serialInfos = MoRptServiceHelper.GetSerialStatusFromArchivedSerial(base.Context, orgIds, serialNos, billIDs);
                    }
                    else
                    {
                        var serialNames = serialInfos.GetDynamicObjectColumnValues<string>("FNUMBER").ToList(); // 不全，不存在的需要从封存序列号表获取
                        List<string> otherLists = new List<string>();
                        foreach (var serialNo in serialNos)
                        {
                            if (!serialNames.Contains(serialNo))
                            {
                                otherLists.Add(serialNo);
                            }
                        }

                        if (!ListUtils.IsEmpty<string>(otherLists))
                        {
                            archivedSerialInfos = MoRptServiceHelper.GetSerialStatusFromArchivedSerial(base.Context, orgIds, otherLists, billIDs);
                        }

                    }

                    // Both the live-only result and the archive-only result reach this merge
                    // through serialInfos. Archived rows are appended only when live rows exist.
                    if (!ListUtils.IsEmpty<DynamicObject>(serialInfos))
                    {
                        foreach (var serialInfo in serialInfos)
                        {
                            serialIngroup.Add(serialInfo);
                        }

                        if (!ListUtils.IsEmpty<DynamicObject>(archivedSerialInfos))
                        {
                            foreach (var archivedSerialInfo in archivedSerialInfos)
                            {
                                serialIngroup.Add(archivedSerialInfo);
                            }
                        }
                    }

                    if (!ListUtils.IsEmpty<DynamicObject>(serialIngroup))
                    {
                        // GroupBy gives each key once, so ToDictionary cannot hit a duplicate key.
                        dicSerialNO = serialIngroup.GroupBy(o => new groupKey
                        {
                            orgId = o.GetDynamicValue<long>("FORGID"),
                            serialNo = o.GetDynamicValue<string>("FNUMBER"),
                            materialId = o.GetDynamicValue<long>("FMATERIALID")
                        }).ToDictionary(k => k.Key);
                    }
                }
            }
            else if (isSNPRDTracy)
            {
                // Production-traced materials are looked up only in the production organization
                // and by the material master id.
                var serialInfos = MoRptServiceHelper.GetSerialInfoForPrdTrace(base.Context, new List<long>() { fPrdOrgId }, serialNos, new List<long>() { materialMasterID });
                if (!ListUtils.IsEmpty<DynamicObject>(serialInfos))
                {
                    dicSerialNO = serialInfos.GroupBy(o => new groupKey
                    {
                        orgId = o.GetDynamicValue<long>("FORGID"),
                        serialNo = o.GetDynamicValue<string>("FNUMBER"),
                        materialId = o.GetDynamicValue<long>("FMATERIALID")
                    }).ToDictionary(k => k.Key);
                }
            }

            foreach (var item in serialEntrys)
            {
                long inspectResult = item.GetDynamicValue<long>("InspectResult");
                // Entries with InspectResult 4 are skipped entirely and are never cleared or
                // reported.
                if (inspectResult != 4)
                {
                    string serialNo = item.GetDynamicValue<string>("SerialNo");
                    // A number that appears more than once in allSerialNo is cleared on every
                    // entry that carries it and reported as a duplicate, without any ledger check.
                    if (allSerialNo.Where(o => o.Equals(serialNo)).Count() > 1) // 存在多次，弹窗
                    {
                        existSerialNoList.Add(serialNo); // 用于存储
                        MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                    }
                    else
                    {
                        long tryBillID = 0;
                        // The organization in the key matches how the dictionary was filled:
                        // stock-in organization for serial-managed, production organization for
                        // traced. When neither flag is set the dictionary stays empty and the
                        // value stays 0, so every checked entry, blank ones included, is reported
                        // as missing.
                        if (isSNManage)
                        {
                            tryBillID = stockInOrgId;
                        }
                        else if (isSNPRDTracy)
                        {
                            tryBillID = fPrdOrgId;
                        }

                        groupKey groupKeyObj = new groupKey
                        {
                            orgId = tryBillID,
                            serialNo = serialNo,
                            materialId = billID
                        };
                        // A number not found in the ledger for this organization and material is
                        // cleared and reported as missing from the serial master.
                        if (!dicSerialNO.TryGetValue(groupKeyObj, out var useOrgId))
                        {
                            notExistSerialNoList.Add(serialNo);
                            MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                        }
                        else
                        {
                            List<DynamicObject> serialInfos = useOrgId.ToList();
                            if (ListUtils.IsEmpty<DynamicObject>(serialInfos))
                            {
                                // An empty group ends the whole method here, before the message is
                                // built.
                                return;
                            }

                            // A missing stock status becomes an empty string so the status
                            // comparisons below stay usable. Only the first ledger row of the
                            // group is read.
                            string stockStatusCode = serialInfos.FirstOrDefault().GetDynamicValue<string>("FSTOCKSTATUS") ?? string.Empty;
                            string billFormId = serialInfos.FirstOrDefault().GetDynamicValue<string>("FBILLFORMID");
                            // Production-traced serials that were found need no further check.
                            // Only serial-managed ones go on to the status and in-use rules.
                            if (isSNManage)// 序列在在物料序列号中，进行检查使用状态
                            {
                                // For rework orders, status "3" with an unlisted bill form is
                                // rejected. Any other non-blank status except "1" is also
                                // rejected. Blank status, "1", or "3" with a listed form pass on
                                // to the in-use check.
                                if (isRpt && stockStatusCode.Equals("3") && !snsConfig.Contains(billFormId)) // 也要检查是否在配置中
                                {
                                    existOrgIdSerialNoList.Add(serialNo);
                                    MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                                }
                                else if (isRpt && !stockStatusCode.Equals("3") && !stockStatusCode.Equals("1") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatusCode))
                                {
                                    existOrgIdSerialNoList.Add(serialNo);
                                    MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                                }
                                else if (!isRpt && stockStatusCode.Equals("3") && !snsConfig.Contains(billFormId))
                                {// 在库 直接返回
                                    existOrgIdSerialNoList.Add(serialNo);
                                    MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                                }
                                else if (!isRpt && !stockStatusCode.Equals("3") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatusCode))// 已检查过约束，使用中或非在库的直接返回
                                {
                                    existOrgIdSerialNoList.Add(serialNo);
                                    MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                                }
                                else
                                {
                                    // The report row's own Id is compared with FENTRYID, so a
                                    // serial already saved on this same row does not count as used
                                    // by itself.
                                    long entryId = billModel.GetDynamicValue<long>("Id");
                                    if (dicSerial.TryGetValue(materialID, out var usedGroup)) // 已用序列号
                                    {
                                        List<DynamicObject> uesdLists = usedGroup.ToList();
                                        var list = uesdLists.Where(o => o.GetDynamicValue<long>("FENTRYID") != entryId && o.GetDynamicValue<string>("FSERIALNO").Equals(serialNo)).ToList();
                                        bool serialInUse = false;
                                        DynamicObject uesdFirst = null;
                                        if (!ListUtils.IsEmpty<DynamicObject>(list))
                                        {
                                            // For rework orders only rows with no FINSENTRYID are
                                            // considered. If the current serial's stock status is
                                            // blank, the first such row means the serial is in
                                            // use. Otherwise the row's own order bill type must
                                            // have ProductType "2", and the current order type
                                            // must not have ReworkNotValidateSN set.
                                            if (isRpt)
                                            {
                                                var moType = new Dictionary<string, DynamicObject>();
                                                foreach (var usedSerialRow in list)
                                                {
                                                    var billOne = usedSerialRow.GetDynamicValue<string>("FMOBILLTYPE");
                                                    var entryIdOne = usedSerialRow.GetDynamicValue<long>("FINSENTRYID");
                                                    if (entryIdOne <= 0)
                                                    {
                                                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatusCode))
                                                        {// 手工录入的序列号使用中
                                                            serialInUse = true;
                                                            uesdFirst = usedSerialRow;
                                                            break;
                                                        }

                                                        // Bill type parameters are loaded once for each
                                                        // distinct FMOBILLTYPE within this serial's rows and
                                                        // then read from moType.
                                                        if (!moType.TryGetValue(billOne, out var moTypeOne))
                                                        {
                                                            moTypeOne = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", billOne, true);
                                                            moType.Add(billOne, moTypeOne);
                                                        }

                                                        if (!ObjectUtils.IsNullOrEmpty(moTypeOne) && moTypeOne.GetDynamicValue<string>("ProductType") == "2" && !reworkNotValidateSN)
                                                        {
                                                            serialInUse = true;
                                                            uesdFirst = usedSerialRow;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For non-rework orders, any matching row on another
                                                // report means the serial is in use.
                                                serialInUse = true;
                                                uesdFirst = list.FirstOrDefault();
                                            }
                                        }
                                        if (serialInUse && !ObjectUtils.IsNullOrEmpty(uesdFirst))
                                        {
                                            usedSerialNoList.Add(serialNo);
                                            MFGBillUtil.SetValue(View, "FSerialNo", item, "");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Messages are added in this order: in use elsewhere, status or bill form not allowed,
            // missing from the serial master, then duplicated on this bill. Each is one line with
            // its serial numbers joined by commas.
            StringBuilder stringBuilder = new StringBuilder();
            if (!ListUtils.IsEmpty<string>(usedSerialNoList))
            {
                stringBuilder.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}已经被其他汇报单占用，不允许录入", "015078000028267", SubSystemType.MFG),
                       string.Join(",", usedSerialNoList)));
            }
            if (!ListUtils.IsEmpty<string>(existOrgIdSerialNoList))
            {

                stringBuilder.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}的库存状态或者对应状态转换的单据不符合序列号录入设置，不允许录入", "015078000028258", SubSystemType.MFG),
                       string.Join(",", existOrgIdSerialNoList)));
            }
            if (!ListUtils.IsEmpty<string>(notExistSerialNoList))
            {
                stringBuilder.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}在对应序列号主档不存在，不允许录入", "015078000028259", SubSystemType.MFG),
                       string.Join(",", notExistSerialNoList)));
            }
            if (!ListUtils.IsEmpty<string>(existSerialNoList))
            {
                stringBuilder.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}在当前单据上已经存在，不允许重复录入", "015078000028260", SubSystemType.MFG),
                       string.Join(",", existSerialNoList)));
            }
            // The message appears only if at least one list has entries. The entries were already
            // cleared above, whether or not it is shown.
            if (stringBuilder.Length > 0)
            {
                View.ShowErrMessage(stringBuilder.ToString());
            }
        }


        #endregion
    }
}
