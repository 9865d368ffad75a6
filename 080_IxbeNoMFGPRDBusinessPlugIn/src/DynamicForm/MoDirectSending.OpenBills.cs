/*
 * Builds production pick-material and in-stock bills from the rows of the production
 * direct-sending form and folds the results back into that form. Build parameters are first split
 * so that serial-managed materials get their own conversion. Each conversion produces target bill
 * data, and GetBillShowParameter opens either one bill or a conversion result list. When that form
 * closes, the rows recorded against each send row id are read back and handed to the view refresh.
 * currentSourceBillType (PRD_MO or otherwise) decides the key fields, entry keys and conversion
 * rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产直送表单插件
    /// </summary>
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 打开生产领料单表单（直送自动化）
        /// </summary>
        /// <param name="buildBillParams"></param>
        private void OpenPickMtrlBill(List<BuildBillParam> buildBillParams)
        {
            // The permission flag is checked before any conversion runs, so nothing is built
            // without it.
            if (!this.haveCreatePickMtrlAuth)
            {
                this.View.ShowWarnningMessage("你没有当前生产领料单的新建权限!");
                return;
            }
            List<DynamicObject> pickMtrlDatas = new List<DynamicObject>();
            foreach (BuildBillParam item in buildBillParams)
            {
                // Each build parameter is converted on its own and the results are pooled, so one
                // form shows every generated pick-material bill.
                List<DynamicObject> sourceData = MoDirectSendingServiceHelper.GetTargetDataByBillConvertOnPickMtrl(base.Context, item);
                if (!ListUtils.IsEmpty(sourceData))
                {
                    pickMtrlDatas.AddRange(sourceData);
                }
            }
            if (ListUtils.IsEmpty(pickMtrlDatas))
            {
                this.View.ShowWarnningMessage("没有符合的领料数据!");
                return;
            }
            BillShowParameter param = this.GetBillShowParameter("PRD_PickMtrl", pickMtrlDatas);
            // The close callback captures param and the pooled data, so the write-back runs only
            // once the shown form closes.
            this.View.ShowForm(param, delegate (FormResult r)
            {
                this.PickMtrlBillMiddleClose(param, r, pickMtrlDatas);
            });
        }

        /// <summary>
        /// 汇报自动完工入库表单关闭数据回写
        /// </summary>
        /// <param name="buildBillParams">直送建单参数</param>
        /// <param name="formResult">回写结果</param>
        /// <param name="inStockDatas">符合入库的数据</param>
        private void InStockBillMiddleClose(List<BuildBillParam> buildBillParams, FormResult formResult, List<DynamicObject> inStockDatas)
        {
            if (ListUtils.IsEmpty(inStockDatas))
            {
                return;
            }
            // Each in-stock bill's Entity rows carry SendRowId, the link back to the
            // direct-sending row they were built from.
            IEnumerable<DynamicObject> oEntitys = inStockDatas.SelectMany(o => o.GetDynamicValue<DynamicObjectCollection>("Entity"));
            if (ListUtils.IsEmpty(oEntitys))
            {
                return;
            }
            IEnumerable<string> sourceRowIds = oEntitys.Select(oe => oe.GetDynamicValue<string>("SendRowId"));
            // Reads the in-stock rows recorded against those send row ids, so only rows present
            // there flow back to the view.
            DynamicObjectCollection inStockData = InStockServiceHelper.GetDatasByMOSendRowIds(base.Context, sourceRowIds.ToList());
            if (ListUtils.IsEmpty(inStockData))
            {
                return;
            }
            List<ReturnInStockParam> returnInStockParams = new List<ReturnInStockParam>();
            // Maps each relation row's ParentRowId to its RowId across all build parameters.
            // ToDictionary throws if the same ParentRowId appears twice.
            Dictionary<string, string> srcRowIdsDic = buildBillParams.SelectMany(o => o.RelationEntitys).ToDictionary(k => k.GetDynamicValue<string>("ParentRowId"), v => v.GetDynamicValue<string>("RowId"));
            foreach (DynamicObject dyn in inStockData)
            {
                ReturnInStockParam returnInStockParam = new ReturnInStockParam();
                returnInStockParam.stockInStockType = dyn.GetDynamicValue<string>("FINSTOCKTYPE");
                returnInStockParam.rptEntryId = dyn.GetDynamicValue<long>("FSRCENTRYID");
                returnInStockParam.basePrdRealQty = dyn.GetDynamicValue<decimal>("FBASEPRDREALQTY");
                string sendRowId = dyn.GetDynamicValue<string>("FSENDROWID");
                // An in-stock row whose send row id has no relation row is left out of the
                // refresh.
                if (srcRowIdsDic.ContainsKey(sendRowId))
                {
                    returnInStockParam.stockInRowId = srcRowIdsDic[sendRowId];
                    returnInStockParams.Add(returnInStockParam);
                }
            }
            Dictionary<string, object> setParam = new Dictionary<string, object>
            {
                {
                    "StockIn",
                    returnInStockParams
                }
            };
            // The refresh, row removal, locking and alignment run in this order here and again
            // after the pick-material close.
            this.RefreshViewStockInData(setParam);
            this.RemoveStockInRow();
            this.LockEntity();
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// 生产领料单表单关闭数据回写（直送自动化）
        /// </summary>
        /// <param name="billShowParameter">生产领料单界面实体</param>
        /// <param name="formResult">回写结果</param>
        /// <param name="pickMtrlDatas">生产领料单数据</param>
        private void PickMtrlBillMiddleClose(BillShowParameter billShowParameter, FormResult formResult, List<DynamicObject> pickMtrlDatas)
        {
            if (ListUtils.IsEmpty(pickMtrlDatas))
            {
                return;
            }
            // Collects the send row ids of every Entity row in every generated pick-material bill.
            IEnumerable<string> sourceRowIds = pickMtrlDatas.SelectMany(o => o.GetDynamicValue<DynamicObjectCollection>("Entity").Select(oe => oe.GetDynamicValue<string>("SendRowId")));
            DynamicObjectCollection prd_pickMtrls = PickMtrlServiceHelper.GetDatasByMOSendRowIds(base.Context, sourceRowIds.ToList());
            if (ListUtils.IsEmpty(prd_pickMtrls))
            {
                return;
            }
            List<ReturnPickMtrlParam> returnPickMtrls = new List<ReturnPickMtrlParam>();
            foreach (DynamicObject prd_pickMtrl in prd_pickMtrls)
            {
                ReturnPickMtrlParam returnPickMtrlParam = new ReturnPickMtrlParam();
                returnPickMtrlParam.parentMoRptEntryId = prd_pickMtrl.GetDynamicValue<long>("FSRCENTRYID");
                returnPickMtrlParam.ppbomEntryId = prd_pickMtrl.GetDynamicValue<long>("FPPBomEntryId");
                returnPickMtrlParam.baseActualQty = prd_pickMtrl.GetDynamicValue<decimal>("FBASEACTUALQTY");
                // Unlike the in-stock path, the send row id is passed through as is, without
                // mapping to a relation row id.
                returnPickMtrlParam.pickMtrlRowId = prd_pickMtrl.GetDynamicValue<string>("FSENDROWID");
                returnPickMtrls.Add(returnPickMtrlParam);
            }
            Dictionary<string, object> setParam = new Dictionary<string, object>
            {
                {
                    "PickMtrl",
                    returnPickMtrls
                }
            };
            this.RefreshViewPickMtrlData(setParam);
            this.RemoveStockInRow();
            this.LockEntity();
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// 入库SelectRows转超链接可识别的SelectRow
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private List<ListSelectedRow> InStockEntryData2SelectRowType(List<DynamicObject> datas)
        {
            // The header and entry key field names depend on currentSourceBillType.
            getPrimaryKeyBySourceBillType(this.currentSourceBillType, out string parentPkField, out string pkField);
            List<ListSelectedRow> rows = new List<ListSelectedRow>();
            foreach (DynamicObject item in datas)
            {
                ListSelectedRow row = new ListSelectedRow(item.GetDynamicValue<string>(parentPkField), item.GetDynamicValue<string>(pkField), item.GetDynamicValue<int>("EntrySeq"), this.currentSourceBillType);
                row.BillTypeID = this.currentSourceBillType;
                // Production order rows sit in FTreeEntity, and rows of any other source type sit
                // in FEntity.
                row.EntryEntityKey = (this.currentSourceBillType == "PRD_MO") ? "FTreeEntity" : "FEntity";
                // Duplicates are dropped with List.Contains, which compares by ListSelectedRow's
                // equality.
                if (!rows.Contains(row))
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// 生产用料清单SelectRows转超链接可识别的SelectRow
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private List<ListSelectedRow> PickMtrlEntryData2SelectRowType(List<DynamicObject> datas)
        {
            List<ListSelectedRow> rows = new List<ListSelectedRow>();
            foreach (DynamicObject item in datas)
            {
                string id = item.GetDynamicValue<string>("PPBOMId");
                string rowId = item.GetDynamicValue<string>("PPBOMEntryId");
                int seq = item.GetDynamicValue<int>("PPBOMEntrySeq");
                // Each row points at a PRD_PPBOM entry, while BillTypeID is still set to the
                // current source bill type.
                ListSelectedRow row = new ListSelectedRow(id, rowId, seq, "PRD_PPBOM");
                row.EntryEntityKey = "FEntity";
                row.BillTypeID = this.currentSourceBillType;
                if (!rows.Contains(row))
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// 获取子件序列号管理信息
        /// </summary>
        /// <param name="selectRowDatas">选中行</param>
        /// <param name="rowType"></param>
        /// <returns></returns>
        private List<object> GetSNManageRowInfo(List<DynamicObject> selectRowDatas, Enu_PRD_DirectSendingRowType rowType)
        {
            List<object> serialNoManageRowNo = new List<object>();
            if (ListUtils.IsEmpty(selectRowDatas))
            {
                return serialNoManageRowNo;
            }
            // The source entry id comes from MoEntryId for production orders and from MoRptEntryId
            // otherwise.
            string idField = (this.currentSourceBillType == "PRD_MO") ? "MoEntryId" : "MoRptEntryId";
            foreach (DynamicObject pickRow in selectRowDatas)
            {
                DynamicObject material = pickRow.GetDynamicValue<DynamicObject>("MaterialId");
                if (material == null)
                {
                    continue;
                }
                DynamicObjectCollection baseInfos = material.GetDynamicValue<DynamicObjectCollection>("MaterialStock");
                if (ListUtils.IsEmpty(baseInfos))
                {
                    continue;
                }
                // Only the first MaterialStock row decides whether the material is serial-managed.
                DynamicObject baseInfo = baseInfos.FirstOrDefault();
                bool isSN = baseInfo.GetDynamicValue<bool>("IsSNManage");
                if (isSN)
                {
                    // Adds an anonymous object with the source entry id, Seq and material id. Each
                    // value is 0 when its property is missing.
                    serialNoManageRowNo.Add(new
                    {
                        SourceEntryId = pickRow.GetDynamicValue<long>(idField, 0),
                        Seq = pickRow.GetDynamicValue<long>("Seq", 0),
                        MaterialId = pickRow.GetDynamicValue<long>("MaterialId_Id", 0)
                    });
                }
            }
            return serialNoManageRowNo;
        }

        /// <summary>
        /// 根据当前单据类型设置自动拉单进度条文本值
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        private string GetProcessTitleByBillType(MoSearchParam searchParam)
        {
            string processTxt = string.Empty;
            // The type is upper-cased first, so the match ignores case. Any other type gives an
            // empty title.
            switch (searchParam.sourceBillType.ToUpperInvariant())
            {
                case "PRD_MO":
                    processTxt = "获取符合条件的生产订单数据";
                    break;
                case "PRD_MORPT":
                    processTxt = ResManager.LoadKDString("获取符合条件的生产汇报单数据", "0151515151805000012722", SubSystemType.MFG, new object[0]);
                    break;
            }
            return processTxt;
        }

        /// <summary>
        /// 构造生成的单据指定的表单参数
        /// </summary>
        /// <param name="targetBillId">生成目标单据表单编码</param>
        /// <param name="targetBillDatas">目标单据数据</param>
        /// <returns></returns>
        private BillShowParameter GetBillShowParameter(string targetBillId, List<DynamicObject> targetBillDatas)
        {
            BillShowParameter showBillSetPara = new BillShowParameter();
            // With no data, the parameter is returned without a FormId or any session entries.
            if (ListUtils.IsEmpty(targetBillDatas))
            {
                return showBillSetPara;
            }
            // For one bill, the target form opens directly and finds the converted object in the
            // view session under "ConverOneResult". That session key is passed in
            // "_ConvertSessionKey".
            if (targetBillDatas.Count == 1)
            {
                showBillSetPara.FormId = targetBillId;
                string sessionKey = "_ConvertSessionKey";
                string sessionValue = "ConverOneResult";
                showBillSetPara.CustomParams.Add(sessionKey, sessionValue);
                this.View.Session[sessionValue] = targetBillDatas[0];
            }
            else if (targetBillDatas.Count > 1)
            {
                // For several bills, the conversion result form opens. It reads the array from the
                // session under "ConvertResults" and receives the target form id as a parameter.
                showBillSetPara.FormId = "BOS_ConvertResultForm";
                string sessionKey = "ConvertResults";
                this.View.Session[sessionKey] = targetBillDatas.ToArray();
                showBillSetPara.CustomParams.Add("_ConvertResultFormId", targetBillId);
            }
            // The user token "bosidetest", compared case-insensitively, opens the form modally.
            // Every other token opens it floating.
            if (this.View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
            {
                showBillSetPara.OpenStyle.ShowType = ShowType.Modal;
            }
            else
            {
                showBillSetPara.OpenStyle.ShowType = ShowType.Floating;
            }
            return showBillSetPara;
        }

        /// <summary>
        /// 拆分建单参数
        /// </summary>
        /// <param name="buildBillParam">建单参数</param>
        /// <param name="snMaterialIds">序列号物料</param>
        /// <param name="stockIn_dict">参有入库信息</param>
        /// <returns></returns>
        private List<BuildBillParam> SplitBuildBillParam(BuildBillParam buildBillParam, List<long> snMaterialIds, Dictionary<string, DynamicObject> stockIn_dict)
        {
            // Without serial-managed materials, the parameter is returned unchanged as the only
            // entry.
            if (ListUtils.IsEmpty(snMaterialIds))
            {
                return new List<BuildBillParam>
                {
                    buildBillParam
                };
            }
            // Relation rows are split by MaterialId_Id, and rows whose material is in
            // snMaterialIds go to a separate build. With materials 10, 20 and 10 and snMaterialIds
            // [10], the serial build gets two rows and the original keeps one.
            List<DynamicObject> pickSNMtrl = buildBillParam.RelationEntitys.Where(o => snMaterialIds.Contains(o.GetDynamicValue<long>("MaterialId_Id"))).ToList();
            List<ListSelectedRow> pickSNMtrlRows = this.PickMtrlEntryData2SelectRowType(pickSNMtrl);
            List<DynamicObject> pickMtrl = buildBillParam.RelationEntitys.Where(o => !snMaterialIds.Contains(o.GetDynamicValue<long>("MaterialId_Id"))).ToList();
            List<ListSelectedRow> pickMtrlRows = this.PickMtrlEntryData2SelectRowType(pickMtrl);
            List<BuildBillParam> result = new List<BuildBillParam>();
            if (!ListUtils.IsEmpty(pickSNMtrl))
            {
                // The serial build gets a new option carrying the interaction flag,
                // IsSerialMaterial and the stock-in data. These settings therefore never reach the
                // non-serial build.
                OperateOption buildBillOption = OperateOption.Create();
                buildBillOption.AddInteractionFlag("IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core");
                BuildBillParam pickSNBuildParam = new BuildBillParam
                {
                    TargetFormId = "PRD_PickMtrl",
                    ConvertRuleKey = "PRD_MODIRECTSENDTOPICKMTRL",
                    MoSendHeadData = this.View.Model.DataObject,
                    Option = buildBillOption,
                    OptionName = 2,
                    BizSelectRows = pickSNMtrlRows,
                    RelationEntitys = pickSNMtrl
                };
                pickSNBuildParam.Option.SetVariableValue("IsSerialMaterial", true);
                pickSNBuildParam.Option.SetVariableValue("SelectStockInDatas", stockIn_dict);
                result.Add(pickSNBuildParam);
            }
            if (!ListUtils.IsEmpty(pickMtrl))
            {
                // The non-serial rows reuse and overwrite the caller's own parameter object, which
                // comes after the serial build in the result.
                buildBillParam.BizSelectRows = pickMtrlRows;
                buildBillParam.RelationEntitys = pickMtrl;
                result.Add(buildBillParam);
            }
            // The list is empty only when the parameter has no relation rows at all.
            return result;
        }

        /// <summary>
        /// 拆分入库建单参数（区分序列号管理物料）
        /// </summary>
        /// <param name="buildBillParam">建单参数</param>
        /// <param name="snMaterialIds">序列号物料</param>
        /// <param name="stockIn_dict">参有入库信息</param>
        /// <returns></returns>
        private List<BuildBillParam> SplitBuildBillParamOnStockIn(BuildBillParam buildBillParam, List<long> snMaterialIds, Dictionary<string, DynamicObject> stockIn_dict)
        {
            // Same split as SplitBuildBillParam, but for in-stock bills: OptionName 1, a
            // conversion rule chosen by source bill type, and selected rows built per source
            // entry.
            if (ListUtils.IsEmpty(snMaterialIds))
            {
                return new List<BuildBillParam>
                {
                    buildBillParam
                };
            }
            List<DynamicObject> inStockSNmtrl = buildBillParam.RelationEntitys.Where(o => snMaterialIds.Contains(o.GetDynamicValue<long>("MaterialId_Id"))).ToList();
            List<DynamicObject> inStockMtrl = buildBillParam.RelationEntitys.Where(o => !snMaterialIds.Contains(o.GetDynamicValue<long>("MaterialId_Id"))).ToList();
            List<BuildBillParam> result = new List<BuildBillParam>();
            if (!ListUtils.IsEmpty(inStockSNmtrl))
            {
                // Selected rows are built only for a partition that has rows.
                List<ListSelectedRow> instockSNMtrlRows = this.InStockEntryData2SelectRowType(inStockSNmtrl);
                OperateOption buildBillOption = OperateOption.Create();
                buildBillOption.AddInteractionFlag("IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core");
                BuildBillParam inStockSNBuildParam = new BuildBillParam
                {
                    TargetFormId = "PRD_INSTOCK",
                    ConvertRuleKey = ((this.currentSourceBillType == "PRD_MO") ? "PRD_MO2DIRECTSENDTOINSTOCK" : "PRD_MODIRECTSENDTOINSTOCK"),
                    MoSendHeadData = this.View.Model.DataObject,
                    Option = buildBillOption,
                    OptionName = 1,
                    BizSelectRows = instockSNMtrlRows,
                    RelationEntitys = inStockSNmtrl
                };
                inStockSNBuildParam.Option.SetVariableValue("IsSerialMaterial", true);
                inStockSNBuildParam.Option.SetVariableValue("SelectStockInDatas", stockIn_dict);
                result.Add(inStockSNBuildParam);
            }
            if (!ListUtils.IsEmpty(inStockMtrl))
            {
                List<ListSelectedRow> instockMtrlRows = this.InStockEntryData2SelectRowType(inStockMtrl);
                buildBillParam.BizSelectRows = instockMtrlRows;
                buildBillParam.RelationEntitys = inStockMtrl;
                result.Add(buildBillParam);
            }
            return result;
        }
    }
}
