/*
 * Adds a toolbar action to the scan-point list. After the base handling runs, the TBGETSCANPOINT
 * button hands the list view to WorkflowPlugInHelper.InitGetScanPoints. Every other button gets
 * only the base behaviour.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("影像扫描点")]
    public class ScanPointList : AbstractListPlugIn
    {
        /// <summary>
        /// 工具栏按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The key is upper-cased, so the button key matches whatever its case.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBGETSCANPOINT":
                    WorkflowPlugInHelper.InitGetScanPoints(this.View);
                    break;
                default:
                    break;
            }
        }
    }
}
