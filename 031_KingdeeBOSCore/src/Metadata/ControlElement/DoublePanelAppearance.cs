/*
 * Builds the dual-panel control by reusing all of its base tab control's behavior, including
 * pages, colors and page ordering. It changes only the element type and the client type it
 * reports.
 */
using System;

using Kingdee.BOS.JSON;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// PC端切换面板控件外观
    /// 只是在PC端启用时使用的
    /// </summary>
    [Serializable]
    public class DoublePanelAppearance : TabControlAppearance
    {
        public DoublePanelAppearance() : this("") { }

        /// <summary>
        /// 动态表单多页签控件外观构造方法
        /// </summary>
        /// <param name="key">多页签控件外观元素Id</param>     
        public DoublePanelAppearance(string key) : base(key)
        {
            // The base constructor sets its own element type first and this assignment runs
            // afterwards, so 82477 is the value a new instance keeps.
            this.ElementType = 82477;
        }

        [SimpleProperty]
        [DefaultValue(82477)]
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
        /// 生成客户端动态绑定的控件
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();

            control.Put("xtype", "kddoublepanel");

            return control;
        }
    }
}
