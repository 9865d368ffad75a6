/*
 * Defines a sub-header entity, an Entity whose type attributes gain a SingleRowEntityAttribute to
 * mark it as single-row. In the designer it rejects an EntryPkFieldName equal to the form's own
 * primary key field name. It also adds its primary-key column to selector item lists.
 */
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    [Serializable]
    public class SubHeadEntity : Entity
    {
        public SubHeadEntity()
            : base()
        { }

        /// <summary>
        /// Persisted as a simple metadata property, but nothing in this class reads it.
        /// </summary>
        [SimpleProperty]
        public bool IsFilterPanelUnVsibile
        {
            get;
            set;
        }

        #region 构造方法

        public SubHeadEntity(string key)
            : base(key)
        {
        }

        #endregion

        #region 重写基类方法

        /// <summary>
        /// 获得动态对象模型属性，包括：单行实体具有的动态对象模型的属性
        /// </summary>
        /// <returns></returns>
        protected internal override List<object> GetDataEntityTypeAttribute()
        {
            // The base attributes are kept and the single-row attribute is appended, so all
            // inherited entity attributes still apply.
            var attribute = base.GetDataEntityTypeAttribute();
            attribute.Add(new SingleRowEntityAttribute());
            return attribute;
        }

        #endregion

        /// <summary>
        /// 检测业务对象属性的可设置性（逻辑的设置数据完整性检测）
        /// </summary>
        /// <param name="info"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata info, PropertyChangingEventArgs e)
        {
            var result = base.PropertyChangingCheck(info, e);
            // Only EntryPkFieldName changes are checked, matched case-insensitively. Null, empty
            // or whitespace values pass without error.
            if (StringUtils.EqualsIgnoreCase(e.PropertyName, "EntryPkFieldName"))
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                {
                    FormMetadata formMetadata = info as FormMetadata;
                    // The check needs the form's primary key, so it runs only when the metadata is
                    // a FormMetadata. Example: with form key FID, the value "fid" still yields an
                    // error because case is ignored.
                    if (formMetadata != null && StringUtils.EqualsIgnoreCase(formMetadata.BusinessInfo.GetForm().PkFieldName, e.Value.ToString()))
                    {
                        result.AddErrorMsg(string.Format(ResManager.LoadKDString("子单据头[{0}]的主键[{1}]不能和单据的主键一致", "00215199030036657", SubSystemType.BOS, new object[0]), Key, e.Value));
                    }
                }
            }
            return result;
        }

        public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
            // A selector key cannot be built without both an entity key and a primary-key field
            // name, so nothing is added in that case.
            if (selectedItems == null || StringUtils.IsEmpty(this.Key) || StringUtils.IsEmpty(this.EntryPkFieldName))
            {
                return;
            }
            // The key joins entity key and pk name with an underscore, e.g. FSubHead and FEntryID
            // give FSubHead_FEntryID. The case-insensitive existence check keeps repeated calls
            // from adding duplicates.
            string selectedItemKey = this.Key + "_" + this.EntryPkFieldName;
            if (!selectedItems.Exists(p => p.Key.Equals(selectedItemKey, StringComparison.OrdinalIgnoreCase)))
            {
                SelectorItemInfo itemInfo = new SelectorItemInfo(selectedItemKey);
                itemInfo.PropertyName = this.EntryPkFieldName;
                selectedItems.Add(itemInfo);
            }
        }
    }
}
