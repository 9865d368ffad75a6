/*
 * Maps rows of the t_bf_myfavourite table onto a dynamic object type with a string primary key and
 * three Int32 columns, wrapped by a view whose long properties read and write the underlying
 * DynamicObject. Getters convert whatever is stored with Convert.ToInt64, and the implicit
 * conversion wraps any DynamicObject without copying it.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    [Serializable]
    public class MyFavBFlowEntity : DynamicObjectView
    {
        #region DynamicObjectType

        /// <summary>
        /// 动态对象类型定义
        /// </summary>
        public static readonly DynamicObjectType MyFavBFlowEntityType = new DynamicObjectType(
           "MyFavBFlowEntity",
            null,
            null,
            default(DataEntityTypeFlag),
            new DataEntityTypeAttribute() { Alias = "t_bf_myfavourite" });

        /// <summary>
        /// Id is the primary key and is declared as string, yet exposed as long: the getter parses
        /// stored text with Convert.ToInt64, e.g. "1001" gives 1001, and a null value gives 0.
        /// </summary>
        public static readonly DynamicProperty IdProperty = MyFavBFlowEntityType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true) { Alias = "FId", PrimaryKey = true });

        public static readonly DynamicProperty PublishEntryIdProperty = MyFavBFlowEntityType.RegisterSimpleProperty("PublishEntryId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FPublishEntryId" });

        public static readonly DynamicProperty UserIdProperty = MyFavBFlowEntityType.RegisterSimpleProperty("UserId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FUserId" });

        public static readonly DynamicProperty OrgIdProperty = MyFavBFlowEntityType.RegisterSimpleProperty("OrgId", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FOrgId" });

        #endregion
        public MyFavBFlowEntity(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Wraps rather than copies, so writes through the result change the given object.
        /// </summary>
        public static implicit operator MyFavBFlowEntity(DynamicObject obj)
        {
            return new MyFavBFlowEntity(obj);
        }

        /// <summary>
        /// 标识
        /// </summary>
        public long Id
        {
            get { return Convert.ToInt64(IdProperty.GetValue(DataEntity)); }
            set { IdProperty.SetValue(DataEntity, value); }
        }
        /// <summary>
        /// 发布条目Id
        /// </summary>
        public long PublishEntryId
        {
            // Convert.ToInt64 widens the stored Int32; a value that reads back as null becomes 0.
            get { return Convert.ToInt64(PublishEntryIdProperty.GetValue(DataEntity)); }
            set { PublishEntryIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 用户
        /// </summary>
        public long UserId
        {
            get { return Convert.ToInt64(UserIdProperty.GetValue(DataEntity)); }
            set { UserIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// 组织Id
        /// </summary>
        public long OrgId
        {
            get { return Convert.ToInt64(OrgIdProperty.GetValue(DataEntity)); }
            set { OrgIdProperty.SetValue(DataEntity, value); }
        }

    }
}
