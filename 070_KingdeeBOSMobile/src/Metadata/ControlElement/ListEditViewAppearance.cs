/*
 * Appearance element for the single-row editable list: the empty constructor chains to the keyed
 * one, which sets element type 1068, and CreateControl adds xtype kdlisteditview to the JSON the
 * base class builds.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 单据体控件类型
    /// </summary>
    [Serializable]
    public class ListEditViewAppearance : ControlAppearance
    {
        public ListEditViewAppearance() : this("")
        { 
        
        }

        public ListEditViewAppearance(String key) : base(key)
        {
            // Mirrors DefaultValue(1068) on ElementType, so constructor and declared default
            // agree; change both together.
            this.ElementType = 1068;
        }

        [DefaultValue(1068)]
        [SimpleProperty]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 控制器创建
        /// </summary>
        public override JSONObject CreateControl()
        {
            // The base output comes first, and only the xtype key is set on top of it. Every other
            // key stays as the base built it.
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdlisteditview");
            
            return jsonObject;
        }
    }
}
