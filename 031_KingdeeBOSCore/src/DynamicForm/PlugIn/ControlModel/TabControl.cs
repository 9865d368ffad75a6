/*
 * Drives a tab control through FormState in three ways. Queued form actions built as JSON objects
 * handle closing, locking and setting a content URL. Control method invocations handle showing and
 * hiding items, button visibility, closeability, font size and attach values. Control properties
 * handle style, equal width, item moving and selection. SelectedIndex and SelectedTabItemKey read
 * the current selection back from FormState and fall back to 0 or an empty string when the stored
 * value is missing or of another type. Per-item operations come in index and key overloads that
 * call differently named control methods.
 */
using System;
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
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 页签控件
    /// </summary>
    public class TabControl : Control
    {
        /// <summary>
        /// 关闭标签页
        /// </summary>
        /// <param name="webTabItemIndex">标签项索引</param>
        public void CloseWebTabPage(int webTabItemIndex)
        {
            // The payload names which tab control the action targets by its key under tabname,
            // together with the item index.
            JSONObject obj = new JSONObject();
            obj.Put("tabname", this.ControlAppearance.Key);
            // The index is passed unchecked, so an out-of-range value is not caught here.
            obj.Put("index", webTabItemIndex);
            FormState.AddAction("closeWebTabItem", obj);
        }

        /// <summary>
        /// 锁定/解锁标签页
        /// </summary>
        /// <param name="webTabItemIndex">标签项索引</param>
        /// <param name="bLock">锁定标记</param>
        public void LockWebTabPage(int webTabItemIndex, bool bLock)
        {
            JSONObject obj = new JSONObject();
            obj.Put("tabname", this.ControlAppearance.Key);
            obj.Put("index", webTabItemIndex);
            // One method covers both directions by choosing between the lock and unlock action
            // names from bLock.
            FormState.AddAction(bLock ? "lockWebTabItem" : "unlockWebTabItem", obj);
        }

        /// <summary>
        /// 根据页签名隐藏指定页签
        /// </summary>
        /// <param name="tabItemKey">页签名</param>
        public void HideTabItem(string tabItemKey)
        {
            // The key string is passed directly as the single argument, not wrapped in a JSON
            // object.
            FormState.InvokeControlMethod(this.ControlAppearance, "HideTabItem", tabItemKey);
        }

        /// <summary>
        /// 根据页签名显示指定页签
        /// </summary>
        /// <param name="tabItemKey">页签名</param>
        public void ShowTabItem(string tabItemKey)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "ShowTabItem", tabItemKey);
        }

        /// <summary>
        /// 设置是否显示插件按钮
        /// </summary>
        /// <param name="visible">是否显示</param>
        public void SetPluginButtonsVisible(bool visible)
        {
            // Passes the boolean straight through as the method argument.
            FormState.InvokeControlMethod(this.ControlAppearance, "SetPluginButtonsVisible", visible);
        }

        /// <summary>
        /// 设置是否显示扩展菜单按钮
        /// </summary>
        /// <param name="visible">是否显示</param>
        public void SetExtendButtonVisible(bool visible)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "SetExtendButtonVisible", visible);
        }

        /// <summary>
        /// 设置页签的样式
        /// </summary>
        /// <param name="key"></param>
        public void SetItemDefaultStyleKey(string key)
        {
            // Stored as a property, not invoked, unlike the visibility setters above.
            FormState.SetControlProperty(this.ControlAppearance, "ItemDefaultStyleKey", key);
        }

        /// <summary>
        /// The index overload calls SetItemCloseable, while the key overload calls
        /// SetItemCloseableUseKey, so the receiver can tell an index from a key by the method name.
        /// </summary>
        public void SetItemCloseable(int index, bool cloaseable)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "SetItemCloseable", index, cloaseable);
        }

        /// <summary>
        /// The key-based counterpart; it sends the item key and the flag as two loose arguments.
        /// </summary>
        public void SetItemCloseable(string tabitemkey, bool cloaseable)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "SetItemCloseableUseKey", tabitemkey, cloaseable);
        }

        public void SetFontSize(double fontSize)
        {
            // The font size is passed as a double with no range check.
            FormState.InvokeControlMethod(this.ControlAppearance, "SetFontSize", fontSize);
        }

        /// <summary>
        /// Attach values follow the same split: SetItemAttachValue takes an index and
        /// SetItemAttachValueUseKey takes a key.
        /// </summary>
        public void SetItemAttachValue(int index, string attachValue)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "SetItemAttachValue", index, attachValue);
        }

        public void SetItemAttachValue(string tabitemkey, string attachValue)
        {
            FormState.InvokeControlMethod(this.ControlAppearance, "SetItemAttachValueUseKey", tabitemkey, attachValue);
        }

        public void SetIsEqualyWidth(bool IsEqualyWidth)
        {
            // Stored under IsEqualyWidth, spelled exactly as the key string.
            FormState.SetControlProperty(this.ControlAppearance, "IsEqualyWidth", IsEqualyWidth);
        }

        public void SetContentUrl(int webTabItemIndex, string url)
        {
            // Unlike CloseWebTabPage, this payload puts the control key under key instead of
            // tabname, and the URL goes under html.
            JSONObject obj = new JSONObject();
            obj.Put("key", this.ControlAppearance.Key);
            obj.Put("index", webTabItemIndex);
            obj.Put("html", url);
            FormState.AddAction("setContentUrl", obj);
        }

        /// <summary>
        /// 获取或设置选中的标签项索引值，设置选中的标签项索引值
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                object propValue = FormState.GetControlProperty(this.ControlAppearance.Key, 0, "selectedIndex");
                // A null or non-int boxed value returns 0, so 0 is also what a read gives when
                // nothing has been stored.
                if (!(propValue is int))
                    return 0;
                return (int)propValue;
            }
            set
            {
                // Written by control key under selectedIndex, the same name the getter reads.
                FormState.SetControlProperty(this.ControlAppearance.Key, "selectedIndex", value);
            }          
        }

        /// <summary>
        /// 获取/设置选中的Tab页签的Key
        /// </summary>
        public string SelectedTabItemKey
        {
            get
            {
                object propValue = FormState.GetControlProperty(this.ControlAppearance.Key, 0, "SelectedKey");               
                // Any non-string value, including null, returns an empty string instead of
                // throwing.
                if (!(propValue is string))
                    return "";
                return (string)propValue;
            }
            set
            {
                // Written under SelectedKey, which the getter reads back; null is stored as given.
                FormState.SetControlProperty(this.ControlAppearance.Key, "SelectedKey", value);
            }
        }

        public void SetAllowTabItemsMove(Boolean val)
        {
            // Stored under AllowItemsMove through the key-based overload rather than the
            // appearance overload.
            FormState.SetControlProperty(this.ControlAppearance.Key, "AllowItemsMove", val);
        }

        /// <summary>
        /// 外购入库单特殊需求，切换不同明细信息时，需要往服务段缓存放入不同数据，进行计算。因此加上此参数，不触发selChanged事件。
        /// </summary>
        /// <param name="val"></param>
        public void SetFireSelChanged(Boolean val) {
            // Written under fireSelChanged by control key, like the selection properties.
            FormState.SetControlProperty(this.ControlAppearance.Key, "fireSelChanged", val);
        }
    }
}
