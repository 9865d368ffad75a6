/*
 * Supports batch editing of plan orders, and this part of the partial class handles which rows and
 * columns appear, how edits map back to the bill, and which fields a release type opens or closes.
 * Rows are loaded from a filter, a list selection or plain ids. BindItemsToViewByFilter binds the
 * rows and renumbers their sequence. GetTargetField and GetTargetAp add the release bill type to
 * the base columns. GetTargeFieldAppearance orders those appearances and stores them in
 * LstFieldAppearance, which SetEntryFieldVisableByFliter later reads to show or hide them. The
 * class-level fields listField and planWorkCalendarCalcService carry state between calls: the
 * first must be filled by GetNotNeedUpdateField before IsNeedUpdateValueAfterOperater runs, and
 * the second is built once and then reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    ///  计划订单批量维护插件
    /// </summary>
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        #region 针对询检供关系处理
        /// <summary>
        /// 获取入库组织对应的query条件（只有查询inspect和wh的才需要进行此处理）
        /// </summary>
        /// <returns></returns>
        private string GetInStockOrgFilter(long demandOrgId, long supplyOrgId)
        {
            // Builds a SQL condition on FOrgId. It intersects the organisations related to the
            // demand org with those related to the supply org, each list taken from one
            // plan-relation call with true and one with false. When the intersection is empty, it
            // falls back to the user parameter DefInStockOrg.
            string query = string.Empty;
            // 要查需求组织和需求组织的上下游组织
            List<long> demandOrgs = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, true);
            List<long> demandOrgDown = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, demandOrgId, false);
            // 要查供应组织和供应组织的上下游组织
            List<long> supplyOrgs = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, true);
            List<long> supplyOrgDown = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, supplyOrgId, false);

            demandOrgs.AddRange(demandOrgDown);
            // Each org is added to its own list, so when demand and supply are the same org the
            // intersection is never empty. For example, 100 and 100 gives "FOrgId in (100)".
            demandOrgs.Add(demandOrgId);

            supplyOrgs.AddRange(supplyOrgDown);
            supplyOrgs.Add(supplyOrgId);

            //寻找交集
            List<long> orgIds = demandOrgs.Where(e => supplyOrgs.Contains(e)).ToList();
            #region 拼接query
            // The intersection keeps duplicates from the demand list, so an org can appear twice
            // inside the IN list. SQL treats that the same as appearing once.
            if (orgIds.Count > 0)
            {
                query = string.Format("FOrgId in ({0})", string.Join<long>(",", orgIds));
            }
            else
            {
                //加载参数
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderParam", true);
                // The fallback is read from the current user's PLN_PLANORDER user parameter, using
                // the PLN_PlanOrderParam metadata.
                DynamicObject userConfig = UserParamterServiceHelper.Load(this.Context, meta.BusinessInfo, this.Context.UserId, "PLN_PLANORDER", "UserParameter");
                if (userConfig != null && userConfig.DynamicObjectType.Properties.Contains("DefInStockOrg"))
                {
                    // 供应链协同关系参数(0: 仅使用采供关系(A);1: 优先使用采供关系, 再是联合库存(B);2: 优先使用联合库存关系, 再是采供关系(C);)
                    string proOrInvCo = Convert.ToString(userConfig["DefInStockOrg"]);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(proOrInvCo))
                    {
                        // The stored value is matched against the letters A, B and C. A gives a
                        // condition that matches nothing, B restricts to the demand org and C
                        // restricts to the supply org. Any other non-blank value leaves the query
                        // as an empty string.
                        switch (proOrInvCo)
                        {
                            case "A":
                                query = " 1=0 ";
                                break;
                            case "B":
                                query = $" FOrgId = {demandOrgId} ";
                                break;
                            case "C":
                                query = $" FOrgId = {supplyOrgId} ";
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // A blank parameter value, or a parameter object without DefInStockOrg, is
                        // handled like A. 1=0 is always false, so no org qualifies.
                        query = " 1=0 ";
                    }
                }
                else
                {
                    query = " 1=0 ";
                }
            }
            #endregion
            return query;
        }
        #endregion

        /// <summary>
        /// 根据传入的字段列表控制界面字段显示
        /// </summary>
        /// <param name="filterParam">界面过滤项参数，一般不为空</param>
        /// <param name="columnSetting">用户设置的列信息，值为空时，使用系统配置的过滤列，字段进行显示</param>
        public override void SetEntryFieldVisableByFliter(FilterParameter filterParam = null, string columnSetting = null)
        {
            // Nothing changes unless at least one source of column information is supplied. This
            // also guarantees that filterParam is non-empty when the else branch below runs.
            if (ObjectUtils.IsNullOrEmpty(filterParam) && ObjectUtils.IsNullOrEmpty(columnSetting))
            {
                return;
            }
            List<Appearance> appearances = base.LstFieldAppearance;
            HashSet<string> HasShowKeys = new HashSet<string>();
            int i;
            if (!ObjectUtils.IsNullOrEmpty(columnSetting))
            {
                // The JSON is parsed from base.ColumnSetting. The columnSetting argument only
                // decides which branch is taken.
                JSONArray curSetting = new JSONArray(base.ColumnSetting);
                for (i = 0; i < curSetting.Count; i++)
                {
                    Dictionary<string, object> colInfo = (Dictionary<string, object>)curSetting[i];
                    // Only entries whose V value is 1 count as shown. Their F key is stored in
                    // upper case, so later comparisons are case-insensitive.
                    if (colInfo.ContainsKey("V") && 1 == DictionaryUtils.GetInt(colInfo, "V"))
                    {
                        string fieldKey = DictionaryUtils.GetString(colInfo, "F");
                        if (!HasShowKeys.Contains(fieldKey.ToUpperInvariant()))
                        {
                            HasShowKeys.Add(fieldKey.ToUpperInvariant());
                        }
                    }
                }
            }
            else
            {
                // Without a column setting, every column in the filter's ColumnInfo counts as
                // shown.
                List<ColumnField> columns = filterParam.ColumnInfo;
                foreach (var column in columns)
                {
                    string fieldKey = column.FieldName;
                    if (!HasShowKeys.Contains(fieldKey.ToUpperInvariant()))
                    {
                        HasShowKeys.Add(fieldKey.ToUpperInvariant());
                    }
                }
            }
            foreach (ControlAppearance fAppearance in appearances)
            {
                // Only real field appearances are handled. Proxy field appearances and non-field
                // controls keep their current visibility.
                if (!(fAppearance is FieldAppearance) || (fAppearance is ProxyFieldAppearance))
                {
                    continue;
                }
                string upFieldKey = fAppearance.Key.ToUpperInvariant();
                // 先判断，如果需要显示，那么肯定在userColFileds中
                if (HasShowKeys.Any(w => w.Equals(upFieldKey)))
                {
                    (View as IView).StyleManager.SetVisible(fAppearance, "apFilterKey", true);
                }
                else if (HasShowKeys.Any(w => w.IndexOf(upFieldKey) >= 0))
                {
                    // A shown key can be a compound such as FMATERIALID_FNUMBER. It is split on
                    // underscores, and the field is shown only if one segment equals its key
                    // exactly. A field FMATERIAL merely contained in that key matches no segment,
                    // and its visibility is left unchanged rather than hidden.
                    List<string> upFilds = HasShowKeys.Where(w => w.IndexOf(upFieldKey) >= 0).ToList();
                    foreach (string upFieldKey2 in upFilds)
                    {
                        string[] keys = upFieldKey2.Split(new char[]
                        {
                            '_'
                        });
                        if (keys.Any((string w) => w.Equals(upFieldKey)))
                        {
                            (View as IView).StyleManager.SetVisible(fAppearance, "apFilterKey", true);
                            break;
                        }
                    }
                }
                else
                {
                    (View as IView).StyleManager.SetVisible(fAppearance, "apFilterKey", false);
                }
            }
            // Refreshes the entry grid once, after all visibility changes have been made.
            View.UpdateView("FBatchEntity");
        }

        /// <summary>
        /// 根据界面呈现内容内容绑定需求订单
        /// </summary>
        private void BindItemsToViewByFilter(FilterParameter filterParam)
        {
            // A missing filter leaves the grid untouched. This is different from a filter that
            // returns no orders, which clears the grid below.
            if (ObjectUtils.IsNullOrEmpty(filterParam))
            {
                return;
            }
            // 获取基础（即各类key服务类数据）
            IEnumerable<DynamicObject> orders = PlanOrderBatchServiceHelper.GetPoByFilter(Context, filterParam);
            if (!ListUtils.IsEmpty(orders))
            {
                base.BindItemsToView(orders.ToList());
                Entity entryEntity = View.Model.BillBusinessInfo.GetEntity("FBatchEntity");
                // The sequence is rewritten as 1..n in row order after binding. For example, three
                // bound orders get Seq 1, 2 and 3, whatever sequence they carried before.
                for (int i = 1; i <= View.Model.GetEntryRowCount("FBatchEntity"); i++)
                {
                    DynamicObject entryRow = this.View.Model.GetEntityDataObject(entryEntity)[i - 1];
                    entryEntity.SeqDynamicProperty.SetValue(entryRow, i);
                }
                return;
            }
            // No matching orders: the existing entry rows are removed so the grid does not keep
            // stale results.
            this.DeleteEntryRow();
        }

        /// <summary>
        /// 删除单据行
        /// </summary>
        private void DeleteEntryRow()
        {
            // Removes all rows of FBatchEntity from the model. The view is then refreshed so the
            // grid matches the model.
            Model.DeleteEntryData("FBatchEntity");
            View.UpdateView("FBatchEntity");
        }

        /// <summary>
        ///     listSelectRow转成页面对象
        /// </summary>
        private List<DynamicObject> BuildPoItemsByList(IEnumerable<Kingdee.BOS.Core.List.ListSelectedRow> selectedRows)
        {
            List<DynamicObject> formBills = new List<DynamicObject>();
            if (ListUtils.IsEmpty(selectedRows))
            {
                return formBills;
            }
            // Loads every selected bill in one call, using the target form's object type. The
            // result comes back in the loader's order, not in selection order.
            DynamicObject[] poFromDataBaseByArray = BusinessDataServiceHelper.Load(Context,
                selectedRows.Select(o => o.PrimaryKeyValue).ToArray(), TargetBusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(poFromDataBaseByArray))
            {
                return formBills;
            }

            HashSet<long> loadBillIds = new HashSet<long>();
            // Indexes the loaded bills by Id, keeping the first object when an Id occurs more than
            // once.
            Dictionary<long, DynamicObject> dictionary = poFromDataBaseByArray.GroupBy(g => g.GetDynamicValue<long>("Id", 0L))
                .ToDictionary(d => d.Key, v => v.First());
            // Walks the selection rather than the loaded array, so the output follows selection
            // order and each bill appears once. Selection [5, 3, 5] yields the objects for 5 and
            // 3, and selected ids that failed to load are skipped.
            foreach (var item in selectedRows)
            {
                long billId = Convert.ToInt64(item.PrimaryKeyValue);
                if (dictionary.TryGetValue(billId, out DynamicObject dynamicObject) && !loadBillIds.Contains(billId))
                {
                    formBills.Add(dynamicObject);
                    loadBillIds.Add(billId);
                }
            }
            return formBills;
        }

        /// <summary>
        ///     根据id生成页面对象
        /// </summary>
        private List<DynamicObject> BuildPoItemsByIds(object[] ids)
        {
            // Returns the loaded objects as they come, with no reordering or de-duplication,
            // unlike BuildPoItemsByList.
            return BusinessDataServiceHelper.Load(Context, ids, TargetBusinessInfo.GetDynamicObjectType()).ToList();
        }

        /// <summary>
        /// 行数据填充单据数据包
        /// </summary>
        /// <param name="rowData">一行数据</param>
        /// <param name="billData">整个填充数据</param>
        public override void RowDataMapToBillData(DynamicObject rowData, DynamicObject billData)
        {
            // Writes the yield rate, the base yield quantity and the release bill type from one
            // edit row into the first PLSubHead row of the bill.
            Entity subHeadEntry = TargetBusinessInfo.GetEntity("FSubEntity");
            var releaseQty = Convert.ToDecimal(billData["BaseFirmQty"].ToString());
            decimal yieldRate = new decimal(0);

            // Row type "1" takes the yield rate from the edit row itself. Other rows reuse the
            // rate already on the bill's first PLSubHead row, or 0 when that collection is empty.
            if (rowData["RowType"].ToString().Equals("1")) //table层级
            {
                yieldRate = Convert.ToDecimal(rowData["YieldRate"].ToString());
            }
            else  //item层级
            {
                DynamicObjectCollection subHead = billData["PLSubHead"] as DynamicObjectCollection;
                if (!ListUtils.IsEmpty(subHead))
                    yieldRate = (billData["PLSubHead"] as DynamicObjectCollection)[0].
                    GetDynamicValue<decimal>("YieldRate", new decimal(0));
            }
            //成品率为0时按100计算
            if (new decimal(0) == yieldRate)
                yieldRate = new decimal(100);
            // The released quantity is grossed up by the yield. For example, 90 at a yield of 90
            // gives 90 × 100 / 90 = 100. A zero yield was replaced by 100 above, which keeps the
            // quantity unchanged and avoids dividing by zero.
            decimal baseYieldQty = releaseQty * new decimal(100) / yieldRate;

            DynamicObjectCollection pLSubHead = billData["PLSubHead"] as DynamicObjectCollection;
            // When the collection holds no rows, a new row is created. Otherwise the same three
            // values overwrite the first row, and any further rows are not touched.
            if (ListUtils.IsEmpty(pLSubHead)) //这个地方需要要求添加
            {
                DynamicObject pLSubHeadEntry = new DynamicObject(subHeadEntry.DynamicObjectType);
                pLSubHeadEntry["YieldRate"] = yieldRate;
                pLSubHeadEntry["BaseYieldQty"] = baseYieldQty;
                pLSubHeadEntry["ReleaseBillType_Id"] = rowData["ReleaseBillType_Id"];
                pLSubHead.Add(pLSubHeadEntry);
            }
            else
            {
                (billData["PLSubHead"] as DynamicObjectCollection)[0]["YieldRate"] = yieldRate;
                (billData["PLSubHead"] as DynamicObjectCollection)[0]["BaseYieldQty"] = baseYieldQty;
                (billData["PLSubHead"] as DynamicObjectCollection)[0]["ReleaseBillType_Id"] = rowData["ReleaseBillType_Id"];
            }
        }

        /// <summary>
        /// Adds the release bill type field to the base target fields, so it can be edited in
        /// batch.
        /// </summary>
        public override List<Field> GetTargetField(BusinessInfo targetBusiness)
        {
            List<Field> list = new List<Field>();
            list.AddRange(base.GetTargetField(targetBusiness));
            list.Add(targetBusiness.GetField("FRELEASEBILLTYPE"));
            return list;
        }

        /// <summary>
        /// Puts the appearances in the order given by GetFieldOrder, matching keys
        /// case-insensitively. Appearances not named there follow in their original order.
        /// </summary>
        public override List<Appearance> GetTargeFieldAppearance()
        {
            List<Appearance> appearances = GetTargetAp();
            List<Appearance> lstFieldAppearance = new List<Appearance>();
            List<string> orderBy = GetFieldOrder();
            foreach (var numberBy in orderBy)
            {
                var fieldAp = appearances.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, numberBy));
                if (!ObjectUtils.IsNullOrEmpty(fieldAp))
                {
                    lstFieldAppearance.Add(fieldAp);
                }
            }
            var unfieldAp = appearances.Except(lstFieldAppearance).ToList();
            unfieldAp.ForEach(p =>
            {
                lstFieldAppearance.Add(p);
            });
            // Stored on the base class because SetEntryFieldVisableByFliter reads
            // LstFieldAppearance to decide what to show or hide.
            base.LstFieldAppearance = lstFieldAppearance;
            return lstFieldAppearance;
        }

        public override List<Appearance> GetTargetAp()
        {
            List<Appearance> aps = new List<Appearance>();
            aps.AddRange(base.GetTargetAp());
            Appearance releaseBillTypeWidth = base.TargetLayoutInfo.GetAppearance("FRELEASEBILLTYPE");
            ControlAppearance releaseBillType = (ControlAppearance)releaseBillTypeWidth;
            // Before it is added, the release bill type appearance is reassigned to the target
            // head entity key.
            releaseBillType.EntityKey = base.TargetHeadEntityKey;
            aps.Add(releaseBillType);
            return aps;
        }

        /// <summary>
        /// 不需要更新值的字段
        /// </summary>
        private void GetNotNeedUpdateField()
        {
            // Fills listField, which IsNeedUpdateValueAfterOperater reads. This must run before
            // that check is used.
            listField = new List<Field>
            {
                this.MyBusinessInfo.GetField("FYieldRate"),
                this.MyBusinessInfo.GetField("FReleaseBillType")
            };
        }

        /// <summary>
        /// 字段是否需要更新值
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedUpdateValueAfterOperater(Field updateField)
        {
            // Returns false only for the fields held in listField (yield rate and release bill
            // type once GetNotNeedUpdateField has run), and true for every other field.
            return !listField.Contains(updateField);
        }

        /// <summary>
        /// 当输入值的字段：不是表头字段时
        /// </summary>
        /// <param name="field"></param>
        /// <param name="activeRow"></param>
        /// <param name="curRow"></param>
        /// <returns></returns>
        public override bool UpdateValueIsNotHeadField(Field field, DynamicObject activeRow, DynamicObject curRow)
        {
            // Only the release bill type is handled here. Returning false for other fields leaves
            // them to the caller's default handling.
            bool isHandle = false;
            // 发放类型
            if (field.Key.EqualsIgnoreCase("FReleaseBillType"))
            {
                DynamicObjectCollection subHead = curRow["PLSubHead"] as DynamicObjectCollection;
                // The value is taken from the first PLSubHead row of the current bill and written
                // onto the active grid row.
                this.Model.SetValue(field, activeRow, subHead[0][field.PropertyName]);
                isHandle = true;
            }
            return isHandle;
        }

        /// <summary>
        /// 根据发放类型锁定界面字段
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="releaseType"></param>
        private void SetFieldLockByReleaseType(DynamicObject dynamicObject, string releaseType)
        {
            // Three independent groups (production, purchase, subcontract) are set one after
            // another. Passing false to a DoLock method disables the group's fields, and that
            // group's values are cleared. For example, PurChaseOrder disables and clears
            // FPrdDeptId under FPrdBatch, enables the owner fields, and leaves the purchase and
            // subcontract fields enabled.
            if (releaseType == Enu_ReleaseType.PurChaseOrder.ToString())
            {
                DoLockPrdField(dynamicObject, false);
                ClearPrdFieldValue(dynamicObject);
            }
            else
            {
                DoLockPrdField(dynamicObject, true);
            }

            // Production-type releases disable and clear the supplier and purchase department.
            // Every other release type enables them.
            if (releaseType == Enu_ReleaseType.ProOrder.ToString()
                || releaseType == Enu_ReleaseType.ReworkOrder.ToString()
                || releaseType == Enu_ReleaseType.ManProdOrderONLY.ToString())
            {
                DoLockPurChaseField(dynamicObject, false);
                ClearPurChaseFieldValue(dynamicObject);
            }
            else
            {
                DoLockPurChaseField(dynamicObject, true);
            }

            // Subcontract releases disable and clear both department fields under FSubBatchEntity.
            // Any release type that matches none of the three checks ends up with all three groups
            // enabled.
            if (releaseType == Enu_ReleaseType.SubOrder.ToString())
            {
                DoLockSubField(dynamicObject, false);
                ClearSubFieldValue(dynamicObject);
            }
            else
            {
                DoLockSubField(dynamicObject, true);
            }
        }

        /// <summary>
        /// 置灰委外字段
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="lockFlag"></param>
        private void DoLockSubField(DynamicObject dynamicObject, bool lockFlag)
        {
            // lockFlag is passed straight through as the enabled state, so false greys both fields
            // out, within the FSubBatchEntity entity only.
            this.View.StyleManager.SetEnabled("FPurDeptId", dynamicObject, "FSubBatchEntity", lockFlag);
            this.View.StyleManager.SetEnabled("FPrdDeptId", dynamicObject, "FSubBatchEntity", lockFlag);
        }

        /// <summary>
        /// 清空委外字段的值
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void ClearSubFieldValue(DynamicObject dynamicObject)
        {
            // The clear goes through field metadata without an entity key and sets an empty string
            // on the given row.
            Field purDeptIdField = MyBusinessInfo.GetField("FPurDeptId");
            Field prdDeptIdField = MyBusinessInfo.GetField("FPrdDeptId");
            this.View.Model.SetValue(purDeptIdField, dynamicObject, "");
            this.View.Model.SetValue(prdDeptIdField, dynamicObject, "");
        }

        /// <summary>
        /// 置灰采购字段
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="lockFlag"></param>
        private void DoLockPurChaseField(DynamicObject dynamicObject, bool lockFlag)
        {
            // Same convention as the subcontract group, applied to the supplier and purchase
            // department in FPurBatchEntity.
            this.View.StyleManager.SetEnabled("FSupplierId", dynamicObject, "FPurBatchEntity", lockFlag);
            this.View.StyleManager.SetEnabled("FPurDeptId", dynamicObject, "FPurBatchEntity", lockFlag);
        }

        /// <summary>
        /// 清空采购字段的值
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void ClearPurChaseFieldValue(DynamicObject dynamicObject)
        {
            Field purDeptIdField = MyBusinessInfo.GetField("FSupplierId");
            Field prdDeptIdField = MyBusinessInfo.GetField("FPurDeptId");
            this.View.Model.SetValue(purDeptIdField, dynamicObject, "");
            this.View.Model.SetValue(prdDeptIdField, dynamicObject, "");
        }

        /// <summary>
        /// 置灰生产字段
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="lockFlag"></param>
        private void DoLockPrdField(DynamicObject dynamicObject, bool lockFlag)
        {
            this.View.StyleManager.SetEnabled("FPrdDeptId", dynamicObject, "FPrdBatch", lockFlag);
            // The owner type and owner are set to the opposite state. When the production
            // department is disabled they are enabled, and when it is enabled they are disabled.
            this.View.StyleManager.SetEnabled("FOwnerTypeId", dynamicObject, "FPrdBatch", !lockFlag);
            this.View.StyleManager.SetEnabled("FOwnerId", dynamicObject, "FPrdBatch", !lockFlag);
        }

        /// <summary>
        /// 清空生产字段的值
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void ClearPrdFieldValue(DynamicObject dynamicObject)
        {
            // Only the production department is cleared. The owner fields keep their values.
            Field prdDeptIdField = MyBusinessInfo.GetField("FPrdDeptId");
            this.View.Model.SetValue(prdDeptIdField, dynamicObject, "");
        }

        /// <summary>
        /// 根据发放类型获取组织职能
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        private string GetFunctionByReleaseType(string releaseType)
        {
            string funcN = string.Empty;
            // The parse is case-sensitive. A string that is not an enum name gives an empty
            // result. A numeric string is also accepted by Enum.TryParse and is treated as the
            // member with that value.
            if (!Enum.TryParse(releaseType, out Enu_ReleaseType enu_ReleaseType))
            {
                return funcN;
            }
            switch (enu_ReleaseType)
            {
                case Enu_ReleaseType.ProOrder:
                case Enu_ReleaseType.SubOrder:
                case Enu_ReleaseType.ReworkOrder:
                case Enu_ReleaseType.ManProdOrderONLY:
                    // All four production and subcontract types share one function code, and
                    // purchase has another. Any other parsed type returns an empty string.
                    funcN = "104";
                    break;
                case Enu_ReleaseType.PurChaseOrder:
                    funcN = "102";
                    break;
            }
            return funcN;
        }

        /// <summary>
        /// 获取验证的字段
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        private string GetValidationFieldKey(string releaseType)
        {
            string funcN = string.Empty;
            // The parse result is not checked. On failure the out value is the enum's default
            // (zero) and goes through the switch like any other value, so the result is empty
            // unless zero matches one of the cases.
            Enum.TryParse(releaseType, out Enu_ReleaseType enu_ReleaseType);
            switch (enu_ReleaseType)
            {
                case Enu_ReleaseType.PurChaseOrder:
                    funcN = "PurRate";
                    break;
                case Enu_ReleaseType.ProOrder:
                case Enu_ReleaseType.ReworkOrder:
                case Enu_ReleaseType.ManProdOrderONLY:
                    funcN = "PRDRate";
                    break;
                case Enu_ReleaseType.SubOrder:
                    funcN = "SubRate";
                    break;
            }
            return funcN;
        }
        /// <summary>
        /// On a copied row, resets the planned start date to today. It then recalculates the
        /// planned finish date, but only when the demand and supply orgs differ.
        /// </summary>
        private void ResetPlanFinishDate(DynamicObject dynamicObject)
        {
            // 复制行时计划开工日期取当前系统日期
            if (OperationNumber.Equals("CopyEntryRow"))
            {
                Field planStartDate = MyBusinessInfo.GetField("FPlanStartDate");
                // Converting to the short date string and parsing it back drops the time of day,
                // so the start date becomes midnight of the system date.
                var currentSystemDate = Convert.ToDateTime(TimeServiceHelper.GetSystemDateTime(View.Context).ToShortDateString());
                // 保存计划开工日期
                View.Model.SetValue(planStartDate, dynamicObject, currentSystemDate);
            }
            PlanOrderBillView planOrder = (PlanOrderBillView)dynamicObject;
            // The start date above is set before this check, so a copied row gets today's date
            // even when the orgs match and the finish date is left alone.
            if (planOrder.DemandOrgId_Id == planOrder.SupplyOrgId_Id)
            {
                // 取消计划日期联动影响日期
                return;
            }
            // Created once and then reused. It counts forward from FPlanStartDate to
            // FPlanFinishDate on the demand org's calendar, with the supply org as the main org,
            // the material and base quantity as inputs, and QC lead time ignored.
            if (planWorkCalendarCalcService == null)
            {
                // DemandOrgId为配置的日历对象， SupplyOrgId为服务路线的组织
                planWorkCalendarCalcService =
                    MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(Context, new DateCalcByCalendarExpr
                    {
                        DstDateFieldKey = "FPlanFinishDate",
                        SrcDateFieldKey = "FPlanStartDate",
                        IsForwardCalc = true,
                        CalRefIdFieldKey = "FDemandOrgId",
                        CalRefIdFieldType = Enu_CalendarOwnerLayerType.Org,
                        MainOrgFieldKey = "FSupplyOrgId",
                        MaterialFieldKey = "FMaterialId",
                        BaseQtyFieldKey = "FBaseSugQty",
                        IgnoreQCLead = true
                    });
            }

            // Runs the date calculation against this row of FBatchEntity, which writes the result
            // into FPlanFinishDate.
            FormBusinessServiceUtil.InvokeService(View, dynamicObject, planWorkCalendarCalcService, "FBatchEntity", dynamicObject, 0);
        }

        // 兼容K3中的判断： 该方法根据isSingle值，判断是否是单组织的
        /// <summary>
        /// 判定是否是单组织
        /// isSingle时，判定是否是单组织
        /// !isSingle时，判定是否是多组织或没订货组织
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <returns></returns>
        private bool SinglePlanFinishDatePredicate(object dynamicObject, bool isSingle)
        {
            // The conversion to BOSDynamicRow is resolved at run time through dynamic and throws
            // if the argument is not convertible.
            BOSDynamicRow row = (dynamic)dynamicObject;
            var activeObject = row.ActiveObject;
            var demandOrgId = activeObject.GetDynamicObjectItemValue<long>("DemandOrgId_Id", 0L);
            var supplyOrgId = activeObject.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0L);
            // Missing org values default to 0. A row with neither org set therefore counts as
            // single-org, and one with only one org set does not.
            var isSameOrg = demandOrgId == supplyOrgId;
            if (isSingle)
            {
                return isSameOrg;
            }
            return !isSameOrg;
        }
    }
}
