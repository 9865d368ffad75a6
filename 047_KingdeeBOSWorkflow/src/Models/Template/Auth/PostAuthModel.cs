/*
 * Gives typed access to one post authorization entry of a workflow template. The entry is a record
 * id and a post id held in a DynamicObject of a dynamic type built by the static constructor. Both
 * properties read and write the underlying object through static DynamicProperty handles
 * registered there. The runtime runs that constructor before any instance exists, so the handles
 * are set whenever an accessor runs.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    public class PostAuthModel : DynamicObjectView, IAuth
    {
        /// <summary>
        /// 模板的岗位授权标识
        /// </summary>
        public static readonly DynamicObjectType PostAuthModelType;

        /// <summary>
        /// 临时模板岗位授权ID属性
        /// </summary>

        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 岗位ID
        /// </summary>
        public static readonly DynamicProperty PostIdProperty;




        /// <summary>
        /// Wraps an existing DynamicObject; the parameterless constructor below instead creates an
        /// empty one of PostAuthModelType.
        /// </summary>
        public PostAuthModel(DynamicObject obj) : base(obj)
        {
        }
        public PostAuthModel() : base(new DynamicObject(PostAuthModelType))
        {
        }

        /// <summary>
        /// Implicit conversion that builds a new view over the given DynamicObject.
        /// </summary>
        public static implicit operator PostAuthModel(DynamicObject obj)
        {
            return new PostAuthModel(obj);
        }


        /// <summary>
        /// The unboxing cast needs a boxed long in the object, and a null value throws; PostId
        /// follows the same rule.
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

        public  long PostId
        {
            get
            {
                return (long)PostIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                PostIdProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// Registers Id, then PostId, each with a null default; only Id gets
        /// SimplePropertyAttribute(true), and the Alias strings are the storage names for the type
        /// and each property.
        /// </summary>
        static PostAuthModel()
        {
            // Init Metadata
            PostAuthModelType = new DynamicObjectType("PostAuthModel"
                , null                                       // Base
                , null// ObjectRuntimeType
                , default(DataEntityTypeFlag)                  // Flags
                , new DataEntityTypeAttribute // Attributes
                    {
                        Alias = "T_WF_TEMPLATEPOST"           //BOS Model
                    });

            IdProperty = PostAuthModelType.RegisterSimpleProperty("Id"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute(true)  // Attributes
                    {
                        Alias = "FTmpPosetId"
                    });

            PostIdProperty = PostAuthModelType.RegisterSimpleProperty("PostId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FPostId"
                    });




        }
    }
}   
