/*
 * Describes a tree control in a form layout and turns it into a client JSON object with the tree
 * xtype, scrolling on, and its root-visibility and multi-select flags. The control can never be
 * locked: Locked always reads 0 and IsLocked always returns false, whatever the operation status.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 树控件外观元素
    /// </summary>
    [Serializable]
    public class TreeViewAppearance : ControlAppearance
    {
        public TreeViewAppearance() : this("") { }

        /// <summary>
        /// 通过指定的Key创建控件外观的实例
        /// </summary>
        /// <param name="key">外观的标识</param>
        public TreeViewAppearance(string key)
            : base(key)
        {
            // New instances show the root node and use single selection, which matches the
            // DefaultValue attributes on the two properties.
            this.RootVisible = true;
            this.ElementType = 1009;
            this.IsMutli = false;
        }

        [SimpleProperty]
        [DefaultValue(1009)]
        public override int ElementType
        {

            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 创建前端树控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdtree");

            jsonObject.Put("autoScroll", true);
            // A border is drawn only when Style equals 2; every other Style value gives no border.
            jsonObject.Put("border", (Style == 2));
            jsonObject.Put("rootVisible", RootVisible);
            jsonObject.Put("isMulti", IsMutli);
            return jsonObject;
        }

        /// <summary>
        /// 是否显示根节点
        /// </summary>
        /// <value><c>true</c> if [root visible]; otherwise, <c>false</c>.</value>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool RootVisible { get; set; }

        /// <summary>
        /// 多选模式
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsMutli { get; set; }

        [SimpleProperty]
        public override int Locked
        {
            get
            {
                // Always reads 0. The setter still forwards to the base, but this getter never
                // reports that value.
                return 0;
            }
            set
            {
                base.Locked = value;
            }
        }

        public override bool IsLocked(OperationStatus operationStatus)
        {
            return false;
        }
    }
}
