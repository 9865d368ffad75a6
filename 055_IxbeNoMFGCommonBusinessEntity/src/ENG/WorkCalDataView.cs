/*
 * Wraps a work calendar record, held as a DynamicObject, in a typed view so callers read and write
 * its columns through properties instead of looking fields up by name. Static DynamicObjectType
 * fields describe the header table and each referenced table. Static DynamicProperty fields
 * register the columns on those types, and C# runs static initializers in textual order, so each
 * type field must stay above the properties that register on it. Getters read straight from
 * DataEntity. Most setters go through the inherited SetValue helper with a field key, while
 * referenced rows are read-only objects that are changed through their paired _Id values. Five
 * nested views wrap the organization, user, shift, calendar rule and calendar detail rows.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    /// <summary>
    ///  DataEntity:`工作日历` Caption:`工作日历`
    /// </summary>
    public class WorkCalDataView:NameNumberMasterIdView
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkCalDataView"/> class.
        /// </summary>
        /// <param name="obj">The object.</param>
        public WorkCalDataView(DynamicObject obj):base(obj){}
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkCalDataView"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="dataEntity">The data entity.</param>
        public WorkCalDataView(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity){}
        
        #endregion
        #region DynamicObjectType
        
        ///<summary>
        /// WorkCalType
        ///</summary>
        protected static readonly DynamicObjectType WorkCalType= new DynamicObjectType("WorkCal",NameNumberMasterIdView.NameNumberMasterIdViewType,null,DataEntityTypeFlag.NONE,new DataEntityTypeAttribute{Alias="T_ENG_WORKCAL"});
        
        ///<summary>
        /// 组织
        ///</summary>
        protected static readonly DynamicObjectType OrganizationType= new DynamicObjectType("Organization",NameNumberView.NameNumberViewType,null,DataEntityTypeFlag.NONE,new DataEntityTypeAttribute{Alias="T_ORG_Organizations"});
        
        ///<summary>
        /// 班次
        ///</summary>
        protected static readonly DynamicObjectType SHIFTType= new DynamicObjectType("SHIFT",NameNumberMasterIdView.NameNumberMasterIdViewType,null,DataEntityTypeFlag.NONE,new DataEntityTypeAttribute{Alias="T_ENG_SHIFT"});
        
        ///<summary>
        /// 用户
        ///</summary>
        protected static readonly DynamicObjectType UserType= new DynamicObjectType("User",IdView.IdViewType,null,DataEntityTypeFlag.NONE,new DataEntityTypeAttribute{Alias="T_SEC_user"});
        
        ///<summary>
        /// 单据头_相关日历
        ///</summary>
        protected static readonly DynamicObjectType WorkCalDataType= new DynamicObjectType("WorkCalData",IdView.IdViewType,null,DataEntityTypeFlag.NONE,new DataEntityTypeAttribute{Alias="T_ENG_WorkCalData"});
        
        ///<summary>
        /// 工作日历规则
        ///</summary>
        protected static readonly DynamicObjectType WorkCalRuleType= new DynamicObjectType("WorkCalRule",NameNumberMasterIdView.NameNumberMasterIdViewType,null,DataEntityTypeFlag.NONE,new DataEntityTypeAttribute{Alias="t_ENG_WorkCalRule"});
        #endregion
        #region DynamicProperties
        
        /// <summary>
        /// ApproveDateProperty 
        /// </summary>
        public static readonly DynamicProperty ApproveDateProperty= WorkCalType.RegisterSimpleProperty("ApproveDate", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FAPPROVEDATE"});
        
        /// <summary>
        /// ApproverIdProperty 审核人
        /// </summary>
        public static readonly DynamicProperty ApproverIdProperty= WorkCalType.RegisterComplexProperty("ApproverId", UserType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// ApproverId_IdProperty 审核人Id
        /// </summary>
        public static readonly DynamicProperty ApproverId_IdProperty= WorkCalType.RegisterSimpleProperty("ApproverId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FAPPROVERID"});
        
        /// <summary>
        /// CreateDateProperty 
        /// </summary>
        public static readonly DynamicProperty CreateDateProperty= WorkCalType.RegisterSimpleProperty("CreateDate", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FCREATEDATE"});
        
        /// <summary>
        /// CreateOrgIdProperty 
        /// </summary>
        public static readonly DynamicProperty CreateOrgIdProperty= WorkCalType.RegisterComplexProperty("CreateOrgId", OrganizationType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// CreateOrgId_IdProperty 
        /// </summary>
        public static readonly DynamicProperty CreateOrgId_IdProperty= WorkCalType.RegisterSimpleProperty("CreateOrgId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FCREATEORGID"});
        
        /// <summary>
        /// CreatorIdProperty 
        /// </summary>
        public static readonly DynamicProperty CreatorIdProperty= WorkCalType.RegisterComplexProperty("CreatorId", UserType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// CreatorId_IdProperty 
        /// </summary>
        public static readonly DynamicProperty CreatorId_IdProperty= WorkCalType.RegisterSimpleProperty("CreatorId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FCREATORID"});
        
        /// <summary>
        /// DescriptionProperty 备注
        /// </summary>
        public static readonly DynamicProperty DescriptionProperty= WorkCalType.RegisterSimpleProperty("Description", typeof(LocaleValue),null,false,new SimplePropertyAttribute{Alias="FDESCRIPTION"},new DbIgnoreAttribute());
        
        /// <summary>
        /// DocumentStatusProperty 
        /// </summary>
        public static readonly DynamicProperty DocumentStatusProperty= WorkCalType.RegisterSimpleProperty("DocumentStatus", typeof(String),null,false,new SimplePropertyAttribute{Alias="FDOCUMENTSTATUS"});
        
        /// <summary>
        /// FFormIdProperty 
        /// </summary>
        public static readonly DynamicProperty FFormIdProperty= WorkCalType.RegisterSimpleProperty("FFormId", typeof(String),null,false,new SimplePropertyAttribute{Alias="FFormId"});
        
        /// <summary>
        /// ForbidDateProperty 
        /// </summary>
        public static readonly DynamicProperty ForbidDateProperty= WorkCalType.RegisterSimpleProperty("ForbidDate", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FFORBIDDATE"});
        
        /// <summary>
        /// ForbidderIdProperty 禁用人
        /// </summary>
        public static readonly DynamicProperty ForbidderIdProperty= WorkCalType.RegisterComplexProperty("ForbidderId", UserType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// ForbidderId_IdProperty 禁用人Id
        /// </summary>
        public static readonly DynamicProperty ForbidderId_IdProperty= WorkCalType.RegisterSimpleProperty("ForbidderId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FFORBIDDERID"});
        
        /// <summary>
        /// ForbidStatusProperty 
        /// </summary>
        public static readonly DynamicProperty ForbidStatusProperty= WorkCalType.RegisterSimpleProperty("ForbidStatus", typeof(String),null,false,new SimplePropertyAttribute{Alias="FFORBIDSTATUS"});
        
        /// <summary>
        /// IdProperty 内码
        /// </summary>
        public static readonly DynamicProperty IdProperty= WorkCalType.RegisterSimpleProperty("Id", typeof(long),null,false,new SimplePropertyAttribute(true){Alias="FID"});
        
        /// <summary>
        /// ModifierIdProperty 修改人
        /// </summary>
        public static readonly DynamicProperty ModifierIdProperty= WorkCalType.RegisterComplexProperty("ModifierId", UserType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// ModifierId_IdProperty 修改人Id
        /// </summary>
        public static readonly DynamicProperty ModifierId_IdProperty= WorkCalType.RegisterSimpleProperty("ModifierId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FMODIFIERID"});
        
        /// <summary>
        /// ModifyDateProperty 
        /// </summary>
        public static readonly DynamicProperty ModifyDateProperty= WorkCalType.RegisterSimpleProperty("ModifyDate", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FMODIFYDATE"});
        
        /// <summary>
        /// UseOrgIdProperty 
        /// </summary>
        public static readonly DynamicProperty UseOrgIdProperty= WorkCalType.RegisterComplexProperty("UseOrgId", OrganizationType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// UseOrgId_IdProperty 
        /// </summary>
        public static readonly DynamicProperty UseOrgId_IdProperty= WorkCalType.RegisterSimpleProperty("UseOrgId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FUSEORGID"});
        
        /// <summary>
        /// WorkCalDataListProperty 工作报规则生成的日历详情
        /// </summary>
        public static readonly DynamicProperty WorkCalDataListProperty= WorkCalType.RegisterCollectionProperty("WorkCalData",WorkCalDataType);
        
        /// <summary>
        /// WorkCalDataList 工作报规则生成的日历详情
        /// </summary>
        private DynamicObjectViewCollection<WorkCalData> _WorkCalDataList;

        /// <summary>
        /// WorkCalRuleIdProperty 工作日历规则
        /// </summary>
        public static readonly DynamicProperty WorkCalRuleIdProperty= WorkCalType.RegisterComplexProperty("WorkCalRuleId", WorkCalRuleType,false,new DbIgnoreAttribute());
        
        /// <summary>
        /// WorkCalRuleId_IdProperty 
        /// </summary>
        public static readonly DynamicProperty WorkCalRuleId_IdProperty= WorkCalType.RegisterSimpleProperty("WorkCalRuleId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FWORKCALRULEID"});
        #endregion
        #region ComplexProperties
        
        /// <summary>
        /// 转换类型用GetDynamicObject(DynamicObject dynamicObject)
        /// </summary>
        public static implicit operator WorkCalDataView(DynamicObject obj) {
            // Lets a raw DynamicObject be used wherever a WorkCalDataView is expected. A null
            // object gives a null view rather than a view around null. Each conversion builds a
            // new wrapper with the single-argument constructor, so no form model is passed in. Two
            // views made from one object share its data but not the cached detail collection held
            // in _WorkCalDataList.
            return (null == obj) ? null : new WorkCalDataView(obj);
        }
        
        /// <summary>
        /// ApproveDate
        /// </summary>
        public Nullable<DateTime> ApproveDate
        {
            get
            {
                // The boxed value is unboxed to Nullable<DateTime>, so a null stored value comes
                // back as null instead of throwing. The long-typed getters below do not have that
                // tolerance.
                return ((Nullable<DateTime>)ApproveDateProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // Writes through the inherited SetValue helper, passing the property, a field
                 // key, the entity and the value. The key "FApproveDate" matches the column alias
                 // FAPPROVEDATE apart from letter case. Most setters in this class follow this
                 // pattern, but FFormId and Id instead call DynamicProperty.SetValue directly and
                 // pass no field key.
                 this.SetValue(ApproveDateProperty,"FApproveDate",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// ApproverId - 审核人
        /// </summary>
        public User ApproverId
        {
            get
            {
                // The double cast first treats the stored value as a DynamicObject and then
                // applies User's implicit operator, which maps null to null. This reference
                // property carries DbIgnoreAttribute and has no setter, while the column alias
                // FAPPROVERID sits on ApproverId_Id. Writing that id is therefore the only way
                // this view offers to change the approver.
                return ((User)(DynamicObject)ApproverIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// ApproverId_Id - 审核人Id
        /// </summary>
        public long ApproverId_Id
        {
            get
            {
                // The cast unboxes directly to long, so the property must hold a boxed long. A
                // null here would throw rather than read as zero. The same precondition holds for
                // every long getter in this class and in the nested views.
                return ((long)ApproverId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // The key "FApproverId" matches the alias FAPPROVERID apart from case. This
                 // setter is the write path for the approver, because ApproverId above is
                 // read-only.
                 this.SetValue(ApproverId_IdProperty,"FApproverId",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// CreateDate
        /// </summary>
        public Nullable<DateTime> CreateDate
        {
            get
            {
                return ((Nullable<DateTime>)CreateDateProperty.GetValue(this.DataEntity));
            }
            set
            {
                 this.SetValue(CreateDateProperty,"FCreateDate",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// CreateOrgId
        /// </summary>
        public Organization CreateOrgId
        {
            get
            {
                // CreateOrgId and UseOrgId both read rows of the one OrganizationType and wrap
                // them in the nested Organization view. That type's key column is aliased FOrgID,
                // not FID. A null reference gives a null Organization through its implicit
                // operator.
                return ((Organization)(DynamicObject)CreateOrgIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// CreateOrgId_Id
        /// </summary>
        public long CreateOrgId_Id
        {
            get
            {
                return ((long)CreateOrgId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // Changes the creating organization by id under the key "FCreateOrgId".
                 // CreateOrgId above has no setter, so this is the only write path offered for it.
                 this.SetValue(CreateOrgId_IdProperty,"FCreateOrgId",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// CreatorId
        /// </summary>
        public User CreatorId
        {
            get
            {
                // CreatorId is one of four user references on the header: ApproverId, CreatorId,
                // ForbidderId and ModifierId. All four share UserType and the nested User view,
                // but each keeps its own id column, so setting one id leaves the other three as
                // they were.
                return ((User)(DynamicObject)CreatorIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// CreatorId_Id
        /// </summary>
        public long CreatorId_Id
        {
            get
            {
                return ((long)CreatorId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // The key "FCreatorId" matches the alias FCREATORID apart from case. As with the
                 // other ids, the paired CreatorId object has no setter of its own.
                 this.SetValue(CreatorId_IdProperty,"FCreatorId",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// Description - 备注
        /// </summary>
        public LocaleValue Description
        {
            get
            {
                // Description is typed LocaleValue, not String. It is the only simple property on
                // the header registered with both a column alias (FDESCRIPTION) and
                // DbIgnoreAttribute; the other simple properties carry just an alias.
                return ((LocaleValue)DescriptionProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // Passes the whole LocaleValue to the helper under the key "FDescription". This
                 // view does not inspect or split its per-locale contents.
                 this.SetValue(DescriptionProperty,"FDescription",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// DocumentStatus
        /// </summary>
        public String DocumentStatus
        {
            get
            {
                // The view enforces no set of allowed status values. Whatever string is stored
                // comes back unchanged, and null casts to null.
                return ((String)DocumentStatusProperty.GetValue(this.DataEntity));
            }
            set
            {
                 this.SetValue(DocumentStatusProperty,"FDocumentStatus",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// FFormId
        /// </summary>
        public String FFormId
        {
            get
            {
                // Both the registered name and the column alias of this property are "FFormId",
                // unlike the other header properties, whose names drop the leading F.
                return ((String)FFormIdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // Writes straight into DataEntity through DynamicProperty.SetValue, with no field
                 // key and without the inherited helper that the other setters use.
                 FFormIdProperty.SetValue(this.DataEntity, value);
            }
        }
        
        /// <summary>
        /// ForbidDate
        /// </summary>
        public Nullable<DateTime> ForbidDate
        {
            get
            {
                return ((Nullable<DateTime>)ForbidDateProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // The value is boxed as Nullable<DateTime>, so null can be written to clear the
                 // date.
                 this.SetValue(ForbidDateProperty,"FForbidDate",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// ForbidderId - 禁用人
        /// </summary>
        public User ForbidderId
        {
            get
            {
                // Reads the forbidding user through the shared UserType and maps a null reference
                // to a null User. Change it through ForbidderId_Id.
                return ((User)(DynamicObject)ForbidderIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// ForbidderId_Id - 禁用人Id
        /// </summary>
        public long ForbidderId_Id
        {
            get
            {
                return ((long)ForbidderId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // The key "FForbidderId" matches the alias FFORBIDDERID apart from case.
                 // ForbidStatus, ForbidDate and this id are separate properties, and each setter
                 // here writes only its own property through the helper.
                 this.SetValue(ForbidderId_IdProperty,"FForbidderId",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// ForbidStatus
        /// </summary>
        public String ForbidStatus
        {
            get
            {
                // Plain string with no allowed values checked here; the column alias is
                // FFORBIDSTATUS.
                return ((String)ForbidStatusProperty.GetValue(this.DataEntity));
            }
            set
            {
                 this.SetValue(ForbidStatusProperty,"FForbidStatus",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// Id - 内码
        /// </summary>
        public long Id
        {
            get
            {
                // The header key is aliased FID and is the one header property registered with
                // SimplePropertyAttribute(true). It unboxes to long, so it must hold a value.
                return ((long)IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // Like FFormId, this writes directly through DynamicProperty.SetValue and skips
                 // the inherited helper and its field key.
                 IdProperty.SetValue(this.DataEntity, value);
            }
        }
        
        /// <summary>
        /// ModifierId - 修改人
        /// </summary>
        public User ModifierId
        {
            get
            {
                // Read-only modifier reference of UserType; the modifier is changed through
                // ModifierId_Id, aliased FMODIFIERID.
                return ((User)(DynamicObject)ModifierIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// ModifierId_Id - 修改人Id
        /// </summary>
        public long ModifierId_Id
        {
            get
            {
                return ((long)ModifierId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 this.SetValue(ModifierId_IdProperty,"FModifierId",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// ModifyDate
        /// </summary>
        public Nullable<DateTime> ModifyDate
        {
            get
            {
                return ((Nullable<DateTime>)ModifyDateProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // Written through the helper under "FModifyDate". Nothing shown here stamps this
                 // date or ModifierId_Id automatically, so callers set both.
                 this.SetValue(ModifyDateProperty,"FModifyDate",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// UseOrgId
        /// </summary>
        public Organization UseOrgId
        {
            get
            {
                // UseOrgId reads a separate column (FUSEORGID) from CreateOrgId (FCREATEORGID), so
                // the two may point to different organizations even though both use the nested
                // Organization view.
                return ((Organization)(DynamicObject)UseOrgIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// UseOrgId_Id
        /// </summary>
        public long UseOrgId_Id
        {
            get
            {
                return ((long)UseOrgId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // The key "FUseOrgId" matches the alias FUSEORGID apart from case. Because
                 // UseOrgId has no setter, this is the write path for the using organization.
                 this.SetValue(UseOrgId_IdProperty,"FUseOrgId",this.DataEntity,value);
            }
        }
        
        /// <summary>
        /// WorkCalDataList - 工作报规则生成的日历详情
        /// </summary>
        public DynamicObjectViewCollection<WorkCalData> WorkCalDataList
        {
            get
            {
                // On the first read, the collection stored under the "WorkCalData" collection
                // property is wrapped together with the form model and the entity key "FEntity";
                // the ?? keeps that wrapper for every later read. The wrapper is bound to
                // whichever collection instance was present at that moment. The cast only accepts
                // a DynamicObjectCollection or null.
                this._WorkCalDataList= this._WorkCalDataList ?? new DynamicObjectViewCollection4Model<WorkCalData>(this.Model,"FEntity", (DynamicObjectCollection)WorkCalDataListProperty.GetValue(this.DataEntity));
                
                // Every caller of the same view gets the same cached wrapper, so rows added or
                // removed through it are seen by all of them.
                return this._WorkCalDataList;
            }
        }
        
        /// <summary>
        /// WorkCalRuleId
        /// </summary>
        public WorkCalRule WorkCalRuleId
        {
            get
            {
                // Reads the calendar rule as the nested WorkCalRule view, with null mapped to
                // null. The reference carries DbIgnoreAttribute, while its column alias
                // FWORKCALRULEID sits on WorkCalRuleId_Id.
                return ((WorkCalRule)(DynamicObject)WorkCalRuleIdProperty.GetValue(this.DataEntity));
            }
        }
        
        /// <summary>
        /// WorkCalRuleId_Id - 工作日历规则
        /// </summary>
        public long WorkCalRuleId_Id
        {
            get
            {
                return ((long)WorkCalRuleId_IdProperty.GetValue(this.DataEntity));
            }
            set
            {
                 // The key "FWorkCalRuleId" matches the alias FWORKCALRULEID apart from case.
                 // Since the rule reference is read-only, changing the rule means writing this id.
                 this.SetValue(WorkCalRuleId_IdProperty,"FWorkCalRuleId",this.DataEntity,value);
            }
        }
        #endregion
        #region ComplexTypes
        
        /// <summary>
        ///  DataEntity:`组织` Caption:`组织`
        /// </summary>
        public class Organization:NameNumberView
        {
            
            /// <summary>
            /// Initializes a new instance of the <see cref="Organization"/> class.
            /// </summary>
            /// <param name="obj">The object.</param>
            public Organization(DynamicObject obj):base(obj){}
            
            /// <summary>
            /// IdProperty 内码
            /// </summary>
            public static readonly DynamicProperty IdProperty= OrganizationType.RegisterSimpleProperty("Id", typeof(long),null,false,new SimplePropertyAttribute(true){Alias="FOrgID"});
            
            /// <summary>
            /// 转换类型用GetDynamicObject(DynamicObject dynamicObject)
            /// </summary>
            public static implicit operator Organization(DynamicObject obj) {
                // Maps a null DynamicObject to null, so the outer CreateOrgId and UseOrgId getters
                // return null for a missing organization instead of a wrapper around null. Each
                // call builds a new wrapper.
                return (null == obj) ? null : new Organization(obj);
            }
            
            /// <summary>
            /// Id - 内码
            /// </summary>
            public long Id
            {
                get
                {
                    // Reads the organization key, registered with alias FOrgID. Reading IdProperty
                    // forces Organization's static fields to be initialized by this point at the
                    // latest, and that initializer is what registers "Id" on the shared
                    // OrganizationType. The unbox to long requires the value to be present.
                    return ((long)IdProperty.GetValue(this.DataEntity));
                }
            }
        }

        /// <summary>
        ///  DataEntity:`班次` Caption:`班次`
        /// </summary>
        public class SHIFT:NameNumberMasterIdView
        {
            
            /// <summary>
            /// Initializes a new instance of the <see cref="SHIFT"/> class.
            /// </summary>
            /// <param name="obj">The object.</param>
            public SHIFT(DynamicObject obj):base(obj){}
            
            /// <summary>
            /// IdProperty 内码
            /// </summary>
            public static readonly DynamicProperty IdProperty= SHIFTType.RegisterSimpleProperty("Id", typeof(long),null,false,new SimplePropertyAttribute(true){Alias="FID"});
            
            /// <summary>
            /// 转换类型用GetDynamicObject(DynamicObject dynamicObject)
            /// </summary>
            public static implicit operator SHIFT(DynamicObject obj) {
                // Used by WorkCalData.ShiftId to turn the shift row into a SHIFT view; null stays
                // null. Each call wraps the same row in a new object.
                return (null == obj) ? null : new SHIFT(obj);
            }
            
            /// <summary>
            /// Id - 内码
            /// </summary>
            public long Id
            {
                get
                {
                    // The shift key uses alias FID, the same column alias as the header key but on
                    // the table aliased T_ENG_SHIFT. This view exposes it read-only.
                    return ((long)IdProperty.GetValue(this.DataEntity));
                }
            }
        }

        /// <summary>
        ///  DataEntity:`用户` Caption:`用户`
        /// </summary>
        public class User:IdView
        {
            
            /// <summary>
            /// Initializes a new instance of the <see cref="User"/> class.
            /// </summary>
            /// <param name="obj">The object.</param>
            public User(DynamicObject obj):base(obj){}
            
            /// <summary>
            /// NameProperty 名称
            /// </summary>
            public static readonly DynamicProperty NameProperty= UserType.RegisterSimpleProperty("Name", typeof(String),null,false,new SimplePropertyAttribute{Alias="FNAME"});
            
            /// <summary>
            /// 转换类型用GetDynamicObject(DynamicObject dynamicObject)
            /// </summary>
            public static implicit operator User(DynamicObject obj) {
                // Shared by the four user references on the header; null stays null, so a missing
                // approver, creator, forbidder or modifier reads as a null User.
                return (null == obj) ? null : new User(obj);
            }
            
            /// <summary>
            /// Name - 名称
            /// </summary>
            public String Name
            {
                get
                {
                    // The user view exposes only the name column, aliased FNAME. A null stored
                    // value returns null because the cast is to a reference type.
                    return ((String)NameProperty.GetValue(this.DataEntity));
                }
            }
        }

        /// <summary>
        ///  DataEntity:`单据头_相关日历` Caption:`单据头_相关日历`
        /// </summary>
        public class WorkCalData:IdView
        {
            #region Constructors
            
            /// <summary>
            /// Initializes a new instance of the <see cref="WorkCalData"/> class.
            /// </summary>
            /// <param name="obj">The object.</param>
            public WorkCalData(DynamicObject obj):base(obj){}
            
            /// <summary>
            /// Initializes a new instance of the <see cref="WorkCalData"/> class.
            /// </summary>
            /// <param name="model">The model.</param>
            /// <param name="dataEntity">The data entity.</param>
            public WorkCalData(IDynamicFormModel model, DynamicObject dataEntity):base(model, dataEntity){}
            #endregion
            #region DynamicProperties
            
            /// <summary>
            /// DateStyleProperty 日历类型
            /// </summary>
            public static readonly DynamicProperty DateStyleProperty= WorkCalDataType.RegisterSimpleProperty("DateStyle", typeof(String),null,false,new SimplePropertyAttribute{Alias="FDATESTYLE"});
            
            /// <summary>
            /// DayProperty 日历日期
            /// </summary>
            public static readonly DynamicProperty DayProperty= WorkCalDataType.RegisterSimpleProperty("Day", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FDAY"});
            
            /// <summary>
            /// DayIdProperty 
            /// </summary>
            public static readonly DynamicProperty DayIdProperty= WorkCalDataType.RegisterSimpleProperty("DayId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FDAYID"});
            
            /// <summary>
            /// InterIdProperty 序列
            /// </summary>
            public static readonly DynamicProperty InterIdProperty= WorkCalDataType.RegisterSimpleProperty("InterId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FINTERID"});
            
            /// <summary>
            /// IsWorkTimeProperty 是否工作时间
            /// </summary>
            public static readonly DynamicProperty IsWorkTimeProperty= WorkCalDataType.RegisterSimpleProperty("IsWorkTime", typeof(Boolean),null,false,new SimplePropertyAttribute{Alias="FISWORKTIME",DbType=System.Data.DbType.StringFixedLength});
            
            /// <summary>
            /// MonthIdProperty 
            /// </summary>
            public static readonly DynamicProperty MonthIdProperty= WorkCalDataType.RegisterSimpleProperty("MonthId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FMONTHID"});
            
            /// <summary>
            /// NxtDayProperty 下个日期
            /// </summary>
            public static readonly DynamicProperty NxtDayProperty= WorkCalDataType.RegisterSimpleProperty("NxtDay", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FNXTDAY"});
            
            /// <summary>
            /// NxtIdProperty 
            /// </summary>
            public static readonly DynamicProperty NxtIdProperty= WorkCalDataType.RegisterSimpleProperty("NxtId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FNXTID"});
            
            /// <summary>
            /// PreDayProperty 上个日期
            /// </summary>
            public static readonly DynamicProperty PreDayProperty= WorkCalDataType.RegisterSimpleProperty("PreDay", typeof(Nullable<DateTime>),null,false,new SimplePropertyAttribute{Alias="FPREDAY"});
            
            /// <summary>
            /// PreIdProperty 
            /// </summary>
            public static readonly DynamicProperty PreIdProperty= WorkCalDataType.RegisterSimpleProperty("PreId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FPREID"});
            
            /// <summary>
            /// SeqProperty 行号
            /// </summary>
            public static readonly DynamicProperty SeqProperty= WorkCalDataType.RegisterSimpleProperty("Seq", typeof(Int32),null,false,new SimplePropertyAttribute{Alias="FSeq"});
            
            /// <summary>
            /// ShiftIdProperty 班次
            /// </summary>
            public static readonly DynamicProperty ShiftIdProperty= WorkCalDataType.RegisterComplexProperty("ShiftId", SHIFTType,false,new DbIgnoreAttribute());
            
            /// <summary>
            /// ShiftId_IdProperty 班次Id
            /// </summary>
            public static readonly DynamicProperty ShiftId_IdProperty= WorkCalDataType.RegisterSimpleProperty("ShiftId_Id", typeof(long),null,false,new SimplePropertyAttribute{Alias="FSHIFTID"});
            
            /// <summary>
            /// WeekIdProperty 
            /// </summary>
            public static readonly DynamicProperty WeekIdProperty= WorkCalDataType.RegisterSimpleProperty("WeekId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FWEEKID"});
            
            /// <summary>
            /// YearIdProperty 
            /// </summary>
            public static readonly DynamicProperty YearIdProperty= WorkCalDataType.RegisterSimpleProperty("YearId", typeof(long),null,false,new SimplePropertyAttribute{Alias="FYEARID"});
            #endregion
            #region ComplexProperties
            
            /// <summary>
            /// 转换类型用GetDynamicObject(DynamicObject dynamicObject)
            /// </summary>
            public static implicit operator WorkCalData(DynamicObject obj) {
                // Converts one detail row; null stays null. The rows in WorkCalDataList are
                // wrapped through the collection object built in that property rather than through
                // this operator.
                return (null == obj) ? null : new WorkCalData(obj);
            }
            
            /// <summary>
            /// DateStyle - 日历类型
            /// </summary>
            public String DateStyle
            {
                get
                {
                    // Plain string, aliased FDATESTYLE, with no allowed values checked in this
                    // view.
                    return ((String)DateStyleProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(DateStyleProperty,"FDateStyle",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// Day - 日历日期
            /// </summary>
            public Nullable<DateTime> Day
            {
                get
                {
                    // The calendar date is nullable, so a row without a date reads as null. The
                    // long id columns below do not allow that, and a missing value there would
                    // throw on unboxing.
                    return ((Nullable<DateTime>)DayProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(DayProperty,"FDay",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// DayId
            /// </summary>
            public long DayId
            {
                get
                {
                    // DayId, WeekId, MonthId and YearId are each read and written as their own
                    // long column. None of the accessors shown derive them from Day, so a caller
                    // changing Day sets these itself if they must stay in step.
                    return ((long)DayIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(DayIdProperty,"FDayId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// InterId - 序列
            /// </summary>
            public long InterId
            {
                get
                {
                    // InterId, aliased FINTERID, is a long value kept apart from Seq, the Int32
                    // row number. The two are separate columns and are not tied together here.
                    return ((long)InterIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(InterIdProperty,"FInterId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// IsWorkTime - 是否工作时间
            /// </summary>
            public bool IsWorkTime
            {
                get
                {
                    // The property is registered as Boolean in memory, while its column
                    // FISWORKTIME is declared with DbType.StringFixedLength. This getter unboxes
                    // to bool, so the in-memory value must already be a boxed bool.
                    return ((bool)IsWorkTimeProperty.GetValue(this.DataEntity));
                }
                set
                {
                     // Passes a bool to the helper under "FIsWorkTime". Any conversion to the
                     // fixed-length string column is left to the registered property metadata, not
                     // done here.
                     this.SetValue(IsWorkTimeProperty,"FIsWorkTime",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// MonthId
            /// </summary>
            public long MonthId
            {
                get
                {
                    return ((long)MonthIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(MonthIdProperty,"FMonthId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// NxtDay - 下个日期
            /// </summary>
            public Nullable<DateTime> NxtDay
            {
                get
                {
                    // Each row stores its next date and, in NxtId, a separate long id. These
                    // accessors only read and write the stored values and do not look up or check
                    // the neighbouring row.
                    return ((Nullable<DateTime>)NxtDayProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(NxtDayProperty,"FNxtDay",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// NxtId
            /// </summary>
            public long NxtId
            {
                get
                {
                    // Unboxes to long, so a row with no next id must still hold a value (for
                    // example 0) rather than null.
                    return ((long)NxtIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(NxtIdProperty,"FNxtId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// PreDay - 上个日期
            /// </summary>
            public Nullable<DateTime> PreDay
            {
                get
                {
                    // The previous date and PreId mirror NxtDay and NxtId. Like those, they are
                    // stored as given and not validated against the other rows.
                    return ((Nullable<DateTime>)PreDayProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(PreDayProperty,"FPreDay",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// PreId
            /// </summary>
            public long PreId
            {
                get
                {
                    return ((long)PreIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(PreIdProperty,"FPreId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// Seq - 行号
            /// </summary>
            public int Seq
            {
                get
                {
                    return ((int)SeqProperty.GetValue(this.DataEntity));
                }
                set
                {
                     // The row number is the only Int32 property on the detail row. Its setter
                     // bypasses the inherited helper, as the header Id and FFormId setters do, and
                     // writes straight into the row.
                     SeqProperty.SetValue(this.DataEntity, value);
                }
            }
            
            /// <summary>
            /// ShiftId
            /// </summary>
            public SHIFT ShiftId
            {
                get
                {
                    // Reads the shift as a SHIFT view through its implicit operator, with null
                    // mapped to null. The reference carries DbIgnoreAttribute and has no setter;
                    // the shift is changed through ShiftId_Id.
                    return ((SHIFT)(DynamicObject)ShiftIdProperty.GetValue(this.DataEntity));
                }
            }
            
            /// <summary>
            /// ShiftId_Id - 班次
            /// </summary>
            public long ShiftId_Id
            {
                get
                {
                    return ((long)ShiftId_IdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     // The key "FShiftId" matches the alias FSHIFTID apart from case. This is the
                     // detail row's only write path for its shift.
                     this.SetValue(ShiftId_IdProperty,"FShiftId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// WeekId
            /// </summary>
            public long WeekId
            {
                get
                {
                    return ((long)WeekIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     // Written through the helper under "FWeekId". Like the other period ids, it
                     // is not recomputed from Day by any accessor shown.
                     this.SetValue(WeekIdProperty,"FWeekId",this.DataEntity,value);
                }
            }
            
            /// <summary>
            /// YearId
            /// </summary>
            public long YearId
            {
                get
                {
                    return ((long)YearIdProperty.GetValue(this.DataEntity));
                }
                set
                {
                     this.SetValue(YearIdProperty,"FYearId",this.DataEntity,value);
                }
            }
            #endregion
        }

        /// <summary>
        ///  DataEntity:`工作日历规则` Caption:`工作日历规则`
        /// </summary>
        public class WorkCalRule:NameNumberMasterIdView
        {
            
            /// <summary>
            /// Initializes a new instance of the <see cref="WorkCalRule"/> class.
            /// </summary>
            /// <param name="obj">The object.</param>
            public WorkCalRule(DynamicObject obj):base(obj){}
            
            /// <summary>
            /// IdProperty 内码
            /// </summary>
            public static readonly DynamicProperty IdProperty= WorkCalRuleType.RegisterSimpleProperty("Id", typeof(long),null,false,new SimplePropertyAttribute(true){Alias="FID"});
            
            /// <summary>
            /// 转换类型用GetDynamicObject(DynamicObject dynamicObject)
            /// </summary>
            public static implicit operator WorkCalRule(DynamicObject obj) {
                // Used by the header's WorkCalRuleId getter; null stays null, so a header without
                // a rule row reads as a null WorkCalRule.
                return (null == obj) ? null : new WorkCalRule(obj);
            }
            
            /// <summary>
            /// Id - 内码
            /// </summary>
            public long Id
            {
                get
                {
                    // The rule key is aliased FID on the type aliased t_ENG_WorkCalRule. This
                    // getter forces WorkCalRule's static registration of "Id" on the shared type
                    // by this point at the latest, and it unboxes to long, so the value must be
                    // present.
                    return ((long)IdProperty.GetValue(this.DataEntity));
                }
            }
        }
        #endregion
    }
}
