/*
 * Temporarily swaps the data helper of an execute helper and then puts the earlier one back.
 * Exchange records the current helper and installs the new one, and UnExchange must follow to
 * restore it.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
{
    /// <summary>
    /// DataHelper交换器
    /// 用于打印控件预先对取数字段进行取值时对DataHelper进行重新设置
    /// Exchange方法进行替换
    /// UnExchange方法进行恢复
    /// </summary>
    public class DataHelperExchanger
    {
        /// <summary>
        /// 处理前的DataHelper，即需要被代替的DataHelper
        /// </summary>
        private IDataHelper oriDataHelper;
        /// <summary>
        /// WidgetExecuteHelper
        /// </summary>
        private IWidgetExecuteHelper widgetExecuteHelper;
        /// <summary>
        /// 替换DataHelper
        /// </summary>
        /// <param name="executeHelper">WidgetExecuteHelper</param>
        /// <param name="newDataHelper">新的DataHelper</param>
        public void Exchange(IWidgetExecuteHelper executeHelper, IDataHelper newDataHelper)
        {
            this.widgetExecuteHelper = executeHelper;
            // A second Exchange before UnExchange records the first replacement here, so
            // UnExchange would restore that replacement instead.
            this.oriDataHelper = executeHelper.DataHelper;
            executeHelper.DataHelper = newDataHelper;
        }
        /// <summary>
        /// 恢复原有DataHelper
        /// </summary>
        public void UnExchange()
        {
            // If the helper was null when Exchange ran, or Exchange never ran, nothing is restored
            // and any replacement stays in place.
            if (oriDataHelper != null)
            {
                widgetExecuteHelper.DataHelper = oriDataHelper;
            }
        }
    }
}
