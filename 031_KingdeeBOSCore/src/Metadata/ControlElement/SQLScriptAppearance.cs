/*
 * Holds three SQL scripts for a filter script control, for before, during and after the fill. Its
 * client object only adds the client type to the base; the scripts themselves are not written into
 * that object.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 过滤脚本控件
    /// </summary>
    [Serializable]
    public class SQLScriptAppearance : ControlAppearance
    {
        public SQLScriptAppearance(string key) : base(key)
        {
            // The keyed constructor sets the element type, and the parameterless one chains to it
            // with an empty key, so both paths end with 82470.
            ElementType = 82470;
        }

        public SQLScriptAppearance() : this("") { }

        /// <summary>
        /// 标签类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(82470)]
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
        /// 填充前的SQL脚本
        /// </summary>        
        [SimpleProperty]
        public ScriptString PreSQL { get; set; }

        /// <summary>
        /// 填充SQL脚本
        /// </summary>        
        [SimpleProperty]
        public ScriptString SQL { get; set; }

        /// <summary>
        /// 填充后的SQL脚本
        /// </summary>    
        [SimpleProperty]
        public ScriptString AfterSQL { get; set; }

        /// <summary>
        /// 生成客户端动态绑定的控件
        /// </summary>
        /// <returns>动态绑定客户端的控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            control.Put("xtype", "kdsqlscript");
            return control;
        }
    }
}
