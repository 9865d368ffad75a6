/*
 * Wraps a bill's DynamicObject in typed views so code can read and write its fields by property
 * instead of by string key. The static constructor builds one DynamicObjectType for the bill and
 * one for each nested type, then registers the bill's own fields. Each nested class registers its
 * fields on the matching shared type in its own static constructor. The nested views wrap rows of
 * the three entry collections and the customer and organization records those rows point to. Reads
 * go straight to the property, most writes pass a field key to SetValue, and collections are
 * wrapped once per instance and cached.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// <para>应收票据核销单模板</para>
    /// </summary>
    public class AR_WriteOffStencil : Kingdee.BOS.Core.Util.IdView
    {
        /// <summary>
        /// Builds the types before any field is registered, since every Register call here and in
        /// the nested classes needs them. The nested static constructors read these static fields,
        /// which makes C# run this constructor first, so the types always exist before a nested
        /// class registers anything.
        /// </summary>
        static AR_WriteOffStencil()
        {
            AR_WriteOffStencilType = new DynamicObjectType("AR_WriteOffStencil", IdViewType, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute());
            // The customer and organization types inherit from the platform's base view types, so
            // their name and number fields come from there; the aliases give their tables.
            BD_CUSTOMERType = new DynamicObjectType("BD_CUSTOMER", NameNumberMasterIdView.NameNumberMasterIdViewType, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute() { Alias = "T_BD_CUSTOMER" });
            // The three entry types get no base type, so their fields are only those that the
            // nested classes register.
            FMatchScheduleType = new DynamicObjectType("FMatchSchedule", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute());
            OrganizationType = new DynamicObjectType("Organization", NameNumberView.NameNumberViewType, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute() { Alias = "T_ORG_Organizations" });
            WriteOffDataEntryType = new DynamicObjectType("WriteOffDataEntry", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute());
            WriteOffSetEntryType = new DynamicObjectType("WriteOffSetEntry", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute());

            // Only the bill's own fields are registered here: the three entry collections and the
            // match-type text stored under column alias FMATCHTYPE.
            FMatchScheduleListProperty = AR_WriteOffStencilType.RegisterCollectionProperty("FMatchSchedule", FMatchScheduleType, null);
            FMatchTypeProperty = AR_WriteOffStencilType.RegisterSimpleProperty("FMatchType", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FMATCHTYPE" });
            WriteOffDataEntryListProperty = AR_WriteOffStencilType.RegisterCollectionProperty("WriteOffDataEntry", WriteOffDataEntryType, null);
            WriteOffSetEntryListProperty = AR_WriteOffStencilType.RegisterCollectionProperty("WriteOffSetEntry", WriteOffSetEntryType, null);
        }

        #region Constructor
        /// <summary>
        /// The two constructors differ only in whether a form model is passed to the base; that
        /// Model is what each collection view below is built with.
        /// </summary>
        public AR_WriteOffStencil(DynamicObject obj) : base(obj)
        {
        }

        public AR_WriteOffStencil(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be assigned where this view is expected; a null object gives a null
        /// view instead of a view over null. Each conversion makes a new wrapper, so cached
        /// collection views are not shared between wrappers of the same object.
        /// </summary>
        public static implicit operator AR_WriteOffStencil(DynamicObject obj)
        {
            return (obj == null ? null : new AR_WriteOffStencil(obj));
        }
        #endregion //Constructor

        #region PropertyRegion
        /// <summary>
        /// Static and shared by every instance, and filled in by the static constructors; the
        /// nested classes add properties to these, so renaming a registration changes the schema
        /// all views of this bill use.
        /// </summary>
        protected static readonly DynamicObjectType AR_WriteOffStencilType;
        protected static readonly DynamicObjectType BD_CUSTOMERType;
        protected static readonly DynamicObjectType FMatchScheduleType;
        protected static readonly DynamicObjectType OrganizationType;
        protected static readonly DynamicObjectType WriteOffDataEntryType;
        protected static readonly DynamicObjectType WriteOffSetEntryType;

        /// <summary>
        /// 核销进程
        /// </summary>
        public static readonly DynamicProperty FMatchScheduleListProperty;
        /// <summary>
        /// Cache for FMatchScheduleList, null until that property is first read. The first read
        /// wraps the collection the data entity holds at that moment, with the form model and key
        /// FMatchSchedule; later reads return the same view without reading the property again, so
        /// a collection swapped in on the entity afterwards is not seen.
        /// </summary>
        private DynamicObjectViewCollection<FMatchSchedule> _FMatchScheduleList;
        /// <summary>
        /// 核销类型
        /// </summary>
        public static readonly DynamicProperty FMatchTypeProperty;
        /// <summary>
        /// 付款核销明细
        /// </summary>
        public static readonly DynamicProperty WriteOffDataEntryListProperty;
        /// <summary>
        /// Cache for WriteOffDataEntryList, filled the same way; the key given to the model is
        /// FWriteOffDataEntry, while the property is registered as WriteOffDataEntry.
        /// </summary>
        private DynamicObjectViewCollection<WriteOffDataEntry> _WriteOffDataEntryList;
        /// <summary>
        /// 求和明细
        /// </summary>
        public static readonly DynamicProperty WriteOffSetEntryListProperty;
        /// <summary>
        /// Cache for WriteOffSetEntryList, built on first read with model key FWriteOffSetEntry.
        /// </summary>
        private DynamicObjectViewCollection<WriteOffSetEntry> _WriteOffSetEntryList;
        #endregion //PropertyRegion

        #region ComplexPropertyRegion
        /// <summary>
        /// 核销进程 (FMatchScheduleList)
        /// </summary>
        public DynamicObjectViewCollection<FMatchSchedule> FMatchScheduleList => _FMatchScheduleList = _FMatchScheduleList ?? new DynamicObjectViewCollection4Model<FMatchSchedule>(Model, "FMatchSchedule", (DynamicObjectCollection)FMatchScheduleListProperty.GetValue(DataEntity));
        /// <summary>
        ///  (FMatchType)
        /// </summary>
        public string FMatchType
        {
            // A cast to string lets a missing value read as null.
            get { return (string)FMatchTypeProperty.GetValue(DataEntity); }
            // Goes through SetValue with field key FMatchType rather than setting the property
            // directly, so the base class decides how the change reaches the model.
            set { SetValue(FMatchTypeProperty, "FMatchType", DataEntity, value); }
        }
        /// <summary>
        /// 付款核销明细 (WriteOffDataEntryList)
        /// </summary>
        public DynamicObjectViewCollection<WriteOffDataEntry> WriteOffDataEntryList => _WriteOffDataEntryList = _WriteOffDataEntryList ?? new DynamicObjectViewCollection4Model<WriteOffDataEntry>(Model, "FWriteOffDataEntry", (DynamicObjectCollection)WriteOffDataEntryListProperty.GetValue(DataEntity));
        /// <summary>
        /// 求和明细 (WriteOffSetEntryList)
        /// </summary>
        public DynamicObjectViewCollection<WriteOffSetEntry> WriteOffSetEntryList => _WriteOffSetEntryList = _WriteOffSetEntryList ?? new DynamicObjectViewCollection4Model<WriteOffSetEntry>(Model, "FWriteOffSetEntry", (DynamicObjectCollection)WriteOffSetEntryListProperty.GetValue(DataEntity));
        #endregion //ComplexPropertyRegion

        #region 聚合类BD_CUSTOMER
        /// <summary>
        /// 客户（核心注册）
        /// </summary>
        public class BD_CUSTOMER : NameNumberMasterIdView
        {
            /// <summary>
            /// 客户内码
            /// </summary>
            public static readonly DynamicProperty IdProperty;
            /// <summary>
            /// Runs on first use of BD_CUSTOMER and adds only the Id field, under alias FCUSTID, to
            /// the shared customer type; name and number come from the inherited base type.
            /// </summary>
            static BD_CUSTOMER()
            {
                IdProperty = BD_CUSTOMERType.RegisterSimpleProperty("Id", typeof(long), null, false, 
                    new SimplePropertyAttribute(true) { Alias = "FCUSTID" });
            }
            #region Constructor
            public BD_CUSTOMER(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator BD_CUSTOMER(DynamicObject obj)
            {
                return (obj == null ? null : new BD_CUSTOMER(obj));
            }
            #endregion //Constructor

            #region SimplePropertyRegion
            /// <summary>
            /// 客户内码 (Id)
            /// </summary>
            public long Id => (long)IdProperty.GetValue(DataEntity);
            #endregion //SimplePropertyRegion
        }
        #endregion

        #region 聚合类FMatchSchedule
        /// <summary>
        /// Wraps one row of the match-schedule collection: a long progress value, a task text, and
        /// a settlement organization held both as a record and as its id.
        /// </summary>
        public class FMatchSchedule : DynamicObjectView4Model
        {
            public static readonly DynamicProperty FScheduleProperty;
            public static readonly DynamicProperty FSettOrgIdProperty;
            public static readonly DynamicProperty FSettOrgId_IdProperty;
            public static readonly DynamicProperty FTaskIdProperty;
            /// <summary>
            /// Registers the row fields on the shared schedule type on first use of this class. The
            /// organization record is marked DbIgnore, so it is not stored itself; its id is stored
            /// in FSettOrgId_Id under alias FBASE. FSchedule is a long under alias FINTEGER and
            /// FTaskId a string under FTEXT.
            /// </summary>
            static FMatchSchedule()
            {
                FScheduleProperty = FMatchScheduleType.RegisterSimpleProperty("FSchedule", typeof(long), null, false, 
                    new SimplePropertyAttribute() { Alias = "FINTEGER" });
                FSettOrgIdProperty = FMatchScheduleType.RegisterComplexProperty("FSettOrgId", OrganizationType, false,
                     new DbIgnoreAttribute());
                FSettOrgId_IdProperty = FMatchScheduleType.RegisterSimpleProperty("FSettOrgId_Id", typeof(long), null, false, 
                    new SimplePropertyAttribute() { Alias = "FBASE"});
                FTaskIdProperty = FMatchScheduleType.RegisterSimpleProperty("FTaskId", typeof(string), null, false, 
                    new SimplePropertyAttribute() { Alias = "FTEXT" });
            }
            #region Constructor
            public FMatchSchedule(DynamicObject obj) : base(obj)
            {
            }

            public FMatchSchedule(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator FMatchSchedule(DynamicObject obj)
            {
                return (obj == null ? null : new FMatchSchedule(obj));
            }
            #endregion //Constructor

            #region SimplePropertyRegion
            /// <summary>
            /// 进程比例 (FSchedule)
            /// </summary>
            public long FSchedule
            {
                // Unboxes to long, so the entity must hold a long here; a null value would throw
                // instead of reading as zero.
                get { return (long)FScheduleProperty.GetValue(DataEntity); }
                set { SetValue(FScheduleProperty, "FSchedule", DataEntity, value); }
            }
            /// <summary>
            /// 收款结算组织 (FSettOrgId)
            /// </summary>
            public Organization FSettOrgId => (Organization)FSettOrgIdProperty.GetValue(DataEntity);
            /// <summary>
            ///  (FSettOrgId_Id)
            /// </summary>
            public long FSettOrgId_Id
            {
                get { return (long)FSettOrgId_IdProperty.GetValue(DataEntity); }
                // Writes the id under the organization field key FSettOrgId, not FSettOrgId_Id;
                // the record itself is read separately through FSettOrgId.
                set { SetValue(FSettOrgId_IdProperty, "FSettOrgId", DataEntity, value); }
            }
            /// <summary>
            /// 进程任务 (FTaskId)
            /// </summary>
            public string FTaskId
            {
                get { return (string)FTaskIdProperty.GetValue(DataEntity); }
                set { SetValue(FTaskIdProperty, "FTaskId", DataEntity, value); }
            }
            #endregion //SimplePropertyRegion
        }
        #endregion

        #region 聚合类Organization
        /// <summary>
        /// 组织机构（核心注册）
        /// </summary>
        public class Organization : NameNumberView
        {
            /// <summary>
            /// 组织内码
            /// </summary>
            public static readonly DynamicProperty IdProperty;
            /// <summary>
            /// Adds only Id, under alias FOrgID, to the shared organization type, which both
            /// FMatchSchedule and WriteOffSetEntry use for their organization fields.
            /// </summary>
            static Organization()
            {
                IdProperty = OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, 
                    new SimplePropertyAttribute(true) { Alias = "FOrgID" });
            }
            #region Constructor
            public Organization(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator Organization(DynamicObject obj)
            {
                return (obj == null ? null : new Organization(obj));
            }
            #endregion //Constructor

            #region SimplePropertyRegion
            /// <summary>
            /// 组织内码 (Id)
            /// </summary>
            public long Id => (long)IdProperty.GetValue(DataEntity);
            #endregion //SimplePropertyRegion
        }
        #endregion

        #region 聚合类WriteOffDataEntry
        /// <summary>
        /// Wraps rows of the write-off data entry collection but registers no fields and adds no
        /// typed properties.
        /// </summary>
        public class WriteOffDataEntry : DynamicObjectView4Model
        {
            #region Constructor
            public WriteOffDataEntry(DynamicObject obj) : base(obj)
            {
            }

            public WriteOffDataEntry(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator WriteOffDataEntry(DynamicObject obj)
            {
                return (obj == null ? null : new WriteOffDataEntry(obj));
            }
            #endregion //Constructor

            #region SimplePropertyRegion
            #endregion //SimplePropertyRegion
        }
        #endregion

        #region 聚合类WriteOffSetEntry
        /// <summary>
        /// Wraps one row of the sum entry: an in customer, an out customer, a settlement
        /// organization and a sequence number.
        /// </summary>
        public class WriteOffSetEntry : DynamicObjectView4Model
        {
            public static readonly DynamicProperty InCustomerIdProperty;
            public static readonly DynamicProperty InCustomerId_IdProperty;
            public static readonly DynamicProperty OutCustomerIdProperty;
            public static readonly DynamicProperty OutCustomerId_IdProperty;
            public static readonly DynamicProperty SeqProperty;
            public static readonly DynamicProperty SettleOrgIdProperty;
            public static readonly DynamicProperty SettleOrgId_IdProperty;
            /// <summary>
            /// Each customer or organization reference is registered twice: as a DbIgnore record
            /// and as a long id column. Both customer ids use alias FBASE, the organization id uses
            /// FORGID, and Seq is an int under FSEQ.
            /// </summary>
            static WriteOffSetEntry()
            {
                InCustomerIdProperty = WriteOffSetEntryType.RegisterComplexProperty("InCustomerId", BD_CUSTOMERType, false,
                     new DbIgnoreAttribute());
                InCustomerId_IdProperty = WriteOffSetEntryType.RegisterSimpleProperty("InCustomerId_Id", typeof(long), null, false, 
                    new SimplePropertyAttribute() { Alias = "FBASE"});
                OutCustomerIdProperty = WriteOffSetEntryType.RegisterComplexProperty("OutCustomerId", BD_CUSTOMERType, false,
                     new DbIgnoreAttribute());
                OutCustomerId_IdProperty = WriteOffSetEntryType.RegisterSimpleProperty("OutCustomerId_Id", typeof(long), null, false, 
                    new SimplePropertyAttribute() { Alias = "FBASE"});
                SeqProperty = WriteOffSetEntryType.RegisterSimpleProperty("Seq", typeof(int), null, false, 
                    new SimplePropertyAttribute() { Alias = "FSEQ" });
                SettleOrgIdProperty = WriteOffSetEntryType.RegisterComplexProperty("SettleOrgId", OrganizationType, false,
                     new DbIgnoreAttribute());
                SettleOrgId_IdProperty = WriteOffSetEntryType.RegisterSimpleProperty("SettleOrgId_Id", typeof(long), null, false, 
                    new SimplePropertyAttribute() { Alias = "FORGID"});
            }
            #region Constructor
            public WriteOffSetEntry(DynamicObject obj) : base(obj)
            {
            }

            public WriteOffSetEntry(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator WriteOffSetEntry(DynamicObject obj)
            {
                return (obj == null ? null : new WriteOffSetEntry(obj));
            }
            #endregion //Constructor

            #region SimplePropertyRegion
            /// <summary>
            ///  (InCustomerId)
            /// </summary>
            public BD_CUSTOMER InCustomerId => (BD_CUSTOMER)InCustomerIdProperty.GetValue(DataEntity);
            /// <summary>
            ///  (InCustomerId_Id)
            /// </summary>
            public long InCustomerId_Id
            {
                get { return (long)InCustomerId_IdProperty.GetValue(DataEntity); }
                // Like the other id setters, passes the record's field key FInCustomerId rather
                // than the _Id name.
                set { SetValue(InCustomerId_IdProperty, "FInCustomerId", DataEntity, value); }
            }
            /// <summary>
            ///  (OutCustomerId)
            /// </summary>
            public BD_CUSTOMER OutCustomerId => (BD_CUSTOMER)OutCustomerIdProperty.GetValue(DataEntity);
            /// <summary>
            ///  (OutCustomerId_Id)
            /// </summary>
            public long OutCustomerId_Id
            {
                get { return (long)OutCustomerId_IdProperty.GetValue(DataEntity); }
                set { SetValue(OutCustomerId_IdProperty, "FOutCustomerId", DataEntity, value); }
            }
            /// <summary>
            /// 序号 (Seq)
            /// </summary>
            public int Seq
            {
                get { return (int)SeqProperty.GetValue(DataEntity); }
                // Unlike every other setter here, this writes straight to the property without
                // SetValue or a field key.
                set { SeqProperty.SetValue(DataEntity, value); }
            }
            /// <summary>
            ///  (SettleOrgId)
            /// </summary>
            public Organization SettleOrgId => (Organization)SettleOrgIdProperty.GetValue(DataEntity);
            /// <summary>
            ///  (SettleOrgId_Id)
            /// </summary>
            public long SettleOrgId_Id
            {
                get { return (long)SettleOrgId_IdProperty.GetValue(DataEntity); }
                set { SetValue(SettleOrgId_IdProperty, "FSettleOrgId", DataEntity, value); }
            }
            #endregion //SimplePropertyRegion
        }
        #endregion
    }
}
