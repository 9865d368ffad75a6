/*
 * Converts a permission item (point) between this serializable form and a dynamic object. SetValue
 * reads the number, remark, status, group, order, preset flag and child item ids from the object.
 * BuildDynamicObject writes them back, adding one entry row per distinct child id. A static table
 * forces a fixed group code for well-known operation numbers, whatever the item's own Group says.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    [Serializable]
    public class PermissionItem : AbstractPreInsertData
    {
        /// <summary>
        /// Backing field for ForbidStatus. The getter turns an empty value back into "A", so reads
        /// never return empty.
        /// </summary>
        string _strForbidStatus = "A";
        /// <summary>  
        /// 权限归属关系表
        /// </summary>
        static Dictionary<string, string> dctGroup;
        /// <summary>
        /// 构建静态权限点
        /// </summary>
        static PermissionItem()
        {
            // Keys are upper-case operation numbers, and BuildDynamicObject looks them up with an
            // upper-cased Number. For example, "AUDIT" always gets group "3" and "PUSH" always
            // gets "a".
            dctGroup = new Dictionary<string, string>();
            // 查看操作
            dctGroup.Add("VIEW", "1");
            dctGroup.Add("BATCHMODIFY", "2");
            dctGroup.Add("QHYWLCBB", "2");
            dctGroup.Add("DELETE", "2");
            dctGroup.Add("SUBMIT", "2");
            dctGroup.Add("NEW", "2");
            dctGroup.Add("MODIFY", "2");
            dctGroup.Add("UNAUDIT", "3");
            dctGroup.Add("AUDIT", "3");
            dctGroup.Add("IMPORT", "4");
            dctGroup.Add("EXPORT", "4");
            dctGroup.Add("PRINT", "4");
            dctGroup.Add("ACCESSORY", "4");
            dctGroup.Add("UPLOAD", "4");
            dctGroup.Add("ALLOCATE", "a");
            dctGroup.Add("CANCELALLOCATE", "a");
            dctGroup.Add("CANCEL", "a");
            dctGroup.Add("UNCANCEL", "a");
            dctGroup.Add("DISABLE", "a");
            dctGroup.Add("ENABLE", "a");
            dctGroup.Add("DRAW", "a");
            dctGroup.Add("PUSH", "a");
            dctGroup.Add("TRACKUP", "a");
            dctGroup.Add("TRACKDOWN", "a");
            dctGroup.Add("BPCHART", "a");
            dctGroup.Add("AFCHART", "a");
            dctGroup.Add("WFCHART", "a");
            dctGroup.Add("DIFFANALYSE-VIEW", "a");
            dctGroup.Add("ISSUEQUERY", "a");
            dctGroup.Add("UNCLOSE", "a");
            dctGroup.Add("ISSUE", "a");
            dctGroup.Add("CANCELISSUE", "a");
            dctGroup.Add("CLOSE", "a");
            dctGroup.Add("DIFFANALYSE-EXPORT", "a");
        }

        public PermissionItem()
            : base()
        {
            //给初始值
            this.Description = " ";
            // The single spaces match the DefaultValue attributes on Group and Description.
            this.Group = " ";
            this._strForbidStatus = "A";
            if (this.items == null)
            {
                // Guarantees a non-null child list, so BuildDynamicObject can enumerate items
                // without a null check.
                this.items = new List<PermissionItem>();
            }
            this.IsSysPreset=true;
        }

        /// <summary>  
        /// 编码
        /// </summary>
        [SimpleProperty]
        public string Number { get; set; }

        /// <summary>  
        /// 权限组
        /// </summary>
        [SimpleProperty, DefaultValue(" ")]
        public string Group { get; set; }

        /// <summary>  
        /// 权限描述
        /// </summary>
        [SimpleProperty, DefaultValue(" ")]
        public string Description { get; set; }

        /// <summary>  
        /// 禁用状态
        /// </summary>
        [SimpleProperty, DefaultValue("A")]
        public string ForbidStatus { get { if (StringUtils.IsEmpty(_strForbidStatus)) _strForbidStatus = "A"; return _strForbidStatus; } set { _strForbidStatus = value; } }

        /// <summary>  
        /// 序号
        /// </summary>
        [SimpleProperty]
        public int Seq { get; set; }

        /// <summary>  
        /// 子集（权限点）
        /// </summary>
        [CollectionProperty]
        public List<PermissionItem> items { get; set; }

        /// <summary>  
        /// 系统预置
        /// </summary>
        [SimpleProperty, DefaultValue(true)]
        public bool IsSysPreset { get; set; }

        public override void SetValue(DynamicObject dynamicObject)
        {
            base.SetValue(dynamicObject);

            // Number is upper-cased on read so it lines up with the upper-case keys of the group
            // table.
            this.Number = dynamicObject["Number"].ToString().ToUpperInvariant();
            this.Description = dynamicObject["Remark"].ToString();
            this.ForbidStatus = dynamicObject["ForbidStatus"].ToString();
            this.Group = dynamicObject["Group"].ToString();
            this.Seq = Convert.ToInt32(dynamicObject["Seq"]);
            // A direct cast, so the stored value must be a bool; a missing or differently typed
            // value throws.
            this.IsSysPreset = (bool)dynamicObject["IsSysPreset"];

            //权限点实体的分录属性
            this.items = new List<PermissionItem>();
            // Each entry row yields a child item that carries only its id. Its other fields stay
            // at constructor defaults.
            var entryCollection = (DynamicObjectCollection)dynamicObject["PermissionItemEntry"];
            PermissionItem item = null;
            foreach (var entry in entryCollection)
            {
                item = new PermissionItem()
                {
                    Id = entry["PrePerItemId_Id"].ToString()

                };

                if (!this.items.Contains(item))
                    this.items.Add(item);
            }

        }

        /// <summary>
        /// 根据当前预置数据对象创建权限点动态对象
        /// </summary>
        /// <returns></returns>
        public override DynamicObject BuildDynamicObject(DynamicObjectType dynamicObjectType)
        {
            if (dynamicObjectType == null)
                return null;

            DynamicObject dynamicObject = base.BuildDynamicObject(dynamicObjectType);

            if (dynamicObject == null)
                return null;

            // Upper-cased again because Number may have been set directly rather than through
            // SetValue.
            string itemNumber = Number.ToUpperInvariant();

            // 常用操作和数据里配置的分组可能会不一致，导致升级失败

            dynamicObject["Number"] = itemNumber;

            // Description goes to "Remark" when the target type has it, otherwise to
            // "Description". If the type has neither, it is not written.
            if ((dynamicObjectType.Properties as DynamicObjectDynamicProperyCollection).ContainsKey("Remark"))
                dynamicObject["Remark"] = this.Description;
            else if ((dynamicObjectType.Properties as DynamicObjectDynamicProperyCollection).ContainsKey("Description"))
                dynamicObject["Description"] = this.Description;


            // Example: Number "view" becomes "VIEW" and gets group "1", even if this.Group is "4".
            // An unlisted number such as "MYOP" keeps this.Group.
            if (dctGroup.ContainsKey(itemNumber))
            {
                dynamicObject["Group"] = dctGroup[itemNumber];
            }
            else
            {
                dynamicObject["Group"] = this.Group;
            }


            dynamicObject["Seq"] = this.Seq;
            dynamicObject["ForbidStatus"] = this.ForbidStatus;
            // IsSysPreset is written only when the target type declares it, so older type layouts
            // are left as they are.
            if ((dynamicObjectType.Properties as DynamicObjectDynamicProperyCollection).ContainsKey("IsSysPreset"))
                dynamicObject["IsSysPreset"] = this.IsSysPreset;

            //组装分录
            DynamicObjectCollection dynamicObjectCollection = dynamicObject["PermissionItemEntry"] as DynamicObjectCollection;
            //避免分录中有重复主键
            HashSet<string> permItemIds = new HashSet<string>();
            // Entry rows are keyed by child id, so child ids "A", "B", "A" produce two rows, for A
            // and B, in first-seen order.
            foreach (var item in items)
            {
                if (!permItemIds.Contains(item.Id))
                {
                    // The row type is taken from the ReflectedType of the entry's PrePerItemId
                    // property, read from the collection's item type.
                    var entryRow = new DynamicObject((dynamicObjectCollection.DynamicCollectionItemPropertyType.Properties as DynamicObjectDynamicProperyCollection)["PrePerItemId"].ReflectedType);

                    entryRow["PrePerItemId_Id"] = item.Id;
                    dynamicObjectCollection.Add(entryRow);

                    permItemIds.Add(item.Id);
                }
            }

            return dynamicObject;
        }




    }
}
