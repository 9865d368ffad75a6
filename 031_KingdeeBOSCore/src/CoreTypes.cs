/*
 * Shared enums and small types of the core layer: service return codes, designer login actions,
 * report-designer parameters, schedule interval units and statuses, and a CRON expression type.
 * CronExpression is the only one with logic: its constructor and IsValidExpression both run
 * Validate, which splits the text into six or seven fields and checks each with IsValidField,
 * which in turn checks single values with IsValue against a per-position range table. Several
 * enums declare alias names that share one value, so code may compare with either spelling.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 服务调用的返回码（名称即对外的代码串，见 MsgCodeString）
    /// </summary>
    public enum MsgCode
    {
        /// <summary>
        /// Values are implicit, Default = 0 through DisableAdminLogin = 15; inserting a member
        /// shifts every later number.
        /// </summary>
        Default,
        ContextIsNull,
        NoPermssion,
        OpNotFound,
        KDException,
        FormIdNotFound,
        DBExecException,
        LicenseError,
        ArgInvalid,
        KeyNotFound,
        NoData,
        ValidFailed,
        NotOperate,
        NetCtrl,
        LimitNoPass,
        DisableAdminLogin
    }

    /// <summary>
    /// 登录BOS设计器后的动作
    /// </summary>
    public enum ENUM_LOGINTACTION
    {
        Default,
        New
    }

    /// <summary>
    /// 登录报表设计器后的动作
    /// </summary>
    public enum ENUM_RPTACTION
    {
        New,
        Open
    }

    /// <summary>
    /// 报表设计器的报表参数
    /// </summary>
    public class RptParam
    {
        public RptParam()
        {
            // CustomParam starts as an empty JSON object so parameters can be added without a null
            // check.
            this.CustomParam = new Kingdee.BOS.JSON.JSONObject();
        }

        /// <summary>报表标识</summary>
        public string RptId { get; set; }

        /// <summary>报表类型</summary>
        public int RptType { get; set; }

        /// <summary>报表的自定义参数（键/值）</summary>
        public Kingdee.BOS.JSON.JSONObject CustomParam { get; set; }
    }

    /// <summary>
    /// 日志SQL帮助（实现由服务端按类型名装载）
    /// </summary>
    public interface ILogSqlHelper
    {
    }

    /// <summary>
    /// 执行计划的间隔单位
    /// </summary>
    public enum ExecuteIntervalUnit
    {
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Year,
        /// <summary>
        /// CRON below is an alias with the same value 6, so Enum.ToString may give either name for
        /// it.
        /// </summary>
        Cron,
        /// <summary>同 Cron（两种写法都有调用方）</summary>
        CRON = Cron
    }

    /// <summary>
    /// 执行计划状态
    /// </summary>
    public enum ScheduleStatus
    {
        /// <summary>
        /// Ready = 0, Wait = 1, Running = 2, Stop = 3, Failed = 4; comparing with NotStarted,
        /// Enable or CLOSED is the same as comparing with Ready, ACTIVE or Stop.
        /// </summary>
        Ready,
        Wait,
        Running,
        Stop,
        Failed,
        /// <summary>启用. 5 is the next free number, chosen without evidence.</summary>
        ACTIVE = 5,
        /// <summary>未开始（同Ready）</summary>
        NotStarted = Ready,
        /// <summary>启用（同ACTIVE）</summary>
        Enable = ACTIVE,
        /// <summary>关闭（同Stop）</summary>
        CLOSED = Stop
    }

    /// <summary>
    /// 执行计划异常的处理方式
    /// </summary>
    public enum ScheduleExceptionType
    {
        None,
        PlugIn
    }

    /// <summary>
    /// CRON表达式：秒 分 时 日 月 周 [年]，构造时校验每一段的写法
    /// </summary>
    [Serializable]
    public class CronExpression
    {
        /// <summary>
        /// Inclusive bounds by field position: 0 seconds, 1 minutes, 2 hours, 3 day of month, 4
        /// month, 5 day of week (1-7), 6 year (1970-2199).
        /// </summary>
        private static readonly int[][] Ranges = new int[][]
        {
            new int[] { 0, 59 }, new int[] { 0, 59 }, new int[] { 0, 23 }, new int[] { 1, 31 },
            new int[] { 1, 12 }, new int[] { 1, 7 }, new int[] { 1970, 2199 }
        };

        /// <summary>
        /// Month names count only in field 4 and are matched after upper-casing, so "jan" also
        /// passes.
        /// </summary>
        private static readonly string[] MonthNames = { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };

        private static readonly string[] DayNames = { "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };

        public CronExpression(string cronExpression)
        {
            if (cronExpression == null)
            {
                throw new ArgumentNullException("cronExpression");
            }
            string error = Validate(cronExpression);
            if (error != null)
            {
                throw new FormatException(error);
            }
            // Stored upper-cased but not trimmed; Validate trims only its own copy, so surrounding
            // spaces survive here.
            this.CronExpressionString = cronExpression.ToUpperInvariant();
        }

        public string CronExpressionString { get; private set; }

        public static bool IsValidExpression(string cronExpression)
        {
            // Returns false for null instead of throwing, unlike the constructor.
            return cronExpression != null && Validate(cronExpression) == null;
        }

        private static string Validate(string cronExpression)
        {
            // Runs of spaces or tabs count as one separator, so "0  0 12 * * ?" still has six
            // fields.
            string[] fields = cronExpression.Trim().ToUpperInvariant().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (fields.Length < 6 || fields.Length > 7)
            {
                return "CRON expression must have 6 or 7 fields: " + cronExpression;
            }
            for (int i = 0; i < fields.Length; i++)
            {
                if (!IsValidField(fields[i], i))
                {
                    // Field positions in the message are 1-based.
                    return string.Format("Invalid CRON field {0}: '{1}'", i + 1, fields[i]);
                }
            }
            // 日与周不能同时指定（其一须为 ?）
            if (fields[3] != "?" && fields[5] != "?")
            {
                // "*" counts as specified here too: "0 0 12 * * ?" passes, while "0 0 12 * * *"
                // fails.
                return "Either day-of-month or day-of-week must be '?': " + cronExpression;
            }
            return null;
        }

        private static bool IsValidField(string field, int index)
        {
            if (field == "*")
            {
                return true;
            }
            if (field == "?")
            {
                // "?" passes only in day of month or day of week; elsewhere it fails.
                return index == 3 || index == 5;
            }
            // Each comma-separated part must pass on its own; an empty part, as in "1,,3", fails
            // because an empty string is no value.
            foreach (string part in field.Split(','))
            {
                string item = part;
                int slash = item.IndexOf('/');
                if (slash >= 0)
                {
                    int step;
                    if (!int.TryParse(item.Substring(slash + 1), out step) || step <= 0)
                    {
                        return false;
                    }
                    item = item.Substring(0, slash);
                    if (item == "*")
                    {
                        continue;
                    }
                }
                // Day of month also takes L, LW or a day followed by W; "15W" trims to "15", which
                // lies in 1-31.
                if (index == 3 && (item == "L" || item == "LW" || (item.EndsWith("W") && IsValue(item.TrimEnd('W'), index))))
                {
                    continue;
                }
                // Day of week also takes L or a day followed by L, such as "6L" or "FRIL", the
                // latter trimmed to "FRI".
                if (index == 5 && (item == "L" || (item.EndsWith("L") && IsValue(item.TrimEnd('L'), index))))
                {
                    continue;
                }
                if (index == 5 && item.Contains("#"))
                {
                    string[] nth = item.Split('#');
                    int n;
                    // Forms like "MON#2" or "2#3": one day and an occurrence from 1 to 5; any
                    // other '#' form fails.
                    if (nth.Length == 2 && IsValue(nth[0], index) && int.TryParse(nth[1], out n) && n >= 1 && n <= 5)
                    {
                        continue;
                    }
                    return false;
                }
                string[] range = item.Split('-');
                // A single value or one range of two values: "1-5" passes, "1-5-7" and "5-" do
                // not.
                if (range.Length > 2 || range.Any(r => !IsValue(r, index)))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsValue(string text, int index)
        {
            if (index == 4 && Array.IndexOf(MonthNames, text) >= 0)
            {
                return true;
            }
            if (index == 5 && Array.IndexOf(DayNames, text) >= 0)
            {
                return true;
            }
            int value;
            // Numbers must lie in the position's inclusive range, so month "13" and day of week
            // "0" fail.
            return int.TryParse(text, out value) && value >= Ranges[index][0] && value <= Ranges[index][1];
        }
    }
}
