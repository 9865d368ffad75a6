/*
 * Holds three fixed names of XML configuration files, written as dotted namespace paths: one for
 * the control factory, one for mapping design objects to render widgets, and one for mapping
 * widgets to view objects.
 */
namespace Kingdee.BOS.NotePrinting.Config
{
    class NotePrintConfig
    {
        /// <summary>
        /// 控件工厂配置文件
        /// </summary>
        public static readonly string ControlFactoryConfig = "Kingdee.BOS.NotePrinting.ReportOne.Print.Config.r1_print_nodes.xml";
        /// <summary>
        /// 设计控件转换成渲染控件的配置
        /// </summary>
        public static readonly string DesignObject2WidgetConfig = "Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.R1PrintDesign2Widget.xml";
        /// <summary>
        /// 渲染控件转换成显示控件的配置
        /// </summary>
        public static readonly string WidgetObject2ViewConfig = "Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.R1PrintWidget2View.xml";
    }
}
