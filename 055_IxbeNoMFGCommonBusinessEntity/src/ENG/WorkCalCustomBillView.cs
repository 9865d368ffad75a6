/*
 * Gives typed, read-only access to a work calendar record held in a Kingdee BOS DynamicObject,
 * plus typed read-write access to its detail rows. The static constructor first builds one
 * DynamicObjectType per entity, each tagged with a DataEntityTypeAttribute alias, then registers
 * the header's properties on the header type. Each nested view class registers its own properties
 * on one of those shared types, but only when that nested class is first used. Every getter reads
 * base.DataEntity through a registered DynamicProperty and casts the result. Detail-row setters
 * route through base.SetValue with a field key, and the detail collection wrapper is built once
 * and then reused.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace IxbeNo.MFG.Common.BusinessEntity.ENG {
    
    /// <summary>
    /// _类名 : 工作日历(0.0) _
    /// </summary>
    public class WorkCalCustomBillView : NameNumberView {
        
        /// <summary>
        /// Type of the calendar header itself, named "WorkCal". It is built on NameNumberViewType,
        /// which matches this class's NameNumberView base, and every header property below is
        /// registered on it.
        /// </summary>
        protected static readonly DynamicObjectType WorkCalCustomBillViewType;
        
        /// <summary>
        /// Type read by the nested ENG_WorkCalTemplate class. It is built on
        /// NameNumberMasterIdViewType and carries the same alias string as WorkCalRuleType, but it
        /// remains a separate type object.
        /// </summary>
        protected static readonly DynamicObjectType ENG_WorkCalTemplateType;
        
        /// <summary>
        /// Type that the CalUserId reference points to; the nested Item class registers its Id on
        /// it.
        /// </summary>
        protected static readonly DynamicObjectType ItemType;
        
        /// <summary>
        /// Type shared by both organization references, CreateOrgId and UseOrgId, so both read back
        /// as the nested Organization view.
        /// </summary>
        protected static readonly DynamicObjectType OrganizationType;
        
        /// <summary>
        /// Type that the ShiftId reference on each detail row points to, not a header reference.
        /// </summary>
        protected static readonly DynamicObjectType SHIFTType;
        
        /// <summary>
        /// Type shared by all four user references: ApproverId, CreatorId, ForbidderId and
        /// ModifierId. Unlike the other reference types it is built on IdViewType.
        /// </summary>
        protected static readonly DynamicObjectType UserType;
        
        /// <summary>
        /// Element type of the detail collection registered as "WorkCalData". The nested
        /// WorkCalData class adds its row fields to it.
        /// </summary>
        protected static readonly DynamicObjectType WorkCalDataType;
        
        /// <summary>
        /// Type that the WorkCalRuleId reference points to.
        /// </summary>
        protected static readonly DynamicObjectType WorkCalRuleType;
        
        /// <summary>
        /// Nullable because the registration uses Nullable&lt;DateTime&gt;, so a record with no
        /// approval date reads back as null rather than DateTime.MinValue.
        /// </summary>
        public static readonly DynamicProperty ApproveDateProperty;
        
        /// <summary>
        /// First of nine reference pairs on the header. Each pair is a complex property marked
        /// DbIgnoreAttribute and holding the referenced object, plus a simple long "_Id" property
        /// with a column alias that holds the key.
        /// </summary>
        public static readonly DynamicProperty ApproverIdProperty;
        
        /// <summary>
        /// Key half of the ApproverId pair, aliased FAPPROVERID. Reading it does not go through the
        /// ApproverId object.
        /// </summary>
        public static readonly DynamicProperty ApproverId_IdProperty;
        
        /// <summary>
        /// Reference whose target type is ItemType, so it reads back as the nested Item view, not
        /// as a user.
        /// </summary>
        public static readonly DynamicProperty CalUserIdProperty;
        
        public static readonly DynamicProperty CalUserId_IdProperty;
        
        /// <summary>
        /// Plain string column stored next to the CalUserId pair. Nothing in this class ties the
        /// two values together.
        /// </summary>
        public static readonly DynamicProperty CalUserTypeProperty;
        
        public static readonly DynamicProperty CreateDateProperty;
        
        public static readonly DynamicProperty CreateOrgIdProperty;
        
        public static readonly DynamicProperty CreateOrgId_IdProperty;
        
        public static readonly DynamicProperty CreatorIdProperty;
        
        public static readonly DynamicProperty CreatorId_IdProperty;
        
        /// <summary>
        /// LocaleValue-typed. It is marked with DbIgnoreAttribute as well as the FDESCRIPTION
        /// alias, the only simple header property that carries both.
        /// </summary>
        public static readonly DynamicProperty DescriptionProperty;
        
        public static readonly DynamicProperty DocumentStatusProperty;
        
        /// <summary>
        /// String column whose alias keeps the mixed-case spelling FFormId, unlike the upper-case
        /// aliases around it.
        /// </summary>
        public static readonly DynamicProperty FFormIdProperty;
        
        public static readonly DynamicProperty ForbidDateProperty;
        
        public static readonly DynamicProperty ForbidderIdProperty;
        
        public static readonly DynamicProperty ForbidderId_IdProperty;
        
        public static readonly DynamicProperty ForbidStatusProperty;
        
        /// <summary>
        /// The only header property registered through SimplePropertyAttribute(true). The Id
        /// properties of the nested reference types use the same constructor argument.
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        
        public static readonly DynamicProperty ModifierIdProperty;
        
        public static readonly DynamicProperty ModifierId_IdProperty;
        
        public static readonly DynamicProperty ModifyDateProperty;
        
        /// <summary>
        /// Self-reference: its target type is the header type itself, so it reads back as another
        /// WorkCalCustomBillView.
        /// </summary>
        public static readonly DynamicProperty StdCalIdProperty;
        
        public static readonly DynamicProperty StdCalId_IdProperty;
        
        public static readonly DynamicProperty UseOrgIdProperty;
        
        public static readonly DynamicProperty UseOrgId_IdProperty;
        
        /// <summary>
        /// _工作日历明细 _
        /// </summary>
        public static readonly DynamicProperty WorkCalDataListProperty;
        
        /// <summary>
        /// Cache behind WorkCalDataList. It stays null until the first read and is never cleared
        /// afterwards.
        /// </summary>
        private DynamicObjectViewCollection<WorkCalData> _WorkCalDataList;
        
        public static readonly DynamicProperty WorkCalRuleIdProperty;
        
        public static readonly DynamicProperty WorkCalRuleId_IdProperty;
        
        /// <summary>
        /// Order matters here. All type objects are created into locals and assigned to the static
        /// fields before any registration, because the RegisterComplexProperty calls read those
        /// fields (UserType, ItemType and the others). Reversing the steps would hand them null
        /// target types.
        /// </summary>
        static WorkCalCustomBillView() {
            // The header type passes NameNumberViewType as its base, so name/number properties
            // come from that base type and are not registered here.
            DynamicObjectType dynamicObjectType = new DynamicObjectType("WorkCal", Kingdee.BOS.Core.Util.NameNumberView.NameNumberViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "T_ENG_WORKCAL"}});
            // Shares the alias "t_ENG_WorkCalRule" with the rule type built below.
            DynamicObjectType workCalTemplateType = new DynamicObjectType("ENG_WorkCalTemplate", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "t_ENG_WorkCalRule"}});
            // Item type aliased to a name starting with v_, not T_; the Id registered on it later
            // uses FItemID.
            DynamicObjectType itemType = new DynamicObjectType("Item", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "v_MFG_CalendarUserType"}});
            DynamicObjectType organizationType = new DynamicObjectType("Organization", Kingdee.BOS.Core.Util.NameNumberView.NameNumberViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "T_ORG_Organizations"}});
            DynamicObjectType shiftType = new DynamicObjectType("SHIFT", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "T_ENG_SHIFT"}});
            // User and WorkCalData are built on IdViewType, while the other reference types use
            // NameNumberView or NameNumberMasterIdView bases.
            DynamicObjectType userType = new DynamicObjectType("User", Kingdee.BOS.Core.Util.IdView.IdViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "T_SEC_user"}});
            DynamicObjectType workCalDataType = new DynamicObjectType("WorkCalData", Kingdee.BOS.Core.Util.IdView.IdViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "T_ENG_WORKCALFULLDATA"}});
            DynamicObjectType workCalRuleType = new DynamicObjectType("WorkCalRule", Kingdee.BOS.Core.Util.NameNumberMasterIdView.NameNumberMasterIdViewType, null, 0, new object[] {
                        new DataEntityTypeAttribute() {
                            Alias = "t_ENG_WorkCalRule"}});
            // The fields are assigned here, after all eight types exist, so every registration
            // below sees a non-null type.
            WorkCalCustomBillViewType = dynamicObjectType;
            ENG_WorkCalTemplateType = workCalTemplateType;
            ItemType = itemType;
            OrganizationType = organizationType;
            SHIFTType = shiftType;
            UserType = userType;
            WorkCalDataType = workCalDataType;
            WorkCalRuleType = workCalRuleType;
            ApproveDateProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ApproveDate", typeof(Nullable<DateTime>), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FAPPROVEDATE"}});
            // Reference half of the ApproverId pair. DbIgnoreAttribute marks it apart from the key
            // half, which carries the column alias.
            ApproverIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("ApproverId", UserType, false, new object[] {
                        new DbIgnoreAttribute()});
            // Key half, stored as a non-nullable long, so a missing approver still reads as a
            // number and never as null.
            ApproverId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ApproverId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FAPPROVERID"}});
            // CalUserId pair; its target is ItemType.
            CalUserIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("CalUserId", ItemType, false, new object[] {
                        new DbIgnoreAttribute()});
            CalUserId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("CalUserId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FCALUSERID"}});
            CalUserTypeProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("CalUserType", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FCALUSERTYPE"}});
            CreateDateProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("CreateDate", typeof(Nullable<DateTime>), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FCREATEDATE"}});
            // CreateOrgId and UseOrgId register the same target type, OrganizationType, so both
            // return Organization views.
            CreateOrgIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("CreateOrgId", OrganizationType, false, new object[] {
                        new DbIgnoreAttribute()});
            CreateOrgId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("CreateOrgId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FCREATEORGID"}});
            CreatorIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("CreatorId", UserType, false, new object[] {
                        new DbIgnoreAttribute()});
            CreatorId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("CreatorId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FCREATORID"}});
            // The only registration here with two attributes; DbIgnoreAttribute is added after the
            // alias.
            DescriptionProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("Description", typeof(LocaleValue), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FDESCRIPTION"},
                        new DbIgnoreAttribute()});
            DocumentStatusProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FDOCUMENTSTATUS"}});
            FFormIdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("FFormId", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FFormId"}});
            ForbidDateProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ForbidDate", typeof(Nullable<DateTime>), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FFORBIDDATE"}});
            ForbidderIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("ForbidderId", UserType, false, new object[] {
                        new DbIgnoreAttribute()});
            ForbidderId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ForbidderId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FFORBIDDERID"}});
            ForbidStatusProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FFORBIDSTATUS"}});
            // SimplePropertyAttribute(true) is used only for Id in the header, with alias FID.
            IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute(true) {
                            Alias = "FID"}});
            ModifierIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("ModifierId", UserType, false, new object[] {
                        new DbIgnoreAttribute()});
            ModifierId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ModifierId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FMODIFIERID"}});
            ModifyDateProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("ModifyDate", typeof(Nullable<DateTime>), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FMODIFYDATE"}});
            StdCalIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("StdCalId", WorkCalCustomBillViewType, false, new object[] {
                        new DbIgnoreAttribute()});
            StdCalId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("StdCalId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FSTDCALID"}});
            UseOrgIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("UseOrgId", OrganizationType, false, new object[] {
                        new DbIgnoreAttribute()});
            UseOrgId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("UseOrgId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FUSEORGID"}});
            // Registered under the name "WorkCalData", not "WorkCalDataList", with no attributes.
            // The list getter later wraps it with entity key "FEntity".
            WorkCalDataListProperty = WorkCalCustomBillViewType.RegisterCollectionProperty("WorkCalData", WorkCalDataType, null, new object[0]);
            // Last reference pair. Its target is WorkCalRuleType, not the template type, even
            // though the two share an alias.
            WorkCalRuleIdProperty = WorkCalCustomBillViewType.RegisterComplexProperty("WorkCalRuleId", WorkCalRuleType, false, new object[] {
                        new DbIgnoreAttribute()});
            WorkCalRuleId_IdProperty = WorkCalCustomBillViewType.RegisterSimpleProperty("WorkCalRuleId_Id", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute() {
                            Alias = "FWORKCALRULEID"}});
        }
        
        /// <summary>
        /// Wraps an existing DynamicObject without copying or checking it; every getter reads from
        /// that object.
        /// </summary>
        public WorkCalCustomBillView(DynamicObject obj) : 
                base(obj) {
        }
        
        /// <summary>
        /// Maps null to null and wraps any other object, so assigning a possibly-null DynamicObject
        /// never produces a view around null.
        /// </summary>
        public static implicit operator WorkCalCustomBillView(DynamicObject obj) {
            if ((obj != null)) {
                return new WorkCalCustomBillView(obj);
            }
            return null;
        }
        
        /// <summary>
        /// Header getters are read-only; any change must be made on the underlying DynamicObject
        /// through the static DynamicProperty fields.
        /// </summary>
        public Nullable<DateTime> ApproveDate {
            get {
                return ((Nullable<DateTime>)(ApproveDateProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Returns the referenced approver as the nested User view, which exposes only Name.
        /// </summary>
        public User ApproverId {
            get {
                return ((User)(ApproverIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Cast to non-nullable long, matching the typeof(long) registration.
        /// </summary>
        public long ApproverId_Id {
            get {
                return ((long)(ApproverId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Returns the CalUserId reference typed as Item, following its ItemType registration.
        /// </summary>
        public Item CalUserId {
            get {
                return ((Item)(CalUserIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public long CalUserId_Id {
            get {
                return ((long)(CalUserId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Plain string read straight from FCALUSERTYPE; no conversion or lookup.
        /// </summary>
        public string CalUserType {
            get {
                return ((string)(CalUserTypeProperty.GetValue(base.DataEntity)));
            }
        }
        
        public Nullable<DateTime> CreateDate {
            get {
                return ((Nullable<DateTime>)(CreateDateProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Organization view read from CreateOrgIdProperty; the key is available on its own through
        /// CreateOrgId_Id.
        /// </summary>
        public Organization CreateOrgId {
            get {
                return ((Organization)(CreateOrgIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public long CreateOrgId_Id {
            get {
                return ((long)(CreateOrgId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public User CreatorId {
            get {
                return ((User)(CreatorIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public long CreatorId_Id {
            get {
                return ((long)(CreatorId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Returns the LocaleValue as stored, not a single-language string.
        /// </summary>
        public LocaleValue Description {
            get {
                return ((LocaleValue)(DescriptionProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Raw status string; this class interprets none of its values.
        /// </summary>
        public string DocumentStatus {
            get {
                return ((string)(DocumentStatusProperty.GetValue(base.DataEntity)));
            }
        }
        
        public string FFormId {
            get {
                return ((string)(FFormIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public Nullable<DateTime> ForbidDate {
            get {
                return ((Nullable<DateTime>)(ForbidDateProperty.GetValue(base.DataEntity)));
            }
        }
        
        public User ForbidderId {
            get {
                return ((User)(ForbidderIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public long ForbidderId_Id {
            get {
                return ((long)(ForbidderId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Raw string, like DocumentStatus; no mapping to an enum here.
        /// </summary>
        public string ForbidStatus {
            get {
                return ((string)(ForbidStatusProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Reads the FID-aliased key property of the header.
        /// </summary>
        public long Id {
            get {
                return ((long)(IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public User ModifierId {
            get {
                return ((User)(ModifierIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public long ModifierId_Id {
            get {
                return ((long)(ModifierId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public Nullable<DateTime> ModifyDate {
            get {
                return ((Nullable<DateTime>)(ModifyDateProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Same view type as this class, so calls can follow StdCalId links from one calendar to
        /// the next.
        /// </summary>
        public WorkCalCustomBillView StdCalId {
            get {
                return ((WorkCalCustomBillView)(StdCalIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Key of the linked calendar, read independently of the StdCalId object.
        /// </summary>
        public long StdCalId_Id {
            get {
                return ((long)(StdCalId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Uses the same Organization view and type as CreateOrgId.
        /// </summary>
        public Organization UseOrgId {
            get {
                return ((Organization)(UseOrgIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        public long UseOrgId_Id {
            get {
                return ((long)(UseOrgId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// _工作日历明细 _
        /// </summary>
        public DynamicObjectViewCollection<WorkCalData> WorkCalDataList {
            // Builds the wrapper lazily with ??. The first read creates a
            // DynamicObjectViewCollection4Model over base.Model, key "FEntity" and the current
            // collection, and later reads return that same wrapper. If the collection object
            // behind WorkCalDataListProperty is later replaced, the cached wrapper still refers to
            // the original one.
            get {
                this._WorkCalDataList = (this._WorkCalDataList ?? new DynamicObjectViewCollection4Model<WorkCalData>(base.Model, "FEntity", ((DynamicObjectCollection)(WorkCalDataListProperty.GetValue(base.DataEntity)))));
                return this._WorkCalDataList;
            }
        }
        
        /// <summary>
        /// Returns the rule reference as the nested WorkCalRule view.
        /// </summary>
        public WorkCalRule WorkCalRuleId {
            get {
                return ((WorkCalRule)(WorkCalRuleIdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Key half of the rule pair, aliased FWORKCALRULEID.
        /// </summary>
        public long WorkCalRuleId_Id {
            get {
                return ((long)(WorkCalRuleId_IdProperty.GetValue(base.DataEntity)));
            }
        }
        
        /// <summary>
        /// Each nested view follows one shape: a static constructor that registers properties on a
        /// type owned by the outer class, a wrapping constructor, a null-preserving implicit
        /// conversion and typed getters. Touching the outer static field runs the outer static
        /// constructor first under C# rules, so the target type already exists.
        /// </summary>
        public class ENG_WorkCalTemplate : NameNumberMasterIdView {
            
            public static readonly DynamicProperty IdProperty;
            
            static ENG_WorkCalTemplate() {
                // Registers Id on the template type only when ENG_WorkCalTemplate is first used,
                // not when the outer class loads.
                IdProperty = ENG_WorkCalTemplateType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias = "FID"}});
            }
            
            public ENG_WorkCalTemplate(DynamicObject obj) : 
                    base(obj) {
            }
            
            /// <summary>
            /// Null in, null out; any other object is wrapped.
            /// </summary>
            public static implicit operator ENG_WorkCalTemplate(DynamicObject obj) {
                if ((obj != null)) {
                    return new ENG_WorkCalTemplate(obj);
                }
                return null;
            }
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(base.DataEntity)));
                }
            }
        }
        
        /// <summary>
        /// View of CalUserId targets. Its key column alias is FItemID, not FID.
        /// </summary>
        public class Item : NameNumberMasterIdView {
            
            public static readonly DynamicProperty IdProperty;
            
            static Item() {
                // Added to ItemType the first time Item is touched.
                IdProperty = ItemType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias = "FItemID"}});
            }
            
            public Item(DynamicObject obj) : 
                    base(obj) {
            }
            
            public static implicit operator Item(DynamicObject obj) {
                if ((obj != null)) {
                    return new Item(obj);
                }
                return null;
            }
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(base.DataEntity)));
                }
            }
        }
        
        /// <summary>
        /// Built on NameNumberView, like the header, and not on the master-id variant used by Item,
        /// SHIFT and the rule types.
        /// </summary>
        public class Organization : NameNumberView {
            
            public static readonly DynamicProperty IdProperty;
            
            static Organization() {
                // Key alias FOrgID. It is shared by every Organization read, whether through
                // CreateOrgId or UseOrgId.
                IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias = "FOrgID"}});
            }
            
            public Organization(DynamicObject obj) : 
                    base(obj) {
            }
            
            public static implicit operator Organization(DynamicObject obj) {
                if ((obj != null)) {
                    return new Organization(obj);
                }
                return null;
            }
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(base.DataEntity)));
                }
            }
        }
        
        /// <summary>
        /// Target of the ShiftId reference on detail rows.
        /// </summary>
        public class SHIFT : NameNumberMasterIdView {
            
            public static readonly DynamicProperty IdProperty;
            
            static SHIFT() {
                IdProperty = SHIFTType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias = "FID"}});
            }
            
            public SHIFT(DynamicObject obj) : 
                    base(obj) {
            }
            
            public static implicit operator SHIFT(DynamicObject obj) {
                if ((obj != null)) {
                    return new SHIFT(obj);
                }
                return null;
            }
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(base.DataEntity)));
                }
            }
        }
        
        /// <summary>
        /// Only User adds a Name property instead of an Id; its id comes from the IdView base.
        /// </summary>
        public class User : IdView {
            
            public static readonly DynamicProperty NameProperty;
            
            static User() {
                // Registers FNAME on UserType, which all four user references share.
                NameProperty = UserType.RegisterSimpleProperty("Name", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FNAME"}});
            }
            
            public User(DynamicObject obj) : 
                    base(obj) {
            }
            
            public static implicit operator User(DynamicObject obj) {
                if ((obj != null)) {
                    return new User(obj);
                }
                return null;
            }
            
            public string Name {
                get {
                    return ((string)(NameProperty.GetValue(base.DataEntity)));
                }
            }
        }
        
        /// <summary>
        /// One detail row of the calendar. Unlike the header, it has setters for every property
        /// except the ShiftId object.
        /// </summary>
        public class WorkCalData : IdView {
            
            public static readonly DynamicProperty DateStyleProperty;
            
            public static readonly DynamicProperty DayProperty;
            
            public static readonly DynamicProperty DayIdProperty;
            
            public static readonly DynamicProperty InterIdProperty;
            
            public static readonly DynamicProperty IsCustomProperty;
            
            public static readonly DynamicProperty IsWorkTimeProperty;
            
            public static readonly DynamicProperty MonthIdProperty;
            
            public static readonly DynamicProperty NxtDayProperty;
            
            public static readonly DynamicProperty NxtIdProperty;
            
            public static readonly DynamicProperty PreDayProperty;
            
            public static readonly DynamicProperty PreIdProperty;
            
            public static readonly DynamicProperty ResQtyProperty;
            
            public static readonly DynamicProperty SeqProperty;
            
            public static readonly DynamicProperty ShiftIdProperty;
            
            public static readonly DynamicProperty ShiftId_IdProperty;
            
            public static readonly DynamicProperty WeekIdProperty;
            
            public static readonly DynamicProperty YearIdProperty;
            
            /// <summary>
            /// Runs on first use of WorkCalData and fills WorkCalDataType, the element type of the
            /// header's detail collection.
            /// </summary>
            static WorkCalData() {
                DateStyleProperty = WorkCalDataType.RegisterSimpleProperty("DateStyle", typeof(string), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FDATESTYLE"}});
                // Day, NxtDay and PreDay are nullable dates, while DayId, NxtId and PreId are
                // non-nullable longs. Each date therefore has a numeric partner, but nothing here
                // links them.
                DayProperty = WorkCalDataType.RegisterSimpleProperty("Day", typeof(Nullable<DateTime>), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FDAY"}});
                DayIdProperty = WorkCalDataType.RegisterSimpleProperty("DayId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FDAYID"}});
                InterIdProperty = WorkCalDataType.RegisterSimpleProperty("InterId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FINTERID"}});
                // Declared as bool in the object model but given DbType.StringFixedLength for its
                // column; IsWorkTime below uses the same pairing.
                IsCustomProperty = WorkCalDataType.RegisterSimpleProperty("IsCustom", typeof(bool), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FISCUSTOM", DbType = DbType.StringFixedLength}});
                IsWorkTimeProperty = WorkCalDataType.RegisterSimpleProperty("IsWorkTime", typeof(bool), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FISWORKTIME", DbType = DbType.StringFixedLength}});
                MonthIdProperty = WorkCalDataType.RegisterSimpleProperty("MonthId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FMONTHID"}});
                NxtDayProperty = WorkCalDataType.RegisterSimpleProperty("NxtDay", typeof(Nullable<DateTime>), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FNXTDAY"}});
                NxtIdProperty = WorkCalDataType.RegisterSimpleProperty("NxtId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FNXTID"}});
                PreDayProperty = WorkCalDataType.RegisterSimpleProperty("PreDay", typeof(Nullable<DateTime>), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FPREDAY"}});
                PreIdProperty = WorkCalDataType.RegisterSimpleProperty("PreId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FPREID"}});
                // Non-nullable long; this class applies no range check, so any long can be stored.
                ResQtyProperty = WorkCalDataType.RegisterSimpleProperty("ResQty", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FRESQTY"}});
                // Int, not long, and aliased FSeq in mixed case.
                SeqProperty = WorkCalDataType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FSeq"}});
                // Same reference pattern as the header: a DbIgnoreAttribute complex property with
                // the key in ShiftId_Id.
                ShiftIdProperty = WorkCalDataType.RegisterComplexProperty("ShiftId", SHIFTType, false, new object[] {
                            new DbIgnoreAttribute()});
                ShiftId_IdProperty = WorkCalDataType.RegisterSimpleProperty("ShiftId_Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FSHIFTID"}});
                WeekIdProperty = WorkCalDataType.RegisterSimpleProperty("WeekId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FWEEKID"}});
                YearIdProperty = WorkCalDataType.RegisterSimpleProperty("YearId", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute() {
                                Alias = "FYEARID"}});
            }
            
            /// <summary>
            /// Wraps a bare DynamicObject; the implicit operator below uses this constructor.
            /// </summary>
            public WorkCalData(DynamicObject obj) : 
                    base(obj) {
            }
            
            /// <summary>
            /// Also passes an IDynamicFormModel to the base, alongside the row object.
            /// </summary>
            public WorkCalData(IDynamicFormModel model, DynamicObject dataEntity) : 
                    base(model, dataEntity) {
            }
            
            /// <summary>
            /// Null maps to null; any other object is wrapped through the single-argument
            /// constructor.
            /// </summary>
            public static implicit operator WorkCalData(DynamicObject obj) {
                if ((obj != null)) {
                    return new WorkCalData(obj);
                }
                return null;
            }
            
            /// <summary>
            /// Setters pass the property, a field key, the row and the value to base.SetValue. The
            /// key string (here "FDateStyle") is spelled differently from the column alias
            /// (FDATESTYLE), so a renamed form field needs this string changed, not the alias.
            /// </summary>
            public string DateStyle {
                get {
                    return ((string)(DateStyleProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(DateStyleProperty, "FDateStyle", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Nullable, so null can be both written and read back for a row without a date.
            /// </summary>
            public Nullable<DateTime> Day {
                get {
                    return ((Nullable<DateTime>)(DayProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(DayProperty, "FDay", base.DataEntity, value);
                }
            }
            
            public long DayId {
                get {
                    return ((long)(DayIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(DayIdProperty, "FDayId", base.DataEntity, value);
                }
            }
            
            public long InterId {
                get {
                    return ((long)(InterIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(InterIdProperty, "FInterId", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Getter casts to bool, following the bool registration rather than the string column
            /// type.
            /// </summary>
            public bool IsCustom {
                get {
                    return ((bool)(IsCustomProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(IsCustomProperty, "FIsCustom", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Same bool-over-fixed-length-string pairing as IsCustom; field key "FIsWorkTime".
            /// </summary>
            public bool IsWorkTime {
                get {
                    return ((bool)(IsWorkTimeProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(IsWorkTimeProperty, "FIsWorkTime", base.DataEntity, value);
                }
            }
            
            public long MonthId {
                get {
                    return ((long)(MonthIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(MonthIdProperty, "FMonthId", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Nullable date with the field key "FNxtDay" on writes.
            /// </summary>
            public Nullable<DateTime> NxtDay {
                get {
                    return ((Nullable<DateTime>)(NxtDayProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(NxtDayProperty, "FNxtDay", base.DataEntity, value);
                }
            }
            
            public long NxtId {
                get {
                    return ((long)(NxtIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(NxtIdProperty, "FNxtId", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Nullable date with the field key "FPreDay" on writes.
            /// </summary>
            public Nullable<DateTime> PreDay {
                get {
                    return ((Nullable<DateTime>)(PreDayProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(PreDayProperty, "FPreDay", base.DataEntity, value);
                }
            }
            
            public long PreId {
                get {
                    return ((long)(PreIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(PreIdProperty, "FPreId", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Setter goes through base.SetValue with key "FResQty"; the value passes through
            /// unchanged.
            /// </summary>
            public long ResQty {
                get {
                    return ((long)(ResQtyProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(ResQtyProperty, "FResQty", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Seq's setter is the only one that writes through the DynamicProperty directly,
            /// without base.SetValue or a field key.
            /// </summary>
            public int Seq {
                get {
                    return ((int)(SeqProperty.GetValue(base.DataEntity)));
                }
                set {
                    SeqProperty.SetValue(base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// No setter; changing the shift means writing ShiftId_Id.
            /// </summary>
            public SHIFT ShiftId {
                get {
                    return ((SHIFT)(ShiftIdProperty.GetValue(base.DataEntity)));
                }
            }
            
            /// <summary>
            /// Writes the key only, with field key "FShiftId"; this class does not refresh the
            /// ShiftId object read by the getter above.
            /// </summary>
            public long ShiftId_Id {
                get {
                    return ((long)(ShiftId_IdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(ShiftId_IdProperty, "FShiftId", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Long week number; its setter uses the field key "FWeekId".
            /// </summary>
            public long WeekId {
                get {
                    return ((long)(WeekIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(WeekIdProperty, "FWeekId", base.DataEntity, value);
                }
            }
            
            /// <summary>
            /// Long year number; its setter uses the field key "FYearId".
            /// </summary>
            public long YearId {
                get {
                    return ((long)(YearIdProperty.GetValue(base.DataEntity)));
                }
                set {
                    base.SetValue(YearIdProperty, "FYearId", base.DataEntity, value);
                }
            }
        }
        
        /// <summary>
        /// Rule view; its Id goes onto WorkCalRuleType, not the template type that shares its
        /// alias.
        /// </summary>
        public class WorkCalRule : NameNumberMasterIdView {
            
            public static readonly DynamicProperty IdProperty;
            
            static WorkCalRule() {
                // Registered on the first use of WorkCalRule, with alias FID.
                IdProperty = WorkCalRuleType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] {
                            new SimplePropertyAttribute(true) {
                                Alias = "FID"}});
            }
            
            public WorkCalRule(DynamicObject obj) : 
                    base(obj) {
            }
            
            /// <summary>
            /// Null stays null; any other object is wrapped as a WorkCalRule view.
            /// </summary>
            public static implicit operator WorkCalRule(DynamicObject obj) {
                if ((obj != null)) {
                    return new WorkCalRule(obj);
                }
                return null;
            }
            
            public long Id {
                get {
                    return ((long)(IdProperty.GetValue(base.DataEntity)));
                }
            }
        }
    }
}
