/*
 * Serializable chart option model whose lowercase member names become the keys of an echarts-style
 * JSON option object. BaseChartData holds the title, series, legend, grid and zoom settings, and
 * ToJson serialises the whole graph with Json.NET. The remaining classes are nested option parts,
 * each starting with preset defaults in field initialisers or constructors, so a new chart
 * serialises complete without further setup.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    /// <summary>
    /// 基础图表数据
    /// </summary>
    [Serializable]
    public class BaseChartData<T, U> : IChartData where T : BaseChartSeries<U>
    {
        /// <summary>
        /// Title, legend and the series list start as new objects, so ToJson emits filled
        /// sub-objects unless a caller assigns null.
        /// </summary>
        private Title _title = new Title();

        [ComplexProperty]
        public Title title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 图形系列
        /// </summary>
        private List<T> _series = new List<T>();
        /// <summary>
        /// Each T is a series whose data items are of type U, as the generic constraint requires.
        /// The list starts empty and the setter can replace it.
        /// </summary>
        public List<T> series
        {
            get { return _series; }
            set { _series = value; }
        }
        private Legend _legend = new Legend();
        [ComplexProperty]
        public Legend legend
        {
            get { return _legend; }
            set { _legend = value; }
        }
        /// <summary>
        /// 默认不显示计算块
        /// </summary>
        public bool calculable;

        /// <summary>
        /// Grid starts with its default margins: left 10%, top 60, right 3%, bottom 60.
        /// </summary>
        public Grid grid = new Grid();
        /// <summary>
        /// 横坐标轴伸缩
        /// </summary>
        public List<Zoom> dataZoom = new List<Zoom>();

        /// <summary>
        /// Null by default. Json.NET's default settings still write it out as null.
        /// </summary>
        public string style { get; set; }

        /// <summary>
        /// 把当前对象的属性转换为json字符串
        /// </summary>
        /// <returns></returns>
        public virtual string ToJson() 
        {
            // Serialises this object with default Json.NET settings, so public fields and
            // properties appear under their exact lowercase names. Overriding lets a subclass
            // shape the JSON differently.
            return JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// 系列基类，饼图、条形统计图、折线图都要继承该类，是图表控件使用的抽象类
    /// </summary>
    [Serializable]
    public abstract class BaseChartSeries<T>
    {
        /// <summary>
        /// 系列名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Data starts as an empty list. A series with no items serialises as an empty array, not
        /// null.
        /// </summary>
        private List<T> _data = new List<T>();
        /// <summary>
        /// 数据集合
        /// </summary>
        public List<T> data
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// 是否可以点击
        /// 默认为true
        /// </summary>
        public bool clickable = true;
        /// <summary>
        /// 类型
        /// 标准类型：bar（条形）、pie（饼图）、line（折线）等
        /// 默认为空
        /// </summary>
        public string type = String.Empty;

        /// <summary>
        /// Each series owns its own style object, starting with default normal-state label, line
        /// and area styles.
        /// </summary>
        public ItemStyle itemStyle = new ItemStyle();
    }
    /// <summary>
    /// 基础图表条目
    /// </summary>
    [Serializable]
    public class BaseChartDataItem
    {
        /// <summary>
        /// 条目标签
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 条目值
        /// </summary>
        public decimal value { get; set; }
    }
    /// <summary>
    /// Chart title, visible by default, with localised main and sub text, aligned left and placed
    /// at the top left.
    /// </summary>
    [Serializable]
    public class Title
    {
        /// <summary>
        /// 是否可见
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool show { get; set; }
        /// <summary>
        /// The default text comes from ResManager.LoadKDString using a resource id. The field
        /// initialiser runs once for each Title created.
        /// </summary>
        private string _text = ResManager.LoadKDString("主标题", "002496000007935", SubSystemType.MOB);
        /// <summary>
        /// 主标题
        /// </summary>
        [SimpleProperty]
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Link strings start empty rather than null, so JSON carries "" for them.
        /// </summary>
        public string link = String.Empty;

        private string _subtext = ResManager.LoadKDString("副标题", "002496000007936", SubSystemType.MOB);
        /// <summary>
        /// 副标题
        /// </summary>
        [SimpleProperty]
        public string subtext
        {
            get { return _subtext; }
            set { _subtext = value; }
        }

        public string sublink = String.Empty;

        /// <summary>
        /// The alignment string is passed through unchecked. The documented values are left, right
        /// and center.
        /// </summary>
        private string _textAlign = "left";
        /// <summary>
        /// 适应图表横向布局
        /// left, right, center
        /// </summary>
        [SimpleProperty]
        public string textAlign
        {
            get { return _textAlign; }
            set { _textAlign = value; }
        }

        /// <summary>
        /// The horizontal position is passed through as text, with no check against the listed
        /// values.
        /// </summary>
        private string _x = "left";
        /// <summary>
        /// 标题的x坐标
        /// left, center, right
        /// </summary>
        [SimpleProperty]
        public string x
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// The vertical position defaults to top and is not validated.
        /// </summary>
        private string _y = "top";
        /// <summary>
        /// 标题的y坐标
        /// top, bottom, center
        /// </summary>
        [SimpleProperty]
        public string y
        {
            get { return _y; }
            set { _y = value; }
        }


        /// <summary>
        /// Uses the TextStyle defaults: black rgb colour, size 12, normal weight, left aligned.
        /// </summary>
        public TextStyle textStyle = new TextStyle();

        /// <summary>
        /// Sets show here because DefaultValue only describes a default and does not assign it.
        /// </summary>
        public Title()
        {
            this.show = true;
        }
    }
    /// <summary>
    /// Legend defaults: shown, horizontal, centred at the top, 20 by 14 items, with #333 text.
    /// </summary>
    [Serializable]
    public class Legend
    {
        /// <summary>
        /// 是否显示图例
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool show { get; set; }

        private string _orient = "horizontal";
        /// <summary>
        /// 图例布局，horizontal，vertical
        /// </summary>
        [SimpleProperty]
        public string orient
        {
            get { return _orient; }
            set { _orient = value; }
        }

        private string _x = "center";
        /// <summary>
        /// 图例的横坐标位置，left、center、right
        /// </summary>
        [SimpleProperty]
        public string x
        {
            get { return _x; }
            set { _x = value; }
        }

        private string _y = "top";
        /// <summary>
        /// 图例的纵坐标位置，top，bottom， center
        /// </summary>
        [SimpleProperty]
        public string y
        {
            get { return _y; }
            set { _y = value; }
        }

        public float itemWidth = 20;
        public float itemHeight = 14;

        /// <summary>
        /// A string "true", not a bool, so the JSON carries a quoted value unless it is reassigned.
        /// </summary>
        public string selectedMode = "true";

        public TextStyle textStyle = new TextStyle();

        /// <summary>
        /// 数据项
        /// </summary>
        public List<string> data = new List<string>();

        /// <summary>
        /// Comma-separated legend names held apart from data. Nothing here splits them into the
        /// data list.
        /// </summary>
        private string _legendData = "";
        /// <summary>
        /// 图例列表以逗号分割
        /// 饼图如果不传对应图例，图例上就没有文字
        /// </summary>
        [SimpleProperty]
        public string legendData
        {
            get { return _legendData; }
            set { _legendData = value; }
        }

        /// <summary>
        /// Replaces the TextStyle default black with #333 and sets show, since DefaultValue does
        /// not assign it.
        /// </summary>
        public Legend()
        {
            this.textStyle.color = "#333";
            this.show = true;
        }
    }

    /// <summary>
    /// Shared axis settings. splitNumber, max and min stay null strings unless set, and axisLine
    /// and splitLine are left null for subclasses to create.
    /// </summary>
    [Serializable]
    public class Axis
    {
        public string splitNumber;
        public string max;
        public string min;
        /// <summary>
        /// 坐标布轴线
        /// </summary>
        public AxisLine axisLine;

        public SplitLine splitLine;

        public bool show = true;

        /// <summary>
        /// Typed object, starting as the string "[0,0]", so the JSON holds a string unless an array
        /// or bool is assigned.
        /// </summary>
        public object boundaryGap = "[0,0]";

        public string type = String.Empty;

        /// <summary>
        /// Ticks and split areas start hidden, using their parameterless defaults.
        /// </summary>
        public AxisTick axisTick = new AxisTick();

        public SplitArea splitArea = new SplitArea();

        /// <summary>
        /// Category labels start empty, and a value axis typically leaves this list unused.
        /// </summary>
        public List<string> data = new List<string>();
        /// <summary>
        /// 坐标轴上显示数据
        /// </summary>
        public AxisLabel axisLabel = new AxisLabel();
    }

    /// <summary>
    /// Value axis: the axis line is hidden but kept on zero, and split lines are shown.
    /// </summary>
    [Serializable]
    public class YAxis : Axis
    {
        public string name { get; set; }

        public YAxis()
        {
            this.type = "value";
            this.axisLine = new AxisLine(false, true);
            this.splitLine = new SplitLine();
        }
    }

    /// <summary>
    /// Category axis: the axis line is shown and split lines are hidden.
    /// </summary>
    [Serializable]
    public class XAxis : Axis
    {
        public XAxis()
        {
            this.type = "category";

            this.axisLine = new AxisLine();
            this.splitLine = new SplitLine(false);
        }
    }

    /// <summary>
    /// Axis line that is shown and on zero by default, with a solid width-1 line style.
    /// </summary>
    [Serializable]
    public class AxisLine
    {
        public bool show = true;

        public bool onZero = true;

        public LineStyle lineStyle = new LineStyle();


        public AxisLine()
        {
        }

        /// <summary>
        /// When only show is given, onZero stays true.
        /// </summary>
        public AxisLine(bool show, bool onZero = true)
        {
            this.show = show;
            this.onZero = onZero;
        }
    }

    /// <summary>
    /// Ticks are hidden and outside by default, and splitNumber and length start at 0.
    /// </summary>
    [Serializable]
    public class AxisTick
    {
        public bool show = false;

        public bool inside = false;

        public decimal splitNumber;

        public decimal length;

        public LineStyle lineStyle = new LineStyle();


        public AxisTick()
        {
        }

        /// <summary>
        /// When only show is given, inside stays false.
        /// </summary>
        public AxisTick(bool show, bool inside = false)
        {
            this.show = show;
            this.inside = inside;
        }
    }
    /// <summary>
    /// Label text is not rotated, not clickable, shown, and 8 units from the axis. The formatter
    /// stays null unless set.
    /// </summary>
    [Serializable]
    public class AxisLabel
    {
        public decimal rotate;

        public bool clickable = false;

        public string formatter;
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool show = true;
        /// <summary>
        /// 轴线与标签的距离，这里也影响X坐标上与柱图的距离(间距)
        /// </summary>
        public decimal margin = 8;

        public TextStyle textStyle = new TextStyle();


        public AxisLabel()
        {
        }
    }

    /// <summary>
    /// Split lines are shown by default. The bool constructor lets XAxis hide them.
    /// </summary>
    [Serializable]
    public class SplitLine
    {
        /// <summary>
        /// 是否显示分割线
        /// </summary>
        public bool show = true;
        /// <summary>
        /// 分割线样式
        /// </summary>
        public LineStyle lineStyle = new LineStyle();


        public SplitLine()
        {
        }

        public SplitLine(bool show)
        {
            this.show = show;
        }
    }

    /// <summary>
    /// Split areas are hidden by default and start with an empty colour list.
    /// </summary>
    [Serializable]
    public class SplitArea
    {
        public bool show = false;

        public AreaStyle areaStyle = new AreaStyle();

        public SplitArea()
        {
        }

        public SplitArea(bool show)
        {
            this.show = show;
        }
    }

    /// <summary>
    /// The colour list starts empty, so it serialises as an empty array.
    /// </summary>
    [Serializable]
    public class AreaStyle
    {
        public List<string> color = new List<string>();

        public AreaStyle()
        {
        }
    }

    /// <summary>
    /// The colour is typed object and starts as an empty string. Width 1 and a solid line are the
    /// defaults.
    /// </summary>
    [Serializable]
    public class LineStyle
    {
        public object color = "";
        /// <summary>
        /// 宽度
        /// </summary>
        public decimal width = 1;
        /// <summary>
        /// 用虚线还是实线，dotted为虚线，solid为实线
        /// </summary>
        public string type = "solid";
    }

    /// <summary>
    /// Margins are kept as strings, so percentages such as "10%" and plain numbers such as "60"
    /// pass through unchanged.
    /// </summary>
    [Serializable]
    public class Grid
    {
        /// <summary>
        /// 左上角x坐标
        /// </summary>
        public string x = "10%";
        /// <summary>
        /// 左上角y坐标
        /// </summary>
        public string y = "60";
        /// <summary>
        /// 右下角x坐标
        /// </summary>
        public string x2 = "3%";
        /// <summary>
        /// 右下角y坐标
        /// </summary>
        public string y2 = "60";
    }

    /// <summary>
    /// Zoom is hidden by default, with type slider, start 0 and end 60.
    /// </summary>
    [Serializable]
    public class Zoom
    {
        public bool show;

        public int start;

        public string type = "slider";

        public int end = 60;
    }

    /// <summary>
    /// 文本样式
    /// </summary>
    [Serializable]
    public class TextStyle
    {
        /// <summary>
        /// 字体颜色
        /// </summary>
        public string color = "rgb(0,0,0)";

        /// <summary>
        /// Text defaults: left aligned, font size 12, normal weight, with the colour given as an
        /// rgb string.
        /// </summary>
        public string align = "left";

        public decimal fontSize = 12;

        public string fontWeight = "normal";
    }
    /// <summary>
    /// 图表条目样式
    /// </summary>
    [Serializable]
    public class ItemStyle
    {
        /// <summary>
        /// Only the normal state is modelled, and it starts with a fresh ItemStyleType.
        /// </summary>
        public ItemStyleType normal = new ItemStyleType();
    }

    /// <summary>
    /// 图表条目样式
    /// </summary>
    [Serializable]
    public class ItemStyleType
    {
        /// <summary>
        /// Each style part starts as a new object and the colour list starts empty, so nothing
        /// serialises as null.
        /// </summary>
        public Label label = new Label();

        public List<string> color = new List<string>();

        public LabelLine labelLine = new LabelLine();

        public AreaStyle areaStyle = new AreaStyle();

        public LineStyle lineStyle = new LineStyle();

    }

    /// <summary>
    /// Label lines are shown by default.
    /// </summary>
    [Serializable]
    public class LabelLine
    {
        public bool show = true;
    }

    /// <summary>
    /// 图形上点上显示值的样式
    /// </summary>
    [Serializable]
    public class Label
    {
        /// <summary>
        /// Labels are shown by default, placed "outer", and the formatter starts as an empty
        /// string.
        /// </summary>
        public bool show = true;
        /// <summary>
        /// position位置，标签的位置，echarts 2.x 中，可选项：top(上方),left(左方),right(右方),bottom(下方),inside(内部),outer(外部);
        /// echarts3.0，可选项：top, left, right, bottom, inside, insideLeft, insideRight, insideTop, insideBottom, insideTopLeft, insideTopRigh,
        /// insideBottomLeft, insideBottomRight, outside, insideLeftTop, insideLeftBottom, insideRightTop, insideRightBottom, insideTopLeft,insideBottomLeft, insideTopRight,insideBottomRight
        /// </summary>
        public string position = "outer";
        /// <summary>
        /// 标签内容格式器，支持字符串模板和回调函数2种形式，字符串模板 示例格式formatter: '模板变量'模板变量有 {a}、{b}、{c}，分别表示系列名，数据名，数据值。
        /// 回调函数形式回调函数格式： formatter(object) object= { a: '系列名'，b: '数据名'，c: '数据值', d: '无效' }
        /// </summary>
        public string formatter = String.Empty;

        /// <summary>
        /// Label text uses the TextStyle defaults unless it is replaced.
        /// </summary>
        public TextStyle textStyle = new TextStyle();
    }
}
