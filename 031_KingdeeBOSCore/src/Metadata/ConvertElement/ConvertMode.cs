/*
 * Lists the value conversion modes offered for a field mapping, pairing each ValueConvertMode with
 * its display text loaded from resources. Instances are created only inside GetConvertModes,
 * because both properties have private setters.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    public class ConvertMode
    {
        /// <summary>
        /// 值
        /// </summary>
        public ValueConvertMode ModeValue { get; private set; }

        /// <summary>
        /// 文本
        /// </summary>
        public String ModeText { get; private set; }

        /// <summary>
        /// 获取所有的转换模式
        /// </summary>
        /// <returns>所有的转换模式列表</returns>
        public static List<ConvertMode> GetConvertModes()
        {
            // Builds a new list of nine modes on every call, so a caller may change the returned
            // list without affecting other callers. The order here is the order that callers
            // receive.
            return new List<ConvertMode>
            {
                //自动
                new ConvertMode()
                {
                    // The captions follow the mode names, except that Join's caption describes
                    // joining with commas and SumFormula's caption describes totalling a computed
                    // result. Each caption is loaded by its own resource id.
                    ModeValue = ValueConvertMode.Auto,
                    ModeText = ResManager.LoadKDString("自动","002022030011644",SubSystemType.BOS)
                },
                //引用/合计
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Sum,
                    ModeText = ResManager.LoadKDString("合计","002022030011647",SubSystemType.BOS)
                },
                //平均值
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Average,
                    ModeText = ResManager.LoadKDString("平均值","002022030011650",SubSystemType.BOS)
                },
                //计数
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Count,
                    ModeText = ResManager.LoadKDString("计数","002022030011653",SubSystemType.BOS)
                },
                //最大值
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Max,
                    ModeText = ResManager.LoadKDString("最大值","002022030011656",SubSystemType.BOS)
                },
                //最小值
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Min,
                    ModeText = ResManager.LoadKDString("最小值","002022030011659",SubSystemType.BOS)
                },
                //用逗号连接
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Join,
                    ModeText = ResManager.LoadKDString("用逗号连接","002022030026782",SubSystemType.BOS)
                },
                //自定义公式
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.Formula,
                    ModeText = ResManager.LoadKDString("自定义公式","002022030011662",SubSystemType.BOS)
                },
                new ConvertMode()
                {
                    ModeValue = ValueConvertMode.SumFormula,
                    ModeText = ResManager.LoadKDString("合计计算结果","002022030029146",SubSystemType.BOS)
                }
            };
        }
    }
}
