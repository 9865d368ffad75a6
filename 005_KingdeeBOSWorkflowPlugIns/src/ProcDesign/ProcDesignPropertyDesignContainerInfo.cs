/*
 * Hosts a property-editing form inside a dialog container. OnInitialize takes an inputData string
 * holding a form Id and serialized element data separated by '#'. After binding, the form's
 * metadata is loaded to set the dialog title, and that form is embedded in the container with the
 * element data passed on. When the embedded form closes, its return data becomes this dialog's
 * result: OK with that data, or Cancel when the data is null, empty or whitespace. This dialog
 * then closes too.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 流程元素对象属性配置表单容器插件
    /// </summary>
    [Description("属性配置容器插件")]
    public class ProcDesignPropertyDesignContainerInfo : AbstractDynamicFormPlugIn
    {
        private const string CONTAINER_KEY = "FPropertyContainer";
        private string m_elementData;
        private string m_formId;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // 解析参数
            var data = KDObjectConverter.DeserializeObject<string>((e.Paramter.GetCustomParameter("inputData")).ToString());
            // 1、属性编辑表单Id
            // 2、带输入属性值的流程元素对象序列化字符串
            string[] splitList = data.Split('#');
            // Only the first two pieces are used: "A#B" gives form Id A and data B, and any text
            // after a second '#' is not kept.
            m_formId = splitList[0];
            m_elementData = splitList[1];
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (m_elementData != null && m_formId != null)
            {
                // 根据formId设置属性配置页面
                FormMetadata metadata = MetaDataServiceHelper.Load(Context, m_formId, true) as FormMetadata;
                // If the metadata cannot be loaded, an error is shown and no form is embedded.
                if (metadata == null)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("读取元数据失败！", "002406030017662", SubSystemType.WF));
                    return;
                }
                LocaleValue name = metadata.BusinessInfo.GetForm().Name;
                View.SetFormTitle(name);
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.CustomParams.Add("inputData", m_elementData);
                showParameter.FormId = m_formId;
                showParameter.OpenStyle.ShowType = ShowType.Embbed;
                showParameter.OpenStyle.TagetKey = CONTAINER_KEY;
                showParameter.Caption = name;
                View.ShowForm(showParameter, delegate (FormResult r)
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(r.ReturnData))
                    {
                        View.SetClientDialogResult(MessageBoxResult.Cancel);
                    }
                    else
                    {
                        View.SetClientDialogResult(MessageBoxResult.OK);
                        View.SetClientReturnData(r.ReturnData);
                    }
                    View.Close();
                });
            }
        }
    }
}
