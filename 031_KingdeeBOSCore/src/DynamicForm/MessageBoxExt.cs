/*
 * Two extension methods translate message-box enums into the tips-info enums, each through a
 * switch with a fallback value. ToMesType maps message types to KDMesType, and any type without a
 * case becomes General. ToMesButtons maps button options to KDMesButtons, folding OKCancel and
 * ConfirmCancle into one OKCancel value, and anything unmatched becomes None.
 */
using Kingdee.BOS.BizTipsInfo;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 消息框枚举的一些扩展
    /// </summary>
    public static class MessageBoxExt
    {
        /// <summary>
        /// 消息框类型MessageBoxType向提示框概念类型BizTipsInfo.KDMesType转换
        /// </summary>
        /// <param name="mbt"></param>
        /// <returns></returns>
        public static KDMesType ToMesType(this MessageBoxType mbt)
        {
            // General serves both as the Notice mapping and as the fallback, so Notice and an
            // unmatched type give the same result.
            KDMesType mesType = KDMesType.General;

            switch (mbt)
            {
                case MessageBoxType.Advise:
                    mesType = KDMesType.Remind;
                    break;
                case MessageBoxType.Error:
                    mesType = KDMesType.Error;
                    break;
                case MessageBoxType.Notice:
                    mesType = KDMesType.General;
                    break;
                case MessageBoxType.AskOK:
                    mesType = KDMesType.OK;
                    break;
                case MessageBoxType.AskYes:
                    mesType = KDMesType.Question;
                    break;
                default:
                    break;
            }
            return mesType;
        }

        /// <summary>
        /// 消息框按钮选项MessageBoxOptions 转换为提示框概念中的按钮选项BizTipsInfo.KDMesButtons
        /// </summary>
        /// <param name="mbo"></param>
        /// <returns></returns>
        public static KDMesButtons ToMesButtons(this MessageBoxOptions mbo)
        {
            // None is the result for any option without a case, so the conversion never throws for
            // an unexpected value.
            KDMesButtons btn = KDMesButtons.None;

            switch (mbo)
            {
                case MessageBoxOptions.OK:
                    btn = KDMesButtons.OK;
                    break;
                case MessageBoxOptions.OKCancel:
                // ConfirmCancle has no button set of its own and shares OKCancel, so the two
                // options cannot be told apart after conversion.
                case MessageBoxOptions.ConfirmCancle:
                    btn = KDMesButtons.OKCancel;
                    break;
                case MessageBoxOptions.RetryCancel:
                    btn = KDMesButtons.RetryCancel;
                    break;
                case MessageBoxOptions.YesNo:
                    btn = KDMesButtons.YesNo;
                    break;
                case MessageBoxOptions.YesNoCancel:
                    btn = KDMesButtons.YesNoCancel;
                    break;
                case MessageBoxOptions.AbortRetryIgnore:
                    btn = KDMesButtons.AbortRetryIgnore;
                    break;
                default:
                    break;
            }

            return btn;
        }
    }
}
