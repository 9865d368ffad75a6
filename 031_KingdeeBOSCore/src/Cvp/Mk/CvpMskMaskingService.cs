/*
 * Masks text by a mode and parameters read from JSON: InitArgs copies MaskModeType, Left, Right,
 * MaskStr and FixLength as strings, and Execute converts them to numbers and sends the text to one
 * of four static helpers. These keep the first and last characters, keep a middle span, mask
 * everything, or return a fixed-length mask that ignores the input. Each helper uses * when no
 * mask string is given, and both keeping modes fall back to showing the first half of the text
 * when the requested lengths do not fit.
 */
using Kingdee.BOS.Util;
using System;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.Cvp.Mk
{
    /// <summary>
    /// 掩码机制服务
    /// <para>按照自定义掩码字符或截取部分字符的方式隐藏原文内容</para>
    /// <para>入参和出参均为字符串类型</para>
    /// <para>适用于手机号码、银行账号等文本内容的脱敏</para>
    /// <para>脱敏效果示例：</para>
    /// <para>1、前后保留6位，中间脱敏：123456****654321 或 123456********654321</para>
    /// <para>2、保留4位，其余脱敏：1234********5678</para>
    /// </summary>
    public class CvpMskMaskingService : AbstractCvpMkService
    {
        private string _maskModeType;
        private string _left;
        private string _right;
        private string _maskStr;
        private string _fixLength;
        /// <summary>取得可执行的处理机制策略名称</summary>
        public override string GetServiceKey()
        {
            return "BOS_CvpMTRule_Mask";
        }
        /// <summary>创建一个新的实例</summary>
        public override AbstractCvpMkService CreateNewInstance()
        {
            return new CvpMskMaskingService();
        }

        /// <summary>初始化可执行的处理机制策略参数</summary>
        public override void InitArgs(string serviceParam)
        {
            // base.InitArgs runs first; the lookups below read _paramJson and give each missing
            // key an empty string.
            base.InitArgs(serviceParam);
            _paramJson.TryGetValue<string>("MaskModeType", string.Empty, out _maskModeType);
            _paramJson.TryGetValue<string>("Left", string.Empty, out _left);
            _paramJson.TryGetValue<string>("Right", string.Empty, out _right);
            _paramJson.TryGetValue<string>("MaskStr", string.Empty, out _maskStr);
            _paramJson.TryGetValue<string>("FixLength", string.Empty, out _fixLength);
        }

        /// <summary>执行</summary>
        public override object Execute(object inputData)
        {
            // Left and Right become 0 when they do not convert to integers.
            int left = ObjectUtils.Object2Int(_left, 0);
            int right = ObjectUtils.Object2Int(_right, 0);
            int maskModeType = Convert.ToInt16(_maskModeType);
            string inputText = ObjectUtils.GetString(inputData);
            // Mode 1 keeps both ends, 2 keeps a middle span, 3 masks all and 4 returns a
            // fixed-length mask; any other value returns the text form of the input unchanged.
            switch (maskModeType)
            {
                //前后保留
                case 1:
                    inputText = HideSensitiveInfoFrontBack(inputText, left, right, _maskStr);
                    break;
                //中间保留
                case 2:
                    inputText = HideSensitiveInfoMiddle(inputText, left, right, _maskStr);
                    break;
                //全部屏蔽
                case 3:
                    inputText = HideSensitiveAll(inputText, _maskStr);
                    break;
                //自定义
                case 4:
                    // FixLength defaults to 6 here, and GetFixMaskString again turns values
                    // outside 1 to 30 into 6.
                    int fixLength = ObjectUtils.Object2Int(_fixLength, 6);
                    inputText = GetFixMaskString(fixLength, _maskStr);
                    break;
            }

            return inputText;
        }

        #region 逻辑处理

        /// <summary>
        /// 前后保留掩码机制
        /// </summary>
        /// <param name="inputText">输入文本</param>
        /// <param name="left">左保留长度</param>
        /// <param name="right">右保留长度</param>
        /// <param name="mask">掩码字符</param>
        /// <returns>处理后的文本</returns>
        public static string HideSensitiveInfoFrontBack(string inputText, int left, int right, string mask)
        {
            // Blank input, including whitespace only, yields an empty string.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(inputText))
            {
                return "";
            }
            if (ObjectUtils.IsNullOrEmpty(mask))
            {
                mask = "*";
            }
            StringBuilder sb = new StringBuilder();
            // Example: 13812345678 with left 3 and right 4 leaves 4 characters to hide, giving
            // 138****5678. The whole mask string is appended once per hidden character, so a
            // two-character mask doubles the masked middle.
            int starsCount = inputText.Length - left - right;
            if (starsCount > 0)
            {
                string leftPart = inputText.Substring(0, left);
                string rightPart = inputText.Substring(inputText.Length - right);
                sb.Append(leftPart);
                for (int i = 0; i < starsCount; i++)
                {
                    sb.Append(mask);
                }
                sb.Append(rightPart);
            }
            else
            {
                // When left and right cover the whole text, the first half is kept and the rest
                // padded with the first mask character: abcde with left 3 and right 3 gives ab***.
                int length = inputText.Length / 2;
                sb.Append(inputText.Substring(0, length).PadRight(inputText.Length, mask[0]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 中间保留掩码机制
        /// </summary>
        /// <param name="inputText">输入文本</param>
        /// <param name="left">左保留长度</param>
        /// <param name="right">右保留长度</param>
        /// <param name="mask">掩码字符</param>
        /// <returns>处理后的文本</returns>
        public static string HideSensitiveInfoMiddle(string inputText, int left, int right, string mask)
        {
            // Only null or empty input returns empty here; whitespace-only text is masked like any
            // other.
            if (string.IsNullOrEmpty(inputText))
            {
                return "";
            }
            if (ObjectUtils.IsNullOrEmpty(mask))
            {
                mask = "*";
            }
            string result;
            // left and right are 1-based start and end positions of the kept span, so starsCount
            // is the number of characters kept, not hidden.
            int starsCount = right - left + 1;
            // Example: 13812345678 with left 4 and right 7 keeps 1234, pads it to 7 with three
            // masks on the left and then to 11, giving ***1234****. Only the first mask character
            // is used in this mode.
            if (left > 0 && starsCount > 0 && inputText.Length >= right)
            {
                result = inputText
                    .Substring(left - 1, starsCount)
                    .PadLeft(left + starsCount - 1, mask[0])
                    .PadRight(inputText.Length, mask[0]);
            }
            else
            {
                // A start below 1, an end before the start or an end past the text falls back to
                // keeping the first half, as in the front-back mode.
                int length = inputText.Length / 2;
                result = inputText.Substring(0, length).PadRight(inputText.Length, mask[0]);
            }

            return result;
        }

        /// <summary>
        /// 全部屏蔽掩码机制
        /// </summary>
        /// <param name="inputText">输入文本</param>
        /// <param name="mask">掩码字符</param>
        /// <returns>处理后的文本</returns>
        public static string HideSensitiveAll(string inputText, string mask)
        {
            if (ObjectUtils.IsNullOrEmpty(mask))
            {
                mask = "*";
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(inputText))
            {
                // The output has the input's length and consists only of the first mask character;
                // blank input yields an empty string.
                return "".PadRight(inputText.Length, mask[0]);
            }
            else return "";
        }

        /// <summary>
        /// 返回固定长度的掩码
        /// </summary>
        /// <param name="fixLength">固定长度</param>
        /// <param name="mask">掩码字符</param>
        /// <returns>返回固定长度的掩码字符串集合</returns>
        private static string GetFixMaskString(int fixLength, string mask)
        {
            if (ObjectUtils.IsNullOrEmpty(mask))
            {
                mask = "*";
            }
            // Lengths outside 1 to 30 become 6; the input text plays no part, so the result does
            // not depend on the original length.
            if (fixLength < 1 || fixLength > 30)
            {
                fixLength = 6;
            }
            return "".PadRight(fixLength, mask[0]);
        }
        #endregion
    }
}
