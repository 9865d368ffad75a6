/*
 * Wraps a platform DynamicObject as a typed row of BOM-expansion source data. A static constructor
 * builds one shared DynamicObjectType named BomExpandSource on top of IdViewType and registers a
 * simple property for each column, keeping each returned DynamicProperty in a static field.
 * Instance properties read and write the wrapped DataEntity through those shared descriptors:
 * getters cast the stored value, and setters call the inherited SetValue with a field key.
 * Implicit conversions let callers pass a row where a DynamicObject is wanted, and the reverse,
 * mapping null to null. CreateInstance makes a new data object of the shared type, and
 * RegisterSimpleProperty adds further properties to that type on demand.
 */
using System;
using System.Data;
using System.Runtime.ConstrainedExecution;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace IxbeNo.Core.MFG.ENG.BomExpand
{
    /// <summary>
    /// BOM展开正向追溯来源信息-动态表格行
    /// </summary>
    public class BomForwardSourceDynamicRow : IdView
    {
        /// <summary>
        /// One descriptor is shared by every row and assigned once, in the static constructor.
        /// RegisterSimpleProperty can add to it afterwards, so a property registered later belongs
        /// to the same type that every row and every CreateInstance result uses.
        /// </summary>
        protected static DynamicObjectType DynamicObjectType;

        /// <summary>
        /// CreateType 动态类型
        /// </summary>
        static BomForwardSourceDynamicRow()
        {
            // 单据头对应的动态对象类型
            DynamicObjectType = new DynamicObjectType("BomExpandSource", IdViewType, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute() { Alias = "T_ENG_BomExpandSource" });
            // Each registration gives the in-memory property name, its CLR type and, through the
            // Alias attribute, the storage column. The returned descriptor goes into the matching
            // static readonly field, which the accessors below depend on. The static constructor
            // runs before any static member or instance is first used, so these fields are set by
            // the time a getter or setter reads them. These calls go straight to the type and skip
            // the name lookup in the wrapper below.
            AuxPropIdProperty = DynamicObjectType.RegisterSimpleProperty("AuxPropId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FAUXPROPID", });
            ScrapRateProperty = DynamicObjectType.RegisterSimpleProperty("ScrapRate", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FSCRAPRATE" });
            FixScrapRateProperty = DynamicObjectType.RegisterSimpleProperty("FixScrapRate", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FixScrapRate", });
            DemandOrgId_IdProperty = DynamicObjectType.RegisterSimpleProperty("DemandOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FDemandOrgId" });
            SupplyOrgId_IdProperty = DynamicObjectType.RegisterSimpleProperty("SupplyOrgId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FSupplyOrgId" });
            BomId_IdProperty = DynamicObjectType.RegisterSimpleProperty("BomId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FBOMID" });
            DayIdProperty = DynamicObjectType.RegisterSimpleProperty("DayId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FDAYID" });
            MaterialId_IdProperty = DynamicObjectType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FMATERIALID" });
            // NeedDate is the only property registered as a nullable DateTime, so it can hold
            // null. The numeric properties are plain value types and cannot.
            NeedDateProperty = DynamicObjectType.RegisterSimpleProperty("NeedDate", typeof(DateTime?), null, false, new SimplePropertyAttribute() { Alias = "FNEEDDATE" });
            NeedQtyProperty = DynamicObjectType.RegisterSimpleProperty("NeedQty", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FNEEDQTY" });
            SrcBillNoProperty = DynamicObjectType.RegisterSimpleProperty("SrcBillNo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSRCBILLNO" });
            SrcEntryIdProperty = DynamicObjectType.RegisterSimpleProperty("SrcEntryId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FSRCENTRYID" });

            // SrcFormId_Id is registered as a string. The other source identifiers, SrcEntryId,
            // SrcInterId and SrcSeqNo, are long.
            SrcFormId_IdProperty = DynamicObjectType.RegisterSimpleProperty("SrcFormId_Id", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FSRCFORMID" });
            SrcInterIdProperty = DynamicObjectType.RegisterSimpleProperty("SrcInterId", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FSRCINTERID" });
            SrcSeqNoProperty = DynamicObjectType.RegisterSimpleProperty("SrcSeqNo", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FSRCSEQNO" });
            TimeUnitProperty = DynamicObjectType.RegisterSimpleProperty("TimeUnit", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FTIMEUNIT" });
            UnitId_IdProperty = DynamicObjectType.RegisterSimpleProperty("UnitId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FUNITID" });
            BaseUnitId_IdProperty = DynamicObjectType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FBASEUNITID" });
            WorkCalId_IdProperty = DynamicObjectType.RegisterSimpleProperty("WorkCalId_Id", typeof(long), null, false, new SimplePropertyAttribute() { Alias = "FWORKCALID" });
            ProdQtyProperty = DynamicObjectType.RegisterSimpleProperty("ProdQty", typeof(decimal), null, false, new SimplePropertyAttribute() { Alias = "FPRODQTY" });
            MtoNoProperty = DynamicObjectType.RegisterSimpleProperty("MtoNo", typeof(string), null, false, new SimplePropertyAttribute() { Alias = "FMtoNo" });

        }

        /// <summary>
        /// 注册简单属性，简易封装DynamicObjectType的公开方法
        /// </summary>
        public static DynamicProperty RegisterSimpleProperty(string name, Type propertyType, object defaultValue = null, bool isReadonly = false, params object[] attributes)
        {
            // Looks the name up in the shared type first. If a property of that name already
            // exists, it is returned unchanged, and the requested type, default, read-only flag
            // and attributes are ignored. Example: RegisterSimpleProperty("NeedQty",
            // typeof(string)) returns the decimal NeedQtyProperty from the static constructor, not
            // a new string property.
            DynamicProperty targetValue = null;
            DynamicObjectType.Properties.TryGetValue(name, out targetValue);
            if (targetValue == null)
            {
                // Only a missing name reaches the real registration, so repeated calls with one
                // name register it once and return the same descriptor every time.
                targetValue = DynamicObjectType.RegisterSimpleProperty(name, propertyType, defaultValue, isReadonly, attributes);
            }
            return targetValue;
        }

        /// <summary>
        /// Create Instance for DynamicObjectType
        /// </summary>
        public static DynamicObject CreateInstance()
        {
            // Creates a new data object of the shared BomExpandSource type. The as cast yields
            // null instead of throwing if the created instance is not a DynamicObject. The result
            // can be wrapped with the constructor or the implicit conversion.
            return DynamicObjectType.CreateInstance() as DynamicObject;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public BomForwardSourceDynamicRow(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Hands the form model and the data object to the base class. The accessors below use only
        /// DataEntity and the static descriptors.
        /// </summary>
        public BomForwardSourceDynamicRow(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
        {
        }

        // handle obj/dataentity transform
        /// <summary>The row's data object (079 hands a row where a DynamicObject is asked: CreatePLBomPolicy.cs:438).</summary>
        public static implicit operator DynamicObject(BomForwardSourceDynamicRow row)
        {
            // A null row converts to a null object instead of throwing, so a possibly-null row can
            // be passed straight through.
            return row == null ? null : row.DataEntity;
        }

        public static implicit operator BomForwardSourceDynamicRow(DynamicObject obj)
        {
            // Null stays null. Any other object gets a new wrapper on each conversion, so two
            // conversions of the same object give two distinct rows that read and write one
            // DataEntity, and comparing the rows by reference gives false.
            if (obj != null)
            {
                return new BomForwardSourceDynamicRow(obj);
            }
            return null;
        }

        #region property definition

        /// <summary>
        /// 辅助属性
        /// 类型：Int64
        /// 编码:FAuxPropId
        /// </summary>
        public static readonly DynamicProperty AuxPropIdProperty;
        /// <summary>
        /// 辅助属性
        /// 类型：Int64
        /// 编码:FAuxPropId
        /// </summary>
        public Int64 AuxPropId
        {
            get
            {
                // Reads through the shared descriptor and unboxes to Int64. The unboxing cast
                // succeeds only for a boxed long: a stored value of another numeric type throws
                // InvalidCastException, and a null throws NullReferenceException. The other Int64
                // getters below behave the same way.
                return (Int64)AuxPropIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Writes through the inherited SetValue, passing the descriptor, a field key, the
                // entity and the value. The key here is FSAuxPropId, while the column alias
                // registered above is FAUXPROPID. The two names are separate strings, so renaming
                // one does not change the other.
                this.SetValue(AuxPropIdProperty, "FSAuxPropId", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 损耗率(%)
        /// 类型：Decimal
        /// 编码:FSCRAPRATE
        /// </summary>
        public static readonly DynamicProperty ScrapRateProperty;
        /// <summary>
        /// 损耗率(%)
        /// 类型：Decimal
        /// 编码:FSCRAPRATE
        /// </summary>
        public Decimal ScrapRate
        {
            get
            {
                // Decimal unboxing follows the Int64 rule: only a boxed decimal succeeds.
                return (Decimal)ScrapRateProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The key FScrapRateSource differs from both the property name and the FSCRAPRATE
                // alias.
                this.SetValue(ScrapRateProperty, "FScrapRateSource", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 固定损耗率
        /// 类型：Decimal
        /// 编码:FixScrapRate
        /// </summary>
        public static readonly DynamicProperty FixScrapRateProperty;
        /// <summary>
        /// 固定损耗率
        /// 类型：Decimal
        /// 编码:FixScrapRate
        /// </summary>
        public Decimal FixScrapRate
        {
            get
            {
                return (Decimal)FixScrapRateProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The key FFixScrapRate has an F prefix that the registered alias FixScrapRate
                // does not.
                this.SetValue(FixScrapRateProperty, "FFixScrapRate", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 需求组织Id
        /// 类型：Int64
        /// 编码:FDEMANDORGID
        /// </summary>
        public static readonly DynamicProperty DemandOrgId_IdProperty;
        /// <summary>
        /// 需求组织Id
        /// 类型：Int64
        /// 编码:FDEMANDORGID
        /// </summary>
        public Int64 DemandOrgId_Id
        {
            get
            {
                return (Int64)DemandOrgId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // Here the key and the alias agree: both are FDemandOrgId.
                this.SetValue(DemandOrgId_IdProperty, "FDemandOrgId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 供应组织Id
        /// 类型：Int64
        /// 编码:FSUPPLYORGID1
        /// </summary>
        public static readonly DynamicProperty SupplyOrgId_IdProperty;
        /// <summary>
        /// 供应组织Id
        /// 类型：Int64
        /// 编码:FSUPPLYORGID1
        /// </summary>
        public Int64 SupplyOrgId_Id
        {
            get
            {
                return (Int64)SupplyOrgId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The key FSupplyOrgId1 ends in 1, unlike the FSupplyOrgId alias registered for
                // the same property.
                this.SetValue(SupplyOrgId_IdProperty, "FSupplyOrgId1", this.DataEntity, value);
            }
        }
        /// <summary>
        /// BOMId
        /// 类型：Int64
        /// 编码:FBOMID
        /// </summary>
        public static readonly DynamicProperty BomId_IdProperty;
        /// <summary>
        /// BOMId
        /// 类型：Int64
        /// 编码:FBOMID
        /// </summary>
        public Int64 BomId_Id
        {
            get
            {
                return (Int64)BomId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(BomId_IdProperty, "FBomId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 展开日期
        /// 类型：Int64
        /// 编码:FDAYID
        /// </summary>
        public static readonly DynamicProperty DayIdProperty;
        /// <summary>
        /// 展开日期
        /// 类型：Int64
        /// 编码:FDAYID
        /// </summary>
        public Int64 DayId
        {
            get
            {
                // DayId is held as an Int64 value, not as a DateTime, so any date handling is up
                // to the caller.
                return (Int64)DayIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(DayIdProperty, "FDayId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 物料Id
        /// 类型：Int64
        /// 编码:FMATERIALID
        /// </summary>
        public static readonly DynamicProperty MaterialId_IdProperty;
        /// <summary>
        /// 物料Id
        /// 类型：Int64
        /// 编码:FMATERIALID
        /// </summary>
        public Int64 MaterialId_Id
        {
            get
            {
                return (Int64)MaterialId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(MaterialId_IdProperty, "FMaterialId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 需求日期
        /// 类型：DateTime?
        /// 编码:FNEEDDATE
        /// </summary>
        public static readonly DynamicProperty NeedDateProperty;
        /// <summary>
        /// 需求日期
        /// 类型：DateTime?
        /// 编码:FNEEDDATE
        /// </summary>
        public DateTime? NeedDate
        {
            get
            {
                // A cast to DateTime? accepts both a boxed DateTime and null, so an unset need
                // date reads as null instead of throwing.
                return (DateTime?)NeedDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(NeedDateProperty, "FNeedDate", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 需求数量
        /// 类型：Decimal
        /// 编码:FNEEDQTY
        /// </summary>
        public static readonly DynamicProperty NeedQtyProperty;
        /// <summary>
        /// 需求数量
        /// 类型：Decimal
        /// 编码:FNEEDQTY
        /// </summary>
        public Decimal NeedQty
        {
            get
            {
                // NeedQty and ProdQty are separate decimal fields. Nothing in this class derives
                // one from the other or checks that they agree.
                return (Decimal)NeedQtyProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(NeedQtyProperty, "FNeedQty", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 来源单据编号
        /// 类型：String
        /// 编码:FSRCBILLNO
        /// </summary>
        public static readonly DynamicProperty SrcBillNoProperty;
        /// <summary>
        /// 来源单据编号
        /// 类型：String
        /// 编码:FSRCBILLNO
        /// </summary>
        public String SrcBillNo
        {
            get
            {
                // A string cast passes null through, so an unset bill number reads as null. MtoNo,
                // by contrast, reads as an empty string.
                return (String)SrcBillNoProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(SrcBillNoProperty, "FSrcBillNo", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 来源单据内码
        /// 类型：Int64
        /// 编码:FSRCENTRYID
        /// </summary>
        public static readonly DynamicProperty SrcEntryIdProperty;
        /// <summary>
        /// 来源单据内码
        /// 类型：Int64
        /// 编码:FSRCENTRYID
        /// </summary>
        public Int64 SrcEntryId
        {
            get
            {
                // SrcEntryId, SrcInterId, SrcSeqNo and SrcFormId_Id are each set on their own.
                // This class does not keep them consistent with one another.
                return (Int64)SrcEntryIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(SrcEntryIdProperty, "FSrcEntryId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 来源单据Id
        /// 类型：String
        /// 编码:FSRCFORMID
        /// </summary>
        public static readonly DynamicProperty SrcFormId_IdProperty;
        /// <summary>
        /// 来源单据Id
        /// 类型：String
        /// 编码:FSRCFORMID
        /// </summary>
        public string SrcFormId_Id
        {
            get
            {
                // The cast requires a string or null; any other stored type throws
                // InvalidCastException.
                return (string)SrcFormId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(SrcFormId_IdProperty, "FSrcFormId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 来源单据Id
        /// 类型：Int64
        /// 编码:FSRCINTERID
        /// </summary>
        public static readonly DynamicProperty SrcInterIdProperty;
        /// <summary>
        /// 来源单据Id
        /// 类型：Int64
        /// 编码:FSRCINTERID
        /// </summary>
        public Int64 SrcInterId
        {
            get
            {
                // Note that the summary for SrcFormId_Id uses the same description, but that
                // property is a separate string field stored under FSRCFORMID.
                return (Int64)SrcInterIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(SrcInterIdProperty, "FSrcInterId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 来源分录序号
        /// 类型：Int64
        /// 编码:FSRCSEQNO
        /// </summary>
        public static readonly DynamicProperty SrcSeqNoProperty;
        /// <summary>
        /// 来源分录序号
        /// 类型：Int64
        /// 编码:FSRCSEQNO
        /// </summary>
        public Int64 SrcSeqNo
        {
            get
            {
                // The sequence number is kept as a long, like the other source identifiers except
                // SrcFormId_Id.
                return (Int64)SrcSeqNoProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(SrcSeqNoProperty, "FSrcSeqNo", this.DataEntity, value);
            }
        }
        /// <summary>
        /// FTimeUnit
        /// 类型：String
        /// 编码:FTIMEUNIT
        /// </summary>
        public static readonly DynamicProperty TimeUnitProperty;
        /// <summary>
        /// FTimeUnit
        /// 类型：String
        /// 编码:FTIMEUNIT
        /// </summary>
        public String TimeUnit
        {
            get
            {
                // TimeUnit is a plain string with no checks against a list of allowed values, and
                // an unset value reads as null.
                return (String)TimeUnitProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(TimeUnitProperty, "FTimeUnit", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 库存单位Id
        /// 类型：Int64
        /// 编码:FUNITID
        /// </summary>
        public static readonly DynamicProperty UnitId_IdProperty;
        /// <summary>
        /// 库存单位Id
        /// 类型：Int64
        /// 编码:FUNITID
        /// </summary>
        public Int64 UnitId_Id
        {
            get
            {
                return (Int64)UnitId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The key FUnitID differs in letter case from the registered alias FUNITID.
                // UnitId_Id and BaseUnitId_Id are separate fields, and no conversion between the
                // two units happens here.
                this.SetValue(UnitId_IdProperty, "FUnitID", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 主单位Id
        /// 类型：Int64
        /// 编码:FBASEUNITID
        /// </summary>
        public static readonly DynamicProperty BaseUnitId_IdProperty;
        /// <summary>
        /// 主单位Id
        /// 类型：Int64
        /// 编码:FBASEUNITID
        /// </summary>
        public Int64 BaseUnitId_Id
        {
            get
            {
                return (Int64)BaseUnitId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The key FBaseUnitID is passed to SetValue, while the alias registered for this
                // property is FBASEUNITID.
                this.SetValue(BaseUnitId_IdProperty, "FBaseUnitID", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 日历Id
        /// 类型：Int64
        /// 编码:FWORKCALID
        /// </summary>
        public static readonly DynamicProperty WorkCalId_IdProperty;
        /// <summary>
        /// 日历Id
        /// 类型：Int64
        /// 编码:FWORKCALID
        /// </summary>
        public Int64 WorkCalId_Id
        {
            get
            {
                // The calendar is stored only as a numeric id. No calendar lookup takes place in
                // this class.
                return (Int64)WorkCalId_IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                this.SetValue(WorkCalId_IdProperty, "FWorkCalId", this.DataEntity, value);
            }
        }
        /// <summary>
        /// 计划产量
        /// 类型：Decimal
        /// 编码:FPRODQTY
        /// </summary>
        public static readonly DynamicProperty ProdQtyProperty;
        /// <summary>
        /// 计划产量
        /// 类型：Decimal
        /// 编码:FPRODQTY
        /// </summary>
        public Decimal ProdQty
        {
            get
            {
                return (Decimal)ProdQtyProperty.GetValue(this.DataEntity);
            }
            set
            {
                // The key FProdQty matches the FPRODQTY alias apart from letter case.
                this.SetValue(ProdQtyProperty, "FProdQty", this.DataEntity, value);
            }
        }

        /// <summary>
        /// 项目号
        /// 类型：String
        /// 编码:FSMtoNo
        /// </summary>
        public static readonly DynamicProperty MtoNoProperty;

        /// <summary>
        /// 项目号
        /// 类型：String
        /// 编码:FSMtoNo
        /// </summary>
        public String MtoNo
        {
            get
            {
                // Convert.ToString turns a null stored value into an empty string, so unlike
                // SrcBillNo, SrcFormId_Id and TimeUnit, MtoNo never reads as null.
                return Convert.ToString(MtoNoProperty.GetValue(this.DataEntity));
            }
            set
            {
                // The key FSMtoNo differs from the FMtoNo alias registered for this property in
                // the static constructor.
                this.SetValue(MtoNoProperty, "FSMtoNo", this.DataEntity, value);
            }
        }
        #endregion
    }
}
