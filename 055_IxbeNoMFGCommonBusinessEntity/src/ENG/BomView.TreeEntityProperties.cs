/*
 * Declares the stored fields of the tree rows nested under BomView by registering each one on the
 * shared BomView.TreeEntityType metadata object. Every public static field here is initialized by
 * a RegisterSimpleProperty, RegisterComplexProperty or RegisterCollectionProperty call, so the
 * language runs all of these registrations in declaration order when TreeEntity's static fields
 * are first initialized. Simple properties get their column name through the Alias of a
 * SimplePropertyAttribute. Every complex reference is marked with DbIgnoreAttribute and is paired
 * with an Int64 property whose name ends in _Id, and that property carries the column. Every
 * Boolean flag sets DbType to StringFixedLength, and some fields also add TableGroup "A".
 */
using System;
using System.ComponentModel;

using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.CommonFilter.PlugIn.Args;
using Kingdee.BOS.Core.Enums;

using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;



namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    public partial class BomView :NameNumberMasterIdView
    {
        
        public partial class TreeEntity : IdView
        {
            
           
            #region 实体对象
            /// <summary>
            /// Registered as Decimal on column FACTUALQTY, so quantities keep exact base-ten digits
            /// instead of binary floating-point rounding.
            /// </summary>
            [HotUpdate]
            [Description("实发(库)")]
            public static SimpleProperty ActualQtyProperty = BomView.TreeEntityType.RegisterSimpleProperty("ActualQty",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FACTUALQTY"});
            /// <summary>
            /// This Boolean is mapped with DbType StringFixedLength, so column FALLOWOVER holds a
            /// fixed-length string form of the flag rather than a native bit type. Any SQL that
            /// reads or writes the column directly must use that string form.
            /// </summary>
            [HotUpdate]
            [Description("是否允许超发")]
            public static SimpleProperty ALLOWOVERProperty = BomView.TreeEntityType.RegisterSimpleProperty("ALLOWOVER",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FALLOWOVER",DbType = System.Data.DbType.StringFixedLength});
            /// <summary>
            /// Holds the referenced BD_FLEXSITEMDETAILV object in memory only. DbIgnoreAttribute
            /// keeps it out of the column mapping, so the stored value comes from AuxPropId_Id
            /// below.
            /// </summary>
            [HotUpdate]
            [Description("属性组合")]
            public static ComplexProperty AuxPropIdProperty = BomView.TreeEntityType.RegisterComplexProperty("AuxPropId",BomView.BD_FLEXSITEMDETAILVType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key on column FAUXPROPID; this is the persisted half of the AuxPropId pair.
            /// </summary>
            [HotUpdate]
            [Description("属性组合")]
            public static SimpleProperty AuxPropId_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("AuxPropId_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FAUXPROPID"});
            /// <summary>
            /// A plain String on FBACKFLUSHTYPE. Nothing in this registration limits the allowed
            /// values, so any string assigned is what gets mapped.
            /// </summary>
            [HotUpdate]
            [Description("倒冲类型")]
            public static SimpleProperty BACKFLUSHTYPEProperty = BomView.TreeEntityType.RegisterSimpleProperty("BACKFLUSHTYPE",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FBACKFLUSHTYPE"});
            /// <summary>
            /// Has its own column, FBASEDENOMINATOR, apart from DENOMINATOR's FDENOMINATOR. Writing
            /// one of the two does nothing to the other at this level.
            /// </summary>
            [HotUpdate]
            [Description("基础分母")]
            public static SimpleProperty BaseDenominatorProperty = BomView.TreeEntityType.RegisterSimpleProperty("BaseDenominator",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FBASEDENOMINATOR"});
            /// <summary>
            /// Decimal on FBASEFIXSCRAPQTY, which is a separate column from FIXSCRAPQTY's
            /// FFIXSCRAPQTY.
            /// </summary>
            [HotUpdate]
            [Description("基础固定损耗")]
            public static SimpleProperty BaseFixscrapQtyProperty = BomView.TreeEntityType.RegisterSimpleProperty("BaseFixscrapQty",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FBASEFIXSCRAPQTY"});
            /// <summary>
            /// Decimal on FBASENUMERATOR, which is kept apart from NUMERATOR's FNUMERATOR in the
            /// same way the two denominators are kept apart.
            /// </summary>
            [HotUpdate]
            [Description("基础分子")]
            public static SimpleProperty BaseNumeratorProperty = BomView.TreeEntityType.RegisterSimpleProperty("BaseNumerator",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FBASENUMERATOR"});
            /// <summary>
            /// Registers a nested collection of BOMCHILDLOTBASEDQTYType rows under each tree row.
            /// The registered property name is BOMCHILDLOTBASEDQTY, without the "List" suffix that
            /// the field name carries, so lookups by name must use BOMCHILDLOTBASEDQTY. No
            /// SimplePropertyAttribute is passed, so this field has no column alias of its own.
            /// </summary>
            [HotUpdate]
            [Description("子项用量原始单位批量")]
            public static CollectionProperty BOMCHILDLOTBASEDQTYListProperty = BomView.TreeEntityType.RegisterCollectionProperty("BOMCHILDLOTBASEDQTY",BomView.BOMCHILDLOTBASEDQTYType,null);
            /// <summary>
            /// A String on FBOMENTRYSRC and the first field here tagged TableGroup "A". Alias and
            /// group sit in the same attribute initializer, so changing either one means editing
            /// that initializer.
            /// </summary>
            [HotUpdate]
            [Description("单据行明细主键")]
            public static SimpleProperty BOMEntrySRCProperty = BomView.TreeEntityType.RegisterSimpleProperty("BOMEntrySRC",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FBOMENTRYSRC",TableGroup = "A"});
            /// <summary>
            /// Holds the referenced ENG_BOM object. It is excluded from the column mapping by
            /// DbIgnoreAttribute, and BOMID_Id carries the stored value.
            /// </summary>
            [HotUpdate]
            [Description("BOMID")]
            public static ComplexProperty BOMIDProperty = BomView.TreeEntityType.RegisterComplexProperty("BOMID",BomView.ENG_BOMType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key persisted in FBOMID for the BOMID reference.
            /// </summary>
            [HotUpdate]
            [Description("BOMID")]
            public static SimpleProperty BOMID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("BOMID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FBOMID"});
            /// <summary>
            /// Int64 on FCFGBOMENTRYID, in table group "A".
            /// </summary>
            [HotUpdate]
            [Description("配置BOM行ID")]
            public static SimpleProperty CfgBomEntryIdProperty = BomView.TreeEntityType.RegisterSimpleProperty("CfgBomEntryId",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FCFGBOMENTRYID",TableGroup = "A"});
            /// <summary>
            /// Int64 on FCFGFEATUREENTRYID, also in table group "A". It is a separate value from
            /// CfgBomEntryId.
            /// </summary>
            [HotUpdate]
            [Description("配置明细行ID")]
            public static SimpleProperty CfgFeatureEntryIdProperty = BomView.TreeEntityType.RegisterSimpleProperty("CfgFeatureEntryId",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FCFGFEATUREENTRYID",TableGroup = "A"});
            /// <summary>
            /// References the UNIT type, the same type used by CHILDUNITID, but it is an
            /// independent property with its own key field.
            /// </summary>
            [HotUpdate]
            [Description("子项计量单位")]
            public static ComplexProperty ChildBaseUnitIDProperty = BomView.TreeEntityType.RegisterComplexProperty("ChildBaseUnitID",BomView.UNITType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// The property is named ChildBaseUnitID_Id but maps to column FBASEUNITID. SQL
            /// searches for a column named after the property will not find it.
            /// </summary>
            [HotUpdate]
            [Description("子项计量单位")]
            public static SimpleProperty ChildBaseUnitID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("ChildBaseUnitID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FBASEUNITID"});
            /// <summary>
            /// References the Organization type, which SUPPLYORG uses too. The two stay separate
            /// fields with separate key columns.
            /// </summary>
            [HotUpdate]
            [Description("子项发料组织")]
            public static ComplexProperty ChildSupplyOrgIdProperty = BomView.TreeEntityType.RegisterComplexProperty("ChildSupplyOrgId",BomView.OrganizationType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key for ChildSupplyOrgId, stored in FCHILDSUPPLYORGID.
            /// </summary>
            [HotUpdate]
            [Description("子项发料组织")]
            public static SimpleProperty ChildSupplyOrgId_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("ChildSupplyOrgId_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FCHILDSUPPLYORGID"});
            /// <summary>
            /// A second UNIT reference on the same row, excluded from the columns like every
            /// complex property here.
            /// </summary>
            [HotUpdate]
            [Description("子项库存单位")]
            public static ComplexProperty CHILDUNITIDProperty = BomView.TreeEntityType.RegisterComplexProperty("CHILDUNITID",BomView.UNITType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Maps to FUNITID. Together with FBASEUNITID, each row therefore stores two unit keys
            /// in two different columns.
            /// </summary>
            [HotUpdate]
            [Description("子项库存单位")]
            public static SimpleProperty CHILDUNITID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("CHILDUNITID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FUNITID"});
            /// <summary>
            /// Decimal on FDENOMINATOR. No zero check is part of this registration.
            /// </summary>
            [HotUpdate]
            [Description("分母")]
            public static SimpleProperty DENOMINATORProperty = BomView.TreeEntityType.RegisterSimpleProperty("DENOMINATOR",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FDENOMINATOR"});
            /// <summary>
            /// The property name and alias keep the spelling DISASSMBLERATE, so name-based lookups
            /// must use that exact spelling.
            /// </summary>
            [HotUpdate]
            [Description("拆卸率")]
            public static SimpleProperty DISASSMBLERATEProperty = BomView.TreeEntityType.RegisterSimpleProperty("DISASSMBLERATE",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FDISASSMBLERATE"});
            /// <summary>
            /// String on FDOSAGETYPE, with no value constraint registered.
            /// </summary>
            [HotUpdate]
            [Description("业务类型")]
            public static SimpleProperty DOSAGETYPEProperty = BomView.TreeEntityType.RegisterSimpleProperty("DOSAGETYPE",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FDOSAGETYPE"});
            /// <summary>
            /// Typed as Nullable&lt;DateTime&gt;, so a row may have no date at all. Readers must
            /// handle null rather than expect a default DateTime.
            /// </summary>
            [HotUpdate]
            [Description("生效日期")]
            public static SimpleProperty EFFECTDATEProperty = BomView.TreeEntityType.RegisterSimpleProperty("EFFECTDATE",typeof(System.Nullable<System.DateTime>),null,false,
                 new SimplePropertyAttribute{Alias = "FEFFECTDATE"});
            /// <summary>
            /// String on FENTRYROWID. Unlike RowId and ParentRowId, it carries no TableGroup "A"
            /// tag.
            /// </summary>
            [HotUpdate]
            [Description("分录行ID")]
            public static SimpleProperty EntryRowIdProperty = BomView.TreeEntityType.RegisterSimpleProperty("EntryRowId",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FENTRYROWID"});
            /// <summary>
            /// Also a nullable date. Nothing in this registration compares it with EFFECTDATE.
            /// </summary>
            [HotUpdate]
            [Description("失效日期")]
            public static SimpleProperty EXPIREDATEProperty = BomView.TreeEntityType.RegisterSimpleProperty("EXPIREDATE",typeof(System.Nullable<System.DateTime>),null,false,
                 new SimplePropertyAttribute{Alias = "FEXPIREDATE"});
            /// <summary>
            /// The property name already starts with F, so the alias is the same text as the name,
            /// FISGETSCRAP. The flag is stored as a fixed-length string like the other Booleans.
            /// </summary>
            [HotUpdate]
            [Description("允许子项报废后重新领用")]
            public static SimpleProperty FISGETSCRAPProperty = BomView.TreeEntityType.RegisterSimpleProperty("FISGETSCRAP",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISGETSCRAP",DbType = System.Data.DbType.StringFixedLength});
            /// <summary>
            /// Decimal on column FFIXSCRAPQTY, where the alias adds a leading F to the property
            /// name.
            /// </summary>
            [HotUpdate]
            [Description("固定损耗数量")]
            public static SimpleProperty FIXSCRAPQTYProperty = BomView.TreeEntityType.RegisterSimpleProperty("FIXSCRAPQTY",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FFIXSCRAPQTY"});
            /// <summary>
            /// The alias equals the property name. The Decimal is stored as assigned, and this
            /// registration does not rescale the value.
            /// </summary>
            [HotUpdate]
            [Description("变动损耗率(%)")]
            public static SimpleProperty FSCRAPRATEProperty = BomView.TreeEntityType.RegisterSimpleProperty("FSCRAPRATE",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FSCRAPRATE"});
            /// <summary>
            /// String on FTIMEUNIT, whose alias is again identical to the property name.
            /// </summary>
            [HotUpdate]
            [Description("时间单位")]
            public static SimpleProperty FTIMEUNITProperty = BomView.TreeEntityType.RegisterSimpleProperty("FTIMEUNIT",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FTIMEUNIT"});
            /// <summary>
            /// This one attribute sets three things: the alias, fixed-length string storage for the
            /// Boolean, and table group "A".
            /// </summary>
            [HotUpdate]
            [Description("可替代")]
            public static SimpleProperty IsCanChooseProperty = BomView.TreeEntityType.RegisterSimpleProperty("IsCanChoose",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISCANCHOOSE",DbType = System.Data.DbType.StringFixedLength,TableGroup = "A"});
            /// <summary>
            /// Same three-part mapping as IsCanChoose, on column FISCANEDIT.
            /// </summary>
            [HotUpdate]
            [Description("可编辑")]
            public static SimpleProperty IsCanEditProperty = BomView.TreeEntityType.RegisterSimpleProperty("IsCanEdit",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISCANEDIT",DbType = System.Data.DbType.StringFixedLength,TableGroup = "A"});
            /// <summary>
            /// Same three-part mapping, on column FISCANREPLACE.
            /// </summary>
            [HotUpdate]
            [Description("可替换")]
            public static SimpleProperty IsCanReplaceProperty = BomView.TreeEntityType.RegisterSimpleProperty("IsCanReplace",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISCANREPLACE",DbType = System.Data.DbType.StringFixedLength,TableGroup = "A"});
            /// <summary>
            /// A Boolean with fixed-length string storage on FISKEYCOMPONENT. It has no table
            /// group.
            /// </summary>
            [HotUpdate]
            [Description("启用成本反算")]
            public static SimpleProperty ISKEYCOMPONENTProperty = BomView.TreeEntityType.RegisterSimpleProperty("ISKEYCOMPONENT",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISKEYCOMPONENT",DbType = System.Data.DbType.StringFixedLength});
            /// <summary>
            /// A different column (FISKEYITEM) from ISKEYCOMPONENT, and unlike that flag it is in
            /// table group "A".
            /// </summary>
            [HotUpdate]
            [Description("关键件")]
            public static SimpleProperty IskeyItemProperty = BomView.TreeEntityType.RegisterSimpleProperty("IskeyItem",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISKEYITEM",DbType = System.Data.DbType.StringFixedLength,TableGroup = "A"});
            /// <summary>
            /// A Boolean stored as a fixed-length string on FISMINISSUEQTY, with no table group.
            /// </summary>
            [HotUpdate]
            [Description("启用最小发料批量")]
            public static SimpleProperty ISMinIssueQtyProperty = BomView.TreeEntityType.RegisterSimpleProperty("ISMinIssueQty",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISMINISSUEQTY",DbType = System.Data.DbType.StringFixedLength});
            /// <summary>
            /// A Boolean on FISSKIP, with fixed-length string storage and table group "A".
            /// </summary>
            [HotUpdate]
            [Description("虚拟件")]
            public static SimpleProperty ISSkipProperty = BomView.TreeEntityType.RegisterSimpleProperty("ISSkip",typeof(System.Boolean),null,false,
                 new SimplePropertyAttribute{Alias = "FISSKIP",DbType = System.Data.DbType.StringFixedLength,TableGroup = "A"});
            /// <summary>
            /// Registered as String rather than Boolean, so it gets no StringFixedLength override
            /// and accepts any string value.
            /// </summary>
            [HotUpdate]
            [Description("是否自动领料")]
            public static SimpleProperty ISSUETYPEProperty = BomView.TreeEntityType.RegisterSimpleProperty("ISSUETYPE",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FISSUETYPE"});
            /// <summary>
            /// Holds the referenced MATERIAL object, which is not mapped to a column.
            /// </summary>
            [HotUpdate]
            [Description("物料代码")]
            public static ComplexProperty MATERIALIDCHILDProperty = BomView.TreeEntityType.RegisterComplexProperty("MATERIALIDCHILD",BomView.MATERIALType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// The key is stored in FMATERIALID, not in a column that echoes the property name
            /// MATERIALIDCHILD.
            /// </summary>
            [HotUpdate]
            [Description("物料代码")]
            public static SimpleProperty MATERIALIDCHILD_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("MATERIALIDCHILD_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FMATERIALID"});
            /// <summary>
            /// String on FMATERIALTYPE, with no value constraint registered.
            /// </summary>
            [HotUpdate]
            [Description("子项类型")]
            public static SimpleProperty MATERIALTYPEProperty = BomView.TreeEntityType.RegisterSimpleProperty("MATERIALTYPE",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FMATERIALTYPE"});
            /// <summary>
            /// A LocaleValue rather than a plain String. It is the only simple property here that
            /// receives DbIgnoreAttribute along with a SimplePropertyAttribute alias (FMEMO). Both
            /// attributes are passed, so removing either one changes how FMEMO is mapped.
            /// </summary>
            [HotUpdate]
            [Description("备注")]
            public static SimpleProperty MEMOProperty = BomView.TreeEntityType.RegisterSimpleProperty("MEMO",typeof(Kingdee.BOS.LocaleValue),null,false,
                 new SimplePropertyAttribute{Alias = "FMEMO"},new DbIgnoreAttribute());
            /// <summary>
            /// Int64 on FMRPPRIORITY in table group "A", so it holds whole numbers only.
            /// </summary>
            [HotUpdate]
            [Description("物料优先度")]
            public static SimpleProperty MRPPriorityProperty = BomView.TreeEntityType.RegisterSimpleProperty("MRPPriority",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FMRPPRIORITY",TableGroup = "A"});
            /// <summary>
            /// Decimal on FNUMERATOR, kept apart from BaseNumerator's column.
            /// </summary>
            [HotUpdate]
            [Description("分子")]
            public static SimpleProperty NUMERATORProperty = BomView.TreeEntityType.RegisterSimpleProperty("NUMERATOR",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FNUMERATOR"});
            /// <summary>
            /// Int64, so offsets are whole numbers. No unit is attached in this registration.
            /// </summary>
            [HotUpdate]
            [Description("偏移时间")]
            public static SimpleProperty OFFSETTIMEProperty = BomView.TreeEntityType.RegisterSimpleProperty("OFFSETTIME",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FOFFSETTIME"});
            /// <summary>
            /// An Int64 with no paired complex property, unlike PROCESSID, so no referenced object
            /// is held in memory for it.
            /// </summary>
            [HotUpdate]
            [Description("关联工序")]
            public static SimpleProperty OPERIDProperty = BomView.TreeEntityType.RegisterSimpleProperty("OPERID",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FOPERID"});
            /// <summary>
            /// String on FOPTQUEUE, with no value constraint registered.
            /// </summary>
            [HotUpdate]
            [Description("领料策略")]
            public static SimpleProperty OptQueueProperty = BomView.TreeEntityType.RegisterSimpleProperty("OptQueue",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FOPTQUEUE"});
            /// <summary>
            /// String on FOVERCONTROLMODE. It is registered independently of the ALLOWOVER flag.
            /// </summary>
            [HotUpdate]
            [Description("超领控制方式")]
            public static SimpleProperty OverControlModeProperty = BomView.TreeEntityType.RegisterSimpleProperty("OverControlMode",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FOVERCONTROLMODE"});
            /// <summary>
            /// Registered against ItemType, not the OrganizationType used by SUPPLYORG and
            /// ChildSupplyOrgId. Excluded from the column mapping.
            /// </summary>
            [HotUpdate]
            [Description("发料组织")]
            public static ComplexProperty OWNERIDProperty = BomView.TreeEntityType.RegisterComplexProperty("OWNERID",BomView.ItemType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key for OWNERID, stored in FOWNERID.
            /// </summary>
            [HotUpdate]
            [Description("发料组织")]
            public static SimpleProperty OWNERID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("OWNERID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FOWNERID"});
            /// <summary>
            /// String on FOWNERTYPEID, held in a separate column from the OWNERID key.
            /// </summary>
            [HotUpdate]
            [Description("货主类型")]
            public static SimpleProperty OWNERTYPEIDProperty = BomView.TreeEntityType.RegisterSimpleProperty("OWNERTYPEID",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FOWNERTYPEID"});
            /// <summary>
            /// String-typed like RowId and EntryRowId. It is in table group "A".
            /// </summary>
            [HotUpdate]
            [Description("上级分录行ID")]
            public static SimpleProperty ParentRowIdProperty = BomView.TreeEntityType.RegisterSimpleProperty("ParentRowId",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FPARENTROWID",TableGroup = "A"});
            /// <summary>
            /// Stored as String in table group "A", unlike the Int64 CfgBomEntryId and
            /// CfgFeatureEntryId.
            /// </summary>
            [HotUpdate]
            [Description("PLMBOM分录ID")]
            public static SimpleProperty PLMBOMEntryIdProperty = BomView.TreeEntityType.RegisterSimpleProperty("PLMBOMEntryId",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FPLMBOMENTRYID",TableGroup = "A"});
            /// <summary>
            /// String on FPOSITIONNO, with no length or format constraint registered.
            /// </summary>
            [HotUpdate]
            [Description("位置编号")]
            public static SimpleProperty POSITIONNOProperty = BomView.TreeEntityType.RegisterSimpleProperty("POSITIONNO",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FPOSITIONNO"});
            /// <summary>
            /// Holds the referenced ENG_PROCESS object, which is not mapped to a column.
            /// </summary>
            [HotUpdate]
            [Description("工艺序")]
            public static ComplexProperty PROCESSIDProperty = BomView.TreeEntityType.RegisterComplexProperty("PROCESSID",BomView.ENG_PROCESSType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key for PROCESSID, stored in FPROCESSID.
            /// </summary>
            [HotUpdate]
            [Description("工艺序")]
            public static SimpleProperty PROCESSID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("PROCESSID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FPROCESSID"});
            /// <summary>
            /// Decimal on FQTY. It is a separate column from ActualQty's FACTUALQTY.
            /// </summary>
            [HotUpdate]
            [Description("基本用量(含损耗)")]
            public static SimpleProperty QtyProperty = BomView.TreeEntityType.RegisterSimpleProperty("Qty",typeof(System.Decimal),null,false,
                 new SimplePropertyAttribute{Alias = "FQTY"});
            /// <summary>
            /// Int64 on FREPLACEGROUP. Unlike ReplacePolicy, ReplacePriority and ReplaceType, it
            /// has no table group "A" tag.
            /// </summary>
            [HotUpdate]
            [Description("组")]
            public static SimpleProperty ReplaceGroupProperty = BomView.TreeEntityType.RegisterSimpleProperty("ReplaceGroup",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FREPLACEGROUP"});
            /// <summary>
            /// String on FREPLACEPOLICY in table group "A".
            /// </summary>
            [HotUpdate]
            [Description("替代策略")]
            public static SimpleProperty ReplacePolicyProperty = BomView.TreeEntityType.RegisterSimpleProperty("ReplacePolicy",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FREPLACEPOLICY",TableGroup = "A"});
            /// <summary>
            /// Int64 in table group "A", so priorities are whole numbers.
            /// </summary>
            [HotUpdate]
            [Description("替代优先度")]
            public static SimpleProperty ReplacePriorityProperty = BomView.TreeEntityType.RegisterSimpleProperty("ReplacePriority",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FREPLACEPRIORITY",TableGroup = "A"});
            /// <summary>
            /// String on FREPLACETYPE in table group "A".
            /// </summary>
            [HotUpdate]
            [Description("主替代料类型")]
            public static SimpleProperty ReplaceTypeProperty = BomView.TreeEntityType.RegisterSimpleProperty("ReplaceType",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FREPLACETYPE",TableGroup = "A"});
            /// <summary>
            /// An Int64 code in table group "A". No enum type constrains its values at this level.
            /// </summary>
            [HotUpdate]
            [Description("行展开方式")]
            public static SimpleProperty RowExpandTypeProperty = BomView.TreeEntityType.RegisterSimpleProperty("RowExpandType",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FROWEXPANDTYPE",TableGroup = "A"});
            /// <summary>
            /// String on FROWID in table group "A".
            /// </summary>
            [HotUpdate]
            [Description("行标识")]
            public static SimpleProperty RowIdProperty = BomView.TreeEntityType.RegisterSimpleProperty("RowId",typeof(System.String),null,false,
                 new SimplePropertyAttribute{Alias = "FROWID",TableGroup = "A"});
            /// <summary>
            /// The only Int32 property in this class; every other integer field is registered as
            /// Int64.
            /// </summary>
            [HotUpdate]
            [Description("序号")]
            public static SimpleProperty SeqProperty = BomView.TreeEntityType.RegisterSimpleProperty("Seq",typeof(System.Int32),null,false,
                 new SimplePropertyAttribute{Alias = "FSEQ"});
            /// <summary>
            /// Holds the referenced BD_Stock object, which is not mapped to a column.
            /// </summary>
            [HotUpdate]
            [Description("仓库")]
            public static ComplexProperty STOCKIDProperty = BomView.TreeEntityType.RegisterComplexProperty("STOCKID",BomView.BD_StockType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key for STOCKID, stored in FSTOCKID.
            /// </summary>
            [HotUpdate]
            [Description("仓库")]
            public static SimpleProperty STOCKID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("STOCKID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FSTOCKID"});
            /// <summary>
            /// References BD_FLEXVALUESDETAIL, which is a different type from the
            /// BD_FLEXSITEMDETAILV used by AuxPropId.
            /// </summary>
            [HotUpdate]
            [Description("仓位")]
            public static ComplexProperty STOCKLOCIDProperty = BomView.TreeEntityType.RegisterComplexProperty("STOCKLOCID",BomView.BD_FLEXVALUESDETAILType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key for STOCKLOCID, stored in FSTOCKLOCID.
            /// </summary>
            [HotUpdate]
            [Description("仓位")]
            public static SimpleProperty STOCKLOCID_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("STOCKLOCID_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FSTOCKLOCID"});
            /// <summary>
            /// Another Organization reference, independent of ChildSupplyOrgId.
            /// </summary>
            [HotUpdate]
            [Description("供应组织")]
            public static ComplexProperty SUPPLYORGProperty = BomView.TreeEntityType.RegisterComplexProperty("SUPPLYORG",BomView.OrganizationType,false,
                 new DbIgnoreAttribute());
            /// <summary>
            /// Int64 key for SUPPLYORG, stored in FSUPPLYORG.
            /// </summary>
            [HotUpdate]
            [Description("供应组织")]
            public static SimpleProperty SUPPLYORG_IdProperty = BomView.TreeEntityType.RegisterSimpleProperty("SUPPLYORG_Id",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FSUPPLYORG"});
            /// <summary>
            /// Int64 on FTREEENTRYIDBAK in table group "A", and the last field registered. Any
            /// field added below it will register after it in static initialization order.
            /// </summary>
            [HotUpdate]
            [Description("原始行ID")]
            public static SimpleProperty TreeEntryIdBakProperty = BomView.TreeEntityType.RegisterSimpleProperty("TreeEntryIdBak",typeof(System.Int64),null,false,
                 new SimplePropertyAttribute{Alias = "FTREEENTRYIDBAK",TableGroup = "A"});
            #endregion
        }
        
    }
    
    
}
