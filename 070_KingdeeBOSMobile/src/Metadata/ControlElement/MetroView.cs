/*
 * Menu control with two SetItems overloads, one for MetroViewItem lists and one for GridItem
 * lists, both forwarding to the inherited SetValue; the overload is picked at compile time by list
 * type.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 基础菜单
    /// </summary>
    [Serializable]
    public class MetroView : Control
    {
        public void SetItems(List<MetroViewItem> items)
        {
            this.SetValue(items);
        }

        public void SetItems(List<GridItem> items)
        {
            this.SetValue(items);
        }
    }
}
