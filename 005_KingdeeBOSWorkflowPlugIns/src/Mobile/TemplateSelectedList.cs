/*
 * Lists workflow templates on mobile for the user to choose one. Each row gets a label made of a
 * caption for its process type and the template name. A double-click hands the selected rows back,
 * either to the parent window or to the client as a confirmed dialog result, and then closes the
 * list. The FClose button simply closes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流模板选择插件")]
    public class TemplateSelectedList : AbstractMobileListPlugin
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            if (StringUtils.EqualsIgnoreCase(e.Key, "FClose"))
            {
                this.View.Close();
            }
        }

        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);
            // The row label is built from the row object's FProcessType and FName.
            var row = args.DataRow as DynamicObjectDataRow;
            var modelObj = row.DynamicObject;
            var templateType = System.Convert.ToString(modelObj["FProcessType"]);
            var displayName = System.Convert.ToString(modelObj["FName"]);

            List<FormatCondition> rowFormats = args.FormatConditions;
            MobileFormatCondition conditionFormat = new MobileFormatCondition();

            conditionFormat.Key = "FLblTemplate";
            // A type of "310" selects the first resource caption and any other value the second,
            // so a template named "Leave" shows as that caption followed by "-Leave".
            conditionFormat.Value = String.Format("{0}-{1}", (templateType == "310") 
                ? ResManager.LoadKDString("审批流", "002406030017731", SubSystemType.BOS) 
                : ResManager.LoadKDString("工作流", "002406030003040", SubSystemType.BOS), displayName);

            rowFormats.Add(conditionFormat);
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            base.ListRowDoubleClick(e);

            // A parent window receives the selected rows directly; otherwise they become client
            // return data, together with a Yes result that marks the choice as confirmed.
            if (this.View.ParentFormView != null)
            {
                this.View.ReturnToParentWindow(this.View.SelectedRowsInfo);
            }
            else
            {
                this.View.SetClientReturnData(this.View.SelectedRowsInfo);
                this.View.SetClientDialogResult(MessageBoxResult.Yes);
            }
            this.View.Close();
        }
    }
}
