/*
 * Renders a split button for the web client: a button whose JSON carries its own settings plus an
 * "items" array built from its child bar items. The constructor fixes the style and element type.
 * CreateWebControl extends the base JSON, decides whether a click asks for validation, and then
 * appends the JSON of each child, sorted, after all of its own keys.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using static Kingdee.BOS.Core.Enums.BOSEnums;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
   
    /// <summary>
    /// 菜单项概念模型
    /// 格式说明：-表示分割条，&表示热键，*表示弹出子菜单项
    /// 象征性说明：
    /// '-'则表示该菜单项为分割线
    /// '&'后面紧跟的字母表示该菜单项快捷键(一个菜单项同一时刻只能有一个快捷键)
    /// '*'后接的文本表示该菜单
    /// </summary>
    [Serializable]
    public class BarSplitButtonItem : BarItem
    {
        /// <summary>
        /// The parameterless form uses "SplitButton" as the key.
        /// </summary>
        public BarSplitButtonItem()
            : this("SplitButton")
        {

        }
        public BarSplitButtonItem(string key)
            : base(key)
        {
             Style = EnumBarItemStyle.BarSplitButton;
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.BarItemElementType_SplitButton;
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.BarItemElementType_SplitButton)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        #region 控件属性

        /// <summary>
        /// Bar是否可以触发操作
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [SimpleProperty()]
        public bool CanInvokeOperation { get; set; }
        /// <summary>
        /// 扩展按钮图片，大于 BarItem.ImageKey
        /// </summary>
        [SimpleProperty()]
        public string ImageIcon { get; set; }
        #endregion

        #region Control Method

        /// <summary>
        /// 创建Web控件
        /// </summary>
        /// <returns>WEB时生成的JSON对象</returns>
        public override JSONObject CreateWebControl()
        {
            JSONObject xSplitButton = base.CreateWebControl();
            xSplitButton.Put("xtype", "splitbutton");
            xSplitButton.Put("id", Key);
            xSplitButton.Put("showTitle", IsShowTitle);
            // Validation is requested either through CommitValidation or when isBindSaveOperation
            // finds a save action among the click actions.
            if (isBindSaveOperation() || CommitValidation)
                xSplitButton.Put("validation", true);

            string strToolTip = ToolTip;
            string sCaption = this.Caption;
            // The raw caption is written first and replaced by an '&'-free copy when it is not
            // empty, so "Save(&S)" becomes "Save(S)".
            xSplitButton.Put("text", sCaption);

            if (!StringUtils.IsEmpty(sCaption))
            {
                xSplitButton.Put("text", sCaption.Replace("&", ""));
            }
            xSplitButton.Put("tooltipType", "title");

            if (!StringUtils.IsEmpty(strToolTip))
            {
                xSplitButton.Put("tooltip", strToolTip);
            }
            xSplitButton.Put("caninvokeoperation", this.CanInvokeOperation);

            xSplitButton.Put("visible", this.GetVisibleExtValue(Enu_VisibleExtIndex.InitialLoadVisible));
            // Only exactly 0 marks the button disabled; the default -1 and any partial mask leave
            // the key out.
            if (Enabled == 0)
            {
                xSplitButton.Put("disabled", true);
            }
            //添加图片
            if (!StringUtils.IsEmpty(ImageKey) && ImageKey.Length > 3)
            {
                // Drops the first three characters of ImageKey and appends ".gif", so "btnSave"
                // gives "Save.gif"; keys of three characters or fewer add no icon.
                String imgIcon = String.Format("{0}.gif", ImageKey.Substring(3));
                xSplitButton.Put("icon", imgIcon);
            }
            if (!StringUtils.IsEmpty(ImageIcon))
            {
                xSplitButton.Put("imageIcon", ImageIcon);
            }
            if (!StringUtils.IsEmpty(this.BorderWidth))
            {
                xSplitButton.Put("borderwidth", this.BorderWidth);
            }
            xSplitButton.Put("showprocessbar", this.ShowProcessBar);
            // ProcessBarMsg is checked for null before ToString, since nothing here initializes
            // it.
            if (this.ProcessBarMsg != null && !StringUtils.IsEmpty(this.ProcessBarMsg.ToString()))
            {
                xSplitButton.Put("processbarmsg", this.ProcessBarMsg.ToString());
            }
            CreateChildMenu(xSplitButton);

            return xSplitButton;
        }

        private bool isBindSaveOperation()
        {
            // Returns true only for an action whose ActionId is 23 and whose first parameter
            // equals "Save" without regard to case; a null list or no match gives false.
            if (ClickActions == null)
            {
                return false;
            }
            foreach (var barService in ClickActions)
            {
                if (barService.ActionId == 23 && barService.GetParameters().Length > 0 && StringUtils.EqualsIgnoreCase(barService.GetParameters()[0], "Save"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 创建子菜单，根据实际情况递归调用
        /// </summary>
        /// <param name="xButton">WEB对象</param>
        private void CreateChildMenu(JSONObject xButton)
        {
            //加载子节点，递归调用
            List<BarItem> listItems = new List<BarItem>(base.GetChildren());

            // Sorting a copy leaves the item's own child order unchanged. Each child renders
            // through its own virtual CreateWebControl, so the JSON of each entry depends on that
            // child's type.
            listItems.Sort(new BarItemComparer());
            if (listItems != null)
            {
                foreach (BarItem item in listItems)
                {
                    JSONObject xMenuItem = item.CreateWebControl();

                    this.AddItemToParent(xButton, xMenuItem);
                }
            }
        }
        #endregion
    }
}
