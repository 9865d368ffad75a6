/*
 * Validates one serial number typed into a production report's serial sub-entry and returns true
 * when it is rejected, after showing the reason. It first looks for duplicates among all serial
 * rows on the form. It then loads usage of the serial on other reports and works out the rework
 * setting from the MO bill type. Next it runs either the material serial-management checks (stock
 * status, then occupancy) or ValidatePrdSN. The class-level fields MoBillTypePara, sResults and
 * tResults keep their values between calls, so lookups made for one row are reused for later rows.
 * The nested groupKey gives value equality to (org, serial, material) so it can serve as a
 * grouping and dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.PRD;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.Core.MFG.EnumConst.PRD;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    // 生产汇报单:单据 - 界面插件
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 序列号体焦点离开时校验是否重复
        /// 电修留样
        /// </summary>
        /// <param name="serialNo"></param>
        /// <returns></returns>
        private bool ValidateSerialNo(string serialNo)
        {
            // Stays false on every early return that ends validation without a problem; it is set
            // to true only on the branches that also show an error message.
            bool hasError = false;
            // The enum value is read from the header field FInspectResult, defaulting to -1 when
            // the field is missing. It is only used further down to stop validation before the
            // status and occupancy checks.
            IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoRptInspectType enu_MoRptInspectType = (IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoRptInspectType)MFGBillUtil.GetValue<long>(base.View.Model, "FInspectResult", -1);

            DynamicObject dynamicObject = null;
            int num = 0;
            // dynamicObject is the serial row being edited. CheckSN receives it, and its Parent
            // supplies the owning main entry row.
            this.View.Model.TryGetEntryCurrentRow("FSerialSubEntity", out dynamicObject, out num);
            List<DynamicObject> serialNoObjs = new List<DynamicObject>();
            // The main entry metadata is found by key without regard to case, so that every entry
            // row's data can be read, not just the current one.
            Entity entity = base.View.BusinessInfo.Entrys.Where((Entity en) => StringUtils.EqualsIgnoreCase(en.Key, "FEntity")).FirstOrDefault<Entity>();
            // 校验界面上的所有序列号是否重复
            DynamicObjectCollection entities = this.View.Model.GetEntityDataObject(entity);
            // Non-blank serial rows from every entry are pooled, so a serial repeated under a
            // different entry is also reported as a duplicate.
            foreach (DynamicObject item in entities)
            {
                DynamicObjectCollection serialNoCollection = item.GetDynamicObjectItemValue<DynamicObjectCollection>("SerialSubEntity");
                List<DynamicObject> tempObj = serialNoCollection.Where((DynamicObject obj) => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj.GetDynamicValue<string>("SerialNo"))).ToList();
                serialNoObjs.AddRange(tempObj);
            }
            // Keys are trimmed but still compared case-sensitively. For example, " A1" and "A1"
            // fall into one group, while "a1" forms its own group.
            Dictionary<string, IGrouping<string, DynamicObject>> dic = serialNoObjs.GroupBy((DynamicObject o) => o.GetDynamicValue<string>("SerialNo").Trim()).ToDictionary((IGrouping<string, DynamicObject> s) => s.Key);
            // CheckSN returns the row numbers where the serial already exists, and an empty result
            // means there is no duplicate. Distinct removes repeats in the message, so [2,2,5] is
            // shown as "2,5".
            List<int> res = this.CheckSN(dynamicObject, dic, serialNo);
            if (!res.IsEmpty())
            {
                string message = string.Format(ResManager.LoadKDString("该序列号{0}在第{1}行分录序列号表体已经存在，请重新输入！", "015078000028261", SubSystemType.MFG, new object[0]), serialNo, string.Join(",", res.Distinct()));
                this.View.ShowErrMessage(message, "", MessageBoxType.Notice);
                hasError = true;
                return hasError;
            }
            // 校验序列号是否存在，如果存在，需要校验分录上的物料是否已经被占用，如果占用提示不能用
            SNSubEntryEntity serialField = this.View.BillBusinessInfo.GetEntity("FSerialSubEntity") as SNSubEntryEntity;
            // The comma-separated list of outbound bill form ids is split without trimming, and
            // each entry is compared exactly as written in the checks on status "3" below.
            string billStr = serialField.SNInputSet.OutInvSNBillTypeSet;
            string[] reBillStrs = billStr.Split(',');
            // The sub-entry row's Parent is the main entry row that holds the material, MO and
            // stock-in organization used by the rest of the checks.
            DynamicObject dyEntry = dynamicObject.Parent as DynamicObject;
            DynamicObject material = dyEntry.GetDynamicValue<DynamicObject>("MaterialId");
            // With no material on the entry there is nothing to validate against, so the serial is
            // accepted.
            if (material == null)
            {
                return hasError;
            }
            long materialMasterId = material.GetDynamicValue<long>("MsterID");
            long materialId = dyEntry.GetDynamicValue<long>("MaterialId_Id");
            DynamicObject materialObj = dyEntry.GetDynamicValue<DynamicObject>("MaterialId");
            // A material id of zero or less also accepts the serial without further checks.
            if (materialId <= 0L)
            {
                return hasError;
            }
            // Only the first MaterialStock row supplies the two flags. If that row is absent, both
            // flags stay false, neither validation branch at the end runs, and the method returns
            // false.
            DynamicObject materialStockCtl = materialObj.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault<DynamicObject>();
            bool bEnableMaterialSNMgr = false;
            bool bEanbleSNPRD = false;
            if (materialStockCtl != null)
            {
                bEnableMaterialSNMgr = materialStockCtl.GetDynamicValue<bool>("IsSNManage");
                bEanbleSNPRD = materialStockCtl.GetDynamicValue<bool>("IsSNPRDTracy");
            }

            // These lists hold one value each because the service helpers called below take
            // collections.
            List<long> materialIds = new List<long>();
            materialIds.Add(materialId);
            List<string> serialStrs = new List<string>();
            serialStrs.Add(serialNo);
            // 如果是香港项目，序列号的归属组织，还需要带出库组织过来
            List<long> orgIds = new List<long>();
            // The production org is always included. The stock-in org is added only when material
            // serial management is on, the id is positive, and it differs from the production org.
            // Example: production 100 and stock-in 200 gives [100,200], while stock-in 100 gives
            // [100].
            long prdOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FPrdOrgId", -1);
            orgIds.Add(prdOrgId);
            long outStockOrgId = dyEntry.GetDynamicValue<long>("StockInOrgId_Id");
            if (bEnableMaterialSNMgr && outStockOrgId > 0)
            {
                if(!orgIds.Contains(outStockOrgId))
                {
                    orgIds.Add(outStockOrgId);
                }
            }
            // SaveSerialMain runs before the inspection-result exit, so it is called for inspected
            // reports as well. The "errorinfo" entry of its result is read in the
            // serial-management branch.
            Dictionary<string, object> result = SCGaldeRoHelperForBD.SaveSerialMain(base.Context, materialMasterId, orgIds, serialStrs);
            
            // 如果为电修留样，不需要再执行接下来的校验
            if (enu_MoRptInspectType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoRptInspectType.Inspected)
            {
                return hasError;
            }

            DynamicObjectCollection mrpSNs = null;
            Dictionary<long, IGrouping<long, DynamicObject>> dicMoRptSNs = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!materialIds.IsEmpty() && !serialStrs.IsEmpty())
            {
                // Fetches report serial rows for this material and serial. Those that remain after
                // filtering are grouped by FMATERIALID so the occupancy check can look them up by
                // materialId. If nothing is returned, dicMoRptSNs stays empty and the occupancy
                // check is skipped.
                mrpSNs = MoRptServiceHelper.GetMoRptSerialNos(base.Context, materialIds, serialStrs);
                if (!mrpSNs.IsEmpty())
                {
                    //业务状态完工关闭的不传入
                    bool bIsSNValExpBalanceMO = MFGServiceHelper.GetSystemProfile<bool>(base.Context, prdOrgId, "MFG_ProducutonParameter", "IsSNValExpBalanceMO", false);
                    if (!bIsSNValExpBalanceMO)
                    {
                        dicMoRptSNs = mrpSNs.Where((DynamicObject o) => o.GetDynamicValue<string>("FINSPECTRESULT") != "4" && o.GetDynamicValue<string>("FSTATUS") != "7").GroupBy((DynamicObject o) => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary((IGrouping<long, DynamicObject> k) => k.Key);
                    }
                    else
                    {
                        dicMoRptSNs = mrpSNs.Where((DynamicObject o) => o.GetDynamicValue<string>("FINSPECTRESULT") != "4" && o.GetDynamicValue<string>("FSTATUS") != "7" && o.GetDynamicValue<string>("FSTATUS") != "6").GroupBy((DynamicObject o) => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary((IGrouping<long, DynamicObject> k) => k.Key);

                    }

                }
            }
            else
            {
                return hasError;
            }
            // 获取分录上的生产类型，如果是返工，序列号只能使用返工的，如果非返工，只能使用非返工的
            List<long> moIds = new List<long>();
            // Without an MO on the entry there is no bill type to judge rework by, so the serial
            // is accepted.
            long moId = dyEntry.GetDynamicValue<long>("MoId");
            if (moId <= 0)
            {
                return hasError;
            }
            moIds.Add(moId);
            Dictionary<long, string> moDic = new Dictionary<long, string>();
            if (!moIds.IsEmpty())
            {
               // moDic maps the MO id to its bill type id, which is used to load the bill type
               // parameters when the field is still empty.
               moDic = MOServiceHelper.GetMoTypeByMoId(base.Context, moIds);
            }
            bool isRework = false;// 是否返工
            bool reworkNotValidateSN = false;// GetReworkNotSNValidate
            // 获取生产类型参数，如果是返工类型，则为返工
            if (MoBillTypePara != null)
            {
                // ProductType "2" is what the code treats as rework. ReworkNotValidateSN changes
                // the occupancy rules further down.
                isRework = MoBillTypePara.GetDynamicValue<string>("ProductType") == "2";
                reworkNotValidateSN = MoBillTypePara.GetDynamicValue<bool>("ReworkNotValidateSN");
            }
            else if(moDic.TryGetValue(moId,out string moType))
            {
                // The loaded parameters are stored in the field for reuse. If loading yields null,
                // both flags stay false.
                MoBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", moType, true);
                isRework = MoBillTypePara != null && MoBillTypePara.GetDynamicValue<string>("ProductType") == "2";
                reworkNotValidateSN = MoBillTypePara != null && MoBillTypePara.GetDynamicValue<bool>("ReworkNotValidateSN");
            }
            // 启用物料序列号管理
            if (bEnableMaterialSNMgr)
            {
                // orgList carries the material master id, which is passed as the second argument
                // of the serial status queries.
                List<long> orgList = new List<long>();

                long masterIdBaseOnMaterial = materialObj.GetDynamicValue<long>("msterID");
                orgList.Add(masterIdBaseOnMaterial);
                List<DynamicObject> serialInfos = new List<DynamicObject>();
                List<DynamicObject> diffResultObj = new List<DynamicObject>();
                Dictionary<groupKey, IGrouping<groupKey, DynamicObject>> serialDic = new Dictionary<groupKey, IGrouping<groupKey, DynamicObject>>();
                if (!serialStrs.IsEmpty() && !orgIds.IsEmpty())
                {
                    // The cache key combines the material id and the stock-in org; for example,
                    // material 5001 and org 200 give "5001_200". Each key is queried once and its
                    // rows stay in sResults for later calls.
                    string key = string.Format("{0}_{1}", materialId, outStockOrgId);
                    if (sResults.IsEmpty() || !sResults.Keys.Contains(key))
                    {
                        var serialStatus = MoRptServiceHelper.GetSerialStatusByMaAndOrg(base.Context, orgIds, orgList);
                        sResults.Add(key, serialStatus);
                    }
                   
                    // Only cached rows whose FNUMBER exactly equals the typed serial are kept.
                    if (!sResults.Values.IsEmpty())
                    {
                        DynamicObjectCollection dolt = null;
                        if (sResults.TryGetValue(key, out dolt))
                        {
                            foreach (var item in dolt)
                            {
                                if (serialStrs.Contains(item.GetDynamicValue<string>("FNUMBER")))
                                {
                                    serialInfos.Add(item);
                                }
                            }
                        }
                    }
                    // When the first operate result from SaveSerialMain reports success, a row for
                    // this serial is added unless one is already present. It uses material master,
                    // stock-in org, and an empty stock status and bill form. The row type is
                    // copied from the first collection in sResults.
                    OperateResultCollection operateResult = (OperateResultCollection)result["errorinfo"];
                    if (operateResult[0].SuccessStatus)
                    {
                        DynamicObject newObject = new DynamicObject(sResults.Values.FirstOrDefault().DynamicCollectionItemPropertyType);
                        newObject["FSERIALID"] = 0;
                        newObject["FNUMBER"] = serialStrs.FirstOrDefault();
                        newObject["FMATERIALID"] = masterIdBaseOnMaterial;
                        newObject["FORGID"] = outStockOrgId;
                        newObject["FSTOCKSTATUS"] = "";
                        newObject["FBILLFORMID"] = "";
                        if (!serialInfos.Select(o => o.GetDynamicValue<string>("FNUMBER")).Contains(serialStrs.FirstOrDefault()))
                        {
                            serialInfos.Add(newObject);
                        }
                    }
                    //如果最新序列号中不存在这个序列号，则到序列号档案中找
                    if (serialInfos.IsEmpty())
                    {
                        if (tResults.IsEmpty() || !tResults.Keys.Contains(key))
                        {
                            var serialStatus = MoRptServiceHelper.GetSerialStatusFromArchivedSerialByMaOrg(base.Context, orgIds, orgList);
                            tResults.Add(key, serialStatus);
                        }
                        if (!tResults.Values.IsEmpty())
                        {
                            DynamicObjectCollection dolt = null;
                            if (tResults.TryGetValue(key, out dolt))
                            {
                                foreach (var item in dolt)
                                {
                                    if (serialStrs.Contains(item.GetDynamicValue<string>("FNUMBER")))
                                    {
                                        serialInfos.Add(item);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Otherwise only the serials not yet matched are looked up in the archived
                        // records, so a serial never picks up both a current and an archived row.
                        List<string> temp = serialInfos.Select(o => o.GetDynamicValue<string>("FNUMBER")).ToList();
                        List<string> sNums = new List<string>();
                        foreach (var item in serialStrs)
                        {
                            if (!temp.Contains(item))
                            {
                                sNums.Add(item);
                            }
                        }
                        if (!sNums.IsEmpty())
                        {
                            if (tResults.IsEmpty()|| !tResults.Keys.Contains(key))
                            {
                                var serialStatus = MoRptServiceHelper.GetSerialStatusFromArchivedSerialByMaOrg(base.Context, orgIds, orgList);
                                tResults.Add(key, serialStatus);
                            }
                            if (!tResults.Values.IsEmpty())
                            {
                                DynamicObjectCollection dolt = null;
                                if (tResults.TryGetValue(key, out dolt))
                                {
                                    foreach (var item in dolt)
                                    {
                                        if (sNums.Contains(item.GetDynamicValue<string>("FNUMBER")))
                                        {
                                            serialInfos.Add(item);
                                        }
                                    }
                                }
                                
                            }
                        }
                    }
                    // Rows are grouped by FORGID, FNUMBER and FMATERIALID through groupKey, whose
                    // value equality lets equal triples share one group.
                    if (!serialInfos.IsEmpty())
                    {
                        if (!diffResultObj.IsEmpty())
                        {
                            foreach (DynamicObject df in diffResultObj)
                            {
                                serialInfos.Add(df);
                            }
                        }
                        serialDic = serialInfos.GroupBy((DynamicObject o) => new groupKey
                        {
                            orgId = o.GetDynamicValue<long>("FORGID"),
                            serialNo = o.GetDynamicValue<string>("FNUMBER"),
                            materialId = o.GetDynamicValue<long>("FMATERIALID")
                        }).ToDictionary((IGrouping<groupKey, DynamicObject> k)=>k.Key);
                    }
                }
                // 当前序列号在序列号主档中没有存在记录
                var key1 = new groupKey() { orgId = outStockOrgId, serialNo = serialNo, materialId = masterIdBaseOnMaterial };
                // The lookup needs an exact match on the stock-in org, the untrimmed serial and
                // the material master id. A record held only under the production org is not found
                // when the stock-in org differs, and that case is rejected.
                if (!serialDic.TryGetValue(key1, out IGrouping<groupKey, DynamicObject> indentifyBySN))
                {
                    hasError = true;
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("当前物料在当前入库组织下不存在编码为{0}的序列号,可能是该序列号已被占用!", "015078000019564", SubSystemType.MFG, new object[0]), serialNo), "", MessageBoxType.Notice);
                    return hasError;
                }
                List<DynamicObject> data = indentifyBySN.ToList();
                if (data.IsEmpty())
                {
                    return hasError;
                }
                // The first matching row decides the status, with a null status read as empty.
                // Blank statuses pass all four rules below.
                string strSerialBillStoreStatus = data.FirstOrDefault().GetDynamicValue<string>("FSTOCKSTATUS") ?? string.Empty;
                string strSerialBillBillForm = data.FirstOrDefault().GetDynamicValue<string>("FBILLFORMID");

                // 判断当前序列号 是否在返工类型下录入,且是否是 否是返工类型，库存状态是否2.是否领用 解决问题：非返工类型下录入返工类型的序列号且为已领用，就会返回false。
                if (isRework && strSerialBillStoreStatus.Equals("3") && !reBillStrs.Contains(strSerialBillBillForm))
                {
                    hasError = true;
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("返工类型的生产汇报只能输入在库状态为出库，在库或者空的序列号,并且出库状态的序列号只能选择单据序列号录入设置中配置的出库单据上的序列号,序列号{0}不符合录入条件！", "015078000028268", SubSystemType.MFG, new object[0]), serialNo), "", MessageBoxType.Notice);
                    return hasError;
                }
                if (isRework && !strSerialBillStoreStatus.Equals("3") && !strSerialBillStoreStatus.Equals("1") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(strSerialBillStoreStatus))
                {
                    hasError = true;
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("返工类型的生产汇报只能输入在库状态为出库，在库或者空的序列号,序列号{0}不符合录入条件！", "015078000028269", SubSystemType.MFG, new object[0]), serialNo), "", MessageBoxType.Notice);
                    return hasError;
                }
                // Non-rework rules: status "3" passes only with a listed bill form, and every
                // other non-blank status fails.
                if (!isRework && strSerialBillStoreStatus.Equals("3") && !reBillStrs.Contains(strSerialBillBillForm))
                {
                    hasError = true;
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("非返工类型的生产汇报只能输入在库状态为空或者出库的序列号，并且出库状态的序列号只能选择单据序列号录入设置中配置的出库单据上的序列号,序列号{0}不符合录入条件！", "015078000028270", SubSystemType.MFG, new object[0]), serialNo), "", MessageBoxType.Notice);
                    return hasError;
                }
                if (!isRework && !strSerialBillStoreStatus.Equals("3") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(strSerialBillStoreStatus))
                {
                    hasError = true;
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("非返工类型的生产汇报只能输入在库状态为空或者出库的序列号,序列号{0}不符合录入条件！", "015078000028271", SubSystemType.MFG, new object[0]), serialNo), "", MessageBoxType.Notice);
                    return hasError;
                }

                // Rows from this same main entry are left out, so entering a serial again on its
                // own row does not count as use elsewhere.
                long entryId = dyEntry.GetDynamicValue<long>("Id");
                // 校验物料是否已经被占用，如果占用提示不能用
                if (dicMoRptSNs.TryGetValue(materialId, out IGrouping<long, DynamicObject> snIdsByMaId))
                {
                    List<DynamicObject> otherSNs = snIdsByMaId.ToList();
                    // 判断是否被占用，逻辑无法重用，因此特殊判断
                    Func<DynamicObject, bool> whereExpress = (o) => o.GetDynamicValue<long>("FENTRYID") != entryId && o.GetDynamicValue<string>("FSERIALNO").Equals(serialNo);
                    // results holds other entries' rows carrying exactly this serial. The code
                    // below sets IsOccupySN to false together with excSNObj to trigger the error.
                    List<DynamicObject> results = otherSNs.Where(whereExpress).ToList();
                    //增加开关控制不占用
                    bool IsOccupySN = true;
                    DynamicObject excSNObj = null;
                    if (!results.IsEmpty())
                    {
                        // In the rework branch, a blank stock status reports the first other row
                        // at once. Bill type parameters are loaded once per bill type and kept in
                        // moTypePara for this call only.
                        if(isRework)
                        {
                            //根据序列号校验时打开开关flase for 返工
                            Dictionary<string, DynamicObject> moTypePara = new Dictionary<string, DynamicObject>();
                            foreach (var item in results)
                            {
                                string billType = item.GetDynamicValue<string>("FMOBILLTYPE");
                                long entrId = item.GetDynamicValue<long>("FINSENTRYID");

                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strSerialBillStoreStatus))
                                {
                                    IsOccupySN = false;
                                    excSNObj = item;
                                    break;
                                }
                                if (!moTypePara.TryGetValue(billType, out DynamicObject billTypeParaOfMo))
                                {
                                    billTypeParaOfMo = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", billType, true);
                                    moTypePara.Add(billType, billTypeParaOfMo);
                                }
                                //生产类型为返工时占用判断
                                if (ObjectUtils.IsNullOrEmpty(billTypeParaOfMo) || billTypeParaOfMo.GetDynamicValue<string>("ProductType") == "2")
                                {
                                    // With rework-type or unknown parameters, a row with no
                                    // positive FINSENTRYID is reported unless ReworkNotValidateSN
                                    // is set.
                                    if(entrId<=0&& reworkNotValidateSN == false)
                                    {
                                        IsOccupySN = false;
                                        excSNObj = item;
                                        break;
                                    }

                                    //去重校验，序列号存在不同单据上时解决
                                    //生产汇报单引查分录内码不重复的记录数
                                    //查询生产汇报不同单据上的序列号
                                    int recordsCount = (results.Where(w => Convert.ToString(w["FSERIALNO"]) == serialNo && Convert.ToInt64(w["FINSENTRYID"]) > 0).Select(s => Convert.ToInt64(s["FINSENTRYID"])).Distinct().Count());
                                    //生产入库单按序列号引用生产汇报分录数
                                    //查询入库单其他单据上的序列号存在的记录数
                                    int inStockNtriesCount = (results.Where(w => Convert.ToString(w["FSERIALNO"]) == serialNo && Convert.ToInt64(w["FENTRYID"]) > 0).Select(s => Convert.ToInt64(s["FENTRYID"])).Distinct().Count());
                                    //当生产汇报分录数小于按序列号引用生产汇报分录数时,将最新值赋值为excSNObj
                                    if (recordsCount< inStockNtriesCount && reworkNotValidateSN == false)
                                    {
                                        IsOccupySN = false;
                                        excSNObj = results.OrderByDescending(w => Convert.ToInt64(w["FENTRYID"])).FirstOrDefault();
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //根据序列号校验时打开开关flase for 非返工
                            //查询生产汇报不同单据上的序列号
                            int recordsCount = (results.Where(w => Convert.ToString(w["FSERIALNO"]) == serialNo && Convert.ToInt64(w["FRESENTRYID"]) > 0).Select(s => Convert.ToInt64(s["FRESENTRYID"])).Distinct().Count());
                            //生产领料单按序列号引用生产汇报分录数
                            //查询领料单其他单据上的序列号存在的记录数
                            int pickEntergIds = (results.Where(w => Convert.ToString(w["FSERIALNO"]) == serialNo && Convert.ToInt64(w["FENTRYID"]) > 0).Select(s => Convert.ToInt64(s["FENTRYID"])).Distinct().Count());
                            if (recordsCount < pickEntergIds)
                            {
                                IsOccupySN = false;
                                excSNObj = results.OrderByDescending(w => Convert.ToInt64(w["FENTRYID"])).FirstOrDefault();
                            }
                        }
                        // The message names the bill number and row sequence of the chosen row.
                        // There is no early return here; the method falls through to the final
                        // return with hasError already true.
                        if (!IsOccupySN && !ObjectUtils.IsNullOrEmpty(excSNObj))
                        {
                            hasError = true;
                            string excBillNo = excSNObj.GetDynamicValue<string>("FBILLNO");
                            int excBillSEQ = excSNObj.GetDynamicValue<int>("FSEQ");
                            this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("该序列号{0}已被生产汇报单{1}第{2}行分录占用，请重新输入序列号！", "015078000028272", SubSystemType.MFG, new object[0]), serialNo, excBillNo, excBillSEQ), "", MessageBoxType.Notice);
                        }
                    }

                }

            }
            else if (bEanbleSNPRD)
            {
                // 启用维修序列号管理
                var validateResult = this.ValidatePrdSN(serialNo, dyEntry, prdOrgId, dicMoRptSNs, isRework);
                if (!validateResult.Item1)
                {
                    this.View.ShowErrMessage(validateResult.Item2, "", MessageBoxType.Notice);
                    hasError = true;
                }
            }


            return hasError;
        }

        //分组项
        public class groupKey
        {
            //业务组织
            public long orgId;
            //序列号
            public string serialNo;
            //物料
            public long materialId;

            /// <summary>
            /// Two keys are equal when org, material and serial all match, with the serial compared
            /// ordinally and case-sensitively. A null serial equals only another null serial.
            /// </summary>
            public override bool Equals(object obj)
            {
                groupKey other = obj as groupKey;
                return other != null && other.orgId == this.orgId && other.materialId == this.materialId && string.Equals(other.serialNo, this.serialNo);
            }

            /// <summary>
            /// XOR of the three field hashes gives equal keys equal hashes, which GroupBy and the
            /// dictionary need. A null serial contributes 0.
            /// </summary>
            public override int GetHashCode()
            {
                return orgId.GetHashCode() ^ materialId.GetHashCode() ^ (serialNo == null ? 0 : serialNo.GetHashCode());
            }
        }
    }
}
