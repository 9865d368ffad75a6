/*
 * Converts a permission object between this serializable form and a dynamic object. SetValue reads
 * its number, subsystem, status and preset flag. BuildDynamicObject writes them back, but only
 * when id, number and child items are all present. The child items are checked but not written
 * into the built object.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    [Serializable]
    public class PermissionObject : AbstractPreInsertData
    {
        /// <summary>
        /// Backing field for ForbidStatus. The getter replaces an empty value with "A" on read.
        /// </summary>
        string _forbidStatus = "A";
        public PermissionObject() : base()
        {
            this.items = new List<PermissionItem>();
            ForbidStatus = "A";
            // Number starts as an empty string rather than null, which matches its
            // DefaultValue("").
            Number = "";
            IsSysPreset=true;

        }

        /// <summary>
        /// 编码
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public string Number { get; set; }

        /// <summary>  
        /// 所属系统
        /// </summary>
        [SimpleProperty]
        public string SubSystemId { get; set; }

        /// <summary>  
        /// 禁用状态
        /// </summary>
        [SimpleProperty, DefaultValue("A")]
        public string ForbidStatus { get { if (StringUtils.IsEmpty(_forbidStatus)) _forbidStatus = "A"; return _forbidStatus; } set { _forbidStatus = value; } }

        /// <summary>  
        /// 系统预置
        /// </summary>
        [SimpleProperty, DefaultValue(true)]
        public bool IsSysPreset { get; set; }

        /// <summary>  
        /// 子集（权限点）
        /// </summary>
        [CollectionProperty]
        public List<PermissionItem> items { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);

            // Surrounding whitespace is trimmed from the number, but its case is kept, unlike
            // PermissionItem.
            this.Number = dynamicObject["Number"].ToString().Trim();
            this.SubSystemId = dynamicObject["SubSystemId_Id"].ToString();
            this.ForbidStatus = dynamicObject["ForbidStatus"].ToString();
            this.IsSysPreset = (bool)dynamicObject["IsSysPreset"];


        }

        /// <summary>
        /// 根据当前预置数据对象创建权限对象动态对象
        /// </summary>
        /// <returns></returns>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            // Returns null instead of building an object when the id or number is empty or there
            // are no child items. So a permission object with no points is never produced.
            if (StringUtils.IsEmpty(Id))
                return null;

            if (StringUtils.IsEmpty(Number))
                return null;

            //无传入子集权限点
            if (ListUtils.IsEmpty(this.items))
                return null;

            DynamicObject dynamicObject = base.BuildDynamicObject(dynamicObjectType);
            dynamicObject["Number"] = this.Number;
            dynamicObject["SubSystemId_Id"] = this.SubSystemId;
            dynamicObject["ForbidStatus"] = this.ForbidStatus;

            // IsSysPreset is written only if the target type declares the property.
            if ((dynamicObjectType.Properties as DynamicObjectDynamicProperyCollection).ContainsKey("IsSysPreset"))
                dynamicObject["IsSysPreset"] = this.IsSysPreset;

            return dynamicObject;
        }
    }
}
