/*
 * Builds the client JSON for a function-menu grid. The constructors settle element type 1067, and
 * designers set PageRows, ColumnCount and an optional MobListGrid list as metadata. CreateControl
 * then copies these into the base control object under the keys rowCount, colCount and gridList,
 * next to a fixed xtype, a title and a mobileAutoHeight flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 功能菜单
    /// </summary>
    [Serializable]
    public class MetroViewAppearance : ControlAppearance
    {
        public MetroViewAppearance() : this("")
        {

        }

        public MetroViewAppearance(String key) : base(key)
        {
            this.ElementType = 1067;
        }

        [SimpleProperty]
        [DefaultValue(1067)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 一页显示行数
        /// </summary>
        [SimpleProperty]
        public int PageRows { get; set; }

        /// <summary>
        /// 列数
        /// </summary>
        [SimpleProperty]
        public int ColumnCount { get; set; }

        [CollectionProperty]
        public List<MobListGrid> MobListGridValue { get; set; }

        /// <summary>
        /// 控制器创建
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdmetroview");
            // Written as true for every menu built here, independent of any AutoHeight setting on
            // the element.
            jsonObject.Put("mobileAutoHeight", true);
            // Caption becomes the title through its string form.
            jsonObject.Put("title", this.Caption.ToString());
            // rowCount and colCount are written even at 0, so a client receives 0 rather than a
            // missing key.
            jsonObject.Put("rowCount", this.PageRows);
            jsonObject.Put("colCount", this.ColumnCount);
            // Only a null list is skipped; an empty list is still written as gridList.
            if (this.MobListGridValue != null)
            {
                jsonObject.Put("gridList", this.MobListGridValue);
            }
            return jsonObject;
        }
    }
}
