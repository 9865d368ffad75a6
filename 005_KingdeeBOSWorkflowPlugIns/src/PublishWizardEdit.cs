/*
 * Runs the wizard that publishes a workflow model as a new version and can, in the same run,
 * create a process template for it and move existing templates onto that version. OnInitialize
 * loads the model named by the open parameters and compares the element ids in its definition XML
 * with those in its designer XML. When they differ, it offers to delete the unmatched elements and
 * save. Later steps fill defaults, skip the template step when no template is wanted, and list the
 * launch configurations of existing templates that use this model, while a shared
 * ProcTemplateEditHelper drives the participant grids. The Finish button validates the design,
 * warns about missing or repeated audit operations, publishes, upgrades the ticked templates and
 * closes the form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Authoring;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.Template.Auth;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("工作流发布向导界面插件")]
    [DisableHotUpdate]
    public class PublishWizardEdit : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// LoadOpenParameter must run first because it sets _wfMode, _meta and _tempHelper, which
        /// every later handler reads; it throws when the model cannot be found, so the wizard never
        /// opens without one.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // 从单据界面获取参数
            LoadOpenParameter(e);

            // A mismatch between the definition and designer XML only raises a question here; if
            // the user cancels, the wizard carries on with the model unchanged.
            if (!this.ValidateWorkflowModel(this._wfMode))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("流程节点或连线显示异常，是否删除异常节点或连线？", "002406030031762", SubSystemType.WF), ResManager.LoadKDString("流程节点或连线显示异常，是否删除异常节点或连线？", "002406030031762", SubSystemType.WF), MessageBoxOptions.OKCancel, delegate (MessageBoxResult result)
                {
                    if (result != MessageBoxResult.OK)
                    {
                        return;
                    }
                    // The repair edits the XML strings on the in-memory model, so the save below
                    // is what persists it; the model is passed to the save service cast to
                    // DynamicObject.
                    this.AutoFixWorkflowModel(this._wfMode);
                    DynamicObject[] dataEntities = new DynamicObject[]
                    {
                        (DynamicObject)this._wfMode
                    };
                    ServiceFactory.GetService<ISaveService>(base.Context).Save(base.Context, dataEntities);
                    // After the save the wizard closes itself, and the message tells the user to
                    // reopen the designer so the repaired model is loaded fresh.
                    this.View.ShowMessage(ResManager.LoadKDString("异常节点或连线删除成功，请关闭流程设计器，重新打开。", "002406030031763", SubSystemType.WF), MessageBoxOptions.OK, delegate (MessageBoxResult r)
                    {
                        base.View.Close();
                    }, "", MessageBoxType.Notice);
                }, MessageBoxType.Advise);
            }
        }

        /// <summary>
        /// Returns true only when both documents hold the same number of activity ids and line ids
        /// and every definition id appears among the designer's RefFlowElementId values. Lengths
        /// include duplicates, so definition activities [A, A] against designer nodes [A, B] pass.
        /// Definition activities [A, B] against nodes [A, C] fail because B is missing.
        /// </summary>
        private bool ValidateWorkflowModel(WorkflowModel wfModel)
        {
            XDocument xdoc = XDocument.Parse(wfModel.DefinitionXml);
            XDocument xdoc2 = XDocument.Parse(wfModel.DesignerXml);
            // Activity ids are taken from any child of an Activities element, whatever its element
            // name, while lines must be Line elements under Lines.
            string[] definitionActIds = (from r in xdoc.XPathSelectElements("//Activities/*/ActivityId")
                                         select r.Value).ToArray<string>();
            string[] definitionLineIds = (from r in xdoc.XPathSelectElements("//Lines/Line/LineId")
                                          select r.Value).ToArray<string>();
            string[] designerActIds = (from r in xdoc2.XPathSelectElements("//Nodes/Node/RefFlowElementId")
                                       select r.Value).ToArray<string>();
            string[] designerLineIds = (from r in xdoc2.XPathSelectElements("//Links/Link/RefFlowElementId")
                                        select r.Value).ToArray<string>();
            return definitionActIds.Length == designerActIds.Length && definitionLineIds.Length == designerLineIds.Length && definitionActIds.All((string r) => designerActIds.Contains(r)) && definitionLineIds.All((string r) => designerLineIds.Contains(r));
        }

        /// <summary>
        /// Makes the two XML documents agree by deleting from each one the elements whose ids the
        /// other lacks, then writes both strings back onto the model. All four id lists are read
        /// before any removal, so each difference is computed against the original content.
        /// Example: definition activities [A, B] and designer nodes [A, C] remove the activity
        /// holding B from the definition and the node referring to C from the designer.
        /// </summary>
        private void AutoFixWorkflowModel(WorkflowModel wfModel)
        {
            XDocument xdoc = XDocument.Parse(wfModel.DefinitionXml);
            XDocument xdoc2 = XDocument.Parse(wfModel.DesignerXml);
            string[] definitionActIds = (from r in xdoc.XPathSelectElements("//Activities/*/ActivityId")
                                         select r.Value).ToArray<string>();
            string[] definitionLineIds = (from r in xdoc.XPathSelectElements("//Lines/Line/LineId")
                                          select r.Value).ToArray<string>();
            string[] designerActIds = (from r in xdoc2.XPathSelectElements("//Nodes/Node/RefFlowElementId")
                                       select r.Value).ToArray<string>();
            string[] designerLineIds = (from r in xdoc2.XPathSelectElements("//Links/Link/RefFlowElementId")
                                        select r.Value).ToArray<string>();
            // Definition activities that no designer node refers to; the parent of each matching
            // ActivityId, meaning the whole activity element, is removed.
            string[] delDefinitionActIds = definitionActIds.Except(designerActIds).ToArray<string>();
            if (delDefinitionActIds.Any<string>())
            {
                IEnumerable<XElement> source = from r in xdoc.XPathSelectElements("//Activities/*/ActivityId")
                                               where delDefinitionActIds.Contains(r.Value)
                                               select r.Parent;
                (from n in source
                 select n).ToList<XElement>().ForEach(delegate (XElement n)
                {
                    n.Remove();
                });
            }
            // Definition lines with no designer link; each whole Line element is removed.
            string[] delDefinitionLineIds = definitionLineIds.Except(designerLineIds).ToArray<string>();
            if (delDefinitionLineIds.Any<string>())
            {
                IEnumerable<XElement> lineSource = from r in xdoc.XPathSelectElements("//Lines/Line/LineId")
                                                   where delDefinitionLineIds.Contains(r.Value)
                                                   select r.Parent;
                (from n in lineSource
                 select n).ToList<XElement>().ForEach(delegate (XElement n)
                {
                    n.Remove();
                });
            }
            // Designer nodes pointing at activities the definition no longer has.
            string[] delDesignerActIds = designerActIds.Except(definitionActIds).ToArray<string>();
            if (delDesignerActIds.Any<string>())
            {
                IEnumerable<XElement> nodeSource = from r in xdoc2.XPathSelectElements("//Nodes/Node/RefFlowElementId")
                                                   where delDesignerActIds.Contains(r.Value)
                                                   select r.Parent;
                (from n in nodeSource
                 select n).ToList<XElement>().ForEach(delegate (XElement n)
                {
                    n.Remove();
                });
            }
            // Designer links pointing at lines the definition no longer has.
            string[] delDesignerLineIds = designerLineIds.Except(definitionLineIds).ToArray<string>();
            if (delDesignerLineIds.Any<string>())
            {
                IEnumerable<XElement> linkSource = from r in xdoc2.XPathSelectElements("//Links/Link/RefFlowElementId")
                                                   where delDesignerLineIds.Contains(r.Value)
                                                   select r.Parent;
                (from n in linkSource
                 select n).ToList<XElement>().ForEach(delegate (XElement n)
                {
                    n.Remove();
                });
            }
            // Only the string properties are replaced here; nothing is saved, so the caller
            // decides whether to persist.
            wfModel.DefinitionXml = xdoc.ToString();
            wfModel.DesignerXml = xdoc2.ToString();
        }

        /// <summary>
        /// Fills the step fields from the loaded model, then lets the helper set the
        /// FStep2WithoutOrg value from the bill metadata.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            this.InitFieldValue();
            this._tempHelper.SetWithOutOrgValue(this._meta, "FStep2WithoutOrg");
        }

        /// <summary>
        /// Supplies the participant tree. When the form has no FAuthTreeView control it returns
        /// null, so no tree is built. Otherwise it hides the root, expands everything, shows the
        /// user grid and returns the nodes built by the helper.
        /// </summary>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.TreeView control = base.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.TreeView>("FAuthTreeView");
            if (control == null)
            {
                return null;
            }
            control.SetRootVisible(false);
            control.SetExpanded(true);
            control.InvokeControlMethod("ExpandTree", new object[0]);
            this._tempHelper.SetEntryVisible();
            base.View.GetControl("FUsers").Visible = true;
            return this._tempHelper.ParticipantDesignManager.GetTemplateTreeNodes();
        }

        /// <summary>
        /// Clicking the hidden root does nothing. Any other node first lets the helper set the
        /// entry grids' visibility, then shows the grid the helper links to that node (if any),
        /// then refreshes the tree.
        /// </summary>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            string nodeId = e.NodeId;
            if (nodeId == "root")
            {
                return;
            }
            this._tempHelper.SetEntryVisible();
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control templateAuthGrid = this._tempHelper.ParticipantDesignManager.GetTemplateAuthGrid(nodeId);
            if (templateAuthGrid != null)
            {
                templateAuthGrid.Visible = true;
            }
            this._tempHelper.RefreshAuthTree();
        }

        /// <summary>
        /// A custom event raised by the auth tree control asks for a tree refresh; events from
        /// other controls are ignored.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAuthTreeView"))
            {
                this._tempHelper.RefreshAuthTree();
            }
        }

        /// <summary>
        /// When no template is to be created, entering FWizardTemplate is redirected. With
        /// UpDownEnum equal to 1 the jump goes to FWizardOldVersion, otherwise to
        /// FWizardNewVersion, so the template step is never shown. When a template is wanted, the
        /// step change goes ahead unchanged.
        /// </summary>
        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            bool autoCreate = this.AutoCreateTemplate();
            if (!autoCreate && StringUtils.EqualsIgnoreCase(e.NewWizardStep.Key, "FWizardTemplate"))
            {
                if (e.UpDownEnum == 1)
                {
                    e.JumpWizardStepKey = "FWizardOldVersion";
                    return;
                }
                e.JumpWizardStepKey = "FWizardNewVersion";
            }
        }

        /// <summary>
        /// The list of old template versions is filled when its step is first shown;
        /// InitUpgradeEntity's own flag keeps later visits from reloading it and discarding the
        /// user's ticks.
        /// </summary>
        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.WizardStep.Key, "FWizardOldVersion"))
            {
                this.InitUpgradeEntity();
            }
        }

        /// <summary>
        /// Finish is handled here with askActiveteTemplate true, so a user without activation
        /// rights is asked before a temporary template is made. Setting Cancel stops the event from
        /// going any further once this plug-in has done the work.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FFinish"))
            {
                this.Finish(true);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The branches are exclusive and tried in order: a key the helper wants refreshed rebuilds
        /// the tree; the org field goes to the helper's org handler; toggling template creation
        /// refills the defaults and switches the required marks on the template fields.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (this._tempHelper.IsNeedRefresh(e.Field.Key))
            {
                this._tempHelper.RefreshAuthTree();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FStep2OrgId"))
            {
                this._tempHelper.DoAfterOrgValueChanged(e);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FStep1CreateTemplate"))
            {
                this.InitFieldValue();
                this.SetTempateFieldsMustInput();
            }
        }

        /// <summary>
        /// Deleting a row from an entry the helper tracks rebuilds the tree, so deleted
        /// participants vanish from it.
        /// </summary>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            if (this._tempHelper.IsNeedRefresh(e.EntityKey))
            {
                this._tempHelper.RefreshAuthTree();
            }
        }

        /// <summary>
        /// Sets the list filter for the lookup that opens on a field, comparing keys in upper case
        /// so field-key case does not matter. FORGID gets an org filter built from the bill
        /// metadata. Post, staff and department fields get the helper's base-object filter, role
        /// and user fields get its role or user filter; all three are scoped by FStep2OrgId. Any
        /// other field keeps the default filter.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            string fieldKey = e.FieldKey.ToUpperInvariant();
            string key;
            if ((key = fieldKey) != null)
            {
                if (!(key == "FORGID"))
                {
                    if (!(key == "FBASEPOST") && !(key == "FBASESTAFF") && !(key == "FDEPARTMENTKEY"))
                    {
                        if (key == "FBASEROLE")
                        {
                            e.ListFilterParameter.Filter = this._tempHelper.RoleOrgFilter("FStep2OrgId");
                            return;
                        }
                        if (!(key == "FBASEUSER"))
                        {
                            return;
                        }
                        e.ListFilterParameter.Filter = this._tempHelper.UserOrgFilter("FStep2OrgId");
                        return;
                    }
                }
                else
                {
                    e.ListFilterParameter.Filter = WorkflowPlugInHelper.GetOrgFilter(base.Context, this._meta);
                    return;
                }
                // Reached only by FBASEPOST, FBASESTAFF or FDEPARTMENTKEY, the keys that skip
                // every earlier return.
                e.ListFilterParameter.Filter = this._tempHelper.BaseObjectFilter("FStep2OrgId");
            }
        }

        /// <summary>
        /// Applies the same key-to-filter mapping as BeforeF7Select to values typed in by number,
        /// so typed entries face the same limits as those picked from a list.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            string fieldKey = e.BaseDataFieldKey.ToUpperInvariant();
            string key;
            if ((key = fieldKey) != null)
            {
                if (!(key == "FORGID"))
                {
                    if (!(key == "FBASEPOST") && !(key == "FBASESTAFF") && !(key == "FDEPARTMENTKEY"))
                    {
                        if (key == "FBASEROLE")
                        {
                            e.Filter = this._tempHelper.RoleOrgFilter("FStep2OrgId");
                            return;
                        }
                        if (!(key == "FBASEUSER"))
                        {
                            return;
                        }
                        e.Filter = this._tempHelper.UserOrgFilter("FStep2OrgId");
                        return;
                    }
                }
                else
                {
                    e.Filter = WorkflowPlugInHelper.GetOrgFilter(base.Context, this._meta);
                    return;
                }
                // Reached only by the post, staff and department keys, as in BeforeF7Select.
                e.Filter = this._tempHelper.BaseObjectFilter("FStep2OrgId");
            }
        }

        /// <summary>
        /// 从单据界面获取参数
        /// </summary>
        /// <param name="e"></param>
        private void LoadOpenParameter(InitializeEventArgs e)
        {
            // 从单据界面获取参数
            object customParameter = e.Paramter.GetCustomParameter("prcDefID");
            // A prcDefID parameter is used as given. Without it, an inputData parameter must be
            // present and hold the id as a JSON string, which is deserialized here.
            if (customParameter != null)
            {
                this._procDefID = customParameter.ToString();
            }
            else
            {
                object inputData = e.Paramter.GetCustomParameter("inputData");
                this._procDefID = JsonConvert.DeserializeObject<string>(inputData.ToString());
            }
            // The model must exist; a missing one stops the wizard with a WorkflowException.
            this._wfMode = WorkflowModelServiceHelper.GetModelById(base.Context, this._procDefID);
            if (this._wfMode == null)
            {
                throw new WorkflowException(ResManager.LoadKDString("该流程不存在,请选择正确的流程!", "002406030017668", SubSystemType.WF));
            }
            // The bill metadata of the model's object type feeds the org filters and the
            // without-org default.
            this._meta = (MetaDataServiceHelper.Load(this.View.Context, this._wfMode.ObjectTypeId, true) as FormMetadata);
            this._tempHelper = new ProcTemplateEditHelper(this.View);
        }

        #region 字段初始化，业务类型
        /// <summary>
        /// Writes the defaults for steps 1 and 2. The model's ProcessType string must name an
        /// EnumStatus.ProcessType member or Enum.Parse throws, and the step field stores the enum's
        /// integer as text. Without template creation only the org is touched: it is cleared in a
        /// multi-org context and left alone otherwise. With template creation, number, name,
        /// current org and description are filled from the model.
        /// </summary>
        private void InitFieldValue()
        {
            EnumStatus.ProcessType processType = (EnumStatus.ProcessType)Enum.Parse(typeof(EnumStatus.ProcessType), this._wfMode.DesignDefinition.ProcessType);
            // The version field is pre-filled with the next serial number the service reports for
            // this model.
            string versionSerialNumber = WorkflowModelServiceHelper.GetVersionSerialNumber(this.View.Context, this._wfMode.Id);
            this.View.Model.SetValue("FStep1Version", versionSerialNumber);
            this.View.Model.SetValue("FStep2FormID", this._wfMode.ObjectTypeId);
            string value = ((int)processType).ToString();
            this.View.Model.SetValue("FStep2ProcessType", value);
            if (!ObjectUtils.Object2Bool(base.Model.GetValue("FStep1CreateTemplate"), false))
            {
                if (this.View.Context.IsMultiOrg)
                {
                    this.View.Model.SetValue("FStep2OrgId", null);
                    return;
                }
            }
            else
            {
                this.View.Model.SetValue("FStep2Number", this.GetFStep2NumberDefault(processType, this._wfMode.Number));
                this.View.Model.SetValue("FStep2Name", this._wfMode.DisplayName);
                this.View.Model.SetValue("FStep2OrgId", base.Context.CurrentOrganizationInfo.ID);
                this.View.Model.SetValue("FStep2Description", this._wfMode.Description);
            }
        }

        /// <summary>
        /// Builds a free template number from the prefix "AF_" for approval flows or "WF_" for
        /// every other type, plus the model number and an underscore. It then tries suffixes 1
        /// through 998 in turn. Example: an approval flow numbered P001 with AF_P001_1 and
        /// AF_P001_2 already taken gives AF_P001_3. If all 998 are taken it returns an empty
        /// string.
        /// </summary>
        private string GetFStep2NumberDefault(EnumStatus.ProcessType procType, string number)
        {
            string str = string.Format("{0}_{1}_", (procType == EnumStatus.ProcessType.Approvalflow) ? "AF" : "WF", number);
            string text = "SELECT FNUMBER FROM t_WF_Template  WHERE FNUMBER LIKE @Prefix ";
            // The prefix is passed as a parameter with a trailing %. Because "_" is also a
            // single-character LIKE wildcard, the query can return extra numbers, but only exact
            // matches in the set below block a candidate.
            SqlParam prefixParam = new SqlParam("@Prefix", KDDbType.String, str + "%");
            // Existing numbers are compared case-insensitively, so AF_p001_1 also blocks
            // AF_P001_1.
            HashSet<string> exitsNumber = new HashSet<string>(from m in DBServiceHelper.ExecuteDynamicObject(base.Context, text, null, null, CommandType.Text, prefixParam)
                                                              select ObjectUtils.Object2String(m[0]), StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < 999; i++)
            {
                string candidate = str + i.ToString();
                if (!exitsNumber.Contains(candidate))
                {
                    return candidate;
                }
            }
            return string.Empty;
        }
        #endregion

        #region 处理业务类型变更后，创建新版本 Step3 数据
        /// <summary>
        /// Fills the FStep3OldVersion grid once per wizard instance with one row for each enabled
        /// launch configuration, in any template of this bill type, that starts this process. Each
        /// row is ticked by default so Upgrade moves it to the new version unless the user unticks
        /// it. A user lacking the permission checked here gets an empty grid, and the flag still
        /// stops later retries.
        /// </summary>
        private void InitUpgradeEntity()
        {
            if (this._finishReadOldVersion)
            {
                return;
            }
            // The literal matches PermissionId_Template_Modify; templates are only offered for
            // upgrade when this function permission passes against wf_Template.
            if (!this.CheckTemplateAuth("f323992d896745fbaab4a2717c79ce2e"))
            {
                this._finishReadOldVersion = true;
                return;
            }
            Entity entity = this.View.BillBusinessInfo.GetEntity("FStep3OldVersion");
            Field selectedField = this.View.BillBusinessInfo.GetField("FStep3Selected");
            Field tmpDetailIdField = this.View.BillBusinessInfo.GetField("FStep3TmpDetailID");
            Field tempNumberField = this.View.BillBusinessInfo.GetField("FStep3TempNumber");
            Field tempNameField = this.View.BillBusinessInfo.GetField("FStep3TempName");
            Field orgField = this.View.BillBusinessInfo.GetField("FStep3Org");
            Field launchDesField = this.View.BillBusinessInfo.GetField("FStep3LaunchDes");
            Field versionNumberField = this.View.BillBusinessInfo.GetField("FStep3VersionNumber");
            DynamicObject[] templates = this.LoadBillAllTemplate();
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            // Existing rows are dropped before refilling so the grid mirrors the current
            // templates.
            entityDataObject.Clear();
            foreach (DynamicObject template in templates)
            {
                DynamicObjectCollection launchConfigs = template["wf_PrcLaunchConfig"] as DynamicObjectCollection;
                foreach (DynamicObject launchConfig in launchConfigs)
                {
                    DynamicObject prc = launchConfig["Prc"] as DynamicObject;
                    if (prc != null)
                    {
                        // A launch configuration matches when the first property of its Prc
                        // reference equals _procDefID, ignoring case, and FROWFORBID is not set;
                        // configurations without a Prc reference are skipped.
                        string prcId = Convert.ToString(prc[0]);
                        bool isForbidden = ObjectUtils.Object2Bool(launchConfig["FROWFORBID"], false);
                        if (StringUtils.EqualsIgnoreCase(this._procDefID, prcId) && !isForbidden)
                        {
                            DynamicObject newRow = new DynamicObject(entity.DynamicObjectType);
                            entityDataObject.Add(newRow);
                            selectedField.DynamicProperty.SetValue(newRow, true);
                            // The first property of the launch-config row is stored as the detail
                            // id that Upgrade later passes to the service.
                            tmpDetailIdField.DynamicProperty.SetValue(newRow, launchConfig[0]);
                            tempNumberField.DynamicProperty.SetValue(newRow, template["Number"]);
                            tempNameField.DynamicProperty.SetValue(newRow, template["Name"].ToString());
                            orgField.DynamicProperty.SetValue(newRow, template["OrgId"]);
                            launchDesField.DynamicProperty.SetValue(newRow, launchConfig["LaunchDes"].ToString());
                            DynamicObject ver = launchConfig["Ver"] as DynamicObject;
                            if (ver != null)
                            {
                                // The version number shown comes from the second property of the
                                // Ver reference and stays empty when there is none.
                                versionNumberField.DynamicProperty.SetValue(newRow, ver[1]);
                            }
                        }
                    }
                }
            }
            // The grid is redrawn only after all rows are added, then the flag is set.
            this.View.UpdateView("FStep3OldVersion");
            this._finishReadOldVersion = true;
        }

        /// <summary>
        /// Loads every wf_Template record for this bill type with FTMPID above 0 and FEnableStatus
        /// other than '2'. Only the listed fields are read, so InitUpgradeEntity may use only these
        /// fields and the launch-config collection they fill.
        /// </summary>
        private DynamicObject[] LoadBillAllTemplate()
        {
            OQLFilter oqlfilter = new OQLFilter();
            OQLFilterHeadEntityItem oqlfilterHeadEntityItem = new OQLFilterHeadEntityItem();
            oqlfilterHeadEntityItem.FilterString = string.Format("FTMPID>0 AND {0} = '{1}' AND FEnableStatus <> '2'", "FFormID", this._wfMode.ObjectTypeId);
            oqlfilter.Add(oqlfilterHeadEntityItem);
            List<SelectorItemInfo> list = new List<SelectorItemInfo>();
            list.Add(new SelectorItemInfo("FNumber"));
            list.Add(new SelectorItemInfo("FName"));
            list.Add(new SelectorItemInfo("FOrgId"));
            list.Add(new SelectorItemInfo("FLaunchDes"));
            list.Add(new SelectorItemInfo("FPrc"));
            list.Add(new SelectorItemInfo("FVer"));
            list.Add(new SelectorItemInfo("FROWFORBID"));
            return BusinessDataServiceHelper.Load(base.Context, "wf_Template", list, oqlfilter);
        }
        #endregion

        #region 字段是否必填以及验证
        /// <summary>
        /// Marks the five template fields as required exactly when FStep1CreateTemplate is ticked,
        /// and clears the mark otherwise.
        /// </summary>
        private void SetTempateFieldsMustInput()
        {
            bool isMustInput = this.AutoCreateTemplate();
            foreach (string key in this._templateMustInputKeys)
            {
                this.SetFieldMustInput(key, isMustInput);
            }
        }

        /// <summary>
        /// Sets MustInput on the server-side editor and sends the same value as a custom property,
        /// so the client shows the mark as well. Row 0 is used because these are header fields.
        /// </summary>
        private void SetFieldMustInput(string key, bool isMustInput)
        {
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.FieldEditor fieldEditor = this.View.GetFieldEditor(key, 0);
            fieldEditor.MustInput = isMustInput;
            fieldEditor.SetCustomPropertyValue("MustInput", isMustInput);
        }

        /// <summary>
        /// Publishing runs in three stages. First the design is validated, and any error stops
        /// here. Next comes the audit check, whose warning, if any, needs a Yes before publishing.
        /// Last, publishAction runs. Any exception from the audit check is logged and treated as no
        /// warning, so publishing is not blocked by it.
        /// </summary>
        private void Finish(bool askActiveteTemplate = true)
        {
            if (!this.CheckTheWorkFlowModel())
            {
                return;
            }
            // Kept as a delegate so it can run straight away or from the Yes callback of the audit
            // warning.
            Action publishAction = delegate ()
            {
                string versionNumber = (string)this.Model.GetValue("FStep1Version");
                // The version name typed in step 1 must not already exist on this model.
                if (!WorkflowModelServiceHelper.VerifyVersionName(base.Context, this._wfMode.Id, versionNumber))
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("已经存在名称为{0}的版本号！", "002406030017671", SubSystemType.WF), versionNumber), MessageBoxType.Notice);
                    return;
                }
                if (!this.ValidataVersionDetail())
                {
                    return;
                }
                WorkflowModelVersion workflowModelVersion = null;
                bool isDefaultVer = false;
                // The flag picks between publishing alone and publishing together with a new
                // template.
                bool createTemplate = this.AutoCreateTemplate();
                bool published = false;
                if (createTemplate)
                {
                    // This path can return false while it shows a question and re-enters Finish,
                    // so AfterPublish only runs for the pass that actually publishes.
                    published = this.PublisherAndCreateTemplate(out workflowModelVersion, out isDefaultVer, askActiveteTemplate);
                }
                else
                {
                    published = this.DoPublisher(out workflowModelVersion, out isDefaultVer);
                }
                // The form stays open on any failure so the user can correct the input shown in
                // the error.
                if (published)
                {
                    this.AfterPublish(workflowModelVersion, isDefaultVer);
                }
            };
            string text = string.Empty;
            try
            {
                text = this.CheckAuditOperation();
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(base.Context, "WF", ex.Message, ex);
            }
            if (!string.IsNullOrEmpty(text))
            {
                this.View.ShowWarnningMessage(text, "", MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        publishAction();
                    }
                }, MessageBoxType.Advise);
                return;
            }
            publishAction();
        }

        /// <summary>
        /// Rejects the upgrade list when two or more ticked rows share a template number, because
        /// one template can move to only one version. One numbered line is added per duplicated
        /// template. Example: templates T1 and T2 each ticked twice give "1、…" and "2、…" lines and
        /// num 2.
        /// </summary>
        private bool ValidataVersionDetail()
        {
            string text = "";
            DynamicObjectCollection dynamicObjectCollection = this.Model.DataObject["FStep3OldVersion"] as DynamicObjectCollection;
            int num = 0;
            List<IGrouping<object, DynamicObject>> list = (from t in (from t in dynamicObjectCollection
                                                                      where (bool)t["FStep3Selected"]
                                                                      select t).ToList<DynamicObject>()
                                                           group t by t["FStep3TempNumber"]).ToList<IGrouping<object, DynamicObject>>();
            foreach (IGrouping<object, DynamicObject> grouping in list)
            {
                if (grouping.Count<DynamicObject>() > 1)
                {
                    num++;
                    DynamicObject dynamicObject = grouping.First<DynamicObject>();
                    text = text + string.Format(ResManager.LoadKDString("{0}、流程模板“{1}({2})”引用相同流程模型的不同版本，不支持多个版本同时升级，请选择唯一有效的升级版本。", "002406030024808", SubSystemType.WF), num, dynamicObject["FStep3TempName"].ToString(), dynamicObject["FStep3TempNumber"].ToString()) + "\r\n";
                }
            }
            if (!string.IsNullOrWhiteSpace(text))
            {
                // With a single problem the numbering is dropped: the two characters removed are
                // the digit 1 and the separator that follows it.
                if (num == 1)
                {
                    text = text.Remove(0, 2);
                }
                this.View.ShowMessage(text, MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A new sequence string becomes the version id. The model is published with that version,
        /// and enableRightVers decides whether this version is set as the default. Errors gathered
        /// in the validation stream are shown in a batch tip and make the method return false.
        /// </summary>
        private bool DoPublisher(out WorkflowModelVersion wfVerModel, out bool isDefaultVer)
        {
            bool enableRightVers;
            string text = DBServiceHelper.GetSequenceString(base.Context, 1)[0];
            wfVerModel = this.GetWorkflowVerModel(text, out isDefaultVer, out enableRightVers);
            ValidationStream validationStream = new ValidationStream(true);
            WorkflowModelServiceHelper.Publish(base.Context, this._wfMode, wfVerModel, enableRightVers, validationStream);
            bool hasError = validationStream.Errors.Count > 0;
            if (hasError)
            {
                OperateResultCollection operateResult = validationStream.GetOperateResult();
                this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Publishes and creates a template, or refuses with an error shown. Both the create
        /// permission and a free template number are required. With activation permission the
        /// template is created Available. Without it the user is asked first; a Yes re-runs the
        /// whole of Finish with askActiveteTemplate false, which creates the template as Temporary.
        /// In the asking case this call returns false and its out values stay null and false.
        /// </summary>
        private bool PublisherAndCreateTemplate(out WorkflowModelVersion wfVerModel, out bool isDefaultVer, bool askActiveteTemplate = true)
        {
            isDefaultVer = false;
            wfVerModel = null;
            string tip = string.Empty;
            // The literal matches PermissionId_Template_Create.
            bool hasCreateAuth = this.CheckTemplateAuth("fce8b1aca2144beeb3c6655eaf78bc34");
            if (!hasCreateAuth)
            {
                tip = ResManager.LoadKDString("用户没有创建流程模板的权限！", "002406030017674", SubSystemType.WF);
                this.View.ShowErrMessage(tip, "", MessageBoxType.Notice);
                return false;
            }
            string number = Convert.ToString(this.Model.GetValue("FStep2Number"));
            // A false result from this check is reported as the number already being used.
            bool isNumberUnique = WorkflowTemplateServiceHelper.CheckTempNumberRepeat(this.View.Context, number);
            if (!isNumberUnique)
            {
                tip = string.Format(ResManager.LoadKDString("违反字段唯一性要求：编码：{0} 在当前系统中已经使用！", "002406030017683", SubSystemType.WF), number);
                this.View.ShowErrMessage(tip, "", MessageBoxType.Notice);
                return false;
            }
            // The literal matches PermissionId_Template_Activete.
            bool hasActiveteAuth = this.CheckTemplateAuth("06392ee0a61143de86232dcc4e9d9344");
            bool publisherStatus = false;
            if (hasActiveteAuth)
            {
                publisherStatus = this.DoPublisherAndCreateTemplate(out wfVerModel, out isDefaultVer, EnumStatus.TemplateStatus.Available);
            }
            else if (!askActiveteTemplate)
            {
                publisherStatus = this.DoPublisherAndCreateTemplate(out wfVerModel, out isDefaultVer, EnumStatus.TemplateStatus.Temporary);
            }
            else
            {
                tip = ResManager.LoadKDString("您当前没有流程模板的启用权限，是否发布为【创建】状态的流程模板？", "002406030017686", SubSystemType.WF);
                // The re-entered Finish repeats the model check and the audit warning before
                // publishing.
                this.View.ShowMessage(tip, MessageBoxOptions.YesNo, delegate (MessageBoxResult e)
                {
                    if (e == MessageBoxResult.Yes)
                    {
                        this.Finish(false);
                    }
                }, "", MessageBoxType.Notice);
            }
            return publisherStatus;
        }

        /// <summary>
        /// Like DoPublisher but also builds a template with the given status. The template's
        /// legality is checked before anything is published, and a failed check shows its result
        /// and returns false. The isDefaultVer passed to the service always equals the
        /// enableRightVers that DoPublisher uses, since GetWorkflowVerModel sets both from the same
        /// value.
        /// </summary>
        private bool DoPublisherAndCreateTemplate(out WorkflowModelVersion wfVerModel, out bool isDefaultVer, EnumStatus.TemplateStatus tempStatue)
        {
            bool enableRightVers;
            string text = DBServiceHelper.GetSequenceString(base.Context, 1)[0];
            wfVerModel = this.GetWorkflowVerModel(text, out isDefaultVer, out enableRightVers);
            WorkFlowTemplateModel templateModel = this.GetTemplateModel(wfVerModel, tempStatue);
            IOperationResult operationResult = new OperationResult();
            bool templateLegal = WorkflowTemplateServiceHelper.CheckTemplateOprLegal(this.View.Context, templateModel.DataEntity, "", ref operationResult);

            if (templateLegal)
            {
                ValidationStream validationStream = new ValidationStream(true);
                WorkflowModelServiceHelper.PublishAndCreateTemplate(this.View.Context, this._wfMode, wfVerModel, templateModel, isDefaultVer, validationStream);
                if (validationStream.Errors.Count > 0)
                {
                    OperateResultCollection operateResult = validationStream.GetOperateResult();
                    this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
                    return false;
                }
                return true;
            }
            else
            {
                this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                return false;
            }
        }

        /// <summary>
        /// The order matters: the dialog result and return data are set and handed to the parent
        /// before the old templates are upgraded and the form closes. The parent receives the new
        /// version id only when it became the default version, otherwise an empty string.
        /// </summary>
        private void AfterPublish(WorkflowModelVersion wfVerModel, bool isDefaultVer)
        {
            string versionId = wfVerModel.VersionId;
            this.View.SetClientDialogResult(MessageBoxResult.OK);
            string clientData = isDefaultVer ? versionId : "";
            this.View.SetClientReturnData(clientData);
            this.View.ReturnToParentWindow(true);
            this.Upgrade(wfVerModel);
            this.View.Close();
        }

        /// <summary>
        /// Collects the detail ids of ticked FStep3OldVersion rows, skipping zero ids, and asks the
        /// service to point them at the new version. Rows never loaded, for example when the
        /// old-version step was never shown, add nothing, and the service is still called with an
        /// empty list.
        /// </summary>
        private void Upgrade(WorkflowModelVersion wfVerModel)
        {
            Entity entity = this.View.BillBusinessInfo.GetEntity("FStep3OldVersion");
            Field selectedField = this.View.BillBusinessInfo.GetField("FStep3Selected");
            Field tmpDetailIdField = this.View.BillBusinessInfo.GetField("FStep3TmpDetailID");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            List<long> detailIds = new List<long>();
            foreach (DynamicObject dynamicObject in entityDataObject)
            {
                bool selected = Convert.ToBoolean(selectedField.DynamicProperty.GetValue(dynamicObject));
                if (selected)
                {
                    long detailId = Convert.ToInt64(tmpDetailIdField.DynamicProperty.GetValue(dynamicObject));
                    if (detailId != 0)
                    {
                        detailIds.Add(detailId);
                    }
                }
            }
            WorkflowModelServiceHelper.UpgradeVersion(base.Context, detailIds, wfVerModel.VersionId);
        }

        /// <summary>
        /// Checks one function permission of the current user against the wf_Template business
        /// object and returns whether it passed.
        /// </summary>
        private bool CheckTemplateAuth(string permissionId)
        {
            Context context = this.View.Context;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "wf_Template";
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, businessObject, permissionId);
            return permissionAuthResult.Passed;
        }

        /// <summary>
        /// 检验工作流模型
        /// </summary>
        /// <returns> 校验是否通过，不通过时提示异常信息 </returns>
        private bool CheckTheWorkFlowModel()
        {
            Process designProcess = this._wfMode.DesignDefinition;
            ValidationStream vStream = new ValidationStream(true);
            // The process type is set on the stream before validating so checks that depend on the
            // type can see it.
            vStream.ProcessType = this._wfMode.ProcessType.ToString();
            designProcess.Validate(vStream);
            bool hasErrors = vStream.Errors.Count > 0;
            if (hasErrors)
            {
                OperateResultCollection operateResult = vStream.GetOperateResult();
                this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
            }
            return !hasErrors;
        }

        private bool CheckMustInput()
        {
            return true;
        }

        /// <summary>
        ///   检查该流程是否支持审核。
        /// </summary>
        private string CheckAuditOperation()
        {
            if (this._wfMode.ProcessType != EnumStatus.ProcessType.BillAudit)
            {
                return "";
            }
            if (!StringUtils.IsEmpty(this._wfMode.StatusField))
            {
                FormMetadata cachedFormMetaData = FormMetaDataCache.GetCachedFormMetaData(base.Context, this._wfMode.ObjectTypeId);
                BillStatusField billStatusField = cachedFormMetaData.BusinessInfo.GetBillStatusField();
                if (billStatusField == null || !StringUtils.EqualsIgnoreCase(this._wfMode.StatusField, billStatusField.Key))
                {
                    return "";
                }
            }
            Process processDesign = this._wfMode.DesignDefinition;
            if (!this.ActionHasAuditOperation(processDesign))
            {
                return ResManager.LoadKDString("当前流程的所有节点都没有关联审核操作，这样单据将无法正常审核，请确认是否要发布？", "002406000009462", SubSystemType.WF, new object[0]);
            }
            StringBuilder stringBuilder = new StringBuilder();
            // The list holds one process per test path through the design, each listing that
            // path's activities in order.
            List<Process> list = processDesign.CreateTestElement();
            // A path is dropped when its last activity still has an outgoing line, or when that
            // activity has actions and all of them are message actions. First throws if a path's
            // last activity is not in the design.
            list.RemoveAll(delegate (Process p)
            {
                Activity endActivity = processDesign.Activities.First((Activity a) => a.ActivityId == p.Activities.Last<Activity>().ActivityId);
                if (processDesign.Lines.Any((Line line) => line.SourceId == endActivity.ActivityId))
                {
                    return true;
                }
                return endActivity.ActionEvents.Count > 0 && endActivity.ActionEvents.All((ActionEvent action) => action is MessageAction);
            });
            if (list.Count == 0)
            {
                return "";
            }
            using (List<Process>.Enumerator enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Sets are used so an activity with several matching actions counts once.
                    HashSet<Activity> auditActivities = new HashSet<Activity>();
                    HashSet<Activity> unAuditActivities = new HashSet<Activity>();
                    foreach (Activity testActivity in enumerator.Current.Activities)
                    {
                        Activity activity = (from a in processDesign.Activities
                                             where a.ActivityId == testActivity.ActivityId
                                             select a).First<Activity>();
                        foreach (ActionEvent actionEvent in activity.ActionEvents)
                        {
                            if (actionEvent is ApprovalAction)
                            {
                                IEnumerable<AssignResult> constValue = ((ApprovalAction)actionEvent).Actions.GetConstValue<IEnumerable<AssignResult>>();
                                if (constValue != null)
                                {
                                    // An approval action counts as auditing when any of its
                                    // constant results uses the Audit operation key, and as
                                    // unauditing for UnAudit or AbortWithUnAuditProcInst; one
                                    // action can count in both sets.
                                    if (constValue.Any((AssignResult o) => StringUtils.EqualsIgnoreCase(o.OperationKey, "Audit")))
                                    {
                                        auditActivities.Add(activity);
                                    }
                                    if (constValue.Any((AssignResult o) => StringUtils.EqualsIgnoreCase(o.OperationKey, "UnAudit") || StringUtils.EqualsIgnoreCase(o.OperationKey, "AbortWithUnAuditProcInst")))
                                    {
                                        unAuditActivities.Add(activity);
                                    }
                                }
                            }
                            else if (actionEvent is InvokeOperationAction)
                            {
                                InvokeOperationAction invokeOperationAction = (InvokeOperationAction)actionEvent;
                                string operationNumber = invokeOperationAction.OperationNumber.GetConstValue<string>();
                                if (!StringUtils.IsEmpty(operationNumber))
                                {
                                    if (StringUtils.EqualsIgnoreCase(operationNumber, "Audit"))
                                    {
                                        // An invoked Audit counts only when its form id is a
                                        // constant or a variable other than TargetFormId.
                                        VariableView variable = invokeOperationAction.FormId.GetVariable(null);
                                        if (variable == null || !StringUtils.EqualsIgnoreCase(variable.VarName, "TargetFormId"))
                                        {
                                            auditActivities.Add(activity);
                                        }
                                    }
                                    else if (StringUtils.EqualsIgnoreCase(operationNumber, "UnAudit") || StringUtils.EqualsIgnoreCase(operationNumber, "AbortWithUnAuditProcInst"))
                                    {
                                        unAuditActivities.Add(activity);
                                    }
                                }
                            }
                        }
                    }
                    // A path is flagged when it neither audits nor unaudits. Example: a path
                    // through Start, Approve and End whose actions are all message actions and
                    // approvals without an Audit result.
                    if (auditActivities.Count == 0 && unAuditActivities.Count == 0)
                    {
                        stringBuilder.Append(string.Format(ResManager.LoadKDString("流程从[{0}]到[{1}]的路线中未关联审核操作，这样单据将无法正常审核，请确认是否需要关联。", "002406030049188", SubSystemType.WF), enumerator.Current.Activities.First<Activity>().DisplayName, enumerator.Current.Activities.Last<Activity>().DisplayName));
                        stringBuilder.AppendLine();
                    }
                    // More than one auditing node on one path is flagged, and their display names
                    // are joined with commas.
                    if (auditActivities.Count > 1)
                    {
                        string value = string.Join(",", from o in auditActivities
                                                        select o.DisplayName);
                        stringBuilder.Append(string.Format(ResManager.LoadKDString("流程从[{0}]到[{1}]的路线中有多个节点({2})关联了审核操作，将导致流程无法正常完成，请修改流程。", "002406030049189", SubSystemType.WF), new object[]
                        {
                        enumerator.Current.Activities.First<Activity>().DisplayName,
                        enumerator.Current.Activities.Last<Activity>().DisplayName,
                        value
                        }));
                        stringBuilder.AppendLine();
                    }
                }
            }
            if (stringBuilder.Length > 0)
            {
                // The heading goes in front only when at least one path produced a line, so an
                // empty result still means no warning.
                stringBuilder.Insert(0, "\r\n");
                stringBuilder.Insert(0, ResManager.LoadKDString("当前流程存在以下问题，请确认是否要发布？", "002406030049190", SubSystemType.WF));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 工作流业务是否存在审核操作
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        private bool ActionHasAuditOperation(Process process)
        {
            foreach (Activity activity in process.Activities)
            {
                foreach (ActionEvent actionEvent in activity.ActionEvents)
                {
                    if (actionEvent is ApprovalAction)
                    {
                        IEnumerable<AssignResult> constValue = ((ApprovalAction)actionEvent).Actions.GetConstValue<IEnumerable<AssignResult>>();
                        if (constValue != null)
                        {
                            if (constValue.Any((AssignResult o) => StringUtils.EqualsIgnoreCase(o.OperationKey, "Audit")))
                            {
                                return true;
                            }
                            continue;
                        }
                    }
                    else if (actionEvent is InvokeOperationAction)
                    {
                        InvokeOperationAction invokeOperationAction = (InvokeOperationAction)actionEvent;
                        string constValue = invokeOperationAction.OperationNumber.GetConstValue<string>();
                        if (!StringUtils.IsEmpty(constValue) && StringUtils.EqualsIgnoreCase(constValue, "Audit"))
                        {
                            VariableView variable = invokeOperationAction.FormId.GetVariable(null);
                            if (variable == null || !StringUtils.EqualsIgnoreCase(variable.VarName, "TargetFormId"))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Builds the version record for the values typed in step 1 with status Creating.
        /// isSetDefVer comes from FStep1IsSetDefaultVer but is forced true when the model has no
        /// VersionId yet, so a first publish always becomes the default. isDefaultVer always
        /// receives the same value. As a side effect the in-memory model is marked Enabled, which
        /// the publish calls then carry.
        /// </summary>
        private WorkflowModelVersion GetWorkflowVerModel(string verID, out bool isDefaultVer, out bool isSetDefVer)
        {
            string text = (string)this.Model.GetValue("FStep1Version");
            DateTime systemDateTime = TimeServiceHelper.GetSystemDateTime(base.Context);
            isSetDefVer = (bool)this.Model.GetValue("FStep1IsSetDefaultVer");
            if (string.IsNullOrWhiteSpace(this._wfMode.VersionId))
            {
                isSetDefVer = true;
            }
            isDefaultVer = isSetDefVer;
            this._wfMode.EnableStatus = EnumStatus.EnableStatus.Enabled;
            return new WorkflowModelVersion
            {
                CreateTime = systemDateTime,
                CreatorId = this.View.Context.UserId,
                Definition = this._wfMode.DesignDefinition,
                DesignerXml = this._wfMode.DesignerXml,
                VersionId = verID,
                Version = text,
                Description = (this.Model.GetValue("FStep1Description") as LocaleValue),
                Status = EnumStatus.DefinitionVersionStatus.Creating
            };
        }

        /// <summary>
        /// Maps the step 2 fields onto a new template model with the given status. The org is
        /// stored as the text of the org field's reference id. A single launch configuration,
        /// marked default, points at this model and the new version id. Participants are added from
        /// the five auth grids, and the template type is set only when FStep2TemplateType has a
        /// value.
        /// </summary>
        private WorkFlowTemplateModel GetTemplateModel(WorkflowModelVersion wfVerMode, EnumStatus.TemplateStatus tempStatue)
        {
            IWizardFormView wizardFormView = this.View;
            if (wizardFormView == null)
            {
                return null;
            }
            WorkFlowTemplateModel workFlowTemplateModel = new WorkFlowTemplateModel();
            workFlowTemplateModel.Code = (wizardFormView.Model.GetValue("FStep2Number") as string);
            workFlowTemplateModel.DisplayName = (wizardFormView.Model.GetValue("FStep2Name") as LocaleValue);
            workFlowTemplateModel.FormID = this._wfMode.ObjectTypeId;
            BaseDataField baseDataField = wizardFormView.BusinessInfo.GetField("FStep2OrgId") as BaseDataField;
            workFlowTemplateModel.OrgID = baseDataField.RefIDDynamicProperty.GetValue(wizardFormView.Model.DataObject).ToString();

            workFlowTemplateModel.Policy = (EnumStatus.PrcPolicy)Convert.ToInt32(wizardFormView.Model.GetValue("FStep2Policy"));
            workFlowTemplateModel.CanInherit = Convert.ToBoolean(wizardFormView.Model.GetValue("FStep2CanInherit"));
            workFlowTemplateModel.Description = (wizardFormView.Model.GetValue("FStep2Description") as LocaleValue);
            workFlowTemplateModel.CreatTime = TimeServiceHelper.GetSystemDateTime(wizardFormView.Context);
            workFlowTemplateModel.CreatUser = wizardFormView.Context.UserId.ToString();
            workFlowTemplateModel.Status = tempStatue;
            workFlowTemplateModel.ShowPostSelect = true;
            workFlowTemplateModel.ShowApprovalPostSelect = true;
            workFlowTemplateModel.WithOutOrg = Convert.ToBoolean(wizardFormView.Model.GetValue("FStep2WithoutOrg"));
            workFlowTemplateModel.ProcessType = this._wfMode.ProcessType;
            PrcLaunchConfigModel item = new PrcLaunchConfigModel
            {
                IsDefaultPrc = true,
                PrcID = this._wfMode.Id,
                Version = wfVerMode.VersionId
            };
            workFlowTemplateModel.PrcLaunchConfig.Add(item);
            this.SetUserAuth(wizardFormView, workFlowTemplateModel);
            this.SetRoleAuth(wizardFormView, workFlowTemplateModel);
            this.SetPostAuth(wizardFormView, workFlowTemplateModel);
            this.SetStaffAuth(wizardFormView, workFlowTemplateModel);
            this.SetDepartmentAuth(wizardFormView, workFlowTemplateModel);
            object value = wizardFormView.Model.GetValue("FStep2TemplateType");
            if (value != null)
            {
                workFlowTemplateModel.TemplateType = int.Parse(((DynamicObject)value)["Id"].ToString());
            }
            return workFlowTemplateModel;
        }

        /// <summary>
        /// The create-template checkbox read as a bool; it decides field requirements, step
        /// skipping and the publish path.
        /// </summary>
        private bool AutoCreateTemplate()
        {
            return Convert.ToBoolean(this.View.Model.GetValue("FStep1CreateTemplate"));
        }

        /// <summary>
        /// Adds one department entry per filled FDepartmentKey row, with its include-sub flag and
        /// the FLatitude value. The helper count is only a gate: once it is above zero, every row
        /// is walked and empty rows are skipped.
        /// </summary>
        private void SetDepartmentAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
        {
            int entryCount = WorkflowPlugInHelper.GetEntryCount(childView, "FDepartments", "FDepartmentKey");
            if (entryCount > 0)
            {
                entryCount = childView.Model.GetEntryRowCount("FDepartments");
                for (int i = 0; i < entryCount; i++)
                {
                    DynamicObject dynamicObject = childView.Model.GetValue("FDepartmentKey", i) as DynamicObject;
                    if (dynamicObject != null)
                    {
                        bool isIncludeSub = Convert.ToBoolean(childView.Model.GetValue("FIsIncludeSub", i));
                        DepartmentAuthLautitude latitude = (DepartmentAuthLautitude)Convert.ToInt32(childView.Model.GetValue("FLatitude"));
                        DepartmentAuthModel departmentAuthModel = new DepartmentAuthModel();
                        departmentAuthModel.DepartmentId = Convert.ToInt64(dynamicObject["Id"]);
                        departmentAuthModel.IsIncludeSub = isIncludeSub;
                        departmentAuthModel.Latitude = latitude;
                        tmpmodel.DepartmentAuth.Add(departmentAuthModel);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the id of each filled FBaseStaff row, gated by the helper count as for departments.
        /// </summary>
        private void SetStaffAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
        {
            int entryCount = WorkflowPlugInHelper.GetEntryCount(childView, "FStaffs", "FBaseStaff");
            if (entryCount > 0)
            {
                entryCount = childView.Model.GetEntryRowCount("FStaffs");
                for (int i = 0; i < entryCount; i++)
                {
                    DynamicObject dynamicObject = childView.Model.GetValue("FBaseStaff", i) as DynamicObject;
                    if (dynamicObject != null)
                    {
                        StaffAuthModel staffAuthModel = new StaffAuthModel();
                        staffAuthModel.StaffId = Convert.ToInt64(dynamicObject["Id"]);
                        tmpmodel.StaffAuth.Add(staffAuthModel);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the id of each filled FBasePost row, gated by the helper count as for departments.
        /// </summary>
        private void SetPostAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
        {
            int entryCount = WorkflowPlugInHelper.GetEntryCount(childView, "FPOSTS", "FBasePost");
            if (entryCount > 0)
            {
                entryCount = childView.Model.GetEntryRowCount("FPOSTS");
                for (int i = 0; i < entryCount; i++)
                {
                    DynamicObject dynamicObject = childView.Model.GetValue("FBasePost", i) as DynamicObject;
                    if (dynamicObject != null)
                    {
                        PostAuthModel postAuthModel = new PostAuthModel();
                        postAuthModel.PostId = Convert.ToInt64(dynamicObject["Id"]);
                        tmpmodel.PostAuth.Add(postAuthModel);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the id of each filled FBaseRole row, gated by the helper count as for departments.
        /// </summary>
        private void SetRoleAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
        {
            int entryCount = WorkflowPlugInHelper.GetEntryCount(childView, "FRoles", "FBaseRole");
            if (entryCount > 0)
            {
                entryCount = childView.Model.GetEntryRowCount("FRoles");
                for (int i = 0; i < entryCount; i++)
                {
                    DynamicObject dynamicObject = childView.Model.GetValue("FBaseRole", i) as DynamicObject;
                    if (dynamicObject != null)
                    {
                        RoleAuthModel roleAuthModel = new RoleAuthModel();
                        roleAuthModel.RoleId = Convert.ToInt64(dynamicObject["Id"]);
                        tmpmodel.RoleAuth.Add(roleAuthModel);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the id of each filled FBaseUser row, gated by the helper count as for departments.
        /// </summary>
        private void SetUserAuth(IDynamicFormView childView, WorkFlowTemplateModel tmpmodel)
        {
            int entryCount = WorkflowPlugInHelper.GetEntryCount(childView, "FUsers", "FBaseUser");
            if (entryCount > 0)
            {
                entryCount = childView.Model.GetEntryRowCount("FUsers");
                for (int i = 0; i < entryCount; i++)
                {
                    DynamicObject dynamicObject = childView.Model.GetValue("FBaseUser", i) as DynamicObject;
                    if (dynamicObject != null)
                    {
                        UserAuthModel userAuthModel = new UserAuthModel();
                        userAuthModel.UserId = Convert.ToInt64(dynamicObject["Id"]);
                        tmpmodel.UserAuth.Add(userAuthModel);
                    }
                }
            }
        }

        /// <summary>
        /// Keys of the wizard's form, entries, fields, steps and buttons; the methods above pass
        /// the same values as literals, so a key change must be made in both places.
        /// </summary>
        private const string FormId_Template = "wf_Template";

        private const string Entity_FPOSTS = "FPOSTS";

        private const string Entity_FRoles = "FRoles";

        private const string Entity_FORGS = "FORGS";

        private const string Entity_FDepartments = "FDepartments";

        private const string Entity_FStaffs = "FStaffs";

        private const string Entity_FStep3OldVersion = "FStep3OldVersion";

        private const string Field_FStep1Version = "FStep1Version";

        private const string Field_FStep1Description = "FStep1Description";

        private const string Field_FStep1IsSetDefaultVer = "FStep1IsSetDefaultVer";

        private const string Field_FStep1CreateTemplate = "FStep1CreateTemplate";

        private const string Field_FStep2Number = "FStep2Number";

        private const string Field_FStep2Name = "FStep2Name";

        private const string Field_FStep2FormID = "FStep2FormID";

        private const string Field_FStep2OrgId = "FStep2OrgId";

        private const string Field_FStep2Policy = "FStep2Policy";

        private const string Field_FStep2TemplateType = "FStep2TemplateType";

        private const string Field_FStep2Description = "FStep2Description";

        private const string Field_FStep2CanInherit = "FStep2CanInherit";

        private const string Field_FStep2WithoutOrg = "FStep2WithoutOrg";

        private const string Field_FStep2ProcessType = "FStep2ProcessType";

        private const string Field_FStep3Selected = "FStep3Selected";

        private const string Field_FStep3TmpDetailID = "FStep3TmpDetailID";

        private const string Field_FStep3TempNumber = "FStep3TempNumber";

        private const string Field_FStep3TempName = "FStep3TempName";

        private const string Field_FStep3Org = "FStep3Org";

        private const string Field_FStep3LaunchDes = "FStep3LaunchDes";

        private const string Field_FStep3VersionNumber = "FStep3VersionNumber";

        private const string Step_FWizardNewVersion = "FWizardNewVersion";

        private const string Step_FWizardTemplate = "FWizardTemplate";

        private const string Step_FWizardOldVersion = "FWizardOldVersion";

        private const string Button_FCancel = "FCancel";

        private const string Button_FPrevious = "FPrevious";

        private const string Button_FNext = "FNext";

        private const string Button_FFinish = "FFinish";

        /// <summary>
        /// Function permission ids checked against wf_Template; CheckTemplateAuth calls pass the
        /// literal values directly.
        /// </summary>
        private const string PermissionId_Template_Create = "fce8b1aca2144beeb3c6655eaf78bc34";

        private const string PermissionId_Template_Modify = "f323992d896745fbaab4a2717c79ce2e";

        private const string PermissionId_Template_Activete = "06392ee0a61143de86232dcc4e9d9344";

        /// <summary>
        /// Process definition id from the open parameters; InitUpgradeEntity compares it with each
        /// launch configuration's process id.
        /// </summary>
        private string _procDefID = "";

        /// <summary>
        /// The workflow model being published, loaded once at initialization and changed in place
        /// by the auto-fix and by GetWorkflowVerModel.
        /// </summary>
        private WorkflowModel _wfMode;

        /// <summary>
        /// Metadata of the model's bill form, used for the org filters and the without-org default.
        /// </summary>
        private FormMetadata _meta;

        private BusinessInfo _tmpInfo;

        /// <summary>
        /// Shared helper for the participant tree, grids and lookup filters; created in
        /// LoadOpenParameter from this view.
        /// </summary>
        private ProcTemplateEditHelper _tempHelper;

        /// <summary>
        /// Step 2 fields whose required mark follows the create-template checkbox.
        /// </summary>
        private string[] _templateMustInputKeys = new string[]
        {
            "FStep2Number",
            "FStep2Name",
            "FStep2FormID",
            "FStep2OrgId",
            "FStep2Policy"
        };

        /// <summary>
        /// Set once the old-version grid has been filled or the modify permission has failed, so
        /// the grid is built at most once per wizard.
        /// </summary>
        private bool _finishReadOldVersion;
    }
}
