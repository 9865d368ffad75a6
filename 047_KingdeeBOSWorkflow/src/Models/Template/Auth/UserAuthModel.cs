/*
 * Gives typed access to one user authorization entry of a workflow template. The entry is a record
 * id and a user id held in a DynamicObject of a dynamic type created once in the static
 * constructor. The accessors read and write through the static DynamicProperty handles registered
 * there. Because the runtime runs the static constructor before any instance exists, the handles
 * are set before the first accessor call.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    public class UserAuthModel : DynamicObjectView, IAuth
    {
        /// <summary>
        /// 模板的用户授权标识
        /// </summary>
        public static readonly DynamicObjectType UserAuthModelType;

        /// <summary>
        /// 临时模板用户授权ID属性
        /// </summary>

        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 用户ID
        /// </summary>
        public static readonly DynamicProperty UserIdProperty;




        /// <summary>
        /// Wraps an existing DynamicObject; the parameterless constructor creates an empty one of
        /// UserAuthModelType instead.
        /// </summary>
        public UserAuthModel(DynamicObject obj) : base(obj)
        {
        }
        public UserAuthModel() : base(new DynamicObject(UserAuthModelType))
        {
        }

        /// <summary>
        /// Implicit conversion that builds a new view over the given DynamicObject via the
        /// one-argument constructor.
        /// </summary>
        public static implicit operator UserAuthModel(DynamicObject obj)
        {
            return new UserAuthModel(obj);
        }


        /// <summary>
        /// Unboxing requires a boxed long in the object, and a null value makes the cast throw;
        /// UserId behaves the same.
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

        public  long UserId
        {
            get
            {
                return (long)UserIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                UserIdProperty.SetValue(this.DataEntity, value);
            }
        }




        /// <summary>
        /// Creates the type and registers Id, then UserId, each with a null default; only Id uses
        /// SimplePropertyAttribute(true), and each Alias is the storage name used for the type or
        /// property.
        /// </summary>
        static UserAuthModel()
        {
            // Init Metadata
            UserAuthModelType = new DynamicObjectType("UserAuthModel"
                , null                                       // Base
                , null// ObjectRuntimeType
                , default(DataEntityTypeFlag)                  // Flags
                , new DataEntityTypeAttribute // Attributes
                    {
                        Alias = "T_WF_TEMPLATEUSER"           //BOS Model
                    });

            IdProperty = UserAuthModelType.RegisterSimpleProperty("Id"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute(true)  // Attributes
                    {
                        Alias = "FTmpUserId"
                    });

            UserIdProperty = UserAuthModelType.RegisterSimpleProperty("UserId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FUserId"
                    });




        }
    }
}   
