/*
 * Presents one row of a `DynamicObject` as typed properties, so callers read and write named
 * fields without indexing or casting themselves. Each property goes straight to `DataEntity` on
 * every get and set, and the view keeps no state of its own. Number and flag getters turn a null
 * field into 0 or false. Reference getters return the stored `DynamicObject` as it is. Reference
 * setters write both the object and its paired "_Id" key, which keeps the two in step. No call
 * order is needed beyond building the view over a row.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.MFG.Common.BusinessEntity.SUB
{
    /// <summary>
    /// Every property maps to one named field of the row, and each reference property also maps to
    /// its "_Id" key. Because the class holds no fields, two views over the same row always read
    /// the same values.
    /// </summary>
    public class PPBOMChildEntryDataView : DynamicObjectView
    {
        /// <summary>
        /// The row goes to the base view. Every property below reaches it only through
        /// `DataEntity`.
        /// </summary>
        public PPBOMChildEntryDataView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Lets a `DynamicObject` be passed or assigned where this view is expected. Each
        /// conversion builds a new wrapper, so two conversions of one row give two different view
        /// objects that compare unequal by reference but read the same fields.
        /// </summary>
        public static implicit operator PPBOMChildEntryDataView(DynamicObject obj)
        {
            return new PPBOMChildEntryDataView(obj);
        }
        /// <summary>
        /// The property name and the field key differ: this reads and writes "BOMEntryID".
        /// </summary>
        public long BOM_EntryId
        {
            get
            {
                var val = DataEntity["BOMEntryID"];
                // Only a null reference falls back to 0. Any other value goes through
                // `Convert.ToInt64`, which parses numeric text such as "42" to 42, throws
                // `FormatException` on non-numeric text and `OverflowException` past the range of
                // long.
                if (val != null) return Convert.ToInt64(val);
                return 0;
            }
            set { DataEntity["BOMEntryID"] = value; }
        }
		/// <summary>
		/// Reads the row's own "Id" field the same way, with null giving 0.
		/// </summary>
		public long Id
        {
            get
            {
                var val = DataEntity["Id"];
                if (val != null) return Convert.ToInt64(val);
                return 0;
            }
            set { DataEntity["Id"] = value; }
        }

        /// <summary>
        /// 偏置时间
        /// </summary>
        public decimal OffsetTime
        {
            get
            {
                var val = DataEntity["OffsetTime"];
                // `Convert.ToDecimal` accepts any numeric or numeric-text value. A stored double
                // 1.5 reads back as 1.5m, and a null field reads as 0.
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["OffsetTime"] = value; }
        }

        public int TimeUnit
        {
            get
            {
                var val = DataEntity["TimeUnit"];
                // `Convert.ToInt32` throws `OverflowException` for a stored value outside int, for
                // example a long 3000000000. A decimal is rounded to the nearest integer with ties
                // to even, so 2.5 reads as 2 and 3.5 as 4.
                if (val != null) return Convert.ToInt32(val);
                return 0;
            }
            set { DataEntity["TimeUnit"] = value; }
        }
        /// <summary>
        /// The code does not check or interpret the number. Any int is stored and returned
        /// unchanged, and null reads as 0.
        /// </summary>
        public int DosageType
        {
            get
            {
                var val = DataEntity["DosageType"];
                if (val != null) return Convert.ToInt32(val);
                return 0;
            }
            set { DataEntity["DosageType"] = value; }
        }

        public bool IsGetScrapd
        {
            get
            {
                var val = DataEntity["IsGetScrapd"];
                // A null field reads as false. Otherwise `Convert.ToBoolean` maps numeric 0 to
                // false and any other number to true, accepts the text "True" or "False", and
                // throws `FormatException` on other text.
                return val != null && Convert.ToBoolean(val);
            }
            set { DataEntity["IsGetScrapd"] = value; }
        }

        /// <summary>
        /// 组件用量=分子/分母
        /// </summary>
        public decimal UseRate
        {
            // The value is read from its own stored field, not computed. Changing `Numerator` or
            // `Denominator` does not update it, so with `Numerator` 2 and `Denominator` 4 this
            // still returns whatever was last written, not 0.5, until a caller stores the
            // quotient.
            get
            {
                var val = DataEntity["UseRate"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["UseRate"] = value; }
        }
        /// <summary>
        /// 分子
        /// </summary>
        public decimal Numerator
        {
            get
            {
                var val = DataEntity["Numerator"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["Numerator"] = value; }
        }
        /// <summary>
        /// 分母
        /// </summary>
        public decimal Denominator
        {
            get
            {
                // A missing denominator reads as 0, so a caller dividing by this value must check
                // for zero first, since decimal division by zero throws `DivideByZeroException`.
                var val = DataEntity["Denominator"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["Denominator"] = value; }
        }
        /// <summary>
        /// 分子(基本单位)
        /// </summary>
        public decimal BaseNumerator
        {
            get
            {
                // The base-unit figures are separate fields. Setting `Numerator` or `Denominator`
                // leaves `BaseNumerator` and `BaseDenominator` unchanged, so callers keep the two
                // unit scales in step themselves.
                var val = DataEntity["BaseNumerator"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseNumerator"] = value; }
        }
        /// <summary>
        /// 分子
        /// </summary>
        public decimal BOMNumerator
        {
            get
            {
                // Stored apart from `Numerator` under its own key "BOMNumerator", so writing one
                // never changes the other.
                var val = DataEntity["BOMNumerator"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BOMNumerator"] = value; }
        }
        /// <summary>
        /// 分子(基本单位)
        /// </summary>
        public decimal BaseBOMNumerator
        {
            get
            {
                var val = DataEntity["BaseBOMNumerator"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseBOMNumerator"] = value; }
        }
        /// <summary>
        /// 分母(基本单位)
        /// </summary>
        public decimal BaseDenominator
        {
            get
            {
                var val = DataEntity["BaseDenominator"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseDenominator"] = value; }
        }
        /// <summary>
        /// 事务处理单
        /// </summary>
        public DynamicObject SubReqType
        {
            // A direct cast: an unset field returns null, and a stored value that is not a
            // `DynamicObject` throws `InvalidCastException`.
            get { return (DynamicObject)DataEntity["SubReqType"]; }
            // The object is written first, then its key is copied from its "Id" field. Setting
            // null writes 0 as the key, so for an object whose Id is 1001 the row ends with
            // `SubReqType_Id` 1001, and after clearing it with 0.
            set { DataEntity["SubReqType"] = value; DataEntity["SubReqType_Id"] = value == null ? (object)0 : value["Id"]; }
        }

        /// <summary>
        /// 固定损耗
        /// </summary>
        public decimal FixScrapQty
        {
            get
            {
                // Stored as given. Neither this fixed amount nor `ScrapRate` is applied to any
                // quantity in this class.
                var val = DataEntity["FixScrapQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["FixScrapQty"] = value; }
        }

        /// <summary>
        /// 变动损耗率
        /// </summary>
        public decimal ScrapRate
        {
            get
            {
                var val = DataEntity["ScrapRate"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["ScrapRate"] = value; }
        }

        /// <summary>
        /// 标准用量
        /// </summary>
        public decimal StdQty
        {
            get
            {
                // `StdQty` and `BaseStdQty` are independent fields read with the same null-to-0
                // rule. Converting between the entry unit and the base unit happens outside these
                // properties.
                var val = DataEntity["StdQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["StdQty"] = value; }
        }
        /// <summary>
        /// 标准用量(基本单位)
        /// </summary>
        public decimal BaseStdQty
        {
            get
            {
                var val = DataEntity["BaseStdQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseStdQty"] = value; }
        }
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal NeedQty
        {
            get
            {
                // Each quantity pair from here on, such as `NeedQty` and `BaseNeedQty`, holds the
                // same figure in two units as two fields. A setter writes only its own field.
                var val = DataEntity["NeedQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["NeedQty"] = value; }
        }
        /// <summary>
        /// 需求数量(基本单位)
        /// </summary>
        public decimal BaseNeedQty
        {
            get
            {
                var val = DataEntity["BaseNeedQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseNeedQty"] = value; }
        }
        /// <summary>
        /// 应发数量
        /// </summary>
        public decimal MustQty
        {
            get
            {
                // No check ties `MustQty` to `NeedQty` or any other quantity. Any decimal,
                // including a negative one, is stored as written.
                var val = DataEntity["MustQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["MustQty"] = value; }
        }
        /// <summary>
        /// 应发数量(基本单位)
        /// </summary>
        public decimal BaseMustQty
        {
            get
            {
                var val = DataEntity["BaseMustQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseMustQty"] = value; }
        }
        /// <summary>
        /// 实发数量
        /// </summary>
        public decimal ConsumeQty
        {
            get
            {
                // Stored independently of `PickedQty` and `MustQty`, with null reading as 0.
                var val = DataEntity["ConsumeQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["ConsumeQty"] = value; }
        }
        /// <summary>
        /// 实发数量(基本单位)
        /// </summary>
        public decimal BaseConsumeQty
        {
            get
            {
                var val = DataEntity["BaseConsumeQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseConsumeQty"] = value; }
        }
        /// <summary>
        /// 上架数量
        /// </summary>
        public decimal WipQty
        {
            get
            {
                var val = DataEntity["WipQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["WipQty"] = value; }
        }
        /// <summary>
        /// 上架数量(基本单位)
        /// </summary>
        public decimal BaseWipQty
        {
            get
            {
                var val = DataEntity["BaseWipQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseWipQty"] = value; }
        }
        /// <summary>
        /// 已领数量
        /// </summary>
        public decimal PickedQty
        {
            get
            {
                // The code does not compare `PickedQty` or `RePickedQty` against `MustQty`. Any
                // limit on how much may be picked is enforced outside these properties.
                var val = DataEntity["PickedQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["PickedQty"] = value; }
        }
        /// <summary>
        /// 已领数量(基本单位)
        /// </summary>
        public decimal BasePickedQty
        {
            get
            {
                var val = DataEntity["BasePickedQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BasePickedQty"] = value; }
        }
        /// <summary>
        /// 超领数量
        /// </summary>
        public decimal RePickedQty
        {
            get
            {
                var val = DataEntity["RePickedQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["RePickedQty"] = value; }
        }
        /// <summary>
        /// 超领数量(基本单位)
        /// </summary>
        public decimal BaseRepickedQty
        {
            get
            {
                // The key is spelled "BaseRepickedQty" and is used exactly as written, since the
                // row looks fields up by that exact key.
                var val = DataEntity["BaseRepickedQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseRepickedQty"] = value; }
        }
        /// <summary>
        /// 报废数量
        /// </summary>

        public decimal ScrapQty
        {
            get
            {
                var val = DataEntity["ScrapQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["ScrapQty"] = value; }
        }
        /// <summary>
        /// 报废数量(基本单位)
        /// </summary>
        public decimal BaseScrapQty
        {
            get
            {
                var val = DataEntity["BaseScrapQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseScrapQty"] = value; }
        }

        /// <summary>
        /// Reads the field "ProcessDefectReturnQty". Its base-unit partner below uses the shorter
        /// key "BasePrcDefectReturnQty".
        /// </summary>
        public decimal ProcessDefectReturnQty
        {
            get
            {
                var val = DataEntity["ProcessDefectReturnQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["ProcessDefectReturnQty"] = value; }
        }
        public decimal BasePrcDefectReturnQty
        {
            get
            {
                var val = DataEntity["BasePrcDefectReturnQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BasePrcDefectReturnQty"] = value; }
        }

        /// <summary>
        /// Same null-to-0 decimal read, for the field "IncDefectReturnQty". Its base-unit
        /// counterpart uses "BaseIncDefectReturnQty".
        /// </summary>
        public decimal IncDefectReturnQty
        {
            get
            {
                var val = DataEntity["IncDefectReturnQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["IncDefectReturnQty"] = value; }
        }
        public decimal BaseIncDefectReturnQty
        {
            get
            {
                var val = DataEntity["BaseIncDefectReturnQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseIncDefectReturnQty"] = value; }
        }

        /// <summary>
        /// Same pattern as the other return quantities: a null field reads as 0 and a setter writes
        /// only its own field.
        /// </summary>
        public decimal GoodReturnQty
        {
            get
            {
                var val = DataEntity["GoodReturnQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["GoodReturnQty"] = value; }
        }
        public decimal BaseGoodReturnQty
        {
            get
            {
                var val = DataEntity["BaseGoodReturnQty"];
                if (val != null) return Convert.ToDecimal(val);
                return 0;
            }
            set { DataEntity["BaseGoodReturnQty"] = value; }
        }

        /// <summary>
        /// Setting the key alone leaves the "UnitID" object as it was. After such a write the
        /// object and the key can disagree until `UnitId` is set again.
        /// </summary>
        public long UnitId_Id
        {
            get
            {
                // This reads the row's "UnitId_Id" field, so no unit object is needed; a null
                // value gives 0.
                var val = DataEntity["UnitId_Id"];
                if (val != null) return Convert.ToInt64(val);
                return 0;
            }
            // This writes the row's own UnitId_Id field, the key the UnitId setter keeps.
            set { DataEntity["UnitId_Id"] = value; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        /// <remarks>引用单位</remarks>
        public DynamicObject UnitId
        {
            // The object is read from "UnitID" while its key lives in "UnitId_Id". The getter
            // returns whatever object is stored and does not look it up from the key.
            get { return (DynamicObject)DataEntity["UnitID"]; }
            // Writes the object, then copies its "Id" into "UnitId_Id", or 0 for null. The Id
            // value is stored unconverted.
            set { DataEntity["UnitID"] = value; DataEntity["UnitId_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        /// <summary>
        /// Like `UnitId_Id`, a write here leaves the "BaseUnitID" object untouched.
        /// </summary>
        public long BaseUnitId_Id
        {
            get
            {
                // This reads the row's "BaseUnitId_Id" field; a null value gives 0.
                var val = DataEntity["BaseUnitId_Id"];
                if (val != null) return Convert.ToInt64(val);
                return 0;
            }
            // This writes the BaseUnitId_Id field of the row.
            set { DataEntity["BaseUnitId_Id"] = value; }
        }
        /// <summary>
        /// 基本单位
        /// </summary>
        /// <remarks>引用单位</remarks>
        public DynamicObject BaseUnitId
        {
            get { return (DynamicObject)DataEntity["BaseUnitID"]; }
            // Writes the object under "BaseUnitID" and its Id, or 0 for null, under
            // "BaseUnitId_Id".
            set { DataEntity["BaseUnitID"] = value; DataEntity["BaseUnitId_Id"] = value == null ? (object)0 : value["Id"]; }
        }

        /// <summary>
        /// 供应组织
        /// </summary>
        /// <remarks>引用库存组织</remarks>
        public DynamicObject SupplyOrg
        {
            get { return (DynamicObject)DataEntity["SupplyOrg"]; }
            // Same pairing for the field "SupplyOrg": the object and its "SupplyOrg_Id" key are
            // written together.
            set { DataEntity["SupplyOrg"] = value; DataEntity["SupplyOrg_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        /// <summary>
        /// 子项组织
        /// </summary>
        /// <remarks>引用组织</remarks>
        public DynamicObject ChildSupplyOrgId
        {
            get { return (DynamicObject)DataEntity["ChildSupplyOrgId"]; }
            // Pairs "ChildSupplyOrgId" with "ChildSupplyOrgId_Id" in the same way, with null
            // writing 0 as the key.
            set { DataEntity["ChildSupplyOrgId"] = value; DataEntity["ChildSupplyOrgId_Id"] = value == null ? (object)0 : value["Id"]; }
        }

        /// <summary>
        /// BF线
        /// </summary>
        /// <remarks>引用基础资料 专业线表</remarks>
        public DynamicObject BFLowId
        {
            get { return (DynamicObject)DataEntity["BFLowId"]; }
            // Writes the object and then "BFLowId_Id", which receives the object's Id, or the
            // number 0 when the value is null.
            set { DataEntity["BFLowId"] = value; DataEntity["BFLowId_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        
        /// <summary>
        /// BF线
        /// </summary>
        /// <remarks>文本</remarks>
        public string BFLowId_Id
        {
            // A direct string cast: a null field returns null, and any stored value that is not a
            // string throws `InvalidCastException`.
            get { return (string)DataEntity["BFLowId_Id"]; }
            set { DataEntity["BFLowId_Id"] = value; }
        }
        /// <summary>
        /// 领料仓库
        /// </summary>
        /// <remarks>引用基础资料 仓库表</remarks>
        public DynamicObject StockID
        {
            get { return (DynamicObject)DataEntity["StockID"]; }
            // Pairs "StockID" with "StockID_Id", setting both in one write.
            set { DataEntity["StockID"] = value; DataEntity["StockID_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        /// <summary>
        /// 物料属性
        /// </summary>
        public int MaterialType
        {
            get
            {
                var val = DataEntity["MaterialType"];
                // Any stored int comes back as is, and null reads as 0. The code gives no meaning
                // to particular values.
                if (val != null) return Convert.ToInt32(val);
                return 0;
            }
            set { DataEntity["MaterialType"] = value; }
        }
        /// <summary>
        /// 发料方式
        /// </summary>
        public int IssueType
        {
            get
            {
                var val = DataEntity["IssueType"];
                if (val != null) return Convert.ToInt32(val);
                return 0;
            }
            set { DataEntity["IssueType"] = value; }
        }
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime NeedDate
        {
            // There is no null check here, but `Convert.ToDateTime(null)` returns
            // `DateTime.MinValue`, so an unset date reads as that minimum value instead of
            // throwing.
            get { return Convert.ToDateTime(DataEntity["NeedDate"]); }
            set { DataEntity["NeedDate"] = value; }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        /// <remarks>引用物料</remarks>
        public DynamicObject MaterialID
        {
            get { return (DynamicObject)DataEntity["MaterialID"]; }
            // Pairs "MaterialID" with "MaterialID_Id", with the key taken from the object's "Id".
            set { DataEntity["MaterialID"] = value; DataEntity["MaterialID_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        /// <summary>
        /// 预留类型
        /// </summary>
        public int ReserveType
        {
            get
            {
                var val = DataEntity["ReserveType"];
                if (val != null) return Convert.ToInt32(val);
                return 0;
            }
            set { DataEntity["ReserveType"] = value; }
        }
        /// <summary>
        /// BOM编码
        /// </summary>
        /// <remarks>引用物料BOM</remarks>
        public DynamicObject BOMID
        {
            get { return (DynamicObject)DataEntity["BOMID"]; }
            // Pairs "BOMID" with "BOMID_Id", with null writing 0 as the key.
            set { DataEntity["BOMID"] = value; DataEntity["BOMID_Id"] = value == null ? (object)0 : value["Id"]; }
        }

        /// <summary>
        /// 物料辅助属性
        /// </summary>
        /// <remarks>引用物料辅助属性</remarks>
        public DynamicObject AuxPropID
        {
            get { return (DynamicObject)DataEntity["AuxPropID"]; }
            // Pairs "AuxPropID" with "AuxPropID_Id" in the same way.
            set { DataEntity["AuxPropID"] = value; DataEntity["AuxPropID_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        /// <summary>
        /// 所在工序标识
        /// </summary>
        public long OperID
        {
            // There is no null guard, yet `Convert.ToInt64(null)` returns 0, so an unset field
            // gives the same result as the guarded getters above.
            get { return Convert.ToInt64(DataEntity["OperID"]); }
            set { DataEntity["OperID"] = value; }
        }

        /// <summary>
        /// 工序号
        /// </summary>
        /// <remarks>引用工序BOM档案</remarks>
        public DynamicObject ProcessID
        {
            get { return (DynamicObject)DataEntity["ProcessID"]; }
            // Pairs "ProcessID" with "ProcessID_Id". The plain number `OperID` is a separate field
            // that this setter does not touch.
            set { DataEntity["ProcessID"] = value; DataEntity["ProcessID_Id"] = value == null ? (object)0 : value["Id"]; }
        }
        /// <summary>
        /// 委外类别
        /// </summary>
        public string OwnerType
        {
            // The property name and the key differ: it reads "OwnerTypeId".
            // `Convert.ToString(null)` returns an empty string, so this getter never returns null,
            // while the setter stores null unchanged.
            get { return Convert.ToString(DataEntity["OwnerTypeId"]); }
            set { DataEntity["OwnerTypeId"] = value; }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        /// <remarks>引用供应商</remarks>
        public DynamicObject OwnerID
        {
            get { return (DynamicObject)DataEntity["OwnerID"]; }
            // Pairs "OwnerID" with "OwnerID_Id", setting both together.
            set { DataEntity["OwnerID"] = value; DataEntity["OwnerID_Id"] = value == null ? (object)0 : value["Id"]; }
        }

        /// <summary>
        /// 任务单内码
        /// </summary>
        public long MoId
        {
            // `MoId`, `MoBillNo`, `MoEntryId` and `MoEntrySeq` all read and write fields whose
            // keys start with "SubReq", not "Mo". A null field gives 0 or an empty string through
            // `Convert`.
            get { return Convert.ToInt64(DataEntity["SubReqId"]); }
            set { DataEntity["SubReqId"] = value; }
        }
        /// <summary>
        /// 任务单编号
        /// </summary>
        public string MoBillNo
        {
            get { return Convert.ToString(DataEntity["SubReqBillNO"]); }
            set { DataEntity["SubReqBillNO"] = value; }
        }
        /// <summary>
        /// 任务单分录内码
        /// </summary>
        public long MoEntryId
        {
            get { return Convert.ToInt64(DataEntity["SubReqEntryId"]); }
            set { DataEntity["SubReqEntryId"] = value; }
        }
        /// <summary>
        /// 任务单分录行号
        /// </summary>
        public long MoEntrySeq
        {
            get { return Convert.ToInt64(DataEntity["SubReqEntrySeq"]); }
            set { DataEntity["SubReqEntrySeq"] = value; }
        }
        /// <summary>
        /// 顺序
        /// </summary>
        public long Seq
        {
            // Same null-to-0 read as `Id`. Nothing here renumbers rows or keeps `Seq` values
            // unique.
            get
            {
                var val = DataEntity["Seq"];
                if (val != null) return Convert.ToInt64(val);
                return 0;
            }
            set { DataEntity["Seq"] = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public LocaleValue MEMO
        {
            get
            {
                var val = DataEntity["MEMO"];
                // The "as" cast returns null both for an unset field and for a stored value that
                // is not a `LocaleValue`, so this getter never throws a cast error.
                return val as LocaleValue;
            }
            set { DataEntity["MEMO"] = value; }
        }

        /// <summary>
        /// 关联关系
        /// </summary>
        public DynamicObjectCollection Entity_Link
        {
            // The only key here carrying the "F" prefix. The direct cast returns null when unset,
            // and the setter replaces the whole collection, not its items.
            get { return (DynamicObjectCollection)DataEntity["FEntity_Link"]; }
            set { DataEntity["FEntity_Link"] = value; }
        }

        /// <summary>
        /// 单据提交时是否MRP运算
        /// </summary>
        public bool IsMrpRun
        {
            get
            {
                var val = DataEntity["IsMrpRun"];
                // Read with the same rule as `IsGetScrapd`: null gives false, and a nonzero number
                // or the text "True" gives true.
                return val != null && Convert.ToBoolean(val);
            }
            set { DataEntity["IsMrpRun"] = value; }
        }
    }
    }
