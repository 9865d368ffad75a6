/*
 * Turns a list of language descriptions into locale id and name pairs and stores them as the
 * control's Locals property in FormState.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 多语言编辑框属性类
    /// </summary>
    public class MultiLangFieldEditor : FieldEditor
    {

        /// <summary>
        /// 设置多语言
        /// </summary>
        /// <param name="langInfos">控件支持的多语言列表</param>
        public void SetLocals(List<LanguageInfo> langInfos)
        {
            List<KeyValuePair<int, string>> localsInfo = new List<KeyValuePair<int, string>>();
            // Input order is kept. An empty list stores an empty list, and a null list throws when
            // the foreach starts.
            foreach (LanguageInfo langInfo in langInfos)
            {
                // Only LocaleId and LocaleName are carried into each pair.
                KeyValuePair<int, string> locInfo = new KeyValuePair<int, string>(langInfo.LocaleId, langInfo.LocaleName);
                localsInfo.Add(locInfo);
            }
            // The property is written once, after the whole list is built.
            FormState.SetControlProperty(this.ControlAppearance, "Locals", localsInfo);
        }
    }
}
