using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Web;
using Kingdee.BOS.Util;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Metadata;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class EntryGanttGrid : EntryGrid
    {
        /// <summary>
        /// 设置甘特图参数
        /// </summary>
        /// <param name="parameter">支持的参数</param>
        /// <remarks>
        /// <para>KDGanttChartParameter 参数说明: </para>
        /// <list type="table"> 
        /// <listheader> 
        ///     <term>字段</term> 
        ///     <description>说明</description> 
        /// </listheader> 
        /// <item> 
        ///     <term>BorderColor</term> 
        ///     <description>控件边框颜色</description> 
        /// </item> 
        /// <item> 
        ///     <term>BorderWidth</term> 
        ///     <description>边框宽度</description> 
        /// </item> 
        /// <item> 
        ///     <term>LayoutColor</term> 
        ///     <description>布局块颜色</description> 
        /// </item> 
        /// <item> 
        ///     <term>TodayBackColor</term> 
        ///     <description>当前小块背景色</description> 
        /// </item>
        /// <item> 
        ///     <term>HighlightHeaderBackColor</term> 
        ///     <description>突出时间头部背景颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>HolidayBackColor</term> 
        ///     <description>周末背景色</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarLeftWidth</term> 
        ///     <description>任务进度条左侧宽度</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarRightWidth</term> 
        ///     <description>任务进度条右侧宽度</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarLineColor</term> 
        ///     <description>任务进度条边框颜色</description> 
        /// </item>
        /// <item> 
        ///     <term> TaskBarLeftColor</term> 
        ///     <description>任务进度条左侧颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarRightColor</term> 
        ///     <description>任务进度条右侧颜色 </description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarLeftTextColor</term> 
        ///     <description>任务进度条左侧文字颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarRightTextColor</term> 
        ///     <description>任务进度条右侧文字颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskLineStayColor</term> 
        ///     <description>任务连接线颜色 </description> 
        /// </item>
        /// <item> 
        ///     <term>TitleRowHeight</term> 
        ///     <description>日期标记行的高度</description> 
        /// </item>
        /// <item> 
        ///     <term>RowHeight</term> 
        ///     <description>单行行高</description> 
        /// </item>
        /// <item> 
        ///     <term>ZoomInRate</term> 
        ///     <description>元素放大比例 </description> 
        /// </item>
        /// <item> 
        ///     <term>ZoomOutRate</term> 
        ///     <description>元素缩小比例</description> 
        /// </item>
        /// <item> 
        ///     <term>IsShowTaskBarFill</term> 
        ///     <description>是否显示任务进度条 </description> 
        /// </item>
        /// <item> 
        ///     <term>TaskBarShort</term> 
        ///     <description>是否任务进度条左右两色</description> 
        /// </item>
        /// <item> 
        ///     <term>IsShowNumber</term> 
        ///     <description>是否显示序号</description> 
        /// </item>
        /// <item> 
        ///     <term>OppositeColor</term> 
        ///     <description>互斥的颜色，表示前后任务冲突</description> 
        /// </item>
        /// <item> 
        ///     <term>TaskLineFrontIn</term> 
        ///     <description>连接线是否原样</description> 
        /// </item>
        /// <item> 
        ///     <term>IsFrontOut</term> 
        ///     <description>前部分是否向左边</description> 
        /// </item>
        /// <item> 
        ///     <term>IsFilterBySun</term> 
        ///     <description>是否过滤周日的时间</description> 
        /// </item>
        /// <item> 
        ///     <term>IsFilterBySunChange</term> 
        ///     <description>是否变更过滤周末</description> 
        /// </item>
        /// <item> 
        ///     <term>IsCorrectData</term> 
        ///     <description>是否修正数据</description> 
        /// </item>
        /// <item> 
        ///     <term>IsSetSelectedColor</term> 
        ///     <description>是否设置选中颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>SelectedColor</term> 
        ///     <description>选中颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>IsSubTaskShowSeperationLine</term> 
        ///     <description>是否显示子任务分割线</description> 
        /// </item>
        /// <item> 
        ///     <term>SubTaskSeperationLineColor</term> 
        ///     <description>子任务分割线颜色</description> 
        /// </item>
        /// <item> 
        ///     <term>ControlStatusString</term> 
        ///     <description>控件当前状态的字符串描述</description> 
        /// </item>
        /// </list>
        /// </remarks>

        public void SetParameter(global::Kingdee.BOS.DataEntity.KDGanttChartParameter parameter)
        {
            // Stored as a control property in the form state rather than invoked as a method, so
            // the whole parameter object is what the chart is given.
            this.FormState.SetControlProperty(base.ControlAppearance, "Parameter", parameter);
        }

        /// <summary>
        /// 设置工作时间段
        /// </summary>
        /// <param name="intervals">一组时间段，一般为每天的工作时间，可包含多个时间段</param>
        /// <remarks>
        /// <para>参数使用举例: </para>
        /// <code>
        /// //构造时间段：8:00:00至12:00:00
        ///DateTime start1 = new DateTime(2017, 1, 1, 8, 0, 0);
        ///DateTime end1 = new DateTime(2017, 1, 1, 12, 0, 0);
        ///KDTimeInterval interval1 = new KDTimeInterval(start1, end1);
        /////构造时间段：14:00:00至18:00:00 (时间需大于上个时间段)
        ///DateTime start2 = new DateTime(2017, 1, 1, 14, 0, 0);
        ///DateTime end2 = new DateTime(2017, 1, 1, 18, 0, 0);
        ///KDTimeInterval interval2 = new KDTimeInterval(start2, end2);
        ///gantt.SetWorkingIntervals(new List＜KDTimeInterval＞ { interval1, interval2 });
        /// </code>
        /// </remarks>
        public void SetWorkingIntervals(List<global::Kingdee.BOS.DataEntity.KDTimeInterval> intervals)
        {
            // Intervals are passed through in list order; as the example above shows, each
            // interval should start after the previous one ends, e.g. 8:00-12:00 then 14:00-18:00.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetWorkingIntervals", new object[] { intervals });
        }

        /// <summary>
        /// 设置任务进度条填充颜色和边框颜色
        /// </summary>
        /// <param name="pkid">任务id</param>
        /// <param name="fillColor">16进制背景色，如#FF0000</param>
        /// <param name="borderColor">16进制边框色，如#00FF00</param>
        public void SetTaskBarItemColor(string pkid, string fillColor, string borderColor)
        {
            // Colors are hex strings such as #FF0000; pkid names the task whose bar is recolored.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "SetTaskBarItemColor", new object[] { pkid, fillColor, borderColor });
        }

    }
}
