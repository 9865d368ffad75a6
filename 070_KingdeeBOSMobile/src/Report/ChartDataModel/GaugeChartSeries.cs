using System;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    /// <summary>
    /// Default pointer: 80% of the radius long, automatic colour, width 8.
    /// </summary>
    [Serializable]
    public class Pointer
    {
        public Pointer()
        {
            this.length = "80%";
            this.color = "auto";
        }
        
        /// <summary>
        /// 指针长度
        /// </summary>
        public string length;
        /// <summary>
        /// 指针颜色
        /// </summary>
        public string color;
        /// <summary>
        /// 指针宽度
        /// </summary>
        public decimal width = 8;
    }

    [Serializable]
    public class ChartDetail
    {
        /// <summary>
        /// The detail box is shown by default. It is 100 by 40 and offset 40% below the gauge
        /// centre.
        /// </summary>
        public ChartDetail()
        {
            this.show = true;
            this.backgroundColor = "rgba(0,0,0,0)";
            this.borderColor = "#ccc";
            this.width = "100";
            this.height = "40";
            this.offsetCenter = new object[] { 0, "40%" };
        }
        /// <summary>
        /// 是否显示详情,默认 true,显示
        /// </summary>
        public bool show;
        /// <summary>
        /// 背景色
        /// </summary>
        public string backgroundColor;
        /// <summary>
        /// 边框线的宽度
        /// </summary>
        public decimal borderWidth;
        /// <summary>
        /// 边框颜色
        /// </summary>
        public string borderColor;
        /// <summary>
        /// 宽度
        /// </summary>
        public string width;
        /// <summary>
        /// 	高度
        /// </summary>
        public string height;
        /// <summary>
        ///  相对于仪表盘中心的偏移位置，数组第一项是横坐标，第二项是纵坐标 默认 [0, '40%']
        /// </summary>
        public object[] offsetCenter;
        /// <summary>
        /// 格式化函数或者字符串
        /// </summary>
        public string formatter;
        /// <summary>
        /// 文字样式
        /// </summary>
        public TextStyle textStyle;
    }
    /// <summary>
    /// 仪表盘的统计数据
    /// 
    /// { name: 'gauge',
    ///       type: 'gauge',
    ///       center : ['25%', '50%'],    // 默认全局居中
    ///       radius : 150,
    ///       startAngle: 225,
    ///       endAngle : -45,
    ///       min: 0,                     // 最小值
    ///       max: 100,                   // 最大值
    ///       splitNumber: 10,            // 分割段数，默认为5
    ///       axisLine: {            // 坐标轴线
    ///           lineStyle: {       // 属性lineStyle控制线条样式
    ///               color: [[0.2, '#228b22'], [0.8, '#48b'], [1, '#ff4500']], 
    ///               width: 8
    ///           }
    ///       },
    ///       axisTick: {            // 坐标轴小标记
    ///           show: true,        // 属性show控制显示与否，默认不显示
    ///           splitNumber: 10,   // 每份split细分多少段
    ///           length :12,        // 属性length控制线长
    ///           lineStyle: {       // 属性lineStyle控制线条样式
    ///               color: 'auto'
    ///           }
    ///       },
    ///       axisLabel: {           // 坐标轴文本标签
    ///           textStyle: {       // 属性textStyle控制文字样式
    ///               color: 'auto'
    ///           }
    ///       },
    ///       splitLine: {           // 分隔线
    ///           show: true,        // 默认显示，属性show控制显示与否
    ///           length :30,         // 属性length控制线长
    ///           lineStyle: {       // 属性lineStyle（详见lineStyle）控制线条样式
    ///               color: 'auto'
    ///           }
    ///       },
    ///       pointer: {
    ///           width:5
    ///       },
    ///       title : {
    ///           show : true,                // 是否显示标题
    ///           offsetCenter: [0, '-40%'],  // 相对于仪表盘中心的偏移位置，数组第一项是横坐标，第二项是纵坐标
    ///           textStyle: {                // 其余属性默认使用全局文本样式，详见TEXTSTYLE
    ///               color: 'auto',
    ///               fontSize: 15
    ///           }
    ///       },
    ///       detail : {
    ///           // 其余属性默认使用全局文本样式，详见TEXTSTYLE
    ///           formatter:function (value) {
    ///               return (value / 0.6).toFixed(2) + '%';
    ///           },
    ///           textStyle: {
    ///               color: 'auto',
    ///               fontSize: 30
    ///           }
    ///       },
    ///       data:[{value: 61.5, name: '完成率'}]
    ///    }
    /// </summary>

    [Serializable]
    public class GaugeChartSeries : BaseChartSeries<GaugeChartSeries.Data>
    {
        /// <summary>
        /// 最小值
        /// </summary>
        public decimal min;
        /// <summary>
        ///<remarks> 坐标轴线，和极坐标系的坐标轴相同。</remarks>
        /// </summary>
        public AxisLine axisLine;
        /// <summary>
        /// <remarks>坐标轴小标记，和极坐标系的坐标轴相同。</remarks>
        /// </summary>
        public AxisTick axisTick;
        /// <summary>
        /// 坐标轴文本标签，和极坐标系的坐标轴相同。
        /// </summary>
        public AxisLabel axisLabel;
        /// <summary>
        /// 分隔线。
        /// </summary>
        public SplitLine splitLine;
        /// <summary>
        /// 仪表盘指针。
        /// </summary>
        public Pointer pointer;
        /// <summary>
        /// 仪表盘标题
        /// </summary>
        public Title title;
        /// <summary>
        /// 仪表盘详情，用于显示数据。
        /// </summary>
        public ChartDetail detail;
        /// <summary>
        /// With the default start of 225 and end of -45, the dial sweeps 270 degrees.
        /// </summary>
        public GaugeChartSeries()
        {
            this.type = "gauge";
            // Colour stops are fractions of the range. With min 0 and max 100, the bands are 0–20,
            // 20–80 and 80–100.
            this.axisLine = new AxisLine() { lineStyle = new LineStyle() { color = new object[] { new string[] { "0.2", "#228b22" }, new string[] { "0.8", "#48b" }, new string[] { "1", "#ff4500" } }, width = 8 } };
            this.axisTick = new AxisTick() { show = true, lineStyle = new LineStyle() { color = "auto" }, splitNumber = 10, length = 12 };
            this.axisLabel = new AxisLabel() { textStyle = new TextStyle() { color = "auto" } };
            this.splitLine = new SplitLine() { lineStyle = new LineStyle() { color = "auto", width = 2 } };
            // A pointer width of 5 overrides Pointer's own default of 8.
            this.pointer = new Pointer()
            {
                width = 5,
            };
            this.title = new Title() { textStyle = new TextStyle() { color = "auto", fontSize = 15 } };
            // The detail text is larger (30) than the title text (15).
            this.detail = new ChartDetail() { textStyle = new TextStyle() { color = "auto", fontSize = 30 } };
        }
        /// <summary>
        /// 仪表盘中心点,默认 ['25%','50%']
        /// </summary>
        public string[] center = new[] { "25%", "50%" };
        /// <summary>
        /// 图表半径,默认 150
        /// </summary>
        public decimal radius = 150;
        /// <summary>
        /// 起始角度。圆心 正右手侧为0度，正上方为90度，正左手侧为180度。默认225
        /// </summary>
        public decimal startAngle = 225;
        /// <summary>
        /// 默认 -45
        /// </summary>
        public decimal endAngle = -45;
        /// <summary>
        /// 最大值 默认 100
        /// </summary>
        public decimal max = 100;
        /// <summary>
        /// 分隔线 默认 10
        /// </summary>
        public decimal splitNumber = 10;
        /// <summary>
        /// 图例联动高亮，默认 true
        /// </summary>
        public Boolean legendHoverLink = true;

        /// <summary>
        /// A data item's name defaults to an empty string.
        /// </summary>
        public class Data
        {
            public Data()
            {
                this.name = string.Empty;
            }
            /// <summary>
            /// 数据值
            /// </summary>
            public decimal value;
            /// <summary>
            /// 数据项名称
            /// </summary>
            public String name;
        }

    }

}
