/*
 * Thin list view wrapper over the base Control. Items go through SetValue as the control's value,
 * and every other setting is a named custom property written with SetCustomPropertyValue.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// Web形式这个类的公开函数只能在UpdateControl里使用或者调用！！！
    /// </summary>
    public class ListView : Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control
    {

        public void SetItems(List<ListViewGroupItem> items)
        {
            // The whole group item list is handed to SetValue as a single value.
            SetValue(items);
        }
        public void SetPages(int pages)
        {
            // No range check is done, so zero or negative page counts pass straight through.
            SetCustomPropertyValue("pages", pages);
        }

        public void SetMenuBlock(bool bMenuBlock)
        {
            SetCustomPropertyValue("menuBlock", bMenuBlock);
        }

        public void SetClearButtonVisible(Boolean visible)
        {
            // Stored under the key clearBtn.
            SetCustomPropertyValue("clearBtn", visible);
        }

        public void SetPadding(int top,int left,int bottom,int right)
        {
            // Arguments arrive as top, left, bottom, right, but the string is written as left,
            // top, right, bottom. For example, SetPadding(1,2,3,4) stores "2,1,4,3".
            SetCustomPropertyValue("padding", string.Format("{0},{1},{2},{3}", left, top, right,bottom));
        }

        public void SetAutoScroll(bool bAutoScroll)
        {
            // Stored under autoScroll, the same key TreeView uses for its scroll setting.
            SetCustomPropertyValue("autoScroll", bAutoScroll);
        }
    }
}
