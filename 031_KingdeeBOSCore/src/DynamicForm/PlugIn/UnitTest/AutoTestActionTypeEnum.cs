/*
 * Holds the string constants that name recorded test action types and a lookup that turns each
 * into a localized label. It also holds integer codes for where an action comes from and a fixed
 * field key returned for dynamic form fields. The type constants are uppercase strings compared by
 * exact, case-sensitive equality, both in GetActionName and in AutoTestActionItem.ActionName.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System.Xml.Serialization;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest
{
    /// <summary>
    /// 自动化测试动作项类型枚举
    /// </summary>
    public class AutoTestActionTypeConst
    {
        /// <summary>
        /// 编辑字段值
        /// </summary>
        public const string SetValue = "SETVALUE";

        /// <summary>
        /// 校验字段值
        /// </summary>
        public const string CheckValue = "CHECKVALUE";

        /// <summary>
        /// 校验可见状态
        /// </summary>
        public const string CheckVisible = "CHECKVISIBLE";

        /// <summary>
        /// 校验可用状态
        /// </summary>
        public const string CheckEnable = "CHECKENABLE";

        /// <summary>
        /// 点击菜单
        /// </summary>
        public const string ClickMenu = "CLICKMENU";

        /// <summary>
        /// 点击按钮
        /// </summary>
        public const string ClickButton = "CLICKBUTTON";

        /// <summary>
        /// 执行Python脚本
        /// </summary>
        public const string RunPython = "RUNPYTHON";

        /// <summary>
        /// 转换过滤界面
        /// </summary>
        public const string SwitchChildView = "SWITCHCHILDVIEW";

        /// <summary>
        /// 单击表格按钮
        /// </summary>
        public const string ClickEntryCellButton = "CLICKENTRYCELLBUTTON";

        /// <summary>
        /// 单击分录行
        /// </summary>
        public const string ClickEntityRow = "CLICKENTITYROW";

        /// <summary>
        /// 点击确认框按钮
        /// </summary>
        public const string ClickConfirmButton = "CLICKCONFIRMBUTTON";

        /// <summary>
        /// 获取动作描述
        /// </summary>
        /// <param name="ActionTypeKey">动作类型Key</param>
        /// <returns>动作描述</returns>
        public static string GetActionName(string ActionTypeKey)
        {
            // Replaced in every branch, so this initial value is never returned.
            string res = "";
            // A switch on strings uses ordinal equality, so "setvalue" in lowercase falls through
            // to the default.
            switch (ActionTypeKey)
            {
                // Each branch loads one label by resource id; SetValue, CheckValue, ClickMenu and
                // RunPython share one id prefix, while the last three types use another.
                case SetValue:
                    res = ResManager.LoadKDString("编辑字段值", "002057030024490", SubSystemType.BOS);
                    break;
                case CheckValue:
                    res = ResManager.LoadKDString("校验字段值", "002057030024491", SubSystemType.BOS);
                    break;
                case CheckEnable:
                    res = ResManager.LoadKDString("校验可用状态", "002057030026360", SubSystemType.BOS);
                    break;
                case CheckVisible:
                    res = ResManager.LoadKDString("校验可见状态", "002057030026361", SubSystemType.BOS);
                    break;
                case ClickMenu:
                    res = ResManager.LoadKDString("点击菜单", "002057030024494", SubSystemType.BOS);
                    break;
                case ClickButton:
                    res = ResManager.LoadKDString("点击按钮", "002057030026362", SubSystemType.BOS);
                    break;
                // This label reads as switching to the filter view.
                case SwitchChildView:
                    res = ResManager.LoadKDString("切换到过滤界面", "002057030026293", SubSystemType.BOS);
                    break;
                case RunPython:
                    res = ResManager.LoadKDString("执行Python脚本", "002057030024495", SubSystemType.BOS);
                    break;
                case ClickEntryCellButton:
                    res = ResManager.LoadKDString("单击表格按钮", "002024030026392", SubSystemType.BOS);
                    break;
                case ClickEntityRow:
                    res = ResManager.LoadKDString("单击分录行", "002024030026393", SubSystemType.BOS);
                    break;
                case ClickConfirmButton:
                    res = ResManager.LoadKDString("点击确认框按钮", "002024030026437", SubSystemType.BOS);
                    break;
                // An unknown key is returned unchanged, so a new type still shows its raw code; a
                // null key returns null.
                default:
                    res = ActionTypeKey;
                    break;
            }
            // Single exit point, with res holding either the loaded label or the raw key.
            return res;
        }
    }

    /// <summary>
    /// 自动化测试动作来源类型枚举所属标识
    /// </summary>
    public class AutoTestActionSourceConst
    {
        /// <summary>
        /// 字段
        /// </summary>
        public const int Field = 1;

        /// <summary>
        /// The source codes run from 1 to 4 with no zero value, so an unset int field holding 0
        /// matches none of them.
        /// </summary>
        public const int Menu = 2;

        /// <summary>
        /// Nothing in this class checks that a stored source code lies in the 1 to 4 range.
        /// </summary>
        public const int Button = 3;

        /// <summary>
        /// The last of the four source codes.
        /// </summary>
        public const int Other = 4;
    }

    /// <summary>
    /// 自动化测试控件标识特殊值
    /// </summary>
    public class AutoTestFieldKey
    {
        /// <summary>
        /// 动态表单字段标识统一都返回此字符
        /// </summary>
        public const string DynamicField = "~DynamicField~";
    }
}
