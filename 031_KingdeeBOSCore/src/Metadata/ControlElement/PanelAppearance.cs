/*
 * Describes a generic panel container. CreateControl sends it to the client as a borderless panel
 * with caption, background image and image show style, using DesignHeight as the height in design
 * mode when it is positive. Check runs the base metadata checks and then CheckPanelCtrlDock. That
 * method looks at the controls placed in this panel in the first layout and adds warnings for
 * edge-docked controls with no fill-docked control, and for two or more controls sharing one dock
 * value.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Attachment;
using System.ComponentModel;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Objects.Attachment;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
	/// <summary>
	/// 容器外观定义类
	/// </summary>
	[Serializable]
	public class PanelAppearance : ContainerAppearance
	{
        public PanelAppearance()
            : this("")
        {
        }

        public PanelAppearance(string key)
			: base(key)
		{
            // Panel default type; AttachmentListAppearance and ColPagerAppearance overwrite it in
            // their own constructors, which run after this one.
            this.ElementType = 1012;

            // Starts as an empty string, so CreateControl sends "" for the background image unless
            // a value is set later.
            this.BackGroundImage = "";
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(1012)]
        [SimpleProperty()]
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
        /// 设计态布局上传高度
        /// </summary>
        public int DesignHeight { get; set; }

        #region 校验相关

        /// <summary>
        /// 元数据元素检查，检查成功返回空
        /// </summary>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId,
            List<Metadata.ElementMetadata.ElementProperty> propertys, ISV isv)
        {
            // The base result may be null; CheckPanelCtrlDock then creates one, so this method
            // returns a result object rather than null.
            var checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            checkResult = CheckPanelCtrlDock(metadata, checkResult);
            return checkResult;
        }

        /// <summary>
        /// 检查控件停靠属性是否正确
        /// </summary>
        public PropertyCheckResult CheckPanelCtrlDock(AbstractBusinessMetadata metadata, PropertyCheckResult checkResult)
        {
            // Expects metadata to be a FormMetadata with at least one layout info. Children are
            // the ControlAppearance entries of the first layout whose Container equals this Key,
            // ignoring case.
            if (checkResult == null)
            {
                checkResult = new PropertyCheckResult();
            }
            //获取容器内控件实体
            var childCtrl = ((FormMetadata)metadata).LayoutInfos[0].Appearances.Where(t => (t is ControlAppearance) &&
                StringUtils.EqualsIgnoreCase(((ControlAppearance)t).Container, this.Key)).ToList();

            //先检查停靠属性不为“充满”的控件是否都存在停靠充满的控件
            if (childCtrl.Any(t => CheckRoundDock(((ControlAppearance)t)))
                && !childCtrl.Any(t => ((ControlAppearance)t).Dock == 5))
            {
                // Dock 1 to 4 are top, bottom, left and right, and 5 is fill, as getDockName
                // shows. For example, children docked 1 and 3 with none docked 5 give one warning,
                // and adding a child docked 5 removes it.
                var errorMsg = string.Format(ResManager.LoadKDString("标识为“{0}”的容器存在一个以上停靠为“上/下/左/右”的控件，却没有停靠为“充满”的控件，请修改控件的停靠属性。", "002024030028362", SubSystemType.WEB), this.Key);
                PropertyCheckResultRow checkResultRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, errorMsg);
                SetCheckResultSource(metadata, "Dock", ResManager.LoadKDString("停靠", "002024030028363", SubSystemType.WEB), ref checkResultRow);
                checkResult.Add(checkResultRow);
            }

            // Keeps only dock groups with a positive value and two or more members. Each such
            // group gives one warning listing its members' string forms joined by commas; for
            // example, two children docked 2 warn once, for the bottom edge. Dock 0 never warns
            // here.
            var panelCtrlsGroupByDock = childCtrl.GroupBy(t => ((ControlAppearance)t).Dock).Where(t => t.Key > 0 && t.Count() > 1).ToList();
            foreach (var appearances in panelCtrlsGroupByDock)
            {
                var dock = getDockName(appearances.Key);
                var allCtrlAppearance = string.Join(",",appearances); 
                var errorMsg = string.Format(ResManager.LoadKDString("标识为“{0}”的容器存在两个以上停靠为“{1}”的控件“{2}”，请修改控件的停靠属性。", "002024030028364", SubSystemType.WEB), this.Key, dock, allCtrlAppearance);
                PropertyCheckResultRow checkResultRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, errorMsg);
                SetCheckResultSource(metadata, "Dock", ResManager.LoadKDString("停靠", "002024030028363", SubSystemType.WEB), ref checkResultRow);
                checkResult.Add(checkResultRow);
            }
            return checkResult;
        }

        private bool CheckRoundDock(ControlAppearance t)
        {
            if (t.Dock == 1 || t.Dock == 2 || t.Dock == 3 || t.Dock == 4)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the localized name for dock 1 to 5 and an empty string for any other value.
        /// </summary>
        private string getDockName(int dock)
        {

            if (dock == 1)
            {
                return ResManager.LoadKDString("上", "002057030011290", SubSystemType.WEB);
            }
            else if (dock == 2)
            {
                return ResManager.LoadKDString("下", "002057030011293", SubSystemType.WEB);
            }
            else if (dock == 3)
            {
                return ResManager.LoadKDString("左", "002057030011284", SubSystemType.WEB);
            }
            else if (dock == 4)
            {
                return ResManager.LoadKDString("右", "002057030011287", SubSystemType.WEB);
            }
            else if (dock == 5)
            {
                return ResManager.LoadKDString("充满", "002057030009727", SubSystemType.WEB);
            }
            return "";

            
        }
        #endregion

        #region 生成客户端数据

        /// <summary>
        /// 创建控件，成功返回控件json模型，否则返回null
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();
            // DesignHeight applies only in design mode and only when positive; otherwise the
            // height stays as the base JSON has it.
            if (this.Design && this.DesignHeight > 0)
            {
                control.Put("height", this.DesignHeight);
            }
            // Set after the base JSON, so it replaces any base xtype; derived CreateControl
            // methods such as ColPagerAppearance's overwrite it again.
            control.Put("xtype", "panel");
            control.Put("title", this.Caption.ToString());
            //container面板不需要边框 
            control.Put("border", false);
            control.Put("backgroundimage", this.BackGroundImage);
            control.Put("ImageShowStyle",this.ImageShowStyle);

            return control;
        }
        /// <summary>
        /// 背景图片
        /// </summary>
        [DefaultValue("")]
        [SimpleProperty()]
        public string BackGroundImage { get; set; }

        /// <summary>
        /// 图片显示方式
        /// </summary>
        [SimpleProperty()]
        public int ImageShowStyle { get; set; }

        #endregion
    }
}
