/*
 * Carries the mobile workflow list's filter choices between forms. FilterData holds the keyword,
 * time range, bill type, read status and bill type list, and MobileHelper turns it into and back
 * out of a form's string custom parameters. SetFilterParameter writes five keys when a form is
 * opened, and GetFilterParameter reads the same keys in the opened form's initialize event, so the
 * key names and formats in the two methods must stay in step. The date strings and BillStatus are
 * not part of this exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 列表筛选数据
    /// </summary>
    public class FilterData
    {
        /// <summary>
        /// Strings start empty and the list starts empty rather than null, so string.Join in
        /// SetFilterParameter and string compares on a fresh instance work without null checks.
        /// </summary>
        public FilterData()
        {
            this.TimeType = enumTimetype.All;
            this.Keyword = "";
            this.BillType = "";
            this.ReadStatus = "";
            this.BillTypeList = new List<string>();
            this.DoneDate = "";
            this.BeginDate = "";
            this.EndDate = "";
        }
        /// <summary>
        /// 搜索文本
        /// </summary>
        public string Keyword { get; set; }
        /// <summary>
        /// 时间类型
        /// </summary>
        public enumTimetype TimeType { get; set; }
        /// <summary>
        /// 处理日期
        /// </summary>
        public string DoneDate { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string BillStatus { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillType { get; set; }
        /// <summary>
        /// 单据类型列表
        /// </summary>
        public List<string> BillTypeList { get; set; }
        /// <summary>
        /// 已读状态
        /// </summary>
        public string ReadStatus { get; set; }
    }

    /// <summary>
    /// 帮助类
    /// </summary>
    public class MobileHelper
    {
        /// <summary>
        /// 获取筛选参数
        /// </summary>
        /// <param name="filterData"></param>
        /// <param name="e"></param>
        public static void GetFilterParameter(ref FilterData filterData, Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            // Each key overwrites its field only when the parameter is present, so absent keys
            // keep the constructor defaults or whatever the caller already set.
            if (e.Paramter.GetCustomParameter("Keyword") != null)
            {
                filterData.Keyword = e.Paramter.GetCustomParameter("Keyword").ToString();
            }
            if (e.Paramter.GetCustomParameter("TimeType") != null)
            {
                // The value must be an enum member name, such as the one SetFilterParameter writes
                // with ToString; Enum.Parse throws on an unrecognized name.
                filterData.TimeType = (enumTimetype)Enum.Parse(typeof(enumTimetype), e.Paramter.GetCustomParameter("TimeType").ToString());
            }
            if (e.Paramter.GetCustomParameter("BillType") != null)
            {
                filterData.BillType = e.Paramter.GetCustomParameter("BillType").ToString();
            }
            if (e.Paramter.GetCustomParameter("ReadStatus") != null)
            {
                filterData.ReadStatus = e.Paramter.GetCustomParameter("ReadStatus").ToString();
            }
            if (e.Paramter.GetCustomParameter("BillTypeList") != null)
            {
                string list = e.Paramter.GetCustomParameter("BillTypeList").ToString();
                // Blank text leaves the existing list untouched. Otherwise the text is split on
                // commas without trimming, so "A,B" gives ["A","B"] and "A, B" gives ["A"," B"].
                if (!string.IsNullOrWhiteSpace(list))
                {
                    List<string> typeList = new List<string>(list.Split(','));
                    filterData.BillTypeList = typeList;
                }
            }
        }

        /// <summary>
        /// 设置筛选参数
        /// </summary>
        /// <param name="filterData"></param>
        /// <param name="param"></param>
        public static void SetFilterParameter(FilterData filterData, Core.DynamicForm.DynamicFormShowParameter param)
        {
            param.CustomParams.Add("Keyword", filterData.Keyword);
            // Written as the enum name, e.g. Week becomes "Week", which is what GetFilterParameter
            // parses back.
            param.CustomParams.Add("TimeType", filterData.TimeType.ToString());
            param.CustomParams.Add("BillType", filterData.BillType);
            param.CustomParams.Add("ReadStatus", filterData.ReadStatus);
            // An empty list joins to "", which GetFilterParameter skips, so the receiver keeps its
            // own empty default list.
            param.CustomParams.Add("BillTypeList", string.Join(",", filterData.BillTypeList));
        }
    }
}
