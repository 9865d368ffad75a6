/*
 * Describes the switch bar panel. Its constructor fixes the element type, and CreateControl adds
 * the client switch bar type to what the base panel writes, with no other settings of its own.
 */
using System;

using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// PC端切换面板控件外观
    /// 只是在PC端启用时使用的
    /// </summary>
    [Serializable]
    public class SwitchBarAppearance : PanelAppearance
    {
        public SwitchBarAppearance() : this("") { }

        /// <summary>
        /// 动态表单多页签控件外观构造方法
        /// </summary>
        /// <param name="key">多页签控件外观元素Id</param>     
        public SwitchBarAppearance(string key) : base(key)
        {
            // Runs after the base panel constructor, so 82474 is the element type a new instance
            // keeps.
            this.ElementType = 82474;
        }

        [SimpleProperty]
        [DefaultValue(82474)]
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

            control.Put("xtype", "kdswitchbar");

            return control;
        }
    }
}
