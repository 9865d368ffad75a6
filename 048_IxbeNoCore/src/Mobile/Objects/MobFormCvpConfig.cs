/*
 * Groups the push-down field configurations shown on a list with a flag for showing the tip bar
 * directly.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects
{
    public class MobFormCvpConfig
    {
        /// <summary>
        /// 列表显示下推按钮的字段配置
        /// </summary>
        public List<MobCvpConfig> MobCvpConfigs { get; set; }

        /// <summary>
        /// 是否直接显示码云推序时信息提示框
        /// </summary>
        public bool ShowMkTipBar { get; set; }
    }
}
