/*
 * Gives typed access to one department authorization entry of a workflow template. The entry is
 * stored in a DynamicObject of a dynamic type built once by the static constructor. The static
 * DynamicProperty handles registered there are the only path the instance properties use to reach
 * the data. The runtime runs that constructor before any instance or static member is used, so the
 * handles are set first. Besides a record id and department id, an entry holds a flag for
 * including sub-departments and a Latitude value exposed as the DepartmentAuthLautitude enum.
 */
using System.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
namespace Kingdee.BOS.Workflow.Models.Template.Auth
{
    public class DepartmentAuthModel : DynamicObjectView, IAuth
    {
        /// <summary>
        /// 模板的部门授权标识
        /// </summary>
        public static readonly DynamicObjectType DepartmentAuthType;

        /// <summary>
        /// 临时模板部门授权ID属性
        /// </summary>

        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 部门ID
        /// </summary>
        public static readonly DynamicProperty DepartmentIdProperty;
        /// <summary>
        /// 是否包含下级部门
        /// </summary>
        public static readonly DynamicProperty IsIncludeSubProperty;
        /// <summary>
        /// Handle for Latitude; unlike the other three handles it is registered with data type
        /// string.
        /// </summary>
        public static readonly DynamicProperty LatitudeProperty;
        /// <summary>
        /// Wraps an existing DynamicObject, which the base exposes as DataEntity to every accessor.
        /// </summary>
        public DepartmentAuthModel(DynamicObject obj) : base(obj)
        {
        }
        /// <summary>
        /// Builds an empty record of DepartmentAuthType; the static constructor has already run by
        /// this point.
        /// </summary>
        public DepartmentAuthModel() : base(new DynamicObject(DepartmentAuthType))
        {
        }

        /// <summary>
        /// Implicit conversion that wraps a DynamicObject in a new view through the one-argument
        /// constructor.
        /// </summary>
        public static implicit operator DepartmentAuthModel(DynamicObject obj)
        {
            return new DepartmentAuthModel(obj);
        }


        /// <summary>
        /// Unboxing cast: the stored value must be a boxed long, and a null value makes the cast
        /// throw; DepartmentId follows the same rule.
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

        public  long DepartmentId
        {
            get
            {
                return (long)DepartmentIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                DepartmentIdProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// The getter casts straight to bool, so the value in the object must already be a boxed
        /// bool even though the column is declared as one fixed-length character.
        /// </summary>
        public bool IsIncludeSub
        {
            get
            {
                return (bool)IsIncludeSubProperty.GetValue(DataEntity);
            }
            set
            {
                IsIncludeSubProperty.SetValue(this.DataEntity, value);
            }
        }
        public DepartmentAuthLautitude Latitude
        {
            get
            {
                // Convert.ToInt32 accepts a boxed int or a numeric string, so 2 and "2" both give
                // enum value 2; a null value converts to 0, and non-numeric text throws
                // FormatException.
                return (DepartmentAuthLautitude)Convert.ToInt32(LatitudeProperty.GetValue(this.DataEntity));
            }
            set
            {
                // Writes the enum as a boxed int, which the getter's Convert.ToInt32 reads back to
                // the same member.
                LatitudeProperty.SetValue(this.DataEntity, (int)value);
            }
        }
        /// <summary>
        /// Builds the type and registers its four properties in order; the Alias values are the
        /// storage names used for the type and each property.
        /// </summary>
        static DepartmentAuthModel()
        {
            // Init Metadata
            DepartmentAuthType = new DynamicObjectType("DepartmentAuthModel"
                , null                                       // Base
                , null// ObjectRuntimeType
                , default(DataEntityTypeFlag)                  // Flags
                , new DataEntityTypeAttribute // Attributes
                    {
                        Alias = "T_WF_TEMPLATEDEPARTMENT"           //BOS Model
                    });

            IdProperty = DepartmentAuthType.RegisterSimpleProperty("Id"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute(true)  // Attributes
                    {
                        Alias = "FTmpDptId"
                    });

            DepartmentIdProperty = DepartmentAuthType.RegisterSimpleProperty("DepartmentId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FDptId"
                    });
            // DbType StringFixedLength with Size 1 declares this flag's column as a single
            // fixed-width character.
            IsIncludeSubProperty = DepartmentAuthType.RegisterSimpleProperty("IsIncludeSub"
                , typeof(bool)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FIsIncludeSub"
                        ,
                        DbType = DbType.StringFixedLength,
                        Size = 1

                    });

            LatitudeProperty = DepartmentAuthType.RegisterSimpleProperty("Latitude"
                , typeof(string)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FLatitude"
                    });
        }
    }
}   
