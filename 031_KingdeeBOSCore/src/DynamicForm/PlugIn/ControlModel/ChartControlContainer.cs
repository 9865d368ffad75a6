/*
 * Lets plug-in code add charts to a chart container and ask for them to be sorted. Both are done
 * by queuing named actions on the form state.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.Collections.ObjectModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 图表容器对象
    /// </summary>
    public class ChartControlContainer : Control
    {
        /// <summary>
        /// 添加图表
        /// </summary>
        /// <param name="charts">图表信息</param>
        public void AddCharts(JSONArray charts)
        {
            this.FormState.AddAction("AddCharts", charts);
        }


        /// <summary>
        /// 添加图表
        /// </summary>
        /// <param name="chartinfos">图表显示项</param>
        public void AddCharts(Collection<KDChartInfo> chartinfos)
        {
            // Converts the items to JSON through ChartContainerAppearance and then calls the
            // JSONArray overload, so both overloads send the same AddCharts action.
            JSONArray charts = ChartContainerAppearance.GetCharts(chartinfos);
            this.AddCharts(charts);
        }

        /// <summary>
        /// 绘制前根据显示顺序排序
        /// </summary>
        public void SortByDispalyIndex()
        {
            // The action carries a null payload, so its name alone asks for the sort.
            this.FormState.AddAction("SortByDispalyIndex", null);
        } 
    }
}
