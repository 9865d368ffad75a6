/*
 * Plugin base for a participant design form that lets the user pick a process-context reference
 * into a pair of id and name fields. OnInitialize stores the "DesignContext" custom parameter as a
 * string, and it must run before the lookup so that string is available. When the lookup opens on
 * the field named by ContextName, the form passes that string on to the "WF_D_ProcessContext"
 * form. Its callback writes the returned key into the ContextKey field and the returned value into
 * the ContextName field. Subclasses can override both property names to redirect these writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 参与人组合模式，自定义复杂参与人设计界面，插件基类
	/// </summary> 
	/// <typeparam name="T"></typeparam>
    [Description("参与人组合模式，自定义复杂参与人设计界面，插件基类")]
    public class CustomComplexMember<T> : AbstractDynamicFormPlugIn where T : CustomComplexMember
    {
        /// <summary>
        /// 设计器上下文数据
        /// </summary>
        protected string ContextData { get; set; }

        /// <summary>
        /// 上下文引用_IDKEY
        /// </summary>
        protected virtual string ContextKey
        {
            get
            {
                return "FReferenceKey";
            }
        }

        /// <summary>
        /// 上下文引用_名称key
        /// </summary>
        protected virtual string ContextName
        {
            get
            {
                return "FReference";
            }
        }

        /// <summary>
        /// 在初始化基本信息完成后触发，你可以在这个事件中初始化界面和控件。
        /// </summary> 
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Convert.ToString turns a missing parameter (null) into an empty string, so
            // ContextData is never null after initialization.
            this.ContextData = Convert.ToString(e.Paramter.GetCustomParameter("DesignContext"));
        }


        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // The comparison ignores case; lookups on any other field are left untouched.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, this.ContextName))
            {
                DynamicFormShowParameter form = new DynamicFormShowParameter();
                form.FormId = "WF_D_ProcessContext";
                form.CustomParams.Add("DesignContext", this.ContextData);
                this.View.ShowForm(form, this.SetReferenceReturnData);
            }
        }

        private void SetReferenceReturnData(FormResult result)
        {
            // A closed form with no selection returns null, and the fields keep their current
            // values.
            if (result.ReturnData == null)
                return;

            // The returned data must be a KeyValuePair<string, string>; any other type makes this
            // cast throw. The key is stored as the id and the value as the display name.
            KeyValuePair<String, String> returndata = (KeyValuePair<String, String>)result.ReturnData;
            this.View.Model.SetValue(ContextKey, returndata.Key);
            this.View.Model.SetValue(ContextName, returndata.Value);
        }
    }
}
