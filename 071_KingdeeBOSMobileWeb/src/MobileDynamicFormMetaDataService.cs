/*
 * Extends the dynamic form metadata service so that it returns JSON for mobile bill forms. The
 * list payload is built from the mobile form's list layout through web form builder plug-ins, and
 * the form payload is built on the base metadata. Both payloads add settings from the form's
 * MobileBillFormAppearance and require the layout to have one. The private helpers each read that
 * appearance again and add a menu control only when the menu exists. The preview variant adds the
 * bill form id, the preview primary key and a map from proxy fields to the fields they control.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.DynamicForm;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Web
{
    /// <summary>
    /// 移动端动态单据附加逻辑
    /// </summary>
    public class MobileDynamicFormMetaDataService : DynamicFormMetaDataService
    {
        /// <summary>
        /// 取移动端列表界面数据包
        /// </summary>
        /// <returns>json对象</returns>
        public override JSONObject GetListMetadata()
        {
            // The list payload needs a MobileBillFormAppearance, and a layout of any other kind
            // raises a KDException naming the form id.
            FormAppearance appearance = FormMetaData.GetLayoutInfo().GetFormAppearance();
            MobileBillFormAppearance appearance2 = appearance as MobileBillFormAppearance;
            if (appearance2 == null)
            {
                throw new KDException("MobileBos", string.Format(ResManager.LoadKDString("未找到({0})对应的移动端表单！", "00215432000005514", SubSystemType.BOS, new object[0]), this.FormMetaData.Id));
            }
            // This is a direct cast, so a business form that is not a MobileBillForm throws
            // InvalidCastException here.
            MobileBillForm form = (MobileBillForm)base.FormMetaData.BusinessInfo.GetForm();
            LayoutInfo listLayoutInfo = form.ListLayoutInfo;
            DynamicWebFormBuilderPlugInProxy proxy = new DynamicWebFormBuilderPlugInProxy();
            List<AbstractDynamicWebFormBuilderPlugIn> plugIns = base.FormMetaData.BusinessInfo.GetForm().CreateWebFormBuilderPlugIns();
            AbstractDynamicWebFormBuilderPlugIn[] current = plugIns.ToArray();
            // Each plug-in receives the list layout, not the form layout, before it is registered,
            // so the builder and the plug-ins work on the same layout.
            foreach (AbstractDynamicWebFormBuilderPlugIn plugIn in current)
            {
                plugIn.SetContext(this.Context, this.FormMetaData, listLayoutInfo);
            }
            proxy.RegisterPlugIns(plugIns);
            ExtUIBuilder builder = new ExtUIBuilder(listLayoutInfo, proxy);
            JSONObject result = new JSONObject();
            result.Put("billMetaData", builder.CreateWebForm());
            result.Put("billTitle", this.FormMetaData.GetLayoutInfo().Caption);
            result.Put("layoutType", appearance2.LayoutType);
            // On the list payload the "topmenuMetaData" key comes from ListTopMenu. The long-press
            // menu is added only here, not in GetFormMetaData.
            GetListTopMenuMeta(result);
            GetSlideMenuMeta(result);
            GetLongClickMenuMeta(result);
            JSONObject rect = new JSONObject();
            // Width and height are cast to int, so any fractional part is dropped.
            rect.Put("width", (int)appearance.Width);
            rect.Put("height", (int)appearance.Height);
            result.Put("billRect", rect);
            return result;
        }

        /// <summary>
        /// 取得表单数据包
        /// </summary>
        /// <param name="layoutID"></param>
        /// <param name="parentPageId"></param>
        /// <returns></returns>
        public override JSONObject GetFormMetaData(string layoutID, string parentPageId = "")
        {
            // The base payload is built before the appearance check, so that base work is done
            // even when the method then throws for a non-mobile layout.
            JSONObject result = base.GetFormMetaData(layoutID, parentPageId);
            MobileBillFormAppearance appearance = base.FormMetaData.GetLayoutInfo().GetFormAppearance() as MobileBillFormAppearance;
            if (appearance == null)
            {
                throw new KDException("MobileBos", string.Format(ResManager.LoadKDString("未找到({0})对应的移动端表单！", "00215432000005514", SubSystemType.BOS, new object[0]), this.FormMetaData.Id));
            }
            // The four optional visual settings are added only when they have text. The four
            // settings that follow are always written.
            if (!StringUtils.IsEmpty(appearance.BackGroundImage))
            {
                result.Put("backgroundimage", appearance.BackGroundImage);
            }
            if (!StringUtils.IsEmpty(appearance.TopMenuColor))
            {
                result.Put("topMenuColor", appearance.TopMenuColor);
            }
            if (!StringUtils.IsEmpty(appearance.TopMenuImage))
            {
                result.Put("topMenuImage", appearance.TopMenuImage);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(appearance.AcceptButton))
            {
                result.Put("acceptButton", appearance.AcceptButton);
            }
            result.Put("customscreenratio", appearance.CustomScreenRatio);
            result.Put("layoutType", appearance.LayoutType);
            result.Put("pagePullRefreshEvent", appearance.PagePullRefreshEvent);
            result.Put("showFloatBar", appearance.ShowFloatBar);
            GetSlideMenuMeta(result);
            // On the form payload "topmenuMetaData" comes from TopMenu, the key GetListMetadata
            // fills from ListTopMenu.
            GetTopMenuMeta(result);
            return result;
        }

        /// <summary>
        /// 获取预览的表单信息，因为扫码预览不知道bill的id，只知道billsformid
        /// </summary>
        /// <param name="layoutID"></param>
        /// <param name="parentPageId"></param>
        /// <returns></returns>
        public JSONObject GetFormMetaData4Preview(string layoutID, string parentPageId = "")
        {
            // The virtual GetFormMetaData is called on this instance, so the preview payload
            // contains every mobile key that method adds.
            JSONObject result = this.GetFormMetaData(layoutID, parentPageId);
            MobileBillForm form = base.FormMetaData.BusinessInfo.GetForm() as MobileBillForm;
            result.Put("billFormId", form.BillFormId);
            result.Put("previewBillPkId", form.PreviewBillPkId);

            //获取表单中 代理字段的映射信息
            List<Element> eles = base.FormMetaData.BusinessInfo.Elements;
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            // Each MobileProxyField adds one entry, so a proxy field whose Key is A and whose
            // ControlFieldKey is B yields "A": "B". A repeated Key makes Dictionary.Add throw
            // ArgumentException.
            foreach (Element ele in eles)
            {
                if (ele is MobileProxyField)
                {
                    fieldMap.Add(ele.Key, (ele as MobileProxyField).ControlFieldKey);
                }
            }
            result.Put("fieldsMap", fieldMap);
            return result;
        }

        /// <summary>
        /// Like the other menu helpers, this one does nothing when the appearance is not mobile or
        /// the menu is unset. Otherwise it stores the control JSON from CreateWebControl under a
        /// fixed key, passing it through CreateControlEventArgs with a null first argument.
        /// </summary>
        private void GetSlideMenuMeta(JSONObject meta)
        {
            MobileBillFormAppearance appearance = FormMetaData.GetLayoutInfo().GetFormAppearance() as MobileBillFormAppearance;
            if (appearance != null)
            {
                var slidemenu = appearance.SlideMenu;
                if (slidemenu != null)
                {
                    var json = slidemenu.CreateWebControl();
                    var e = new CreateControlEventArgs(null, json);
                    meta.Put("slidemenuMetaData", e.Control);
                }
            }
        }

        private void GetTopMenuMeta(JSONObject meta)
        {
            MobileBillFormAppearance appearance = FormMetaData.GetLayoutInfo().GetFormAppearance() as MobileBillFormAppearance;
            if (appearance != null)
            {
                var topmenu = appearance.TopMenu;
                if (topmenu != null)
                {
                    var json = topmenu.CreateWebControl();
                    var e = new CreateControlEventArgs(null, json);
                    meta.Put("topmenuMetaData", e.Control);
                }
            }
        }

        /// <summary>
        /// This helper writes the same "topmenuMetaData" key as GetTopMenuMeta, so if both ran on
        /// one payload the second would replace the first.
        /// </summary>
        private void GetListTopMenuMeta(JSONObject meta)
        {
            MobileBillFormAppearance appearance = FormMetaData.GetLayoutInfo().GetFormAppearance() as MobileBillFormAppearance;
            if (appearance != null)
            {
                var topmenu = appearance.ListTopMenu;
                if (topmenu != null)
                {
                    var json = topmenu.CreateWebControl();
                    var e = new CreateControlEventArgs(null, json);
                    meta.Put("topmenuMetaData", e.Control);
                }
            }
        }

        private void GetLongClickMenuMeta(JSONObject meta)
        {
            MobileBillFormAppearance appearance = FormMetaData.GetLayoutInfo().GetFormAppearance() as MobileBillFormAppearance;
            if (appearance != null)
            {
                var longClickMenu = appearance.LongClickMenu;
                if (longClickMenu != null)
                {
                    var json = longClickMenu.CreateWebControl();
                    var e = new CreateControlEventArgs(null, json);
                    meta.Put("listlongclickmenuMetaData", e.Control);
                }
            }
        }
    }
}
