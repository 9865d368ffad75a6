/*
 * Declares the integer property on data grid detail rows that holds the grid row index a blank row
 * keeps showing. It is a singleton, reached through Instance(), and uses the same key for the
 * element property map and the XML attribute. Parsing and the static-resource rules come from
 * IntProp. This class overrides the default to 1, so a stored value of 1 is not registered in the
 * resource, while 0 is.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties.Grid;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.Metadata.Property.DataGrid
{
    /// <summary>
    /// <para>空白行一直展示的当前网格行索引</para>
    /// <para>如果是数据集绑定背景 则需要设置该属性</para>
    /// </summary>
    /// <remarks>该属性 没有设计、预览、打印等不同空间的区分</remarks>
    internal class DRowBlankIdxProperty : IntProp
    {
        #region 静态成员

        /// <summary>
        /// 属性KEY
        /// </summary>
        /// <remarks>详见<see cref="AbstractElementProperty.PropKey"/></remarks>
        private static readonly string Key = "DRowBlankIdx";

        /// <summary>
        /// 属性实例
        /// </summary>
        private static readonly DRowBlankIdxProperty property = new DRowBlankIdxProperty();

        /// <summary>
        /// 私有化构造方法
        /// </summary>
        private DRowBlankIdxProperty() { }

        /// <summary>
        /// 获得属性实例
        /// </summary>
        public static DRowBlankIdxProperty Instance()
        {
            // Returns the one shared instance; the private constructor stops any other from being
            // made.
            return DRowBlankIdxProperty.property;
        }

        #endregion

        #region AbstractElementProperty重载成员

        /// <summary>
        /// 属性KEY
        /// </summary>
        /// <remarks>详见<see cref="AbstractElementProperty.PropKey"/></remarks>
        public override string PropKey
        {
            // PropKey and XmlKey return the same string, so the attribute name in XML matches the
            // property-map key.
            get { return Key; }
        }

        /// <summary>
        /// XML中的KEY
        /// </summary>
        public override string XmlKey
        {
            get { return Key; }
        }

        /// <summary>
        /// 基于指定元素构建属性
        /// </summary>
        public override bool BuildProperty(AbstractElement element)
        {
            // Attaches only to DataGridDetailRow elements; every other element reports false.
            return element is DataGridDetailRow;
        }

        /// <summary>
        /// 属性默认值
        /// </summary>
        public override object DefaultValue
        {
            // Overrides IntProp's default of 0, but an unparsable XML value still falls back to 0,
            // not to this 1.
            get { return 1; }
        }

        #endregion
    }
}
