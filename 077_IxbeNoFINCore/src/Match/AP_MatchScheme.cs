/*
 * Gives typed access to a match-scheme record held in a Kingdee BOS DynamicObject, with nested
 * view classes for the field-config, match-bill, two entry-row and user records it refers to. Six
 * static DynamicObjectType instances each carry a table alias. Static field initializers register
 * properties onto them, and each C# property reads or writes the wrapped DataEntity through its
 * DynamicProperty. References come in pairs: a property marked DbIgnoreAttribute that returns a
 * wrapper, and an Int64 _Id property mapped to the stored column. The two entry collections are
 * wrapped lazily against the form model, and implicit operators let any DynamicObject stand in for
 * its wrapper.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;



namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// AP_MatchScheme
    /// </summary>
    [Serializable]
	public class AP_MatchScheme : NameNumberView
	{
        /// <summary>
        /// Header type for the scheme, mapped to T_AP_MatchScheme and built on
        /// NameNumberView.NameNumberViewType; every top-level property below registers onto it.
        /// These type fields must stay declared above the property fields: C# runs a class's static
        /// initializers in textual order, so a type field placed later would still be null when a
        /// property tried to register on it.
        /// </summary>
        protected static readonly DynamicObjectType AP_MatchSchemeType = new DynamicObjectType("AP_MatchScheme", NameNumberView.NameNumberViewType, null, (Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag)0, new object[]{(object) new DataEntityTypeAttribute(){Alias = "T_AP_MatchScheme"}});
        /// <summary>
        /// Type for field-config records (alias T_AP_FieldConfig); only the nested AP_FieldConfig
        /// registers properties on it, and the FFieldId reference on FMatchEntry rows points to it.
        /// </summary>
        protected static readonly DynamicObjectType AP_FieldConfigType = new DynamicObjectType("AP_FieldConfig", NameNumberView.NameNumberViewType, null, (Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag)0, new object[]{(object) new DataEntityTypeAttribute(){Alias = "T_AP_FieldConfig"}});
        /// <summary>
        /// Type for match-bill records (alias T_AP_MatchBill), filled by the nested AP_MatchBill
        /// and referenced from each AP_MatchSchemeEntry row through FMatchBillId.
        /// </summary>
        protected static readonly DynamicObjectType AP_MatchBillType = new DynamicObjectType("AP_MatchBill", NameNumberView.NameNumberViewType, null, (Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag)0, new object[]{(object) new DataEntityTypeAttribute(){Alias = "T_AP_MatchBill"}});
        /// <summary>
        /// Row type of the AP_MatchSchemeEntry collection; built on IdView.IdViewType rather than
        /// the name-number base, matching the nested AP_MatchSchemeEntry class deriving from
        /// IdView.
        /// </summary>
        protected static readonly DynamicObjectType AP_MatchSchemeEntryType = new DynamicObjectType("AP_MatchSchemeEntry", IdView.IdViewType, null, (Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag)0, new object[]{(object) new DataEntityTypeAttribute(){Alias = "T_AP_MatchSchemeEntry"}});
        /// <summary>
        /// Row type of the FMatchEntry collection; its type name FMatchEntry differs from its table
        /// alias t_AP_MustMatchEntry, so the two must be searched for separately.
        /// </summary>
        protected static readonly DynamicObjectType FMatchEntryType = new DynamicObjectType("FMatchEntry", IdView.IdViewType, null, (Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag)0, new object[]{(object) new DataEntityTypeAttribute(){Alias = "t_AP_MustMatchEntry"}});
        /// <summary>
        /// One type shared by all four user references (creator, auditor, forbidder, modifier); the
        /// nested User class registers its Name property on it.
        /// </summary>
        protected static readonly DynamicObjectType UserType = new DynamicObjectType("User", IdView.IdViewType, null, (Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag)0, new object[]{(object) new DataEntityTypeAttribute(){Alias = "T_SEC_user"}});

		
		
		
        /// <summary>
		/// Construction
		/// </summary>
		/// <param name="obj">DynamicObject</param>
		public AP_MatchScheme(DynamicObject obj) : base(obj)
		{
		}
	
        /// <summary>
		/// Construction
		/// </summary>
		/// <param name="model">DynamicFormModel</param>
		/// <param name="dataEntity">DynamicObject</param>
		public AP_MatchScheme(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
		{
		}
	
		/// <summary>
        /// Implicit converter
        /// </summary>
        /// <param name="obj">DynamicObject</param>
        /// <returns>Object of Type AP_MatchScheme</returns>
	    public static implicit operator AP_MatchScheme(DynamicObject obj)
		{
		    // Null maps to null, so a missing DynamicObject passes through a conversion unchanged.
		    // Otherwise each conversion builds a new wrapper through the model-less constructor,
		    // so converting the same object twice gives two distinct wrappers over one shared
		    // DynamicObject.
		    if(obj == null) return null;
            return new AP_MatchScheme(obj);
        }
        
        
		
		/// <summary>
		/// Registers the first entry collection under the property name AP_MatchSchemeEntry, with
		/// AP_MatchSchemeEntryType as its row type.
		/// </summary>
		public static readonly DynamicProperty AP_MatchSchemeEntryListProperty = AP_MatchSchemeType.RegisterCollectionProperty("AP_MatchSchemeEntry", AP_MatchSchemeEntryType, null);
        /// <summary>
        /// Cached wrapper, created on the first read of AP_MatchSchemeEntryList and reused for the
        /// life of this object.
        /// </summary>
        private DynamicObjectViewCollection<AP_MatchScheme.AP_MatchSchemeEntry> _AP_MatchSchemeEntryList;
        public DynamicObjectViewCollection<AP_MatchScheme.AP_MatchSchemeEntry> AP_MatchSchemeEntryList
        {
	        get
	        {
			    // The ?? builds the wrapper only once, from this.Model, the field key
			    // FAP_MatchSchemeEntry (not the registered property name) and the
			    // DynamicObjectCollection in DataEntity at that moment. Later reads return the
			    // cached wrapper even if DataEntity's collection has since been replaced.
			    _AP_MatchSchemeEntryList = _AP_MatchSchemeEntryList??new Kingdee.BOS.Core.Util.DynamicObjectViewCollection4Model<AP_MatchScheme.AP_MatchSchemeEntry>(this.Model, "FAP_MatchSchemeEntry", (DynamicObjectCollection)AP_MatchSchemeEntryListProperty.GetValue(DataEntity));
			    return _AP_MatchSchemeEntryList;
	        }
        }
        
        
		
		/// <summary>
		/// Nullable DateTime, so an unset creation date reads back as null instead of failing the
		/// cast.
		/// </summary>
		public static readonly DynamicProperty CreateDateProperty = AP_MatchSchemeType.RegisterSimpleProperty("CreateDate", typeof(DateTime?), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FCREATEDATE"}});
        public DateTime? CreateDate
        {
	        get {return (DateTime?)CreateDateProperty.GetValue(this.DataEntity); }
	        // Setters go through the base SetValue with a field key as well as the
	        // DynamicProperty. The key here is FCreateDate in mixed case, not the column alias
	        // FCREATEDATE; the call receives the key, not the alias.
	        set { this.SetValue(CreateDateProperty,"FCreateDate",this.DataEntity,value);}
        }
        
        
        
		
		/// <summary>
		/// Reference half of the creator pair. It carries DbIgnoreAttribute and has no setter; the
		/// writable half is CreatorId_Id, mapped to column FCREATORID.
		/// </summary>
		public static readonly DynamicProperty CreatorIdProperty = AP_MatchSchemeType.RegisterComplexProperty("CreatorId", UserType, false, new object[]{(object) new DbIgnoreAttribute()});
        public AP_MatchScheme.User CreatorId
        {
	        // Casts the stored value to DynamicObject and lets the User implicit operator wrap it,
	        // so a null reference value returns null rather than an empty wrapper.
	        get {return (AP_MatchScheme.User)((DynamicObject)CreatorIdProperty.GetValue(this.DataEntity)); }
        }
        
        
		
		public static readonly DynamicProperty CreatorId_IdProperty = AP_MatchSchemeType.RegisterSimpleProperty("CreatorId_Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FCREATORID"}});
        public Int64 CreatorId_Id
        {
	        // Unboxing cast: the stored value must be a boxed Int64, and a null value throws
	        // instead of reading as zero. The same holds for every Int64 and Boolean getter in
	        // this file.
	        get {return (Int64)CreatorId_IdProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(CreatorId_IdProperty,"FCreatorId",this.DataEntity,value);}
        }
        
        
		
		/// <summary>
		/// Localized text. It carries both the FDESCRIPTION alias and DbIgnoreAttribute, the same
		/// marker the reference properties use.
		/// </summary>
		public static readonly DynamicProperty DescriptionProperty = AP_MatchSchemeType.RegisterSimpleProperty("Description", typeof(Kingdee.BOS.LocaleValue), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FDESCRIPTION"}, (object) new DbIgnoreAttribute()});
        public Kingdee.BOS.LocaleValue Description
        {
	        get {return (Kingdee.BOS.LocaleValue)DescriptionProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(DescriptionProperty,"FDescription",this.DataEntity,value);}
        }
        
        
		
		/// <summary>
		/// Status kept as a plain string; this class checks no allowed values, so any string passes
		/// through the setter.
		/// </summary>
		public static readonly DynamicProperty DocumentStatusProperty = AP_MatchSchemeType.RegisterSimpleProperty("DocumentStatus", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FDOCUMENTSTATUS"}});
        public String DocumentStatus
        {
	        get {return (String)DocumentStatusProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(DocumentStatusProperty,"FDocumentStatus",this.DataEntity,value);}
        }
        
        
		
		/// <summary>
		/// Nullable like CreateDate; the field key and the column alias are both FAUDITDATE.
		/// </summary>
		public static readonly DynamicProperty FAUDITDATEProperty = AP_MatchSchemeType.RegisterSimpleProperty("FAUDITDATE", typeof(DateTime?), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FAUDITDATE"}});
        public DateTime? FAUDITDATE
        {
	        get {return (DateTime?)FAUDITDATEProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(FAUDITDATEProperty,"FAUDITDATE",this.DataEntity,value);}
        }
        
        
        
		
		/// <summary>
		/// Auditor reference, following the CreatorId pattern: a read-only wrapper here, with the
		/// key stored through FAUDITORID_Id.
		/// </summary>
		public static readonly DynamicProperty FAUDITORIDProperty = AP_MatchSchemeType.RegisterComplexProperty("FAUDITORID", UserType, false, new object[]{(object) new DbIgnoreAttribute()});
        public AP_MatchScheme.User FAUDITORID
        {
	        // Same wrapping as CreatorId; null when the stored reference value is null.
	        get {return (AP_MatchScheme.User)((DynamicObject)FAUDITORIDProperty.GetValue(this.DataEntity)); }
        }
        
        
		
		public static readonly DynamicProperty FAUDITORID_IdProperty = AP_MatchSchemeType.RegisterSimpleProperty("FAUDITORID_Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FAUDITORID"}});
        public Int64 FAUDITORID_Id
        {
	        get {return (Int64)FAUDITORID_IdProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(FAUDITORID_IdProperty,"FAUDITORID",this.DataEntity,value);}
        }
        
        
		
		public static readonly DynamicProperty FDateOrderByProperty = AP_MatchSchemeType.RegisterSimpleProperty("FDateOrderBy", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FDATEORDERBY"}});
        public String FDateOrderBy
        {
	        get {return (String)FDateOrderByProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(FDateOrderByProperty,"FDateOrderBy",this.DataEntity,value);}
        }
        
        
		
		/// <summary>
		/// Boolean to callers but declared with DbType.StringFixedLength, so the column holds a
		/// fixed-length string. Every Boolean property in this file is mapped this way.
		/// </summary>
		public static readonly DynamicProperty FIsDefaultSchemeProperty = AP_MatchSchemeType.RegisterSimpleProperty("FIsDefaultScheme", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISDEFAULTSCHEME", DbType = System.Data.DbType.StringFixedLength}});
        public Boolean FIsDefaultScheme
        {
	        get {return (Boolean)FIsDefaultSchemeProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(FIsDefaultSchemeProperty,"FIsDefaultScheme",this.DataEntity,value);}
        }
        
        
		
		/// <summary>
		/// Second collection, registered under FMatchEntry with FMatchEntryType rows. Unlike
		/// AP_MatchSchemeEntry, its property name matches the field key its getter passes to the
		/// model wrapper.
		/// </summary>
		public static readonly DynamicProperty FMatchEntryListProperty = AP_MatchSchemeType.RegisterCollectionProperty("FMatchEntry", FMatchEntryType, null);
        private DynamicObjectViewCollection<AP_MatchScheme.FMatchEntry> _FMatchEntryList;
        public DynamicObjectViewCollection<AP_MatchScheme.FMatchEntry> FMatchEntryList
        {
	        get
	        {
			    // Same cache-once pattern as AP_MatchSchemeEntryList, using this.Model and the
			    // field key FMatchEntry.
			    _FMatchEntryList = _FMatchEntryList??new Kingdee.BOS.Core.Util.DynamicObjectViewCollection4Model<AP_MatchScheme.FMatchEntry>(this.Model, "FMatchEntry", (DynamicObjectCollection)FMatchEntryListProperty.GetValue(DataEntity));
			    return _FMatchEntryList;
	        }
        }
        
        
		
		public static readonly DynamicProperty FMatchTypeProperty = AP_MatchSchemeType.RegisterSimpleProperty("FMatchType", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FMATCHTYPE"}});
        public String FMatchType
        {
	        get {return (String)FMatchTypeProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(FMatchTypeProperty,"FMatchType",this.DataEntity,value);}
        }
        
        
		
		public static readonly DynamicProperty FModifyDateProperty = AP_MatchSchemeType.RegisterSimpleProperty("FModifyDate", typeof(DateTime?), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FMODIFYDATE"}});
        public DateTime? FModifyDate
        {
	        get {return (DateTime?)FModifyDateProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(FModifyDateProperty,"FModifyDate",this.DataEntity,value);}
        }
        
        
		
		public static readonly DynamicProperty ForbidDateProperty = AP_MatchSchemeType.RegisterSimpleProperty("ForbidDate", typeof(DateTime?), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FFORBIDDATE"}});
        public DateTime? ForbidDate
        {
	        get {return (DateTime?)ForbidDateProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(ForbidDateProperty,"FForbidDate",this.DataEntity,value);}
        }
        
        
        
		
		/// <summary>
		/// Forbidder reference: DbIgnoreAttribute on the wrapper side, with the key held in
		/// ForbidderID_Id (column FFORBIDDERID).
		/// </summary>
		public static readonly DynamicProperty ForbidderIDProperty = AP_MatchSchemeType.RegisterComplexProperty("ForbidderID", UserType, false, new object[]{(object) new DbIgnoreAttribute()});
        public AP_MatchScheme.User ForbidderID
        {
	        // Null-preserving wrap through the User implicit operator, as for the other user
	        // references.
	        get {return (AP_MatchScheme.User)((DynamicObject)ForbidderIDProperty.GetValue(this.DataEntity)); }
        }
        
        
		
		public static readonly DynamicProperty ForbidderID_IdProperty = AP_MatchSchemeType.RegisterSimpleProperty("ForbidderID_Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FFORBIDDERID"}});
        public Int64 ForbidderID_Id
        {
	        get {return (Int64)ForbidderID_IdProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(ForbidderID_IdProperty,"FForbidderID",this.DataEntity,value);}
        }
        
        
		
		public static readonly DynamicProperty ForbidStatusProperty = AP_MatchSchemeType.RegisterSimpleProperty("ForbidStatus", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FFORBIDSTATUS"}});
        public String ForbidStatus
        {
	        get {return (String)ForbidStatusProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(ForbidStatusProperty,"FForbidStatus",this.DataEntity,value);}
        }
        
        
		
		/// <summary>
        /// 主键
		/// </summary>
		public static readonly DynamicProperty IdProperty = AP_MatchSchemeType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(true){Alias = "FMatchSchemeID"}});
        /// <summary>
		/// 主键
        /// </summary>
        public Int64 Id
        {
	        // Key column FMatchSchemeID; it is the only header property registered with the true
	        // argument to SimplePropertyAttribute.
	        get {return (Int64)IdProperty.GetValue(this.DataEntity); }
	        // Writes straight to the data entity through the DynamicProperty. The base SetValue,
	        // which every other header setter calls with a field key, is not involved.
	        set {IdProperty.SetValue(this.DataEntity, value);}
        }
        
        
        
		
		/// <summary>
		/// Modifier reference, same pair pattern; the key is written through ModifierId_Id.
		/// </summary>
		public static readonly DynamicProperty ModifierIdProperty = AP_MatchSchemeType.RegisterComplexProperty("ModifierId", UserType, false, new object[]{(object) new DbIgnoreAttribute()});
        public AP_MatchScheme.User ModifierId
        {
	        // Returns null when the modifier reference value is null.
	        get {return (AP_MatchScheme.User)((DynamicObject)ModifierIdProperty.GetValue(this.DataEntity)); }
        }
        
        
		
		public static readonly DynamicProperty ModifierId_IdProperty = AP_MatchSchemeType.RegisterSimpleProperty("ModifierId_Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FMODIFIERID"}});
        public Int64 ModifierId_Id
        {
	        get {return (Int64)ModifierId_IdProperty.GetValue(this.DataEntity); }
	        set { this.SetValue(ModifierId_IdProperty,"FModifierId",this.DataEntity,value);}
        }
        
        
    



		/// <summary>
		/// AP_FieldConfig
		/// </summary>
        [Serializable]
		public class AP_FieldConfig : NameNumberView
		{
			
			
			/// <summary>
			/// Construction
			/// </summary>
		    /// <param name="obj">DynamicObject</param>
			public AP_FieldConfig(DynamicObject obj) : base(obj)
			{
			}
		
	   	   /// <summary>
	       /// Implicit converter
	       /// </summary>
	       /// <param name="obj">DynamicObject</param>
	       /// <returns>Object of Type AP_FieldConfig</returns>
		   public static implicit operator AP_MatchScheme.AP_FieldConfig(DynamicObject obj)
			{
			    // Same null-preserving conversion as the header's; the wrapper is built without a
			    // form model.
			    if(obj == null) return null;
	            return new AP_MatchScheme.AP_FieldConfig(obj);
	        }
	        
	        
			
			/// <summary>
			/// Must-select flag kept as a String, not a Boolean, though it uses the same
			/// fixed-length string DbType as the Boolean flags. Callers compare it as text.
			/// </summary>
			public static readonly DynamicProperty FIsMustSelectProperty = AP_MatchScheme.AP_FieldConfigType.RegisterSimpleProperty("FIsMustSelect", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISMUSTSELECT", DbType = System.Data.DbType.StringFixedLength}});
	        public String FIsMustSelect
	        {
		        // Read-only: every AP_FieldConfig member has only a getter, so field-config
		        // records can be read but not changed through this wrapper.
		        get {return (String)FIsMustSelectProperty.GetValue(this.DataEntity); }
	        }
	        
	        
			
			public static readonly DynamicProperty FIsSystemDefaultProperty = AP_MatchScheme.AP_FieldConfigType.RegisterSimpleProperty("FIsSystemDefault", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISSYSTEMDEFAULT", DbType = System.Data.DbType.StringFixedLength}});
	        public Boolean FIsSystemDefault
	        {
		        // Boolean unboxing; a null stored value throws.
		        get {return (Boolean)FIsSystemDefaultProperty.GetValue(this.DataEntity); }
	        }
	        
	        
			
			/// <summary>
	        /// 主键
			/// </summary>
			public static readonly DynamicProperty IdProperty = AP_MatchScheme.AP_FieldConfigType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(true){Alias = "FID"}});
	        /// <summary>
			/// 主键
	        /// </summary>
	        public Int64 Id
	        {
		        // This key column is FID, not FMatchSchemeID as on the header.
		        get {return (Int64)IdProperty.GetValue(this.DataEntity); }
	        }
	        
	        
	    
		}


		/// <summary>
		/// AP_MatchBill
		/// </summary>
        [Serializable]
		public class AP_MatchBill : NameNumberView
		{
			
			
			/// <summary>
			/// Construction
			/// </summary>
		    /// <param name="obj">DynamicObject</param>
			public AP_MatchBill(DynamicObject obj) : base(obj)
			{
			}
		
	   	   /// <summary>
	       /// Implicit converter
	       /// </summary>
	       /// <param name="obj">DynamicObject</param>
	       /// <returns>Object of Type AP_MatchBill</returns>
		   public static implicit operator AP_MatchScheme.AP_MatchBill(DynamicObject obj)
			{
			    // Null stays null; otherwise a new model-less wrapper is built on each conversion.
			    if(obj == null) return null;
	            return new AP_MatchScheme.AP_MatchBill(obj);
	        }
	        
	        
			
			/// <summary>
	        /// 是否允许在匹配方案中编辑匹配必录项
			/// </summary>
			public static readonly DynamicProperty FIsAllowUserEditProperty = AP_MatchScheme.AP_MatchBillType.RegisterSimpleProperty("FIsAllowUserEdit", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISALLOWUSEREDIT", DbType = System.Data.DbType.StringFixedLength}});
	        /// <summary>
			/// 是否允许在匹配方案中编辑匹配必录项
	        /// </summary>
	        public Boolean FIsAllowUserEdit
	        {
		        // Read-only like AP_FieldConfig: all three AP_MatchBill members expose getters
		        // only.
		        get {return (Boolean)FIsAllowUserEditProperty.GetValue(this.DataEntity); }
	        }
	        
	        
			
			/// <summary>
	        /// 该属性为1时，新建方案时，默认勾选 否则默认不勾选
			/// </summary>
			public static readonly DynamicProperty FISDefaultAllowProperty = AP_MatchScheme.AP_MatchBillType.RegisterSimpleProperty("FISDefaultAllow", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISDEFAULTALLOW", DbType = System.Data.DbType.StringFixedLength}});
	        /// <summary>
			/// 该属性为1时，新建方案时，默认勾选 否则默认不勾选
	        /// </summary>
	        public Boolean FISDefaultAllow
	        {
		        get {return (Boolean)FISDefaultAllowProperty.GetValue(this.DataEntity); }
	        }
	        
	        
			
			/// <summary>
	        /// 主键
			/// </summary>
			public static readonly DynamicProperty IdProperty = AP_MatchScheme.AP_MatchBillType.RegisterSimpleProperty("Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(true){Alias = "FID"}});
	        /// <summary>
			/// 主键
	        /// </summary>
	        public Int64 Id
	        {
		        // Key column FID, mapped the same way as AP_FieldConfig's key.
		        get {return (Int64)IdProperty.GetValue(this.DataEntity); }
	        }
	        
	        
	    
		}


		/// <summary>
		/// AP_MatchSchemeEntry
		/// </summary>
        [Serializable]
		public class AP_MatchSchemeEntry : IdView
		{
			
			
			/// <summary>
			/// Construction
			/// </summary>
		    /// <param name="obj">DynamicObject</param>
			public AP_MatchSchemeEntry(DynamicObject obj) : base(obj)
			{
			}
	
	        /// <summary>
			/// Construction
			/// </summary>
			/// <param name="model">DynamicFormModel</param>
			/// <param name="dataEntity">DynamicObject</param>
			public AP_MatchSchemeEntry(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
			{
			}
		
	   	   /// <summary>
	       /// Implicit converter
	       /// </summary>
	       /// <param name="obj">DynamicObject</param>
	       /// <returns>Object of Type AP_MatchSchemeEntry</returns>
		   public static implicit operator AP_MatchScheme.AP_MatchSchemeEntry(DynamicObject obj)
			{
			    // Null-preserving conversion; the wrapper built here has no form model, unlike
			    // rows reached through AP_MatchSchemeEntryList.
			    if(obj == null) return null;
	            return new AP_MatchScheme.AP_MatchSchemeEntry(obj);
	        }
	        
	        
			
			/// <summary>
			/// Per-row flag over FISALLOW. It is writable, unlike the read-only flags on the match
			/// bill the row refers to.
			/// </summary>
			public static readonly DynamicProperty FIsAllowProperty = AP_MatchScheme.AP_MatchSchemeEntryType.RegisterSimpleProperty("FIsAllow", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISALLOW", DbType = System.Data.DbType.StringFixedLength}});
	        public Boolean FIsAllow
	        {
		        get {return (Boolean)FIsAllowProperty.GetValue(this.DataEntity); }
		        // Goes through the base SetValue with field key FIsAllow.
		        set { this.SetValue(FIsAllowProperty,"FIsAllow",this.DataEntity,value);}
	        }
	        
	        
			
			/// <summary>
	        /// FIsAllowEdit
			/// </summary>
			public static readonly DynamicProperty FIsAllowEditProperty = AP_MatchScheme.AP_MatchSchemeEntryType.RegisterSimpleProperty("FIsAllowEdit", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FISALLOWEDIT", DbType = System.Data.DbType.StringFixedLength}});
	        /// <summary>
			/// FIsAllowEdit
	        /// </summary>
	        public Boolean FIsAllowEdit
	        {
		        get {return (Boolean)FIsAllowEditProperty.GetValue(this.DataEntity); }
		        // Field key FIsAllowEdit matches the property name; the column alias is
		        // FISALLOWEDIT.
		        set { this.SetValue(FIsAllowEditProperty,"FIsAllowEdit",this.DataEntity,value);}
	        }
	        
	        
			
			/// <summary>
			/// Reference to the match bill for this row, typed on AP_MatchBillType. Like the
			/// header's user references, it is DbIgnore-marked, and its key lives in
			/// FMatchBillId_Id.
			/// </summary>
			public static readonly DynamicProperty FMatchBillIdProperty = AP_MatchScheme.AP_MatchSchemeEntryType.RegisterComplexProperty("FMatchBillId", AP_MatchScheme.AP_MatchBillType, false, new object[]{(object) new DbIgnoreAttribute()});
	        public AP_MatchScheme.AP_MatchBill FMatchBillId
	        {
		        // Wraps through the AP_MatchBill implicit operator; returns null when the
		        // reference value is null.
		        get {return (AP_MatchScheme.AP_MatchBill)((DynamicObject)FMatchBillIdProperty.GetValue(this.DataEntity)); }
	        }
	        
	        
			
			public static readonly DynamicProperty FMatchBillId_IdProperty = AP_MatchScheme.AP_MatchSchemeEntryType.RegisterSimpleProperty("FMatchBillId_Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FMATCHBILLID"}});
	        public Int64 FMatchBillId_Id
	        {
		        // Column FMATCHBILLID; unboxing requires a stored Int64.
		        get {return (Int64)FMatchBillId_IdProperty.GetValue(this.DataEntity); }
		        set { this.SetValue(FMatchBillId_IdProperty,"FMatchBillId",this.DataEntity,value);}
	        }
	        
	        
			
			/// <summary>
			/// String sequence id whose alias FSeqId keeps mixed case, unlike most aliases here. It
			/// is separate from the int Seq on FMatchEntry rows.
			/// </summary>
			public static readonly DynamicProperty FSeqIdProperty = AP_MatchScheme.AP_MatchSchemeEntryType.RegisterSimpleProperty("FSeqId", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FSeqId"}});
	        public String FSeqId
	        {
		        get {return (String)FSeqIdProperty.GetValue(this.DataEntity); }
		        // Any string is accepted; nothing here checks its format.
		        set { this.SetValue(FSeqIdProperty,"FSeqId",this.DataEntity,value);}
	        }
	        
	        
	    
		}


        /// <summary>
        /// Row wrapper for the FMatchEntry collection (table t_AP_MustMatchEntry). Each row pairs a
        /// field-config reference with an FMustMatch flag and an int Seq.
        /// </summary>
        [Serializable]
		public class FMatchEntry : IdView
		{
			
			
			/// <summary>
			/// Construction
			/// </summary>
		    /// <param name="obj">DynamicObject</param>
			public FMatchEntry(DynamicObject obj) : base(obj)
			{
			}
	
	        /// <summary>
			/// Construction
			/// </summary>
			/// <param name="model">DynamicFormModel</param>
			/// <param name="dataEntity">DynamicObject</param>
			public FMatchEntry(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
			{
			}
		
	   	   /// <summary>
	       /// Implicit converter
	       /// </summary>
	       /// <param name="obj">DynamicObject</param>
	       /// <returns>Object of Type FMatchEntry</returns>
		   public static implicit operator AP_MatchScheme.FMatchEntry(DynamicObject obj)
			{
			    // Null-preserving conversion into a model-less row wrapper.
			    if(obj == null) return null;
	            return new AP_MatchScheme.FMatchEntry(obj);
	        }
	        
	        
			
			/// <summary>
			/// Field-config reference typed on AP_FieldConfigType, so FFieldId returns an
			/// AP_FieldConfig wrapper; its key lives in FFieldId_Id (column FFIELDID).
			/// </summary>
			public static readonly DynamicProperty FFieldIdProperty = AP_MatchScheme.FMatchEntryType.RegisterComplexProperty("FFieldId", AP_MatchScheme.AP_FieldConfigType, false, new object[]{(object) new DbIgnoreAttribute()});
	        public AP_MatchScheme.AP_FieldConfig FFieldId
	        {
		        // Null when the reference value is null; otherwise a fresh AP_FieldConfig wrapper
		        // on each read.
		        get {return (AP_MatchScheme.AP_FieldConfig)((DynamicObject)FFieldIdProperty.GetValue(this.DataEntity)); }
	        }
	        
	        
			
			public static readonly DynamicProperty FFieldId_IdProperty = AP_MatchScheme.FMatchEntryType.RegisterSimpleProperty("FFieldId_Id", typeof(Int64), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FFIELDID"}});
	        public Int64 FFieldId_Id
	        {
		        get {return (Int64)FFieldId_IdProperty.GetValue(this.DataEntity); }
		        // Goes through the base SetValue with field key FFieldId.
		        set { this.SetValue(FFieldId_IdProperty,"FFieldId",this.DataEntity,value);}
	        }
	        
	        
			
			public static readonly DynamicProperty FMustMatchProperty = AP_MatchScheme.FMatchEntryType.RegisterSimpleProperty("FMustMatch", typeof(Boolean), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FMUSTMATCH", DbType = System.Data.DbType.StringFixedLength}});
	        public Boolean FMustMatch
	        {
		        get {return (Boolean)FMustMatchProperty.GetValue(this.DataEntity); }
		        // Boolean over a fixed-length string column, written through the base SetValue
		        // with key FMustMatch.
		        set { this.SetValue(FMustMatchProperty,"FMustMatch",this.DataEntity,value);}
	        }
	        
	        
			
			/// <summary>
			/// Row order as an int, column alias FSeq.
			/// </summary>
			public static readonly DynamicProperty SeqProperty = AP_MatchScheme.FMatchEntryType.RegisterSimpleProperty("Seq", typeof(int), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FSeq"}});
	        public int Seq
	        {
		        // The unboxing cast needs a boxed int, matching the typeof(int) registration; a
		        // boxed long or a null value throws.
		        get {return (int)SeqProperty.GetValue(this.DataEntity); }
		        // Like the header Id, this writes straight through the DynamicProperty and passes
		        // no field key to the base SetValue.
		        set {SeqProperty.SetValue(this.DataEntity, value);}
	        }
	        
	        
	    
		}


		/// <summary>
		/// 用户
		/// </summary>
        [Serializable]
		public class User : IdView
		{
			
			
			/// <summary>
			/// Construction
			/// </summary>
		    /// <param name="obj">DynamicObject</param>
			public User(DynamicObject obj) : base(obj)
			{
			}
		
	   	   /// <summary>
	       /// Implicit converter
	       /// </summary>
	       /// <param name="obj">DynamicObject</param>
	       /// <returns>Object of Type User</returns>
		   public static implicit operator AP_MatchScheme.User(DynamicObject obj)
			{
			    // Null-preserving conversion, so a null user reference stays null.
			    if(obj == null) return null;
	            return new AP_MatchScheme.User(obj);
	        }
	        
	        
			
			/// <summary>
			/// 用户名
			/// </summary>
			public static readonly DynamicProperty NameProperty = AP_MatchScheme.UserType.RegisterSimpleProperty("Name", typeof(String), null, false, new object[]{(object) new SimplePropertyAttribute(){Alias = "FNAME"}});
	        /// <summary>
			/// 用户名
	        /// </summary>
	        public String Name
	        {
		        // User exposes only Name, and only for reading; all four user references on the
		        // header resolve to this wrapper.
		        get {return (String)NameProperty.GetValue(this.DataEntity); }
	        }
	        
	        
	    
		}


    }
}
