/*
 * Wraps the loosely typed DynamicObject records of one bill form, PRD_MOVEMTRL with header table
 * T_PRD_MOVEMTRL, in strongly typed view classes. Static fields first build one DynamicObjectType
 * per table and then register every field on those types, each with its column alias; the view
 * properties read and write the wrapped DataEntity through the registered DynamicProperty objects.
 * The header holds a collection of Entity detail rows, and each row holds FEntity_Link rows, while
 * nested lookup views such as MATERIAL, UNIT, User and Organization wrap referenced records and
 * expose mostly getters. Each implicit conversion from DynamicObject maps null to null and
 * otherwise builds a new wrapper, and each collection view is built on first read and then cached
 * per wrapper.
 */
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Util;
namespace IxbeNo.MFG.Common.BusinessEntity.PRD
{
    /// <summary>
    /// Typed view over one header record of PRD_MOVEMTRL. The type descriptors, registered
    /// properties and nested view classes are all static, so every instance shares one metadata set
    /// and differs only in the DataEntity (and, for the second constructor, the form model) that it
    /// wraps. Writable scalar properties go through the base SetValue helper with a field key, and
    /// reference properties are exposed as read-only nested views next to a writable _Id sibling.
    /// </summary>
    public class MoveMtrlBillView: IdView
    {
       /// <summary>
       /// Root type for the header, aliased to T_PRD_MOVEMTRL and built on IdViewType. It is
       /// declared before any RegisterSimpleProperty call that uses it because C# runs static field
       /// initializers in textual order; if this field came later, the header property
       /// registrations below would run against null and the type initializer of the class would
       /// fail.
       /// </summary>
       protected static readonly DynamicObjectType PRD_MOVEMTRLType = new DynamicObjectType("PRD_MOVEMTRL", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_PRD_MOVEMTRL",
    }
    );

