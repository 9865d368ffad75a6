/*
 * Describes a light analysis control on a form layout, with a data source type, a filter string
 * and a WNDataSource model. A new control gets element type 1250 and data source 0. CreateControl
 * adds the lightanalysis xtype and fixed size, dock, style, tab and title settings to the base
 * control JSON. Check adds an error row when the form's layouts hold more than one such control in
 * total.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// The four private constants number the data source kinds that LightAnalysisDataSource can
    /// hold, from 0 to 3.
    /// </summary>
    [Serializable]
    public class LightAnalysisAppearance : ControlAppearance
    {
        /// <summary>
        /// AlleTra模型
        /// </summary>
        private const int ALLETRA_Model = 0;

        /// <summary>
        /// KECloud SQL
        /// </summary>
        private const int KECLOUD_SQL = 1;

        /// <summary>
        /// AlleTra类
        /// </summary>
        private const int ALLETRA_CLASS = 2;

        /// <summary>
        /// AlleTra轻报表
        /// </summary>
        private const int ALLETRA_QING = 3;
        /// <summary>
        /// An empty key is passed on, so the settings made in the keyed constructor apply here too.
        /// </summary>
        public LightAnalysisAppearance() : this("") { }

        public LightAnalysisAppearance(string key) : base(key)
        {
            // Element type and data source are set here to match the DefaultValue 1250 and the
            // ALLETRA_Model value 0.
            this.ElementType = 1250;
            this.LightAnalysisDataSource = 0;
        }
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty, DefaultValue(1250)]
        public override int ElementType
        {
            get => base.ElementType;
            set => base.ElementType = value;
        }
        /// <summary>
        /// 数据源类型
        /// </summary>
        [SimpleProperty]
        public int LightAnalysisDataSource { get; set; }
        /// <summary>
        /// 数据源过滤条件
        /// </summary>
        [SimpleProperty]
        public string Filter { get; set; }
        /// <summary>
        /// 数据源模型
        /// </summary>
        [ComplexProperty]
        public WNDataSource LightAnalysisModel { get; set; }
        /// <summary>
        /// Every setting after the base call is fixed: a 15 by 15 size, no docking, the Edit style,
        /// tab index 10 and a visible title.
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject controlJSON = base.CreateControl();
            controlJSON.Put("xtype", "lightanalysis");
            controlJSON.Put("height", 15);
            controlJSON.Put("width", 15);
            // DockStyle comes from Windows Forms and is written as its integer value, not its
            // name.
            controlJSON.Put("dock", (int)System.Windows.Forms.DockStyle.None);
            controlJSON.Put("style", (int)ControlStyle.Edit);
            controlJSON.Put("tabIndex", 10);
            controlJSON.Put("showTitle", true);
            return controlJSON;
        }
        /// <summary>
        /// The base check runs first, and its result is returned with any row added here.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            // This counts LightAnalysisAppearance items in the Appearances of every layout and
            // adds the counts together. For example, one control in each of two layouts gives 2,
            // and the check fails.
            int countOfLightAnalysis = ((FormMetadata)metadata).LayoutInfos.Sum(m => m.Appearances.Where(n => n is LightAnalysisAppearance).Count());
            if (countOfLightAnalysis > 1)
            {
                string message = ResManager.LoadKDString("轻分析控件设置一个即可，请删除其他的轻分析控件！", "002024030037103", SubSystemType.BOS, new object[0]);
                PropertyCheckResultRow checkResultRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, message);
                // The error row is linked to this control's Caption property name and value
                // through SetCheckResultSource.
                SetCheckResultSource(metadata, "Caption", (string)base.Caption, ref checkResultRow);
                checkResult.Add(checkResultRow);
            }
            return checkResult;
        }
    }
}
