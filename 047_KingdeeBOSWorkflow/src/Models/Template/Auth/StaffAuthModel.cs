/*
 * Gives typed access to one staff authorization entry of a workflow template. The entry is a
 * record id and a staff id kept in a DynamicObject of a dynamic type that the static constructor
 * builds once. Both accessors reach the data only through the static DynamicProperty handles
 * registered there. The runtime runs that constructor before any instance is created, so the
 * handles are always assigned when the accessors are used.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    public class StaffAuthModel : DynamicObjectView, IAuth
    {
        /// <summary>
        /// 模板的人员授权标识
        /// </summary>
        public static readonly DynamicObjectType StaffAuthModelType;

        /// <summary>
        /// 临时模板人员授权ID属性
        /// </summary>

        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 人员ID
        /// </summary>
        public static readonly DynamicProperty StaffIdProperty;




        /// <summary>
        /// Wraps an existing DynamicObject; the parameterless constructor instead starts from an
        /// empty one of StaffAuthModelType.
        /// </summary>
        public StaffAuthModel(DynamicObject obj) : base(obj)
        {
        }
        public StaffAuthModel() : base(new DynamicObject(StaffAuthModelType))
        {
        }

        /// <summary>
        /// Implicit conversion letting a DynamicObject stand where a StaffAuthModel is expected, by
        /// building a new view over it.
        /// </summary>
        public static implicit operator StaffAuthModel(DynamicObject obj)
        {
            return new StaffAuthModel(obj);
        }


        /// <summary>
        /// The cast unboxes, so the object must hold a boxed long, and a null value throws; StaffId
        /// has the same requirement.
        /// </summary>
        public  long Id
        {
            get
            {
                return (long)IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }

        public  long StaffId
        {
            get
            {
                return (long)StaffIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                StaffIdProperty.SetValue(this.DataEntity, value);
            }
        }




        /// <summary>
        /// Builds the type, then registers Id followed by StaffId with null defaults; only Id is
        /// given SimplePropertyAttribute(true), and the Alias strings are the storage names for the
        /// type and each property.
        /// </summary>
        static StaffAuthModel()
        {
            // Init Metadata
            StaffAuthModelType = new DynamicObjectType("StaffAthModel"
                , null                                       // Base
                , null// ObjectRuntimeType
                , default(DataEntityTypeFlag)                  // Flags
                , new DataEntityTypeAttribute // Attributes
                    {
                        Alias = "T_WF_TEMPLATESTAFF"           //BOS Model
                    });

            IdProperty = StaffAuthModelType.RegisterSimpleProperty("Id"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute(true)  // Attributes
                    {
                        Alias = "FTmpStaffId"
                    });

            StaffIdProperty = StaffAuthModelType.RegisterSimpleProperty("StaffId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FStaffId"
                    });




        }
    }
}   