       /// <summary>
       /// 工艺类别
       ///辅助属性类别
       ///</summary>
       protected static readonly DynamicObjectType BD_AuxPty_SelectType = new DynamicObjectType("BD_AuxPty_Select", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BD_FLEXAUXPROPERTY",
    }
    );

       /// <summary>
       /// 计量单位
       ///</summary>
       protected static readonly DynamicObjectType BD_UNITType = new DynamicObjectType("BD_UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BD_UNIT",
    }
    );

       /// <summary>
       /// 单据类型
       ///</summary>
       protected static readonly DynamicObjectType BILLTYPEType = new DynamicObjectType("BILLTYPE", NameNumberView.NameNumberViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BAS_BILLTYPE",
    }
    );

       /// <summary>
       /// 部门
       ///</summary>
       protected static readonly DynamicObjectType DepartmentType = new DynamicObjectType("Department", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BD_DEPARTMENT",
    }
    );
       /// <summary>
       /// 明细
       ///</summary>
       protected static readonly DynamicObjectType EntityType = new DynamicObjectType("Entity", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_PRD_MOVEMTRLENTRY",
    }
    );

       /// <summary>
       /// Type of the link rows that hang under each detail row, aliased to T_PRD_MOVEMTRLENTRY_LK.
       /// It is registered as a collection on EntityType by Entity.FEntity_LinkListProperty and
       /// wrapped row by row by the FEntity_Link view class.
       /// </summary>
       protected static readonly DynamicObjectType FEntity_LinkType = new DynamicObjectType("FEntity_Link", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_PRD_MOVEMTRLENTRY_LK",
    }
    );

       /// <summary>
       /// 物料
       ///</summary>
       protected static readonly DynamicObjectType MATERIALType = new DynamicObjectType("MATERIAL", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BD_MATERIAL",
    }
    );

       /// <summary>
       /// 辅助属性信息
       ///物料辅助属性 BOS3.0&lt;&lt;工艺路线辅助属性&gt;&gt;
       ///</summary>
       protected static readonly DynamicObjectType MaterialAuxPtyType = new DynamicObjectType("MaterialAuxPty", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="t_BD_MaterialAuxPty",
    }
    );

       /// <summary>
       /// 基本信息
       ///基本 BOS3.0&lt;&lt;工艺路线基本&gt;&gt;
       ///</summary>
       protected static readonly DynamicObjectType MaterialBaseType = new DynamicObjectType("MaterialBase", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="t_BD_MaterialBase",
    }
    );

       /// <summary>
       /// 库存信息
       ///库存信息 BOS3.0&lt;&lt;工艺路线库存信息&gt;&gt;
       ///</summary>
       protected static readonly DynamicObjectType MaterialStockType = new DynamicObjectType("MaterialStock", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="t_BD_MaterialStock",
    }
    );

       /// <summary>
       /// 组织_结构体
       ///</summary>
       protected static readonly DynamicObjectType ORG_OrganizationsType = new DynamicObjectType("ORG_Organizations", NameNumberView.NameNumberViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_ORG_Organizations",
    }
    );

       /// <summary>
       /// 组织
       ///</summary>
       protected static readonly DynamicObjectType OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_ORG_Organizations",
    }
    );

       /// <summary>
       /// 计量单位
       ///</summary>
       protected static readonly DynamicObjectType UNITType = new DynamicObjectType("UNIT", NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BD_UNIT",
    }
    );

       /// <summary>
       /// 计量单位换算率
       ///</summary>
       protected static readonly DynamicObjectType UNITCONVERTRATEType = new DynamicObjectType("UNITCONVERTRATE", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_BD_UNITCONVERTRATE",
    }
    );

       /// <summary>
       /// 用户_结构体
       ///用户_结构体
       ///</summary>
       protected static readonly DynamicObjectType UserType = new DynamicObjectType("User", IdViewType, null, 0x00000000
    , new DataEntityTypeAttribute()
    {
        
        Alias ="T_SEC_user",
    }
    );

       /// <summary>
       /// 审核日期
       ///</summary>
       public static readonly DynamicProperty ApproveDateProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("ApproveDate"
           , typeof(Nullable<DateTime>), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FAPPROVEDATE",
    }
    );
       /// <summary>
       /// 审核人员
       ///审核人员,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty ApproverIdProperty = PRD_MOVEMTRLType.RegisterComplexProperty("ApproverId"
           , UserType, false, new DbIgnoreAttribute()
    );
       /// <summary>
       /// 
       ///审核人员
       ///</summary>
       public static readonly DynamicProperty ApproverId_IdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("ApproverId_Id"
           , typeof(long), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FAPPROVERID",
    }
    );
       /// <summary>
       /// 单据编号
       ///</summary>
       public static readonly DynamicProperty BillNoProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("BillNo"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FBILLNO",
    }
    );
       /// <summary>
       /// 单据类型基础资料,_1533319358008  可为空
       ///</summary>
       public static readonly DynamicProperty BillTypeProperty = PRD_MOVEMTRLType.RegisterComplexProperty("BillType"
           , BILLTYPEType, false, new DbIgnoreAttribute()
    );
       /// <summary>
       /// 
       ///基础资料的标识,_1533319358008  可为空
       ///</summary>
       public static readonly DynamicProperty BillType_IdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("BillType_Id"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FBILLTYPE",
    }
    );
       /// <summary>
       /// 业务流程
       ///</summary>
       public static readonly DynamicProperty BUSINESSTYPEProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("BUSINESSTYPE"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FBUSINESSTYPE",
    }
    );
       /// <summary>
       /// 创建日期
       ///</summary>
       public static readonly DynamicProperty CreateDateProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("CreateDate"
           , typeof(Nullable<DateTime>), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FCREATEDATE",
    }
    );
       /// <summary>
       /// 创建人,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty CreatorIdProperty = PRD_MOVEMTRLType.RegisterComplexProperty("CreatorId"
           , UserType, false, new DbIgnoreAttribute()
    );
       /// <summary>
       /// 
       ///用户的编码标识,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty CreatorId_IdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("CreatorId_Id"
           , typeof(long), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FCREATORID",
    }
    );
       /// <summary>
       /// 単据日期
       ///</summary>
       public static readonly DynamicProperty DateProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("Date"
           , typeof(Nullable<DateTime>), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FDATE",
    }
    );
       /// <summary>
       /// 备注
       ///</summary>
       public static readonly DynamicProperty DescriptionProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("Description"
           , typeof(LocaleValue), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FDESCRIPTION",
    }, new DbIgnoreAttribute());
       /// <summary>
       /// 单据状态
       ///</summary>
       public static readonly DynamicProperty DocumentStatusProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("DocumentStatus"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FDOCUMENTSTATUS",
    }
    );
       /// <summary>
       /// 物料需求
       ///</summary>
       public static readonly DynamicProperty EntityListProperty = PRD_MOVEMTRLType.RegisterCollectionProperty("Entity"
              , EntityType
        );
       /// <summary>
       /// Cache for the EntityList view. It stays null until EntityList is first read and belongs
       /// to this wrapper instance only, so two wrappers built over the same DynamicObject each
       /// build and keep their own collection view.
       /// </summary>
       private DynamicObjectViewCollection<Entity> _EntityList;
       /// <summary>
       /// 单据FormId
       ///</summary>
       public static readonly DynamicProperty FFormIdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("FFormId"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FFORMID",
    }
    );
       /// <summary>
       /// 最后修改人员,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty ModifierIdProperty = PRD_MOVEMTRLType.RegisterComplexProperty("ModifierId"
           , UserType, false, new DbIgnoreAttribute()
    );
       /// <summary>
       /// 
       ///用户的编码标识,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty ModifierId_IdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("ModifierId_Id"
           , typeof(long), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FMODIFIERID",
    }
    );
       /// <summary>
       /// 修改日期
       ///</summary>
       public static readonly DynamicProperty ModifyDateProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("ModifyDate"
           , typeof(Nullable<DateTime>), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FMODIFYDATE",
    }
    );
       /// <summary>
       /// 默认入口类型
       ///</summary>
       public static readonly DynamicProperty MOVEINTYPEProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("MOVEINTYPE"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FMOVEINTYPE",
    }
    );
       /// <summary>
       /// 默认出口类型
       ///</summary>
       public static readonly DynamicProperty MOVEOUTTYPEProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("MOVEOUTTYPE"
           , typeof(string), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FMOVEOUTTYPE",
    }
    );
       /// <summary>
       /// 批量转移数
       ///</summary>
       public static readonly DynamicProperty MOVESETQTYProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("MOVESETQTY"
           , typeof(decimal), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FMOVESETQTY",
    }
    );
       /// <summary>
       /// 成本中心,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty PrdOrgIdProperty = PRD_MOVEMTRLType.RegisterComplexProperty("PrdOrgId"
           , OrganizationType, false, new DbIgnoreAttribute()
    );
       /// <summary>
       /// 
       ///组织机构的标识,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty PrdOrgId_IdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("PrdOrgId_Id"
           , typeof(long), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FPRDORGID",
    }
    );
       /// <summary>
       /// 生产车间,_1533413871666  可为空
       ///</summary>
       public static readonly DynamicProperty WORKSHOPIDProperty = PRD_MOVEMTRLType.RegisterComplexProperty("WORKSHOPID"
           , DepartmentType, false, new DbIgnoreAttribute()
    );
       /// <summary>
       /// 
       ///部门的编码标识,_1533319358011  可为空
       ///</summary>
       public static readonly DynamicProperty WORKSHOPID_IdProperty = PRD_MOVEMTRLType.RegisterSimpleProperty("WORKSHOPID_Id"
           , typeof(long), null, false, new SimplePropertyAttribute()
    {
        
        Alias ="FWORKSHOPID",
    }
    );
       /// <summary>
       /// Wraps a bare data record with no form model; this is the constructor used by the implicit
       /// conversion from DynamicObject. The object is handed to the base view unchanged and
       /// nothing is read here, so field values are only looked up when a property is accessed.
       /// </summary>
       public MoveMtrlBillView(DynamicObject obj) : base(obj)
       {
       }
       /// <summary>
       /// Wraps a record together with a form model. The model is what EntityList later passes, as
       /// this.Model, to its DynamicObjectViewCollection4Model together with the entity key
       /// "FEntity".
       /// </summary>
       public MoveMtrlBillView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
       {
       }
       /// <summary>
       /// Lets a DynamicObject be assigned straight to a MoveMtrlBillView variable. For example,
       /// MoveMtrlBillView v = rec; builds a new wrapper around rec each time it runs, so two
       /// conversions of the same record yield two different wrapper objects with separate
       /// EntityList caches.
       /// </summary>
       public static implicit operator MoveMtrlBillView(DynamicObject obj)
       {
         // A null record converts to a null view rather than to a wrapper around null, so a caller
         // must null-check the result before reading any property.
         if(obj!=null)
            return new MoveMtrlBillView(obj);
         else
            return null;
       }
       /// <summary>
       /// 审核日期
       ///</summary>
               public Nullable<DateTime> ApproveDate
               {
                       // Reads the approval date from the wrapped record through
                       // ApproveDateProperty, whose column alias is FAPPROVEDATE.
                       get
                       {
                              // The cast targets Nullable<DateTime>, so a stored null comes back
                              // as null instead of throwing, unlike the unboxing casts in the long
                              // and decimal getters of this class.
                              return (Nullable<DateTime>)ApproveDateProperty.GetValue(this.DataEntity);
                       }
                       // Writes the approval date back into the wrapped record.
                       set
                       {
                              // Goes through the base SetValue helper with the field key
                              // "FApproveDate"; the key is mixed case while the column alias is
                              // FAPPROVEDATE, so keys and aliases are two separate naming schemes
                              // and must not be swapped when adding fields.
                              this.SetValue(ApproveDateProperty, "FApproveDate", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 审核人员
       ///审核人员,_1533319358011  可为空
       ///</summary>
               public MoveMtrlBillView.User ApproverId
               {
                       // Read-only reference to the approving user; there is no setter, and the
                       // writable side of this pair is ApproverId_Id.
                       get
                       {
                              // The value is first cast to DynamicObject so that the user-defined
                              // implicit operator User(DynamicObject) can apply; a direct cast
                              // from object would be a plain reference cast and fail at run time.
                              // A missing approver yields null through that operator.
                              return (MoveMtrlBillView.User)((DynamicObject)ApproverIdProperty.GetValue(this.DataEntity));
                       }
               }
       /// <summary>
       /// 审核人员
       ///审核人员,_1533319358011  可为空
       ///
       ///存储审核人员的编码标识ID
       ///</summary>
               public long ApproverId_Id
               {
                       // Raw approver key stored in column FAPPROVERID.
                       get
                       {
                              // Unboxes to long, so a null stored value throws
                              // NullReferenceException and a value boxed as int or another numeric
                              // type throws InvalidCastException; the stored value must be exactly
                              // a boxed long.
                              return (long)ApproverId_IdProperty.GetValue(this.DataEntity);
                       }
                       // Only write path for the approver in this view, since ApproverId has no
                       // setter.
                       set
                       {
                              // Passes field key "FApproverId". Nothing in this setter touches
                              // ApproverIdProperty, so this view does not itself replace the
                              // referenced User object.
                              this.SetValue(ApproverId_IdProperty, "FApproverId", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 单据编号
       ///</summary>
               public string BillNo
               {
                       // Bill number, stored in column FBILLNO; a missing value comes back as null
                       // because the cast is a reference cast.
                       get
                       {
                              return (string)BillNoProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FBillNo" is passed with the value through the base
                              // SetValue helper.
                              this.SetValue(BillNoProperty, "FBillNo", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 单据类型
       ///单据类型基础资料,_1533319358008  可为空
       ///</summary>
               public MoveMtrlBillView.BILLTYPE BillType
               {
                       // Read-only bill-type reference wrapped as BILLTYPE; the writable side of
                       // the pair is BillType_Id.
                       get
                       {
                              // Casting to DynamicObject first selects the implicit BILLTYPE
                              // operator, which maps a missing reference to null.
                              return (MoveMtrlBillView.BILLTYPE)((DynamicObject)BillTypeProperty.GetValue(this.DataEntity));
                       }
               }
       /// <summary>
       /// 单据类型
       ///单据类型基础资料,_1533319358008  可为空
       ///
       ///存储的是基础资料的编码标识
       ///</summary>
               public string BillType_Id
               {
                       // Unlike the other reference keys in this class, the bill-type key is a
                       // string rather than a long, matching BILLTYPE.Id, which is registered as a
                       // string with DbType.AnsiString.
                       get
                       {
                              // A plain reference cast, so null is passed through rather than
                              // thrown on.
                              return (string)BillType_IdProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FBillType" corresponds to column FBILLTYPE.
                              this.SetValue(BillType_IdProperty, "FBillType", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 业务流程
       ///</summary>
               public string BUSINESSTYPE
               {
                       get
                       {
                              // Business-type string from column FBUSINESSTYPE; the getter returns
                              // it uninterpreted, and this class never checks its value.
                              return (string)BUSINESSTYPEProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Here the field key "FBUSINESSTYPE" is in the same upper case as
                              // the alias, unlike most keys in this class.
                              this.SetValue(BUSINESSTYPEProperty, "FBUSINESSTYPE", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 创建日期
       ///</summary>
               public Nullable<DateTime> CreateDate
               {
                       get
                       {
                              // Nullable cast, so a record without a creation date reads as null.
                              return (Nullable<DateTime>)CreateDateProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FCreateDate" for column FCREATEDATE.
                              this.SetValue(CreateDateProperty, "FCreateDate", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 创建人
       ///创建人,_1533319358011  可为空
       ///</summary>
               public MoveMtrlBillView.User CreatorId
               {
                       get
                       {
                              // Creator reference, read-only; a missing creator yields null via
                              // the implicit User conversion, while the key in CreatorId_Id stays
                              // a long.
                              return (MoveMtrlBillView.User)((DynamicObject)CreatorIdProperty.GetValue(this.DataEntity));
                       }
               }
       /// <summary>
       /// 创建人
       ///创建人,_1533319358011  可为空
       ///
       ///存储创建人的编码标识ID
       ///</summary>
               public long CreatorId_Id
               {
                       get
                       {
                              // Unboxing cast: reading this on a record whose FCREATORID value is
                              // null throws rather than returning 0.
                              return (long)CreatorId_IdProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Writes only the key, under field key "FCreatorId"; CreatorId has
                              // no setter of its own.
                              this.SetValue(CreatorId_IdProperty, "FCreatorId", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 単据日期
       ///</summary>
               public Nullable<DateTime> Date
               {
                       get
                       {
                              // Bill date from column FDATE, read as Nullable<DateTime> so absence
                              // is null.
                              return (Nullable<DateTime>)DateProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FDate".
                              this.SetValue(DateProperty, "FDate", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 备注
       ///</summary>
               public LocaleValue Description
               {
                       // Remarks are held as a LocaleValue rather than a string; this property is
                       // registered with both a SimplePropertyAttribute carrying alias
                       // FDESCRIPTION and a DbIgnoreAttribute.
                       get
                       {
                              // A reference cast, so a record with no remarks yields null rather
                              // than an empty LocaleValue.
                              return (LocaleValue)DescriptionProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FDescription"; the whole LocaleValue object is stored
                              // as given.
                              this.SetValue(DescriptionProperty, "FDescription", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 单据状态
       ///</summary>
               public string DocumentStatus
               {
                       get
                       {
                              // Status string from column FDOCUMENTSTATUS, returned as stored; no
                              // status values are checked here.
                              return (string)DocumentStatusProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FDocumentStatus".
                              this.SetValue(DocumentStatusProperty, "FDocumentStatus", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 物料需求
       ///</summary>

       public DynamicObjectViewCollection<Entity> EntityList
       {
              // Builds the detail-row view on first read and returns the same view on every later
              // read.
              get
              {
                    // The ?? keeps the first collection view: the DynamicObjectCollection is read
                    // from the record only when the cache is null, so a later read does not read
                    // EntityListProperty again. This is the model-aware collection variant and
                    // receives this.Model and the entity key "FEntity"; the collection property
                    // itself is registered as "Entity". If the stored value is not a
                    // DynamicObjectCollection, the cast throws InvalidCastException.
                    _EntityList = _EntityList ?? new DynamicObjectViewCollection4Model<Entity>(this.Model, "FEntity", (DynamicObjectCollection)EntityListProperty.GetValue(this.DataEntity));
                    return _EntityList;
              }
       }
       /// <summary>
       /// 单据FormId
       ///</summary>
               public string FFormId
               {
                       // Form identifier string from column FFORMID.
                       get
                       {
                              return (string)FFormIdProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Unlike the neighbouring setters, this writes straight to the data
                              // entity through the DynamicProperty with no field key, so it does
                              // not pass through the base SetValue helper that the other setters
                              // use.
                              FFormIdProperty.SetValue(this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 最后修改人员
       ///最后修改人员,_1533319358011  可为空
       ///</summary>
               public MoveMtrlBillView.User ModifierId
               {
                       get
                       {
                              // Last-modifier reference; same double cast and null rule as
                              // ApproverId.
                              return (MoveMtrlBillView.User)((DynamicObject)ModifierIdProperty.GetValue(this.DataEntity));
                       }
               }
       /// <summary>
       /// 最后修改人员
       ///最后修改人员,_1533319358011  可为空
       ///
       ///存储最后修改人员的编码标识ID
       ///</summary>
               public long ModifierId_Id
               {
                       get
                       {
                              // Unboxing cast from column FMODIFIERID: null or a non-long boxed
                              // value throws.
                              return (long)ModifierId_IdProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FModifierId"; ModifierId itself has no setter.
                              this.SetValue(ModifierId_IdProperty, "FModifierId", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 修改日期
       ///</summary>
               public Nullable<DateTime> ModifyDate
               {
                       get
                       {
                              // Nullable modification date from column FMODIFYDATE.
                              return (Nullable<DateTime>)ModifyDateProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FModifyDate".
                              this.SetValue(ModifyDateProperty, "FModifyDate", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 默认入口类型
       ///</summary>
               public string MOVEINTYPE
               {
                       get
                       {
                              // Default inbound type string from column FMOVEINTYPE, returned as
                              // stored.
                              return (string)MOVEINTYPEProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FMOVEINTYPE", upper case like its alias.
                              this.SetValue(MOVEINTYPEProperty, "FMOVEINTYPE", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 默认出口类型
       ///</summary>
               public string MOVEOUTTYPE
               {
                       get
                       {
                              // Default outbound type string from column FMOVEOUTTYPE.
                              return (string)MOVEOUTTYPEProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FMOVEOUTTYPE".
                              this.SetValue(MOVEOUTTYPEProperty, "FMOVEOUTTYPE", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 批量转移数
       ///</summary>
               public decimal MOVESETQTY
               {
                       get
                       {
                              // Batch transfer quantity unboxed as decimal; a stored null throws,
                              // and so does a value boxed as double or int, because unboxing
                              // requires the exact type.
                              return (decimal)MOVESETQTYProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FMOVESETQTY".
                              this.SetValue(MOVESETQTYProperty, "FMOVESETQTY", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 成本中心
       ///成本中心,_1533319358011  可为空
       ///</summary>
               public MoveMtrlBillView.Organization PrdOrgId
               {
                       // Read-only reference wrapped as Organization. That type and
                       // ORG_Organizations share table alias T_ORG_Organizations and id alias
                       // FOrgID, but they are separate view classes, so one cannot be assigned to
                       // the other.
                       get
                       {
                              // The DynamicObject cast selects the implicit Organization operator,
                              // which returns null for a missing organization.
                              return (MoveMtrlBillView.Organization)((DynamicObject)PrdOrgIdProperty.GetValue(this.DataEntity));
                       }
               }
       /// <summary>
       /// 成本中心
       ///成本中心,_1533319358011  可为空
       ///
       ///存储组织机构的编码标识ID
       ///</summary>
               public long PrdOrgId_Id
               {
                       get
                       {
                              // Organization key from column FPRDORGID, unboxed as long.
                              return (long)PrdOrgId_IdProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FPrdOrgId".
                              this.SetValue(PrdOrgId_IdProperty, "FPrdOrgId", this.DataEntity, value);
                       }
               }
       /// <summary>
       /// 生产车间
       ///生产车间,_1533413871666  可为空
       ///</summary>
               public MoveMtrlBillView.Department WORKSHOPID
               {
                       // Read-only workshop reference wrapped as Department.
                       get
                       {
                              // The DynamicObject cast selects the implicit Department operator,
                              // so a missing workshop reads as null.
                              return (MoveMtrlBillView.Department)((DynamicObject)WORKSHOPIDProperty.GetValue(this.DataEntity));
                       }
               }
       /// <summary>
       /// 生产车间
       ///生产车间,_1533413871666  可为空
       ///
       ///存储部门的编码标识ID
       ///</summary>
               public long WORKSHOPID_Id
               {
                       get
                       {
                              // Workshop key from column FWORKSHOPID; unboxing throws on null.
                              return (long)WORKSHOPID_IdProperty.GetValue(this.DataEntity);
                       }
                       set
                       {
                              // Field key "FWORKSHOPID".
                              this.SetValue(WORKSHOPID_IdProperty, "FWORKSHOPID", this.DataEntity, value);
                       }
               }

       /// <summary>
       /// 工艺类别
       ///辅助属性类别
       ///</summary>
       public class BD_AuxPty_Select: NameNumberMasterIdView
       {
              /// <summary>
              /// Id of the auxiliary-property category, column FID. The Id properties of the lookup
              /// types are the only registrations in this class built with
              /// SimplePropertyAttribute(true).
              /// </summary>
              public static readonly DynamicProperty IdProperty = BD_AuxPty_SelectType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FID",
           }
           );
              /// <summary>
              /// Wraps a category record; there is no model overload, so this view is meant only
              /// for reading.
              /// </summary>
              public BD_AuxPty_Select(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 工艺类别
              ///辅助属性类别
              ///</summary>
              public static implicit operator BD_AuxPty_Select(DynamicObject obj)
              {
               // Null maps to null, as in the other implicit conversions here;
               // MaterialAuxPty.AuxPropertyId relies on this for rows with no category.
               if(obj!=null)
                  return new BD_AuxPty_Select(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxed as long; the view has no setter for the id.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 计量单位
       ///</summary>
       public class BD_UNIT: NameNumberMasterIdView
       {
              /// <summary>
              /// Id of the unit record, column FUNITID, on BD_UNITType. UNIT below uses the same
              /// table alias T_BD_UNIT and the same id column but is a separate view class with
              /// more fields.
              /// </summary>
              public static readonly DynamicProperty IdProperty = BD_UNITType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FUNITID",
           }
           );
              /// <summary>
              /// Wraps a unit record reached from MaterialBase.BaseUnitId or
              /// MaterialStock.StoreUnitID.
              /// </summary>
              public BD_UNIT(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 计量单位
              ///</summary>
              public static implicit operator BD_UNIT(DynamicObject obj)
              {
               // Returns null for a missing unit, so BaseUnitId and StoreUnitID can read as null.
               if(obj!=null)
                  return new BD_UNIT(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxing cast; the view exposes only this id of the unit.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 单据类型
       ///</summary>
       public class BILLTYPE: NameNumberView
       {
              /// <summary>
              /// The bill-type id is a string, registered with DbType.AnsiString and alias
              /// FBILLTYPEID; the header's BillType_Id is string-typed to match.
              /// </summary>
              public static readonly DynamicProperty IdProperty = BILLTYPEType.RegisterSimpleProperty("Id"
                  , typeof(string), null, false, new SimplePropertyAttribute(true)
           {
               DbType = DbType.AnsiString,
               Alias ="FBILLTYPEID",
           }
           );
              /// <summary>
              /// Wraps a bill-type record reached through the header's BillType property.
              /// </summary>
              public BILLTYPE(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 单据类型
              ///</summary>
              public static implicit operator BILLTYPE(DynamicObject obj)
              {
               // Null maps to null, so BillType reads as null when no bill type is set.
               if(obj!=null)
                  return new BILLTYPE(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///单据类型内码
              ///</summary>
                      public string Id
                      {
                              get
                              {
                                     // A reference cast, so an absent id returns null instead of
                                     // throwing.
                                     return (string)IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 部门
       ///</summary>
       public class Department: NameNumberMasterIdView
       {
              /// <summary>
              /// Department id, column FDEPTID; used for the header's WORKSHOPID reference.
              /// </summary>
              public static readonly DynamicProperty IdProperty = DepartmentType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FDEPTID",
           }
           );
              /// <summary>
              /// Wraps a department record; read-only view.
              /// </summary>
              public Department(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 部门
              ///</summary>
              public static implicit operator Department(DynamicObject obj)
              {
               // Null maps to null for headers with no workshop.
               if(obj!=null)
                  return new Department(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxing cast to long.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 明细
       ///</summary>
       public class Entity: IdView
       {
              /// <summary>
              /// 底层基本是否可转移数
              ///</summary>
              public static readonly DynamicProperty BASECANMOVEQTYProperty = EntityType.RegisterSimpleProperty("BASECANMOVEQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FBASECANMOVEQTY",
              }
              );
              /// <summary>
              /// 超控模式
              ///</summary>
              public static readonly DynamicProperty OverControlModeProperty = EntityType.RegisterSimpleProperty("OverControlMode"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FOVERCONTROLMODE",
              }
              );
              /// <summary>
              /// 累计基本转移数量
              ///</summary>
              public static readonly DynamicProperty BASEMOVEQTYProperty = EntityType.RegisterSimpleProperty("BASEMOVEQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FBASEMOVEQTY",
              }
              );
              /// <summary>
              /// 基本应发数量
              ///</summary>
              public static readonly DynamicProperty BASEMUSTQTYProperty = EntityType.RegisterSimpleProperty("BASEMUSTQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FBASEMUSTQTY",
              }
              );
              /// <summary>
              /// 已领基本数量
              ///</summary>
              public static readonly DynamicProperty BASEPICKEDQTYProperty = EntityType.RegisterSimpleProperty("BASEPICKEDQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FBASEPICKEDQTY",
              }
              );
              /// <summary>
              /// 基本单位,_1533332000878  可为空
              ///</summary>
              public static readonly DynamicProperty BASEUNITIDProperty = EntityType.RegisterComplexProperty("BASEUNITID"
                  , UNITType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///单位ID,_1533332000878  可为空
              ///</summary>
              public static readonly DynamicProperty BASEUNITID_IdProperty = EntityType.RegisterSimpleProperty("BASEUNITID_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FBASEUNITID",
              }
              );
              /// <summary>
              /// 基本发生-在制品单位数量
              ///</summary>
              public static readonly DynamicProperty BASEWIPQTYProperty = EntityType.RegisterSimpleProperty("BASEWIPQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FBASEWIPQTY",
              }
              );
              /// <summary>
              /// 物料需求分录自己,12.0新增，用于判断本次转移数不能大于子项部分的可转移数
              ///</summary>
              public static readonly DynamicProperty CANMOVEQTYProperty = EntityType.RegisterSimpleProperty("CANMOVEQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FCANMOVEQTY",
              }
              );
              /// <summary>
              /// 
              ///(tableName=T_PRD_MOVEMTRLENTRY_LK)
              ///</summary>
              public static readonly DynamicProperty FEntity_LinkListProperty = EntityType.RegisterCollectionProperty("FEntity_Link"
                     , FEntity_LinkType
               );
              /// <summary>
              /// Per-row cache for FEntity_LinkList; null until that property is first read, and
              /// each Entity wrapper keeps its own.
              /// </summary>
              private DynamicObjectViewCollection<FEntity_Link> _FEntity_LinkList;
              /// <summary>
              /// 领料物料,_1548843544270  可为空
              ///</summary>
              public static readonly DynamicProperty MATERIALCHILDIDProperty = EntityType.RegisterComplexProperty("MATERIALCHILDID"
                  , MATERIALType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///物料标识,_1548843544270  可为空
              ///</summary>
              public static readonly DynamicProperty MATERIALCHILDID_IdProperty = EntityType.RegisterSimpleProperty("MATERIALCHILDID_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FMATERIALCHILDID",
              }
              );
              /// <summary>
              /// 物料,_1533332000878  可为空
              ///</summary>
              public static readonly DynamicProperty MATERIALIDProperty = EntityType.RegisterComplexProperty("MATERIALID"
                  , MATERIALType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///物料标识,_1533332000878  可为空
              ///</summary>
              public static readonly DynamicProperty MATERIALID_IdProperty = EntityType.RegisterSimpleProperty("MATERIALID_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FMATERIALID",
              }
              );
              /// <summary>
              /// 领料单号
              ///</summary>
              public static readonly DynamicProperty MOBILLNOProperty = EntityType.RegisterSimpleProperty("MOBILLNO"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FMOBILLNO",
              }
              );
              /// <summary>
              /// 领料单分录ID
              ///</summary>
              public static readonly DynamicProperty MOENTRYIDProperty = EntityType.RegisterSimpleProperty("MOENTRYID"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FMOENTRYID",
              }
              );
              /// <summary>
              /// 领料单分录行号
              ///</summary>
              public static readonly DynamicProperty MOENTRYSEQProperty = EntityType.RegisterSimpleProperty("MOENTRYSEQ"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FMOENTRYSEQ",
              }
              );
              /// <summary>
              /// 领料单ID
              ///</summary>
              public static readonly DynamicProperty MOIDProperty = EntityType.RegisterSimpleProperty("MOID"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FMOID",
              }
              );
              /// <summary>
              /// 累计转移数
              ///</summary>
              public static readonly DynamicProperty MOVEQTYProperty = EntityType.RegisterSimpleProperty("MOVEQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FMOVEQTY",
              }
              );
              /// <summary>
              /// 应发数量
              ///</summary>
              public static readonly DynamicProperty MUSTQTYProperty = EntityType.RegisterSimpleProperty("MUSTQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FMUSTQTY",
              }
              );
              /// <summary>
              /// 父级ID，如果是替代件一般是引用的ID
              ///</summary>
              public static readonly DynamicProperty PARENTROWIDProperty = EntityType.RegisterSimpleProperty("PARENTROWID"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPARENTROWID",
              }
              );
              /// <summary>
              /// 本次出库单,_1533332000878  可为空
              ///
              ///出库单单据编码
              ///</summary>
              public static readonly DynamicProperty PICKBILLNOProperty = EntityType.RegisterSimpleProperty("PICKBILLNO"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPICKBILLNO",
              }
              );
              /// <summary>
              /// 已领数量
              ///</summary>
              public static readonly DynamicProperty PICKEDQTYProperty = EntityType.RegisterSimpleProperty("PICKEDQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FPICKEDQTY",
              }
              );
              /// <summary>
              /// 领料物料ID
              ///</summary>
              public static readonly DynamicProperty PICKMTRLIDProperty = EntityType.RegisterSimpleProperty("PICKMTRLID"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPICKMTRLID",
              }
              );
              /// <summary>
              /// 父级BOM单据编号
              ///</summary>
              public static readonly DynamicProperty PPBOMBILLNOProperty = EntityType.RegisterSimpleProperty("PPBOMBILLNO"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPPBOMBILLNO",
              }
              );
              /// <summary>
              /// 父级BOM分录Id
              ///</summary>
              public static readonly DynamicProperty PPBOMENTRYIDProperty = EntityType.RegisterSimpleProperty("PPBOMENTRYID"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPPBOMENTRYID",
              }
              );
              /// <summary>
              /// 父级BOM分录行号
              ///</summary>
              public static readonly DynamicProperty PPBOMENTRYSEQProperty = EntityType.RegisterSimpleProperty("PPBOMENTRYSEQ"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPPBOMENTRYSEQ",
              }
              );
              /// <summary>
              /// 父级BOMId
              ///</summary>
              public static readonly DynamicProperty PPBOMIDProperty = EntityType.RegisterSimpleProperty("PPBOMID"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPPBOMID",
              }
              );
              /// <summary>
              /// 本次退料单,_1533332000878  可为空
              ///
              ///退料单单据编码
              ///</summary>
              public static readonly DynamicProperty RETURNBILLNOProperty = EntityType.RegisterSimpleProperty("RETURNBILLNO"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FRETURNBILLNO",
              }
              );
              /// <summary>
              /// 子项物料标识
              ///</summary>
              public static readonly DynamicProperty RETURNMTRLIDProperty = EntityType.RegisterSimpleProperty("RETURNMTRLID"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FRETURNMTRLID",
              }
              );
              /// <summary>
              /// 已退料数量
              ///</summary>
              public static readonly DynamicProperty RETURNQTYProperty = EntityType.RegisterSimpleProperty("RETURNQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FRETURNQTY",
              }
              );
              /// <summary>
              /// 子项行标识
              ///</summary>
              public static readonly DynamicProperty ROWIDProperty = EntityType.RegisterSimpleProperty("ROWID"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FROWID",
              }
              );
              /// <summary>
              /// 子项行类型
              ///</summary>
              public static readonly DynamicProperty ROWTYPEProperty = EntityType.RegisterSimpleProperty("ROWTYPE"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FROWTYPE",
              }
              );
              /// <summary>
              /// 
              ///序号
              ///</summary>
              public static readonly DynamicProperty SeqProperty = EntityType.RegisterSimpleProperty("Seq"
                  , typeof(int), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSeq",
              }
              );
              /// <summary>
              /// 源单编码
              ///</summary>
              public static readonly DynamicProperty SourceBillNoProperty = EntityType.RegisterSimpleProperty("SourceBillNo"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSOURCEBILLNO",
              }
              );
              /// <summary>
              /// 源单类型
              ///</summary>
              public static readonly DynamicProperty SourceBillTypeProperty = EntityType.RegisterSimpleProperty("SourceBillType"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSOURCEBILLTYPE",
              }
              );
              /// <summary>
              /// 物料需求分录自己,12.0新增 为了在移库单上面存储源单的单位
              ///单位,_1548843544270  可为空
              ///</summary>
              public static readonly DynamicProperty UnitIDProperty = EntityType.RegisterComplexProperty("UnitID"
                  , UNITType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///单位ID,_1548843544270  可为空
              ///</summary>
              public static readonly DynamicProperty UnitID_IdProperty = EntityType.RegisterSimpleProperty("UnitID_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FUNITID",
              }
              );
              /// <summary>
              /// 基本发生-在制品单位数量
              ///</summary>
              public static readonly DynamicProperty WIPQTYProperty = EntityType.RegisterSimpleProperty("WIPQTY"
                  , typeof(decimal), null, false, new SimplePropertyAttribute()
              {
                     TableGroup ="A",
                     Alias ="FWIPQTY",
              }
              );
              /// <summary>
              /// Wraps a detail row with no model; used by the implicit conversion.
              /// </summary>
              public Entity(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// Wraps a detail row together with a form model, which FEntity_LinkList passes on to
              /// its link collection as this.Model.
              /// </summary>
              public Entity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
              {
              }
              /// <summary>
              /// 明细
              ///</summary>
              public static implicit operator Entity(DynamicObject obj)
              {
               // Null maps to null; a non-null row gets a new wrapper on every conversion, so
               // cached link views are not shared between two conversions of the same row.
               if(obj!=null)
                  return new Entity(obj);
               else
                  return null;
              }
              /// <summary>
              /// 底层基本是否可转移数
              ///</summary>
                      public decimal BASECANMOVEQTY
                      {
                              // Base-unit transferable quantity of the row from column
                              // FBASECANMOVEQTY, one of the fields registered in TableGroup "A".
                              // These registrations belong to Entity's own static initialization,
                              // which C# guarantees only by the first use of one of Entity's
                              // static fields, such as any getter here.
                              get
                              {
                                     // Unboxed as decimal, so a row without this value throws
                                     // instead of returning zero.
                                     return (decimal)BASECANMOVEQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FBASECANMOVEQTY".
                                     this.SetValue(BASECANMOVEQTYProperty, "FBASECANMOVEQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 超控模式
              ///</summary>
                      public string OverControlMode
                      {
                              // Override-control mode string from column FOVERCONTROLMODE; it is
                              // registered without a TableGroup, unlike the quantity fields around
                              // it.
                              get
                              {
                                     return (string)OverControlModeProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FOverControlMode".
                                     this.SetValue(OverControlModeProperty, "FOverControlMode", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 累计基本转移数量
              ///</summary>
                      public decimal BASEMOVEQTY
                      {
                              get
                              {
                                     // Accumulated base-unit transferred quantity from
                                     // FBASEMOVEQTY, in group "A".
                                     return (decimal)BASEMOVEQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FBASEMOVEQTY".
                                     this.SetValue(BASEMOVEQTYProperty, "FBASEMOVEQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 基本应发数量
              ///</summary>
                      public decimal BASEMUSTQTY
                      {
                              get
                              {
                                     // Base-unit required quantity from FBASEMUSTQTY; the
                                     // base-unit and source-unit quantity pairs such as
                                     // BASEMUSTQTY and MUSTQTY are stored in separate columns, and
                                     // this class does not convert between them.
                                     return (decimal)BASEMUSTQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FBASEMUSTQTY".
                                     this.SetValue(BASEMUSTQTYProperty, "FBASEMUSTQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 已领基本数量
              ///</summary>
                      public decimal BASEPICKEDQTY
                      {
                              get
                              {
                                     // Base-unit picked quantity from FBASEPICKEDQTY.
                                     return (decimal)BASEPICKEDQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FBASEPICKEDQTY".
                                     this.SetValue(BASEPICKEDQTYProperty, "FBASEPICKEDQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 基本单位
              ///基本单位,_1533332000878  可为空
              ///</summary>
                      public MoveMtrlBillView.UNIT BASEUNITID
                      {
                              // Read-only base-unit reference wrapped as UNIT, which also exposes
                              // Precision, RoundType and the conversion-rate list.
                              get
                              {
                                     // The DynamicObject cast selects the implicit UNIT operator,
                                     // which returns null for an empty unit.
                                     return (MoveMtrlBillView.UNIT)((DynamicObject)BASEUNITIDProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 基本单位
              ///基本单位,_1533332000878  可为空
              ///
              ///存储单位的编码标识ID
              ///</summary>
                      public long BASEUNITID_Id
                      {
                              get
                              {
                                     // Base-unit key from FBASEUNITID, in group "A" like the
                                     // quantities.
                                     return (long)BASEUNITID_IdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FBASEUNITID"; the BASEUNITID reference has no
                                     // setter.
                                     this.SetValue(BASEUNITID_IdProperty, "FBASEUNITID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 基本发生-在制品单位数量
              ///</summary>
                      public decimal BASEWIPQTY
                      {
                              get
                              {
                                     // Base-unit work-in-process quantity from FBASEWIPQTY.
                                     return (decimal)BASEWIPQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FBASEWIPQTY".
                                     this.SetValue(BASEWIPQTYProperty, "FBASEWIPQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 物料需求分录自己,12.0新增，用于判断本次转移数不能大于子项部分的可转移数
              ///</summary>
                      public decimal CANMOVEQTY
                      {
                              get
                              {
                                     // Transferable quantity of the row from FCANMOVEQTY. This
                                     // getter only reads it; no comparison against any other
                                     // quantity is made in this class.
                                     return (decimal)CANMOVEQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FCANMOVEQTY".
                                     this.SetValue(CANMOVEQTYProperty, "FCANMOVEQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///(tableName=T_PRD_MOVEMTRLENTRY_LK)
              ///</summary>

              public DynamicObjectViewCollection<FEntity_Link> FEntity_LinkList
              {
                     // Builds the link-row view on first read and keeps it for later reads of this
                     // wrapper.
                     get
                     {
                           // The model-aware collection gets this row's Model and the key
                           // "FEntity_Link"; the underlying collection is read from the row only
                           // while the cache is null, and a stored value that is not a
                           // DynamicObjectCollection makes the cast throw.
                           _FEntity_LinkList = _FEntity_LinkList ?? new DynamicObjectViewCollection4Model<FEntity_Link>(this.Model, "FEntity_Link", (DynamicObjectCollection)FEntity_LinkListProperty.GetValue(this.DataEntity));
                           return _FEntity_LinkList;
                     }
              }
              /// <summary>
              /// 领料物料
              ///领料物料,_1548843544270  可为空
              ///</summary>
                      public MoveMtrlBillView.MATERIAL MATERIALCHILDID
                      {
                              get
                              {
                                     // Picked-material reference wrapped as MATERIAL;
                                     // MATERIALCHILDID and MATERIALID both point at MATERIALType,
                                     // but they are kept in separate columns.
                                     return (MoveMtrlBillView.MATERIAL)((DynamicObject)MATERIALCHILDIDProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 领料物料
              ///领料物料,_1548843544270  可为空
              ///
              ///存储物料的编码标识ID
              ///</summary>
                      public long MATERIALCHILDID_Id
                      {
                              get
                              {
                                     // Key from FMATERIALCHILDID; unboxing throws if it is null.
                                     return (long)MATERIALCHILDID_IdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMATERIALCHILDID".
                                     this.SetValue(MATERIALCHILDID_IdProperty, "FMATERIALCHILDID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 物料
              ///物料,_1533332000878  可为空
              ///</summary>
                      public MoveMtrlBillView.MATERIAL MATERIALID
                      {
                              get
                              {
                                     // Main material reference, read-only; null when no material
                                     // record is attached.
                                     return (MoveMtrlBillView.MATERIAL)((DynamicObject)MATERIALIDProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 物料
              ///物料,_1533332000878  可为空
              ///
              ///存储物料的编码标识ID
              ///</summary>
                      public long MATERIALID_Id
                      {
                              get
                              {
                                     // Material key from FMATERIALID. MATERIAL.Id uses the same
                                     // column alias on the material table.
                                     return (long)MATERIALID_IdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMATERIALID".
                                     this.SetValue(MATERIALID_IdProperty, "FMATERIALID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 领料单号
              ///</summary>
                      public string MOBILLNO
                      {
                              get
                              {
                                     // Order number string from FMOBILLNO, not in a TableGroup.
                                     return (string)MOBILLNOProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMOBILLNO".
                                     this.SetValue(MOBILLNOProperty, "FMOBILLNO", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 领料单分录ID
              ///</summary>
                      public long MOENTRYID
                      {
                              get
                              {
                                     // Order entry id from FMOENTRYID, held as a plain long with
                                     // no reference view next to it.
                                     return (long)MOENTRYIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMOENTRYID".
                                     this.SetValue(MOENTRYIDProperty, "FMOENTRYID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 领料单分录行号
              ///</summary>
                      public long MOENTRYSEQ
                      {
                              get
                              {
                                     // Order entry sequence from FMOENTRYSEQ, a long here while
                                     // the row's own Seq is an int.
                                     return (long)MOENTRYSEQProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMOENTRYSEQ".
                                     this.SetValue(MOENTRYSEQProperty, "FMOENTRYSEQ", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 领料单ID
              ///</summary>
                      public long MOID
                      {
                              get
                              {
                                     // Order id from FMOID.
                                     return (long)MOIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMOID".
                                     this.SetValue(MOIDProperty, "FMOID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 累计转移数
              ///</summary>
                      public decimal MOVEQTY
                      {
                              get
                              {
                                     // Accumulated transferred quantity in the row's unit, from
                                     // FMOVEQTY.
                                     return (decimal)MOVEQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMOVEQTY".
                                     this.SetValue(MOVEQTYProperty, "FMOVEQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 应发数量
              ///</summary>
                      public decimal MUSTQTY
                      {
                              get
                              {
                                     // Required quantity in the row's unit, from FMUSTQTY.
                                     return (decimal)MUSTQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FMUSTQTY".
                                     this.SetValue(MUSTQTYProperty, "FMUSTQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 父级ID，如果是替代件一般是引用的ID
              ///</summary>
                      public string PARENTROWID
                      {
                              get
                              {
                                     // Parent row id as a string from FPARENTROWID; it pairs with
                                     // the string ROWID of another row, and this class does not
                                     // resolve that link itself.
                                     return (string)PARENTROWIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPARENTROWID".
                                     this.SetValue(PARENTROWIDProperty, "FPARENTROWID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 本次出库单
              ///本次出库单,_1533332000878  可为空
              ///
              ///出库单单据编码
              ///</summary>
                      public string PICKBILLNO
                      {
                              get
                              {
                                     // Issue-bill number string from FPICKBILLNO.
                                     return (string)PICKBILLNOProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPICKBILLNO".
                                     this.SetValue(PICKBILLNOProperty, "FPICKBILLNO", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 已领数量
              ///</summary>
                      public decimal PICKEDQTY
                      {
                              get
                              {
                                     // Picked quantity in the row's unit, from FPICKEDQTY.
                                     return (decimal)PICKEDQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPICKEDQTY".
                                     this.SetValue(PICKEDQTYProperty, "FPICKEDQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 领料物料ID
              ///</summary>
                      public long PICKMTRLID
                      {
                              get
                              {
                                     // Picked-material id held as a plain long from FPICKMTRLID;
                                     // unlike MATERIALCHILDID it has no reference view.
                                     return (long)PICKMTRLIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPICKMTRLID".
                                     this.SetValue(PICKMTRLIDProperty, "FPICKMTRLID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 父级BOM单据编号
              ///</summary>
                      public string PPBOMBILLNO
                      {
                              get
                              {
                                     // Parent BOM bill number from FPPBOMBILLNO.
                                     return (string)PPBOMBILLNOProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPPBOMBILLNO".
                                     this.SetValue(PPBOMBILLNOProperty, "FPPBOMBILLNO", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 父级BOM分录Id
              ///</summary>
                      public long PPBOMENTRYID
                      {
                              get
                              {
                                     // Parent BOM entry id from FPPBOMENTRYID.
                                     return (long)PPBOMENTRYIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPPBOMENTRYID".
                                     this.SetValue(PPBOMENTRYIDProperty, "FPPBOMENTRYID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 父级BOM分录行号
              ///</summary>
                      public long PPBOMENTRYSEQ
                      {
                              get
                              {
                                     // Parent BOM entry sequence from FPPBOMENTRYSEQ, unboxed as
                                     // long.
                                     return (long)PPBOMENTRYSEQProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPPBOMENTRYSEQ".
                                     this.SetValue(PPBOMENTRYSEQProperty, "FPPBOMENTRYSEQ", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 父级BOMId
              ///</summary>
                      public long PPBOMID
                      {
                              get
                              {
                                     // Parent BOM id from FPPBOMID.
                                     return (long)PPBOMIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FPPBOMID".
                                     this.SetValue(PPBOMIDProperty, "FPPBOMID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 本次退料单
              ///本次退料单,_1533332000878  可为空
              ///
              ///退料单单据编码
              ///</summary>
                      public string RETURNBILLNO
                      {
                              get
                              {
                                     // Return-bill number string from FRETURNBILLNO.
                                     return (string)RETURNBILLNOProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FRETURNBILLNO".
                                     this.SetValue(RETURNBILLNOProperty, "FRETURNBILLNO", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 子项物料标识
              ///</summary>
                      public long RETURNMTRLID
                      {
                              get
                              {
                                     // Child material id from FRETURNMTRLID, a plain long.
                                     return (long)RETURNMTRLIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FRETURNMTRLID".
                                     this.SetValue(RETURNMTRLIDProperty, "FRETURNMTRLID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 已退料数量
              ///</summary>
                      public decimal RETURNQTY
                      {
                              get
                              {
                                     // Returned quantity from FRETURNQTY, in group "A".
                                     return (decimal)RETURNQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FRETURNQTY".
                                     this.SetValue(RETURNQTYProperty, "FRETURNQTY", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 子项行标识
              ///</summary>
                      public string ROWID
                      {
                              get
                              {
                                     // Child row id string from FROWID; the value PARENTROWID of a
                                     // related row refers to.
                                     return (string)ROWIDProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FROWID".
                                     this.SetValue(ROWIDProperty, "FROWID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 子项行类型
              ///</summary>
                      public string ROWTYPE
                      {
                              get
                              {
                                     // Child row type string from FROWTYPE, returned
                                     // uninterpreted.
                                     return (string)ROWTYPEProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FROWTYPE".
                                     this.SetValue(ROWTYPEProperty, "FROWTYPE", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///序号
              ///</summary>
                      public int Seq
                      {
                              get
                              {
                                     // Row sequence from FSeq, unboxed as int; a value boxed as
                                     // long would throw InvalidCastException here.
                                     return (int)SeqProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Like the header's FFormId setter, this writes through the
                                     // DynamicProperty directly with no field key and skips the
                                     // base SetValue helper.
                                     SeqProperty.SetValue(this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 源单编码
              ///</summary>
                      public string SourceBillNo
                      {
                              get
                              {
                                     // Source bill number from FSOURCEBILLNO.
                                     return (string)SourceBillNoProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FSourceBillNo".
                                     this.SetValue(SourceBillNoProperty, "FSourceBillNo", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 源单类型
              ///</summary>
                      public string SourceBillType
                      {
                              get
                              {
                                     // Source bill type from FSOURCEBILLTYPE; these two source
                                     // fields sit on the row, while the per-link source details
                                     // live in FEntity_Link rows.
                                     return (string)SourceBillTypeProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FSourceBillType".
                                     this.SetValue(SourceBillTypeProperty, "FSourceBillType", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 单位
              ///单位,_1548843544270  可为空
              ///
              ///存储单位的编码标识ID
              ///</summary>
                      public MoveMtrlBillView.UNIT UnitID
                      {
                              get
                              {
                                     // Row unit reference wrapped as UNIT; null when no unit is
                                     // attached.
                                     return (MoveMtrlBillView.UNIT)((DynamicObject)UnitIDProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 单位
              ///单位,_1548843544270  可为空
              ///
              ///存储单位的编码标识ID
              ///</summary>
                      public long UnitID_Id
                      {
                              get
                              {
                                     // Unit key from FUNITID in group "A"; the UNIT view's own Id
                                     // uses the same column name on the unit table.
                                     return (long)UnitID_IdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FUnitID"; UnitID itself has no setter.
                                     this.SetValue(UnitID_IdProperty, "FUnitID", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 基本发生-在制品单位数量
              ///</summary>
                      public decimal WIPQTY
                      {
                              get
                              {
                                     // Work-in-process quantity in the row's unit, from FWIPQTY.
                                     return (decimal)WIPQTYProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FWIPQTY".
                                     this.SetValue(WIPQTYProperty, "FWIPQTY", this.DataEntity, value);
                              }
                      }

       }

       /// <summary>
       /// Typed view over one link row under a detail row. All seven fields describe the linked
       /// source: flow, flow line, rule, source bill, source id, source table id and table name.
       /// Every setter passes a field key with the prefix "FEntity_Link_", while the column aliases
       /// are the plain names such as FFLOWID.
       /// </summary>
       public class FEntity_Link: IdView
       {
              /// <summary>
              /// 
              ///工作流标识
              ///</summary>
              public static readonly DynamicProperty FlowIdProperty = FEntity_LinkType.RegisterSimpleProperty("FlowId"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FFLOWID",
              }
              );
              /// <summary>
              /// 
              ///工作流协同内码
              ///</summary>
              public static readonly DynamicProperty FlowLineIdProperty = FEntity_LinkType.RegisterSimpleProperty("FlowLineId"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FFLOWLINEID",
              }
              );
              /// <summary>
              /// 
              ///规则标识
              ///</summary>
              public static readonly DynamicProperty RuleIdProperty = FEntity_LinkType.RegisterSimpleProperty("RuleId"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FRULEID",
              }
              );
              /// <summary>
              /// 
              ///源单单据编码
              ///</summary>
              public static readonly DynamicProperty SBillIdProperty = FEntity_LinkType.RegisterSimpleProperty("SBillId"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSBILLID",
              }
              );
              /// <summary>
              /// 
              ///源单单据内码
              ///</summary>
              public static readonly DynamicProperty SIdProperty = FEntity_LinkType.RegisterSimpleProperty("SId"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSID",
              }
              );
              /// <summary>
              /// 
              ///源单类型内码
              ///</summary>
              public static readonly DynamicProperty STableIdProperty = FEntity_LinkType.RegisterSimpleProperty("STableId"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSTABLEID",
              }
              );
              /// <summary>
              /// 
              ///源单表名
              ///</summary>
              public static readonly DynamicProperty STableNameProperty = FEntity_LinkType.RegisterSimpleProperty("STableName"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSTABLENAME",
              }
              );
              /// <summary>
              /// Wraps a link row without a model; used by the implicit conversion.
              /// </summary>
              public FEntity_Link(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// Wraps a link row with a form model, the same pattern as Entity.
              /// </summary>
              public FEntity_Link(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
              {
              }
              /// <summary>
              /// Makes each DynamicObject taken from the link collection usable as an FEntity_Link.
              /// </summary>
              public static implicit operator FEntity_Link(DynamicObject obj)
              {
               // Null maps to null; otherwise a new wrapper is built for each conversion.
               if(obj!=null)
                  return new FEntity_Link(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///工作流标识
              ///</summary>
                      public string FlowId
                      {
                              get
                              {
                                     // Flow id string from FFLOWID.
                                     return (string)FlowIdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FFlowId" is the column key prefixed
                                     // with the collection key.
                                     this.SetValue(FlowIdProperty, "FEntity_Link_FFlowId", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///工作流协同内码
              ///</summary>
                      public long FlowLineId
                      {
                              get
                              {
                                     // Flow line id from FFLOWLINEID, unboxed as long, so a null
                                     // throws.
                                     return (long)FlowLineIdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FFlowLineId".
                                     this.SetValue(FlowLineIdProperty, "FEntity_Link_FFlowLineId", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///规则标识
              ///</summary>
                      public string RuleId
                      {
                              get
                              {
                                     // Rule id string from FRULEID.
                                     return (string)RuleIdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FRuleId".
                                     this.SetValue(RuleIdProperty, "FEntity_Link_FRuleId", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///源单单据编码
              ///</summary>
                      public string SBillId
                      {
                              get
                              {
                                     // Source bill id from FSBILLID, held as a string.
                                     return (string)SBillIdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FSBillId".
                                     this.SetValue(SBillIdProperty, "FEntity_Link_FSBillId", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///源单单据内码
              ///</summary>
                      public string SId
                      {
                              get
                              {
                                     // Source id from FSID, also a string even though the
                                     // detail-row ids are long.
                                     return (string)SIdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FSId".
                                     this.SetValue(SIdProperty, "FEntity_Link_FSId", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///源单类型内码
              ///</summary>
                      public long STableId
                      {
                              get
                              {
                                     // Source table id from FSTABLEID, a long, unlike the string
                                     // source ids.
                                     return (long)STableIdProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FSTableId".
                                     this.SetValue(STableIdProperty, "FEntity_Link_FSTableId", this.DataEntity, value);
                              }
                      }
              /// <summary>
              /// 
              ///源单表名
              ///</summary>
                      public string STableName
                      {
                              get
                              {
                                     // Source table name string from FSTABLENAME.
                                     return (string)STableNameProperty.GetValue(this.DataEntity);
                              }
                              set
                              {
                                     // Field key "FEntity_Link_FSTableName".
                                     this.SetValue(STableNameProperty, "FEntity_Link_FSTableName", this.DataEntity, value);
                              }
                      }

       }

       /// <summary>
       /// 物料
       ///包括复杂产品“产品型T4”使用到的单级、全部物料清单等特性
       ///</summary>
       public class MATERIAL: NameNumberMasterIdView
       {
              /// <summary>
              /// Material id, column FMATERIALID; the detail row's MATERIALID_Id and
              /// MATERIALCHILDID_Id both point at records of this type.
              /// </summary>
              public static readonly DynamicProperty IdProperty = MATERIALType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FMATERIALID",
           }
           );
              /// <summary>
              /// 物料辅助属性信息
              ///物料辅助属性 BOS3.0&lt;&lt;工艺路线辅助属性&gt;&gt;
              ///</summary>
              public static readonly DynamicProperty MaterialAuxPtyListProperty = MATERIALType.RegisterCollectionProperty("MaterialAuxPty"
                     , MaterialAuxPtyType
              );
              /// <summary>
              /// Per-wrapper cache for MaterialAuxPtyList, filled on first read.
              /// </summary>
              private DynamicObjectViewCollection<MaterialAuxPty> _MaterialAuxPtyList;
              /// <summary>
              /// 物料基本信息
              ///基本 BOS3.0&lt;&lt;工艺路线基本&gt;&gt;
              ///(tableName=t_BD_MaterialBase)
              ///</summary>
              public static readonly DynamicProperty MaterialBaseListProperty = MATERIALType.RegisterCollectionProperty("MaterialBase"
                     , MaterialBaseType
              );
              /// <summary>
              /// Per-wrapper cache for MaterialBaseList.
              /// </summary>
              private DynamicObjectViewCollection<MaterialBase> _MaterialBaseList;
              /// <summary>
              /// 物料库存信息
              ///库存信息 BOS3.0&lt;&lt;工艺路线库存信息&gt;&gt;
              ///</summary>
              public static readonly DynamicProperty MaterialStockListProperty = MATERIALType.RegisterCollectionProperty("MaterialStock"
                     , MaterialStockType
              );
              /// <summary>
              /// Per-wrapper cache for MaterialStockList.
              /// </summary>
              private DynamicObjectViewCollection<MaterialStock> _MaterialStockList;
              /// <summary>
              /// 规格型号
              ///</summary>
              public static readonly DynamicProperty SpecificationProperty = MATERIALType.RegisterSimpleProperty("Specification"
                  , typeof(LocaleValue), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSPECIFICATION",
              }, new DbIgnoreAttribute());
              /// <summary>
              /// 使用组织,_1533332000878  可为空
              ///</summary>
              public static readonly DynamicProperty UseOrgIdProperty = MATERIALType.RegisterComplexProperty("UseOrgId"
                  , ORG_OrganizationsType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///组织ID,_1533332000878  可为空
              ///</summary>
              public static readonly DynamicProperty UseOrgId_IdProperty = MATERIALType.RegisterSimpleProperty("UseOrgId_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FUSEORGID",
              }
              );
              /// <summary>
              /// Wraps a material record; there is no model overload, so the material
              /// sub-collections below are built without a model.
              /// </summary>
              public MATERIAL(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 物料
              ///包括复杂产品“产品型T4”使用到的单级、全部物料清单等特性
              ///</summary>
              public static implicit operator MATERIAL(DynamicObject obj)
              {
               // Null maps to null, which is how a detail row with no material yields a null
               // MATERIALID.
               if(obj!=null)
                  return new MATERIAL(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxed as long; MATERIAL has no setters, so it exposes the
                                     // referenced material for reading only.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 物料辅助属性信息
              ///物料辅助属性 BOS3.0&lt;&lt;工艺路线辅助属性&gt;&gt;
              ///</summary>

              public DynamicObjectViewCollection<MaterialAuxPty> MaterialAuxPtyList
              {
                     // Builds the auxiliary-property collection view on first read.
                     get
                     {
                           // Uses the plain DynamicObjectViewCollection with only the collection,
                           // not the model-aware variant; the collection is read from the record
                           // only while the cache is null.
                           _MaterialAuxPtyList = _MaterialAuxPtyList ?? new DynamicObjectViewCollection<MaterialAuxPty>((DynamicObjectCollection)MaterialAuxPtyListProperty.GetValue(this.DataEntity));
                           return _MaterialAuxPtyList;
                     }
              }
              /// <summary>
              /// 物料基本信息
              ///基本 BOS3.0&lt;&lt;工艺路线基本&gt;&gt;
              ///(tableName=t_BD_MaterialBase)
              ///</summary>

              public DynamicObjectViewCollection<MaterialBase> MaterialBaseList
              {
                     // Builds the base-info collection view on first read.
                     get
                     {
                           // Same lazy, model-free pattern; a later read returns the first view
                           // without reading MaterialBaseListProperty again.
                           _MaterialBaseList = _MaterialBaseList ?? new DynamicObjectViewCollection<MaterialBase>((DynamicObjectCollection)MaterialBaseListProperty.GetValue(this.DataEntity));
                           return _MaterialBaseList;
                     }
              }
              /// <summary>
              /// 物料库存信息
              ///库存信息 BOS3.0&lt;&lt;工艺路线库存信息&gt;&gt;
              ///</summary>

              public DynamicObjectViewCollection<MaterialStock> MaterialStockList
              {
                     // Builds the stock-info collection view on first read.
                     get
                     {
                           // Same lazy, model-free pattern as the two lists above.
                           _MaterialStockList = _MaterialStockList ?? new DynamicObjectViewCollection<MaterialStock>((DynamicObjectCollection)MaterialStockListProperty.GetValue(this.DataEntity));
                           return _MaterialStockList;
                     }
              }
              /// <summary>
              /// 规格型号
              ///</summary>
                      public LocaleValue Specification
                      {
                              get
                              {
                                     // Specification as a LocaleValue; like the header's
                                     // Description, it is registered with both an alias and a
                                     // DbIgnoreAttribute, and it reads as null when absent.
                                     return (LocaleValue)SpecificationProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 使用组织
              ///使用组织,_1533332000878  可为空
              ///</summary>
                      public MoveMtrlBillView.ORG_Organizations UseOrgId
                      {
                              get
                              {
                                     // Using-organization reference wrapped as ORG_Organizations,
                                     // not Organization, although both map to T_ORG_Organizations.
                                     return (MoveMtrlBillView.ORG_Organizations)((DynamicObject)UseOrgIdProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 使用组织
              ///使用组织,_1533332000878  可为空
              ///
              ///使用组织 BOS3.0&lt;&lt;工艺路线使用机构&gt;&gt;
              ///存储组织的编码标识ID
              ///</summary>
                      public long UseOrgId_Id
                      {
                              get
                              {
                                     // Organization key from FUSEORGID; read-only and unboxed, so
                                     // a null throws.
                                     return (long)UseOrgId_IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 辅助属性信息
       ///物料辅助属性 BOS3.0&lt;&lt;工艺路线辅助属性&gt;&gt;
       ///</summary>
       public class MaterialAuxPty: IdView
       {
              /// <summary>
              /// 辅助属性类别,_1533319358010  可为空
              ///</summary>
              public static readonly DynamicProperty AuxPropertyIdProperty = MaterialAuxPtyType.RegisterComplexProperty("AuxPropertyId"
                  , BD_AuxPty_SelectType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///EntryPrimaryKeyValue,_1533319358010  可为空
              ///</summary>
              public static readonly DynamicProperty AuxPropertyId_IdProperty = MaterialAuxPtyType.RegisterSimpleProperty("AuxPropertyId_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FAUXPROPERTYID",
              }
              );
              /// <summary>
              /// 超控
              ///</summary>
              public static readonly DynamicProperty IsComControlProperty = MaterialAuxPtyType.RegisterSimpleProperty("IsComControl"
                  , typeof(bool), null, false, new SimplePropertyAttribute()
              {
                     DbType = DbType.StringFixedLength,
                     Alias ="FISCOMCONTROL",
              }
              );
              /// <summary>
              /// 启用
              ///</summary>
              public static readonly DynamicProperty IsEnable1Property = MaterialAuxPtyType.RegisterSimpleProperty("IsEnable1"
                  , typeof(bool), null, false, new SimplePropertyAttribute()
              {
                     DbType = DbType.StringFixedLength,
                     Alias ="FISENABLE",
              }
              );
              /// <summary>
              /// Wraps one auxiliary-property row of a material.
              /// </summary>
              public MaterialAuxPty(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 辅助属性信息
              ///物料辅助属性 BOS3.0&lt;&lt;工艺路线辅助属性&gt;&gt;
              ///</summary>
              public static implicit operator MaterialAuxPty(DynamicObject obj)
              {
               // Null maps to null for each item of the material's auxiliary-property collection.
               if(obj!=null)
                  return new MaterialAuxPty(obj);
               else
                  return null;
              }
              /// <summary>
              /// 辅助属性类别
              ///辅助属性类别,_1533319358010  可为空
              ///</summary>
                      public MoveMtrlBillView.BD_AuxPty_Select AuxPropertyId
                      {
                              get
                              {
                                     // Category reference wrapped as BD_AuxPty_Select via the
                                     // DynamicObject cast; null when no category is attached.
                                     return (MoveMtrlBillView.BD_AuxPty_Select)((DynamicObject)AuxPropertyIdProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 辅助属性类别
              ///辅助属性类别,_1533319358010  可为空
              ///
              ///存储工艺类别的编码标识ID
              ///</summary>
                      public long AuxPropertyId_Id
                      {
                              get
                              {
                                     // Category key from FAUXPROPERTYID, unboxed as long.
                                     return (long)AuxPropertyId_IdProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 超控
              ///</summary>
                      public bool IsComControl
                      {
                              get
                              {
                                     // Exposed as bool although the registration maps it with
                                     // DbType.StringFixedLength on column FISCOMCONTROL; the
                                     // getter needs the stored value to already be a boxed bool,
                                     // or the unboxing throws.
                                     return (bool)IsComControlProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 启用
              ///</summary>
                      public bool IsEnable1
                      {
                              get
                              {
                                     // Same bool-over-fixed-length-string mapping on column
                                     // FISENABLE; the property name IsEnable1 differs from the
                                     // column name.
                                     return (bool)IsEnable1Property.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 基本信息
       ///基本 BOS3.0&lt;&lt;工艺路线基本&gt;&gt;
       ///</summary>
       public class MaterialBase: IdView
       {
              /// <summary>
              /// 基本单位,_1533332000877  可为空
              ///
              ///基本单位 BOS3.0&lt;&lt;工艺路线物料基本单位&gt;&gt;
              ///</summary>
              public static readonly DynamicProperty BaseUnitIdProperty = MaterialBaseType.RegisterComplexProperty("BaseUnitId"
                  , BD_UNITType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///BaseProperty,_1533332000877  可为空
              ///
              ///基本单位 BOS3.0&lt;&lt;工艺路线物料基本单位&gt;&gt;
              ///</summary>
              public static readonly DynamicProperty BaseUnitId_IdProperty = MaterialBaseType.RegisterSimpleProperty("BaseUnitId_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FBASEUNITID",
              }
              );
              /// <summary>
              /// Wraps one base-info row of a material.
              /// </summary>
              public MaterialBase(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 基本信息
              ///基本 BOS3.0&lt;&lt;工艺路线基本&gt;&gt;
              ///</summary>
              public static implicit operator MaterialBase(DynamicObject obj)
              {
               // Null maps to null for base-info rows.
               if(obj!=null)
                  return new MaterialBase(obj);
               else
                  return null;
              }
              /// <summary>
              /// 基本单位
              ///基本单位,_1533332000877  可为空
              ///
              ///基本单位 BOS3.0&lt;&lt;工艺路线物料基本单位&gt;&gt;
              ///存储计量单位的编码标识ID
              ///</summary>
                      public MoveMtrlBillView.BD_UNIT BaseUnitId
                      {
                              get
                              {
                                     // Base-unit reference wrapped as BD_UNIT, the reduced unit
                                     // view with only an Id, unlike the detail row's UNIT.
                                     return (MoveMtrlBillView.BD_UNIT)((DynamicObject)BaseUnitIdProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 基本单位
              ///基本单位,_1533332000877  可为空
              ///
              ///基本单位 BOS3.0&lt;&lt;工艺路线物料基本单位&gt;&gt;
              ///BaseProperty
              ///计量单位,1100106,CHK,KSQL
              ///</summary>
                      public long BaseUnitId_Id
                      {
                              get
                              {
                                     // Base-unit key from FBASEUNITID; the same alias is used on
                                     // the detail row's BASEUNITID_Id but on a different table.
                                     return (long)BaseUnitId_IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 库存信息
       ///库存信息 BOS3.0&lt;&lt;工艺路线库存信息&gt;&gt;
       ///</summary>
       public class MaterialStock: IdView
       {
              /// <summary>
              /// 库存组织安全拆批
              ///</summary>
              public static readonly DynamicProperty IsExpParToFlotProperty = MaterialStockType.RegisterSimpleProperty("IsExpParToFlot"
                  , typeof(bool), null, false, new SimplePropertyAttribute()
              {
                     DbType = DbType.StringFixedLength,
                     Alias ="FISEXPPARTOFLOT",
              }
              );
              /// <summary>
              /// 库存单位,_1533332000877  可为空
              ///</summary>
              public static readonly DynamicProperty StoreUnitIDProperty = MaterialStockType.RegisterComplexProperty("StoreUnitID"
                  , BD_UNITType, false, new DbIgnoreAttribute()
              );
              /// <summary>
              /// 
              ///StockProperty,_1533332000877  可为空
              ///</summary>
              public static readonly DynamicProperty StoreUnitID_IdProperty = MaterialStockType.RegisterSimpleProperty("StoreUnitID_Id"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FSTOREUNITID",
              }
              );
              /// <summary>
              /// Wraps one stock-info row of a material.
              /// </summary>
              public MaterialStock(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 库存信息
              ///库存信息 BOS3.0&lt;&lt;工艺路线库存信息&gt;&gt;
              ///</summary>
              public static implicit operator MaterialStock(DynamicObject obj)
              {
               // Null maps to null for stock-info rows.
               if(obj!=null)
                  return new MaterialStock(obj);
               else
                  return null;
              }
              /// <summary>
              /// 库存组织安全拆批
              ///</summary>
                      public bool IsExpParToFlot
                      {
                              get
                              {
                                     // Bool over a fixed-length string column, FISEXPPARTOFLOT; a
                                     // stored non-bool makes the unboxing throw.
                                     return (bool)IsExpParToFlotProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 库存单位
              ///库存单位,_1533332000877  可为空
              ///
              ///计量单位,1100106,CHK,KSQL
              ///存储计量单位的编码标识ID
              ///</summary>
                      public MoveMtrlBillView.BD_UNIT StoreUnitID
                      {
                              get
                              {
                                     // Stock-unit reference wrapped as BD_UNIT; null when no stock
                                     // unit is attached.
                                     return (MoveMtrlBillView.BD_UNIT)((DynamicObject)StoreUnitIDProperty.GetValue(this.DataEntity));
                              }
                      }
              /// <summary>
              /// 库存单位
              ///库存单位,_1533332000877  可为空
              ///
              ///计量单位,1100106,CHK,KSQL
              ///StockProperty
              ///</summary>
                      public long StoreUnitID_Id
                      {
                              get
                              {
                                     // Stock-unit key from FSTOREUNITID, unboxed as long.
                                     return (long)StoreUnitID_IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 组织_结构体
       ///</summary>
       public class ORG_Organizations: NameNumberView
       {
              /// <summary>
              /// Organization id under alias FOrgID, used by MATERIAL.UseOrgId.
              /// </summary>
              public static readonly DynamicProperty IdProperty = ORG_OrganizationsType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FOrgID",
           }
           );
              /// <summary>
              /// Wraps an organization record built on NameNumberView rather than
              /// NameNumberMasterIdView.
              /// </summary>
              public ORG_Organizations(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 组织
              ///</summary>
              public static implicit operator ORG_Organizations(DynamicObject obj)
              {
               // Null maps to null for materials with no using organization.
               if(obj!=null)
                  return new ORG_Organizations(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxing cast to long.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 组织
       ///</summary>
       public class Organization: NameNumberView
       {
              /// <summary>
              /// Same alias FOrgID as ORG_Organizations, but registered on the separate
              /// OrganizationType used by the header's PrdOrgId.
              /// </summary>
              public static readonly DynamicProperty IdProperty = OrganizationType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FOrgID",
           }
           );
              /// <summary>
              /// Wraps an organization record for the header.
              /// </summary>
              public Organization(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 组织
              ///</summary>
              public static implicit operator Organization(DynamicObject obj)
              {
               // Null maps to null for headers with no organization.
               if(obj!=null)
                  return new Organization(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxing cast to long.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 计量单位
       ///</summary>
       public class UNIT: NameNumberMasterIdView
       {
              /// <summary>
              /// Unit id, column FUNITID, on UNITType; the fuller unit view used by the detail
              /// row's BASEUNITID and UnitID.
              /// </summary>
              public static readonly DynamicProperty IdProperty = UNITType.RegisterSimpleProperty("Id"
                  , typeof(long), null, false, new SimplePropertyAttribute(true)
           {
               
               Alias ="FUNITID",
           }
           );
              /// <summary>
              /// 精度
              ///</summary>
              public static readonly DynamicProperty PrecisionProperty = UNITType.RegisterSimpleProperty("Precision"
                  , typeof(long), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FPRECISION",
              }
              );
              /// <summary>
              /// 舍入方式
              ///</summary>
              public static readonly DynamicProperty RoundTypeProperty = UNITType.RegisterSimpleProperty("RoundType"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FROUNDTYPE",
              }
              );
              /// <summary>
              /// 量纲换算率
              ///</summary>
              public static readonly DynamicProperty UNITCONVERTRATEListProperty = UNITType.RegisterCollectionProperty("UNITCONVERTRATE"
                     , UNITCONVERTRATEType
              );
              /// <summary>
              /// Per-wrapper cache for UNITCONVERTRATEList.
              /// </summary>
              private DynamicObjectViewCollection<UNITCONVERTRATE> _UNITCONVERTRATEList;
              /// <summary>
              /// Wraps a unit record; read-only view.
              /// </summary>
              public UNIT(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 计量单位
              ///</summary>
              public static implicit operator UNIT(DynamicObject obj)
              {
               // Null maps to null, so a detail row with no unit reads as null.
               if(obj!=null)
                  return new UNIT(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///标识
              ///</summary>
                      public long Id
                      {
                              get
                              {
                                     // Unboxing cast to long.
                                     return (long)IdProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 精度
              ///</summary>
                      public long Precision
                      {
                              get
                              {
                                     // Precision is stored as a long from FPRECISION; this class
                                     // only exposes it and does not round anything itself.
                                     return (long)PrecisionProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 舍入方式
              ///</summary>
                      public string RoundType
                      {
                              get
                              {
                                     // Rounding-type string from FROUNDTYPE, returned
                                     // uninterpreted.
                                     return (string)RoundTypeProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 量纲换算率
              ///</summary>

              public DynamicObjectViewCollection<UNITCONVERTRATE> UNITCONVERTRATEList
              {
                     // Builds the conversion-rate collection view on first read.
                     get
                     {
                           // Model-free lazy view over the unit's conversion-rate collection; the
                           // collection is read only while the cache is null.
                           _UNITCONVERTRATEList = _UNITCONVERTRATEList ?? new DynamicObjectViewCollection<UNITCONVERTRATE>((DynamicObjectCollection)UNITCONVERTRATEListProperty.GetValue(this.DataEntity));
                           return _UNITCONVERTRATEList;
                     }
              }

       }

       /// <summary>
       /// 计量单位换算率
       ///</summary>
       public class UNITCONVERTRATE: IdView
       {
              /// <summary>
              /// 
              ///转换类型
              ///</summary>
              public static readonly DynamicProperty ConvertTypeProperty = UNITCONVERTRATEType.RegisterSimpleProperty("ConvertType"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FCONVERTTYPE",
              }
              );
              /// <summary>
              /// Wraps one conversion-rate row of a unit; only ConvertType is exposed.
              /// </summary>
              public UNITCONVERTRATE(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 计量单位换算率
              ///</summary>
              public static implicit operator UNITCONVERTRATE(DynamicObject obj)
              {
               // Null maps to null for conversion-rate rows.
               if(obj!=null)
                  return new UNITCONVERTRATE(obj);
               else
                  return null;
              }
              /// <summary>
              /// 
              ///转换类型
              ///</summary>
                      public string ConvertType
                      {
                              get
                              {
                                     // Conversion-type string from FCONVERTTYPE, returned as
                                     // stored.
                                     return (string)ConvertTypeProperty.GetValue(this.DataEntity);
                              }
                      }

       }

       /// <summary>
       /// 用户_结构体
       ///用户_结构体
       ///</summary>
       public class User: IdView
       {
              /// <summary>
              /// 用户名
              ///</summary>
              public static readonly DynamicProperty NameProperty = UserType.RegisterSimpleProperty("Name"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FNAME",
              }
              );
              /// <summary>
              /// 登录账号
              ///</summary>
              public static readonly DynamicProperty UserAccountProperty = UserType.RegisterSimpleProperty("UserAccount"
                  , typeof(string), null, false, new SimplePropertyAttribute()
              {
                     
                     Alias ="FUSERACCOUNT",
              }
              );
              /// <summary>
              /// Wraps a user record. Unlike the other lookups it derives from IdView, so Name and
              /// UserAccount are registered here explicitly.
              /// </summary>
              public User(DynamicObject obj) : base(obj)
              {
              }
              /// <summary>
              /// 用户_结构体
              ///用户_结构体
              ///</summary>
              public static implicit operator User(DynamicObject obj)
              {
               // Null maps to null, which is how a header with no approver, creator or modifier
               // yields a null user.
               if(obj!=null)
                  return new User(obj);
               else
                  return null;
              }
              /// <summary>
              /// 用户名
              ///</summary>
                      public string Name
                      {
                              get
                              {
                                     // User name from FNAME; a reference cast, so absence reads as
                                     // null.
                                     return (string)NameProperty.GetValue(this.DataEntity);
                              }
                      }
              /// <summary>
              /// 登录账号
              ///</summary>
                      public string UserAccount
                      {
                              get
                              {
                                     // Account string from FUSERACCOUNT; read-only like the rest
                                     // of User.
                                     return (string)UserAccountProperty.GetValue(this.DataEntity);
                              }
                      }

       }

    }    
}
