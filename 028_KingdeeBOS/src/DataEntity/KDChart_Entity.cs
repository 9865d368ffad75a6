/*
 * Defines the chart model: a chart's settings, its series, their lines and data points. It also
 * defines three static catalogs of style model names for bar, marker and pie charts. KDChartInfo
 * holds a Series collection, each KDChartSeries holds a Points collection, and the Bar2DModelName,
 * Pie2DModelName and Marker2DModelName strings are meant to match names from the catalogs. Each
 * catalog fills one shared list in its static constructor and hands out that same list through a
 * static property.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.DataEntity
{
    #region 图表对象参数#
    public class KDChartInfo
    {
        /// <summary>
        /// Chains to the key constructor with an empty string, so a default instance has "" rather
        /// than null as its Key.
        /// </summary>
        public KDChartInfo()
            : this("")
        {
        }
        /// <summary>
        /// The initializer is overwritten by every constructor, since both of them end up assigning
        /// _key.
        /// </summary>
        private string _key = "";
        public KDChartInfo(string key)
        {
            _key = key;
        }
        /// <summary>
        /// The setter does not check its value, so Key can become null after construction even
        /// though both constructors supply a string.
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }
        /// <summary>
        /// 被选中
        /// </summary>
        public bool Selected
        {
            get;
            set;
        }
        /// <summary>
        /// 图表形式
        /// </summary>
        public KDChartType Style
        {
            get;
            set;
        }
        /// <summary>
        /// A flag with no logic of its own here. Its meaning depends entirely on the code that
        /// reads it.
        /// </summary>
        public bool Refreshvisble
        {
            get;
            set;
        }
        /// <summary>
        /// 显示标签
        /// </summary>
        public bool Labelsvivible
        {
            get;
            set;
        }
        /// <summary>
        /// 是否首次加载
        /// </summary>
        public bool IsLoadData
        {
            get;
            set;
        }
        /// <summary>
        /// 缓存ID
        /// </summary>
        public string CacheID
        {
            get;
            set;
        }
        /// <summary>
        /// 数据集关键字
        /// </summary>
        public string DataKey
        {
            get;
            set;
        }
        /// <summary>
        /// X坐标标题
        /// </summary>
        public string XTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Y坐标标题
        /// </summary>
        public string YTitle
        {
            get;
            set;
        }
        /// <summary>
        /// Y坐标标题对齐方式
        /// </summary>
        public int YTitleAlignment
        {
            // A bare int with no validation. This class gives no meaning to any particular value.
            get;
            set;
        }
        /// <summary>
        /// 刻度长度
        /// </summary>
        public int TickmarksLength
        {
            get;
            set;
        }
        /// <summary>
        /// X轴工具栏标题
        /// </summary>
        public string XTitleToolTip
        {
            get;
            set;
        }
        /// <summary>
        /// 刷新按钮提示
        /// </summary>
        public string RefreshToolTip
        {
            get;
            set;
        }
        /// <summary>
        /// 显示顺序号
        /// </summary>
        public int DisplayIndex
        {
            // Nothing here sorts or keeps the indexes unique. Ordering by this value is left to
            // the caller.
            get;
            set;
        }
        /// <summary>
        /// 没有图表数据时显示的图片
        /// </summary>
        public string NoDataImg
        {
            get;
            set;
        }
        /// <summary>
        /// 图表控件宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 图表控件高度
        /// </summary>
        public double Height { get; set; }
        #region 图表模型
        /// <summary>
        /// 柱状模型名称
        /// </summary>
        public string Bar2DModelName { get; set; }
        /// <summary>
        /// 饼状模型名称
        /// </summary>
        public string Pie2DModelName { get; set; }
        /// <summary>
        /// 点状模型名称
        /// </summary>
        public string Marker2DModelName { get; set; }
        #endregion
        /// <summary>
        /// 图表数据集合
        /// </summary>
        public System.Collections.ObjectModel.Collection<KDChartSeries> Series
        {
            // No initializer, so the collection is null until assigned and must be created before
            // series can be added.
            get;
            set;
        }
    }
    /// <summary>
    /// Represents one data series in a chart, with its name, grouping, colour, axis, optional line
    /// style and points.
    /// </summary>
    public class KDChartSeries
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }
        /// <summary>
        /// 分组
        /// </summary>
        public string Group
        {
            get;
            set;
        }
        /// <summary>
        /// 颜色
        /// </summary>
        public string Brush
        {
            get;
            set;
        }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get;
            set;
        }
        /// <summary>
        /// 坐标轴
        /// </summary>
        public string Axis
        {
            get;
            set;
        }
        /// <summary>
        /// 序列线
        /// </summary>
        public SeriesLine SerieLine { get; set; }
        /// <summary>
        /// 数据点集合
        /// </summary>
        public System.Collections.ObjectModel.Collection<KDChartSeriesPoint> Points
        {
            // Null until assigned, like Series on KDChartInfo.
            get;
            set;
        }
    }
    /// <summary>
    /// 序列线对象
    /// </summary>
    public class SeriesLine
    {
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// 线宽
        /// </summary>
        public string Width { get; set; }
        /// <summary>
        /// 不透明度
        /// </summary>
        public string Opacity { get; set; }
        /// <summary>
        /// 样式名称
        /// </summary>
        public string Style { get; set; }
    }
    /// <summary>
    /// Represents one data point. Its values are typed as object, so numbers, dates or strings can
    /// be stored without conversion, and the consumer has to interpret them.
    /// </summary>
    public class KDChartSeriesPoint
    {
        /// <summary>
        /// Y轴值
        /// </summary>
        public object YValue
        {
            get;
            set;
        }
        /// <summary>
        /// X轴值
        /// </summary>
        public object XValue
        {
            get;
            set;
        }
        /// <summary>
        /// X轴显示值
        /// </summary>
        public object XText
        {
            get;
            set;
        }
        /// <summary>
        /// 颜色
        /// </summary>
        public object Brush
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 柱状图表模型名称
    /// </summary>
    public class KDChartBar2DModelName
    {
        /// <summary>
        /// This one list is shared by every caller through AllBar2ModelName.
        /// </summary>
        private static List<String> _alllistname;
        /// <summary>
        /// Static field initializers run before a static constructor's body, so the name fields
        /// declared further down are already set when they are added here. The list ends up with 11
        /// entries in this order, starting with Outsetbar at index 0 and ending with Glasscylinder
        /// at index 10.
        /// </summary>
        static KDChartBar2DModelName()
        {
            _alllistname = new List<string>();
            _alllistname.Add(Outsetbar);
            _alllistname.Add(Gradientbar);
            _alllistname.Add(Borderlessbar);
            _alllistname.Add(Simplebar);
            _alllistname.Add(Borderlesssimplebar);
            _alllistname.Add(Flatbar);
            _alllistname.Add(Flatglassbar);
            _alllistname.Add(Steelcolumn);
            _alllistname.Add(Transparentbar);
            _alllistname.Add(Quasibar);
            _alllistname.Add(Glasscylinder);
        }
        /// <summary>
        /// 全部柱状图表模型名
        /// </summary>
        public static List<String> AllBar2ModelName
        {
            get
            {
                // Returns the shared list itself, not a copy, so any change made through this
                // property is seen by every later caller.
                return _alllistname;
            }
        }
        /// <summary>
        /// 凸出柱
        /// </summary>
        public static readonly string Outsetbar = "Outset Bar";
        /// <summary>
        /// 渐变柱
        /// </summary>
        public static readonly string Gradientbar = "Gradient Bar";
        /// <summary>
        /// 光滑渐变柱
        /// </summary>
        public static readonly string Borderlessbar = "Gradient Borderless Bar";
        /// <summary>
        /// 简单柱
        /// </summary>
        public static readonly string Simplebar = "Simple Bar";
        /// <summary>
        /// 光滑简单柱
        /// </summary>
        public static readonly string Borderlesssimplebar = "Borderless Simple Bar";
        /// <summary>
        /// 平柱
        /// </summary>
        public static readonly string Flatbar = "Flat Bar";
        /// <summary>
        /// 亮泽平柱
        /// </summary>
        public static readonly string Flatglassbar = "Flat Glass Bar";
        /// <summary>
        /// 钢棒柱
        /// </summary>
        public static readonly string Steelcolumn = "Steel Column";
        /// <summary>
        /// 透明柱
        /// </summary>
        public static readonly string Transparentbar = "Transparent Bar";
        /// <summary>
        /// 类3D柱
        /// </summary>
        public static readonly string Quasibar = "Quasi-3D Bar";
        /// <summary>
        /// 玻璃柱
        /// </summary>
        public static readonly string Glasscylinder = "Glass Cylinder";
    }
    /// <summary>
    /// Catalogs the marker style names that KDChartInfo.Marker2DModelName can use.
    /// </summary>
    public class KDChartMarker2DModelName
    {
        private static List<String> _alllistname;
        /// <summary>
        /// Adds the 8 marker names in declaration order, starting with Circle and ending with
        /// Triangle. The name fields are already set because their initializers run before this
        /// body.
        /// </summary>
        static KDChartMarker2DModelName()
        {
            _alllistname = new List<string>();
            _alllistname.Add(Circle);
            _alllistname.Add(Cross);
            _alllistname.Add(Dollar);
            _alllistname.Add(Polygon);
            _alllistname.Add(Ring);
            _alllistname.Add(Square);
            _alllistname.Add(Star);
            _alllistname.Add(Triangle);
        }
        /// <summary>
        /// 
        /// circle
        /// </summary>
        public static readonly string Circle = "Circle";
        /// <summary>
        /// 
        /// cross
        /// </summary>
        public static readonly string Cross = "Cross";
        /// <summary>
        /// 
        /// dollar
        /// </summary>
        public static readonly string Dollar = "Dollar";
        /// <summary>
        /// 
        /// polygon
        /// </summary>
        public static readonly string Polygon = "Polygon";
        /// <summary>
        /// 
        /// ring
        /// </summary>
        public static readonly string Ring = "Ring";
        /// <summary>
        /// 
        /// square
        /// </summary>
        public static readonly string Square = "Square";
        /// <summary>
        /// 
        /// star
        /// </summary>
        public static readonly string Star = "Star";
        /// <summary>
        /// 
        /// triangle
        /// </summary>
        public static readonly string Triangle = "Triangle";
        /// <summary>
        /// 全部点状图表模型名
        /// </summary>
        public static List<String> AllMarker2DModelName
        {
            // Returns the same mutable list on every call.
            get
            {
                return _alllistname;
            }
        }
    }
    /// <summary>
    /// Catalogs the pie style names that KDChartInfo.Pie2DModelName can use. Here the list field
    /// and static constructor come after the names, which does not affect initialization order.
    /// </summary>
    public class KDChartPie2DModelName
    {
        /// <summary>
        /// 全部饼状图表模型名
        /// </summary>
        public static List<String> AllPie2DModelName
        {
            get
            {
                // Returns the shared list built by the static constructor. Any access to this
                // property first triggers that constructor, so the list is never null here.
                return _alllistname;
            }
        }
        /// <summary>
        /// 饼_简单
        /// </summary>
        public static readonly string Simple = "Simple";
        /// <summary>
        /// 饼_平
        /// </summary>
        public static readonly string Flat = "Flat";
        /// <summary>
        /// 饼_柔平 
        /// </summary>
        public static readonly string Borderless = "Borderless Flat";
        /// <summary>
        /// 饼_发光
        /// </summary>
        public static readonly string Glare = "Glare";
        /// <summary>
        /// 饼_玻璃
        /// </summary>
        public static readonly string Glass = "Glass";
        /// <summary>
        /// 饼_光滑
        /// </summary>
        public static readonly string Glossy = "Glossy";
        /// <summary>
        /// 饼_多彩 
        /// </summary>
        public static readonly string Cupid = "Cupid";
        /// <summary>
        /// Even though it is declared after the name fields, this list is only assigned in the
        /// static constructor, which runs after all the field initializers.
        /// </summary>
        private static List<String> _alllistname;
        /// <summary>
        /// Adds the 7 pie names in order, starting with Simple and ending with Cupid.
        /// </summary>
        static KDChartPie2DModelName()
        {
            _alllistname = new List<string>();
            _alllistname.Add(Simple);
            _alllistname.Add(Flat);
            _alllistname.Add(Borderless);
            _alllistname.Add(Glare);
            _alllistname.Add(Glass);
            _alllistname.Add(Glossy);
            _alllistname.Add(Cupid);
        }
    }
    #endregion
}
