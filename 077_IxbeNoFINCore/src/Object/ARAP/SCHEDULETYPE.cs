/*
 * Maps a schedule-type record and its schedule rows onto typed C# properties over Kingdee BOS
 * dynamic objects. Three static DynamicObjectType definitions name the header, row and user
 * tables. Each static DynamicProperty is registered on one of these types as its class
 * initializes, and each accessor reads or writes the wrapped DataEntity through its matching
 * DynamicProperty. Most setters go through the base SetValue with a field key, while the two Id
 * setters write straight to the entity. Implicit conversions move between raw DynamicObject values
 * and these views, and the row collection is wrapped once and then cached.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    /// <summary>
    /// Header view over a schedule-type entity; its table type below is declared with NameView's
    /// NameViewType as its parent type.
    /// </summary>
    public class SCHEDULETYPE : NameView
    {
        /// <summary>
        /// Header entity type, mapped to T_BAS_SCHEDULETYPE. Static field initializers run in
        /// textual order, so this field and the two types after it must stay above every Register
        /// call that uses them; if they were moved below, those calls would run while the type
        /// fields are still null.
        /// </summary>
        protected static readonly DynamicObjectType SCHEDULETYPEType = new DynamicObjectType("SCHEDULETYPE", NameViewType, null, DataEntityTypeFlag.None, new object[]
        {
            new DataEntityTypeAttribute
            {
                Alias = "T_BAS_SCHEDULETYPE"
            }
        });

        /// <summary>
        /// Row entity type for the schedule collection, mapped to T_BAS_SCHEDULEINFO and declared
        /// with no parent type; the nested SCHEDULEINFO class registers its own properties on it.
        /// </summary>
        protected static readonly DynamicObjectType SCHEDULEINFOType = new DynamicObjectType("SCHEDULEINFO", null, null, DataEntityTypeFlag.None, new object[]
        {
            new DataEntityTypeAttribute
            {
                Alias = "T_BAS_SCHEDULEINFO"
            }
        });

        /// <summary>
        /// Type for the creator reference, mapped to T_SEC_user and declared with IdView.IdViewType
        /// as its parent; the nested User class registers Name on it.
        /// </summary>
        protected static readonly DynamicObjectType UserType = new DynamicObjectType("User", IdView.IdViewType, null, DataEntityTypeFlag.None, new object[]
        {
            new DataEntityTypeAttribute
            {
                Alias = "T_SEC_user"
            }
        });

        /// <summary>
        /// Nullable DateTime, so the getter's cast yields null when no creation time is present on
        /// the entity.
        /// </summary>
        public static readonly DynamicProperty CREATETIMEProperty = SCHEDULETYPEType.RegisterSimpleProperty("CREATETIME", typeof(DateTime?), null, false, new object[]
        {
            new SimplePropertyAttribute
            {
                Alias = "FCREATETIME"
            }
        });

        /// <summary>
        /// Complex reference to the creating user, typed with UserType and marked
        /// DbIgnoreAttribute; the key mapped to FCREATEUSERID is the separate CREATEUSERID_Id
        /// property below.
        /// </summary>
        public static readonly DynamicProperty CREATEUSERIDProperty = SCHEDULETYPEType.RegisterComplexProperty("CREATEUSERID", UserType, false, new object[] { new DbIgnoreAttribute() });

        public static readonly DynamicProperty CREATEUSERID_IdProperty = SCHEDULETYPEType.RegisterSimpleProperty("CREATEUSERID_Id", typeof(long), null, false, new object[]
        {
            new SimplePropertyAttribute
            {
                Alias = "FCREATEUSERID"
            }
        });

        /// <summary>
        /// LocaleValue property that carries the FDESCRIPTION alias and is also marked
        /// DbIgnoreAttribute.
        /// </summary>
        public static readonly DynamicProperty DESCRIPTIONProperty = SCHEDULETYPEType.RegisterSimpleProperty("DESCRIPTION", typeof(LocaleValue), null, false, new object[]
        {
            new SimplePropertyAttribute
            {
                Alias = "FDESCRIPTION"
            },
            new DbIgnoreAttribute()
        });

        /// <summary>
        /// Header key mapped to FSCHEDULETYPEID; unlike the other header properties it is built
        /// with SimplePropertyAttribute(true), and DbType.AnsiString gives it a non-Unicode string
        /// column type.
        /// </summary>
        public static readonly DynamicProperty IdProperty = SCHEDULETYPEType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
        {
            new SimplePropertyAttribute(true)
            {
                Alias = "FSCHEDULETYPEID",
                DbType = DbType.AnsiString
            }
        });

        public static readonly DynamicProperty SCHEDULECLASSProperty = SCHEDULETYPEType.RegisterSimpleProperty("SCHEDULECLASS", typeof(string), null, false, new object[]
        {
            new SimplePropertyAttribute
            {
                Alias = "FSCHEDULECLASS"
            }
        });

        /// <summary>
        /// Collection property whose items are of SCHEDULEINFOType; callers read it through
        /// SCHEDULEINFOList rather than directly.
        /// </summary>
        public static readonly DynamicProperty SCHEDULEINFOListProperty = SCHEDULETYPEType.RegisterCollectionProperty("SCHEDULEINFO", SCHEDULEINFOType, null, new object[0]);

        /// <summary>
        /// Cache for the wrapped row collection, filled on the first read of SCHEDULEINFOList and
        /// reused by every later read on this view.
        /// </summary>
        private DynamicObjectViewCollection<SCHEDULEINFO> _SCHEDULEINFOList;

        /// <summary>
        /// Wraps an entity without a form model; the implicit conversion from DynamicObject uses
        /// this constructor.
        /// </summary>
        public SCHEDULETYPE(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Takes a form model along with the entity; SCHEDULEINFOList hands base.Model to the row
        /// collection it builds.
        /// </summary>
        public SCHEDULETYPE(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Converts a null DynamicObject to null instead of a wrapper around null.
        /// </summary>
        /// <summary>The data object behind the view (050 saves it with BusinessDataServiceHelper.Save((DynamicObject)view)).</summary>
        public static implicit operator DynamicObject(SCHEDULETYPE view)
        {
            // The null check keeps the conversion from dereferencing a null view, so null converts
            // to null.
            return view != null ? view.DataEntity : null;
        }

        /// <summary>
        /// Wraps a non-null DynamicObject through the model-less constructor; a null object maps to
        /// a null view rather than a view around null.
        /// </summary>
        public static implicit operator SCHEDULETYPE(DynamicObject obj)
        {
            SCHEDULETYPE result;
            if (obj != null)
            {
                result = new SCHEDULETYPE(obj);
            }
            else
            {
                result = null;
            }
            return result;
        }

        public DateTime? CREATETIME
        {
            get
            {
                return (DateTime?)CREATETIMEProperty.GetValue(base.DataEntity);
            }
            set
            {
                // base.SetValue receives the DynamicProperty, the field key (here FCREATETIME) and
                // the entity; every other setter in this file follows the same pattern except the
                // two Id setters.
                base.SetValue(CREATETIMEProperty, "FCREATETIME", base.DataEntity, value);
            }
        }

        public User CREATEUSERID
        {
            get
            {
                // The double cast first treats the stored value as a DynamicObject and then
                // applies User's implicit conversion, so a missing creator gives null instead of a
                // User wrapping null. There is no setter; only CREATEUSERID_Id can be assigned.
                return (User)(DynamicObject)CREATEUSERIDProperty.GetValue(base.DataEntity);
            }
        }

        public long CREATEUSERID_Id
        {
            get
            {
                // The cast unboxes the stored value, so it must be a boxed long; a null there
                // throws instead of reading as 0.
                return (long)CREATEUSERID_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(CREATEUSERID_IdProperty, "FCREATEUSERID", base.DataEntity, value);
            }
        }

        public LocaleValue DESCRIPTION
        {
            get
            {
                // Returns the LocaleValue object itself, not a single-language string.
                return (LocaleValue)DESCRIPTIONProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(DESCRIPTIONProperty, "FDESCRIPTION", base.DataEntity, value);
            }
        }

        public string Id
        {
            get
            {
                return (string)IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                // Writes through IdProperty.SetValue instead of base.SetValue, so no field key is
                // passed when the header key changes.
                IdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string SCHEDULECLASS
        {
            get
            {
                return (string)SCHEDULECLASSProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(SCHEDULECLASSProperty, "FSCHEDULECLASS", base.DataEntity, value);
            }
        }

        public DynamicObjectViewCollection<SCHEDULEINFO> SCHEDULEINFOList
        {
            get
            {
                // Built on first access: the raw DynamicObjectCollection is read from the entity,
                // wrapped with the view's model under the key SubHeadEntity, and stored in
                // _SCHEDULEINFOList. This getter never rebuilds the wrapper, even if another
                // collection is later set on the entity.
                _SCHEDULEINFOList = _SCHEDULEINFOList ?? new DynamicObjectViewCollection4Model<SCHEDULEINFO>(base.Model, "SubHeadEntity", (DynamicObjectCollection)SCHEDULEINFOListProperty.GetValue(base.DataEntity));
                return _SCHEDULEINFOList;
            }
        }

        /// <summary>
        /// View over one schedule row. Its properties are registered on the outer SCHEDULEINFOType
        /// by the static fields at the end of this class, and its accessors follow the header's
        /// get-cast and SetValue pattern.
        /// </summary>
        public class SCHEDULEINFO : DynamicObjectView4Model
        {
            public SCHEDULEINFO(DynamicObject obj) : base(obj)
            {
            }

            public SCHEDULEINFO(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            /// <summary>
            /// Same null-preserving wrap as the header conversion: null in, null out; otherwise the
            /// model-less constructor is used.
            /// </summary>
            public static implicit operator SCHEDULETYPE.SCHEDULEINFO(DynamicObject obj)
            {
                SCHEDULETYPE.SCHEDULEINFO result;
                if (obj != null)
                {
                    result = new SCHEDULETYPE.SCHEDULEINFO(obj);
                }
                else
                {
                    result = null;
                }
                return result;
            }

            /// <summary>
            /// BEGINTIME, ENDTIME and EXECUTETIME are nullable, so an unset time reads as null; the
            /// view itself does not check that ENDTIME falls after BEGINTIME.
            /// </summary>
            public DateTime? BEGINTIME
            {
                get
                {
                    return (DateTime?)SCHEDULETYPE.SCHEDULEINFO.BEGINTIMEProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.BEGINTIMEProperty, "FBEGINTIME", base.DataEntity, value);
                }
            }

            public DateTime? ENDTIME
            {
                get
                {
                    return (DateTime?)SCHEDULETYPE.SCHEDULEINFO.ENDTIMEProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.ENDTIMEProperty, "FENDTIME", base.DataEntity, value);
                }
            }

            public long EXECUTEINTERVAL
            {
                get
                {
                    // Unboxed like CREATEUSERID_Id, so the stored value must be a long; its unit
                    // is held separately in EXECUTEINTERVALUNIT.
                    return (long)SCHEDULETYPE.SCHEDULEINFO.EXECUTEINTERVALProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.EXECUTEINTERVALProperty, "FEXECUTEINTERVAL", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Free string paired with EXECUTEINTERVAL; the setter stores whatever value it is
            /// given.
            /// </summary>
            public string EXECUTEINTERVALUNIT
            {
                get
                {
                    return (string)SCHEDULETYPE.SCHEDULEINFO.EXECUTEINTERVALUNITProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.EXECUTEINTERVALUNITProperty, "FEXECUTEINTERVALUNIT", base.DataEntity, value);
                }
            }

            public DateTime? EXECUTETIME
            {
                get
                {
                    return (DateTime?)SCHEDULETYPE.SCHEDULEINFO.EXECUTETIMEProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.EXECUTETIMEProperty, "FEXECUTETIME", base.DataEntity, value);
                }
            }

            public string Id
            {
                get
                {
                    return (string)SCHEDULETYPE.SCHEDULEINFO.IdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    // Like the header Id, writes directly through the DynamicProperty without a
                    // field key.
                    SCHEDULETYPE.SCHEDULEINFO.IdProperty.SetValue(base.DataEntity, value);
                }
            }

            /// <summary>
            /// Declared bool but mapped with DbType.StringFixedLength below, so the column type is
            /// a fixed-length string while the getter expects a boxed bool.
            /// </summary>
            public bool ISASYNCJOB
            {
                get
                {
                    return (bool)SCHEDULETYPE.SCHEDULEINFO.ISASYNCJOBProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.ISASYNCJOBProperty, "FISASYNCJOB", base.DataEntity, value);
                }
            }

            public string ParameterFormId
            {
                get
                {
                    return (string)SCHEDULETYPE.SCHEDULEINFO.ParameterFormIdProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.ParameterFormIdProperty, "FParameterFormId", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Held as one opaque string next to ParameterFormId; this view does not parse or check
            /// it.
            /// </summary>
            public string Parameters
            {
                get
                {
                    return (string)SCHEDULETYPE.SCHEDULEINFO.ParametersProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.ParametersProperty, "FParameters", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Plain string; the view enforces no set of allowed status values.
            /// </summary>
            public string STATUS
            {
                get
                {
                    return (string)SCHEDULETYPE.SCHEDULEINFO.STATUSProperty.GetValue(base.DataEntity);
                }
                set
                {
                    base.SetValue(SCHEDULETYPE.SCHEDULEINFO.STATUSProperty, "FSTATUS", base.DataEntity, value);
                }
            }

            /// <summary>
            /// Row registrations run in this nested class's own static initialization. Each reads
            /// SCHEDULETYPE.SCHEDULEINFOType, and that access first runs the outer class's static
            /// initializers, so the type is already set.
            /// </summary>
            public static readonly DynamicProperty BEGINTIMEProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("BEGINTIME", typeof(DateTime?), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FBEGINTIME"
                }
            });

            public static readonly DynamicProperty ENDTIMEProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("ENDTIME", typeof(DateTime?), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FENDTIME"
                }
            });

            public static readonly DynamicProperty EXECUTEINTERVALProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("EXECUTEINTERVAL", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FEXECUTEINTERVAL"
                }
            });

            public static readonly DynamicProperty EXECUTEINTERVALUNITProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("EXECUTEINTERVALUNIT", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FEXECUTEINTERVALUNIT"
                }
            });

            public static readonly DynamicProperty EXECUTETIMEProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("EXECUTETIME", typeof(DateTime?), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FEXECUTETIME"
                }
            });

            /// <summary>
            /// Row key mapped to FSCHEDULEID, built with SimplePropertyAttribute(true) and an
            /// AnsiString column like the header Id.
            /// </summary>
            public static readonly DynamicProperty IdProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute(true)
                {
                    Alias = "FSCHEDULEID",
                    DbType = DbType.AnsiString
                }
            });

            public static readonly DynamicProperty ISASYNCJOBProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("ISASYNCJOB", typeof(bool), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FISASYNCJOB",
                    DbType = DbType.StringFixedLength
                }
            });

            public static readonly DynamicProperty ParameterFormIdProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("ParameterFormId", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FPARAMETERFORMID"
                }
            });

            public static readonly DynamicProperty ParametersProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("Parameters", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FPARAMETERS"
                }
            });

            public static readonly DynamicProperty STATUSProperty = SCHEDULETYPE.SCHEDULEINFOType.RegisterSimpleProperty("STATUS", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FSTATUS"
                }
            });
        }

        /// <summary>
        /// Read-only view of the creating user, reached through CREATEUSERID; it derives from
        /// IdView and adds only Name.
        /// </summary>
        public class User : IdView
        {
            public User(DynamicObject obj) : base(obj)
            {
            }

            public static implicit operator SCHEDULETYPE.User(DynamicObject obj)
            {
                SCHEDULETYPE.User result;
                // Null in gives null out, which is what lets CREATEUSERID return null for a
                // missing creator.
                if (obj != null)
                {
                    result = new SCHEDULETYPE.User(obj);
                }
                else
                {
                    result = null;
                }
                return result;
            }

            public string Name
            {
                get
                {
                    // Name has no setter, so this view only reads the user record.
                    return (string)SCHEDULETYPE.User.NameProperty.GetValue(base.DataEntity);
                }
            }

            /// <summary>
            /// Registered on UserType and mapped to FNAME.
            /// </summary>
            public static readonly DynamicProperty NameProperty = SCHEDULETYPE.UserType.RegisterSimpleProperty("Name", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FNAME"
                }
            });
        }
    }
}
