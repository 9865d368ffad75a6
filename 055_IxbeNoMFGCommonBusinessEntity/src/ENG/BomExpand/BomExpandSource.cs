/*
 * Wraps one BOM-expansion source row, held as a dynamic entity, in typed properties so callers can
 * read and write demand, production and reference fields by name. The static constructor registers
 * every DynamicProperty on BomExpandView.BomExpandSourceType before any instance or static member
 * is used. Each property then reads its registered property from DataEntity and writes through the
 * base class's SetValue with a form field key. Reference fields come in pairs: a read-only wrapper
 * registered as a complex property, and a settable id registered as a simple property with an
 * Alias. Rows are built by a constructor, with or without a form model, or by the implicit
 * conversion from DynamicObject, and ToCalendarParameter turns the row's work calendar id into a
 * calendar parameter.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using Kingdee.BOS.Orm.Metadata;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand
{
    public partial class BomExpandView 
    {
        /// <summary>
        /// BOM展开源头加工对象编辑视图类
        /// </summary>
        public class BomExpandSource : IdView {

            /// <summary>
            /// Assigned only in the static constructor, which registers it as a long simple
            /// property with alias FAUXPROPID; every static DynamicProperty field below follows the
            /// same pattern and stays readonly after that.
            /// </summary>
            public static readonly DynamicProperty AuxPropIdProperty;
            /// <summary>
            /// 辅助属性<br />
            /// DisplayName:辅助属性,mdp.STK.MDL.1.,FAuxPropIds.FAuxPropName,False
            /// </summary>
            public long AuxPropId {
                get {
                    // GetValue returns object and the cast unboxes it, so the stored value has to
                    // be a boxed long; by C# unboxing rules a boxed int throws
                    // InvalidCastException and null throws NullReferenceException here.
                    return (long)AuxPropIdProperty.GetValue(DataEntity);
                }
                set {
                    // The key passed to SetValue is a form field key, separate from the registered
                    // Alias: this property registers FAUXPROPID but writes through FSAuxPropId, so
                    // both names must be kept matching their own metadata.
                    SetValue(AuxPropIdProperty, "FSAuxPropId", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a decimal simple property with alias FSCRAPRATE.
            /// </summary>
            public static readonly DynamicProperty ScrapRateProperty;
            /// <summary>
            /// 默认损耗率(%)<br />
            /// DisplayName:默认损耗率(%),ProdSupperBOS_Base.SCRAPRATE.1.,kxCheckBoxField,False
            /// </summary>
            public decimal ScrapRate {
                get {
                    // Unboxing needs an exact boxed decimal; a stored double or int throws
                    // InvalidCastException instead of being converted.
                    return (decimal)ScrapRateProperty.GetValue(DataEntity);
                }
                set {
                    // Writes through the field key FScrapRateSource, while the registered alias is
                    // FSCRAPRATE.
                    SetValue(ScrapRateProperty, "FScrapRateSource", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered with alias FIXSCRAPRATE, while the setter addresses the field key
            /// FFixScrapRate.
            /// </summary>
            public static readonly DynamicProperty FixScrapRateProperty;
            /// <summary>
            /// 损耗率(%)<br />
            /// DisplayName:损耗率(%),ProdSupperBOS_Base.FIXSCRAPRATE.1.,kxCheckBoxField,False
            /// </summary>
            public decimal FixScrapRate {
                get {
                    return (decimal)FixScrapRateProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(FixScrapRateProperty, "FFixScrapRate", DataEntity, value);
                }
            }

            /// <summary>
            /// The only property in the static constructor registered with a TableGroup, set to
            /// "E".
            /// </summary>
            public static readonly DynamicProperty BaseExtQtyProperty;
            /// <summary>
            /// 基本单位用量<br />
            /// 度量单位类型字段的基本单位数量<br />
            /// DisplayName:基本单位用量,mdp.STK.UNIT.1.,FBaseExtQty,False
            /// </summary>
            public decimal BaseExtQty {
                get {
                    return (decimal)BaseExtQtyProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(BaseExtQtyProperty, "FBaseExtQty", DataEntity, value);
                }
            }

            /// <summary>
            /// Complex reference property for the base unit; it has no setter in this class, so
            /// writes go through BaseUnitId_Id.
            /// </summary>
            public static readonly DynamicProperty BaseUnitIdProperty;
            /// <summary>
            /// 基本单位
            /// </summary>
            public BomExpandView.UNIT BaseUnitId {
                get {
                    // The stored value is cast to DynamicObject first and then to the UNIT wrapper
                    // type, so a stored value that is not a DynamicObject fails at the first cast.
                    return (BomExpandView.UNIT)(DynamicObject)BaseUnitIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Id partner of BaseUnitIdProperty, registered as a long with alias FBASEUNITID.
            /// </summary>
            public static readonly DynamicProperty BaseUnitId_IdProperty;
            /// <summary>
            /// 基本单位Id, 对应属性：@BaseUnitId<br />
            /// 度量单位换算后的基本单位<br />
            /// DisplayName:基本单位,mdp.STK.UNIT.1.,FBaseUnitID,False
            /// </summary>
            public long BaseUnitId_Id {
                get {
                    return (long)BaseUnitId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(BaseUnitId_IdProperty, "FBaseUnitID", DataEntity, value);
                }
            }

            /// <summary>
            /// Complex reference property for the BOM, typed by BomExpandView.ENG_BOMType and
            /// paired with BomId_IdProperty.
            /// </summary>
            public static readonly DynamicProperty BomIdProperty;
            /// <summary>
            /// BOM
            /// </summary>
            public BomExpandView.ENG_BOM BomId {
                get {
                    return (BomExpandView.ENG_BOM)(DynamicObject)BomIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Id partner of BomIdProperty; the long getter and setter below are the writable side
            /// of the pair.
            /// </summary>
            public static readonly DynamicProperty BomId_IdProperty;
            /// <summary>
            /// BOM编号Id, 对应属性：@BomId<br />
            /// BOM<br />
            /// DisplayName:BOM,mdp.ENG.BOM.BOM.,FBomId,False
            /// </summary>
            public long BomId_Id {
                get {
                    return (long)BomId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(BomId_IdProperty, "FBomId", DataEntity, value);
                }
            }

            /// <summary>
            /// Demand organization wrapper, registered with BomExpandView.OrganizationType, the
            /// same entity type that SupplyOrgIdProperty uses.
            /// </summary>
            public static readonly DynamicProperty DemandOrgIdProperty;
            /// <summary>
            /// 需求组织
            /// </summary>
            public BomExpandView.Organization DemandOrgId {
                get {
                    return (BomExpandView.Organization)(DynamicObject)DemandOrgIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Id partner of DemandOrgIdProperty, registered as a long with alias FDEMANDORGID.
            /// </summary>
            public static readonly DynamicProperty DemandOrgId_IdProperty;
            /// <summary>
            /// 需求组织Id, 对应属性：@DemandOrgId<br />
            /// 库存组织<br />
            /// DisplayName:需求组织,mdp.BD.ADMIN.1.,FDemandOrgId,False
            /// </summary>
            public long DemandOrgId_Id {
                get {
                    return (long)DemandOrgId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(DemandOrgId_IdProperty, "FDemandOrgId", DataEntity, value);
                }
            }

            /// <summary>
            /// Material wrapper, registered with BomExpandView.MATERIALType and read by
            /// ToCalendarParameter through the MaterialId getter.
            /// </summary>
            public static readonly DynamicProperty MaterialIdProperty;
            /// <summary>
            /// 物料
            /// </summary>
            public BomExpandView.MATERIAL MaterialId {
                get {
                    return (BomExpandView.MATERIAL)(DynamicObject)MaterialIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Id partner of MaterialIdProperty, registered as a long with alias FMATERIALID.
            /// </summary>
            public static readonly DynamicProperty MaterialId_IdProperty;
            /// <summary>
            /// 物料编码Id, 对应属性：@MaterialId<br />
            /// 物料内码<br />
            /// DisplayName:物料,mdp.STK.MDL.1.,FMaterialId,False
            /// </summary>
            public long MaterialId_Id {
                get {
                    return (long)MaterialId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(MaterialId_IdProperty, "FMaterialId", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a string with alias FMTONO, while the setter writes through the field
            /// key FSMtoNo.
            /// </summary>
            public static readonly DynamicProperty MtoNoProperty;
            /// <summary>
            /// 项目号<br />
            /// DisplayName:项目号,ent.BD.STKMTONO.1.FMTONO.1.,varchar,False
            /// </summary>
            public string MtoNo {
                get {
                    // A string cast accepts null, so an unset value comes back as null rather than
                    // throwing.
                    return (string)MtoNoProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(MtoNoProperty, "FSMtoNo", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as Nullable&lt;DateTime&gt;, so unlike the long and decimal properties it
            /// can hold no value.
            /// </summary>
            public static readonly DynamicProperty NeedDateProperty;
            /// <summary>
            /// 需求日期<br />
            /// DisplayName:需求日期,mdp.PUR.MRPPurSuggest.1.,FNEEDDATE,False
            /// </summary>
            public System.Nullable<System.DateTime> NeedDate {
                get {
                    // Casting to DateTime? accepts null, so an empty date returns null here
                    // instead of throwing.
                    return (System.Nullable<System.DateTime>)NeedDateProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(NeedDateProperty, "FNeedDate", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a decimal with alias FNEEDQTY; the getter needs an exact boxed
            /// decimal.
            /// </summary>
            public static readonly DynamicProperty NeedQtyProperty;
            /// <summary>
            /// 生产数量<br />
            /// DisplayName:生产数量,mdp.STK.UNIT.1.,FNEEDQTY,False
            /// </summary>
            public decimal NeedQty {
                get {
                    return (decimal)NeedQtyProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(NeedQtyProperty, "FNeedQty", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a decimal with alias FPRODQTY; the getter needs an exact boxed
            /// decimal.
            /// </summary>
            public static readonly DynamicProperty ProdQtyProperty;
            /// <summary>
            /// 产品净需求量<br />
            /// DisplayName:产品净需求量,mdp.BD.ADMIN.1.,FPRODQTY,False
            /// </summary>
            public decimal ProdQty {
                get {
                    return (decimal)ProdQtyProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(ProdQtyProperty, "FProdQty", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a string with alias FROWID; null passes through the string cast.
            /// </summary>
            public static readonly DynamicProperty RowIdProperty;
            /// <summary>
            /// 行ID<br />
            /// DisplayName:行ID,SAL_ORDER.FROWID.1.,FROWID,False
            /// </summary>
            public string RowId {
                get {
                    return (string)RowIdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(RowIdProperty, "FRowId", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a string with alias FSRCBILLNO.
            /// </summary>
            public static readonly DynamicProperty SrcBillNoProperty;
            /// <summary>
            /// 需求单据编号<br />
            /// DisplayName:需求单据编号,mdp.BD.ADMIN.1.,FSRCBILLNO,False
            /// </summary>
            public string SrcBillNo {
                get {
                    return (string)SrcBillNoProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(SrcBillNoProperty, "FSrcBillNo", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a long with alias FSRCENTRYID.
            /// </summary>
            public static readonly DynamicProperty SrcEntryIdProperty;
            /// <summary>
            /// 来源分录Id<br />
            /// DisplayName:来源分录Id,mdp.ENG.BOM.1.,FSrcEntryId,False
            /// </summary>
            public long SrcEntryId {
                get {
                    return (long)SrcEntryIdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(SrcEntryIdProperty, "FSrcEntryId", DataEntity, value);
                }
            }

            /// <summary>
            /// Source form-type wrapper, registered with BomExpandView.NeedTypeBillType and paired
            /// with SrcFormId_IdProperty.
            /// </summary>
            public static readonly DynamicProperty SrcFormIdProperty;
            /// <summary>
            /// 来源单据类型
            /// </summary>
            public BomExpandView.NeedTypeBill SrcFormId {
                get {
                    return (BomExpandView.NeedTypeBill)(DynamicObject)SrcFormIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Unlike the other id partners this one is registered as a string, so the getter and
            /// setter below carry a string id.
            /// </summary>
            public static readonly DynamicProperty SrcFormId_IdProperty;
            /// <summary>
            /// 来源单据类型Id, 对应属性：@SrcFormId<br />
            /// enum.BD.BILLTYPE<br />
            /// DisplayName:来源单据类型,mdp.BD.ADMIN.1.,FSrcFormId,False
            /// </summary>
            public string SrcFormId_Id {
                get {
                    return (string)SrcFormId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(SrcFormId_IdProperty, "FSrcFormId", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a long with alias FSRCINTERID.
            /// </summary>
            public static readonly DynamicProperty SrcInterIdProperty;
            /// <summary>
            /// 来源内码<br />
            /// DisplayName:来源内码,mdp.ENG.BOM.1.,FSrcInterId,False
            /// </summary>
            public long SrcInterId {
                get {
                    return (long)SrcInterIdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(SrcInterIdProperty, "FSrcInterId", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a long with alias FSRCSEQNO.
            /// </summary>
            public static readonly DynamicProperty SrcSeqNoProperty;
            /// <summary>
            /// 来源序号<br />
            /// DisplayName:来源序号,mdp.ENG.BOM.1.,FSrcSeqNo,False
            /// </summary>
            public long SrcSeqNo {
                get {
                    return (long)SrcSeqNoProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(SrcSeqNoProperty, "FSrcSeqNo", DataEntity, value);
                }
            }

            /// <summary>
            /// Supply organization wrapper, sharing OrganizationType with DemandOrgIdProperty.
            /// </summary>
            public static readonly DynamicProperty SupplyOrgIdProperty;
            /// <summary>
            /// 生产组织
            /// </summary>
            public BomExpandView.Organization SupplyOrgId {
                get {
                    return (BomExpandView.Organization)(DynamicObject)SupplyOrgIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Registered with alias FSUPPLYORGID, while the setter writes through the field key
            /// FSupplyOrgId1.
            /// </summary>
            public static readonly DynamicProperty SupplyOrgId_IdProperty;
            /// <summary>
            /// 生产组织Id, 对应属性：@SupplyOrgId<br />
            /// 库存组织<br />
            /// DisplayName:生产组织,mdp.BD.ADMIN.1.,FSupplyOrgId1,False
            /// </summary>
            public long SupplyOrgId_Id {
                get {
                    return (long)SupplyOrgId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(SupplyOrgId_IdProperty, "FSupplyOrgId1", DataEntity, value);
                }
            }

            /// <summary>
            /// Registered as a string with alias FTIMEUNIT.
            /// </summary>
            public static readonly DynamicProperty TimeUnitProperty;
            /// <summary>
            /// 计划单位<br />
            /// DisplayName:计划单位,mdp.STK.UNIT.1.,FTIMEUNIT,False
            /// </summary>
            public string TimeUnit {
                get {
                    return (string)TimeUnitProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(TimeUnitProperty, "FTimeUnit", DataEntity, value);
                }
            }

            /// <summary>
            /// Unit wrapper, registered with BomExpandView.UNITType like BaseUnitIdProperty; it has
            /// no setter here, so writes go through UnitId_Id.
            /// </summary>
            public static readonly DynamicProperty UnitIdProperty;
            /// <summary>
            /// 单位
            /// </summary>
            public BomExpandView.UNIT UnitId {
                get {
                    return (BomExpandView.UNIT)(DynamicObject)UnitIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Id partner of UnitIdProperty, registered as a long with alias FUNITID.
            /// </summary>
            public static readonly DynamicProperty UnitId_IdProperty;
            /// <summary>
            /// 单位Id, 对应属性：@UnitId<br />
            /// 度量单位<br />
            /// DisplayName:库存单位,mdp.STK.UNIT.1.,FUNITID,False
            /// </summary>
            public long UnitId_Id {
                get {
                    return (long)UnitId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(UnitId_IdProperty, "FUnitId", DataEntity, value);
                }
            }

            /// <summary>
            /// Work calendar wrapper, registered with BomExpandView.WorkCalType and paired with
            /// WorkCalId_IdProperty.
            /// </summary>
            public static readonly DynamicProperty WorkCalIdProperty;
            /// <summary>
            /// 工作日历
            /// </summary>
            public BomExpandView.WorkCal WorkCalId {
                get {
                    return (BomExpandView.WorkCal)(DynamicObject)WorkCalIdProperty.GetValue(DataEntity);
                }
            }

            /// <summary>
            /// Id partner of WorkCalIdProperty; its value is what ToCalendarParameter copies into
            /// CalId.
            /// </summary>
            public static readonly DynamicProperty WorkCalId_IdProperty;
            /// <summary>
            /// 工作日历Id, 对应属性：@WorkCalId<br />
            /// 工作日历内码<br />
            /// DisplayName:工作日历,mdp.MFG.MED.WorkCalendarEntity.1.,FWorkCalId,False
            /// </summary>
            public long WorkCalId_Id {
                get {
                    return (long)WorkCalId_IdProperty.GetValue(DataEntity);
                }
                set {
                    SetValue(WorkCalId_IdProperty, "FWorkCalId", DataEntity, value);
                }
            }

            /// <summary>
            /// Builds a new CalendarParameter on each call and fills only CalId, so every other
            /// member keeps the value the parameter's constructor gives it; for example, a row with
            /// WorkCalId_Id 100012 yields CalId 100012.
            /// </summary>
            public IxbeNo.Core.MFG.ENG.Calendar.CalendarParameter ToCalendarParameter()
            {
                var calendarPara = new IxbeNo.Core.MFG.ENG.Calendar.CalendarParameter();
                // Uses the long id rather than the WorkCalId wrapper, so the calendar entity
                // itself need not be loaded on the row.
                calendarPara.CalId = this.WorkCalId_Id;

                var materialId = this.MaterialId;

                // The result is not cached on this row, so each caller gets and owns its own
                // instance.
                return calendarPara;
            }

            #region 构造函数

            /// <summary>
            /// Runs once, before the first instance is created or any static field is read, so the
            /// getters and setters never see an unassigned DynamicProperty. Each complex reference
            /// property is registered just before its _Id partner, carries DbIgnoreAttribute
            /// instead of an Alias, and takes its entity type from a BomExpandView type object such
            /// as UNITType. Those type objects and BomExpandSourceType must already exist when this
            /// constructor runs.
            /// </summary>
            static BomExpandSource()
            {
                // The first argument repeats the C# property name and the CLR type matches the
                // getter's cast; changing one without the other breaks the unboxing in that
                // getter.
                AuxPropIdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("AuxPropId", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FAUXPROPID" });
                ScrapRateProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("ScrapRate", typeof(decimal), null, false,
                    new SimplePropertyAttribute() { Alias = "FSCRAPRATE" });
                FixScrapRateProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("FixScrapRate", typeof(decimal), null, false,
                    new SimplePropertyAttribute() { Alias = "FIXSCRAPRATE" });
                // TableGroup "E" is set here and on no other registration in this constructor.
                BaseExtQtyProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("BaseExtQty", typeof(decimal), null, false,
                    new SimplePropertyAttribute() { Alias = "FBASEEXTQTY", TableGroup = "E" });
                // Complex registrations take an entity type instead of a CLR type and carry
                // DbIgnoreAttribute with no Alias.
                BaseUnitIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("BaseUnitId", BomExpandView.UNITType, false,
                    new DbIgnoreAttribute());
                BaseUnitId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("BaseUnitId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FBASEUNITID" });
                BomIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("BomId", BomExpandView.ENG_BOMType, false,
                    new DbIgnoreAttribute());
                BomId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("BomId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FBOMID" });
                DemandOrgIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("DemandOrgId", BomExpandView.OrganizationType, false,
                    new DbIgnoreAttribute());
                DemandOrgId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("DemandOrgId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FDEMANDORGID" });
                MaterialIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("MaterialId", BomExpandView.MATERIALType, false,
                    new DbIgnoreAttribute());
                MaterialId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FMATERIALID" });
                MtoNoProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("MtoNo", typeof(string), null, false,
                    new SimplePropertyAttribute() { Alias = "FMTONO" });
                // Registered as Nullable<DateTime>, which is what lets the NeedDate getter return
                // null.
                NeedDateProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("NeedDate", typeof(System.Nullable<System.DateTime>), null, false,
                    new SimplePropertyAttribute() { Alias = "FNEEDDATE" });
                NeedQtyProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("NeedQty", typeof(decimal), null, false,
                    new SimplePropertyAttribute() { Alias = "FNEEDQTY" });
                ProdQtyProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("ProdQty", typeof(decimal), null, false,
                    new SimplePropertyAttribute() { Alias = "FPRODQTY" });
                RowIdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("RowId", typeof(string), null, false,
                    new SimplePropertyAttribute() { Alias = "FROWID" });
                SrcBillNoProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("SrcBillNo", typeof(string), null, false,
                    new SimplePropertyAttribute() { Alias = "FSRCBILLNO" });
                SrcEntryIdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("SrcEntryId", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FSRCENTRYID" });
                SrcFormIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("SrcFormId", BomExpandView.NeedTypeBillType, false,
                    new DbIgnoreAttribute());
                // Registered as string, matching the string cast in the SrcFormId_Id getter.
                SrcFormId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("SrcFormId_Id", typeof(string), null, false,
                    new SimplePropertyAttribute() { Alias = "FSRCFORMID" });
                SrcInterIdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("SrcInterId", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FSRCINTERID" });
                SrcSeqNoProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("SrcSeqNo", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FSRCSEQNO" });
                SupplyOrgIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("SupplyOrgId", BomExpandView.OrganizationType, false,
                    new DbIgnoreAttribute());
                // Registered alias FSUPPLYORGID differs from the field key FSupplyOrgId1 used by
                // the setter.
                SupplyOrgId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("SupplyOrgId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FSUPPLYORGID" });
                TimeUnitProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("TimeUnit", typeof(string), null, false,
                    new SimplePropertyAttribute() { Alias = "FTIMEUNIT" });
                UnitIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("UnitId", BomExpandView.UNITType, false,
                    new DbIgnoreAttribute());
                UnitId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("UnitId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FUNITID" });
                WorkCalIdProperty = BomExpandView.BomExpandSourceType.RegisterComplexProperty("WorkCalId", BomExpandView.WorkCalType, false,
                    new DbIgnoreAttribute());
                WorkCalId_IdProperty = BomExpandView.BomExpandSourceType.RegisterSimpleProperty("WorkCalId_Id", typeof(long), null, false,
                    new SimplePropertyAttribute() { Alias = "FWORKCALID" });
            }

            /// <summary>
            /// Wraps a bare DynamicObject with no form model; the implicit conversion below uses
            /// this overload.
            /// </summary>
            public BomExpandSource(DynamicObject obj)
            : base(obj)
            {
            }

            /// <summary>
            /// Overload that also hands a form model to the base class, for rows that belong to an
            /// open dynamic form.
            /// </summary>
            public BomExpandSource(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Lets a DynamicObject be assigned straight to a BomExpandSource; each conversion
            /// builds a new wrapper and nothing is cached, so two conversions of the same object
            /// are never reference-equal.
            /// </summary>
            public static implicit operator BomExpandView.BomExpandSource(DynamicObject obj)
            {
                // A null row converts to null rather than to a wrapper over nothing, so callers
                // can test the result for null.
                if (obj == null) return null;
                return new BomExpandView.BomExpandSource(obj);
            }

            #endregion
        }
    }
}
