/*
 * Describes a toolbar button and turns it into the JSON object that the web client renders.
 * CreateWebControl starts from the base control and adds the button type, id, caption, tooltip,
 * visibility, enabled state, icons and progress-bar settings. It then flags special operations and
 * options, and finally nests the button's sorted child items under a "menu" object.
 * SetButtonAttribute runs before the CommitValidation check, and CreateChildMenu runs last.
 */
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    [Serializable]
    public class BarButtonItem : BarItem
    {
        public BarButtonItem()
            : this(string.Empty)
        { }

        /// <summary>
        /// Sets the style to BarButtonItem and the element type code to 2005, which matches the
        /// DefaultValue on ElementType. It also turns IsDefineShow on, so a new button emits
        /// "isdefineshow" unless the flag is cleared later.
        /// </summary>
        public BarButtonItem(string key)
            : base(key)
        {
            this.Style = EnumBarItemStyle.BarButtonItem;
            base.ElementType = 2005;
            IsDefineShow = true;
        }

        /// <summary>
        /// Optional icon reference that is passed through unchanged as "imageIcon" when non-empty;
        /// unlike ImageKey, it is not reshaped into a file name.
        /// </summary>
        [SimpleProperty]
        public string ImageIcon { get; set; }

        /// <summary>
        /// Re-declares the base property only to attach SimpleProperty and DefaultValue(2005);
        /// reads and writes go straight to the base value.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(2005)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 是否合并提交数据
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsMergeCommitData { get; set; }

        /// <summary>
        /// 该工具栏按钮是否自定义显示
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IsDefineShow { get; set; }

        public override JSON.JSONObject CreateWebControl()
        {
            var control = base.CreateWebControl();

            control.Put("xtype", "button");
            control.Put("id", this.Key);
            control.Put("showTitle", this.IsShowTitle);
            // Validation can be switched on from two sources: a Save click action found by
            // SetButtonAttribute, or CommitValidation below. Both write true, so either one is
            // enough.
            SetButtonAttribute(control);
            if (this.CommitValidation)
            {
                control.Put("validation", true);
            }
            string strTooltip = this.ToolTip;
            string strCaption = this.Caption;
            // "text" is first written with the raw caption; a non-empty caption is written again
            // with every '&' removed, so "&Save" becomes "Save".
            control.Put("text", strCaption);

            if (!StringUtils.IsEmpty(strCaption))
            {
                control.Put("text", strCaption.Replace("&", ""));
            }
            // "tooltipType" is always "title", but "tooltip" is written only when ToolTip is
            // non-empty.
            control.Put("tooltipType", "title");
            if (!StringUtils.IsEmpty(strTooltip))
            {
                control.Put("tooltip", strTooltip);
            }

            // Visibility comes from the InitialLoadVisible extended value, not from Visible.
            control.Put("visible", GetVisibleExtValue(Core.Enums.BOSEnums.Enu_VisibleExtIndex.InitialLoadVisible));
            if (this.Enabled == 0)
            {
                control.Put("disabled", true);
            }
            // The first three characters of ImageKey are dropped and ".gif" is added, so "btnSave"
            // gives "Save.gif". Keys of three characters or fewer produce no "icon".
            if (!StringUtils.IsEmpty(this.ImageKey) && this.ImageKey.Length > 3)
            {
                string iconCls = string.Format("{0}.gif", this.ImageKey.Substring(3));
                control.Put("icon", iconCls);
            }
            if (!StringUtils.IsEmpty(this.ImageIcon))
            {
                control.Put("imageIcon", ImageIcon);
            }
            if (!StringUtils.IsEmpty(this.BorderWidth))
            {
                control.Put("borderwidth", this.BorderWidth);
            }
            control.Put("showprocessbar", this.ShowProcessBar);
            // ProcessBarMsg is checked for null before ToString, and an empty text adds no
            // "processbarmsg".
            if (this.ProcessBarMsg != null && !StringUtils.IsEmpty(this.ProcessBarMsg.ToString()))
            {
                control.Put("processbarmsg", this.ProcessBarMsg.ToString());
            }

            //标识附件快速上传按钮
            if (OperationId == FormOperation.Operation_EntityAttachFastUpload || OperationId == FormOperation.Operation_AttachFastUpload)
            {
                control.Put("isopenfiledialog", true);
            }

            //标识云智家宇宙按钮
            if (OperationId == FormOperation.Operation_VelvaLiaCosmic)
            {
                control.Put("isrightfloat", true);
                control.Put("showicon", true);
                control.Put("toolbarshowicon", true);
                control.Put("icon", "tbtn_velvaliacosmic.png"); // 云智家宇宙按钮前端的icon

                // 页面工具栏云智家宇宙工具条，鼠标hover未显示提示信息
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strTooltip))
                {
                    control.Put("tooltip", ResManager.LoadKDString("协同云", "00215199000006743", SubSystemType.BOS)); // 显式设置提示信息为：协同云
                }
            }

            // IsMergeCommitData and IsDefineShow are emitted only when true; the client sees false
            // only as a missing key.
            if (this.IsMergeCommitData)
            {
                //标识合并提交数据
                control.Put("isMergeCommitData", IsMergeCommitData);
            }

            if (IsDefineShow)
            {
                //标识该工具栏按钮是否自定义显示
                control.Put("isdefineshow", IsDefineShow);
            }

            CreateChildMenu(control);
            return control;
        }

        /// <summary>
        /// Scans the click actions for one whose ActionId is 23 and whose first parameter equals
        /// "Save", ignoring case; each match puts "validation": true. A null ClickActions list adds
        /// nothing.
        /// </summary>
        private void SetButtonAttribute(JSON.JSONObject toolCommand)
        {
            if (ClickActions == null)
                return;
            foreach (FormBusinessService service in ClickActions)
            {
                if (service.ActionId == 23 && service.GetParameters().Length > 0 && StringUtils.EqualsIgnoreCase(service.GetParameters()[0], "Save"))
                {
                    toolCommand.Put("validation", true);
                }
            }
        }

        /// <summary>
        /// 如果有子菜单项，需要创建子菜单项对象
        /// </summary>
        private void CreateChildMenu(JSON.JSONObject xButton)
        {

            // Children are copied into a new list before sorting with BarItemComparer, so the
            // element's own child list keeps its order.
            List<BarItem> lstChildren = new List<BarItem>(GetChildren());
            lstChildren.Sort(new BarItemComparer());

            if (lstChildren != null)
            {
                foreach (BarItem commandItem in lstChildren)
                {
                    // Each child renders itself through its own CreateWebControl, so nested
                    // buttons build their own menus recursively.
                    JSON.JSONObject xItem = commandItem.CreateWebControl();
                    // The "menu" object is created on the first child only, so a button without
                    // children has no "menu" key.
                    JSON.JSONObject menu = xButton.Get("menu") as JSON.JSONObject;
                    if (menu == null)
                    {
                        menu = new JSON.JSONObject();
                        xButton.Put("menu", menu);
                    }
                    AddItemToParent(menu, xItem);
                }
            }
        }
    }
}
