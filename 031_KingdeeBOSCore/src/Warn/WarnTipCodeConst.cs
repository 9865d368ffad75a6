/*
 * Defines warning-solution tip codes as public string constants, where each constant's value is
 * exactly its own identifier; the doc comments beside many of them give the message text for that
 * code.
 */
namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// Holds only const fields, so their values are copied into calling assemblies at compile time;
    /// changing a value means those callers must be rebuilt to see the new text.
    /// </summary>
    public class WarnTipCodeConst
    {
        /// <summary>
        /// 预警方案在运行时出错，请联系管理员！
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_ERROR = "BAS_YWJK_SOLUTION_RUN_ERROR";

        /// <summary>
        /// 方案正在运行中
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_ISRUNING = "BAS_YWJK_SOLUTION_RUN_ISRUNING";

        /// <summary>
        /// 方案运行超时
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_TIMEOUT = "BAS_YWJK_SOLUTION_RUN_TIMEOUT";

        /// <summary>
        /// 方案产生的消息超过了限制数量
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_MSGCOUNTOUT = "BAS_YWJK_SOLUTION_RUN_MSGCOUNTOUT";

        /// <summary>
        /// 消息设置为空
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_MSGSETEMPTY = "BAS_YWJK_SOLUTION_RUN_MSGSETEMPTY";

        /// <summary>
        /// 消息和接收人不能为空
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_MSGRECEIVEREMPTY = "BAS_YWJK_SOLUTION_RUN_MSGRECEIVEREMPTY";

        /// <summary>
        /// 消息内容为空
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_MSGEMPTY = "BAS_YWJK_SOLUTION_RUN_MSGEMPTY";

        /// <summary>
        /// No message text is given for this code; as with the rest, the string to compare against
        /// is the identifier spelled out.
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_PLUGINCANCLE = "BAS_YWJK_SOLUTION_RUN_PLUGINCANCLE";

        /// <summary>
        /// 执行第{0}部分预警时出错
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_RUNPARTERR = "BAS_YWJK_SOLUTION_RUN_RUNPARTERR";

        /// <summary>
        /// 表达式格式错误，请先表达式，再保存
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_EXPPARSEERROR = "BAS_YWJK_SOLUTION_RUN_EXPPARSEERROR";

        public const string BAS_YWJK_SOLUTION_RUN_EXPERROR = "BAS_YWJK_SOLUTION_RUN_EXPERROR";

        /// <summary>
        /// This value differs from BAS_YWJK_SOLUTION_RUN_TIMEOUT, so string comparisons treat the
        /// two timeout codes as separate tips.
        /// </summary>
        public const string BAS_YWJK_SOLUTION_RUN_TIMEOUT2 = "BAS_YWJK_SOLUTION_RUN_TIMEOUT2";

        public const string BAS_YWJK_SOLUTION_RUN_SUCCESS = "BAS_YWJK_SOLUTION_RUN_SUCCESS";

        /// <summary>
        /// The codes from here on are not all run-time codes; LIST, ENABLE, APP and SAVE codes sit
        /// in the same flat set, with no nested type to group them.
        /// </summary>
        public const string BAS_YWJK_SOLUTION_LIST_CHECKED = "BAS_YWJK_SOLUTION_LIST_CHECKED";

        public const string BAS_YWJK_SOLUTION_ENABLE_EMPTYFIELD = "BAS_YWJK_SOLUTION_ENABLE_EMPTYFIELD";

        public const string BAS_YWJK_SOLUTION_APP_FIELDMAX = "BAS_YWJK_SOLUTION_APP_FIELDMAX";

        public const string BAS_YWJK_SOLUTION_RUN_NOTEXISTS = "BAS_YWJK_SOLUTION_RUN_NOTEXISTS";

        public const string BAS_YWJK_SOLUTION_ENABLE_DATACHANGE = "BAS_YWJK_SOLUTION_ENABLE_DATACHANGE";

        public const string BAS_YWJK_SOLUTION_SAVE_TITLEEMPTY = "BAS_YWJK_SOLUTION_SAVE_TITLEEMPTY";

        /// <summary>
        /// ERROR1 through ERROR5 share one prefix and differ only by the trailing digit; nothing in
        /// this class says how the five cases differ.
        /// </summary>
        public const string BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR1 = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR1";

        public const string BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR2 = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR2";

        public const string BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR3 = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR3";

        public const string BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR4 = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR4";

        public const string BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5 = "BAS_YWJK_SOLUTION_SAVE_TXTVARIABLE_ERROR5";

        public const string BAS_YWJK_SOLUTION_RUN_UNENABLED_ERROR = "BAS_YWJK_SOLUTION_RUN_UNENABLED_ERROR";

        //
        // 摘要:
        //     手机端消息过多
        public const string BAS_YWJK_SOLUTION_RUN_MSGMOBILECOUNTOUT = "BAS_YWJK_SOLUTION_RUN_MSGMOBILECOUNTOUT";
    }
}
