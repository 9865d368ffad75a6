// 2019-03-28 
// 图表容器
using System.Collections.ObjectModel;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;




namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    public class ChartContainerAppearance : PanelAppearance
    {
        public ChartContainerAppearance()
            : this("")
        {
        }

        /// <summary>
        /// Orientation 1 is the horizontal layout also declared by the DefaultValue attribute
        /// below; Opencache and StartdisplayIndex keep their zero defaults.
        /// </summary>
        public ChartContainerAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHARTCONTAINER;
            Orientation = 1;//横排
        }


        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHARTCONTAINER)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// Adds the container settings to the panel JSON; when ChartInfos is null the "charts" key
        /// is omitted, while an empty collection yields an empty array.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdchartcontainer");

            json.Put("opencache", Opencache);
            json.Put("orientation", Orientation);
            json.Put("startdisplayIndex", StartdisplayIndex);

            if (ChartInfos != null)
            {
                json.Put("charts", GetCharts(ChartInfos));
            }
            return json;
        }



        [SimpleProperty]
        public bool Opencache { get; set; }

        /// <summary>
        /// 组件布局,默认横向
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public int Orientation { get; set; }

        [SimpleProperty]
        public int StartdisplayIndex { get; set; }


        public Collection<KDChartInfo> ChartInfos { get; set; }

        #region 扩展方法
        /// <summary>
        /// Each KDChartInfo with a non-empty Key is turned into a ChartAppearance and rendered
        /// through its CreateControl, so each nested chart carries the full chart JSON, series
        /// included. Entries with a null or empty key are dropped: for example, infos keyed "a", ""
        /// and "b" give two charts.
        /// </summary>
        public static JSONArray GetCharts(Collection<KDChartInfo> chartinfos)
        {
            var charts = new JSONArray();
            foreach (var chartinfo in chartinfos)
            {
                if (!string.IsNullOrEmpty(chartinfo.Key))
                {
                    var chart = new ChartAppearance(chartinfo);
                    var json = chart.CreateControl();
                    charts.Add(json);
                }
            }
            return charts;
        }
        #endregion


    }
}
