/*
 * Configures a field show/hide control. The three data setters store values as control properties
 * in FormState. The two visibility setters instead invoke a named control method with one boolean
 * argument.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class FieldShowHide : Control
    {
        /// <summary>
        /// 设置显示控制的 字段
        /// </summary>
        /// <param name="ShowHideFields"></param>
        public void SetShowHideFields(JSONArray ShowHideFields)
        {
            // The field list is stored under setShowHideFields as passed, with no filtering here.
            FormState.SetControlProperty(this.ControlAppearance, "setShowHideFields", ShowHideFields);
        }

        /// <summary>
        /// 设置的实体下拉框
        /// </summary>
        /// <param name="entities"></param>
        public void SetSelectEntities(string entities)
        {
            // Uses the same setSelectEntities key as the entity selection and sort controls.
            FormState.SetControlProperty(this.ControlAppearance, "setSelectEntities", entities);
        }

        /// <summary>
        /// 设置显示控制的行
        /// </summary>
        /// <param name="ShowHideRows"></param>
        public void SetShowHideRows(JSONArray ShowHideRows)
        {
            // The row array is stored under setShowHideRows unchanged.
            FormState.SetControlProperty(this.ControlAppearance, "setShowHideRows", ShowHideRows);
        }

        /// <summary>
        /// 设置是否在配色方案显示宽度列
        /// </summary>
        /// <param name="visible"></param>
        public void SetWidthColumnVisible(Boolean visible)
        {
            // The flag is wrapped in an object array that forms the invoked method's argument
            // list.
            FormState.InvokeControlMethod(this.ControlAppearance, "SetWidthColumnVisible", new Object[] { visible });
        } 

        /// <summary>
        /// 设置上下移动的按钮是否可见
        /// </summary>
        /// <param name="visible"></param>
        public void SetUpDownButtonVisible(Boolean visible)
        {
            // Same pattern as the width column call, but it targets the SetUpDownButtonVisible
            // method.
            FormState.InvokeControlMethod(this.ControlAppearance, "SetUpDownButtonVisible", new Object[] { visible });
        } 

    }
}
