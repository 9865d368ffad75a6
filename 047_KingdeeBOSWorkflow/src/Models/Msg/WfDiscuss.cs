/*
 * Gives typed access to an ORM DynamicObject that stores one comment on a workflow process
 * instance. Its schema is the type alias t_wf_discuss with a long key FID, and the static
 * constructor registers it once. The five persisted properties read and write the wrapped
 * DataEntity through static DynamicProperty handles. CreatorName, CreatorHeadImg and ReceiverIds
 * are ordinary auto-properties that are not registered on the type, so they live only on the
 * wrapper instance and are not stored in DataEntity. There is no parameterless constructor, so a
 * caller must supply a DynamicObject, for example new DynamicObject(WfDiscussItemType).
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace Kingdee.BOS.Workflow.Models.Msg
{
    /// <summary>    
    /// 流程评论
    /// </summary>    
    public class WfDiscuss : DynamicObjectView
    {
        /// <summary>
        /// The static constructor assigns these fields before any of them is first read.
        /// </summary>
        public static readonly DynamicObjectType WfDiscussItemType;

        public static readonly DynamicProperty WfDiscussIdProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        public static readonly DynamicProperty ContentProperty;
        public static readonly DynamicProperty ProcInstIdProperty;

        //构造函数
        public WfDiscuss(DynamicObject obj) : base(obj)
        {
        }

        //强制类型转换
        public static implicit operator WfDiscuss(DynamicObject obj)
        {
            // Each conversion makes a fresh wrapper, so the non-persisted properties start at
            // their defaults. For example, a CreatorName set on one wrapper is missing on a second
            // wrapper made from the same DynamicObject.
            return new WfDiscuss(obj);
        }

        /// <summary>
        /// 流程评论内码
        /// </summary>
        [Description("流程评论内码")]
        public long WfDiscussId
        {
            get
            {
                // The value is unboxed to long. A boxed int or a null value throws.
                return (long)WfDiscussIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                WfDiscussIdProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// 创建人内码
        /// </summary>
        [Description("创建人内码")]
        public long CreatorId
        {
            get
            {
                // CreatorId is unboxed the same way, so the stored value must be a boxed long.
                return (long)CreatorIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// 创建时间
        /// </summary>
        [Description("创建时间")]
        public DateTime CreateDate
        {
            get
            {
                // The value must be a boxed DateTime. A null value throws on unboxing.
                return (DateTime)CreateDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateDateProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// 评论内容
        /// </summary>
        [Description("评论内容")]
        public string Content
        {
            get
            {
                // A string cast passes null through, unlike the value-type casts above.
                return (string)ContentProperty.GetValue(this.DataEntity);
            }
            set
            {
                ContentProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// 流程实例内码
        /// </summary>
        [Description("流程实例内码")]
        public string ProcInstId
        {
            get
            {
                // ProcInstId is a string, while WfDiscussId and CreatorId are long.
                return (string)ProcInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ProcInstIdProperty.SetValue(this.DataEntity, value);
            }
        }


        #region 非持久化属性       

        /// <summary>
        /// 创建人姓名
        /// </summary>
        [Description("创建人姓名")]
        public string CreatorName { get; set; }

        /// <summary>
        /// 创建人头像
        /// </summary>
        [Description("创建人头像")]
        public string CreatorHeadImg { get; set; }

        /// <summary>
        /// 通知接收人Ids
        /// </summary>
        [Description("通知接收人用户Id集合")]
        public List<long> ReceiverIds { get; set; }
        #endregion


        /// <summary>
        /// The static constructor registers only the five persisted properties. The three
        /// auto-properties are left out of the ORM type.
        /// </summary>
        static WfDiscuss()
        {
            WfDiscussItemType = new DynamicObjectType("WfDiscuss", null, null, 0, new DataEntityTypeAttribute
            {
                Alias = "t_wf_discuss"
            });

            // WfDiscussId is the primary key. It is the only property registered with
            // SimplePropertyAttribute(true).
            WfDiscussIdProperty = WfDiscussItemType.RegisterSimpleProperty("WfDiscussId", typeof(long), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FID",
                PrimaryKey = true,
            });

            // The remaining properties are plain columns with no key flag.
            CreatorIdProperty = WfDiscussItemType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute
            {
                Alias = "FCREATORID",
            });

            CreateDateProperty = WfDiscussItemType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FCREATEDATE",
            });

            ContentProperty = WfDiscussItemType.RegisterSimpleProperty("Content", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FCONTENT",
            });

            ProcInstIdProperty = WfDiscussItemType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FPROCINSTID",
            });
        }
    }
}
