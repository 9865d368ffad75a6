/*
 * Typed views over Kingdee BOS DynamicObject data: a header holding match type, radio-group
 * values, execution times, an interval and task text, plus three entry collections of schedules,
 * match schemes and organizations. Each class wraps one DynamicObject and reads or writes it
 * through static DynamicProperty handles instead of fields of its own. The outer static
 * constructor creates every DynamicObjectType, and each nested class registers its own properties
 * on the matching type in its own static constructor. Implicit conversions let callers cast a raw
 * DynamicObject to its view, with null passing through as null.
 */
namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// Header view built on IdView. All values live in the wrapped DynamicObject; the only
    /// per-instance state is the three cached entry wrappers declared further down.
    /// </summary>
    public class Ap_AutoMatchStencil : Kingdee.BOS.Core.Util.IdView
    {
        /// <summary>
        /// Read-only reference view over the type aliased T_AP_MatchScheme. It adds only Id to what
        /// NameNumberView exposes and is returned by FMatchSchemeEntry.FMatchSchemeID.
        /// </summary>
        public class AP_MatchScheme : Kingdee.BOS.Core.Util.NameNumberView
        {
            /// <summary>
            /// Assigned once, in the static constructor below, and shared by all instances; each
            /// read goes to whichever DataEntity the instance wraps.
            /// </summary>
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IdProperty;

            public AP_MatchScheme(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
            {
            }

            /// <summary>
            /// Lets a DynamicObject be cast or assigned straight to this view. A null object gives
            /// a null view instead of a wrapper around null, and the reference getters in the entry
            /// classes rely on that.
            /// </summary>
            public static implicit operator Ap_AutoMatchStencil.AP_MatchScheme(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Ap_AutoMatchStencil.AP_MatchScheme(obj);
                }

                return null;
            }

            public long Id
            {
                get
                {
                    // Unboxes directly, so the entity must hold a long under this property; a null
                    // or differently typed value would make the cast throw.
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            static AP_MatchScheme()
            {
                // Reading AP_MatchSchemeType, a static field of the outer class, runs the outer
                // static constructor first, so the type exists before Id is registered on it.
                // FMatchSchemeID is the column alias, and only this Id and Organization.Id are
                // built with SimplePropertyAttribute(true).
                IdProperty = Ap_AutoMatchStencil.AP_MatchSchemeType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) { Alias = "FMatchSchemeID" } });
            }
        }

        /// <summary>
        /// View over one row of the header's FMatchSchedule collection. Its properties are
        /// registered in its own static constructor, so FMatchScheduleType gains them when this
        /// class is first used, not when the outer static constructor builds the type.
        /// </summary>
        public class FMatchSchedule : Kingdee.BOS.Core.Util.DynamicObjectView4Model
        {
            /// <summary>
            /// FSettOrgIdProperty and FSettOrgId_IdProperty describe the same organization field,
            /// once as the referenced object and once as its numeric id.
            /// </summary>
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FScheduleProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSettOrgIdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSettOrgId_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FTaskIdProperty;

            /// <summary>
            /// The one-argument form is the one the implicit conversion uses; it passes no
            /// IDynamicFormModel to the base, unlike the constructor below.
            /// </summary>
            public FMatchSchedule(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
            {
            }

            public FMatchSchedule(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator Ap_AutoMatchStencil.FMatchSchedule(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Ap_AutoMatchStencil.FMatchSchedule(obj);
                }

                return null;
            }

            public long FSchedule
            {
                get
                {
                    return (long)FScheduleProperty.GetValue(base.DataEntity);
                }

                set
                {
                    // The key passed to SetValue, FSchedule, is the same name the property is
                    // registered under.
                    base.SetValue(FScheduleProperty, "FSchedule", base.DataEntity, value);
                }
            }

            public Ap_AutoMatchStencil.Organization FSettOrgId
            {
                get
                {
                    // Casts to DynamicObject and then through Organization's implicit conversion.
                    // If GetValue gives null, that becomes a null DynamicObject and then a null
                    // Organization, not an exception. There is no setter; the reference is changed
                    // through FSettOrgId_Id.
                    return (Ap_AutoMatchStencil.Organization)(Kingdee.BOS.Orm.DataEntity.DynamicObject)FSettOrgIdProperty.GetValue(base.DataEntity);
                }
            }

            public long FSettOrgId_Id
            {
                get
                {
                    // Same unboxing rule as the other long getters: the entity must hold a long
                    // here.
                    return (long)FSettOrgId_IdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    // The key handed to SetValue is FSettOrgId, the reference field's name, not
                    // FSettOrgId_Id, while the value written is the long id.
                    base.SetValue(FSettOrgId_IdProperty, "FSettOrgId", base.DataEntity, value);
                }
            }

            public string FTaskId
            {
                get
                {
                    // A string cast accepts null, so an unset task id reads as null.
                    return (string)FTaskIdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    base.SetValue(FTaskIdProperty, "FTaskId", base.DataEntity, value);
                }
            }

            static FMatchSchedule()
            {
                // FINTEGER, FBASE and FTEXT are the column aliases. Renaming the reference
                // property also means changing the FSettOrgId string hard-coded in the
                // FSettOrgId_Id setter.
                FScheduleProperty = Ap_AutoMatchStencil.FMatchScheduleType.RegisterSimpleProperty("FSchedule", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FINTEGER" } });
                // A complex property of OrganizationType marked DbIgnoreAttribute. The id that
                // goes with it is the separate long property below with alias FBASE.
                FSettOrgIdProperty = Ap_AutoMatchStencil.FMatchScheduleType.RegisterComplexProperty("FSettOrgId", Ap_AutoMatchStencil.OrganizationType, false, new object[] { new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute() });
                FSettOrgId_IdProperty = Ap_AutoMatchStencil.FMatchScheduleType.RegisterSimpleProperty("FSettOrgId_Id", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FBASE" } });
                FTaskIdProperty = Ap_AutoMatchStencil.FMatchScheduleType.RegisterSimpleProperty("FTaskId", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FTEXT" } });
            }
        }

        /// <summary>
        /// View over one row of the header's FMatchSchemeEntry collection: a match-scheme reference
        /// with its id, a selection flag and a sequence number. As with FMatchSchedule, its
        /// properties are registered on FMatchSchemeEntryType only when this class is first used.
        /// </summary>
        public class FMatchSchemeEntry : Kingdee.BOS.Core.Util.DynamicObjectView4Model
        {
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMatchSchemeIDProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMatchSchemeID_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSelectSchemeProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSeqIdProperty;

            public FMatchSchemeEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
            {
            }

            public FMatchSchemeEntry(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator Ap_AutoMatchStencil.FMatchSchemeEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Ap_AutoMatchStencil.FMatchSchemeEntry(obj);
                }

                return null;
            }

            public Ap_AutoMatchStencil.AP_MatchScheme FMatchSchemeID
            {
                get
                {
                    // Goes through AP_MatchScheme's implicit conversion, so an unset reference
                    // gives a null AP_MatchScheme. Calling that conversion also runs
                    // AP_MatchScheme's static constructor, which registers Id on the referenced
                    // type.
                    return (Ap_AutoMatchStencil.AP_MatchScheme)(Kingdee.BOS.Orm.DataEntity.DynamicObject)FMatchSchemeIDProperty.GetValue(base.DataEntity);
                }
            }

            public long FMatchSchemeID_Id
            {
                get
                {
                    return (long)FMatchSchemeID_IdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    // The key is FMatchSchemeID, the reference field's name, while the value
                    // stored is the long id, as with FSettOrgId_Id.
                    base.SetValue(FMatchSchemeID_IdProperty, "FMatchSchemeID", base.DataEntity, value);
                }
            }

            public bool FSelectScheme
            {
                get
                {
                    // The bool is unboxed directly, so the entity must hold a bool here.
                    return (bool)FSelectSchemeProperty.GetValue(base.DataEntity);
                }

                set
                {
                    base.SetValue(FSelectSchemeProperty, "FSelectScheme", base.DataEntity, value);
                }
            }

            public long FSeqId
            {
                get
                {
                    // FSeqId is a long mapped to the FINTEGER alias, like FSchedule in
                    // FMatchSchedule.
                    return (long)FSeqIdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    base.SetValue(FSeqIdProperty, "FSeqId", base.DataEntity, value);
                }
            }

            static FMatchSchemeEntry()
            {
                // The reference is registered as a DbIgnoreAttribute complex property of
                // AP_MatchSchemeType, and its id follows as a plain long with alias FBASE.
                FMatchSchemeIDProperty = Ap_AutoMatchStencil.FMatchSchemeEntryType.RegisterComplexProperty("FMatchSchemeID", Ap_AutoMatchStencil.AP_MatchSchemeType, false, new object[] { new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute() });
                FMatchSchemeID_IdProperty = Ap_AutoMatchStencil.FMatchSchemeEntryType.RegisterSimpleProperty("FMatchSchemeID_Id", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FBASE" } });
                // The bool is mapped with DbType.StringFixedLength, so the check box is a
                // fixed-length string column rather than a numeric one; FSelectOrg in FOrgEntry
                // uses the same mapping.
                FSelectSchemeProperty = Ap_AutoMatchStencil.FMatchSchemeEntryType.RegisterSimpleProperty("FSelectScheme", typeof(bool), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FCHECKBOX", DbType = System.Data.DbType.StringFixedLength } });
                FSeqIdProperty = Ap_AutoMatchStencil.FMatchSchemeEntryType.RegisterSimpleProperty("FSeqId", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FINTEGER" } });
            }
        }

        /// <summary>
        /// View over one row of the header's FOrgEntry collection: an organization reference with
        /// its id, a selection flag, and two nested collections whose item types this class creates
        /// itself.
        /// </summary>
        public class FOrgEntry : Kingdee.BOS.Core.Util.DynamicObjectView4Model
        {
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FOrgIdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FOrgId_IdProperty;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FSelectOrgProperty;
            /// <summary>
            /// Item types for the two nested collections. Unlike every other type here, they belong
            /// to FOrgEntry rather than to the outer class, and no properties are registered on
            /// them, so their items can only be used as raw DynamicObjects.
            /// </summary>
            protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType FContactUnitIdType;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FContactUnitIdProperty;
            protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType FMultCurrencyIdType;
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMultCurrencyIdProperty;

            public FOrgEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
            {
            }

            public FOrgEntry(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator Ap_AutoMatchStencil.FOrgEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Ap_AutoMatchStencil.FOrgEntry(obj);
                }

                return null;
            }

            public Ap_AutoMatchStencil.Organization FOrgId
            {
                get
                {
                    // An unset organization gives a null Organization through the implicit
                    // conversion, as in FMatchSchedule.FSettOrgId.
                    return (Ap_AutoMatchStencil.Organization)(Kingdee.BOS.Orm.DataEntity.DynamicObject)FOrgIdProperty.GetValue(base.DataEntity);
                }
            }

            public long FOrgId_Id
            {
                get
                {
                    return (long)FOrgId_IdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    // The key is FOrgId, the reference field's name, while the value written is
                    // the long id.
                    base.SetValue(FOrgId_IdProperty, "FOrgId", base.DataEntity, value);
                }
            }

            public bool FSelectOrg
            {
                get
                {
                    return (bool)FSelectOrgProperty.GetValue(base.DataEntity);
                }

                set
                {
                    base.SetValue(FSelectOrgProperty, "FSelectOrg", base.DataEntity, value);
                }
            }

            public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection FContactUnitId
            {
                get
                {
                    // Returns the raw DynamicObjectCollection, not a typed view list, because no
                    // view class exists for its items. The setter replaces the whole collection
                    // through SetValue instead of editing it in place.
                    return (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)FContactUnitIdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    base.SetValue(FContactUnitIdProperty, "FContactUnitId", base.DataEntity, value);
                }
            }

            public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection FMultCurrencyId
            {
                get
                {
                    // Same as FContactUnitId: a raw collection over the FMultCurrencyId item type,
                    // read and replaced as a whole.
                    return (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)FMultCurrencyIdProperty.GetValue(base.DataEntity);
                }

                set
                {
                    base.SetValue(FMultCurrencyIdProperty, "FMultCurrencyId", base.DataEntity, value);
                }
            }

            static FOrgEntry()
            {
                FOrgIdProperty = Ap_AutoMatchStencil.FOrgEntryType.RegisterComplexProperty("FOrgId", Ap_AutoMatchStencil.OrganizationType, false, new object[] { new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute() });
                // The id uses the alias FORGID, where the other id columns in this document use
                // FBASE.
                FOrgId_IdProperty = Ap_AutoMatchStencil.FOrgEntryType.RegisterSimpleProperty("FOrgId_Id", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FORGID" } });
                FSelectOrgProperty = Ap_AutoMatchStencil.FOrgEntryType.RegisterSimpleProperty("FSelectOrg", typeof(bool), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FCHECKBOX", DbType = System.Data.DbType.StringFixedLength } });
                // Each nested type is built just before the RegisterCollectionProperty call that
                // takes it, so the type exists when it is registered. Neither type has a base type
                // or a table alias.
                FContactUnitIdType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("FContactUnitId", (Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType)null, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() });
                FContactUnitIdProperty = Ap_AutoMatchStencil.FOrgEntryType.RegisterCollectionProperty("FContactUnitId", FContactUnitIdType, (System.Type)null, new object[0]);
                FMultCurrencyIdType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("FMultCurrencyId", (Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType)null, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() });
                FMultCurrencyIdProperty = Ap_AutoMatchStencil.FOrgEntryType.RegisterCollectionProperty("FMultCurrencyId", FMultCurrencyIdType, (System.Type)null, new object[0]);
            }
        }

        /// <summary>
        /// Read-only reference view over the type aliased T_ORG_Organizations, returned by both
        /// FMatchSchedule.FSettOrgId and FOrgEntry.FOrgId. It is the only nested class marked
        /// [Serializable].
        /// </summary>
        [System.Serializable]
        public class Organization : Kingdee.BOS.Core.Util.NameNumberView
        {
            public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty IdProperty;

            public Organization(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator Ap_AutoMatchStencil.Organization(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            {
                if (obj != null)
                {
                    return new Ap_AutoMatchStencil.Organization(obj);
                }

                return null;
            }

            public long Id
            {
                get
                {
                    // The entity must hold a long under Id for this unboxing cast to succeed.
                    return (long)IdProperty.GetValue(base.DataEntity);
                }
            }

            static Organization()
            {
                // The column alias is FOrgID. Reading OrganizationType here runs the outer static
                // constructor first, which creates the type.
                IdProperty = Ap_AutoMatchStencil.OrganizationType.RegisterSimpleProperty("Id", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(true) { Alias = "FOrgID" } });
            }
        }

        /// <summary>
        /// Metadata for the header and for every nested view, all created in the static constructor
        /// at the end of the class. The nested static constructors read these protected fields, so
        /// the outer static constructor runs before any nested registration.
        /// </summary>
        protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType Ap_AutoMatchStencilType;
        protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType AP_MatchSchemeType;
        protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType FMatchScheduleType;
        protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType FMatchSchemeEntryType;
        protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType FOrgEntryType;
        protected static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType OrganizationType;
        /// <summary>
        /// Header property handles. The three ListProperty fields are collection properties whose
        /// items are the entry rows; the rest are simple values.
        /// </summary>
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMatchScheduleListProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMatchSchemeEntryListProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMatchTypeProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FOrgEntryListProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FMatchMethodRadioGroupProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FDirectRadioProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FAutoRadioProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FExecuteTimeProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FBeginTimeProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FEndTimeProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FExecuteIntervalUnitProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FExecuteIntervalProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FTaskNameProperty;
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty FTaskDescriptionProperty;
        /// <summary>
        /// Typed wrappers over the entry collections, created lazily by the list getters. Each view
        /// instance holds its own, and a wrapper is kept once it is built.
        /// </summary>
        private Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Ap_AutoMatchStencil.FMatchSchedule> _FMatchScheduleList;
        private Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Ap_AutoMatchStencil.FMatchSchemeEntry> _FMatchSchemeEntryList;
        private Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Ap_AutoMatchStencil.FOrgEntry> _FOrgEntryList;
        public Ap_AutoMatchStencil(Kingdee.BOS.Orm.DataEntity.DynamicObject obj) : base(obj)
        {
        }

        public Ap_AutoMatchStencil(Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model, Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        public static implicit operator Ap_AutoMatchStencil(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            if (obj != null)
            {
                return new Ap_AutoMatchStencil(obj);
            }

            return null;
        }

        public Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Ap_AutoMatchStencil.FMatchSchedule> FMatchScheduleList
        {
            get
            {
                // Built on first read from base.Model, the entity key FMatchSchedule and the
                // collection read from DataEntity at that moment. Later reads skip construction
                // and return the same wrapper, so two reads of FMatchScheduleList give one object
                // around the collection fetched the first time.
                _FMatchScheduleList = _FMatchScheduleList ?? new Kingdee.BOS.Core.Util.DynamicObjectViewCollection4Model<Ap_AutoMatchStencil.FMatchSchedule>(base.Model, "FMatchSchedule", (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)FMatchScheduleListProperty.GetValue(base.DataEntity));
                return _FMatchScheduleList;
            }
        }

        public Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Ap_AutoMatchStencil.FMatchSchemeEntry> FMatchSchemeEntryList
        {
            get
            {
                // Same lazy pattern with the entity key FMatchSchemeEntry; the first read fixes
                // which collection object the wrapper is built around.
                _FMatchSchemeEntryList = _FMatchSchemeEntryList ?? new Kingdee.BOS.Core.Util.DynamicObjectViewCollection4Model<Ap_AutoMatchStencil.FMatchSchemeEntry>(base.Model, "FMatchSchemeEntry", (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)FMatchSchemeEntryListProperty.GetValue(base.DataEntity));
                return _FMatchSchemeEntryList;
            }
        }

        public string FMatchType
        {
            get
            {
                // A string cast accepts null, so an unset match type reads as null.
                return (string)FMatchTypeProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FMatchTypeProperty, "FMatchType", base.DataEntity, value);
            }
        }

        public Kingdee.BOS.Orm.DataEntity.DynamicObjectViewCollection<Ap_AutoMatchStencil.FOrgEntry> FOrgEntryList
        {
            get
            {
                // Same lazy pattern with the entity key FOrgEntry.
                _FOrgEntryList = _FOrgEntryList ?? new Kingdee.BOS.Core.Util.DynamicObjectViewCollection4Model<Ap_AutoMatchStencil.FOrgEntry>(base.Model, "FOrgEntry", (Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection)FOrgEntryListProperty.GetValue(base.DataEntity));
                return _FOrgEntryList;
            }
        }

        public string FMatchMethodRadioGroup
        {
            get
            {
                // Unlike FDirectRadio and FAutoRadio below, this radio value is mapped to a column
                // alias, F_AAA_RADIOGROUP.
                return (string)FMatchMethodRadioGroupProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FMatchMethodRadioGroupProperty, "FMatchMethodRadioGroup", base.DataEntity, value);
            }
        }

        public string FDirectRadio
        {
            get
            {
                // Registered with DbIgnoreAttribute and no alias, so it has no column mapping;
                // FAutoRadio is registered the same way.
                return (string)FDirectRadioProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FDirectRadioProperty, "FDirectRadio", base.DataEntity, value);
            }
        }

        public string FAutoRadio
        {
            get
            {
                return (string)FAutoRadioProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FAutoRadioProperty, "FAutoRadio", base.DataEntity, value);
            }
        }

        public System.DateTime? FExecuteTime
        {
            get
            {
                // A cast to DateTime? accepts null, so an unset time reads as null, unlike the
                // long properties, which need a stored value.
                return (System.DateTime?)FExecuteTimeProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FExecuteTimeProperty, "FExecuteTime", base.DataEntity, value);
            }
        }

        public System.DateTime? FBeginTime
        {
            get
            {
                // Nullable like FExecuteTime and mapped to FBEGINTIME; nothing here checks it
                // against FEndTime.
                return (System.DateTime?)FBeginTimeProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FBeginTimeProperty, "FBeginTime", base.DataEntity, value);
            }
        }

        public System.DateTime? FEndTime
        {
            get
            {
                return (System.DateTime?)FEndTimeProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FEndTimeProperty, "FEndTime", base.DataEntity, value);
            }
        }

        public string FExecuteIntervalUnit
        {
            get
            {
                return (string)FExecuteIntervalUnitProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FExecuteIntervalUnitProperty, "FExecuteIntervalUnit", base.DataEntity, value);
            }
        }

        public long FExecuteInterval
        {
            get
            {
                // The entity must hold a long under this property for the unboxing cast to
                // succeed. The unit is a separate string property, FExecuteIntervalUnit, and the
                // two are not linked in this code.
                return (long)FExecuteIntervalProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FExecuteIntervalProperty, "FExecuteInterval", base.DataEntity, value);
            }
        }

        public string FTaskName
        {
            get
            {
                // A string cast accepts null, so unset task text reads as null; FTaskDescription
                // behaves the same way.
                return (string)FTaskNameProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FTaskNameProperty, "FTaskName", base.DataEntity, value);
            }
        }

        public string FTaskDescription
        {
            get
            {
                return (string)FTaskDescriptionProperty.GetValue(base.DataEntity);
            }

            set
            {
                base.SetValue(FTaskDescriptionProperty, "FTaskDescription", base.DataEntity, value);
            }
        }

        static Ap_AutoMatchStencil()
        {
            // Every type is created before any property is registered, since each
            // RegisterCollectionProperty call below takes one of these types. The header type is
            // based on IdViewType, the two reference types on NameNumberViewType with table
            // aliases, and the three entry types have no base or alias.
            Ap_AutoMatchStencilType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("Ap_AutoMatchStencil", Kingdee.BOS.Core.Util.IdView.IdViewType, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() });
            AP_MatchSchemeType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("AP_MatchScheme", Kingdee.BOS.Core.Util.NameNumberView.NameNumberViewType, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute { Alias = "T_AP_MatchScheme" } });
            FMatchScheduleType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("FMatchSchedule", (Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType)null, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() });
            FMatchSchemeEntryType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("FMatchSchemeEntry", (Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType)null, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() });
            FOrgEntryType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("FOrgEntry", (Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType)null, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute() });
            OrganizationType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("Organization", Kingdee.BOS.Core.Util.NameNumberView.NameNumberViewType, (System.Type)null, default(Kingdee.BOS.Orm.Metadata.DataEntity.DataEntityTypeFlag), new object[] { new Kingdee.BOS.Orm.DataEntity.DataEntityTypeAttribute { Alias = "T_ORG_Organizations" } });
            // Collections are registered under FMatchSchedule, FMatchSchemeEntry and FOrgEntry,
            // the same strings the list getters pass as entity keys, so renaming one means
            // changing both places.
            FMatchScheduleListProperty = Ap_AutoMatchStencilType.RegisterCollectionProperty("FMatchSchedule", FMatchScheduleType, (System.Type)null, new object[0]);
            FMatchSchemeEntryListProperty = Ap_AutoMatchStencilType.RegisterCollectionProperty("FMatchSchemeEntry", FMatchSchemeEntryType, (System.Type)null, new object[0]);
            FMatchTypeProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FMatchType", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FMATCHTYPE" } });
            FOrgEntryListProperty = Ap_AutoMatchStencilType.RegisterCollectionProperty("FOrgEntry", FOrgEntryType, (System.Type)null, new object[0]);
            FMatchMethodRadioGroupProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FMatchMethodRadioGroup", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "F_AAA_RADIOGROUP" } });
            // Both radio properties get a SimplePropertyAttribute without an alias plus
            // DbIgnoreAttribute, unlike every other header value.
            FDirectRadioProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FDirectRadio", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(), new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute() });
            FAutoRadioProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FAutoRadio", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute(), new Kingdee.BOS.Orm.DataEntity.DbIgnoreAttribute() });
            // F_AAA_DATE is the column alias. FBeginTime and FEndTime below are registered as
            // DateTime? in the same way.
            FExecuteTimeProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FExecuteTime", typeof(System.DateTime?), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "F_AAA_DATE" } });
            FBeginTimeProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FBeginTime", typeof(System.DateTime?), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FBEGINTIME" } });
            FEndTimeProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FEndTime", typeof(System.DateTime?), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FENDTIME" } });
            FExecuteIntervalUnitProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FExecuteIntervalUnit", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FEXECUTEINTERVALUNIT" } });
            // The interval is registered as long, so values of the FEXECUTEINTERVAL column must
            // fit that type.
            FExecuteIntervalProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FExecuteInterval", typeof(long), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FEXECUTEINTERVAL" } });
            FTaskNameProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FTaskName", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FTASKNAME" } });
            FTaskDescriptionProperty = Ap_AutoMatchStencilType.RegisterSimpleProperty("FTaskDescription", typeof(string), null, false, new object[] { new Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute { Alias = "FTASKDESCRIPTION" } });
        }
    }
}
