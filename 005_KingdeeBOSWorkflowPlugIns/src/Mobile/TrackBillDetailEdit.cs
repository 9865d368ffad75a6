/*
 * Bill detail page opened for tracking a workflow. LoadTabMenuInPage builds extension-operation
 * menu items from the provider's extension dictionary and applies the TRACK visibility rules. It
 * then serializes the result into the tab menu control's bottom-menu property and loads the
 * approval route path. Clicking one of three extension labels opens the form of the extension
 * operation whose seq matches that label. That form gets the provider's current bill, assignment
 * and filter data.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("移动联查单据详情")]
    [HotUpdate]
    public class TrackBillDetailEdit : BillDetailBasePlugIn
    {
        protected override void LoadTabMenuInPage()
        {
            base.LoadTabMenuInPage();
            // TabMenuValue receives the created and visibility-filtered items. BuildMoreMenus
            // fills TabMenuList from it, and only TabMenuList is serialized.
            List<BaseTabMenu> TabMenuValue = new List<BaseTabMenu>();
            MobWorkflowBillDetailProvider.CreateExtOpMenu(BillDetailProvider.BillDetail, BillDetailProvider.ExtOpDict, TabMenuValue);
            MobWorkflowBillDetailProvider.SetExtOpMenuVisibility(MobApprovalExtOpVisibility.TRACK, BillDetailProvider.ExtOpDict, TabMenuValue);
            List<BaseTabMenu> TabMenuList=new List<BaseTabMenu>();
            BillDetailUtils.BuildMoreMenus(TabMenuList, TabMenuValue, null);

            MobWorkflowBillDetailProvider.SetExtOpArea(View, MobApprovalExtOpVisibility.TRACK, BillDetailProvider.ExtOpDict);

            JSONArray TabMenuArray = ParseToJSONArray(TabMenuList);

            // The JSON goes into the extBottomMenuValue custom property of the tab menu field.
            View.GetControl("FTABMENUFIELD").SetCustomPropertyValue("extBottomMenuValue", TabMenuArray);

            // The route path is loaded after the menus, for the current bill form id and key
            // value.
            BillDetailProvider.LoadApprovalRoutePathhByKeyValue(BillDetailProvider.BillFormId, BillDetailProvider.BillKeyValue);
        }

        public override void LabelClick(LabelClickEventArgs e)
        {
            base.LabelClick(e);
            // Labels 1 to 3 map to the seq strings "1" to "3"; any other label gets only the base
            // handling.
            switch (e.Key)
            {
                case "FEXTENDLABLE1":
                    {
                        ShowExtForm("1");
                        break;
                    }
                case "FEXTENDLABLE2":
                    {
                        ShowExtForm("2");
                        break;
                    }
                case "FEXTENDLABLE3":
                    {
                        ShowExtForm("3");
                        break;
                    }
            }
        }

        public void ShowExtForm(string seq)
        {
            MobileShowParameter mobileShowParameter = new MobileShowParameter();
            // The parameter name depends on IsRunningOrCompletedOrInstId: the instance-id key if
            // true, else the assign-id key. The value is AssignPkValue either way.
            mobileShowParameter.CustomParams.Add(BillDetailProvider.IsRunningOrCompletedOrInstId ? BillDetailProvider.InstIdKey : BillDetailProvider.AssignIdKey, BillDetailProvider.AssignPkValue);
            mobileShowParameter.CustomParams.Add("ListFormId", BillDetailProvider.ListFormId);
            mobileShowParameter.CustomParams.Add("BillName", BillDetailProvider.BillName);
            MobileHelper.SetFilterParameter(BillDetailProvider.FilterData, mobileShowParameter);
            if (BillDetailProvider.ExtOpDict.Count > 0 && !ListUtils.IsEmpty((IEnumerable<JSONObject>)BillDetailProvider.ExtOpDict.Values))
            {
                // The first entry whose seq converts to the same text wins. For example, a seq
                // stored as the number 2 gives "2" and matches label 2. With no match or an empty
                // dictionary, no form opens.
                JSONObject jSONObject = BillDetailProvider.ExtOpDict.Values.FirstOrDefault((JSONObject x) => x.ContainsKey("seq") && (object)x["seq"] != null && Convert.ToString(x["seq"]) == seq);
                if (jSONObject != null)
                {
                    MobWorkflowBillDetailProvider.SetExtOpMobileShowParameter(BillDetailProvider.BillDetail, jSONObject, mobileShowParameter, BillDetailProvider.BillFormId, BillDetailProvider.View);
                    base.View.ShowForm(mobileShowParameter, ExtOpBackAction);
                }
            }
        }

        protected JSONArray ParseToJSONArray(List<BaseTabMenu> TabMenuValue)
        {
            JSONArray TabMenu = new JSONArray();
            // Null or empty input gives an empty array.
            if (TabMenuValue != null && TabMenuValue.Count > 0)
            {
                for (int i = 0; i < TabMenuValue.Count; i++)
                {
                    BaseTabMenu tabMenu = TabMenuValue[i];
                    // Each top-level entry carries key, icon, name and menuPosition. Font color
                    // defaults to "#000" and back color defaults to empty. Validation is added
                    // only when CommitValidation is true, so otherwise it is absent rather than
                    // false.
                    JSONObject MenuDict = new JSONObject();
                    MenuDict.Add("key", tabMenu.Key);
                    MenuDict.Add("icon", tabMenu.Icon);
                    MenuDict.Add("fontcolor", string.IsNullOrEmpty(tabMenu.TextColor) ? "#000" : tabMenu.TextColor);
                    MenuDict.Add("backcolor", string.IsNullOrEmpty(tabMenu.BackColor) ? "" : tabMenu.BackColor);
                    if (tabMenu.CommitValidation)
                    {
                        MenuDict.Add("validation", value: true);
                    }

                    MenuDict.Add("menuPosition", tabMenu.MenuPosition);
                    MenuDict.Add("name", tabMenu.Caption.ToString());
                    // The match is case-sensitive. A "view" item becomes a group whose sub_button
                    // array holds its children; anything else becomes a plain click item.
                    if (tabMenu.Type.Equals("view"))
                    {
                        MenuDict.Add("type", "view");
                        JSONArray JsonSubBtns = new JSONArray();
                        MenuDict.Add("sub_button", JsonSubBtns);
                        for (int j = 0; j < tabMenu.sub_button.Count; j++)
                        {
                            BaseTabMenu subButton = tabMenu.sub_button[j];
                            // Sub-buttons carry key, icon, name and font color and are always
                            // click type, with no back color or menu position.
                            JSONObject subMenuDict = new JSONObject();
                            subMenuDict.Add("key", subButton.Key);
                            subMenuDict.Add("icon", subButton.Icon);
                            subMenuDict.Add("fontcolor", string.IsNullOrEmpty(subButton.TextColor) ? "#000" : subButton.TextColor);
                            subMenuDict.Add("name", subButton.Caption.ToString());
                            subMenuDict.Add("type", "click");
                            if (subButton.CommitValidation)
                            {
                                subMenuDict.Add("validation", value: true);
                            }

                            JsonSubBtns.Add(subMenuDict);
                        }
                    }
                    else
                    {
                        MenuDict.Add("type", "click");
                    }

                    TabMenu.Add(MenuDict);
                }
            }

            return TabMenu;
        }
    }
}
