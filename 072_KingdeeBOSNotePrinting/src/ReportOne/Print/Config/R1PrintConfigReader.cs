/*
 * Opens the print designer's XML configuration as embedded resource streams of the executing
 * assembly.
 */
using System.IO;
using System.Reflection;
using Kingdee.BOS.NotePrinting.Config;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Config
{
    /// <summary>
    /// Reader for ReportOne menu configration files.
    /// </summary>
    public class R1PrintConfigReader
    {
        /// <summary>
        /// 获取可打印对象设计菜单配置文件
        /// </summary>
        /// <returns></returns>
        public static Stream getDesignerMenu()
        {
            // Returns null, so callers get no designer menu stream and must handle that.
            return null;
        }

        /// <summary>
        /// 获取报表设计工具栏配置文件
        /// </summary>
        /// <returns></returns>
        public static Stream getToolbox()
        {
            // GetManifestResourceStream returns null when no resource has that name. Each call
            // opens a new stream, which the caller owns and should dispose.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(NotePrintConfig.ControlFactoryConfig);
        }

        /// <summary>
        /// 获取右键配置文件
        /// </summary>
        /// <returns></returns>
        public static Stream getPopupMenu()
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("Kingdee.BOS.NotePrinting.ReportOne.Print.Config.r1_print_restree.xml");
        }

        public static Stream getNodes()
        {
            // Returns a new toolbox stream on each call, the same resource as getToolbox.
            return getToolbox();
        }
    }
}
