/*
 * Captures a business object type's identity, naming, module and package data as a serializable
 * snapshot. Its only constructor requires an ObjectType, so an instance cannot be created without
 * a source object.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class ObjectTypeSurrogate
    {
        /// <summary>
        /// Copies each value straight across without checks, so a null or empty Id is accepted.
        /// </summary>
        public ObjectTypeSurrogate(ObjectType objectType)
        {
            // A null source throws with a localized message before any value is read.
            if (objectType == null)
            {
                throw new ArgumentNullException(ResManager.LoadKDString("业务对象类型为空", "002024030011542", SubSystemType.FORM));
            }
            this.Id = objectType.Id;
            this.FirstNonExtendObjectID = objectType.FirstNonExtendObjectID;
            this.Name = objectType.Name;
            this.ModelTypeId = objectType.ModelTypeId;
            this.SubSystemId = objectType.SubSystemId;
            this.ModelTypeSubId = objectType.ModelTypeSubId;
            // DevType keeps the Enu_DevType enum value itself, whereas the layout surrogate stores
            // DevType as text.
            this.DevType = objectType.DevType;
            this.BaseObjectId = objectType.BaseObjectId;
            this.BaseObjectName = objectType.BaseObjectName;
            this.PackageId = objectType.PackageId;
            // PermissionId is set to an empty string whatever the source holds, so a fresh
            // instance never holds null here.
            this.PermissionId = "";
        }

        /// <summary>
        /// 业务对象类型的id
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// 按照继承关系，最开始的原始的那个业务对象类型的id
        /// </summary>
        public String FirstNonExtendObjectID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 模块id
        /// </summary>
        public Int32 ModelTypeId { get; set; }

        /// <summary>
        /// 子系统ID（无效，请直接从模块中取得）
        /// </summary>
        public String SubSystemId { get; set; }

        /// <summary>
        /// 小模块Id(无效，请直接取得表单对应的子功能ID)
        /// </summary>
        public Int32 ModelTypeSubId { get; set; }

        /// <summary>
        /// 开发语言
        /// </summary>
        public Enu_DevType DevType { get; set; }

        /// <summary>
        /// 对应表单编号
        /// </summary>
        public String BaseObjectId { get; set; }

        /// <summary>
        /// 对应表单名称
        /// </summary>
        public String BaseObjectName { get; set; }

        /// <summary>
        /// 对应产品ID
        /// </summary>
        public String PackageId { get; set; }

        /// <summary>
        /// 应用关联的业务对象类型权限ID（不需要赋值）
        /// </summary>
        public String PermissionId { get; set; }
    }
}
