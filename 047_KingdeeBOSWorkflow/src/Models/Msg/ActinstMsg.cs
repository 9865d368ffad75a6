/*
 * Gives typed access to an ORM DynamicObject that records one message for a workflow activity
 * instance. Its schema is the type alias T_WF_ACTINSTMSG with six columns, and the static
 * constructor registers it once. Each property reads or writes the wrapped DataEntity through one
 * of the static DynamicProperty handles. The parameterless constructor builds an empty object of
 * ActinstMsgType, while the implicit operator wraps an existing DynamicObject.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;


namespace Kingdee.BOS.Workflow.Models.Msg
{
    //流程节点操作日志信息
    public class ActinstMsg : DynamicObjectView
    {
        /// <summary>
        /// These are filled only by the static constructor. C# runs that constructor before any of
        /// them is first used, so ActinstMsgType is set before the parameterless constructor needs
        /// it.
        /// </summary>
        public static readonly DynamicObjectType ActinstMsgType;
        public static readonly DynamicProperty ActinstMsgIdProperty;
        public static readonly DynamicProperty ActinstIdProperty;
        public static readonly DynamicProperty ReceiverIdProperty;
        public static readonly DynamicProperty CreateTimeProperty;
        public static readonly DynamicProperty ProcinstIdProperty;
        public static readonly DynamicProperty ActivityIdProPerty;

        /// <summary>
        /// All property access goes through the DynamicObject passed here.
        /// </summary>
        public ActinstMsg(DynamicObject obj) : base(obj)
        {
        }

        //构造函数
        public ActinstMsg() : this(new DynamicObject(ActinstMsgType))
        {
        }

        //强制类型转换 
        public static implicit operator ActinstMsg(DynamicObject obj)
        {
            // A new wrapper is made on each conversion.
            return new ActinstMsg(obj);
        }



        //实例ID
        public string ActinstMsgId
        {
            get
            {
                return (string)ActinstMsgIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActinstMsgIdProperty.SetValue(this.DataEntity, value);
            }
        }

        //实例ID
        public string ActinstId
        {
            get
            {
                return (string)ActinstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActinstIdProperty.SetValue(this.DataEntity, value);
            }
        }

        //接收人ID
        public Int32 ReceiverId
        {
            get
            {
                // This is an unboxing cast. If the stored value is null or is not a boxed int, it
                // throws.
                return (Int32)ReceiverIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ReceiverIdProperty.SetValue(this.DataEntity, value);
            }
        }

        //创建时间
        public DateTime CreateTime
        {
            get
            {
                // The value must be a boxed DateTime. A null value throws on unboxing.
                return (DateTime)CreateTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        //当前流程ID
        public string ProcinstID
        {
            get
            {
                return (string)ProcinstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcinstIdProperty.SetValue(this.DataEntity, value);
            }
        }

        //活动ID
        public int ActivityId
        {
            get
            {
                // The handle is ActivityIdProPerty, spelled that way in the field list. Like
                // ReceiverId, the stored value must be a boxed int.
                return (int)ActivityIdProPerty.GetValue(this.DataEntity);
            }
            set
            {
                ActivityIdProPerty.SetValue(this.DataEntity, value);
            }
        }


        static ActinstMsg()
        {

            // Each registered property below is paired with a database column alias under this
            // type alias.
            ActinstMsgType = new DynamicObjectType("ActinstMsg", null, null, 0, new DataEntityTypeAttribute
            {
                Alias = "T_WF_ACTINSTMSG",
            });

            // ActinstMsgId is the primary key. It is the only property registered with
            // SimplePropertyAttribute(true).
            ActinstMsgIdProperty = ActinstMsgType.RegisterSimpleProperty("ActinstMsgId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FActinstMsgId",
                PrimaryKey = true,
            });


            ActinstIdProperty = ActinstMsgType.RegisterSimpleProperty("ActinstId", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FActinstId",
            });

            ReceiverIdProperty = ActinstMsgType.RegisterSimpleProperty("ReceiverId", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "FReceiverId",
            });



            CreateTimeProperty = ActinstMsgType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FCreateTime",
            });


            ProcinstIdProperty = ActinstMsgType.RegisterSimpleProperty("ProcinstId", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FProcinstId",
            });

            // The property is registered as int, which matches the int cast used by ActivityId.
            ActivityIdProPerty = ActinstMsgType.RegisterSimpleProperty("ActivityId", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "FActivityId",
            });
        }
    }
}
