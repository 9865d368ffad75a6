/*
 * Runs an AI-based classification of workflow approval rejections. RejectAnalysis drives the whole
 * flow: GetRejectData queries reject records, and entries with no usable reason are split off.
 * CreateAIRequestData builds a prompt from the rest, and ExecuteAIAgentPlugin sends it.
 * GetAIAnalysisResult and FormatResult then turn the JSON reply into ranked categories with
 * counts. Failures are reported through errorCode and message on the returned result rather than
 * thrown. IsDebug is static state set at the start of RejectAnalysis and later read by GetPrompt,
 * so it must be assigned before the prompt is fetched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.AI
{
    /// <summary>
    /// AI帮助类
    /// </summary>
    public static class AIAnalysisHelper
    {
        /// <summary>
        /// 最大请求数据长度
        /// </summary>
        public const int MaxRequstDataLength = 131072;

        /// <summary>
        /// Shared across all calls; RejectAnalysis copies args.IsDebug here, and GetPrompt reads it
        /// to decide whether a prompt must have document status 'C'.
        /// </summary>
        public static bool IsDebug { get; set; }

        #region 驳回记录分类统计

        /// <summary>
        /// Returns errorCode 1 for too few samples, 2 when the agent call or its deserialization
        /// throws, 3 when the agent reports a nonzero errorCode, 5 when it answers with a specific
        /// localized message, and 6 when the reply cannot be parsed or formatted; otherwise
        /// errorCode stays at its default of 0.
        /// </summary>
        public static AnalysisResult<RejectAnalysisResult> RejectAnalysis(AnalysisArgs args)
        {
            IsDebug = args.IsDebug;

            AnalysisResult<RejectAnalysisResult> result = new AnalysisResult<RejectAnalysisResult>();
            //获取需要分析的数据
            result.Datas = GetRejectData(args);
            // The check runs on every reject row, including those without a reason, so 10 rows
            // with blank reasons still pass it.
            int minCount = 10;
            if (result.Datas.Count < minCount)
            {
                result.errorCode = 1;
                result.message = $"当前可用于分析的样本数据不足{minCount}条，分析取消！";
                return result;
            }

            List<AnalysisObject> datas = new List<AnalysisObject>();
            // Counts distinct process instances for the summary; duplicate instance numbers
            // collapse in the set.
            HashSet<string> set = new HashSet<string>();//流程实例的数量
            // The key is FormId plus bill number, so the same bill number under two forms counts
            // as two bills.
            Dictionary<string, string> dic = new Dictionary<string, string>();//单据内码和单据编码的映射
            List<AnalysisObject> needAnalysisDatas = new List<AnalysisObject>();//需要分析的数据
            foreach (var item in result.Datas)
            {
                set.Add(item.ProcInstNumber);
                //处理单据编码和单据内码的映射关系
                int index = item.ProcInstNumber.LastIndexOf('_');
                // The bill number is the instance number up to its last underscore, e.g.
                // "ABC001_2" gives "ABC001"; a number with no underscore is used whole.
                string billNo = index == -1 ? item.ProcInstNumber : item.ProcInstNumber.Substring(0, index);
                dic[item.FormId + billNo] = billNo;
                item.BillNo = billNo;

                // Only an empty reason or one exactly equal to "驳回重审" is treated as unclear; such
                // rows skip the AI and are later reported as their own category by FormatResult.
                if (StringUtils.IsEmpty(item.Disposition) || item.Disposition == "驳回重审")
                {
                    needAnalysisDatas.Add(item);//说明是没有驳回原因，填的驳回重审
                }
                else
                {
                    datas.Add(item);
                }
            }
            // Equals the number of unclear rows, since every row lands in exactly one of the two
            // lists.
            result.NoDispositionCount = result.Datas.Count - datas.Count;
            result.NoNeedAnalysisDatas = needAnalysisDatas;

            //构造“总结数据统计结果”
            string totalString = "";
            // The date range appears in the summary only when both bounds are given, although
            // GetRejectData filters on either bound alone.
            if (args.ProcInstBeginCreateTime != null && args.ProcInstEndCreateTime != null)
            {
                totalString = $"按照流程实例创建时间范围是：从{args.ProcInstBeginCreateTime.Value.ToString("yyyy-MM-dd")}至{args.ProcInstEndCreateTime.Value.ToString("yyyy-MM-dd")}。";
            }
            if (!StringUtils.IsEmpty(args.FormNames))
            {
                totalString += $"单据对象：{args.FormNames}。";
            }
            // The reject count here is the total of all rows, including unclear ones.
            totalString += $"\r\n本次分析获取的相关流程实例{set.Count}个，单据{dic.Keys.Count}张，其中审批节点驳回{result.Datas.Count}次。";
            result.SummaryData = totalString;

            // Only rows with a real reason are sent; CreateAIRequestData truncates their reasons
            // in place, which also changes the same objects in result.Datas.
            result.RequestData = CreateAIRequestData(args.Context, datas, args.RequestDataMaxLen);
            // Serialized as a JSON object with a single "input" property carrying the prompt and
            // samples.
            var param = new { input = result.RequestData };
            string aiRequestData = JsonConvert.SerializeObject(param);

            AIResult aIResult = null;
            try
            {
                // ResponseData first holds the raw agent JSON and is replaced below by the inner
                // message, so after success it contains the model's text rather than the wrapper.
                result.ResponseData = AIServiceHelper.ExecuteAIAgentPlugin(args.Context, "SYS_Plugin_0001", aiRequestData);

                aIResult = JsonConvert.DeserializeObject<AIResult>(result.ResponseData);
                if (aIResult == null)
                {
                    // Routes a null deserialization into the catch below so it is reported as
                    // errorCode 2.
                    throw new NullReferenceException("aIResult=null");
                }
                result.ResponseData = aIResult.message;
            }
            catch (Exception ex)
            {
                // Returning here leaves Results null, so callers must check errorCode before
                // reading Results.
                result.errorCode = 2;
                result.message = "非常抱歉，AI智能体插件在进行数据分析时发生了错误，错误信息：" + ex.Message;
                return result;
            }

            // A nonzero code from the agent means message holds its error text, which is passed
            // through to the caller.
            if (aIResult.errorCode != 0)
            {
                result.errorCode = 3;
                result.message = "非常抱歉，AI智能体插件未能完成数据分析：" + aIResult.message;
                return result;
            }

            // The reply is compared with this localized text; an exact match is reported as
            // errorCode 5 with that text as the message.
            string str = ResManager.LoadKDString("现在是在研发内网，不能回答您的问题，请到外网验证。", "00231793030056788", SubSystemType.BOS);
            if (aIResult.errorCode == 0 && aIResult.message == str)
            {
                result.errorCode = 5;
                result.message = aIResult.message;
                return result;
            }

            try
            {
                // Any exception in parsing or in FormatResult (for example First() on an empty
                // result list) becomes errorCode 6, with the serialized exception kept in
                // AnalysisErrorMessage.
                result.Results = GetAIAnalysisResult(result.ResponseData);
                FormatResult(result);
            }
            catch (Exception ex)
            {
                // Results may already hold the parsed list when FormatResult is the step that
                // threw.
                result.errorCode = 6;
                result.message = "非常抱歉，AI智能体插件返回的分析结果无法识别：" + aIResult.message;
                result.AnalysisErrorMessage = JsonConvert.SerializeObject(ex);
            }

            return result;
        }

        /// <summary>
        /// 对AI返回的数据进行二次处理
        /// </summary>
        /// <param name="result"></param>
        private static void FormatResult(AnalysisResult<RejectAnalysisResult> result)
        {
            // Adds the unclear category and rescales the AI percentages so both parts share 100;
            // e.g. 40 rows with 10 unclear gives 25%, so an AI category at 60% becomes 60 × 0.75 =
            // 45%.
            if (!ListUtils.IsEmpty(result.NoNeedAnalysisDatas))
            {
                //有驳回原因不明确，需要手动处理
                RejectAnalysisResult item = new RejectAnalysisResult
                {
                    Category = "驳回原因不明确",
                    Count = result.NoDispositionCount,
                    Percentage = (result.NoDispositionCount * 100) / (decimal)result.Datas.Count,
                };

                // Walks the unclear rows from the end and keeps up to three distinct instance
                // numbers; the dictionary acts as a set, so repeated numbers do not use up a slot.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int i = result.NoNeedAnalysisDatas.Count - 1; i >= 0; i--)
                {
                    if (dic.Count >= 3)
                    {
                        break;
                    }
                    dic[result.NoNeedAnalysisDatas[i].ProcInstNumber] = "";
                }
                item.Numbers = dic.Keys.ToArray();

                item.CategoryFrom = "指定分类";
                item.CategoryDesc = "这个分类下的数据没有填写具体的驳回原因，或者驳回原因写的是驳回重审。";

                // k is the share left for the AI categories, e.g. (100 − 25) / 100 = 0.75.
                var k = (100 - item.Percentage) / 100;
                foreach (var o in result.Results)
                {
                    o.Percentage = o.Percentage * k;
                }
                result.Results.Add(item);
            }

            // The unclear category keeps its exact count, while the others derive theirs from the
            // rescaled percentage against all rows; with 40 rows and 45%, Convert.ToInt32(18.0)
            // gives 18. Convert rounds half to even.
            foreach (var item in result.Results)
            {
                if (item.Category != "驳回原因不明确")
                {
                    item.Count = Convert.ToInt32(result.Datas.Count * item.Percentage / 100);
                }
            }

            //降序
            result.Results = result.Results.OrderByDescending(o => o.Percentage).ToList();

            // After sorting by percentage descending, any rounding gap between the total rows and
            // the summed counts goes to the top category; e.g. counts 18 + 11 + 10 against 40 rows
            // adds 1 to the first.
            int diffVal = result.Datas.Count - result.Results.Sum(o => o.Count);
            if (diffVal != 0)
            {
                var item = result.Results.First();
                item.Count += diffVal;
            }
        }

        /// <summary>
        /// 根据指定条件获取流程实例驳回记录
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static List<AnalysisObject> GetRejectData(AnalysisArgs args)
        {
            List<AnalysisObject> result = new List<AnalysisObject>();

            // The result columns use Chinese aliases that are read back by name in the loop below,
            // so renaming an alias requires changing the matching indexer. The node-name join is a
            // LEFT JOIN, so that column may be null.
            string sql = $@"SELECT  e.FOBJECTTYPEID AS 业务对象标识 ,
        d.FPROCINSTID AS 流程实例内码 ,
        d.FNUMBER AS 流程实例编码 ,
        e.FKEYVALUE AS 单据内码 ,
        f.FACTNAME AS 节点名称 ,
        g.FNAME AS 处理人 ,
        a.FDISPOSITION AS 驳回原因
FROM    V_WF_APPROVALITEMMG a
        JOIN V_WF_APPROVALASSIGNMG b ON a.FAPPROVALASSIGNID = b.FAPPROVALASSIGNID
        JOIN V_WF_ASSIGNMG c ON b.FASSIGNID = c.FASSIGNID
        JOIN V_WF_PROCINSTMG d ON c.FPROCINSTID = d.FPROCINSTID
        JOIN V_WF_PIBIMAPAll e ON d.FPROCINSTID = e.FPROCINSTID
        LEFT JOIN V_WF_ACTINSTMG_L f ON c.FACTINSTID = f.FACTINSTID
                                        AND f.FLOCALEID = 2052
        JOIN T_SEC_USER g ON a.FRECEIVERID = g.FUSERID
WHERE   a.FACTIONRESULTTYPE = 2
";
            List<SqlParam> plist = new List<SqlParam>();
            if (!ListUtils.IsEmpty(args.FormIds))
            {
                // Fewer than 200 form ids are inlined as quoted literals with single quotes
                // doubled; null ids become empty strings.
                if (args.FormIds.Length < 200)
                {
                    var formIds = string.Join(",", args.FormIds.Select(o => "'" + (o ?? "").Replace("'", "''") + "'"));

                    sql += $@"
        AND e.FOBJECTTYPEID IN ({formIds})
";
                }
                else
                {
                    // For 200 or more ids, the distinct ids are passed as a text-list parameter,
                    // and the generated subquery is tied to each row through b.FID.
                    var array = args.FormIds.Distinct().ToArray();
                    string newSql = StringUtils.GetSqlWithCardinality(array.Length, "@FORMIDS", 2);

                    sql += $@"
        AND EXISTS({newSql} WHERE b.FID = e.FOBJECTTYPEID)
";
                    // The parameter name must match the "@FORMIDS" given to GetSqlWithCardinality
                    // above.
                    plist.Add(new SqlParam("@FORMIDS", KDDbType.udt_textlist, array));
                }
            }
            if (args.ProcInstBeginCreateTime != null)
            {
                sql += $@"
        AND d.FCREATETIME >= @FCREATETIMEBEGIN
";
                plist.Add(new SqlParam("@FCREATETIMEBEGIN", KDDbType.DateTime, args.ProcInstBeginCreateTime.Value));
            }
            if (args.ProcInstEndCreateTime != null)
            {
                sql += $@"
        AND d.FCREATETIME <= @FCREATETIMEEND
";
                plist.Add(new SqlParam("@FCREATETIMEEND", KDDbType.DateTime, args.ProcInstEndCreateTime.Value));
            }

            DynamicObjectCollection objs;
            // Both branches run the same query; without filters an empty parameter array is
            // passed.
            if (plist.Count > 0)
            {
                objs = DBServiceHelper.ExecuteDynamicObject(args.Context, sql, null, null, CommandType.Text, plist.ToArray());
            }
            else
            {
                objs = DBServiceHelper.ExecuteDynamicObject(args.Context, sql, null, null, CommandType.Text, new SqlParam[0]);
            }
            foreach (var item in objs)
            {
                string formId = item["业务对象标识"].ToString();
                string procInstId = item["流程实例内码"].ToString();
                string procInstNumber = item["流程实例编码"].ToString();
                string keyValue = item["单据内码"].ToString();
                // Object2String is used for the two columns that can be null (node name from the
                // LEFT JOIN, and reject reason), so empty reasons reach RejectAnalysis as empty
                // strings.
                string activityName = ObjectUtils.Object2String(item["节点名称"]);
                string receiver = item["处理人"].ToString();
                string disposition = ObjectUtils.Object2String(item["驳回原因"]);

                AnalysisObject data = new AnalysisObject
                {
                    FormId = formId,
                    ProcInstId = procInstId,
                    ProcInstNumber = procInstNumber,
                    KeyValue = keyValue,
                    ActivityName = activityName,
                    Receiver = receiver,
                    Disposition = disposition
                };
                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        /// <param name="data"></param>
        private static void CleanData(List<AnalysisObject> data)
        {
            int maxLength = 100;
            foreach (var item in data)
            {
                // Limits each reason to 100 characters, so one long reason cannot use up the
                // request length budget; the objects are changed in place.
                if (item.Disposition.Length > maxLength)
                {
                    item.Disposition = StringUtils.SubStr(item.Disposition, 0, maxLength);
                }
            }
        }

        /// <summary>
        /// 获取LLM提示词
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        private static string GetPrompt(Context ctx, string number)
        {
            string sql;
            // In debug mode the prompt needs no document status of 'C', so prompts that have not
            // reached that status can be tried out.
            if (IsDebug)
            {
                sql = @"SELECT  FPROMPT
FROM    T_BOS_LLMPROMPT
WHERE   FNUMBER = @FNUMBER
        --AND FDOCUMENTSTATUS = 'C'
        AND FFORBIDSTATUS = 'A'
";
            }
            else
            {
                sql = @"SELECT  FPROMPT
FROM    T_BOS_LLMPROMPT
WHERE   FNUMBER = @FNUMBER
        AND FDOCUMENTSTATUS = 'C'
        AND FFORBIDSTATUS = 'A'
";
            }
            SqlParam[] sqlParams = new SqlParam[] { new SqlParam("@FNUMBER", KDDbType.String, number) };
            var dos = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams);
            // Only the first row's value is used; when no row matches or its value is empty, the
            // built-in prompt below is returned.
            if (dos.Count > 0)
            {
                var val = ObjectUtils.Object2String(dos[0][0]);
                if (!StringUtils.IsEmpty(val))
                {
                    return val;
                }
            }

            // The JSON keys requested here ("分类统计结果", "其他分类统计结果", "分类名称", "百分比", "分类依据") must
            // match what GetAIAnalysisResult reads and the JsonProperty names on
            // RejectAnalysisResult.
            return @"角色
您是一位顶尖的数据分析大师，并且精通工作流、业务流、OA系统。

技能

技能 1：数据分类
请你按照我设计的数据完整性、数据准确性、流程规范性、业务合理性、其他共计五个分类，对样本数据中的驳回原因进行分类统计，并对分类依据进行简要的说明。
返回结果应包括分类名称、百分比、分类依据。
被归类为“其他”的样本数据，请按你的分类逻辑再次分类并单独输出分类结果。

技能 2：结果展示
使用Json标准化输出。
分类名称：明确标注各类别名称，不超过50个字符。
百分比：直观展示各类别数据占比，不要百分号。
分类依据：简洁明了说明分类逻辑，彰显合理性，不超过200个字符。
返回格式示例：
{
	""分类统计结果"": [
		{
			""分类名称"": ""数据完整性"",
			""百分比"": ""10.6""
			""分类依据"": ""这些驳回原因指出了缺少必要的信息或附件""
		}
	],
	""其他分类统计结果"": [
		{
			""分类名称"": ""特定业务提示"",
			""百分比"": ""9.6"",
			""分类依据"": ""这些驳回原因涉及特定业务的提示""
		}
	]
}";

        }

        /// <summary>
        /// 创建AI请求的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objs"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        private static string CreateAIRequestData(Context ctx, List<AnalysisObject> objs, int maxLength = 0)
        {
            // Reasons are truncated before the length check, so the budget below counts the
            // shortened text.
            CleanData(objs);
            StringBuilder sb = new StringBuilder();
            sb.Append("\r\n下面是样本数据：");
            string temp;
            foreach (var item in objs)
            {
                temp = $"\r\n{item.Disposition}";
                // A maxLength of 0 or less disables the limit. Otherwise the loop stops at the
                // first reason that would exceed it and drops the rest, even shorter ones. The
                // limit covers only the sample block, not the prompt prepended afterwards.
                if (maxLength > 0 && sb.Length + temp.Length > maxLength)
                {
                    break;
                }
                sb.Append(temp);
            }
            // Prompt text comes first, then the sample block, separated by a line break.
            string requestData = $"{GetPrompt(ctx, "SYS_TSC0005")}\r\n{sb}";
            return requestData;
        }

        /// <summary>
        /// 识别AI返回的数据
        /// </summary>
        /// <param name="aiResponseData"></param>
        /// <returns></returns>
        private static List<RejectAnalysisResult> GetAIAnalysisResult(string aiResponseData)
        {
            List<RejectAnalysisResult> result = new List<RejectAnalysisResult>();
            List<RejectAnalysisResult> otherResult = new List<RejectAnalysisResult>();
            if (StringUtils.IsEmpty(aiResponseData))
            {
                return result;
            }
            // Keeps only the text from the first '{' to the last '}', so prose or fences around
            // the JSON are ignored; a reply with no braces yields an empty list rather than an
            // error.
            int index1 = aiResponseData.IndexOf('{');
            int index2 = aiResponseData.LastIndexOf('}');
            if (index1 == -1 || index2 == -1)
            {
                return result;
            }
            // Anything that is not valid JSON in this slice throws, and RejectAnalysis reports it
            // as errorCode 6.
            string str = aiResponseData.Substring(index1, index2 - index1 + 1);
            JSONObject json = JsonConvert.DeserializeObject<JSONObject>(str);
            // A missing key gives an empty string, leaving that list empty instead of failing.
            string jsonString = ObjectUtils.Object2String(json.Get("分类统计结果"));
            if (!StringUtils.IsEmpty(jsonString))
            {
                result = JsonConvert.DeserializeObject<List<RejectAnalysisResult>>(jsonString);
            }
            foreach (var item in result)
            {
                item.CategoryFrom = "指定分类";
            }

            jsonString = ObjectUtils.Object2String(json.Get("其他分类统计结果"));
            if (!StringUtils.IsEmpty(jsonString))
            {
                otherResult = JsonConvert.DeserializeObject<List<RejectAnalysisResult>>(jsonString);
            }
            foreach (var item in otherResult)
            {
                item.CategoryFrom = "AI分类";
            }
            // When the model lists sub-categories, any plain "其他" entry in the main list is
            // dropped so its share is not counted twice.
            if (!ListUtils.IsEmpty(otherResult))
            {
                //有些模型会把其他分类放到返回的具体分类里面
                result.RemoveAll(o => o.Category == "其他");
            }
            // RejectAnalysisResult does not override equality, so Union removes only identical
            // references and in effect appends the sub-categories after the main ones.
            result = result.Union(otherResult).ToList();
            return result;
        }

        #endregion

        #region 实例类

        /// <summary>
        /// 分析参数
        /// </summary>
        public class AnalysisArgs
        {
            /// <summary>
            /// 上下文
            /// </summary>
            public Context Context { get; set; }

            /// <summary>
            /// 业务对象集合
            /// </summary>
            public string[] FormIds { get; set; }

            /// <summary>
            /// 业务对象名称，仅仅用于给使用者展示
            /// </summary>
            public string FormNames { get; set; }

            /// <summary>
            /// 流程实例创建开始时间
            /// </summary>
            public DateTime? ProcInstBeginCreateTime { get; set; }

            /// <summary>
            /// 流程实例创建结束时间
            /// </summary>
            public DateTime? ProcInstEndCreateTime { get; set; }

            /// <summary>
            /// 是否是调试环境
            /// </summary>
            public bool IsDebug { get; set; }

            /// <summary>
            /// 请求数据最大长度
            /// </summary>
            public int RequestDataMaxLen { get; set; }
        }

        /// <summary>
        /// 分析对象
        /// </summary>
        public class AnalysisObject
        {
            /// <summary>
            /// Filled from the query columns in GetRejectData, except BillNo, which RejectAnalysis
            /// derives from ProcInstNumber.
            /// </summary>
            public string FormId { get; set; }
            public string ProcInstId { get; set; }
            public string ProcInstNumber { get; set; }
            public string KeyValue { get; set; }
            public string BillNo { get; set; }
            public string ActivityName { get; set; }
            public string Receiver { get; set; }
            public string Disposition { get; set; }
        }

        /// <summary>
        /// AI执行结果
        /// </summary>
        public class AIResult
        {
            /// <summary>
            /// CreatedTime records the local time when the result object is built, i.e. at the
            /// start of RejectAnalysis.
            /// </summary>
            public AIResult()
            {
                CreatedTime = DateTime.Now;
            }

            /// <summary>
            /// 错误码，0表示没有AI插件返回错误信息
            /// </summary>
            public int errorCode { get; set; }

            /// <summary>
            /// 如果错误码=0，那么就是AI返回的信息，否则就是错误信息
            /// </summary>
            public string message { get; set; }

            /// <summary>
            ///  请求数据
            /// </summary>
            public string RequestData { get; set; }

            /// <summary>
            /// 响应数据
            /// </summary>
            public string ResponseData { get; set; }

            /// <summary>
            /// 分析数据错误信息
            /// </summary>
            public string AnalysisErrorMessage { get; set; }

            /// <summary>
            /// 创建时间
            /// </summary>
            public DateTime CreatedTime { get; set; }
        }

        /// <summary>
        /// 分析结果
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class AnalysisResult<T> : AIResult where T : class
        {
            /// <summary>
            /// Stays null unless parsing of the AI reply is reached; FormatResult then adds,
            /// rescales and sorts its entries.
            /// </summary>
            public List<T> Results { get; set; }

            /// <summary>
            /// 总结数据统计结果
            /// </summary>
            public string SummaryData { get; set; }

            /// <summary>
            /// 要分析的数据
            /// </summary>
            public List<AnalysisObject> Datas { get; set; }

            /// <summary>
            /// 不需要分析的数据
            /// </summary>
            public List<AnalysisObject> NoNeedAnalysisDatas { get; set; }

            /// <summary>
            /// 驳回原因为空的数据的数量
            /// </summary>
            public int NoDispositionCount { get; set; }
        }

        /// <summary>
        /// 驳回原因分析的结果
        /// </summary>
        public class RejectAnalysisResult
        {
            /// <summary>
            /// The JSON property names must match the keys the prompt asks the model to return;
            /// Count and CategoryFrom are set in code, not read from the reply.
            /// </summary>
            [JsonProperty("分类名称")]
            public string Category { get; set; }

            [JsonProperty("百分比")]
            public decimal Percentage { get; set; }

            /// <summary>
            /// 数量，根据总数量计算获取
            /// </summary>
            public int Count { get; set; }

            /// <summary>
            /// 涉及分类的流程实例编码前n个
            /// </summary>
            [JsonProperty("流程实例编码")]
            public string[] Numbers { get; set; }

            [JsonProperty("分类依据")]
            public string CategoryDesc { get; set; }

            /// <summary>
            /// 输入分类有指定分类和AI分类两种
            /// </summary>
            public string CategoryFrom { get; set; }
        }

        #endregion

    }
}
