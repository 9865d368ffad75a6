/*
 * Gives typed read/write access to a record whose DynamicObjectType is mapped to the table alias
 * t_WF_PrcCustomizedConfig. The static constructor builds that type once per AppDomain and
 * registers each field against a column alias, plus a child collection of ActivityConfig rows.
 * Every instance then shares the static DynamicProperty handles it returns. Each instance property
 * gets or sets its value through the matching handle on the wrapped DynamicObject, and the child
 * collection is wrapped lazily and cached per view.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.Template
{
    public class WorkFlowTemplateVersionModel : DynamicObjectView
    {
        /// <summary>
        /// Shared schema for every instance. The DynamicObject handed to the constructor is read
        /// through handles registered on this type, so it should have been created from it.
        /// </summary>
        public static readonly DynamicObjectType WorkFlowTemplateVersionModelType;

        public static readonly DynamicProperty IDProperty;

        
        public static readonly DynamicProperty TmpDetailIDProperty;
        
        public static readonly DynamicProperty TmpIDProperty;

        
        public static readonly DynamicProperty VerIDProperty;

        
        public static readonly DynamicProperty ActivityConfigCollectionPropterty;
        
         public static readonly DynamicProperty CreatUserProperty;
         
         public static readonly DynamicProperty CreatTimeProperty;
         
         public static readonly DynamicProperty ModifiedUserProperty;
         
         public static readonly DynamicProperty ModifiedTimeProperty;
         static  WorkFlowTemplateVersionModel()
        {
            // Created first because every RegisterSimpleProperty and RegisterCollectionProperty
            // call below adds its property to this object.
            WorkFlowTemplateVersionModelType = new DynamicObjectType("WorkFlowTemplateVersionModel", null, null, 
                default(DataEntityTypeFlag), new object[]
            {
                new DataEntityTypeAttribute
                {
                    Alias = "t_WF_PrcCustomizedConfig"
                }
            });
            // The key property: its column alias FTmpVerDetailID is marked PrimaryKey, and the
            // getter's (long) unboxing cast needs a boxed long stored in the entity.
            IDProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("ID", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FTmpVerDetailID",
                    PrimaryKey = true
                }
            });
            // Registered under the name "TmpDetail", not "TmpDetailID", so any name-based lookup
            // such as Properties[...] must use this string.
            TmpDetailIDProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("TmpDetail", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FTmpDetailID"
                }
            });
            TmpIDProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("TmpID", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FTmpID"
                }
            });
            
            // The version ID is a string column, unlike the three long identifiers above it.
            VerIDProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("VerID", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FVERSIONID"
                }
            });
            // Child collection with no column alias; its element type is
            // ActivityConfig.ActivityConfigType, read when this static constructor runs.
            ActivityConfigCollectionPropterty = WorkFlowTemplateVersionModelType.RegisterCollectionProperty("ActivityConfigCollection", ActivityConfig.ActivityConfigType, (Type)null, new object[0]);
           
            CreatUserProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("CreatUser", typeof(string), null, false, new object[] {
                new SimplePropertyAttribute {
                    Alias = "FCreatUser"
                }
            });
            CreatTimeProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("CreatTime", typeof(DateTime), null, false, new object[] {
                new SimplePropertyAttribute {
                    Alias = "FCreatTime"
                }
            });
            ModifiedUserProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("ModifiedUser", typeof(string), null, false, new object[] {
                new SimplePropertyAttribute {
                    Alias = "FModifiedUser"
                }
            });
            ModifiedTimeProperty = WorkFlowTemplateVersionModelType.RegisterSimpleProperty("ModifiedTime", typeof(DateTime), null, false, new object[] {
                new SimplePropertyAttribute {
                    Alias = "FModifiedTime"
                }
            });
        }
        /// <summary>
        /// Cached wrapper for the child collection, built on the first read of ActivityCollection
        /// and reused afterwards by this view only.
        /// </summary>
        private DynamicObjectViewCollection<Models.ActivityConfig> _activityCollection;

        /// <summary>
        /// Creates a fresh DynamicObject of the shared type and wraps it, so a new model gets its
        /// own entity rather than sharing one.
        /// </summary>
        public WorkFlowTemplateVersionModel() : this(new DynamicObject(WorkFlowTemplateVersionModelType))
        {
        }
        public WorkFlowTemplateVersionModel(DynamicObject obj) : base(obj)
        {
        }
        
        /// <summary>
        /// Lets a DynamicObject be assigned directly to this type. Each conversion builds a new
        /// view, so ActivityCollection caches are not shared between two conversions of the same
        /// object.
        /// </summary>
        public static implicit operator WorkFlowTemplateVersionModel(DynamicObject obj)
        {
            return new WorkFlowTemplateVersionModel(obj);
        }
        
         public long ID
        {
            get
            {
                // Reads through the shared static handle on the wrapped entity; every scalar
                // property below follows the same get/set pattern.
                return (long)IDProperty.GetValue(base.DataEntity);
            }
            set
            {
                IDProperty.SetValue(base.DataEntity, value);
            }
        }
            
         public long TmpDetail 
        {
            get
            {
                return (long)TmpDetailIDProperty.GetValue(base.DataEntity);
            }
            set
            {
                TmpDetailIDProperty.SetValue(base.DataEntity, value);
            }
        }    
         public long TmpID
        {
            get
            {
                return (long)TmpIDProperty.GetValue(base.DataEntity);
            }
            set
            {
                TmpIDProperty.SetValue(base.DataEntity, value);
            }
        }
         public string VerID 
        {
            get
            {
                return (string)VerIDProperty.GetValue(base.DataEntity);
            }
            set
            {
                VerIDProperty.SetValue(base.DataEntity, value);
            }
        }
                 public DynamicObjectViewCollection<Models.ActivityConfig> ActivityCollection
        {
            get
            {
                // Built once: the first call wraps the DynamicObjectCollection stored in the
                // entity, and later calls return that same wrapper object.
                if (_activityCollection == null)
                {
                    _activityCollection = new DynamicObjectViewCollection<Models.ActivityConfig>((DynamicObjectCollection)ActivityConfigCollectionPropterty.GetValue(base.DataEntity));
                }
                return _activityCollection;
            }
        }
         public string CreatUser 
        {
            get
            {
                return (string)CreatUserProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatUserProperty.SetValue(base.DataEntity, value);
            }
        }
         public DateTime CreatTime 
        {
            get
            {
                // The (DateTime) unboxing cast requires the entity to hold a DateTime here;
                // ModifiedTime follows the same rule.
                return (DateTime)CreatTimeProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatTimeProperty.SetValue(base.DataEntity, value);
            }
        }
         public string ModifiedUser 
        {
            get
            {
                return (string)ModifiedUserProperty.GetValue(base.DataEntity);
            }
            set
            {
                ModifiedUserProperty.SetValue(base.DataEntity, value);
            }
        }
         public DateTime ModifiedTime 
        {
            get
            {
                return (DateTime)ModifiedTimeProperty.GetValue(base.DataEntity);
            }
            set
            {
                ModifiedTimeProperty.SetValue(base.DataEntity, value);
            }
        }
    }
}
