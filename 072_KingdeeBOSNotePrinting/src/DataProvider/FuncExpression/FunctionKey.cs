/*
 * Publishes as constants the formula names that plug-ins can use. It also builds, on demand, a
 * dictionary from function name to a sample call and a localized description; the comments tie
 * this dictionary to the SQL filter dropdown. The dictionary is created on the first
 * GetAllFunctionKey call, and later calls return the same instance.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// 插件可用的标准公式名称
    /// </summary>
    public static class FunctionKey
    {
        /// <summary>
        /// 获取多语言字段
        /// </summary>
        public const string MultiLangDisplay = "MultiLangDisplay";
        /// <summary>
        /// 单据体内部各种值获取
        /// </summary>
        public const string FormInnerValue = "FormInnerValue";
        /// <summary>
        /// 基础资料PK
        /// </summary>
        public const string BaseDataPKValue = "BaseDataPKValue";
        /// <summary>
        /// 获取下拉框字段显示文本
        /// </summary>
        public const string ComboFieldDisplay = "ComboFieldDisplay";
        /// <summary>
        /// 获取文档管理大文本标签
        /// </summary>
        public const string LargeTextFieldTagDisplay = "LargeTextFieldTagDisplay";
        /// <summary>
        /// 获取批号字段显示值
        /// </summary>
        public const string LotFieldTextDisplay = "LotFieldTextDisplay";


        /// <summary>
        /// 暂存标准公式集合，作用仅用于SQLFilter选中的下拉框，用于屏蔽文档中心可用，PLM打印不可用的公式功能
        /// </summary>
        /// <remarks>SQLFilter选中 文档中心和PLM可用 的公式逻辑</remarks>
        private static ConcurrentDictionary<string, System.Tuple<string, LocaleValue>> dict;

        /// <summary>
        /// 获取所有的功能Key
        /// </summary>
        public static ConcurrentDictionary<string, System.Tuple<string, LocaleValue>> GetAllFunctionKey()
        {
            // Only MultiLangDisplay, FormInnerValue and BaseDataPKValue are added. The other three
            // constants get no entry, so they are absent from this list.
            if (dict == null)
            {
                 dict = new ConcurrentDictionary<string, System.Tuple<string, LocaleValue>>();
                // Each tuple holds a sample call in Item1 and, in Item2, a description loaded from
                // resources by id; TryAdd leaves any existing entry in place.
                dict.TryAdd(MultiLangDisplay, new System.Tuple<string, LocaleValue>(
                    "MultiLangDisplay(F1,'FName',LocalId)",
                    new LocaleValue(ResManager.LoadKDString("获取多语言字段值", "00215212000006233", SubSystemType.DataEntity))
                ));
                dict.TryAdd(FormInnerValue, new System.Tuple<string, LocaleValue>(
                    "FormInnerValue('FEntity','FSeq')",
                    new LocaleValue(ResManager.LoadKDString("获取单据体序号、获取单据主键、获取单据体主键", "00215212000005685", SubSystemType.DataEntity))
                ));
                dict.TryAdd(FunctionKey.BaseDataPKValue, new System.Tuple<string, LocaleValue>(
                    "BaseDataPKValue('F1')",
                    new LocaleValue(ResManager.LoadKDString("获取基础资料字段内码", "00215212000005567", SubSystemType.DataEntity))
                ));
            }
            return dict;
        }
    }
}
