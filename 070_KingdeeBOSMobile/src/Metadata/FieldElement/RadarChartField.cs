/*
 * Defines the data side of the radar chart field. It is a chart field with element type 1222, the
 * same number its appearance class sets, and its ORM default value is an empty string.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 引用移动UI控件：雷达图字段
    /// </summary>
    [Serializable]
    public class RadarChartField : AbstractChartField
    {

        public RadarChartField() : this("") { }

        public RadarChartField(string key) : base(key)
        {
            this.ElementType = 1222;
        }

        [SimpleProperty]
        [DefaultValue(1222)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }
        /// <summary>
        /// The base class gets "" here instead of its own default whenever it asks for this value.
        /// </summary>
        protected override object OrmDefaultValue { get { return ""; } }
    }
}
