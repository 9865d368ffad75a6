/*
 * Describes a panel that hosts a workflow chart. It keeps element type 3204 and builds its client
 * object from the base panel's, then sets the workflow-chart xtype and turns the border off.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class WorkflowChartPanelAppearance : PanelAppearance
    {
        public WorkflowChartPanelAppearance() : this("") { }

        /// <summary>
        /// 通过指定的Key创建面板外观的实例
        /// </summary>
        /// <param name="key"></param>
        public WorkflowChartPanelAppearance(string key) : base(key)
        {
            this.ElementType = 3204;
        }

        /// <summary>
        /// 在开发系统中的类型id
        /// </summary>
        [System.ComponentModel.DefaultValue(3204)]
        [SimpleProperty]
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

        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            // These are put after the base call, so the chart xtype and the false border are the
            // last values written for these keys, whatever the base panel produced.
            control.Put("xtype", "kdworkflowchart");
            control.Put("border", false);
            return control;
        }
    }
}
