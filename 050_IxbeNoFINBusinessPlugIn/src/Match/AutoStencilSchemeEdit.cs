/*
 * Drives a dialog for saving reusable auto-match schemes, each holding the selected settlement
 * organisations, their contact units and currencies, plus the chosen match schemes. Schemes are
 * rows of the filter-scheme form for the current form id, loaded into filterSchemeList and shown
 * as leaves under a single root in the FSchemeList tree. Clicking a leaf copies the scheme's XML
 * into the entry grids, while the toolbar serialises the grids back into XML and saves, opens a
 * save-as or edit dialog, resets, or deletes. schemeModel is the currently selected scheme, shared
 * by all these handlers. _nextEntrySchemeId mirrors the per-user "open with this scheme next time"
 * parameter.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// Filter plug-in whose state lives in the fields below and is driven by the form's initialise,
    /// bind, tree-click and toolbar events.
    /// </summary>
    [Description("向导核销方案")]
    public class AutoStencilSchemeEdit : AbstractCommonFilterPlugIn
    {
        #region Params
        /// <summary>
        /// Id of the hosting form; it scopes the scheme query and forms the user-parameter key
        /// "AutoMatch_" + formId.
        /// </summary>
        public string formId;
        /// <summary>
        /// In-memory copy of the schemes this user may see, kept in the same order and with the
        /// same ids as the tree leaves.
        /// </summary>
        public List<FilterScheme> filterSchemeList = new List<FilterScheme>();
        /// <summary>
        /// Scheme currently shown in the grids, or null when nothing is selected. It is set by
        /// SetDataEntry and the dialog callbacks, and read by save, edit, delete and clear.
        /// </summary>
        public FilterScheme schemeModel;

        /// <summary>
        /// Dynamic type of the filter-scheme form, resolved once in LoadSchemeList and used by
        /// GetNewFilterScheme to create empty scheme objects.
        /// </summary>
        protected DynamicObjectType filterSchemeDynamicType;
        /// <summary>
        /// Toolbar item keys compared against BarItemKey in ToolBarItemClick; GetNewFilterScheme
        /// also uses them to tell save from save-as.
        /// </summary>
        public const string SaveToolButton = "SaveScheme";
        public const string SaveAsToolButton = "SaveAsScheme";
        public const string ClearToolButton = "ClearScheme";
        public const string DeleteToolButton = "DeleteScheme";
        public const string EditToolButton = "editScheme";
        /// <summary>
        /// Id stored as this user's next-entry scheme, or empty when none is set. It is compared
        /// with scheme ids to drive the Fchkscheme checkbox.
        /// </summary>
        public string _nextEntrySchemeId = "";
        /// <summary>
        /// Field key of the checkbox saying whether the shown scheme should open next time.
        /// </summary>
        public string chkscheme = "Fchkscheme";
        #endregion

        #region Implementation of PlugIn

        /// <summary>
        /// 界面初始化
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Order matters here: formId must be set before LoadSchemeList queries by it, and the
            // list must be filled before TreeBinderData builds nodes from it.
            base.OnInitialize(e);
            formId = this.View.BillBusinessInfo.GetForm().Id;
            LoadSchemeList();
            TreeBinderData();
        }

        /// <summary>
        /// 绑定数据前
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // The platform stores the next-entry scheme per user under a key built from the form
            // id. When that value is present, the grids are filled from it and the matching tree
            // leaf is selected.
            string schemeId = UserParamterServiceHelper.GetNextEntrySchemeId(Context, "AutoMatch_" + formId);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId))
            {
                _nextEntrySchemeId = schemeId;
                SetDataEntry(schemeId);
                TreeView tree = this.View.GetControl<TreeView>("FSchemeList");
                tree.Select(schemeId);
            }
        }


        /// <summary>
        /// 树形结构点击
        /// </summary>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // The clicked node id is looked up in filterSchemeList. The root node "0" matches no
            // scheme, so clicking it resets the grids and clears schemeModel.
            SetDataEntry(e.NodeId);
        }

        /// <summary>
        /// 工具栏点击事件
        /// </summary>
        public override void ToolBarItemClick(BarItemClickEventArgs e)
        {
            // Keys not listed here are ignored by this handler.
            switch (e.BarItemKey)
            {
                case SaveToolButton:
                    SaveScheme();
                    break;
                case SaveAsToolButton:
                    InsertScheme();
                    break;
                case ClearToolButton:
                    ClearScheme();
                    break;
                case EditToolButton:
                    UpdateScheme();
                    break;
                case DeleteToolButton:
                    DeleteScheme();
                    break;
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 保存方案
        /// </summary>
        protected virtual void SaveScheme()
        {
            //单据自动匹配方案新增、修改点击【保存】时，校验保存的数据。
            schemeModel = GetNewFilterScheme(SaveToolButton);
            // GetNewFilterScheme returns schemeModel itself when one is selected, so the grid
            // contents are already written into its Scheme. A scheme with an id is saved in place
            // only when it is private or owned by the current user.
            if (!ObjectUtils.IsNullOrEmpty(schemeModel.Id) && (!schemeModel.IsShare ||
               schemeModel.UserId == Context.UserId))
            {
                // The saved object comes back from the service and is wrapped again.
                // RecoverFilterScheme then swaps it into the list at the position of the entry
                // with the same id.
                DynamicObject result = BusinessDataServiceHelper.Save(Context, schemeModel.DataEntity);
                FilterScheme filterSchemePojo = new FilterScheme(result);
                UpdateNextEntryScheme();
                RecoverFilterScheme(filterSchemePojo);
                this.View.ShowMessage(ResManager.LoadKDString("方案保存成功！", "002130030007360", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeModel.Id))
            {
                // The scheme has an id but is shared by another user. Yes saves the grid contents
                // as a new scheme through the save-as dialog; No only records the next-entry
                // choice and leaves the stored scheme untouched.
                this.View.ShowMessage(ResManager.LoadKDString("非本人创建方案,只能标识是否下次以此方案进入,是否新增方案！", "0032904030040844", SubSystemType.BOS, new object[0]), MessageBoxOptions.YesNo, result =>
                {
                    if (result.Equals(MessageBoxResult.Yes))
                    {
                        InsertScheme();
                    }
                    else
                    {
                        UpdateNextEntryScheme();
                        this.View.ShowMessage(ResManager.LoadKDString("方案保存成功！", "002130030007360", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    }
                });
            }
            else
            {
                // No id means nothing is selected yet, so saving falls through to the save-as
                // dialog.
                InsertScheme();
            }
        }

        /// <summary>
        /// 新增方案界面
        /// </summary>
        protected virtual void InsertScheme()
        {
            // Always builds a fresh scheme owned by the current user, even when one is selected,
            // so the original is never overwritten. An empty organisation selection throws before
            // the dialog opens.
            FilterScheme newScheme = GetNewFilterScheme(SaveAsToolButton);

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = View.PageId;
            // Both the new scheme and the current list go to the dialog, which returns the scheme
            // to store in ReturnData. Any other return value, including cancel, leaves everything
            // unchanged.
            param.FormId = "ARAP_FilterSchemeSaveAs";
            param.CustomComplexParams.Add("FschemeModel", newScheme);
            param.CustomComplexParams.Add("FSchemeList", filterSchemeList);
            View.ShowForm(param, delegate (FormResult result)
            {
                object returnDate = result.ReturnData;
                if (returnDate != null && returnDate is FilterScheme)
                {
                    schemeModel = (FilterScheme)returnDate;
                    // The scheme is saved before the next-entry flag is updated, because
                    // UpdateNextEntryScheme reads schemeModel.Id and a new scheme gets its id from
                    // this save.
                    DynamicObject ret = BusinessDataServiceHelper.Save(Context, schemeModel.DataEntity);
                    FilterScheme filterSchemePojo = new FilterScheme(ret);
                    UpdateNextEntryScheme();
                    BuildExtendName(filterSchemePojo);
                    filterSchemeList.Add(filterSchemePojo);
                    TreeView tree = this.View.GetControl<TreeView>("FSchemeList");
                    TreeNode node = new TreeNode();
                    node.children = new List<TreeNode>();
                    node.id = filterSchemePojo.Id;
                    // New leaves hang under the root node "0" built in TreeBinderData. Their text
                    // repeats the name-plus-suffix format used there so that tree labels match.
                    node.parentid = "0";
                    node.cls = "leaf";
                    node.text = filterSchemePojo.SchemeName + filterSchemePojo.SchemeExtendName;
                    tree.AddNode(node);
                    tree.Select(node.id);
                }
            });
        }

        /// <summary>
        /// 修改方案方法
        /// </summary>
        protected virtual void UpdateScheme()
        {
            // Editing needs a selected scheme and is refused for another user's shared scheme,
            // matching the ownership rule used in SaveScheme.
            if (schemeModel == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择修改方案！", "0033074000024633", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                return;
            }

            if (schemeModel.IsShare && schemeModel.UserId != Context.UserId)
            {
                this.View.ShowMessage(ResManager.LoadKDString("不允许修改他人共享方案。", "002130030026941", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                return;
            }
            string title = ResManager.LoadKDString("过滤方案修改", "0033074000024637", SubSystemType.FIN, new object[0]);
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = View.PageId;
            param.FormId = "ARAP_FilterSchemeSaveAs";
            // Unlike InsertScheme, the selected scheme object itself is passed, together with a
            // title for the dialog. The dialog edits that scheme rather than creating a new one.
            param.CustomComplexParams.Add("FschemeModel", schemeModel);
            param.CustomComplexParams.Add("FSchemeList", filterSchemeList);
            param.CustomComplexParams.Add("FSchemeTitle", title);

            View.ShowForm(param, delegate (FormResult result)
            {
                object returnDate = result.ReturnData;
                if (returnDate != null)
                {
                    if (returnDate is FilterScheme)
                    {
                        schemeModel = (FilterScheme)returnDate;
                        DynamicObject ret = BusinessDataServiceHelper.Save(Context, schemeModel.DataEntity);
                        FilterScheme filterSchemePojo = new FilterScheme(ret);
                        // The share suffix is only built when the edited scheme is shared and has
                        // no suffix yet. A suffix already present on the returned object is kept.
                        if (filterSchemePojo.IsShare && ObjectUtils.IsNullOrEmpty(filterSchemePojo.SchemeExtendName))
                        {
                            BuildExtendName(filterSchemePojo);
                        }

                        // Replaces the list entry in place and relabels the existing tree node
                        // with the same id. The next-entry parameter is not touched on this path.
                        RecoverFilterScheme(filterSchemePojo);
                        TreeView tree = this.View.GetControl<TreeView>("FSchemeList");
                        TreeNode node = new TreeNode();
                        node.children = new List<TreeNode>();
                        node.id = filterSchemePojo.Id;
                        node.parentid = "0";
                        node.cls = "leaf";
                        node.text = filterSchemePojo.SchemeName + filterSchemePojo.SchemeExtendName;
                        tree.RefreshNode(node.id, node);
                    }
                }
            });
        }

        /// <summary>
        /// 删除方案方法
        /// </summary>
        protected virtual void DeleteScheme()
        {
            // With nothing selected, delete does nothing and shows no message.
            if (schemeModel == null)
            {
                return;
            }

            //确认提示阻断
            View.ShowMessage(ResManager.LoadKDString("是否确认删除该方案？", "002130030015619", SubSystemType.BOS, new object[0]), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
            {
                if (result.Equals(MessageBoxResult.Yes))
                {
                    // The comparison is made before deleting, while schemeModel.Id is still known
                    // to match. If the deleted scheme was the next-entry scheme, the stored user
                    // parameter and the mirror field are both cleared.
                    bool bSetNext = StringUtils.EqualsIgnoreCase(schemeModel.Id, _nextEntrySchemeId);
                    CommonFilterServiceHelper.DeleteScheme(Context, schemeModel.Id);
                    if (bSetNext)
                    {
                        UserParamterServiceHelper.UpdateNextEntrySchemeId(Context, "AutoMatch_" + formId, string.Empty);
                        _nextEntrySchemeId = string.Empty;
                    }
                    View.ShowMessage(ResManager.LoadKDString("方案删除成功！", "002130030007357", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                    // The list and the tree are updated after the service call. Then the first
                    // remaining scheme is selected; when none remain, SetDataEntry with an empty
                    // id resets the grids and sets schemeModel to null.
                    filterSchemeList.Remove(schemeModel);
                    TreeView tree = this.View.GetControl<TreeView>("FSchemeList");
                    tree.RemoveNode(schemeModel.Id);
                    if (filterSchemeList.Count > 0)
                    {
                        tree.Select(filterSchemeList[0].Id);
                    }
                    else
                    {
                        SetDataEntry(string.Empty);
                    }
                }
            });
        }

        /// <summary>
        /// 清空方案
        /// </summary>
        protected void ClearScheme()
        {
            // Reloads the grids from the selected scheme's saved XML, discarding unsaved edits. It
            // does nothing when no scheme is selected.
            if (schemeModel != null)
            {
                SetDataEntry(schemeModel.Id);
            }
        }
        #endregion 私有方法

        /// <summary>
        /// 树形结构绑定
        /// </summary>
        public void TreeBinderData()
        {
            TreeView tree = this.View.GetControl<TreeView>("FSchemeList");

            // Builds a two-level tree with one root "0" labelled "all" and one child per scheme in
            // filterSchemeList order. The label is the scheme name followed by its share suffix,
            // for example "Monthly" + "(Alice shared)".
            TreeNode root = new TreeNode();
            root.id = "0";
            root.text = ResManager.LoadKDString("全部", "002013030003676", SubSystemType.BOS, new object[0]);
            root.cls = "parentnode";
            TreeNode tp = root;
            foreach (var item in filterSchemeList)
            {
                TreeNode node = new TreeNode();
                node.id = item.Id;
                node.text = item.SchemeName + item.SchemeExtendName;
                tp.children.Add(node);
            }

            tree.SetRootNode(root);
            tree.SetExpanded(true);
        }

        /// <summary>
        /// 更新默认方案标识
        /// </summary>
        public virtual void UpdateNextEntryScheme()
        {
            // Syncs the checkbox with the stored next-entry id. Ticked on scheme 5 while the
            // stored id is 3 stores 5; unticked while the stored id is 5 clears it; other
            // combinations change nothing. Callers must have set schemeModel first, because its Id
            // is read when the checkbox has a value.
            object obj_Changed = this.Model.GetValue(chkscheme);
            if (obj_Changed != null)
            {
                string SchemeId_Changed = schemeModel.Id;
                if ((bool)obj_Changed && !_nextEntrySchemeId.Equals(SchemeId_Changed))
                {
                    UserParamterServiceHelper.UpdateNextEntrySchemeId(Context, "AutoMatch_" + formId, SchemeId_Changed);
                    _nextEntrySchemeId = SchemeId_Changed;
                }
                else if (_nextEntrySchemeId == SchemeId_Changed && !(bool)obj_Changed)
                {
                    UserParamterServiceHelper.UpdateNextEntrySchemeId(Context, "AutoMatch_" + formId, "");
                    _nextEntrySchemeId = "";
                }
            }
        }

        /// <summary>
        /// 参数赋值
        /// </summary>
        public virtual void SetDataEntry(string SchemeId)
        {
            // An id matching no scheme, such as "", the root "0", or a deleted id, takes the reset
            // branch.
            FilterScheme filterSchemePojo = filterSchemeList.Where(p => p.Id.Equals(SchemeId)).FirstOrDefault();
            DynamicObjectCollection collectionEntry = this.View.Model.DataObject["FOrgEntry"] as DynamicObjectCollection;
            if (filterSchemePojo == null)
            {
                // Reset branch: deselects every organisation row and clears its contact units and
                // currencies, then selects row 0 and clears schemeModel.
                for (int i = 0; i < collectionEntry.Count; i++)
                {
                    this.View.Model.SetValue("FSelectOrg", false, i);
                    this.View.Model.SetValue("FContactUnitId", null, i);
                    this.View.Model.SetValue("FMultCurrencyId", null, i);
                }
                this.View.Model.SetValue("FSelectOrg", true, 0);
                schemeModel = null;
            }
            else
            {
                // schemeModel is set before the XML is checked. A scheme whose SchemeEntity has
                // fewer than two children still becomes the selection, but it leaves the grids and
                // checkbox unchanged.
                schemeModel = filterSchemePojo;
                XmlDocument node = new XmlDocument();
                node.LoadXml(filterSchemePojo.Scheme);
                // 拿到根节点<SchemeEntity>下面所有子节点
                XmlNode nodes = node.SelectSingleNode("SchemeEntity");
                // Expects the layout written by GetNewFilterScheme: child 0 is FOrgEntry, holding
                // a JSON-like array of organisation rows, and child 1 is FMatchSchemeEntry,
                // holding comma-separated match scheme ids.
                XmlNodeList xnl = nodes.ChildNodes;
                if (xnl == null || xnl.Count < 2)
                {
                    return;
                }
                if (SchemeId.Equals(_nextEntrySchemeId))
                {
                    this.View.Model.SetValue(chkscheme, true);
                }
                else
                {
                    this.View.Model.SetValue(chkscheme, false);
                }
                // 第一个元素是核算组织
                JArray jOrgEntry = (JArray)JsonConvert.DeserializeObject(xnl[0].InnerText);
                List<string> jSchemeEntry = xnl[1].InnerText.Split(',').ToList();
                BaseDataField filed = this.View.Model.BillBusinessInfo.GetField("FContactUnitId") as BaseDataField;
                BaseDataField currencyfield = this.View.Model.BillBusinessInfo.GetField("FMultCurrencyId") as BaseDataField;
                // Each grid row is compared with the stored organisations. A non-matching item
                // clears the row, and a matching item selects it and fills its fields, then stops
                // the scan. Rows matching no item therefore end up deselected and cleared.
                for (int i = 0; i < collectionEntry.Count; i++)
                {
                    foreach (var item in jOrgEntry)
                    {
                        if (collectionEntry[i]["FOrgId_Id"].ToString().Equals(item["FOrgId"].ToString()))
                        {
                            this.View.Model.SetValue("FSelectOrg", true, i);
                            string contactunitid = item["FContactUnitId"].ToString();
                            string currenyid = item["FMultCurrencyId"].ToString();
                            if (filed != null && !ObjectUtils.IsNullOrEmpty(contactunitid))
                            {
                                // Stored ids are comma-separated and loaded from the cache as
                                // referenced objects. If nothing loads, the field keeps whatever
                                // value it had.
                                DynamicObject[] objs = BusinessDataServiceHelper.LoadFromCache(this.Context, contactunitid.Split(',').ToArray<string>(), filed.RefFormDynamicObjectType);
                                if (objs != null && objs.Count() > 0)
                                {
                                    this.View.Model.SetValue("FContactUnitId", objs, i);
                                }
                            }
                            else
                            {
                                this.View.Model.SetValue("FContactUnitId", null, i);
                            }
                            if (currencyfield != null && !ObjectUtils.IsNullOrEmpty(currenyid))
                            {
                                DynamicObject[] objs = BusinessDataServiceHelper.LoadFromCache(this.Context, currenyid.Split(',').ToArray<string>(), currencyfield.RefFormDynamicObjectType);
                                if (objs != null && objs.Count() > 0)
                                {
                                    this.View.Model.SetValue("FMultCurrencyId", objs, i);
                                }
                            }
                            else
                            {
                                this.View.Model.SetValue("FMultCurrencyId", null, i);
                            }
                            // Stops the scan at the first match, so a later non-matching item
                            // cannot clear a row that was just filled.
                            break;
                        }
                        else
                        {
                            this.View.Model.SetValue("FSelectOrg", false, i);
                            this.View.Model.SetValue("FContactUnitId", null, i);
                            this.View.Model.SetValue("FMultCurrencyId", null, i);
                        }
                    }
                }
                // 第二个元素是匹配方案
                DynamicObjectCollection Schemecollection = this.View.Model.DataObject["FMatchSchemeEntry"] as DynamicObjectCollection;
                for (int i = 0; i < Schemecollection.Count; i++)
                {
                    // Ids are compared as strings against the split list. For example, "3,4" ticks
                    // the rows for 3 and 4 and unticks all others, and an empty stored value ticks
                    // none.
                    if (jSchemeEntry.Contains(Schemecollection[i]["FMatchSchemeID_Id"].ToString()))
                    {
                        this.View.Model.SetValue("FSelectScheme", true, i);
                    }
                    else
                    {
                        this.View.Model.SetValue("FSelectScheme", false, i);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once during initialisation and appends to filterSchemeList, so a second call would
        /// add duplicate entries.
        /// </summary>
        public void LoadSchemeList()
        {
            // The metadata lookup is done once and cached in the field for later scheme creation.
            if (filterSchemeDynamicType == null)
            {
                FormMetadata formMetadatanew = (FormMetadata)FormMetaDataCache.GetCachedFormMetaData(Context, "BOS_FilterScheme");
                filterSchemeDynamicType = formMetadatanew.BusinessInfo.GetDynamicObjectType();
            }

            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            selectors.Add(new SelectorItemInfo("FSchemeId"));
            selectors.Add(new SelectorItemInfo("FFormId"));
            selectors.Add(new SelectorItemInfo("FSchemeName"));
            selectors.Add(new SelectorItemInfo("FUserID"));
            selectors.Add(new SelectorItemInfo("FIsShare"));
            selectors.Add(new SelectorItemInfo("FIsDefault"));
            selectors.Add(new SelectorItemInfo("FNextEntryScheme"));
            selectors.Add(new SelectorItemInfo("FSeq"));
            selectors.Add(new SelectorItemInfo("FShareUser"));
            selectors.Add(new SelectorItemInfo("FIsHide"));
            selectors.Add(new SelectorItemInfo("FScheme"));
            // Loads this form's schemes that are either owned by the user or marked shared; the
            // extra share filtering below is then done in memory.
            DynamicObject[] objs = BusinessDataServiceHelper.Load(Context, "BOS_FilterScheme", selectors, OQLFilter.CreateHeadEntityFilter(string.Format("FFormId = '{0}' AND (FUserId = {1} or FIsShare=1)", formId, Context.UserId)));
            if (objs != null && objs.Length > 0)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    FilterScheme pojo = new FilterScheme(objs[i]);
                    //如果是别人的方案并且FIsShare=1并且ShareUser不为空则需要作共享判断
                    if (pojo.UserId != Context.UserId && pojo.IsShare && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pojo.ShareUser))
                    {
                        List<string> shareUsers = pojo.ShareUser.Split(',').ToList();
                        if (!shareUsers.Contains(Context.UserId.ToString()))
                        {
                            continue;
                        }
                    }
                    BuildExtendName(pojo);
                    filterSchemeList.Add(pojo);
                }
            }
        }

        /// <summary>
        /// Sets the tree label suffix. Private schemes get none, the user's own shared schemes get
        /// the share text with an empty name, and other users' shared schemes get their owner's
        /// name.
        /// </summary>
        public void BuildExtendName(FilterScheme scheme)
        {
            if (!scheme.IsShare)
            {
                return;
            }
            if (scheme.UserId == Context.UserId)
            {
                scheme.SchemeExtendName = string.Format(ResManager.LoadKDString("({0}共享)", "002095000002794", SubSystemType.BOS, new object[0]), string.Empty);
                return;
            }
            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            selectors.Add(new SelectorItemInfo("FName"));
            // If the owner cannot be found, the suffix is left as it was, so the label is just the
            // scheme name.
            DynamicObject[] objs = BusinessDataServiceHelper.Load(Context, "SEC_User", selectors, OQLFilter.CreateHeadEntityFilter($"FUSERID={scheme.UserId}"));
            if (objs != null && objs.Count() > 0)
            {
                scheme.SchemeExtendName = string.Format(ResManager.LoadKDString("({0}共享)", "002095000002794", SubSystemType.BOS, new object[0]), Convert.ToString(objs[0]["Name"]));
            }
        }

        /// <summary>
        /// 保存/另存为公共弹框调用的的逻辑
        /// </summary>
        public virtual FilterScheme GetNewFilterScheme(string toolButton)
        {
            // For save with a selection, the selected scheme object is reused and modified.
            // Otherwise a new scheme is created for this form and user, with IsDefault off and no
            // id yet.
            FilterScheme newScheme = new FilterScheme(new DynamicObject(filterSchemeDynamicType));
            if (toolButton.Equals(SaveToolButton) && schemeModel != null)
            {
                newScheme = schemeModel;
            }
            else
            {
                newScheme.FormId = formId;
                newScheme.UserId = Context.UserId;
                newScheme.IsDefault = false;
            }
            DynamicObjectCollection collectionEntry = this.View.Model.DataObject["FOrgEntry"] as DynamicObjectCollection;
            // Serialises the grids into the layout that SetDataEntry reads back. Comparing with
            // the opening text tells whether a row has been written yet, so commas go only between
            // rows.
            StringBuilder schemeStr = new StringBuilder("<SchemeEntity><FOrgEntry>[");

            foreach (var item in collectionEntry)
            {
                if (Convert.ToBoolean(item["FSelectOrg"]))
                {
                    if (!schemeStr.ToString().Equals("<SchemeEntity><FOrgEntry>["))
                    {
                        schemeStr.AppendFormat(",");
                    }
                    // Contact units and currencies are multi-select collections, and their ids are
                    // joined with commas. Two units, 5 and 6, plus currency 7 on org 1 give
                    // {FOrgId:'1',FContactUnitId:'5,6',FMultCurrencyId:'7'}.
                    List<string> contactunitids = (item["FContactUnitId"] as DynamicObjectCollection).Select(p => p["FContactUnitId_Id"].ToString()).ToList();
                    List<string> currencyids = (item["FMultCurrencyId"] as DynamicObjectCollection).Select(p => p["FMultCurrencyId_Id"].ToString()).ToList();
                    schemeStr.Append("{FOrgId:'" + item["FOrgId_Id"] + "',FContactUnitId:'" + string.Join(",", contactunitids) + "',FMultCurrencyId:'" + string.Join(",", currencyids) + "'}");
                }
            }
            // The text still equals the opening tag only when no organisation row is ticked. The
            // validation exception then stops the save before anything is stored or any dialog
            // opens.
            if (schemeStr.ToString().Equals("<SchemeEntity><FOrgEntry>["))
            {
                throw new KDExceptionValidate("", "", ResManager.LoadKDString("结算组织选择不能为空,请最少选择一项！", "0033074000024634", SubSystemType.FIN, new object[0]));
            }
            // 匹配方案
            DynamicObjectCollection SchemeCollectionEntry = this.View.Model.DataObject["FMatchSchemeEntry"] as DynamicObjectCollection;
            // Ticked match schemes are joined with commas; none ticked gives an empty
            // FMatchSchemeEntry element.
            string schemeIds = string.Join(",", SchemeCollectionEntry.Where(p => Convert.ToBoolean(p["FSelectScheme"])).Select(p => p["FMatchSchemeID_Id"].ToString()).ToList());
            schemeStr.AppendFormat("]</FOrgEntry>");
            schemeStr.AppendFormat("<FMatchSchemeEntry>{0}</FMatchSchemeEntry>", schemeIds);
            schemeStr.AppendFormat("</SchemeEntity>");
            // Example result:
            // <SchemeEntity><FOrgEntry>[{...},{...}]</FOrgEntry><FMatchSchemeEntry>3,4</FMatchSchemeEntry></SchemeEntity>.
            newScheme.Scheme = schemeStr.ToString();
            return newScheme;
        }

        /// <summary>
        /// Swaps the freshly saved scheme into filterSchemeList at the position of the entry with
        /// the same id, matched without regard to case, so the tree order is kept. If no entry
        /// matches, IndexOf gives -1 and the list is left unchanged.
        /// </summary>
        private void RecoverFilterScheme(FilterScheme filterscheme)
        {
            FilterScheme firstScheme = null;
            foreach (var item in filterSchemeList)
            {
                if (item.Id.Equals(filterscheme.Id, StringComparison.OrdinalIgnoreCase))
                {
                    firstScheme = item;
                    break;
                }
            }
            var index = filterSchemeList.IndexOf(firstScheme);
            if (firstScheme != null)
            {
                filterSchemeList.Remove(firstScheme);
            }
            if (index >= 0)
            {
                filterSchemeList.Insert(index, filterscheme);
            }
        }

    }
}
