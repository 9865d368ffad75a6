/*
 * Describes a request to create, update or extend work calendars for a use organization and a date
 * range, built bottom-up from the work center. The options are plain settable properties.
 * ToJsonString serializes only the rule id, operation code, end date, work-center form id and
 * calendar id list, using the Kingdee.BOS JSON types. DateFrom, DefAddYears, UseOrgId and CalIds
 * are left out of that JSON.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// 生成工作日历参数，从工作中心开始自下而上参加生产经营日生成工作日历
    /// </summary>
    [Serializable]
    public class CreateCalendarOption
    {
        #region 枚举

        /// <summary>
        /// 生成日历操作类型
        /// </summary>
        public enum Enu_CalOperationCode
        {
            // 生成：批量生成使用。表在数据库中不存在
            kdCreate = 1,
            // 更新：调整日历时使用。表在数据库中存在
            kdUpdate = 2,
            // 扩展：扩展日历期初使用。表在数据库中存在
            kdExtend = 3,
        };

        #endregion

        #region 属性
        /// <summary>
        /// 日历规则Id
        /// </summary>
        public long CalRuleId { get; set; }
        /// <summary>
        /// 前台操作类型
        /// </summary>
        public int OperationCode { get; set; }
        /// <summary>
        /// 日历ID集合
        /// </summary>
        public List<long> CalIdList { get; set; }
        /// <summary>
        /// 日历范围起始日期
        /// </summary>
        public DateTime DateFrom { get; set; }
        /// <summary>
        /// 默认年数
        /// </summary>
        public int DefAddYears { get; set; }
        /// <summary>
        /// 日历范围截至
        /// </summary>
        public DateTime DateTo { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 调用生成日历接口时可以为空,如果不为空,可以让生成日历接口的Header单据体插入特定数据
        /// </summary>
        public string WCFormId { get; set; }

        /// <summary>
        /// 日历Id集合,日历集合临时表就是靠CalIds来创建
        /// </summary>
        public List<long> CalIds { get; set; }
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CreateCalendarOption()
        {
            // Only CalIdList is created here, so ToJsonString can read it right away; CalIds stays
            // null until a caller assigns it.
            this.CalIdList = new List<long>();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 转换成json对象
        /// </summary>
        public virtual string ToJsonString()
        {
            JSONObject json = new JSONObject();

            JSONArray calIdListJson = new JSONArray();
            // Adds the CalIdList object as a single entry of the array rather than adding its ids
            // one by one.
            calIdListJson.Add(this.CalIdList);

            json.Add("CalRuleId", this.CalRuleId);
            // OperationCode is written as a plain int, for example 2 when the caller set it from
            // Enu_CalOperationCode.kdUpdate.
            json.Add("OperationCode", this.OperationCode);
            json.Add("DateTo", this.DateTo);
            // WCFormId may be null, since the property comment allows callers to leave it empty.
            json.Add("WCFormId", this.WCFormId);
            json.Add("CalIdList", calIdListJson);

            return json.ToJSONString();
        }

        #endregion

    }
}
