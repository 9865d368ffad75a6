/*
 * Validates a serial number typed into the serial sub-entry of a production order and returns true
 * only when the number is rejected, after showing the reason. The number is first checked for
 * duplicates across every material row of the order, then saved to the serial master for the row's
 * material. Next, existing order serial records are queried, and stock status rows are read
 * through the sResults and tResults caches, which outlive the call and are keyed by material and
 * inbound org. For SN-managed materials, stock status rules that depend on rework mode and an
 * occupancy check against other entries follow. Production-traced materials go to ValidatePrdSN
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Resource;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产订单序列号表体维护插件
    /// </summary>
    public partial class MoSNEdit : BaseControlEdit
    {
        #region 验证序列号
        /// <summary>
        /// 验证序列号
        /// </summary>
        /// <returns></returns>
        private bool ValidateSerialNo(string serialNo)
        {
            // CheckFlag is the return value and means rejection: it becomes true once a message
            // has been shown, and stays false when the serial is accepted or when the material
            // data needed to check it is absent.
            bool CheckFlag = false;
            // 单据类型
            var strbilltype = MFGBillUtil.GetValue<string>(this.View.Model, "FBillType");
            // Bill type parameters are loaded once here; they decide rework mode below and later
            // supply ReworkNotValidateSN. A null result makes the order count as non-rework.
            var paramInfo = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting",
                strbilltype, true);
            // Rework mode holds only when the bill type's ProductType is the string "2"; it
            // selects which stock status rules apply and how occupancy is judged.
            bool IsRework = paramInfo!=null && paramInfo.GetDynamicValue<string>("ProductType") == "2";
            #region 序列号重复性判断
            //序列号重复性判断
            this.View.Model.TryGetEntryCurrentRow("FSerialSubEntity", out DynamicObject currentrows, out int rowIndex);
            // Serial rows with a non-blank number are gathered from every material row, so
            // duplicates are found across the whole order rather than only in the current entry.
            List<DynamicObject> dySerialNo = new List<DynamicObject>();
            var treeEntity = this.View.BusinessInfo.Entrys.Where(it => it.Key.EqualsIgnoreCase("FTreeEntity")).FirstOrDefault();
            var dyList = this.View.Model.GetEntityDataObject(treeEntity);
            foreach (DynamicObject item in dyList)
            {
                var serialList = item.GetDynamicObjectItemValue<DynamicObjectCollection>("SerialSubEntity");
                var serilEntityData = serialList
                    .Where(obj => !obj.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).ToList();
                dySerialNo.AddRange(serilEntityData);
            }

            // Keys are trimmed, so " A1" and "A1" fall into one group, and each group keeps every
            // row with that number. CheckSN gets the current serial row together with these groups
            // and returns the row numbers where the serial already occurs.
            var dyGroup = dySerialNo.GroupBy(o => o.GetDynamicValue<string>("SerialNo").Trim())
                .ToDictionary(s => s.Key);
            List<int> listIndex = CheckSN(currentrows, dyGroup, serialNo);
            if (!listIndex.IsEmpty())
            {
                // Row numbers are de-duplicated and joined with commas, so [2, 2, 5] is shown as
                // "2,5".
                string strMsg = string.Format(
                    ResManager.LoadKDString("该序列号{0}在第{1}行分录序列号表体已经存在，请重新输入！", "015078000028261",
                        SubSystemType.MFG), serialNo, string.Join(",", listIndex.Distinct()));
                View.ShowErrMessage(strMsg, "", MessageBoxType.Notice);
                CheckFlag = true;
                return CheckFlag;
            }
            #endregion

            #region 生成序列号
            //生成序列号
            SNSubEntryEntity snSubEntryEntity = View.BillBusinessInfo.GetEntity("FSerialSubEntity") as SNSubEntryEntity;

            // 返工类型的生产订单允许录入的序列号的单据类型
            string outBillTpyes = snSubEntryEntity.SNInputSet.OutInvSNBillTypeSet;
            // The configured bill types arrive as one comma-separated string; the pieces are not
            // trimmed and are later compared exactly with the serial's business type.
            string[] arrBillType = outBillTpyes.Split(',');
            //序列号保存时需要归属组织，需要从物料的数据上来判断
            var dycurrentRow = currentrows.Parent as DynamicObject;
            // The serial row's parent is the material row, and its material decides SN management
            // and the organisations used. Without a material, the serial is accepted with only the
            // duplicate check done.
            var materDy = dycurrentRow.GetDynamicValue<DynamicObject>("MaterialId");
            if (materDy == null)
                return CheckFlag;
            // Master id of the material, used for saving the serial master; the order record
            // lookup further down uses MaterialId_Id instead.
            long materialId = materDy.GetDynamicValue<long>("MsterID");
            // Only the first MaterialStock row is read. With none, both flags stay false, so after
            // the save and query below the serial is accepted.
            var dynamicObject =materDy.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault();                  
            bool isSNManage = false;
            bool isPrdSNTrack = false;  // 保留序列号追溯
            if (dynamicObject != null)
            {
                isSNManage = dynamicObject.GetDynamicValue<bool>("IsSNManage");
                isPrdSNTrack = dynamicObject.GetDynamicValue<bool>("IsSNPRDTracy");
            }
            // This row material id keys the occupancy dictionary and the status cache; a value of
            // 0 or less ends validation as accepted.
            long materialid = dycurrentRow.GetDynamicValue<long>("MaterialId_Id");
            var materDy_dym = dycurrentRow.GetDynamicValue<DynamicObject>("MaterialId");
            if (materialid <= 0)
            {
                return CheckFlag;
            }
            List<long> listMatId = new List<long>();

            listMatId.Add(materialid);
            List<string> listSerialNo = new List<string>();
            listSerialNo.Add(serialNo);

            // The production org is always included. The inbound org is added only for SN-managed
            // materials when it is set and different, so production 1 with inbound 2 gives [1, 2],
            // while inbound 1 gives [1].
            List<long> listOrgIds = new List<long>();
            var stockOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
            listOrgIds.Add(stockOrgId);
            var inStockOrgId = dycurrentRow.GetDynamicValue<long>("StockInOrgId_Id");
            if (isSNManage && inStockOrgId > 0 && !listOrgIds.Contains(inStockOrgId))
            {
                listOrgIds.Add(inStockOrgId);
            }

            //序列号保存
            var op = SCGaldeRoHelperForBD.SaveSerialMain(this.Context, materialId, listOrgIds, listSerialNo);

            // The save result op is read only in the SN-managed branch, where a successful first
            // result adds a blank-status row so a newly created number can be found.
            DynamicObjectCollection serialLotNos = null;
            //根据物料和序列号查询序列号档案
            Dictionary<long, IGrouping<long, DynamicObject>> dicSerialNoDict = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!listMatId.IsEmpty() && !listSerialNo.IsEmpty())
            {
                //获取序列号bd_SerialMainFile
                serialLotNos = MoSNServiceHelper.GetMoSerialNos(base.Context, listMatId, listSerialNo);
                // When no rows come back, dicSerialNoDict stays empty and the occupancy check
                // below finds nothing.
                if (!serialLotNos.IsEmpty())
                {
                    // 判断是否检查序列号有效期，如果允许序列号有效期为空，则在生产订单中录入序列号，不判断此时的有效期问题
                    bool isCheckExpDateSn =MFGServiceHelper.GetSystemProfile<bool>(this.Context, stockOrgId, "MFG_ProducutonParameter", "IsSNValExpBalanceMO", false);

                    // The setting is read for the production org and is false when unset; it
                    // decides whether status "6" rows are dropped as well, while status "7" rows
                    // are dropped either way. The remaining rows are grouped by FMATERIALID.
                    if (!isCheckExpDateSn)
                    {
                        // 过滤掉已坏账的序列号
                        dicSerialNoDict = serialLotNos.Where(o => o.GetDynamicValue<string>("FSTATUS") != "7") 
                    .GroupBy(o => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary(k => k.Key);
                    }
                    else
                    {
                        dicSerialNoDict = serialLotNos.Where(o => o.GetDynamicValue<string>("FSTATUS") != "7" && o.GetDynamicValue<string>("FSTATUS") != "6")
                    .GroupBy(o => o.GetDynamicValue<long>("FMATERIALID")).ToDictionary(k => k.Key);
                    }
                }
            }
            else
            {
                return CheckFlag;
            }
            #region  序列号精细化管理

            // SN-managed materials take the full check, materials with only production SN tracing
            // go to ValidatePrdSN, and any other material is accepted here.
            if (isSNManage)
            {// 启用序列号，需要精细化校验
                // msterId is the material part of the lookup key built further down and is written
                // as FMATERIALID on the synthetic status row.
                long msterId = materDy_dym.GetDynamicValue<long>("msterID");
                List<long> listMsterIds = new List<long>();
                listMsterIds.Add(msterId);
                List<DynamicObject> snStatusList = new List<DynamicObject>();
                Dictionary<groupKey, IGrouping<groupKey, DynamicObject>> dicGroupSN = new Dictionary<groupKey, IGrouping<groupKey, DynamicObject>>();
                if (!listSerialNo.IsEmpty() && !listOrgIds.IsEmpty())
                {
                    // cacheKey joins the row material id and the inbound org, so 100 and 5 give
                    // "100_5". Because sResults and tResults persist beyond this call, each
                    // combination is queried once, and that query covers every org in listOrgIds.
                    string cacheKey = string.Format("{0}_{1}", materialid, inStockOrgId);
                    // 按物料和组织查询序列号状态
                    if (sResults.IsEmpty() || !sResults.Keys.Contains(cacheKey))
                    {
                        var statusData = MoRptServiceHelper.GetSerialStatusByMaAndOrg(base.Context, listOrgIds, listMsterIds);
                        sResults.Add(cacheKey, statusData);
                    }
                    if (!sResults.Values.IsEmpty())
                    {
                        if (sResults.TryGetValue(cacheKey, out DynamicObjectCollection statusRows))
                        {
                            // Only status rows whose FNUMBER equals the typed number exactly are
                            // kept.
                            foreach (DynamicObject statusRow in statusRows)
                            {
                                if (listSerialNo.Contains(statusRow.GetDynamicValue<string>("FNUMBER")))
                                {
                                    snStatusList.Add(statusRow);
                                }
                            }
                        }
                    }

                    // Only the first operation result is checked. On success, a row with serial id
                    // 0 and blank stock status and bill form is built with the item type of the
                    // first cached collection, so a serial just created by the save can still pass
                    // the lookup and the status rules.
                    var resInfo = (OperateResultCollection)op["errorinfo"];
                    if (resInfo[0].SuccessStatus)
                    {
                        // 新保存的序列号补充到状态数据中
                        var newSerial = new DynamicObject(sResults.Values.FirstOrDefault().DynamicCollectionItemPropertyType);
                        newSerial["FSERIALID"] = 0;
                        newSerial["FNUMBER"] = listSerialNo.FirstOrDefault();
                        newSerial["FMATERIALID"] = msterId;
                        newSerial["FORGID"] = inStockOrgId;
                        newSerial["FSTOCKSTATUS"] = "";
                        newSerial["FBILLFORMID"] = "";
                        // The synthetic row is added only when no real status row for this number
                        // was found, so existing data takes precedence.
                        if (!snStatusList.Select(o => o.GetDynamicValue<string>("FNUMBER")).Contains(listSerialNo.FirstOrDefault()))
                        {
                            snStatusList.Add(newSerial);
                        }
                    }

                    // Archived serials are consulted only when active status data has no row for
                    // the number; they go through the separate tResults cache under the same key.
                    if (snStatusList.IsEmpty())
                    {
                        // 从归档的序列号中查询
                        if (tResults.IsEmpty() || !tResults.Keys.Contains(cacheKey))
                        {
                            var archivedData = MoRptServiceHelper.GetSerialStatusFromArchivedSerialByMaOrg(base.Context, listOrgIds, listMsterIds);
                            tResults.Add(cacheKey, archivedData);
                        }
                        if (!tResults.Values.IsEmpty())
                        {
                            if (tResults.TryGetValue(cacheKey, out DynamicObjectCollection archivedRows))
                            {
                                foreach (DynamicObject archivedRow in archivedRows)
                                {
                                    if (listSerialNo.Contains(archivedRow.GetDynamicValue<string>("FNUMBER")))
                                    {
                                        snStatusList.Add(archivedRow);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // When status rows exist, only numbers not yet covered by them are looked
                        // up in the archive.
                        var existNumbers = snStatusList.Select(o => o.GetDynamicValue<string>("FNUMBER")).ToList();
                        List<string> missingNumbers = new List<string>();
                        foreach (string number in listSerialNo)
                        {
                            if (!existNumbers.Contains(number))
                            {
                                missingNumbers.Add(number);
                            }
                        }
                        if (!missingNumbers.IsEmpty())
                        {
                            // 未找到的序列号从归档的序列号中查询
                            if (tResults.IsEmpty() || !tResults.Keys.Contains(cacheKey))
                            {
                                var archivedData = MoRptServiceHelper.GetSerialStatusFromArchivedSerialByMaOrg(base.Context, listOrgIds, listMsterIds);
                                tResults.Add(cacheKey, archivedData);
                            }
                            if (!tResults.Values.IsEmpty())
                            {
                                if (tResults.TryGetValue(cacheKey, out DynamicObjectCollection archivedRows))
                                {
                                    foreach (DynamicObject archivedRow in archivedRows)
                                    {
                                        if (missingNumbers.Contains(archivedRow.GetDynamicValue<string>("FNUMBER")))
                                        {
                                            snStatusList.Add(archivedRow);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!snStatusList.IsEmpty())
                    {
                        // Rows are grouped by org, number and master material, the same three
                        // fields the lookup key below is built from.
                        dicGroupSN = snStatusList.GroupBy(o => new groupKey()
                        {
                            orgId = o.GetDynamicValue<long>("FORGID"),
                            serialNo = o.GetDynamicValue<string>("FNUMBER"),
                            materialId = o.GetDynamicValue<long>("FMATERIALID")
                        }).ToDictionary(k => k.Key);
                    }
                }

                // The key uses the inbound org rather than the production org, so a status row
                // recorded only under another org does not supply this serial's status.
                var groupSN = new groupKey()
                {
                    orgId = inStockOrgId,
                    serialNo = serialNo,
                    materialId = msterId
                };
                if (!dicGroupSN.TryGetValue(groupSN, out var grossDicSN))
                {
                    CheckFlag = true;
                    this.View.ShowErrMessage(string.Format(
                        ResManager.LoadKDString("当前物料在当前入库组织下不存在编码为{0}的序列号,可能是该序列号已被占用!", "015078000019564",
                            SubSystemType.MFG), serialNo));
                    return CheckFlag;
                }
     
                var serials= grossDicSN.ToList();
                // An empty group accepts the serial without any of the status checks below.
                if (serials.IsEmpty())return CheckFlag;
                // Only the first row of the group decides the stock status and the business type.
                // A null stock status counts as blank.
                string stockStatus = serials.FirstOrDefault()?.GetDynamicValue<string>("FSTOCKSTATUS") ?? "";//入库状态
                // billFromID can be null, and a null is never contained in arrBillType, so a
                // status "3" serial without a business type fails the "3" rules.
                string billFromID = serials.FirstOrDefault()?.GetDynamicValue<string>("FBILLFORMID");//业务类型
                bool bReworkNotValidateSN = false;
                if (paramInfo != null)
                {
                    // Without bill type parameters this stays false, which lets rework bill types
                    // of other orders count as occupying below.
                    bReworkNotValidateSN = paramInfo.GetDynamicValue<bool>("ReworkNotValidateSN");
                }
                // Taken together, the four rules let rework orders accept a blank status, "1", or
                // "3" from a configured bill type, and let other orders accept a blank status or
                // "3" from a configured bill type. Each failing rule shows its own message and
                // returns true.
                if (IsRework && stockStatus.Equals("3") && !arrBillType.Contains(billFromID))
                {
                    CheckFlag = true;
                    this.View.ShowErrMessage(string.Format(
                        ResManager.LoadKDString("返工类型的生产订单只能输入在库状态为出库,在库或者空的序列号,并且出库状态的序列号只能选择单据序列号录入设置中配置的出库单据上的序列号,序列号{0}不符合录入条件！",
                            "015078000028262",
                            SubSystemType.MFG), serialNo));
                    return CheckFlag;
                }


                // A blank status passes this rule, as does "1" or "3"; any other code is rejected
                // for rework orders.
                if (IsRework && !stockStatus.Equals("3") && !stockStatus.Equals("1") &&
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatus))
                {
                    CheckFlag = true;
                    this.View.ShowErrMessage(string.Format(
                        ResManager.LoadKDString("返工类型的生产订单只能输入在库状态为出库,在库或者空的序列号,序列号{0}不符合录入条件！",
                            "015078000028263",
                            SubSystemType.MFG), serialNo));
                    return CheckFlag;
                }
                // Non-rework orders reject every non-blank status other than "3", including "1".
                if (!IsRework && !stockStatus.Equals("3")  && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockStatus))
                {
                    CheckFlag = true;
                    this.View.ShowErrMessage(string.Format(
                        ResManager.LoadKDString("非返工类型的生产订单只能输入在库状态为空或者出库的序列号,序列号{0}不符合录入条件！",
                            "015078000028264",
                            SubSystemType.MFG), serialNo));
                    return CheckFlag;
                }
                // Status "3" is accepted for non-rework orders only when its business type is one
                // of the configured out-stock bill types.
                if (!IsRework && stockStatus.Equals("3") && !arrBillType.Contains(billFromID))
                {
                    CheckFlag = true;
                    this.View.ShowErrMessage(string.Format(
                        ResManager.LoadKDString("非返工类型的生产订单只能输入在库状态为空或者出库的序列号，并且出库状态的序列号只能选择单据序列号录入设置中配置的出库单据上的序列号,序列号{0}不符合录入条件！",
                            "015078000028265",
                            SubSystemType.MFG), serialNo));
                    return CheckFlag;
                }
                // The current material row's id excludes its own records from the occupancy
                // search, so re-entering a serial on the same row is not treated as taken.
                var entryId = dycurrentRow.GetDynamicValue<long>("Id");
                // The lookup uses the row material id, because the order serial records were
                // grouped by FMATERIALID.
                if (dicSerialNoDict.TryGetValue(materialid, out IGrouping<long, DynamicObject> grossMatSN))
                {
                    var currentOrgSerials= grossMatSN.ToList();
                    // Here the number comparison is exact and untrimmed, unlike the trimmed
                    // duplicate check above.
                    var serialObj =currentOrgSerials.Where(o=> o.GetDynamicValue<long>("FENTRYID")!=entryId &&  o.GetDynamicValue<string>("FSERIALNO").Equals(serialNo)).ToList();
                    // 判断当前序列号是否被占用
                    var occupyData = false;
                    DynamicObject occupyDyObj = null;
                    // 找出占用的数据，排除序列号已坏账的序列号
                    if (!ListUtils.IsEmpty(serialObj))
                    {
                        // 每个订单允许重复录入序列号 根据订单类型不同
                        if (IsRework)
                        {
                            // Bill type parameters of the other orders are cached for this call
                            // only, so each bill type is loaded once within this loop.
                            Dictionary<string, DynamicObject> dictBillTypeParam = new Dictionary<string, DynamicObject>();
                            foreach (var item in serialObj)
                            {
                                var billTypeId = item.GetDynamicValue<string>("FBILLTYPE");
                                var instockId = item.GetDynamicValue<long>("FINSENTRYID");
                                // In rework mode, records with a positive FINSENTRYID are skipped
                                // and never count as occupying.
                                if (instockId <= 0)
                                {
                                    // When the typed serial has a blank stock status, the first
                                    // such record counts as occupying.
                                    if (stockStatus.IsNullOrEmptyOrWhiteSpace())
                                    {
                                        occupyData = true;
                                        occupyDyObj = item;
                                        break;
                                    }

                                    if (!dictBillTypeParam.TryGetValue(billTypeId, out DynamicObject billTypeParamInfo))
                                    {
                                        // 如果不存在，则表示第一次加载单据类型的信息
                                        billTypeParamInfo =
                                            BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting",
                                                billTypeId, true);
                                        dictBillTypeParam.Add(billTypeId, billTypeParamInfo);
                                    }

                                    // Otherwise a record occupies only if its own order's bill
                                    // type is rework and the current bill type does not set
                                    // ReworkNotValidateSN; a missing parameter object never
                                    // occupies.
                                    if (!ObjectUtils.IsNullOrEmpty(billTypeParamInfo) &&
                                        billTypeParamInfo.GetDynamicValue<string>("ProductType") == "2" &&
                                        !bReworkNotValidateSN)
                                    {
                                        // 模板为返工生产类型且未选中允许返工订单录入在库库状态的序列号，此时需要判断当前的序列号
                                        occupyData = true;
                                        occupyDyObj = item;
                                        break;
                                    }
                                }

                            }
                        }
                        else
                        {
                            // Non-rework orders treat any matching record on another entry as
                            // occupying and report the first one.
                            occupyData = true;
                            occupyDyObj = serialObj.FirstOrDefault();
                        }
                    }

                    // The message names the occupying bill number and row sequence; the flag is
                    // set but control falls through to the final return.
                    if (occupyData && !ObjectUtils.IsNullOrEmpty(occupyDyObj))
                    {
                        // 如果是被占用的数据，此时需要给出提示，并提示占用的单据
                        CheckFlag = true;
                        this.View.ShowErrMessage(string.Format(
                            ResManager.LoadKDString("该序列号{0}已被生产订单{1}第{2}行分录占用，请重新输入序列号！", "015078000028266",
                                SubSystemType.MFG), serialNo, occupyDyObj.GetDynamicValue<string>("FBILLNO"),
                            occupyDyObj.GetDynamicValue<int>("FSEQ")));
                    }
                }
            }
            else if (isPrdSNTrack)
            {// 保质期序列号，需要精细化校验
               // ValidatePrdSN receives the production org, the filtered order records and rework
               // mode, and returns a pass flag together with the message to show.
               var (result, message) =
                    ValidatePrdSN(serialNo, dycurrentRow, stockOrgId, dicSerialNoDict, IsRework);
                if (!result)
                {
                    View.ShowErrMessage(message);
                    CheckFlag = true;
                }
            }
            #endregion
            #endregion

            // Reached when the serial passes or after an occupancy or ValidatePrdSN failure has
            // set the flag.
            return CheckFlag;
        }
        #endregion
    }
}
