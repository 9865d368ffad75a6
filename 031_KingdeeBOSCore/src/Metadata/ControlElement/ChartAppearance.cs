/*
 * Describes a chart control in form metadata and turns it into the JSON object the client renders
 * under the xtype "kdchart". An instance starts with the chart defaults, either empty or keyed, or
 * is copied from a KDChartInfo whose settings overwrite those defaults field by field.
 * CreateControl starts from the base control JSON and adds each chart property under a lowercase
 * key. It serialises the Series collection through the static GetChartSeiers.
 * ChartContainerAppearance reuses all of this by building one ChartAppearance per chart it holds.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

using Kingdee.BOS.Util;


namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 图表控件-2019-03-28
    /// </summary>
    [Serializable]
    public class ChartAppearance : ControlAppearance
    {
        public ChartAppearance()
            : this("")
        {
        }

        /// <summary>
        /// Sets the same values the DefaultValue attributes below declare (chart element type,
        /// Refreshvisble and Labelsvivible true, tick mark length 5), so a fresh instance agrees
        /// with the declared defaults.
        /// </summary>
        public ChartAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHART;
            Refreshvisble = true;
            Labelsvivible = true;
            TickmarksLength = 5;
        }

        /// <summary>
        /// Chains to the key constructor first, so the defaults are in place before the copy; the
        /// listed properties are then overwritten from chartinfo, with Width and Height handled
        /// conditionally.
        /// </summary>
        public ChartAppearance(KDChartInfo chartinfo)
            : this(chartinfo.Key)
        {
            Style = (int)chartinfo.Style;
            // A zero width or height counts as unset and the base size is kept; for example Width
            // 300 becomes LocaleValue("300"), while Width 0 leaves Width untouched.
            if (chartinfo.Width != 0)
            {
                Width = new LocaleValue(chartinfo.Width.ToString());
            }
            if (chartinfo.Height != 0)
            {
                Height = new LocaleValue(chartinfo.Height.ToString());
            }
            Selected = chartinfo.Selected;
            RefreshToolTip = chartinfo.RefreshToolTip;
            Refreshvisble = chartinfo.Refreshvisble;
            Labelsvivible = chartinfo.Labelsvivible;
            CacheID = chartinfo.CacheID;
            DataKey = chartinfo.DataKey;
            IsLoadData = chartinfo.IsLoadData;
            XTitle = chartinfo.XTitle;
            XTitleToolTip = chartinfo.XTitleToolTip;
            YTitle = chartinfo.YTitle;
            TickmarksLength = chartinfo.TickmarksLength;
            DisplayIndex = chartinfo.DisplayIndex;
            NoDataImg = chartinfo.NoDataImg;
            Bar2DModelName = chartinfo.Bar2DModelName;
            Pie2DModelName = chartinfo.Pie2DModelName;
            YTitleAlignment = chartinfo.YTitleAlignment;
            Marker2DModelName = chartinfo.Marker2DModelName;
            // Assigns the same collection reference held by chartinfo, so later changes made
            // through either object are visible in both.
            Series = chartinfo.Series;
        }

        #region 控件属性

        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHART)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        #endregion

        #region 扩展方法

        /// <summary>
        /// Scalar settings are written even when null or zero; only the three model names and
        /// Series are conditional.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject json = base.CreateControl();
            json.Put("xtype", "kdchart");

            json.Put("cacheid", CacheID);
            json.Put("datakey", DataKey);
            json.Put("xtitle", XTitle);
            json.Put("ytitle", YTitle);
            json.Put("ytitlealign", YTitleAlignment);
            json.Put("refreshvisble", Refreshvisble);
            json.Put("labelsvivible", Labelsvivible);
            json.Put("marklen", TickmarksLength);
            json.Put("xtitletooltip", XTitleToolTip);
            json.Put("refreshtooltip", RefreshToolTip);
            json.Put("displayindex", DisplayIndex);
            json.Put("nodataimg", NoDataImg);
            // A model name is emitted only when it appears in the matching list of known names; an
            // unknown name is dropped without any error.
            if (KDChartBar2DModelName.AllBar2ModelName.IndexOf(Bar2DModelName) >= 0)
            {
                json.Put("bar2dmlname", Bar2DModelName);
            }
            if (KDChartPie2DModelName.AllPie2DModelName.IndexOf(Pie2DModelName) >= 0)
            {
                json.Put("pie2dmlname", Pie2DModelName);
            }
            //点线模式 
            if (KDChartMarker2DModelName.AllMarker2DModelName.IndexOf(Marker2DModelName) >= 0)
            {
                json.Put("marker2dmlname", Marker2DModelName);
            }

            json.Put("selected", Selected);
            json.Put("isloaddata", IsLoadData);
            // With Series null the "seriespointsstore" key is absent; an empty collection still
            // produces an empty array.
            if (Series != null)
            {
                json.Put("seriespointsstore", GetChartSeiers(Series));
            }
            return json;
        }

        /// <summary>
        /// Converts each series into an object with its descriptive fields, an optional line style
        /// and a points array, keeping collection order; seiers itself must be non-null because it
        /// is enumerated directly.
        /// </summary>
        public static JSONArray GetChartSeiers(Collection<KDChartSeries> seiers)
        {
            var seierlist = new JSONArray();

            // For example, three series where the second has no points yield a two-element array,
            // so array positions no longer match collection positions.
            foreach (var seier in seiers)
            {

                //空的序列不用加载到js上
                if (seier.Points == null || seier.Points.Count == 0)
                {
                    continue;
                }

                var serieJSON = new JSONObject();
                serieJSON["name"] = seier.Name;
                serieJSON["group"] = seier.Group;
                serieJSON["displayname"] = seier.DisplayName;
                serieJSON["brush"] = seier.Brush;
                serieJSON["type"] = seier.Type;
                serieJSON["axis"] = seier.Axis;
                
                // The serieLine object is attached only when SerieLine exists. Inside it, color,
                // width, opacity and style each appear only when non-null, so an all-null
                // SerieLine still produces an empty object under "serieLine".
                if(seier.SerieLine!=null)
                {
                    var serieLineJSON = new JSONObject();
                    if (seier.SerieLine.Color != null)
                    {
                        serieLineJSON["color"] = seier.SerieLine.Color;
                    }
                    if (seier.SerieLine.Width != null)
                    {
                        serieLineJSON["width"] = seier.SerieLine.Width;
                    }
                    if (seier.SerieLine.Opacity != null)
                    {
                        serieLineJSON["opacity"] = seier.SerieLine.Opacity;
                    }
                    if (seier.SerieLine.Style != null)
                    {
                        serieLineJSON["style"] = seier.SerieLine.Style;
                    }
                    serieJSON["serieLine"] = serieLineJSON;
                }
               

                // Each point becomes an object with exactly xvalue, yvalue, xtext and brush, each
                // written even when null.
                var pointlist = new JSONArray();
                foreach (var point in seier.Points)
                {
                    var pointJSON = new JSONObject();
                    pointJSON["xvalue"] = point.XValue;
                    pointJSON["yvalue"] = point.YValue;
                    pointJSON["xtext"] = point.XText;//新增客户端显示列
                    pointJSON["brush"] = point.Brush;
                    pointlist.Add(pointJSON);
                }
                serieJSON["points"] = pointlist;
                seierlist.Add(serieJSON);
            }
            return seierlist;
        }


        [SimpleProperty]
        public bool Selected { get; set; }

        /// <summary>
        /// 是否启用系统默认格式
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)ControlStyle.BasicStyle)]
        public override int Style
        {
            get { return base.Style; }
            set { base.Style = value; }
        }
        #endregion

        #region Chart Props
        /// <summary>
        /// 是否启用刷新按钮
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool Refreshvisble { get; set; }

        /// <summary>
        /// 显示XTitle
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool Labelsvivible { get; set; }

        [SimpleProperty]
        public bool IsLoadData { get; set; }

        //新图表控件属性
        [SimpleProperty]
        public string CacheID { get; set; }

        [SimpleProperty]
        public string DataKey { get; set; }

        [SimpleProperty]
        public string XTitle { get; set; }

        [SimpleProperty]
        public string YTitle { get; set; }

        [SimpleProperty]
        public int YTitleAlignment { get; set; }

        [SimpleProperty]
        [DefaultValue(5)]
        public int TickmarksLength { get; set; }

        [SimpleProperty]
        public string XTitleToolTip { get; set; }

        [SimpleProperty]
        public string RefreshToolTip { get; set; }

        [SimpleProperty]
        public int DisplayIndex { get; set; }

        [SimpleProperty]
        public string NoDataImg { get; set; }

        [SimpleProperty]
        public string Bar2DModelName { get; set; }

        [SimpleProperty]
        public string Pie2DModelName { get; set; }

        [SimpleProperty]
        public string Marker2DModelName { get; set; }

        /// <summary>
        /// Unlike the other chart settings, this property carries no SimpleProperty attribute;
        /// CreateControl serialises it through GetChartSeiers.
        /// </summary>
        public Collection<KDChartSeries> Series { get; set; }
        #endregion
    }
}
