/*
 * Holds a flat yearly usage summary for one user in one enterprise: active days, online duration,
 * earliest and latest times, the latest and most-used forms, a work-time category, workflow counts
 * and the upstream and downstream users with the most hand-offs. ToDictionary flattens it into
 * string pairs keyed by the property names.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.K3BD.Report
{
    /// <summary>
    /// Every property is a plain auto-property, so unset strings stay null, ints stay 0, DateTimes
    /// stay DateTime.MinValue and WorkTime stays the '\0' char.
    /// </summary>
    public class YearlyReport
    {
        /// <summary>
        /// 企业编码
        /// </summary>
        public string EnterpriseCode { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string EnterpriseName { get; set; }
        /// <summary>
        /// KDPassportId
        /// </summary>
        public string KDPASSPORTID { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 活跃天数
        /// </summary>
        public int Days { get; set; }
        /// <summary>
        /// 在线时长
        /// </summary>
        public int Duration { get; set; }
        /// <summary>
        /// 最早注册时间
        /// </summary>
        public DateTime Earliest { get; set; }
        /// <summary>
        /// 最晚注册时间
        /// </summary>
        public DateTime Latest { get; set; }
        /// <summary>
        /// 最晚表单Id
        /// </summary>
        public string LateFormId { get; set; }
        /// <summary>
        /// 最晚表单名称
        /// </summary>
        public string LateFormName { get; set; }
        /// <summary>
        /// 最常操作的表单Id
        /// </summary>
        public string FreqFormId { get; set; }
        /// <summary>
        /// 最常操作的表单名字
        /// </summary>
        public string FreqFormName { get; set; }
        /// <summary>
        /// 最常操作的表单使用次数
        /// </summary>
        public int FreqUsedCounts { get; set; }
        /// <summary>
        /// 工作时间（H：上班；F：下班；ELSE：其他）
        /// </summary>
        public char WorkTime { get; set; }
        /// <summary>
        /// 流程处理个数
        /// </summary>
        public int WorkFlowCounts { get; set; }
        /// <summary>
        /// 流转次数最多的用户的Id
        /// </summary>
        public string UpStreamKDPASSPORTID { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UpStreamUserId { get; set; }
        /// <summary>
        /// 流转次数最多的用户的名字
        /// </summary>
        public string UpStreamUserName { get; set; }
        /// <summary>
        /// 流转次数最多的用户的个数
        /// </summary>
        public int UpStreamCounts { get; set; }

        /// <summary>
        /// 流转次数最多的用户的Id
        /// </summary>
        public string DownStreamKDPASSPORTID { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int DownStreamUserId { get; set; }
        /// <summary>
        /// 流转次数最多的用户的名字
        /// </summary>
        public string DownStreamUserName { get; set; }
        /// <summary>
        /// 流转次数最多的用户的个数
        /// </summary>
        public int DownStreamCounts { get; set; }
        /// <summary>
        /// 未启用单据的FormId
        /// </summary>
        public string UnusedFormId { get; set; }
        /// <summary>
        /// 未启用单据的名称
        /// </summary>
        public string UnusedFormName { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyWord { get; set; }

        /// <summary>
        /// Builds a new dictionary with one entry for each property, 27 in all, and each key is
        /// spelled exactly like its property name. Strings go in as they are, so a null property
        /// gives a null value under its key rather than a missing key.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            var result = new Dictionary<string, string>();
            // Indexer assignment is used instead of Add, so assigning a key twice would overwrite
            // the value rather than throw.
            result["EnterpriseCode"] = EnterpriseCode;
            result["EnterpriseName"] = EnterpriseName;
            result["KDPASSPORTID"] = KDPASSPORTID;
            // Int values use ToString under the current culture, and an unset int gives "0"
            // instead of being left out.
            result["UserId"] = UserId.ToString();
            result["UserName"] = UserName;
            result["Days"] = Days.ToString();
            result["Duration"] = Duration.ToString();
            // The fixed pattern gives 24-hour times, so 2:05:09 PM renders its time part as
            // 14:05:09. Formatting uses the current culture, so ':' follows that culture's time
            // separator and an unset value prints DateTime.MinValue.
            result["Earliest"] = Earliest.ToString("yyyy-MM-dd HH:mm:ss");
            result["Latest"] = Latest.ToString("yyyy-MM-dd HH:mm:ss");
            result["LateFormId"] = LateFormId;
            result["LateFormName"] = LateFormName;
            result["FreqFormId"] = FreqFormId;
            result["FreqFormName"] = FreqFormName;
            result["FreqUsedCounts"] = FreqUsedCounts.ToString();
            // WorkTime is a char, so this gives a one-character string such as "H", and an unset
            // char gives a string holding '\0'.
            result["WorkTime"] = WorkTime.ToString();
            result["WorkFlowCounts"] = WorkFlowCounts.ToString();
            result["UpStreamKDPASSPORTID"] = UpStreamKDPASSPORTID;
            result["UpStreamUserId"] = UpStreamUserId.ToString();
            result["UpStreamUserName"] = UpStreamUserName;
            result["UpStreamCounts"] = UpStreamCounts.ToString();
            result["DownStreamKDPASSPORTID"] = DownStreamKDPASSPORTID;
            result["DownStreamUserId"] = DownStreamUserId.ToString();
            result["DownStreamUserName"] = DownStreamUserName;
            result["DownStreamCounts"] = DownStreamCounts.ToString();
            result["UnusedFormId"] = UnusedFormId;
            result["UnusedFormName"] = UnusedFormName;
            result["KeyWord"] = KeyWord;
            // Returns a fresh dictionary on each call, so later changes to the report do not reach
            // an earlier result.
            return result;
        }

    }


}
