/*
 * Server-side handle for a products panel control. Panel content goes to the control's data
 * property through one of three SetData overloads, each replacing what was there before. Pager
 * visibility and display mode are separate properties. UpdateEntity changes one item by index
 * through a control method call. ProductsPanelEntity is the serializable shape for a full page of
 * data.
 */
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class ProductsPanel : Control
    {
        /// <summary>
        /// 设置整个树的数据
        /// </summary>
        /// <param name="data">每个节点数据结构由GroupSearchMenuItemEntity组成</param>
        public void SetData(ProductsPanelEntity data)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "data", data);
        }

        public void SetData(JSONObject data)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "data", data);
        }

        public void SetPagerVisible(bool visible)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "PagerVisible", visible);
        }

        public void SetDisplayMode(Enu_ProductsPanelDisplayMode mode)
        {
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "DisplayMode", mode);
        }



        public void SetData(List<ProductEntityBase> data)
        {
            // The bare list is wrapped under an items key, the same name as the list property of
            // ProductsPanelEntity.
            var jsonObj = new JSONObject();
            jsonObj["items"] = data;
            this.FormState.SetControlProperty(this.ControlAppearance.Key, "data", jsonObj);
        }

        public void UpdateEntity(int index, ProductEntityBase item)
        {
            InvokeControlMethod("UpdateEntity", new object[] { index, item });
        }

    }

    [Serializable]
    public class ProductsPanelEntity
    {
        /// <summary>
        /// The pager and buy button start visible and CssOptions starts empty. Items and StyleKey
        /// stay null, and the paging numbers stay 0, until set.
        /// </summary>
        public ProductsPanelEntity()
        {
            this.PagerVisible = true;
            this.ShowBuyButton = true;
            this.CssOptions= "";
        }
        public List<ProductEntityBase> items { get; set; }

        public int rowcount { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public bool PagerVisible { get; set; }

        public bool ShowBuyButton { get; set; }

        public string CssOptions { get; set; }

        public string StyleKey { get; set; }
    }
}
