/*
 * Declares a Kingdee BOS dynamic object model for a bill-link record and wraps it in typed view
 * classes over a DynamicObject. The outer static constructor creates five DynamicObjectType
 * instances, each tied to a table alias. It then registers the header's simple, reference and
 * collection properties on the first of these types. Each nested class's static constructor later
 * adds its own properties to the matching shared type. Every typed property reads from the wrapped
 * DataEntity through its static DynamicProperty; entry collections are wrapped lazily with the
 * form model, and implicit operators turn any non-null DynamicObject into a new wrapper.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Xml.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.Base
{
    /// <summary>
    /// BillLinkView
    /// </summary>
    public class BillLinkView : IdView
    {
        #region Object Model

        /// <summary>
        /// Type for the header record, mapped to the table alias T_MFG_BILLLINK and derived from
        /// the inherited IdViewType. Every header property further down is registered on it in the
        /// static constructor.
        /// </summary>
        protected static readonly DynamicObjectType BillLinkViewType;        
        /// <summary>
        /// Row type behind the LinkEntity collection. Its fields are added only by the static
        /// constructor of the nested LinkEntity class, not by the outer one.
        /// </summary>
        protected static readonly DynamicObjectType LinkEntityType;        
        /// <summary>
        /// Row type behind the MrpLinkProperty collection. Its two fields are added by the static
        /// constructor of the nested MrpLinkProperty class.
        /// </summary>
        protected static readonly DynamicObjectType MrpLinkPropertyType;        
        /// <summary>
        /// Type of the source and destination form references. Unlike the other four types it
        /// derives from NameView.NameViewType, and its Id property is registered by the nested
        /// ObjectType class.
        /// </summary>
        protected static readonly DynamicObjectType ObjectTypeType;        
        /// <summary>
        /// Single type shared by the approver, canceller, creator and modifier references, so all
        /// four references expose the same Name property registered by the nested User class.
        /// </summary>
        protected static readonly DynamicObjectType UserType;
        
        /// <summary>
        /// Runs once, before the first BillLinkView instance is created or any of its static
        /// members is read. All five types are created before any property is registered, because
        /// the complex properties below need UserType and ObjectTypeType to exist already. The
        /// static readonly property fields can only be assigned here.
        /// </summary>
        static BillLinkView()
        {
            #region Object Types
            // Arguments are the dynamic type name, the base type, no implementing CLR type, no
            // flags, and the table alias. The other four types follow the same pattern with their
            // own base type and alias.
            BillLinkViewType = new DynamicObjectType(
                                "BillLinkView" /*dynamic type name*/,
                                IdViewType /*base type*/,
                                null /*implement type*/,
                                DataEntityTypeFlag.None,
                                new DataEntityTypeAttribute() { Alias = "T_MFG_BILLLINK" }
                                                        );

            LinkEntityType = new DynamicObjectType(
                                "LinkEntity" /*dynamic type name*/,
                                IdViewType /*base type*/,
                                null /*implement type*/,
                                DataEntityTypeFlag.None,
                                new DataEntityTypeAttribute() { Alias = "T_MFG_BILLLINKENTRY" }
                                                        );

            MrpLinkPropertyType = new DynamicObjectType(
                                "MrpLinkProperty" /*dynamic type name*/,
                                IdViewType /*base type*/,
                                null /*implement type*/,
                                DataEntityTypeFlag.None,
                                new DataEntityTypeAttribute() { Alias = "T_MFG_MRPLINKPROPERTY" }
                                                        );

            ObjectTypeType = new DynamicObjectType(
                                "ObjectType" /*dynamic type name*/,
                                NameView.NameViewType /*base type*/,
                                null /*implement type*/,
                                DataEntityTypeFlag.None,
                                new DataEntityTypeAttribute() { Alias = "T_META_OBJECTTYPE" }
                                                        );

            UserType = new DynamicObjectType(
                                "User" /*dynamic type name*/,
                                IdViewType /*base type*/,
                                null /*implement type*/,
                                DataEntityTypeFlag.None,
                                new DataEntityTypeAttribute() { Alias = "T_SEC_user" }
                                                        );
            #endregion Object Types

            #region Object Type BillLinkView
                    
            // Each simple property pairs a property name and CLR type with the database column
            // given as Alias. Declaring DateTime? lets the value stay empty, so ApproveDate reads
            // back as null until a date is stored.
            ApproveDateProperty = BillLinkViewType.RegisterSimpleProperty(
                                "ApproveDate",/*property name*/
                                typeof(DateTime?)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FAPPROVEDATE" }   /*db column name*/
                                                                 );
                    
            // Reference to a user record. DbIgnoreAttribute gives it no column of its own; the
            // user key is held separately in ApproverId_Id on column FAPPROVERID. Canceller,
            // creator, modifier and both form references use the same reference-plus-key pairing.
            ApproverIdProperty = BillLinkViewType.RegisterComplexProperty(
                                "ApproverId",/*property name*/
                                UserType,/*object type*/
                                false,  /*flex field*/
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            // Declared as long, so the matching getter's unboxing cast expects a boxed Int64 in
            // the entity.
            ApproverId_IdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "ApproverId_Id",/*property name*/
                                typeof(long)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FAPPROVERID" }   /*db column name*/
                                                                 );
                    
            // Bill number held as a plain string in column FBILLNO, with no reference object
            // attached.
            BillNoProperty = BillLinkViewType.RegisterSimpleProperty(
                                "BillNo",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FBILLNO" }   /*db column name*/
                                                                 );
                    
            // Nullable date like ApproveDate, so an entity with no cancel date reads back as null.
            CancelDateProperty = BillLinkViewType.RegisterSimpleProperty(
                                "CancelDate",/*property name*/
                                typeof(DateTime?)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FCANCELDATE" }   /*db column name*/
                                                                 );
                    
            // Canceller reference, typed by the shared UserType; its key is stored in CANCELER_Id
            // on column FCANCELER.
            CANCELERProperty = BillLinkViewType.RegisterComplexProperty(
                                "CANCELER",/*property name*/
                                UserType,/*object type*/
                                false,  /*flex field*/
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            CANCELER_IdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "CANCELER_Id",/*property name*/
                                typeof(long)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FCANCELER" }   /*db column name*/
                                                                 );
                    
            // Cancel state kept as a string, not an enum or bool, so any string value passes
            // through these accessors unchanged.
            CancelStatusProperty = BillLinkViewType.RegisterSimpleProperty(
                                "CancelStatus",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FCANCELSTATUS" }   /*db column name*/
                                                                 );
                    
            CreateDateProperty = BillLinkViewType.RegisterSimpleProperty(
                                "CreateDate",/*property name*/
                                typeof(DateTime?)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FCREATEDATE" }   /*db column name*/
                                                                 );
                    
            // Creator reference, again typed by UserType, with its long key in CreatorId_Id on
            // column FCREATORID.
            CreatorIdProperty = BillLinkViewType.RegisterComplexProperty(
                                "CreatorId",/*property name*/
                                UserType,/*object type*/
                                false,  /*flex field*/
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            CreatorId_IdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "CreatorId_Id",/*property name*/
                                typeof(long)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FCREATORID" }   /*db column name*/
                                                                 );
                    
            // Only simple property here that carries a DbIgnoreAttribute alongside its column
            // alias. Its CLR type is LocaleValue while the is-locale flag passed here stays false.
            DescriptionProperty = BillLinkViewType.RegisterSimpleProperty(
                                "Description",/*property name*/
                                typeof(LocaleValue)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FDESCRIPTION" }  ,
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            // Document state kept as a string, in the same style as CancelStatus.
            DocumentStatusProperty = BillLinkViewType.RegisterSimpleProperty(
                                "DocumentStatus",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FDOCUMENTSTATUS" }   /*db column name*/
                                                                 );
                    
            DstFilterProperty = BillLinkViewType.RegisterSimpleProperty(
                                "DstFilter",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FDSTFILTER" }   /*db column name*/
                                                                 );
                    
            // Destination form reference typed by ObjectTypeType. Its key is a string, held in
            // DstFormId_Id on FDSTFORMID, not a long like the user keys.
            DstFormIdProperty = BillLinkViewType.RegisterComplexProperty(
                                "DstFormId",/*property name*/
                                ObjectTypeType,/*object type*/
                                false,  /*flex field*/
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            DstFormId_IdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "DstFormId_Id",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FDSTFORMID" }   /*db column name*/
                                                                 );
                    
            // Plain string column with no paired reference property, unlike SrcFormId and
            // DstFormId.
            FFormIdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "FFormId",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FFORMID" }   /*db column name*/
                                                                 );
                    
            // Registers the entry collection under the name LinkEntity with LinkEntityType as its
            // row type. LinkEntityList later wraps the DynamicObjectCollection this property
            // returns.
            LinkEntityListProperty = BillLinkViewType.RegisterCollectionProperty("LinkEntity",
                                LinkEntityType	/*entry type*/
                                                                 );
                    
            // Modifier reference on UserType, paired with the long key ModifierId_Id on column
            // FMODIFIERID.
            ModifierIdProperty = BillLinkViewType.RegisterComplexProperty(
                                "ModifierId",/*property name*/
                                UserType,/*object type*/
                                false,  /*flex field*/
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            ModifierId_IdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "ModifierId_Id",/*property name*/
                                typeof(long)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FMODIFIERID" }   /*db column name*/
                                                                 );
                    
            ModifyDateProperty = BillLinkViewType.RegisterSimpleProperty(
                                "ModifyDate",/*property name*/
                                typeof(DateTime?)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FMODIFYDATE" }   /*db column name*/
                                                                 );
                    
            // Second entry collection, named MrpLinkProperty, whose rows use MrpLinkPropertyType
            // and are exposed through MrpLinkPropertyList.
            MrpLinkPropertyListProperty = BillLinkViewType.RegisterCollectionProperty("MrpLinkProperty",
                                MrpLinkPropertyType	/*entry type*/
                                                                 );
                    
            SrcControlEntityProperty = BillLinkViewType.RegisterSimpleProperty(
                                "SrcControlEntity",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FSRCCONTROLENTITY" }   /*db column name*/
                                                                 );
                    
            // Source form reference, mirroring DstFormId: an ObjectType reference with no column
            // of its own, plus the string key SrcFormId_Id on FSRCFORMID.
            SrcFormIdProperty = BillLinkViewType.RegisterComplexProperty(
                                "SrcFormId",/*property name*/
                                ObjectTypeType,/*object type*/
                                false,  /*flex field*/
                                new DbIgnoreAttribute() /*db column name*/
                                                                 );
                    
            SrcFormId_IdProperty = BillLinkViewType.RegisterSimpleProperty(
                                "SrcFormId_Id",/*property name*/
                                typeof(string)/*property type*/,
                                null /*actual type*/,
                                false /*is locale*/,
                                new SimplePropertyAttribute() { Alias = "FSRCFORMID" }   /*db column name*/
                                                                 );
                    

            #endregion Object Type BillLinkView

        }
        #endregion Object Model

        #region Constructors
        /// <summary>
        /// Single-argument form used by the implicit conversion below. Unlike the two-argument
        /// constructor it passes no form model to the base, and the collection properties later
        /// hand this.Model to their wrappers.
        /// </summary>
        public BillLinkView(DynamicObject obj)
            : base(obj)
        {
        }
        
         /// <summary>
         /// Binds the view to a form model as well as its data entity. LinkEntityList and
         /// MrpLinkPropertyList pass this.Model on to the collection wrappers they build.
         /// </summary>
         public BillLinkView(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
        {
        }  
         /// <summary>
        /// Convert DynamicObject to BillLinkView
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator BillLinkView(DynamicObject obj)
        {
            // A null object converts to null. Any other object gets a new BillLinkView on every
            // conversion, so converting one object twice gives two distinct views, each with its
            // own lazily cached collections.
            return      obj != null ? new BillLinkView(obj) : null;
        }
            #endregion Constructors
        
        #region Object Properties

        #region ApproveDate
        /// <summary>
        /// Assigned in the static constructor. The getter below uses it to read the value straight
        /// from DataEntity.
        /// </summary>
        public static readonly DynamicProperty ApproveDateProperty;

        public   System.DateTime? ApproveDate
        {
            // Casting the boxed value to DateTime? yields null when no date is stored, and the
            // date itself otherwise.
            get { return (System.DateTime? )ApproveDateProperty.GetValue(this.DataEntity); }
            // The key FApproveDate passed to the inherited SetValue is a separate string from the
            // column alias FAPPROVEDATE; it differs in case. Each setter in this file that calls
            // SetValue passes its own key of this kind together with the property and the value.
            set { this.SetValue(ApproveDateProperty,"FApproveDate", this.DataEntity,value); }
        }
        #endregion
        
        #region ApproverId
        public static readonly DynamicProperty ApproverIdProperty;
        
        /// <summary>
        /// Reads the stored user object, casts it to DynamicObject and converts it implicitly. An
        /// empty reference therefore gives null, and each read builds a new User view without a
        /// form model. No setter is declared; only ApproverId_Id is writable here.
        /// </summary>
        public  User ApproverId { get { return (User)(DynamicObject)ApproverIdProperty.GetValue(this.DataEntity); }}       
        #endregion
        
        #region ApproverId_Id
        public static readonly DynamicProperty ApproverId_IdProperty;

        public   System.Int64  ApproverId_Id
        {
            // Unboxing to Int64 requires the entity to hold a boxed long. A null value throws
            // NullReferenceException, and a boxed int throws InvalidCastException.
            get { return (System.Int64 )ApproverId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(ApproverId_IdProperty,"FApproverId", this.DataEntity,value); }
        }
        #endregion
        
        #region BillNo
        public static readonly DynamicProperty BillNoProperty;

        public   System.String BillNo
        {
            get { return (System.String )BillNoProperty.GetValue(this.DataEntity); }
            set { this.SetValue(BillNoProperty,"FBillNo", this.DataEntity,value); }
        }
        #endregion
        
        #region CancelDate
        public static readonly DynamicProperty CancelDateProperty;

        public   System.DateTime? CancelDate
        {
            get { return (System.DateTime? )CancelDateProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CancelDateProperty,"FCancelDate", this.DataEntity,value); }
        }
        #endregion
        
        #region CANCELER
        public static readonly DynamicProperty CANCELERProperty;
        
        /// <summary>
        /// Same read pattern as ApproverId, applied to the CANCELER reference: null when empty, and
        /// a new User view on each read.
        /// </summary>
        public  User CANCELER { get { return (User)(DynamicObject)CANCELERProperty.GetValue(this.DataEntity); }}       
        #endregion
        
        #region CANCELER_Id
        public static readonly DynamicProperty CANCELER_IdProperty;

        public   System.Int64  CANCELER_Id
        {
            // Same unboxing rule as ApproverId_Id: the stored value must be a non-null boxed long.
            get { return (System.Int64 )CANCELER_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CANCELER_IdProperty,"FCanceler", this.DataEntity,value); }
        }
        #endregion
        
        #region CancelStatus
        public static readonly DynamicProperty CancelStatusProperty;

        public   System.String CancelStatus
        {
            get { return (System.String )CancelStatusProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CancelStatusProperty,"FCancelStatus", this.DataEntity,value); }
        }
        #endregion
        
        #region CreateDate
        public static readonly DynamicProperty CreateDateProperty;

        public   System.DateTime? CreateDate
        {
            get { return (System.DateTime? )CreateDateProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CreateDateProperty,"FCreateDate", this.DataEntity,value); }
        }
        #endregion
        
        #region CreatorId
        public static readonly DynamicProperty CreatorIdProperty;
        
        /// <summary>
        /// Same read pattern as ApproverId, applied to the creator reference.
        /// </summary>
        public  User CreatorId { get { return (User)(DynamicObject)CreatorIdProperty.GetValue(this.DataEntity); }}       
        #endregion
        
        #region CreatorId_Id
        public static readonly DynamicProperty CreatorId_IdProperty;

        public   System.Int64  CreatorId_Id
        {
            // Same non-null boxed long requirement as the other user keys.
            get { return (System.Int64 )CreatorId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(CreatorId_IdProperty,"FCreatorId", this.DataEntity,value); }
        }
        #endregion
        
        #region Description
        public static readonly DynamicProperty DescriptionProperty;

        public   Kingdee.BOS.LocaleValue Description
        {
            get { return (Kingdee.BOS.LocaleValue )DescriptionProperty.GetValue(this.DataEntity); }
            set { this.SetValue(DescriptionProperty,"FDescription", this.DataEntity,value); }
        }
        #endregion
        
        #region DocumentStatus
        public static readonly DynamicProperty DocumentStatusProperty;

        public   System.String DocumentStatus
        {
            get { return (System.String )DocumentStatusProperty.GetValue(this.DataEntity); }
            set { this.SetValue(DocumentStatusProperty,"FDocumentStatus", this.DataEntity,value); }
        }
        #endregion
        
        #region DstFilter
        public static readonly DynamicProperty DstFilterProperty;

        public   System.String DstFilter
        {
            get { return (System.String )DstFilterProperty.GetValue(this.DataEntity); }
            set { this.SetValue(DstFilterProperty,"FDstFilter", this.DataEntity,value); }
        }
        #endregion
        
        #region DstFormId
        public static readonly DynamicProperty DstFormIdProperty;
        
        /// <summary>
        /// Converts the destination form reference into an ObjectType view whose Id is a string.
        /// The result is null when no reference object is present.
        /// </summary>
        public  ObjectType DstFormId { get { return (ObjectType)(DynamicObject)DstFormIdProperty.GetValue(this.DataEntity); }}       
        #endregion
        
        #region DstFormId_Id
        public static readonly DynamicProperty DstFormId_IdProperty;

        public   System.String DstFormId_Id
        {
            // A string cast of an empty value returns null instead of throwing, so the string
            // getters in this file need no null guard.
            get { return (System.String )DstFormId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(DstFormId_IdProperty,"FDstFormId", this.DataEntity,value); }
        }
        #endregion
        
        #region FFormId
        public static readonly DynamicProperty FFormIdProperty;

        public   System.String FFormId
        {
            get { return (System.String )FFormIdProperty.GetValue(this.DataEntity); }
            // This setter writes through FFormIdProperty.SetValue directly instead of the
            // inherited SetValue, so no field key is passed for FFormId.
            set {FFormIdProperty.SetValue(this.DataEntity,value); }
        }
        #endregion
        
        #region LinkEntityList
        public static readonly DynamicProperty LinkEntityListProperty;

        /// <summary>
        /// Cache for the wrapper built on the first read of LinkEntityList; it stays null until
        /// then.
        /// </summary>
        private DynamicObjectViewCollection<BillLinkView.LinkEntity>  _LinkEntityList;
                    
        public   DynamicObjectViewCollection<BillLinkView.LinkEntity>  LinkEntityList
        {
            get { 
            // The ?? operator builds the wrapper only once per BillLinkView instance. It uses the
            // form model, the entry key FEntity, and the collection read from DataEntity at that
            // moment. Later reads return the same wrapper even if the entity's collection object
            // has since been replaced.
            _LinkEntityList = _LinkEntityList ?? (new DynamicObjectViewCollection4Model<BillLinkView.LinkEntity> (this.Model,"FEntity",((DynamicObjectCollection)LinkEntityListProperty.GetValue(this.DataEntity)))); 
                return _LinkEntityList;}
        }
        #endregion
        
        #region ModifierId
        public static readonly DynamicProperty ModifierIdProperty;
        
        /// <summary>
        /// Same read pattern as ApproverId, applied to the modifier reference.
        /// </summary>
        public  User ModifierId { get { return (User)(DynamicObject)ModifierIdProperty.GetValue(this.DataEntity); }}       
        #endregion
        
        #region ModifierId_Id
        public static readonly DynamicProperty ModifierId_IdProperty;

        public   System.Int64  ModifierId_Id
        {
            // Same non-null boxed long requirement as the other user keys.
            get { return (System.Int64 )ModifierId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(ModifierId_IdProperty,"FModifierId", this.DataEntity,value); }
        }
        #endregion
        
        #region ModifyDate
        public static readonly DynamicProperty ModifyDateProperty;

        public   System.DateTime? ModifyDate
        {
            get { return (System.DateTime? )ModifyDateProperty.GetValue(this.DataEntity); }
            set { this.SetValue(ModifyDateProperty,"FModifyDate", this.DataEntity,value); }
        }
        #endregion
        
        #region MrpLinkPropertyList
        public static readonly DynamicProperty MrpLinkPropertyListProperty;

        /// <summary>
        /// Cache for the MrpLinkPropertyList wrapper; it stays null until the first read.
        /// </summary>
        private DynamicObjectViewCollection<BillLinkView.MrpLinkProperty>  _MrpLinkPropertyList;
                    
        public   DynamicObjectViewCollection<BillLinkView.MrpLinkProperty>  MrpLinkPropertyList
        {
            get { 
            // Built once, like LinkEntityList, but over the MrpLinkProperty collection and with
            // the entry key FMrpPropEntity.
            _MrpLinkPropertyList = _MrpLinkPropertyList ?? (new DynamicObjectViewCollection4Model<BillLinkView.MrpLinkProperty> (this.Model,"FMrpPropEntity",((DynamicObjectCollection)MrpLinkPropertyListProperty.GetValue(this.DataEntity)))); 
                return _MrpLinkPropertyList;}
        }
        #endregion
        
        #region SrcControlEntity
        public static readonly DynamicProperty SrcControlEntityProperty;

        public   System.String SrcControlEntity
        {
            get { return (System.String )SrcControlEntityProperty.GetValue(this.DataEntity); }
            set { this.SetValue(SrcControlEntityProperty,"FSrcControlEntity", this.DataEntity,value); }
        }
        #endregion
        
        #region SrcFormId
        public static readonly DynamicProperty SrcFormIdProperty;
        
        /// <summary>
        /// Same conversion as DstFormId, applied to the source form reference: null when no
        /// reference object is present.
        /// </summary>
        public  ObjectType SrcFormId { get { return (ObjectType)(DynamicObject)SrcFormIdProperty.GetValue(this.DataEntity); }}       
        #endregion
        
        #region SrcFormId_Id
        public static readonly DynamicProperty SrcFormId_IdProperty;

        public   System.String SrcFormId_Id
        {
            // The string key here matches the ObjectType Id type, in contrast to the long keys
            // used for user references.
            get { return (System.String )SrcFormId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(SrcFormId_IdProperty,"FSrcFormId", this.DataEntity,value); }
        }
        #endregion


        #endregion Object Properties

        #region Nested Types 


        
        /// <summary>
        /// Typed view over one row of LinkEntityType. Each row carries source and destination
        /// entity keys and names, source and destination field keys and names, a MapType string and
        /// an integer Seq.
        /// </summary>
        public class LinkEntity :IdView
        {
            #region Object Model
            /// <summary>
            /// Runs when LinkEntity is first used. Reading BillLinkView.LinkEntityType first
            /// triggers the outer static constructor, so the type exists before these properties
            /// are added. Until LinkEntity itself has been used, LinkEntityType has none of these
            /// fields.
            /// </summary>
            static LinkEntity()
            {
                DstEntityKeyProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "DstEntityKey",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FDSTENTITYKEY" }   /*db column name*/
                                                                     );

                DstEntityNameProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "DstEntityName",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FDSTENTITYNAME" }   /*db column name*/
                                                                     );

                DstFieldKeyProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "DstFieldKey",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FDSTFIELDKEY" }   /*db column name*/
                                                                     );

                DstFieldNameProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "DstFieldName",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FDSTFIELDNAME" }   /*db column name*/
                                                                     );

                MapTypeProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "MapType",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FMAPTYPE" }   /*db column name*/
                                                                     );

                // Seq is the only int field on the row. Its alias FSeq is mixed case, while every
                // other alias in this class is upper case.
                SeqProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "Seq",/*property name*/
                                    typeof(int)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FSeq" }   /*db column name*/
                                                                     );

                SrcEntityKeyProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "SrcEntityKey",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FSRCENTITYKEY" }   /*db column name*/
                                                                     );

                SrcEntityNameProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "SrcEntityName",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FSRCENTITYNAME" }   /*db column name*/
                                                                     );

                SrcFieldKeyProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "SrcFieldKey",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FSRCFIELDKEY" }   /*db column name*/
                                                                     );

                SrcFieldNameProperty = BillLinkView.LinkEntityType.RegisterSimpleProperty(
                                    "SrcFieldName",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FSRCFIELDNAME" }   /*db column name*/
                                                                     );
            }
            #endregion Object Model

            #region Constructors
            /// <summary>
            /// Used by the implicit conversion, so rows converted from a DynamicObject carry no
            /// form model.
            /// </summary>
            public LinkEntity(DynamicObject obj)
                : base(obj)
            {
            }

            /// <summary>
            /// Model-bound form of the row view, matching the outer two-argument constructor.
            /// </summary>
            public LinkEntity(IDynamicFormModel model, DynamicObject dataEntity)
                : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Convert DynamicObject to LinkEntity
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public static implicit operator LinkEntity(DynamicObject obj)
            {
                // Same rule as the outer conversion: null gives null, and any other object gets a
                // new LinkEntity view.
                return obj != null ? new LinkEntity(obj) : null;
            }
            #endregion Constructors

            #region Properties
            #region DstEntityKey
            public static readonly DynamicProperty DstEntityKeyProperty;

            public System.String DstEntityKey
            {
                get { return (System.String)DstEntityKeyProperty.GetValue(this.DataEntity); }
                // Passes the key FDstEntityKey to the inherited SetValue, following the same
                // pattern as the header setters.
                set { this.SetValue(DstEntityKeyProperty, "FDstEntityKey", this.DataEntity, value); }
            }
            #endregion

            #region DstEntityName
            public static readonly DynamicProperty DstEntityNameProperty;

            public System.String DstEntityName
            {
                get { return (System.String)DstEntityNameProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DstEntityNameProperty, "FDstEntityName", this.DataEntity, value); }
            }
            #endregion

            #region DstFieldKey
            public static readonly DynamicProperty DstFieldKeyProperty;

            public System.String DstFieldKey
            {
                get { return (System.String)DstFieldKeyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DstFieldKeyProperty, "FDstFieldKey", this.DataEntity, value); }
            }
            #endregion

            #region DstFieldName
            public static readonly DynamicProperty DstFieldNameProperty;

            public System.String DstFieldName
            {
                get { return (System.String)DstFieldNameProperty.GetValue(this.DataEntity); }
                set { this.SetValue(DstFieldNameProperty, "FDstFieldName", this.DataEntity, value); }
            }
            #endregion

            #region MapType
            public static readonly DynamicProperty MapTypeProperty;

            public System.String MapType
            {
                get { return (System.String)MapTypeProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MapTypeProperty, "FMapType", this.DataEntity, value); }
            }
            #endregion

            #region Seq
            public static readonly DynamicProperty SeqProperty;

            public System.Int32 Seq
            {
                // Unboxing to Int32 requires a stored int, so a null Seq throws instead of
                // returning zero.
                get { return (System.Int32)SeqProperty.GetValue(this.DataEntity); }
                // Like FFormId, Seq bypasses the inherited SetValue and writes to the entity
                // directly, with no field key.
                set { SeqProperty.SetValue(this.DataEntity, value); }
            }
            #endregion

            #region SrcEntityKey
            public static readonly DynamicProperty SrcEntityKeyProperty;

            public System.String SrcEntityKey
            {
                get { return (System.String)SrcEntityKeyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SrcEntityKeyProperty, "FSrcEntityKey", this.DataEntity, value); }
            }
            #endregion

            #region SrcEntityName
            public static readonly DynamicProperty SrcEntityNameProperty;

            public System.String SrcEntityName
            {
                get { return (System.String)SrcEntityNameProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SrcEntityNameProperty, "FSrcEntityName", this.DataEntity, value); }
            }
            #endregion

            #region SrcFieldKey
            public static readonly DynamicProperty SrcFieldKeyProperty;

            public System.String SrcFieldKey
            {
                get { return (System.String)SrcFieldKeyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SrcFieldKeyProperty, "FSrcFieldKey", this.DataEntity, value); }
            }
            #endregion

            #region SrcFieldName
            public static readonly DynamicProperty SrcFieldNameProperty;

            public System.String SrcFieldName
            {
                get { return (System.String)SrcFieldNameProperty.GetValue(this.DataEntity); }
                set { this.SetValue(SrcFieldNameProperty, "FSrcFieldName", this.DataEntity, value); }
            }
            #endregion
            #endregion
        }
        
        
        /// <summary>
        /// Typed view over one row of MrpLinkPropertyType, holding a CanBuildLink flag and an
        /// MrpDataPolicy string.
        /// </summary>
        public class MrpLinkProperty :IdView
        {
            #region Object Model
            /// <summary>
            /// Same trigger rule as LinkEntity: reading BillLinkView.MrpLinkPropertyType runs the
            /// outer static constructor first, and these two fields exist only after
            /// MrpLinkProperty has been used.
            /// </summary>
            static MrpLinkProperty()
            {
                // CanBuildLink is typed bool but declared with a fixed-length string DbType, so
                // its column type differs from its CLR type. No conversion between the two happens
                // in this class.
                CanBuildLinkProperty = BillLinkView.MrpLinkPropertyType.RegisterSimpleProperty(
                                    "CanBuildLink",/*property name*/
                                    typeof(bool)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FCANBUILDLINK", DbType = System.Data.DbType.StringFixedLength }   /*db column name*/
                                                                     );

                MrpDataPolicyProperty = BillLinkView.MrpLinkPropertyType.RegisterSimpleProperty(
                                    "MrpDataPolicy",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FMRPDATAPOLICY" }   /*db column name*/
                                                                     );
            }
            #endregion Object Model

            #region Constructors
            public MrpLinkProperty(DynamicObject obj)
                : base(obj)
            {
            }

            public MrpLinkProperty(IDynamicFormModel model, DynamicObject dataEntity)
                : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Convert DynamicObject to MrpLinkProperty
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public static implicit operator MrpLinkProperty(DynamicObject obj)
            {
                // Null gives null; any other object gets a new MrpLinkProperty view without a form
                // model.
                return obj != null ? new MrpLinkProperty(obj) : null;
            }
            #endregion Constructors

            #region Properties
            #region CanBuildLink
            public static readonly DynamicProperty CanBuildLinkProperty;

            public System.Boolean CanBuildLink
            {
                // Unboxing to Boolean requires the entity to hold a bool; a null value or a stored
                // string would throw.
                get { return (System.Boolean)CanBuildLinkProperty.GetValue(this.DataEntity); }
                set { this.SetValue(CanBuildLinkProperty, "FCanBuildLink", this.DataEntity, value); }
            }
            #endregion

            #region MrpDataPolicy
            public static readonly DynamicProperty MrpDataPolicyProperty;

            public System.String MrpDataPolicy
            {
                // A string policy value; no check of its content is made here.
                get { return (System.String)MrpDataPolicyProperty.GetValue(this.DataEntity); }
                set { this.SetValue(MrpDataPolicyProperty, "FMrpDataPolicy", this.DataEntity, value); }
            }
            #endregion
            #endregion
        }
        
        
        /// <summary>
        /// Read-only view for the SrcFormId and DstFormId references. It derives from NameView
        /// instead of IdView and exposes a string Id.
        /// </summary>
        public class ObjectType :NameView
        {
            #region Object Model
            /// <summary>
            /// Registers Id on ObjectTypeType the first time ObjectType is used. The outer static
            /// constructor has already run at that point because ObjectTypeType is read.
            /// </summary>
            static ObjectType()
            {
                // Id is the only property in this file whose SimplePropertyAttribute is
                // constructed with the argument true. Its string type matches the keys
                // SrcFormId_Id and DstFormId_Id.
                IdProperty = BillLinkView.ObjectTypeType.RegisterSimpleProperty(
                                    "Id",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute(true) { Alias = "FID" }   /*db column name*/
                                                                     );
            }
            #endregion Object Model

            #region Constructors
            /// <summary>
            /// ObjectType declares no constructor that takes a form model, unlike the other views
            /// in this file.
            /// </summary>
            public ObjectType(DynamicObject obj)
                : base(obj)
            {
            }

            /// <summary>
            /// Convert DynamicObject to ObjectType
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public static implicit operator ObjectType(DynamicObject obj)
            {
                // Null gives null; any other object gets a new ObjectType view.
                return obj != null ? new ObjectType(obj) : null;
            }
            #endregion Constructors

            #region Properties
            #region Id
            public static readonly DynamicProperty IdProperty;

            public System.String Id
            {
                // Getter only, so Id cannot be written through this view.
                get { return (System.String)IdProperty.GetValue(this.DataEntity); }
            }
            #endregion
            #endregion
        }
        
        
        /// <summary>
        /// Read-only view of a referenced user, shared by all four user reference properties and
        /// exposing only Name.
        /// </summary>
        public class User :IdView
        {
            #region Object Model
            static User()
            {
                // Registers Name on column FNAME of UserType, the type whose table alias is
                // T_SEC_user.
                NameProperty = BillLinkView.UserType.RegisterSimpleProperty(
                                    "Name",/*property name*/
                                    typeof(string)/*property type*/,
                                    null /*actual type*/,
                                    false /*is locale*/,
                                    new SimplePropertyAttribute() { Alias = "FNAME" }   /*db column name*/
                                                                     );
            }
            #endregion Object Model

            #region Constructors
            public User(DynamicObject obj)
                : base(obj)
            {
            }

            /// <summary>
            /// Convert DynamicObject to User
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public static implicit operator User(DynamicObject obj)
            {
                // Null gives null; any other object gets a new User view. This conversion is what
                // the outer reference getters rely on.
                return obj != null ? new User(obj) : null;
            }
            #endregion Constructors

            #region Properties
            #region Name
            public static readonly DynamicProperty NameProperty;

            public System.String Name
            {
                // Getter only; a missing name reads as null through the string cast.
                get { return (System.String)NameProperty.GetValue(this.DataEntity); }
            }
            #endregion
            #endregion
        }
        

        #endregion Nested Types

    }
}
