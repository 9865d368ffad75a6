/*
 * Gives typed access to one role authorization entry of a workflow template. The entry is a record
 * id and a role id stored in a DynamicObject whose dynamic type the static constructor creates
 * once. The Id and RoleId accessors go through the static DynamicProperty handles registered
 * there. The runtime runs the static constructor before the first instance or static access, so
 * those handles are in place before any read or write.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    public class RoleAuthModel : DynamicObjectView, IAuth
    {
        /// <summary>
        /// 模板的角色授权标识
        /// </summary>
        public static readonly DynamicObjectType RoleAuthModelType;

        /// <summary>
        /// 临时模板角色授权ID属性
        /// </summary>

        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 角色ID
        /// </summary>
        public static readonly DynamicProperty RoleIdProperty;




        /// <summary>
        /// Wraps an existing DynamicObject, exposed by the base as DataEntity; the parameterless
        /// constructor creates an empty one of RoleAuthModelType.
        /// </summary>
        public RoleAuthModel(DynamicObject obj) : base(obj)
        {
        }
        public RoleAuthModel() : base(new DynamicObject(RoleAuthModelType))
        {
        }

        /// <summary>
        /// Implicit conversion from DynamicObject that builds a new view through the one-argument
        /// constructor.
        /// </summary>
        public static implicit operator RoleAuthModel(DynamicObject obj)
        {
            return new RoleAuthModel(obj);
        }


        /// <summary>
        /// Casting unboxes the stored value, so it must be a boxed long, and a null value throws;
        /// RoleId behaves the same.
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

        public  long RoleId
        {
            get
            {
                return (long)RoleIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                RoleIdProperty.SetValue(this.DataEntity, value);
            }
        }



        /// <summary>
        /// Creates the type, then registers Id and RoleId with null defaults; only Id uses
        /// SimplePropertyAttribute(true), and each Alias gives the storage name used for the type
        /// or property.
        /// </summary>
        static RoleAuthModel()
        {
            // Init Metadata
            RoleAuthModelType = new DynamicObjectType("RoleAuthModel"
                , null                                       // Base
                , null// ObjectRuntimeType
                , default(DataEntityTypeFlag)                  // Flags
                , new DataEntityTypeAttribute // Attributes
                    {
                        Alias = "T_WF_TEMPLATEROLE"           //BOS Model
                    });

            IdProperty = RoleAuthModelType.RegisterSimpleProperty("Id"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute(true)  // Attributes
                    {
                        Alias = "FTmpRoleID"
                    });

            RoleIdProperty = RoleAuthModelType.RegisterSimpleProperty("RoleId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FRoleId"
                    });




        }
    }
}   
