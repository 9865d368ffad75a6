/*
 * Releases plan orders (PLN_PLANORDER) into production orders (PRD_MO) and production material
 * lists (PRD_PPBOM). BeforeReleaseAction first aligns the operation of substitute BOM rows with
 * their key material. ConvertTarget pushes the plan orders through the first PRD_MO conversion
 * rule. It then fills planner and work group, splits oversized bills, appends by-product rows and
 * loads defaults. ConvertPpbomDatas pushes the same plan orders again to PRD_PPBOM, maps each
 * material list back to its production order entry through the shared plan order id, appends BOM
 * replacement rows, copies order data and re-sorts rows. SavePpbomItems saves both documents,
 * confirms the order entries and writes reservation links from plan orders to the new supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.SFC;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    /// <summary>
    /// 计划订单投放生产订单
    /// </summary>
    public class ReleaseMo : AbstractBaseRelease
	{
		///<summary>
		/// 目标单据
		///</summary>
		protected override string TargetFormId => "PRD_MO";

		///<summary>
		/// 添加投放项目校验
		///</summary>
		protected override void AddReleaseItemValidation()
		{
			// Adds no checks of its own; the release item validation comes entirely from the base
			// class.
			base.AddReleaseItemValidation();
		}

        /// <summary>
        /// 转换单据
        /// </summary>
        /// <param name="releaseItems">投放项</param>
        /// <returns>投放结果</returns>
        protected override IEnumerable<DynamicObject> ConvertTarget(IEnumerable<DynamicObject> releaseItems)
        {
            // Only the first conversion rule found from the plan order form to PRD_MO is used; any
            // further rules are ignored.
            var convertRulel = GetConvertRuleByFormId(FormId, TargetFormId).FirstOrDefault();
            // With no usable rule the release stops here, raising a business exception whose id is
            // a new sequential GUID so each failure gets a distinct identifier.
            if (convertRulel.IsNullOrEmpty())
            {
                var errorId = SequentialGuid.NewGuid();//获取顺序递增的GUID
                throw new KDBusinessException(errorId.ToString(),
                    ResManager.LoadKDString("转换规则未启用，请检查IDE中的配置！", "015094000012363", SubSystemType.MFG));
            }
            // Every production order produced by this push gets the release option's default bill
            // type; TargetBillTypeValidator checks that this type is allowed for the release type.
            var billTypeId = ReleaseOption.DefaultBillType();   //投放生产订单单据类型
            Enu_ReleaseType releaseType;
            // If the option holds no "releaseType" variable, releaseType keeps the enum's default
            // value, so the entrust-reservation branches below are not taken.
            ReleaseOption.ActionOption.TryGetVariableValue("releaseType", out releaseType);//投放类型
            var rows = new List<ListSelectedRow>(); //投放项

            // Each plan order becomes one selected row keyed by its Id with an empty entry key, so
            // the whole bill is pushed rather than single entries.
            foreach (var item in releaseItems)
            {
                var pKey = item["Id"].ToString();
                var formId = "PLN_PLANORDER";
                var row = new ListSelectedRow(pKey, string.Empty, 0, formId);
                rows.Add(row);
            }
            // An empty release set is rejected before the push rather than producing an empty
            // conversion.
            if (ListUtils.IsEmpty(rows))
            {
                var errorId = SequentialGuid.NewGuid();//获取顺序递增的GUID
                throw new KDBusinessException(errorId.ToString(),
                    ResManager.LoadKDString("未获取到需要投放的数据！", "015094000012364", SubSystemType.MFG));
            }
            // A group-by policy that sets an entry merge field is refused. Later steps read only
            // the first link of each order entry to find its plan order, and merged entries would
            // carry several links.
            var groupByPolicy = convertRulel.Policies.FirstOrDefault(w => w is ConvertGroupByPolicyElement) as ConvertGroupByPolicyElement;
            if (!groupByPolicy.IsNullOrEmpty() && !groupByPolicy.GroupByField2.IsNullOrEmptyOrWhiteSpace())
            {
                var errorId = SequentialGuid.NewGuid();//获取顺序递增的GUID
                throw new KDBusinessException(errorId.ToString(),
                    ResManager.LoadKDString("计划订单投放生产订单转换规则不允许设置分录合并规则，请检查IDE中的配置！", "015094030036903", SubSystemType.MFG));
            }
            var pushArgs = new PushArgs(convertRulel, rows.ToArray());
            pushArgs.TargetBillTypeId = billTypeId;
            var option = OperateOption.Create();
            option.SetVariableValue("ValidatePermission", true);
            // The push runs with permission validation switched on; the resulting target entities
            // are the unsaved production orders that the rest of this method edits in place.
            var operateResult = AppServiceContext.ConvertService.Push(this._context, pushArgs, option, true);
            var tarDyns = operateResult.TargetDataEntities.Select(e => e.DataEntity);
            // Collects the production organization of every new order so the operator lookup below
            // can return rows for all of them in one call.
            var tarDynsList = tarDyns.AsEnumerable().Select(s => DataEntityExtend.GetDynamicObjectItemValue<long>(s, "PrdOrgId_Id")).ToList();
            // The returned rows are matched later by their FBIZORGID column against each order's
            // production organization, and supply planner id, default flag and operator group.
            var users = GetUserOperatorId(this._context, this._context.UserId, tarDynsList, "JHY");
            //投放转换生产订单后填充制造车间-多车间。
            AppServiceContext.GetMFGService<IWorkCenterService>().UpdateMOREMWorkShopId(this._context, tarDyns);
            // Planner rule per order: if the conversion already set a planner, only the work group
            // is taken from that planner's default entry. Otherwise the first operator row for the
            // order's production organization becomes the planner, and its group becomes the work
            // group only when fisdefault is 1.
            foreach (var dyn in tarDyns)
            {
                long dynamicObjectItemValue = DataEntityExtend.GetDynamicObjectItemValue<long>(dyn, "PlannerID_Id");
                if (dynamicObjectItemValue != 0)
                {
                    GetPlannerGroup(dyn);
                }
                else
                {
                    if (!ListUtils.IsEmpty(users))
                    {
                        long orgIdByMo = DataEntityExtend.GetDynamicObjectItemValue<long>(dyn, "PrdOrgId_Id");
                        var user = users.Where(w => DataEntityExtend.GetDynamicObjectItemValue<long>(w, "FBIZORGID") == orgIdByMo).FirstOrDefault();
                        if (!user.IsNullOrEmpty())
                        {
                            DataEntityExtend.SetDynamicObjectItemValue(dyn, "PlannerID_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(user, "FENTRYID"));
                            var isenable = DataEntityExtend.GetDynamicObjectItemValue<int>(user, "fisdefault") == 1 ? true : false;
                            if (isenable)
                            {
                                DataEntityExtend.SetDynamicObjectItemValue(dyn, "WorkGroupId_Id", DataEntityExtend.GetDynamicObjectItemValue<long>(user, "Foperatorgroupid"));
                            }
                        }
                    }
                }
            }
            //分单
            var resultListObject = SplitBill(tarDyns);
            var dateTimeSysDate = AppServiceContext.GetSysDate(this._context);
            // Only plan orders with a BOM (BomId_Id above zero) contribute; the BOMs are needed
            // solely for their co-product task, operation and cost rate fields.
            var bomIds = releaseItems.Where(p => DataEntityExtend.GetDynamicObjectItemValue<long>(p, "BomId_Id") > 0).Select(p => p["BomId_Id"]).ToList();
            var bomFormMetadata = GetFormMetadataByFormId("ENG_BOM");
            var bomDicts = new Dictionary<long, DynamicObject>();
            if (!ListUtils.IsEmpty(bomIds))
            {
                var fields = new List<string>() { "FTASKIDCOBY", "FPPROCESSID", "FCOSTRATECOBY" };
                var subBusinessInfo = bomFormMetadata.BusinessInfo.GetSubBusinessInfo(fields);
                // BOM ids are made distinct before loading, so the dictionary built from the
                // result has one entry per BOM id.
                var bomObjects = AppServiceContext.ViewService.LoadWithCache(_context, bomIds.Distinct().ToArray(), subBusinessInfo.GetDynamicObjectType());
                bomDicts = bomObjects.ToDictionary(p => Convert.ToInt64(p["Id"]));

            }
            // Maps plan order Id text to its bill so link rows can find their source; release
            // items must have unique Ids or ToDictionary throws.
            var originBillViewDict = releaseItems.ToDictionary(p => ((object)p["Id"]).ToString());
            // Walks the bills returned by SplitBill, so a split order is handled as several
            // independent bills, each with its own entries.
            foreach (DynamicObject dynamicObject in resultListObject)
            {
                MoBillView moBillItem = (MoBillView)dynamicObject;
                // A blank status or the value "Z" is replaced by "A" before saving; any other
                // status from the conversion is kept.
                if (moBillItem.DocumentStatus.IsNullOrEmptyOrWhiteSpace() || StringUtils.EqualsIgnoreCase(moBillItem.DocumentStatus, "Z"))
                {
                    moBillItem.DocumentStatus = "A";
                }
                var entryRows = new List<DynamicObject>();
                DynamicObjectViewCollection<MoBillView.TreeEntity> treeEntityList = moBillItem.TreeEntityList;
                // The counter is shared by main and by-product rows so sequence numbers run on
                // without gaps. Example: two entries with one by-product each get 1 (entry), 2
                // (by-product), 3 (entry), 4 (by-product).
                int count = 0;
                foreach (MoBillView.TreeEntity treeEntity in treeEntityList)
                {
                    treeEntity.Seq = ++count;
                    //赋值默认行唯一标识
                    treeEntity.RowId = SequentialGuid.NewGuid().ToString("N");
                    treeEntity.Group = GetGroupNo(treeEntityList);
                    treeEntity.CostRate = 100M;
                    entryRows.Add(treeEntity);
                    // Only the first link of the entry is read; it names the plan order that
                    // produced this entry.
                    var linkByMo = treeEntity.FTREEENTITY_LinkList.FirstOrDefault();
                    if (linkByMo != null)
                    {
                        var planOrderBill = FindSrcBillView(originBillViewDict, Convert.ToString(linkByMo.DataEntity["SBillId"]));
                        if (planOrderBill != null)
                        {
                            var srcBilltype = GetSrcBillType(planOrderBill);
                            // CreateType is "4" when the source plan order's bill type value is
                            // "0", otherwise "3".
                            treeEntity.CreateType = srcBilltype.Equals("0") ? "4" : "3";
                            treeEntity.DataEntity["ISBACKFLUSH"] = true;//倒冲标识
                            // For entrust reservation releases the order is marked as entrusted
                            // and takes the entrusting organization from the source plan order.
                            if (releaseType == Enu_ReleaseType.EntrustReservation)
                            {
                                moBillItem.IsEntrust = releaseType == Enu_ReleaseType.EntrustReservation;
                                moBillItem.ENTrustOrgId_Id = planOrderBill.DataEntity.GetDynamicValue<long>("EntrustOrgId_Id");
                            }                   
                            DynamicObject outBomView = null;
                            // By-products are only generated when the plan order's BOM was loaded
                            // above; plan orders without a BOM get no extra rows.
                            if (bomDicts.TryGetValue(planOrderBill.BomId_Id, out outBomView))
                            {
                                var bomView = (BomView)outBomView;
                                //运算副产品
                                var resultsProduct = CreateAddOnProduct(planOrderBill, treeEntity, bomView, dateTimeSysDate);
                                if (!ListUtils.IsEmpty(resultsProduct))
                                {
                                    resultsProduct.ToList().ForEach(e => 
                                    {
                                        e["Seq"] = ++count;
                                        entryRows.Add(e);
                                    });
                                }
                            }
                        }
                    }
                }
                // The entry collection is rebuilt after the loop instead of inserting while
                // iterating it, so each by-product lands directly after the main entry it was
                // copied from.
                treeEntityList.Clear();
                foreach (var row in entryRows)
                {
                    treeEntityList.Add((MoBillView.TreeEntity)row);
                }
                // Defaults that the conversion cannot supply are filled per bill, after the
                // by-product rows are in place, so by-products get them too.
                SetMoDefaultValue(moBillItem);
            }

            return resultListObject;
        }

        /// <summary>
        /// 单据转换前业务处理
        /// </summary>
        /// <param name="releaseItems"></param>
        protected override void BeforeReleaseAction(IEnumerable<DynamicObject> releaseItems)
        {
            // 过滤完单据集合再执行投放
            base.BeforeReleaseAction(releaseItems);
            // Runs after the base filtering, on the plan order views that will actually be
            // released; changes made here travel with the plan orders into both conversions.
            foreach (var bill in releaseItems)
            {
                var planBill = (PlanOrderBillView)bill;
                //按照替换组非主料必须在替换主料的前面，才能保证子件替换父件时子件被子件替换进去；
                //step1:按照替换组分组，分组组内有多个相同替换组才可能存在关系替换
                var listByReplace = planBill.PLBOMENTRYList.GroupBy(e => e.ReplaceGroup);
                foreach (var linesByGroup in listByReplace)
                {
                    // Substitutes are non-key rows that carry a replace policy. Every other row in
                    // the group, including rows without a policy, is treated as a candidate key
                    // item.
                    var entryNoKeyItem = linesByGroup.Where(e => 
                        !e.ReplacePolicy.IsNullOrEmptyOrWhiteSpace() && !e.IsKeyItem);
                    var entryKeyItemList = linesByGroup.Except(entryNoKeyItem).ToList();//主料
                   // 获取正在替换关系的主料
                    var beReplacedKeyItem = GetReplaceKeyMaterial(entryKeyItemList);
                    // 找出替换关系的子件保证，综合计划优先级跟随关系替换的主件
                    if (!beReplacedKeyItem.IsNullOrEmpty())
                    {
                       // Rows sharing the key item's policy but with a different priority take its
                       // operation queue and operation id, so substitutes are issued at the same
                       // operation as the key material.
                       linesByGroup
                            .Where(e => e.ReplacePriority != beReplacedKeyItem.ReplacePriority
                                    && !e.ReplacePolicy.IsNullOrEmptyOrWhiteSpace()
                                    && e.ReplacePolicy.Equals(beReplacedKeyItem.ReplacePolicy))
                            .ToList()
                            .ForEach(e =>
                            {
                                e.OptQueue = beReplacedKeyItem.OptQueue;
                                e.OperId = beReplacedKeyItem.OperId;
                            });
                    }
                }
            }
        }
        /// <summary>
        /// 投放生成生产领料单
        /// </summary>
        /// <param name="resultTargetItems"></param>
        protected override IEnumerable<DynamicObject> ConvertPpbomDatas(IEnumerable<DynamicObject> resultTargetItems)
        {
            // step1: 处理是否存在生产订单生成
            if (ListUtils.IsEmpty(resultTargetItems)) { return null; }
            // step2: 正常生产流程，生成生产领料单逻辑
            var resultListObject = CreatePlBom(ValidatedReleaseItems);
            if (!ListUtils.IsEmpty(resultListObject))
            {
                // step3：处理替换关系至生产领料单 1)投放时工艺路线本身就已经透到计划订单的数据（非跟踪计划订单） 2)生产订单是跟踪计划订单转换，存在分录行行号不同的情况
                var resultListMoEntry = resultTargetItems.SelectMany(d => d["TreeEntity"] as DynamicObjectCollection).SelectMany(p => p["FTREEENTITY_Link"] as DynamicObjectCollection).ToList();
                // Link rows of all order entries are grouped by source plan order id. Each link
                // row's parent is an order entry, which FindSrcMoEntry walks up to reach the
                // order.
                var dicPlanOrders = resultListMoEntry.GroupBy(e => Convert.ToInt64(e["SBillId"])).ToDictionary(k => k.Key);   //计划订单ID与生产订单分录映射关系
                var dicPlanAndMo = new Dictionary<DynamicObject, Tuple<MoBillView, MoBillView.TreeEntity>>();
                // Pairs each material list with its order and order entry; lists without entries
                // or without a matching order are left out of the map and skip the order sync
                // below.
                foreach (var ppbomItem in resultListObject)
                {
                    PPBomBillView ppbomView = (PPBomBillView)ppbomItem;
                    if (ListUtils.IsEmpty(ppbomView.PPBomEntryList))
                    {
                        continue;
                    }
                    MoBillView curMoBill = null;
                    var curMoEntry = FindSrcMoEntry(ppbomView, dicPlanOrders, out curMoBill);
                    if (curMoBill != null && curMoEntry != null)
                    {
                        dicPlanAndMo[ppbomItem] = new Tuple<MoBillView, MoBillView.TreeEntity>(curMoBill, curMoEntry);
                    }
                }
                // Replacement rows are appended before the order data is copied, so the sync,
                // parent row assignment and re-sorting below also cover the new rows.
                SynRepMatToPPBom(resultListObject,dicPlanAndMo);

                foreach(var ppbomItem in resultListObject)
                {
                    Tuple<MoBillView, MoBillView.TreeEntity> moInfo;
                    if(dicPlanAndMo.TryGetValue(ppbomItem,out moInfo))
                    {
                        SynaMoToPPBom(ppbomItem, moInfo.Item1, moInfo.Item2);
                    }
                }
                // 清除联动产生替换组的替换关系
                ClearPPBOMSubstitution(resultListObject);
            }
            
            return resultListObject;
        }

        /// <summary>
        /// Saves the material lists first, then confirms and saves the production orders, and
        /// finally writes reservation links for both; nothing runs when either set is empty.
        /// </summary>
        protected override void SavePpbomItems(IEnumerable<DynamicObject> sucessDataEntity,
            IEnumerable<DynamicObject> ppbomBillItems)
        {
            // step1: 处理是否存在生产订单生成
            if (ListUtils.IsEmpty(sucessDataEntity) || ListUtils.IsEmpty(ppbomBillItems))
            {
                return;
            }
            // step2：保存生产用料清单
            SaveTargetBill(ppbomBillItems, "PRD_PPBOM");
            // step3: 执行生产订单工序计划下达-计划确认业务
            try
            {
                // All entries of the successful orders are handed to the operation planning
                // service for plan confirmation. Any exception from that call is caught and
                // discarded, so saving continues either way.
                var list = sucessDataEntity.SelectMany(d => d["TreeEntity"] as DynamicObjectCollection).ToList();
                AppServiceContext.GetMFGService<IOperationPlanningService>().MoProcessHandle(_context, list, "ToPlanConfirm");
            }
            catch (Exception)
            {
            }
            // step4：生产订单计划确认并保存
            var dateTime = AppServiceContext.GetSysDate(_context);
            foreach (var entity in sucessDataEntity)
            {
                var mo = (MoBillView)entity;
                foreach (var moEntry in mo.TreeEntityList)
                {
                    // Every entry of every saved order is set to status "2" and stamped with the
                    // system date and the current user as confirmer before the orders are saved
                    // again.
                    moEntry.Status = "2";
                    moEntry.PlanConfirmDate = dateTime;
                    moEntry.DataEntity.SetDynamicObjectItemValue("ConfirmId_Id", _context.UserId);
                }
            }

            SaveTarget(sucessDataEntity, TargetFormId, false);
            // Reservation links run after both saves and read the bills' numbers and ids, parent
            // orders first, then the material lists.
            ReserveLinkChangeParent(sucessDataEntity);
            ReserveLinkChangeChild(ppbomBillItems);
        }

        /// <summary>
        /// 单据转换后业务处理
        /// </summary>
        /// <param name="sucessDataEntity"></param>
        protected override void AfterReleaseAction(IEnumerable<DynamicObject> sucessDataEntity)
        {
            // Nothing is added after release beyond the base class behaviour.
            base.AfterReleaseAction(sucessDataEntity);
        }

        /// <summary>
        /// 获取计划订单对应的生产订单号、行号及生产用料清单号
        /// </summary>
        /// <param name="sourceBillId">计划订单主键</param>
        /// <param name="targetItems">生产订单列表</param>
        /// <returns>生产订单号,行号,生产用料清单号</returns>
        protected override string GetTargetBillNo(string sourceBillId, IEnumerable<DynamicObject> targetItems)
        {
            // Scans the orders for the first entry whose links name the plan order. The result has
            // the form "order number,row,material list number". With no match it returns an empty
            // number, row 0 and whatever GetPPBOMNumber finds for entry id 0.
            var targetBillNo = string.Empty;
            var seqNo = 0L;
            var rowNo = 0;
            foreach (var targetItemObj in targetItems)
            {
                var moBill = (MoBillView)targetItemObj;
                MoBillView.TreeEntity jmMoEntry = null;
                foreach (var moEntry in moBill.TreeEntityList)
                {
                    if (!ListUtils.IsEmpty(moEntry.FTREEENTITY_LinkList) && moEntry.FTREEENTITY_LinkList.Any(p => p.SBillId == sourceBillId))
                    {
                        jmMoEntry = moEntry;
                        break;
                    }
                }
                // Orders without a linked entry are skipped; the first order that has one ends the
                // search.
                if (jmMoEntry == null) continue;
                rowNo = jmMoEntry.Seq;
                targetBillNo = moBill.BillNo;
                seqNo = jmMoEntry.Id;
                break;
            }
            var pPBOMNo = GetPPBOMNumber(seqNo);
            return $"{targetBillNo},{rowNo},{pPBOMNo}";
        }

        /// <summary>
        /// Looks up the material list whose FMOEntryID equals the given entry id; only the first
        /// row's bill number is returned, or an empty string when none exists.
        /// </summary>
        private string GetPPBOMNumber(long moEntryId)
        {
            string billNo = string.Empty;
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = "PRD_PPBOM";
            queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FBillNo"));
            queryBuilderParemeter.FilterClauseWihtKey = string.Format(" FMOEntryID = {0} ", moEntryId);
            DynamicObject ppbom = AppServiceContext.QueryService.GetDynamicObjectCollection(this._context, queryBuilderParemeter, null).FirstOrDefault();
            if(!ObjectUtils.IsNullOrEmpty(ppbom))
            {
                billNo= ppbom["FBillNo"].ConvertTo<string>(null);
            }
            return billNo;
        }

        /// <summary>
        /// 校验目标单据类型一致性
        /// </summary>
        protected override bool TargetBillTypeValidator()
        {
            // Valid only when the release option's default bill type is among the bill types
            // allowed for the current release type.
            var defaultBillType = ReleaseOption.DefaultBillType();
            Enu_ReleaseType releaseType;
            ReleaseOption.ActionOption.TryGetVariableValue("releaseType", out releaseType);//投放类型
            var toBillTypes = GetRightBillTypes(releaseType);
            return toBillTypes.Select(o => o.Id).Contains(defaultBillType);
        }

        /// <summary>
        /// 校验目标单据使用组织是否在可投放范围内
        /// </summary>
        protected override bool TargetOrgFunValidator()
        {
            // Returns false unconditionally, without looking at any organization.
            return false;
        }

        #region 反写替换组与替换类型

        /// <summary>
        /// 分拆单据
        /// </summary>
        /// <param name="listObject"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> SplitBill(IEnumerable<DynamicObject> listObject)
        {
            // Splits each order whose entry count exceeds the release option's maximum. A maximum
            // of zero or less means no limit. Example: 7 entries with a maximum of 3 give bills of
            // 3, 3 and 1 entries, each renumbered from 1.
            var result = new List<DynamicObject>();
			var maxRow = ReleaseOption.MaxProEntryCount;
			if (maxRow <= 0)
			{
				maxRow = int.MaxValue;
            }
            foreach (var pro in listObject)
            {
				var item = (MoBillView)pro;
				var rows = item.TreeEntityList.Count;
				//不需要分拆
				if (rows <= maxRow)
				{
					result.Add(item);
					continue;
				}
				for (int i = 0; i < rows;)
				{
					// Each chunk starts from a clone of the source order with its entries removed
					// and its bill number cleared; the original entry objects are then added to
					// the clone.
					var dyn = (MoBillView)(OrmUtils.Clone(pro, false, true) as DynamicObject);
					dyn.TreeEntityList.Clear();
					dyn.BillNo = string.Empty;
					var dist = item.TreeEntityList.Skip(i).Take(maxRow);
					int seq = 1;
					foreach (var row in dist)
					{
						row.Seq = seq;
						dyn.TreeEntityList.Add(row);
						seq += 1;
					}
					result.Add(dyn);
					// The index moves by the number of rows actually added, so the last chunk may
					// be shorter than the maximum and the loop still ends.
					i += dyn.TreeEntityList.Count;
				}
			}
			return result;
		}

        /// <summary>
        /// 填充基础数据视图数据
        /// </summary>
        /// <param name="moBillItem"></param>
        private void SetMoDefaultValue(MoBillView moBillItem)
        {
            // 这里封装了使用单据转换传入数据无法获取到的字段值
            var materialFormMetadata = GetFormMetadataByFormId("BD_MATERIAL");
            // Loads, by batch and cached, only the material, manufacture policy and unit fields
            // used below, for every entry's material, unit and base unit.
            var mfgPolicyFormMetadata = GetFormMetadataByFormId("PLN_MANUFACTUREPOLICY");
            var unitFormMetadata = GetFormMetadataByFormId("BD_UNIT");
            var existFields = new List<string>() { "FUseOrgId", "FFinishReceiptOverRate", "FFinishReceiptShortRate", "FMfgPolicyId",
                                                   "FStockId", "FStockPlaceId", "FCheckProduct", "FIsFirstInspect","FFirstQCControlType" };
            var subBusinessInfo = materialFormMetadata.BusinessInfo.GetSubBusinessInfo(existFields);
            var materialList = AppServiceContext.ViewService.LoadWithCache(_context,
                moBillItem.TreeEntityList.Select(p => (object)p.MaterialId_Id).Distinct().ToArray(), subBusinessInfo.GetDynamicObjectType());
            var materalDicts = materialList.ToDictionary(p => Convert.ToInt64(p["Id"]));
            var unitIds = new List<object>();
            var unitFileds = new List<string>() { "FPrecision", "FRoundType" };
            unitIds.AddRange(moBillItem.TreeEntityList.Select(p => (object)p.UnitId_Id));
            unitIds.AddRange(moBillItem.TreeEntityList.Select(p => (object)p.BaseUnitId_Id));
            var unitSubBusinessInfo = unitFormMetadata.BusinessInfo.GetSubBusinessInfo(unitFileds);
            var unitList = AppServiceContext.ViewService.LoadWithCache(_context, unitIds.Distinct().ToArray(), unitSubBusinessInfo.GetDynamicObjectType());
            var unitDicts = unitList.ToDictionary(p => Convert.ToInt64(p["Id"]));
            //-- 获取物料计划策略的计划模式
            var mfgPolicyIds = materialList.SelectMany(p => p["MaterialPlan"] as DynamicObjectCollection)
                .Where(c => Convert.ToInt64(c["MfgPolicyId_Id"]) > 0).Select(d => d["MfgPolicyId_Id"]).Distinct().ToArray();
            var policyFileds = new List<string>() { "FPlanMode" };
            var mfgSubBusinessInfo = mfgPolicyFormMetadata.BusinessInfo.GetSubBusinessInfo(policyFileds);
            var mfgList = AppServiceContext.ViewService.LoadWithCache(_context, mfgPolicyIds, mfgSubBusinessInfo.GetDynamicObjectType());
            var mfgDicts = mfgList.ToDictionary(p => Convert.ToInt64(p["Id"]));
            var stockOrgIds = moBillItem.TreeEntityList.Select(p => p.StockInOrgId_Id).Distinct().ToArray();
            // Finds the material records that share a master id with the entries' materials and
            // belong to any of the entries' stock-in organizations; they supply default stock and
            // stock location.
            var sql = $"SELECT  a.fmaterialid FROM T_BD_MATERIAL a INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on a.FMASTERID=t.FID  AND FUSEORGID in ({string.Join(",", stockOrgIds)})";
            var materialIds = AppServiceContext.DbUtils.ExecuteDynamicObject(_context, sql, new SqlParam("@FID", KDDbType.udt_inttable, materialList.Select(p => Convert.ToInt64(p["msterID"])).Distinct().ToArray()));
            var materials = MFGDataManagerUtil.LoadDataWithCache(_context, materialIds.Select(p => (object)p["fmaterialid"]).ToArray(), subBusinessInfo.GetDynamicObjectType(), true);
            var materialInOrgDicts = new Dictionary<string, DynamicObject>();
            try
            {
                // The key is master id text followed by organization id text. A duplicate key
                // means two materials with the same master id in one organization, and that is
                // reported as a business exception.
                materialInOrgDicts = materials.ToDictionary(p => ((object)p["msterID"]).ToString() + ((object)p["UseOrgId_Id"]).ToString());
            } catch(ArgumentException)
            {
                throw new KDBusinessException("KD-MFG-PLN-PLANORDER-000002",
                    ResManager.LoadKDString("存在多条FMASTERID与使用组织相同的物料，请检查!", "015094000014534", SubSystemType.MFG));
            }

            
            foreach (var entry in moBillItem.TreeEntityList)
            {
                // Every entry's material must be among the loaded materials; the indexer throws if
                // one is missing.
                var item = (MaterialView)materalDicts[entry.MaterialId_Id];
                // 1. 计划策略的计划模式决定是否保留计划跟踪号
                bool isMTONo = true;
                // The MTO number stays only when the material's first plan row has a manufacture
                // policy whose plan mode is "1" or "2"; with no policy (id 0) it is cleared.
                var mfgId = item.MaterialPlanList.FirstOrDefault().MfgPolicyId_Id;
                if (mfgId == 0)
                {
                    isMTONo = false;
                }
                else
                {
                    var mfg = (MfgPolicyView)mfgDicts[mfgId];
                    isMTONo = mfg.PlanMode.Equals("1") || mfg.PlanMode.Equals("2");
                }
                if (!isMTONo)
                {
                    entry.MTONo = string.Empty;
                }
                // 2. 完工超欠交限制
                var sumFinishReceiptOverRate = item.MaterialProduceList.FirstOrDefault().FinishReceiptOverRate;
                var sumFinishReceiptShortRate = item.MaterialProduceList.FirstOrDefault().FinishReceiptShortRate;
                var baseunit = unitDicts[entry.BaseUnitId_Id];
                var unit = unitDicts[entry.UnitId_Id];

                var precision = Convert.ToInt64(baseunit["Precision"]);
                // Stock-in limits scale quantity by the over and short rates. Example: base
                // quantity 100 with over rate 10 and short rate 5 gives 110 and 95, then rounded
                // with the base unit's precision and round type.
                entry.BaseStockInLimitH = UnitConvert.RoundQty(entry.BaseUnitQty * (1 + sumFinishReceiptOverRate / 100),
                                                               precision, baseunit["RoundType"].ToString());
                entry.BaseStockInLimitL = UnitConvert.RoundQty(entry.BaseUnitQty * (1 - sumFinishReceiptShortRate / 100),
                                                               precision, baseunit["RoundType"].ToString());
                precision = Convert.ToInt64(unit["Precision"]);
                entry.StockInLimitH = UnitConvert.RoundQty(entry.Qty * (1 + sumFinishReceiptOverRate / 100), precision, unit["RoundType"].ToString());
                entry.StockInLimitL = UnitConvert.RoundQty(entry.Qty * (1 - sumFinishReceiptShortRate / 100), precision, unit["RoundType"].ToString());
                // The upper ratio is skipped for zero quantity to avoid dividing by zero. Example:
                // quantity 100 with upper limit 110 gives (110 - 100) * 100 / 100 = 10.
                if (entry.Qty != 0m)
                {
                    entry.StockInUlRatio = (entry.StockInLimitH - entry.Qty) * 100 / entry.Qty;
                }
                // 3. 首检设置
                entry.CheckProduct = item.MaterialQMList.FirstOrDefault().CheckProduct;
                entry.IsFirstInspect = item.MaterialQMList.FirstOrDefault().IsFirstInspect;
                entry.FirstInspectStatus = "A";
                entry.FirstQCControlType = item.MaterialQMList.FirstOrDefault().FirstQCControlType;
                // 4. 外制件不透递调度信息
                if (entry.ProductType != "1")
                {
                    entry.ISENABLESCHEDULE = false;
                }
                // 处理仓库或仓位未填充的情况
                DynamicObject materialIn = null;
                // Stock and stock location are filled only when still zero, from the first stock
                // row of the same master material in the entry's stock-in organization.
                if (materialInOrgDicts.TryGetValue(item.MsterID.ToString() + entry.StockInOrgId_Id.ToString(), out materialIn)) 
                {
                    var matInOrg = (MaterialView)materialIn;
                    if (entry.StockId_Id == 0L)
                    {
                        entry.StockId_Id = matInOrg.MaterialStockList.FirstOrDefault().StockId_Id;
                    }
                    if (entry.StockLocId_Id == 0L)
                    {
                        entry.StockLocId_Id = matInOrg.MaterialStockList.FirstOrDefault().StockPlaceId_Id;
                    }
                }
                // 5. 获取默认工艺路线
                if (IsValidatorRoute())
                {
                    if (entry.ProductType == "1" && entry.RoutingId_Id == 0)
                    {
                        var routingId = AppServiceContext.GetMFGService<IRouteService>().GetDefaultRoutingId(this._context,
                            moBillItem.PrdOrgId_Id, entry.WorkShopID_Id, entry.MaterialId_Id,
                            entry.BomId_Id, entry.AuxPropId_Id, entry.BaseUnitQty,
                            entry.PlanStartDate.Value, null, moBillItem.BillType_Id, entry.UnitId_Id);
                        if (routingId > 0)
                        {
                            entry.RoutingId_Id = routingId;
                        }
                    }
                    else if (entry.ProductType != "1" && entry.RoutingId_Id > 0)
                    {
                        entry.RoutingId_Id = 0;
                    }
                }
                // 6. 未入库数量为数量相关字段
                entry.NoStockInQty = entry.Qty - entry.StockInQuaAuxQty - entry.StockInFailAuxQty - entry.StockInScrapQty;
                entry.BaseNoStockInQty = entry.BaseUnitQty - entry.StockInQuaQty - entry.StockInFailAuxQty - entry.BaseStockInScrapQty;

                // 7. 领料状态要随着来源于计划订单的主产品的类型因为配置问题可能会变化
                if (entry.ProductType == "1")
                {
                    // Pick status "1" is set only on type "1" rows; other product types keep the
                    // value from the conversion.
                    entry.PickMtrlStatus = Convert.ToString(1);
                }
            }
        }

        /// <summary>
        /// 运算副产品
        /// </summary>
        /// <param name="SourceItem"></param>
        /// <param name="MoEntry"></param>
        /// <param name="bomView"></param>
        /// <param name="currDate"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> CreateAddOnProduct(DynamicObject SourceItem, MoBillView.TreeEntity MoEntry, BomView bomView, DateTime currDate)
		{
			// Builds one order entry per co-product row of the plan order. Each entry is copied
			// from the main entry and then overwritten with the co-product's material, units and
			// quantities. An empty list is returned when no BOM view is given.
			var result = new List<DynamicObject>();
			var item = (PlanOrderBillView)SourceItem;
			if (bomView == null)
			{
				return result;
			}
            // BOM co-product rows keyed by entry id supply the task, operation and cost rate
            // matched through the plan order row's CobyEntryId.
            var dicts = bomView.EntryBOMCOBYList.ToDictionary(p => p.Id);
			foreach (var cobyRow in item.PLCOBYENTRYList)
			{
                var pp = MoEntry.DataEntity;
				// Starting from a copy keeps every main entry field not overwritten below, such as
				// dates and organizations, identical to the main product.
				var dyn = (DynamicObject)pp.CreateCopy();
				var addOnProduct = (MoBillView.TreeEntity)dyn;
				addOnProduct.MaterialId_Id = cobyRow.MaterialId_Id;
				addOnProduct.AuxPropId_Id = cobyRow.AuxPropId_Id;
				addOnProduct.BaseUnitId_Id = cobyRow.BaseUnitID_Id;
				addOnProduct.BaseUnitQty = cobyRow.BaseFirmQty;
				addOnProduct.ProductType = cobyRow.CopyType;
				addOnProduct.Qty = cobyRow.FirmQty;
				addOnProduct.UnitId_Id = cobyRow.UnitID_Id;
				addOnProduct.RowId = SequentialGuid.NewGuid().ToString("N");
				addOnProduct.PlanConfirmDate = currDate;
				// ParentRowId and Group tie the by-product to its main entry, which is why
				// ConvertTarget assigns RowId and Group before calling this.
				addOnProduct.ParentRowId = MoEntry.RowId;
				addOnProduct.Group = MoEntry.Group;
				addOnProduct.OutPutOptQueue = cobyRow.OutPutOptQueue;
                // The backflush flag comes from the co-product row, defaulting to false; only
                // backflushed by-products take the co-product row's BOM.
                var isbackFlush = cobyRow.DataEntity.GetDynamicValue("ISBACKFLUSH", false);
                addOnProduct.DataEntity["ISBACKFLUSH"] = isbackFlush;
                if (isbackFlush) {
                    addOnProduct.DataEntity["BomId_Id"] = cobyRow.DataEntity["BOMID_Id"];
                }
                addOnProduct.YieldRate = item.PLSubHeadList.FirstOrDefault().YieldRate;
				addOnProduct.BaseYieldQty = cobyRow.CopyBaseYieldQty;
				// When the unit differs from the base unit, yield quantity is converted with the
				// material's rate between the two units; otherwise the base yield is copied as is.
				if (addOnProduct.BaseUnitId_Id != addOnProduct.UnitId_Id)
				{
					//需要转换辅单位
					var arg4 = new GetUnitConvertRateArgs();
					arg4.MasterId = addOnProduct.MaterialId.MsterID;
					arg4.MaterialId = addOnProduct.MaterialId_Id;
					arg4.SourceUnitId = addOnProduct.BaseUnitId_Id;
					arg4.DestUnitId = addOnProduct.UnitId_Id;
					UnitConvert unitConvertRate = AppServiceContext.BDService.GetUnitConvertRate(_context, arg4);
					var yieldQty = unitConvertRate.ConvertQty(addOnProduct.BaseYieldQty);
					addOnProduct.YieldQty = yieldQty;
				}
				else
				{
					addOnProduct.YieldQty = addOnProduct.BaseYieldQty;
				}
				addOnProduct.SrcBillId = item.Id;
				addOnProduct.SrcBillEntryId = cobyRow.Id;
                BomView.EntryBOMCOBY cobyRow2 = null;
				if (dicts.TryGetValue(cobyRow.CobyEntryId,out cobyRow2))
				{
					addOnProduct.ProcessId_Id = cobyRow2.TASKIDCOBY_Id;
					long operId = 0;
					// A PPROCESSID text that does not parse as a number leaves the operation id at
					// 0.
					long.TryParse(cobyRow2.PPROCESSID, out operId);
					addOnProduct.OperId = operId;
					addOnProduct.CostRate = cobyRow2.COSTRATECOBY;
				}
				addOnProduct.CopyEntryId = cobyRow.CobyEntryId;
				result.Add(dyn);
			}
			return result;
		}

        /// <summary>
        /// Pushes the plan orders to PRD_PPBOM with the first matching conversion rule, passing "0"
        /// as the entry key of each row; returns null for an empty input.
        /// </summary>
        private IEnumerable<DynamicObject> CreatePlBom(IEnumerable<DynamicObject> releaseItems)
        {
            if (ListUtils.IsEmpty(releaseItems))
            {
                return null;
            }
            var convetRule = GetConvertRuleByFormId(FormId, "PRD_PPBOM").FirstOrDefault();
            var rows = new List<ListSelectedRow>(); //投放项
            foreach (var item in releaseItems)
            {
                var pKey = item["Id"].ToString();
                var formId = "PLN_PLANORDER";
                var row = new ListSelectedRow(pKey, "0", 0, formId);
                rows.Add(row);
            }
            var pushArgs = new PushArgs(convetRule, rows.ToArray());
            var option = OperateOption.Create();
            option.SetVariableValue("ValidatePermission", true);
            var operateResult = AppServiceContext.ConvertService.Push(this._context, pushArgs, option, true);
            return operateResult.TargetDataEntities.Select(e => e.DataEntity);
        }

        /// <summary>
        /// 获取需要处理替换关系的生产用料清单
        /// </summary>
        /// <param name="ppbomBills"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetRpPpbomBills(IEnumerable<DynamicObject> ppbomBills)
        {
            // With IsCarryReplace set, every material list is returned. Otherwise only lists with
            // a replace group holding more than one row of material type "1" that came from a BOM
            // entry are kept. Example: two such rows in group 1 keep the list.
            if (ListUtils.IsEmpty(ppbomBills) || ReleaseOption.IsCarryReplace)
            {
                return ppbomBills;
            }
            var result = new List<DynamicObject>();
            foreach (DynamicObject ppbomBill in ppbomBills)
            {
                var ppbomEntryList = ppbomBill.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                var replaceGroups = ppbomEntryList.Where(w => w.GetDynamicValue<long>("BOMEntryID", 0L) > 0
                                                          && w.GetDynamicValue<string>("MaterialType", null) == "1")
                                                  .GroupBy(g => g.GetDynamicValue<long>("ReplaceGroup", 0L)).ToList();
                if (ListUtils.IsEmpty(replaceGroups)) { continue; }
                var hasReplace = false;
                foreach (var replaceGroup in replaceGroups)
                {
                    if (ReleaseOption.IsCarryReplace || replaceGroup.Count() > 1)
                    {
                        hasReplace = true;
                        break;
                    }
                }
                if (hasReplace)
                {
                    result.Add(ppbomBill);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps each BOM child entry id used by the material lists to the id of the BOM it belongs
        /// to, read from T_ENG_BOMCHILD through a table-valued id parameter. Entries with
        /// BOMEntryID 0 are ignored.
        /// </summary>
        private Dictionary<long, long> GetBomIdFromPPBom(IEnumerable<DynamicObject> ppbomBills)
        {
            var dicBom = new Dictionary<long, long>();
           var bomEntryIds = new List<long>();
            //1.获取投放生产领料单的使用BOMID
            foreach (DynamicObject ppbomBill in ppbomBills)
            {

                var ppbomEntryList = ppbomBill.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                foreach (DynamicObject ppbomEntry in ppbomEntryList)
                {
                    var bomEntryId = ppbomEntry.GetDynamicValue<long>("BOMEntryID", 0L);
                    if (bomEntryId != 0)
                    {
                        bomEntryIds.Add(ppbomEntry.GetDynamicValue<long>("BOMEntryID", 0L));
                    }
                }
            }
            if (!ListUtils.IsEmpty(bomEntryIds))
            {
                var ids = bomEntryIds.Distinct().ToArray();
                var bomChildWhere = StringUtils.GetSqlWithCardinality(ids.Length, "@BomEntryIds", 1, true);
                var whereSql = $" SELECT T1.FID, T1.FENTRYID FROM T_ENG_BOMCHILD T1 INNER JOIN {bomChildWhere} TT ON TT.FID=T1.FENTRYID ";
                var parms = new List<SqlParam>();
                parms.Add(new SqlParam("@BomEntryIds", KDDbType.udt_inttable, ids));
                using (var reader = AppServiceContext.DBService.ExecuteReader(_context, whereSql, parms))
                {
                    while (reader.Read())
                    {
                        var parentId = Convert.ToInt64(reader["FID"]);
                        var bomeEntryId = Convert.ToInt64(reader["FENTRYID"]);
                        dicBom[bomeEntryId] = Convert.ToInt64(parentId);
                    }
                }
            }
            return dicBom;
        }

        // 替换及合并替换物料行
        private IEnumerable<PPBomBillView.PPBomEntry> AddRepMatToPPBom(DynamicObject bomData, PPBomBillView ppbomView, PPBomBillView.PPBomEntry mainMtrlEntry, HashSet<long> subMtrlBomEntryIds,
            Dictionary<DynamicObject, Tuple<MoBillView, MoBillView.TreeEntity>> ppbomMoMaps)
        {
            // Appends to the material list a replacement row for each BOM child that hangs under
            // the key material's BOM row. An empty list is returned when the BOM or that key row
            // is missing.
            var lstBomEntry = new List<PPBomBillView.PPBomEntry>();
            if (ObjectUtils.IsNullOrEmpty(bomData))
            {
                return lstBomEntry;
            }
            var bomView = (BomView)bomData;
            //这里需要获取替换关系的主料行
            var mainMtrlBomEntry = bomView.TreeEntityList.Where(w => w.Id == mainMtrlEntry.BOMEntryID
                                        && w.MATERIALIDCHILD.Number == mainMtrlEntry.MaterialID.Number).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(mainMtrlBomEntry))
            {
                return lstBomEntry;
            }
            var lstBomSubEntry = bomView.TreeEntityList.Where(w => w.ParentRowId == mainMtrlBomEntry.RowId).ToList();
            if(ListUtils.IsEmpty(lstBomSubEntry)) { return lstBomEntry; }
            Tuple<MoBillView,MoBillView.TreeEntity> moInfo;
            foreach (var item in lstBomSubEntry)
            {
                // 子件替换父件使子件不替换
                if (subMtrlBomEntryIds.Contains(item.Id)) { continue; }
                // 判断替换物料行是否在有效期范围内
                if (ppbomMoMaps.TryGetValue(ppbomView.DataEntity,out moInfo))
                {
                    // When the list is mapped to an order entry, children not yet effective or
                    // already expired on the entry's planned start date are skipped; without a
                    // mapping no date check is made.
                    if (moInfo.Item2.PlanStartDate < item.EFFECTDATE)
                    {
                        continue;
                    }
                    if (moInfo.Item2.PlanStartDate > item.EXPIREDATE){ continue; }
                }
                //step2:创建生产领料单替换替换物料行
                var entityClone = OrmUtils.Clone(mainMtrlEntry.DataEntity, mainMtrlEntry.DataEntity.DynamicObjectType, false, true) as DynamicObject;
                var subClone = entityClone["FEntity_Link"] as DynamicObjectCollection;
                subClone.Clear();
                var subMtrlEntry = new PPBomBillView.PPBomEntry(entityClone);
                subMtrlEntry.Seq = ppbomView.PPBomEntryList.Count + 1;
                subMtrlEntry.BOMEntryID = item.Id;
                subMtrlEntry.UseRate = 0;
			    subMtrlEntry.BaseStdQty = 0;
				subMtrlEntry.BaseNeedQty = 0;
				subMtrlEntry.BaseMustQty = 0;
				subMtrlEntry.StdQty = 0;
				subMtrlEntry.NeedQty = 0;
				subMtrlEntry.MustQty = 0;
                subMtrlEntry.ScrapRate = item.FSCRAPRATE;
                subMtrlEntry.FixScrapQty = item.FIXSCRAPQTY;
                subMtrlEntry.BaseFixScrapQTY = item.BaseFixscrapQty;
                subMtrlEntry.MaterialID_Id = item.MATERIALIDCHILD_Id;
                subMtrlEntry.MaterialType = item.MATERIALTYPE;
                subMtrlEntry.BOMID_Id = item.BOMID_Id;
                subMtrlEntry.DosageType = item.DOSAGETYPE;
                subMtrlEntry.ChildSupplyOrgId_Id = item.ChildSupplyOrgId_Id;
                subMtrlEntry.ReplaceGroup = mainMtrlEntry.ReplaceGroup;
                subMtrlEntry.ReplacePolicy = item.ReplacePolicy;
                subMtrlEntry.ReplacePriority = item.ReplacePriority;
                subMtrlEntry.ReplaceType = item.ReplaceType;
                subMtrlEntry.IsKeyItem = item.IskeyItem;
                subMtrlEntry.UnitID_Id = item.CHILDUNITID_Id;
                subMtrlEntry.Numerator=item.NUMERATOR;
                subMtrlEntry.Denominator=item.DENOMINATOR;
                subMtrlEntry.BOMNumerator = item.NUMERATOR;
                subMtrlEntry.BOMDenominator = item.DENOMINATOR;
                subMtrlEntry.BaseBomDenominator = item.BaseDenominator;
                subMtrlEntry.BaseBOMNumerator = item.BaseNumerator;
                subMtrlEntry.BaseDenominator = item.BaseDenominator;
                subMtrlEntry.BaseNumerator = item.BaseNumerator;
                subMtrlEntry.BaseUnitID_Id = item.ChildBaseUnitID_Id;
                subMtrlEntry.OwnerID_Id = item.OWNERID_Id;
                subMtrlEntry.OwnerTypeId = item.OWNERTYPEID;
                subMtrlEntry.IssueType = item.ISSUETYPE;
                subMtrlEntry.AuxPropID_Id = item.AuxPropId_Id;
                subMtrlEntry.StockID_Id = item.STOCKID_Id;
                subMtrlEntry.StockLocID_Id = item.STOCKLOCID_Id;
                subMtrlEntry.MTONO= mainMtrlEntry.MTONO;
                subMtrlEntry.MEMO = item.MEMO;
                // Issue types "1" and "2" fill supply organization and stock; types "3" and "4"
                // fill the transfer-source organization, stock and location instead.
                if (item.ISSUETYPE == "1" || item.ISSUETYPE == "2")
                {
                    subMtrlEntry.SupplyOrg_Id = item.SUPPLYORG_Id;
                    subMtrlEntry.StockID_Id = item.STOCKID_Id;
                    subMtrlEntry.StockLocID_Id=item.STOCKLOCID_Id;
                }
                if (item.ISSUETYPE == "3" || item.ISSUETYPE == "4")
                {
                    // 供应组织
                    subMtrlEntry.SrcTransOrgId_Id = item.SUPPLYORG_Id;                    
                    //仓库
                    subMtrlEntry.SrcTransStockId_Id = item.STOCKID_Id;                    
                    //仓位
                    subMtrlEntry.SrcTransStockLocId_Id = item.STOCKLOCID_Id;    
                }
                subMtrlEntry.PositionNO = item.POSITIONNO;
                subMtrlEntry.OperID = item.OPERID;
                subMtrlEntry.OptQueue = item.OptQueue;
                subMtrlEntry.ProcessID_Id = item.PROCESSID_Id;                
                subMtrlEntry.DataEntity.SetDynamicObjectItemValue("SupplyType", item.DataEntity.GetDynamicValue<string>("SupplyType", null));
                subMtrlEntry.DataEntity.SetDynamicObjectItemValue("SupplyMode", item.DataEntity.GetDynamicValue<string>("SupplyMode", null));
                // 重写路径ID
                if (!subMtrlEntry.PathEntryID.IsNullOrEmptyOrWhiteSpace())
                {
                    // Only the last segment of the path is replaced with the new BOM entry id, for
                    // example "101,205" becomes "101,207" for entry 207; GetRepBomExpandResults
                    // matches rows by this path.
                    var ids = subMtrlEntry.PathEntryID.Split(',');
                    ids[ids.Length - 1] = subMtrlEntry.BOMEntryID.ToString();
                    subMtrlEntry.PathEntryID = string.Join(",", ids);
                }
                // 替换的子件放入生产用料清单分录中
                ppbomView.PPBomEntryList.Add(subMtrlEntry);
                lstBomEntry.Add(subMtrlEntry);   
            }
            return lstBomEntry;
        }

        // 同步生产订单关系至生产领料单中
        private void SynRepMatToPPBom(IEnumerable<DynamicObject> ppbomBills,Dictionary<DynamicObject, Tuple<MoBillView, MoBillView.TreeEntity>> ppbomMoMaps)
        {
            // Stops early when no list needs replacement handling or no BOM entries resolve to a
            // BOM. Otherwise it loads the full BOMs and adds replacement rows for every key item
            // that has a replace policy or type.
            if (ListUtils.IsEmpty(ppbomBills)) { return;}
            var retPpbomBills = GetRpPpbomBills(ppbomBills);
            if(ListUtils.IsEmpty(retPpbomBills)) { return; }
            var dicBom = GetBomIdFromPPBom(retPpbomBills);
            if(ListUtils.IsEmpty(dicBom)) { return; }          
            // 加载BOM以获取子件替换信息
            var bomFormMetadata = GetFormMetadataByFormId("ENG_BOM");
            var bomIds = dicBom.Values.Distinct().Select(s => (object)s).ToArray();
            var bomObjects = AppServiceContext.ViewService.Load(_context, bomIds, bomFormMetadata.BusinessInfo.GetDynamicObjectType());
            var bomDicts = bomObjects.ToDictionary(p => Convert.ToInt64(p["Id"]));
            var allSubMtrlAdds = new List<PPBomBillView.PPBomEntry>();
            var allKeyItemAdds = new List<PPBomBillView.PPBomEntry>();       
            var allBomMonoid = new HashSet<long>();
            var allBomSrcMos = new List<DynamicObject>();
            foreach (var item in retPpbomBills)
            {
                // 1. 填充替换关系
                var curPPbomView = (PPBomBillView)item;
                var lstKeyMatInfo = curPPbomView.PPBomEntryList.Where(p => p.MaterialType == "1" && p.IsKeyItem && (!string.IsNullOrWhiteSpace(p.ReplacePolicy) || !string.IsNullOrWhiteSpace(p.ReplaceType))).ToList();
                if (ListUtils.IsEmpty(lstKeyMatInfo)) { continue; }
                long bomId = 0L;
                DynamicObject bomObject = null;
                // Existing rows of material type "3" are collected once per list, before any rows
                // are appended, and used to skip BOM children already present.
                var matInfo = curPPbomView.PPBomEntryList.Where(w => w.MaterialType == "3").ToList();
                foreach (var mainMtrlEntry in lstKeyMatInfo)
                {
                    var bomEntryId = mainMtrlEntry.BOMEntryID;
                    if (dicBom.TryGetValue(bomEntryId,out bomId) && bomDicts.TryGetValue(bomId, out bomObject))
                    {
                        var list = matInfo.Where(w => w.ReplaceGroup == mainMtrlEntry.ReplaceGroup).ToList();
                        var oldBomEntryIds = new HashSet<long>(list.Select(s => s.BOMEntryID));
                        // 将BOM子件替换的信息追加到生产用料清单
                        var advAppendRows = AddRepMatToPPBom(bomObject, curPPbomView, mainMtrlEntry, oldBomEntryIds, ppbomMoMaps);
                        if (!ListUtils.IsEmpty(advAppendRows))
                        {
                            // Read after the append, so the list holds every row of the replace
                            // group, new replacement rows included; all of them get their priority
                            // refreshed from the expansion.
                            var oldAllBomEntryIds = curPPbomView.PPBomEntryList.Where(w => w.ReplaceGroup == mainMtrlEntry.ReplaceGroup).ToList();
                            // One expansion source row is built per BOM id across all lists,
                            // carrying the first such list's material, units, quantity and
                            // organization.
                            if (curPPbomView.FBOMID_Id > 0 && !allBomMonoid.Contains(curPPbomView.FBOMID_Id))
                            {
                                allBomMonoid.Add(curPPbomView.FBOMID_Id);
                                var sourceRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                                sourceRow.BomId_Id = curPPbomView.FBOMID_Id;
                                sourceRow.MaterialId_Id = curPPbomView.MaterialID_Id;
                                sourceRow.BaseUnitId_Id = curPPbomView.BaseUnitID_Id;
                                sourceRow.UnitId_Id = curPPbomView.UnitID_Id;
                                sourceRow.NeedQty = curPPbomView.BaseQty;
                                sourceRow.DemandOrgId_Id = curPPbomView.PrdOrgId_Id;
                                allBomSrcMos.Add(sourceRow.DataEntity);
                            }
                            allSubMtrlAdds.AddRange(advAppendRows);
                            allKeyItemAdds.AddRange(oldAllBomEntryIds);
                        }
                    }
                }
            }
            // 2. 对新增生产领料单分录实体模式重展开
            if (!ListUtils.IsEmpty(allSubMtrlAdds))
            {
                var formMetadata = GetFormMetadataByFormId("PRD_PPBOM");
                var pBomEntity = formMetadata.BusinessInfo.GetEntity("FEntity") as Kingdee.BOS.Core.Metadata.EntityElement.Entity;
                var listObjects = new List<DynamicObject>();
                // 获取子物料展开行                 
                GetRepBomExpandResults(allBomSrcMos, allSubMtrlAdds, allKeyItemAdds);
                // 3.列表集合对象转实体集合
                foreach (var item in allSubMtrlAdds)
                {

                    listObjects.Add(item.DataEntity);
                }
                // Loads the referenced objects for the new rows in one batch, using the material
                // list entry type.
                AppServiceContext.DBService.LoadReferenceObject(_context, listObjects.ToArray(), pBomEntity.DynamicObjectType, true);
            }

        }

        private void GetRepBomExpandResults(List<DynamicObject> bomExpandSources, List<PPBomBillView.PPBomEntry> ppSubEntrys
                                           ,List<PPBomBillView.PPBomEntry> subPlbomEntrys)
        {
            var bomSumOption = new MemBomExpandOption();
            // The expansion includes virtual materials and skip rows, removes expired materials,
            // converts unit quantities and applies replace-group handling.
            bomSumOption.ExpandLevelTo = 0;
			bomSumOption.DeleteExpireMaterial = true;
			bomSumOption.ExpandVirtualMaterial = true;
			bomSumOption.DeleteVirtualMaterial = false;
            bomSumOption.ExpandSkipRow = true;
			bomSumOption.DeleteSkipRow = false;
			bomSumOption.IsExpandForbidden = false;
			bomSumOption.IsExpandSupplyManager = false;
			bomSumOption.IsConvertUnitQty = true;
			bomSumOption.IsStandReplaceGroup = true;
			bomSumOption.IsKeepNumeratorUnchange = true;
			bomSumOption.CsdSubstitution = true;
            var bomExpandResult = AppServiceContext.GetService<IBomExpandMegaldeRo>().ExpandBomForward(_context, bomExpandSources, bomSumOption);
            var bomExpandResultEntityRows = bomExpandResult.GetDynamicValue<DynamicObjectCollection>("BomExpandResult", null);
            if (ListUtils.IsEmpty(bomExpandResultEntityRows))
            {
                return;
            }
            // Expansion rows are keyed by path entry id; if several share a path only the first is
            // used, and rows without a path are dropped.
            var dictRowId = bomExpandResultEntityRows.Where(w => !w.GetDynamicValue<string>("PATHENTRYID", null).IsNullOrEmptyOrWhiteSpace())
                                                                                     .GroupBy(g => g.GetDynamicValue<string>("PATHENTRYID", null))
                                                                                     .ToDictionary(d => d.Key, v => v.First());
            if (ListUtils.IsEmpty(dictRowId)) { return; }
            foreach (var item in ppSubEntrys)
            {
                DynamicObject expandRow;
                if (dictRowId.TryGetValue(item.PathEntryID, out expandRow))
                {
                    //更新子件替换的累计分子分母，子件需要进行物料单位换算                    
                    var ppbomEntry = item.DataEntity.Parent as DynamicObject;

                    if (!ObjectUtils.IsNullOrEmpty(ppbomEntry))
                    {
                        //1. 换算父件BOM单位对应的基础数量
                        var arg3 = new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = ppbomEntry.GetDynamicValue<long>("MaterialID_Id", 0),
                            MasterId = ppbomEntry.GetDynamicValue<DynamicObject>("MaterialID", null).GetDynamicValue<long>("MsterID", 0),
                            SourceUnitId = ppbomEntry.GetDynamicValue<long>("BaseUnitID_Id", 0),
                            DestUnitId = ppbomEntry.GetDynamicValue<long>("UnitID_Id", 0)
                        };
                        // 1.获取父件的BOM单位换算
                        UnitConvert bomUnitConvert = AppServiceContext.BDService.GetUnitConvertRate(_context, arg3);
                        // 2.获取BOM替代的BOM单位换算
                        var arg2 = new GetUnitConvertRateArgs()
                        {
                            PrimaryKey = item.MaterialID_Id,
                            MasterId = item.MaterialID.MsterID,
                            SourceUnitId = item.BaseUnitID_Id,
                            DestUnitId = item.UnitID_Id
                        };
                        UnitConvert bomUnitConv = AppServiceContext.BDService.GetUnitConvertRate(_context, arg2);
                        // 3.获取替代累积分子分母 以及替换关系的子物料累积分母偏移的情况
                        var accuNumerator = expandRow.GetDynamicValue<decimal>("AccuNumerator", 0m);
                        var accuDenominator = expandRow.GetDynamicValue<decimal>("AccuDenominator", 0m);
                        // The accumulated numerator is converted with the replacement material's
                        // base-to-unit rate and the denominator with the parent's rate. The base
                        // fields keep the unconverted accumulated values.
                        var baseNumerator = bomUnitConv.ConvertQty(accuNumerator);
                        var baseDenominator = bomUnitConvert.ConvertQty(accuDenominator);
                        item.BaseNumerator = accuNumerator;
                        item.BaseDenominator = accuDenominator;
                        item.Numerator = baseNumerator;
                        item.Denominator = baseDenominator;
                    }
                }
            }
            // 更新替换组内物料的替换优先级
            foreach (var item in subPlbomEntrys)
            {
                DynamicObject expandRow;
                if (dictRowId.TryGetValue(item.PathEntryID, out expandRow))
                {
                    //更新替换优先级
                    var  abc = expandRow.GetDynamicValue<long>("ReplacePriority", 0L);
                    item.ReplacePriority = abc;
                }
            }
        }


        #region 正常单据流程

        // 同步生产订单至生产领料单分录
        private void SynaMoToPPBom(DynamicObject ppbomItem, MoBillView curMoBill,MoBillView.TreeEntity curMoEntry)
        {
            // Copies the order's identity, organization, bill type, status and entry onto the
            // material list and every row, then fills stocks and pending quantities. Rows get new
            // ids and parents and are re-sorted last.
            var ppbomView = (PPBomBillView)ppbomItem;
            if (ListUtils.IsEmpty(ppbomView.PPBomEntryList))
            {
                return;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ppbomView.DocumentStatus) || StringUtils.EqualsIgnoreCase(ppbomView.DocumentStatus, "Z"))
            {
                ppbomView.DocumentStatus = "A";
            }
            ppbomView.MoId = curMoBill.Id;
            ppbomView.MOBillNO = curMoBill.BillNo;
            ppbomView.MOEntrySeq = curMoEntry.Seq;
            ppbomView.ParentOwnerId_Id = curMoBill.PrdOrgId_Id;
            ppbomView.ParentOwnerTypeId = "BD_OwnerOrg";
            ppbomView.PrdOrgId_Id = curMoBill.PrdOrgId_Id;
            ppbomView.MOType_Id = curMoBill.BillType_Id;
            // 委外单子对象
            long entrustOrgId = curMoBill.DataEntity["EntrustOrgId_Id"].ConvertTo<long>(0);
            ppbomView.DataEntity["EntrustOrgId_Id"] = entrustOrgId;
            // Runs before the rows are processed, so pick organizations are set even on rows whose
            // material id is 0 and later skipped.
            FillEntrustPickOrgId(ppbomView.PPBomEntryList,entrustOrgId, ppbomView.PrdOrgId_Id);
            ppbomView.MOStatus = curMoBill.DocumentStatus;
            ppbomView.MOEntryID = curMoEntry.Id;
            ppbomView.DataEntity["MoEntryMirror_Id"] = curMoEntry.Id;
            // 取物料视图
            var existMaterialFields = new List<string>();
            existMaterialFields.Add("FUseOrgId");
            existMaterialFields.Add("FPickStockId");
            existMaterialFields.Add("FPickBinId");
            existMaterialFields.Add("FStockId");
            existMaterialFields.Add("FStockPlaceId");
            var materialFormMetadata = GetFormMetadataByFormId("BD_MATERIAL");
            var subBusinessInfo = materialFormMetadata.BusinessInfo.GetSubBusinessInfo(existMaterialFields);
            var materialIds = ppbomView.PPBomEntryList.Where(d => d.MaterialID_Id > 0).Select(p => p.MaterialID.MsterID).Distinct().ToArray();
            // A list whose rows have no material at all is emptied and left without further
            // processing.
            if (ListUtils.IsEmpty(materialIds))
            {
                ppbomView.PPBomEntryList.Clear();//没有明细，清空父项
                return;
            }
            var supplyOrgIds = ppbomView.PPBomEntryList.Select(p => p.SupplyOrg_Id);
            var srcTransOrgIds = ppbomView.PPBomEntryList.Select(p => p.SrcTransOrgId_Id);
            var orgIds = new List<long>();
            orgIds.AddRange(supplyOrgIds);
            orgIds.AddRange(srcTransOrgIds);
            orgIds.Add(ppbomView.PrdOrgId_Id);
            // Loads materials with the rows' master ids in the production, supply or
            // transfer-source organizations, used to switch materials to the production
            // organization and to find default stocks.
            var sql = $"SELECT a.fmaterialid FROM T_BD_MATERIAL a INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on a.FMASTERID=t.FID  AND FUSEORGID in ({string.Join(",", orgIds.Distinct().ToArray())})";
            var materialRows = AppServiceContext.DbUtils.ExecuteDynamicObject(_context, sql, new SqlParam("@FID", KDDbType.udt_inttable, materialIds));
            var materials = MFGDataManagerUtil.LoadDataWithCache(_context, materialRows.Select(p => (object)p["fmaterialid"]).ToArray(), subBusinessInfo.GetDynamicObjectType(), true);
            // Keyed by master id text plus organization id text; a duplicate pair throws here.
            var materialInOrgDicts = materials.ToDictionary(p => p["msterID"].ToString() + p["UseOrgId_Id"].ToString());
            // 取部门对象
            var departFormMetadata = GetFormMetadataByFormId("BD_Department");
            existMaterialFields.Clear();
            existMaterialFields.Add("FWIPStockID");
            existMaterialFields.Add("FWIPLocationID");
            var subDepartInfo= departFormMetadata.BusinessInfo.GetSubBusinessInfo(existMaterialFields);
            DynamicObject wipStockInfo = null;
            if (curMoEntry.WorkShopID_Id != 0)
            {
                // WIP stock and location are read from the material list's workshop department,
                // but only when the order entry has a workshop.
                wipStockInfo = AppServiceContext.ViewService.LoadWithCache(_context, new object[] { ppbomView.WorkshopID_Id }, 
                            subDepartInfo.GetDynamicObjectType()).FirstOrDefault();
            }
            foreach (var subEntry in ppbomView.PPBomEntryList)
            {
                if (subEntry.MaterialID_Id == 0L) continue; //物料主键不存在
                if (subEntry.SupplyOrg_Id == 0L)
                {
                    subEntry.SupplyOrg_Id = ppbomView.PrdOrgId_Id;
                }
                // A material owned by another organization is swapped for the record with the same
                // master id in the production organization, when one was loaded.
                if (subEntry.MaterialID.UseOrgId_Id != ppbomView.PrdOrgId_Id)
                {
                    var msterID = subEntry.MaterialID.MsterID;
                    DynamicObject materialIn = null;
                    if (materialInOrgDicts.TryGetValue(string.Format("{0}{1}", msterID, ppbomView.PrdOrgId_Id), out materialIn))
                    {
                        subEntry.MaterialID_Id = materialIn.GetDynamicValue<long>("Id", 0L);
                    }
                }
                if (subEntry.OwnerID_Id == 0 && subEntry.OwnerTypeId.Equals("BD_OwnerOrg"))
                {
                    subEntry.OwnerID_Id = ppbomView.PrdOrgId_Id;
                }
                if (subEntry.OwnerTypeId != "BD_Supplier")
                {
                    subEntry.GroupByOwnerID_Id = subEntry.OwnerID_Id;
                }
                // 替换的子件需要计划下达量替换物料基础需求量以及基本需求量
                if (subEntry.MaterialType.Equals("2"))
                {
                    subEntry.BaseNeedQty = 0;
                    subEntry.NeedQty = 0;
                    subEntry.BaseMustQty = 0;
                    subEntry.MustQty = 0;
                    subEntry.BaseWipQty = subEntry.BasePickedQty = subEntry.BaseStdQty;
                    subEntry.WipQty = subEntry.PickedQty = subEntry.StdQty;
                    subEntry.BaseStdQty = 0;
                    subEntry.StdQty = 0;
                }
                // 将来源生产订单的信息同步至生产领料单
                // 生产类型
                subEntry.MOType_Id = curMoBill.BillType_Id;
                // 生产订单ID
                subEntry.MoId = curMoBill.Id;
                // 生产订单编码
                subEntry.MoBillNo = curMoBill.BillNo;
                // 生产订单BOM明细内码
                subEntry.MoEntryId = curMoEntry.Id;
                // 生产订单BOM行号
                subEntry.MoEntrySeq = curMoEntry.Seq;

                // 倒冲生产领料 回写库存组织
                if (subEntry.IssueType == "3" || subEntry.IssueType == "4")
                {
                    // For issue types "3" and "4" the transfer-source organization defaults to
                    // production. Stock comes from the material's pick stock, then its default
                    // stock, and the workshop's WIP stock, when loaded, overrides the row's own
                    // stock.
                    subEntry.SrcTransOrgId_Id = subEntry.SrcTransOrgId_Id == 0 ? ppbomView.PrdOrgId_Id : subEntry.SrcTransOrgId_Id;
                    DynamicObject materialIn = null;
                    if (materialInOrgDicts.TryGetValue(subEntry.MaterialID.MsterID.ToString() + subEntry.SrcTransOrgId_Id.ToString(), out materialIn))
                    {
                        var matInOrg = (MaterialView)materialIn;
                        if (subEntry.SrcTransStockId_Id == 0L)
                        {
                            subEntry.SrcTransStockId_Id =  matInOrg.MaterialProduceList.FirstOrDefault().PickStockId_Id;
                            subEntry.SrcTransStockLocId_Id =matInOrg.MaterialProduceList.FirstOrDefault().PickBinId_Id;
                        }
                        if (subEntry.SrcTransStockId_Id == 0L)
                        {
                            subEntry.SrcTransStockId_Id = matInOrg.MaterialStockList.FirstOrDefault().StockId_Id;
                            subEntry.SrcTransStockLocId_Id = matInOrg.MaterialStockList.FirstOrDefault().StockPlaceId_Id;
                        }
                    }
                    if (wipStockInfo!=null)
                    {
                        subEntry.StockID_Id = wipStockInfo.GetDynamicObjectItemValue<long>("WIPStockID_Id");
                        subEntry.StockLocID_Id = wipStockInfo.GetDynamicObjectItemValue<long>("WIPLocationID_Id");
                    }
                }
                // 仓库
                if (subEntry.IssueType == "1" || subEntry.IssueType == "2")
                {
                    DynamicObject materialIn = null;
                    if (materialInOrgDicts.TryGetValue(subEntry.MaterialID.MsterID.ToString() + subEntry.SupplyOrg_Id.ToString(), out materialIn))
                    {
                        var matInOrg = (MaterialView)materialIn;
                        if (subEntry.StockID_Id == 0L)
                        {
                            subEntry.StockID_Id = matInOrg.MaterialProduceList.FirstOrDefault().PickStockId_Id;
                            subEntry.StockLocID_Id = matInOrg.MaterialProduceList.FirstOrDefault().PickBinId_Id;
                        }
                        if (subEntry.StockID_Id == 0L)
                        {
                            subEntry.StockID_Id = matInOrg.MaterialStockList.FirstOrDefault().StockId_Id;
                            subEntry.StockLocID_Id = matInOrg.MaterialStockList.FirstOrDefault().StockPlaceId_Id;
                        }
                    }
                }
                // 获取倒冲生产领料倒冲领料时机        
                if (subEntry.IssueType == "4" || subEntry.IssueType == "2")
                {
                    if (subEntry.BackFlushType.IsNullOrEmptyOrWhiteSpace())
                    {
                        var backFlushInfoObj = AppServiceContext.BusinessDataService.LoadBillTypePara(this._context, "MoBillTypeParaSetting",
                            curMoBill.BillType_Id, true);
                        subEntry.BackFlushType = backFlushInfoObj.GetDynamicObjectItemValue<string>(KEY_BackFlushTime, null);
                    }
                }
                // 计算未领数 = 应发数-已领数+领料退库数+不良退料数
                subEntry.NoPickedQty = subEntry.MustQty - subEntry.PickedQty + subEntry.GoodReturnQty + subEntry.INCDefectReturnQty;
                subEntry.BaseNoPickedQty = subEntry.BaseMustQty - subEntry.BasePickedQty + subEntry.BaseGoodReturnQty + subEntry.BaseIncDefectReturnQty;
            }

            FillReplaceParentRowId(ppbomView);           
            ResortPPBomBillData(ppbomView);
        }

        // 重新排序分录行
        private void ResortPPBomBillData(PPBomBillView ppbomDataView)
        {
            //step1:首先获取主料即无源于父项行ID
            var listMain = ppbomDataView.PPBomEntryList.Where(e => string.IsNullOrWhiteSpace(e.ParentRowId))
                                                       .OrderBy(e => e.ReplaceGroup).ThenByDescending(e => e.IsKeyItem).ToList();
            // Rows whose parent id matches no main row are not added back when the collection is
            // rebuilt.
            var listNoMain = ppbomDataView.PPBomEntryList.Except(listMain).ToList();
            ppbomDataView.PPBomEntryList.Clear();
            foreach (var lstppbomview in listMain)
            {
                lstppbomview.Seq = ppbomDataView.PPBomEntryList.Count + 1;
                ppbomDataView.PPBomEntryList.Add(lstppbomview);
                var subMtrl = listNoMain.Where(o => o.ParentRowId == lstppbomview.RowId)
	                .OrderBy(e => e.ReplaceGroup).ThenBy(x => x.ReplacePriority)
	                .ThenByDescending(o => o.IsKeyItem).ToList();
                if (!ObjectUtils.IsNullOrEmpty(subMtrl))
                {
                    subMtrl.ForEach(o =>
                    {
                        o.Seq = ppbomDataView.PPBomEntryList.Count + 1;
                        ppbomDataView.PPBomEntryList.Add(o);
                    });
                }
            }
        }

        /// <summary>
        /// 重新生成生产用料清单分录行标识并指定替换物料行的父项
        /// </summary>
        /// <param name="ppbomDataView"></param>
        private void FillReplaceParentRowId(PPBomBillView ppbomDataView)
        {
            // Does nothing for an empty list or one without a BOM, leaving row ids and parents
            // from the conversion.
            if (ListUtils.IsEmpty(ppbomDataView.PPBomEntryList)) { return; }
            if (ppbomDataView.FBOMID_Id == 0L)//计划订单无零件清单
            {
                return;
            }
            // 1. 先重新生成分录ID内码
            foreach (var entry in ppbomDataView.PPBomEntryList)
            {
                // All row ids are regenerated first, so the parent ids assigned next point at the
                // new values that ResortPPBomBillData matches on.
                entry.RowId = SequentialGuid.NewGuid().ToString();
            }           
            // 2. 将替换物料行的父项，指向关系主件    
            var maps = ppbomDataView.PPBomEntryList.GroupBy(x => x.ReplaceGroup).ToDictionary(k => k.Key
                                        , v => v.Where(x => x.IsKeyItem && Convert.ToInt32(x.MaterialType) == 1).FirstOrDefault());
            foreach (var entry in ppbomDataView.PPBomEntryList)
            {
                // Type 3 rows point at their group's key row and mark it with expand type 16; with
                // no key row the type 3 row itself gets 16. Every other row gets 16 directly.
                if (Convert.ToInt32(entry.MaterialType) == 3) //替换物料行
                {
                    var replaceGroup = entry.ReplaceGroup;
                    PPBomBillView.PPBomEntry rplBom;
                    if (maps.TryGetValue(replaceGroup, out rplBom))
                    {
                        if (ObjectUtils.IsNullOrEmpty(rplBom))
                        {
                            entry.RowExpandType = 16;  //演算状态 1、展开 4合法 16项目新增
                        }
                        else
                        {
                            entry.ParentRowId = rplBom.RowId;
                            rplBom.RowExpandType = 16;//演算状态 1、展开 4合法 16项目新增
                        }
                    }
                }
                else
                {
                    entry.RowExpandType = 16;//演算状态 1、展开 4合法 16项目新增
                }
            }
        }


        private void FillEntrustPickOrgId(IEnumerable<PPBomBillView.PPBomEntry> lstPpBomEntry,long entrustOrgId, long prdOrgId)
        {
            //领料物料需求来源
            Enu_ReleaseType releaseType;
            ReleaseOption.ActionOption.TryGetVariableValue("releaseType", out releaseType);
            // 只有是委外预留单的场景才回写委外信息
            if (releaseType == Enu_ReleaseType.EntrustReservation)
            {
                foreach (var ppbomEntry in lstPpBomEntry)
                {
                    var entrustMaterialSource = ppbomEntry.DataEntity["SupplyMode"].ToString();
                    switch (entrustMaterialSource)
                    {
                        case "A":
                            ppbomEntry.DataEntity["EntrustPickOrgId_Id"] = entrustOrgId;
                            break;
                        case "B":
                            ppbomEntry.DataEntity["EntrustPickOrgId_Id"] = prdOrgId;
                            break;
                        default:
                            ppbomEntry.DataEntity["EntrustPickOrgId_Id"] = prdOrgId;
                            break;
                    }
                 }
            }
            else
            {
                if (entrustOrgId > 0)
                {
                    foreach (var ppbomEntry in lstPpBomEntry)
                    {
                        //子项供应组织与委外组织相同时填充委外组织，否则填充生产组织
                        if (ppbomEntry.ChildSupplyOrgId_Id == 0)
                        {
                            ppbomEntry.DataEntity["EntrustPickOrgId_Id"] = prdOrgId;
                        }
                        else
                        {
                            ppbomEntry.DataEntity["EntrustPickOrgId_Id"] = (ppbomEntry.ChildSupplyOrgId_Id != entrustOrgId) ?
                                                                             prdOrgId : entrustOrgId;
                        }
                    }
                }
                else
                {
                    //非委外单则填充生产组织
                    foreach (var ppbomEntry in lstPpBomEntry)
                    {
                        ppbomEntry.DataEntity["EntrustPickOrgId_Id"] = prdOrgId;
                    }
                }
            }
        }

        /// <summary>
        /// 获取对应的生产订单
        /// </summary>
        /// <param name="ppbomBillView"></param>
        /// <param name="dicMoLink"></param>
        /// <param name="mobill"></param>
        /// <returns></returns>
        private MoBillView.TreeEntity FindSrcMoEntry(PPBomBillView ppbomBillView,
            Dictionary<long, IGrouping<long, DynamicObject>> dicMoLink, out MoBillView mobill)
        {
            // Takes the first link of the first row to get the plan order id, then walks from the
            // first order link for that plan order up to its entry and order. If several order
            // entries share the plan order, the first one wins.
            MoBillView.TreeEntity moEntry = null;
            mobill = null;
            var link = ppbomBillView.PPBomEntryList.FirstOrDefault().FEntity_LinkList.FirstOrDefault();
            IGrouping<long, DynamicObject> list = null;
            DynamicObject dyn = null;
            if (dicMoLink.TryGetValue(Convert.ToInt64(link.SBillId), out list))
            {
                dyn = list.FirstOrDefault();
                moEntry = (MoBillView.TreeEntity)((dyn as DynamicObject).Parent as DynamicObject);
                mobill = (MoBillView)((moEntry.DataEntity as DynamicObject).Parent as DynamicObject);
            }
            return moEntry;
        }

        #endregion

        #endregion

        #region 反写生产订单预留关系
        private void ReserveLinkChangeParent(IEnumerable<DynamicObject> moItems)
        {
            // Runs only when reservation is enabled; every order entry becomes one link row, and
            // all rows are submitted in a single call.
            if (!this.EnabledReserve) { return; }
            var reserveArgs = new ReserveConvertArgs();
            var reserveService = new ReserveLinkService();
            var rows = new List<ConvertSelectRow>();
            var dicOrigins = ReleaseItems.ToDictionary(p => ((object)p["Id"]).ToString());
            foreach (var item in moItems)
            {
                var moBill = (MoBillView)item;
                foreach (var moEntry in moBill.TreeEntityList)
                {
                    var linkByMo = moEntry.FTREEENTITY_LinkList.FirstOrDefault();                   
                    var row = new ConvertSelectRow();
                    var srcBill = new OriBillInfo();
                    srcBill.FormID = "PLN_PLANORDER";
                    // The entry's first link must name a plan order among the release items, since
                    // its bill number is read without a null check.
                    var planOrderBill = FindSrcBillView(dicOrigins,linkByMo.SBillId);
                    srcBill.BillNo = planOrderBill.BillNo;
                    srcBill.InterID = linkByMo.SBillId;
                    // A source entry id of 0 is sent as an empty string, linking the reservation
                    // to the plan order header.
                    srcBill.EntryID = moEntry.SrcBillEntryId == 0 ? "" : moEntry.SrcBillEntryId.ToString();
                    row.SrcBillInfo = srcBill;
                    var supBill = new OriBillInfo();                    
                    supBill.FormID = "PRD_MO";
                    supBill.BillNo = moBill.BillNo;
                    supBill.InterID = moBill.Id.ToString();
                    supBill.EntryID = moEntry.Id.ToString();
                    row.SupplyBillInfo = supBill;//供应单据
                    row.BaseSupplyUnitID = moEntry.BaseUnitId_Id;//供应基础单位
                    // The order entry supplies its base yield quantity, finish date, material,
                    // BOM, MTO and project numbers as the reserved supply.
                    row.BaseSupplyQty = moEntry.BaseYieldQty;//供应基础数量
                    row.SupplyAuxpropID = moEntry.AuxPropId_Id;//供应辅助属性
                    row.SupplyBomID = moEntry.BomId_Id;//供应BOMID
                    row.SupplyDate = moEntry.FinishDate; //供应日期
                    row.SupplyMaterialID = moEntry.MaterialId_Id;//供应物料
                    row.SupplyMtoNO = moEntry.MTONo; //供应关联业务号
                    row.SupplyOrgID = moBill.PrdOrgId_Id;
                    row.SupplyProjectNO = moEntry.ProjectNo;//供应项目号
                    rows.Add(row);
                }
            }
            reserveArgs.SelectRows = rows;
            reserveService.ReserveLinkOnConvert(this._context, reserveArgs, OperateOption.Create());
        }

        #endregion

        #region 反写生产用料清单预留关系
        private void ReserveLinkChangeChild(IEnumerable<DynamicObject> ppbomItems)
        {
            // Returns when there are no lists or reservation is off. The plan order is resolved
            // once per list from its first row's link and reused for all its rows; rows without
            // links are skipped.
            if (ListUtils.IsEmpty(ppbomItems) || !EnabledReserve)
            {
                return;
            }
            var reserveArgs = new ReserveConvertArgs();
            var reserveService = new ReserveLinkService();
            var rows = new List<ConvertSelectRow>();
            var dicOrigins = ReleaseItems.ToDictionary(p => ((object)p["Id"]).ToString());
            foreach (var item in ppbomItems)
            {
                var ppbom = (PPBomBillView)item;
                if (!ListUtils.IsEmpty(ppbom.PPBomEntryList))
                {
                    var firstSubJectEntry = ppbom.PPBomEntryList.FirstOrDefault().FEntity_LinkList.FirstOrDefault();
                    var planOrderBill = FindSrcBillView(dicOrigins, firstSubJectEntry.SBillId);
                    foreach (var ppbomEntry in ppbom.PPBomEntryList)
                    {
                        if (!ListUtils.IsEmpty(ppbomEntry.FEntity_LinkList))
                        {
                            //如果存在关联关系则选一个关联关系，构造参数 
                            var linkByPPBom = ppbomEntry.FEntity_LinkList.FirstOrDefault();
                            var row = new ConvertSelectRow();
                            var srcBill = new OriBillInfo();
                            srcBill.FormID = "PLN_PLANORDER";
                            srcBill.BillNo = planOrderBill.BillNo;
                            srcBill.InterID = linkByPPBom.SBillId;
                            srcBill.EntryID = linkByPPBom.SId;
                            row.SrcBillInfo = srcBill;
                            var supBill = new OriBillInfo();
                            supBill.FormID = "PRD_PPBOM";
                            supBill.BillNo = ppbom.BillNo;
                            supBill.InterID = ppbom.Id.ToString();
                            supBill.EntryID = ppbomEntry.Id.ToString();
                            row.SupplyBillInfo = supBill;
                            row.BaseSupplyUnitID = ppbomEntry.BaseUnitID_Id;
                            // 物料属性为物料用量时，所需数量等于计划订单明细中实配数-已领数
                            row.BaseSupplyQty = ppbomEntry.MaterialType.Equals("2") ?
                                                ppbomEntry.BasePickedQty : ppbomEntry.BaseMustQty;//供应基础数量
                            row.SupplyAuxpropID = ppbomEntry.AuxPropID_Id;//供应辅助属性
                            row.SupplyBomID = ppbomEntry.BOMID_Id;//供应BOMID
                            row.SupplyDate = ppbomEntry.NeedDate; //供应日期
                            row.SupplyMaterialID = ppbomEntry.MaterialID_Id;//供应物料
                            row.SupplyMtoNO = ppbomEntry.MTONO; //供应关联业务号
                            row.SupplyOrgID = ppbomEntry.SupplyOrg_Id;
                            row.SupplyProjectNO = ppbomEntry.ProjectNO;//供应项目号
                            row.SupplyStockID = ppbomEntry.StockID_Id;//供应库存
                            row.SupplyStockLocID = ppbomEntry.StockLocID_Id;//供应仓位
                            row.SupplyLot_Text = ppbomEntry.Lot_Text;//供应批号
                            row.SupplyLotId = ppbomEntry.Lot_Id;//供应批号
                            rows.Add(row);
                        }
                    }
                }
            }
            reserveArgs.SelectRows = rows;
            reserveService.ReserveLinkOnConvert(this._context, reserveArgs, OperateOption.Create());
        }

        #endregion

        #region 正常投放业务情况

        /// <summary>
        /// 这里假定要么全存在要么都不存在
        /// </summary>
        /// <param name="keyItems"></param>
        /// <returns></returns>
        private PlanOrderBillView.PLBOMENTRY GetReplaceKeyMaterial(List<PlanOrderBillView.PLBOMENTRY> keyItems)
        {
            // Queries which of the given BOM entries have no parent row id and takes only the
            // first returned row. The key item with that BOM entry id is returned, or null for an
            // empty input.
            var allBomIds = keyItems.Select(k => k.BOMEntryID).ToList();
            if (ListUtils.IsEmpty(allBomIds))
            {
                return null;
            }
            var parms = new List<SqlParam>();
            parms.Add(new SqlParam("@FID", KDDbType.udt_inttable, allBomIds.Distinct().ToArray()));
            string sql = $@"SELECT a.FEntryID FROM T_ENG_BOMCHILD_A a 
                        INNER JOIN table(fn_StrSplit(@FID, ',', 1)) t on a.FEntryID=t.FID
                    where (a.FParentRowId is null or len(a.FParentRowId)=0) ";
            var dynEntry = AppServiceContext.DBService.ExecuteDynamicObject(this._context, sql, null, null, CommandType.Text, parms.ToArray()).FirstOrDefault();
            var entryId = DataEntityExtend.GetDynamicObjectItemValue<long>(dynEntry, "FEntryID");
            return keyItems.Where(e => e.BOMEntryID == entryId).FirstOrDefault();
        }


        /// <summary>
        /// 获取计划员的默认业务组
        /// </summary>
        /// <param name="moBill"></param>
        private void GetPlannerGroup(DynamicObject moBill)
        {
            // Reads the planner's BD_PLANNERENTRY rows and copies the group of the first default
            // row into the order's work group; with no rows or no default row the order is left
            // unchanged.
            var plannerObject = DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(moBill, "PlannerID", null);
            var operatorEntrys = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(plannerObject, "BD_PLANNERENTRY", null);
            if (ListUtils.IsEmpty(operatorEntrys))
            {
                return;
            }
            foreach (var operatorEntry in operatorEntrys)
            {
                var isDefault = DataEntityExtend.GetDynamicValue<bool>(operatorEntry, "ISDEFAULT", false);
                // 将默认值的业务员设置至生产订单中
                if (isDefault)
                {
                    DataEntityExtend.SetDynamicObjectItemValue(moBill, "WorkGroupId_Id",
                        DataEntityExtend.GetDynamicValue<long>(operatorEntry, "OPERATORGROUPID_Id", 0));
                    break;
                }
            }
        }

        #endregion
    }
}
