/*
 * Holds the parameter keys and conversion-type names used when one bill is pushed down or drawn
 * into another, plus a lookup that turns a conversion-type name into its Chinese display label.
 * The conversion-type values double as the case labels in GetChineseName, so a new type added here
 * needs a matching case there to get a label. The test keys share a _ConverTestParamKey_ prefix,
 * except the take-fail-tip and why-no-data keys, which use their own shorter forms.
 */
namespace Kingdee.BOS.Core.Const
{
    public class ConvertConst
    {
        /// <summary>
        /// 参数标记：只根据FBILLID取数
        /// </summary>
        public const string SelectByBillId = "SelectByBillId";

        /// <summary>
        /// 参数标记：只下推保存，不向下级节点推送
        /// </summary>
        public const string JustSave = "JustSave";

        /// <summary>
        /// 参数标记：转换的类型。TransType
        /// </summary>
        public const string ConvertType = "ConvertType";
        /// <summary>
        /// The seven conversion-type names from here through SpecPush each equal their constant
        /// name, and each has a case in GetChineseName.
        /// </summary>
        public const string AutoPush = "AutoPush";
        public const string ManualPush = "ManualPush";
        public const string WebApiPush = "WebApiPush";
        public const string Draw = "Draw";
        public const string SpecDraw = "SpecDraw";
        public const string WFAutoConvert = "WFAutoConvert";
        public const string SpecPush = "SpecPush";

        #region 来着自转换测试的参数、变量


        /// <summary>
        /// 转换参数：是否为转换验证状态。
        /// </summary>
        public const string ConverTestParamKeyIsTest = "_ConverTestParamKey_IsTest";

        /// <summary>
        /// 单据的数据集，主要目标：点取未下推的单，生成下级目标单据数据。数据类型：ExtendedDataEntitySet的 SerializeData.
        /// </summary>
        public const string ConverTestParamKeyTestData = "_ConverTestParamKey_TestData";

        /// <summary>
        /// 转换参数：过虑对象的描述组。类型：string[]。
        /// </summary>
        public const string ConverTestParamKeyTestFilterDescs = "_ConverTestParamKey_TestFilterDescs";

        /// <summary>
        /// 转换参数：查询语句。
        /// </summary>
        public const string ConverTestParamKeyQerySql = "_ConverTestParamKey_QerySql";

        /// <summary>
        /// 转换验证：Tips。
        /// </summary>
        public const string ConverTestParamKeyTips = "_ConverTestParamKey_Tips";


        /// <summary>
        /// 转换验证：ValidateMsg。
        /// </summary>
        public const string ConverTestParamKeyValidateMsg = "_ConverTestParamKey_ValidateMsg";

        /// <summary>
        /// 转换验证：DataCount。
        /// </summary>
        public const string ConverTestParamKeyDataCount = "_ConverTestParamKey_DataCount";

        /// <summary>
        /// 转换验证：AllCount。
        /// </summary>
        public const string ConverTestParamKeyAllCount = "_ConverTestParamKey_AllCount";

        /// <summary>
        /// 转换参数：启用报取单失败提示
        /// [true or false -> string]
        /// </summary>
        public const string ConverTestParamKeyEnabledTakeFailTip = "_EnabledTakeFailTip";

        /// <summary>
        /// 转换参数：允许使用“未显示原因”的功能
        /// </summary>
        public const string ConverParamKeyEnableWhyNoData = "_ConverParamKey_EnableWhyNoData";

        #endregion






        /// <summary>
        /// 获取转换的中文名称
        /// </summary>
        /// <param name="convertType">转换类型</param>
        /// <returns>中文类型说明</returns>
        public static string GetChineseName(string convertType)
        {
            // Starts empty, so any type without a case, including null, other keys in this class
            // such as JustSave, or a differently cased name, comes back as string.Empty.
            string name = string.Empty;
            // Each case is an exact, case-sensitive match on a constant above, so "SpecDraw"
            // returns the specific-draw label while "specdraw" returns empty.
            switch (convertType)
            {
                case ManualPush: 
                    name = "下推";
                    break;
                case Draw: 
                    name = "选单";
                    break;
                case AutoPush:
                    name = "自动下推服务";
                    break;
                case SpecPush:
                    name = "特定下推";
                    break;
                case SpecDraw:
                    name = "特定选单";
                    break;
                case WebApiPush:
                    name = "WebApi下推接口";
                    break;
                case WFAutoConvert:
                    name = "工作流自动单据转换";
                    break;
            }

            return name;
        }
    }
}
