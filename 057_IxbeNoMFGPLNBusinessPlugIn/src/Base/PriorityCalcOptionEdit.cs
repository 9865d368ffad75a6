/*
 * Edits a priority quick-calculation table whose entry rows form a chain of ranges, each with a
 * start and an end. The rows are either time ranges or quantity ranges, depending on the header
 * FParamType, where 1 means time. Changing the parameter type or the unit group wipes the grid
 * back to one row in the group's base unit. Editing an end value either appends a following row
 * that starts at that end, or deletes the following rows it now covers and shifts the next row's
 * start into that row's unit. Unit lookups are limited to the header unit group. On save, the last
 * row's end is forced to the maximum, and quantity rows get their base-unit quantities recomputed.
 * The field baseUnitId is the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    public class PriorityCalcOptionEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Upper bounds that stand in for an open end on the last row. MAXQTY also caps converted
        /// base-unit quantities.
        /// </summary>
        private const long MAXTIME = 999999;
        private const long MAXQTY = 999999999999;

        /// <summary>
        /// Base unit of the header unit group. It stays 0 until a group resolves and is reset to 0
        /// when the parameter type changes. It is written into FBaseUnitID of every row created by
        /// ClearEntity or EndDataChange.
        /// </summary>
        private long baseUnitId = 0;

        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // Only the value 1 selects time ranges; every other value is handled as quantity
            // ranges.
            bool isTime = MFGBillUtil.GetValue<int>(this.View.Model, "FParamType") == 1 ? true : false;
            Entity entity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDyamicObjs = this.Model.GetEntityDataObject(entity);

            if (!isTime)
            {
                // In quantity mode, every row needs a unit, because the base-quantity conversion
                // below has nothing to convert from otherwise. One empty unit cancels the whole
                // save.
                var Ums = entityDyamicObjs.Where(c => c["UnitID"] == null);
                if (Ums.ToList().Count > 0)
                {
                    e.Cancel = true;
                    this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("参数类型为数量负荷系数时，表体中数量单位不能为空。", "015098000002881",Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { }));
                    return;
                }
                // The last row's end is overwritten with the maximum whatever was typed, so the
                // final range is always open-ended.
                this.Model.SetValue("FQtyEnd", MAXQTY, entityDyamicObjs.Count - 1);
                // Runs after the unit check so that every row has a source unit for the
                // base-quantity conversion.
                RefreshBaseUnitQty();
            }
            else
            {
                this.Model.SetValue("FTimeEnd", MAXTIME, entityDyamicObjs.Count - 1);
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)// 优先级速算表界面时长段止，数量段止处理
            {
                case "FTimeEnd":
                    // An end of 0 passes without comparison. A nonzero end must be strictly
                    // greater than the row's start, so start 10 with end 10 is rejected and the
                    // edit is cancelled.
                    if (Convert.ToDecimal(e.Value) != 0)
                    {
                        if (Convert.ToDecimal(e.Value) <= MFGBillUtil.GetValue<decimal>(this.Model, "FTimeStart", e.Row))
                        {
                            this.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("时间段止要大于时间段起！", "015098000002882", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { }));
                            e.Cancel = true;
                            break;
                        }
                    }
                    break;
                case "FQtyEnd":
                    // Same rule as the time end. For example, start 5 with end 3 is rejected
                    // before the value reaches the model.
                    if (Convert.ToDecimal(e.Value) != 0)
                    {
                        if (Convert.ToDecimal(e.Value) <= MFGBillUtil.GetValue<decimal>(this.Model, "FQtyStart", e.Row))
                        {
                            this.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("数量段止要大于数量段起！", "015098000002883", Kingdee.BOS.Resource.SubSystemType.MFG, new Object[] { }));
                            e.Cancel = true;
                            break;
                        }
                    }
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Key)
            {
                case "FParamType": // 参数类型
                    // The base unit is cleared before ClearEntity so that the fresh row gets no
                    // unit left over from an earlier group.
                    this.baseUnitId = 0;
                    this.ClearEntity();
                    break;
                case "FUnitGroup":  //单位组
                    // The base unit is resolved before ClearEntity runs, because ClearEntity
                    // copies baseUnitId into the new first row.
                    this.GetBaseUnitByUnitGroup();
                    this.ClearEntity();
                    break;
                case "FQtyEnd":
                    this.EndDataChange(false, e.Row);
                    // Refocuses the edited row, since EndDataChange may have inserted or deleted
                    // rows around it.
                    this.View.SetEntityFocusRow("FEntity", e.Row);
                    break;
                case "FTimeEnd":
                    this.EndDataChange(true, e.Row);
                    this.View.SetEntityFocusRow("FEntity", e.Row);
                    break;
                case "FUnitID":  //单位
                    // Only the quantity unit field is handled here, so UnitFieldChang always runs
                    // with isTime false.
                    this.UnitFieldChang(false, e);
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string strFilter = null;
            // GetF7AndSetNumberEvent returns false in every case, so the lookup opens, and only
            // its filter narrows the list.
            e.Cancel = this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out strFilter);
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                // The unit-group condition is ANDed onto any filter already set instead of
                // replacing it.
                e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, strFilter);
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string strFilter = null;
            // The same filter applies when a unit is typed by number, so typed and picked units
            // are limited to the same group.
            this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out strFilter);
            if (!string.IsNullOrWhiteSpace(strFilter))
            {
                e.Filter = this.SqlAppendAnd(e.Filter, strFilter);
            }
        }

        #region private func

        private bool GetF7AndSetNumberEvent(string fieldKey, int iRow, out string strFilter)
        {
            bool isCancel = false;
            strFilter = null;
            switch (fieldKey)
            {
                case "FUnitID":
                    // For example, a unit group id of 100 gives the filter (FUnitGroupId=100).
                    strFilter = string.Format("(FUnitGroupId={0})", MFGBillUtil.GetValue<long>(this.View.Model, "FUnitGroup"));
                    break;
            }
            return isCancel;
        }

        private void RefreshTimeUnit(DataChangedEventArgs e)
        {
            int oldParamType = 0;
            // A value that cannot be parsed leaves 0, which makes the method return before any
            // conversion.
            int.TryParse(e.OldValue.ToString(), out oldParamType);   //获取旧参数类型
            int newParamType = 0;
            int.TryParse(e.NewValue.ToString(), out newParamType);   //获取新参数类型
            //未实际改变的去除初始化。20140102;
            if (oldParamType == 0 || newParamType == 0) return;
            string[] FieldKeys = new string[2] { "FTimeStart", "FTimeEnd" };
            // Converts FTimeStart and FTimeEnd of the event row from the old parameter type to the
            // new one through MFGBillUtil.FreshTime.
            MFGBillUtil.FreshTime(this.View, oldParamType, newParamType, FieldKeys, e.Row);
        }

        /// <summary>
        /// 根据基本单位刷新分录基本单位数量
        /// </summary>
        private void RefreshBaseUnitQty()
        {
            int count = this.Model.GetEntryRowCount("FEntity");
            //获取首行的基本单位
            long headUnit = MFGBillUtil.GetValue<long>(this.View.Model, "FBaseUnitID", 0);
            // Builds one conversion request per row, keyed by the row index, from that row's unit
            // to row 0's base unit, so that a single batched service call serves all rows.
            List<GetUnitConvertRateArgs> ListArgs = new List<GetUnitConvertRateArgs>();
            for (int i = 0; i < count; i++)
            {
                long entryUnit = MFGBillUtil.GetValue<long>(this.View.Model, "FUnitID", i);
                ListArgs.Add(new GetUnitConvertRateArgs()
                {
                    PrimaryKey = i,
                    MaterialId = 0,
                    SourceUnitId = entryUnit,
                    DestUnitId = headUnit
                });
            }
            Dictionary<long, IxbeNo.Core.BD.UnitConvert> dicUnitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, ListArgs);
            //最大数量20140106
            const decimal ConstQty = MAXQTY;
            for (int i = 0; i < count; i++)
            {
                IxbeNo.Core.BD.UnitConvert unitConvert;
                // A row missing from the returned dictionary keeps its previous base quantities.
                if (dicUnitConvert.TryGetValue(i, out unitConvert))
                {
                    decimal startQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FQtyStart", i); //FQtyStart 数量段起  默认为0
                    decimal endQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FQtyEnd", i);  //FQtyEnd 数量段止  默认为 MAXQTY;
                    decimal tempStartQty = unitConvert.ConvertQty(startQty);
                    decimal tempEndQty = unitConvert.ConvertQty(endQty);
                    // Converted values are capped at MAXQTY. For example, an end of MAXQTY in a
                    // unit worth 10 base units would become ten times the cap, so it is clamped
                    // back to MAXQTY.
                    this.View.Model.SetValue("FBaseQtyStart", tempStartQty > ConstQty ? ConstQty : tempStartQty, i);
                    this.View.Model.SetValue("FBaseQtyEnd", tempEndQty > ConstQty ? ConstQty : tempEndQty, i);
                }
            }
        }

        /// <summary>
        /// 根据单位组获取基本单位
        /// </summary>
        private void GetBaseUnitByUnitGroup()
        {
            long unitGroupId = MFGBillUtil.GetValue<long>(this.View.Model, "FUnitGroup");
            StringBuilder strWhere = new StringBuilder();
            // Selects the unit flagged as the base unit within the header's unit group.
            strWhere.AppendFormat("FUNITGROUPID={0} AND FISBASEUNIT=1", unitGroupId);
            //获取基本单位
            DynamicObjectCollection userInfos = QueryServiceHelper.GetDynamicObjectCollection(this.Context,
                new QueryBuilderParemeter()
                {
                    FormId = "BD_UNIT",
                    SelectItems = SelectorItemInfo.CreateItems("FUNITID"),
                    FilterClauseWihtKey = strWhere.ToString()
                });
            if (userInfos != null && userInfos.Count > 0)
            {//按计量组获取基本单位20140104
                // Takes the first unit found. When the query returns nothing, baseUnitId keeps its
                // previous value.
                baseUnitId = (long)userInfos.First()[0];
            }
        }

        /// <summary>
        /// 重置界面
        /// 1）时长段止，数量段止，单位数量清空
        /// 2）增加一行空行数据
        /// 3）参数类型：数量则反选
        /// </summary>
        private void ClearEntity()
        {
            // Removes every row and then makes sure exactly one blank row exists to hold the
            // defaults below.
            this.Model.DeleteEntryData("FEntity");
            if (this.Model.GetEntryRowCount("FEntity") < 1)
                this.Model.CreateNewEntryRow("FEntity");

            // In quantity mode, the first row's time unit is set to 0.
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FParamType") != 1)//如果设置为数量
            {
                this.Model.SetValue("FTimeUnit", 0, 0);
            }
            // The base unit and the row unit are both set to baseUnitId, so the first quantity
            // range starts out in the base unit.
            this.Model.SetValue("FBaseUnitID", baseUnitId, 0);//基本单位
            this.Model.SetValue("FUnitID", baseUnitId, 0);

            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 时间/数量段止
        /// </summary>
        /// <param name="isTime"></param>
        private void EndDataChange(bool isTime, int iRow)
        {
            string timeFieldKey = isTime ? "FTimeStart" : "FQtyStart";  //起
            string timeFieldKeyEnd = isTime ? "FTimeEnd" : "FQtyEnd";  //止
            string unitFieldKey = isTime ? "FTimeUnit" : "FUnitID";    //单位
            //止 的最大值
            long MAX = isTime ? MAXTIME : MAXQTY;
            int entryRowCounts = this.Model.GetEntryRowCount("FEntity");
            decimal tempStart = MFGBillUtil.GetValue<decimal>(this.View.Model, timeFieldKey, iRow);  //起
            decimal tempEnd = MFGBillUtil.GetValue<decimal>(this.View.Model, timeFieldKeyEnd, iRow);  //止
            long tempUnit = MFGBillUtil.GetValue<long>(this.View.Model, unitFieldKey, iRow);  //单位ID
            //如果为MAX 或 单位为空 则不进行处理
            if (tempEnd == MAX) return;
            // Rows without a unit are skipped, as are rows whose end already equals the maximum.
            // That includes a row just appended with an end of MAX.
            if (tempUnit == 0) return;
            //若相等 或 小于
            if (tempEnd <= tempStart)
            {
                //tempEnd为0 前端不能修改为负数不需要删除操作
                for (int i = entryRowCounts; tempEnd == 0 && (iRow + 1) < i; i--)
                {
                    // Runs only when the end is 0. It keeps deleting the row right after iRow
                    // until none follow. For example, with 5 rows and iRow 1, i takes the values
                    // 5, 4 and 3, so three deletions leave rows 0 and 1.
                    this.View.Model.DeleteEntryRow("FEntity", iRow + 1);
                }
                // A nonzero end that is not above the start leaves the grid unchanged.
                return;
            }
            //当前行为最后一行10657
            if (entryRowCounts == iRow + 1)
            {
                //插入一行
                Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                // When the edited row is the last one, a new row is appended after it with the
                // same unit, starting at this end and ending at the maximum. For example, row 0
                // from 0 to 100 kg adds row 1 from 100 kg to MAX.
                this.Model.CreateNewEntryRow(entryEntity, iRow + 1);
                //设置默认值
                if (!isTime)
                {
                    // A new quantity row gets a time unit of 0.
                    this.Model.SetValue("FTimeUnit", 0, iRow + 1);
                }
                this.Model.SetValue("FBaseUnitID", baseUnitId, iRow + 1);//基本单位
                this.Model.SetValue(unitFieldKey, tempUnit, iRow + 1);//单位
                this.Model.SetValue(timeFieldKey, tempEnd, iRow + 1);
                this.Model.SetValue(timeFieldKeyEnd, MAX, iRow + 1);

            }
            else
            {
                long earlyUnitID;
                long lastUnitID;
                if (isTime)
                {
                    earlyUnitID = MFGBillUtil.GetValue<long>(this.View.Model, "FTimeUnit", iRow);
                    lastUnitID = MFGBillUtil.GetValue<long>(this.View.Model, "FTimeUnit", iRow + 1);
                    // Time mode uses the stored unit ID values directly as the ratio. Following
                    // rows whose end is at or below the converted end are deleted. A row whose end
                    // is 0 stops the loop.
                    while ((MFGBillUtil.GetValue<decimal>(this.View.Model, timeFieldKeyEnd, iRow + 1) <= tempEnd * lastUnitID / earlyUnitID)
                        && (MFGBillUtil.GetValue<decimal>(this.View.Model, timeFieldKeyEnd, iRow + 1) != 0))//时间换算数量止=时间止换算数量
                    {
                        this.View.Model.DeleteEntryRow("FEntity", iRow + 1);
                        // After a deletion, the next row has shifted up into iRow+1, so its unit
                        // is read again before the next comparison.
                        lastUnitID = MFGBillUtil.GetValue<long>(this.View.Model, "FTimeUnit", iRow + 1);
                    }
                    // The surviving next row starts at this row's end, scaled by the same unit-ID
                    // ratio. For example, end 2 with early ID 1 and next ID 3 gives a start of 6.
                    this.View.Model.SetValue(timeFieldKey, tempEnd * lastUnitID / earlyUnitID, iRow + 1);//下一行时间段起会根据单位ID变化
                }
                else
                {
                    earlyUnitID = MFGBillUtil.GetValue<long>(this.View.Model, "FUnitID", iRow);
                    lastUnitID = MFGBillUtil.GetValue<long>(this.View.Model, "FUnitID", iRow + 1);
                    // Quantity mode converts from this row's unit into the next row's unit through
                    // the unit conversion service.
                    IxbeNo.Core.BD.UnitConvert unitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(this.Context,
                        new GetUnitConvertRateArgs()
                        {
                            MaterialId = 0,
                            SourceUnitId = earlyUnitID,
                            DestUnitId = lastUnitID
                        });
                    while ((MFGBillUtil.GetValue<decimal>(this.View.Model, timeFieldKeyEnd, iRow + 1) <= unitConvert.ConvertQty(tempEnd))
                        && (MFGBillUtil.GetValue<decimal>(this.View.Model, timeFieldKeyEnd, iRow + 1) != 0))//时间换算数量止=时间止换算数量
                    {
                        this.View.Model.DeleteEntryRow("FEntity", iRow + 1);
                        lastUnitID = MFGBillUtil.GetValue<long>(this.View.Model, "FUnitID", iRow + 1);
                        // The conversion is fetched again after each deletion, because the row
                        // that moves into iRow+1 may use a different unit.
                        unitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(this.Context,
                            new GetUnitConvertRateArgs()
                            {
                                MaterialId = 0,
                                SourceUnitId = earlyUnitID,
                                DestUnitId = lastUnitID
                            });
                    }
                    // For example, an end of 2 boxes followed by a row in pieces, with 1 box equal
                    // to 12 pieces, sets that row's start to 24.
                    this.View.Model.SetValue(timeFieldKey, unitConvert.ConvertQty(tempEnd), iRow + 1);//下一行时间段起会根据单位ID变化
                }
            }
        }

        /// <summary>
        /// 单位数量/时间
        /// </summary>
        /// <param name="isTime"></param>
        private void UnitFieldChang(bool isTime, DataChangedEventArgs e)
        {
            string timeFieldKey = isTime ? "FTimeStart" : "FQtyStart";  //起
            string timeFieldKeyEnd = isTime ? "FTimeEnd" : "FQtyEnd";  //止
            string unitFieldKey = isTime ? "FTimeUnit" : "FUnitID";    //单位

            int count = this.Model.GetEntryRowCount("FEntity");
            // Nothing happens when the unit is cleared, or when it changes from one unit to
            // another. Ranges are derived only when a unit is first assigned to a row that had
            // none.
            if (Convert.ToString(e.NewValue) == "") return;
            if (Convert.ToString(e.OldValue) == "")
            {
                // For any row after the first, the start becomes the previous row's end converted
                // from the previous row's unit into the new unit.
                if (e.Row > 0 && !isTime)
                {
                    IxbeNo.Core.BD.UnitConvert dUnitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(this.Context,
                                            new GetUnitConvertRateArgs()
                                            {
                                                MaterialId = 0,
                                                SourceUnitId = MFGBillUtil.GetValue<long>(this.View.Model, unitFieldKey, e.Row - 1),//反向计算
                                                DestUnitId = Convert.ToInt64(e.NewValue)
                                            });
                    //计算本行数量段起=上一行数量段止*换算系数
                    this.Model.SetValue(timeFieldKey, dUnitConvert.ConvertQty(MFGBillUtil.GetValue<decimal>(Model, timeFieldKeyEnd, e.Row - 1)), e.Row);
                }
                // When a row follows, this row's end is derived from that row's start, converted
                // from the next row's unit into the new unit.
                if (e.Row < count - 1)//如下一行单位有值，则重新计算本行的数量或时间段止
                {
                    if (!isTime)
                    {
                        IxbeNo.Core.BD.UnitConvert dUnitConvert = IxbeNo.BD.ServiceHelper.UnitConvertServiceHelper.GetUnitConvertRate(this.Context,
                                            new GetUnitConvertRateArgs()
                                            {
                                                MaterialId = 0,
                                                SourceUnitId = MFGBillUtil.GetValue<long>(this.View.Model, unitFieldKey, e.Row + 1),
                                                DestUnitId = Convert.ToInt64(e.NewValue)
                                            });
                        //计算数量段止=下一行数量段起*换算系数
                        this.Model.SetValue(timeFieldKeyEnd, dUnitConvert.ConvertQty(MFGBillUtil.GetValue<decimal>(Model, timeFieldKey, e.Row + 1)), e.Row);
                    }
                }
                else // 默认数量，时间段止 的最大值
                {
                    // On the last row, the end is set to the maximum so the range stays
                    // open-ended.
                    this.Model.SetValue(timeFieldKeyEnd, isTime ? MAXTIME : MAXQTY, e.Row);
                }
            }
        }
        #endregion
    }
}
