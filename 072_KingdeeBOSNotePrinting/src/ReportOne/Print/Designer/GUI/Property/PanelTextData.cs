/*
 * Property page that sets where a text element's content comes from: a bound data-source field,
 * typed custom text, or a dynamic field key. PrepareSupplyValue must run first, because it stores
 * the data manager, creates the binding tool once and fills the data-source list, and
 * PrepareCtrlValue uses all of these when it reads the selected elements back into the controls.
 * Picking a data source refills the base-data and field lists. Picking a base-data entry narrows
 * the field list, using node-prefixed names for workflow sources. updateElementValue writes the
 * chosen mode back to each element and clears the values of the other modes.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    public class PanelTextData : AbstractPropertyPanel
    {
        private System.Windows.Forms.RadioButton radCustom;
        private System.Windows.Forms.RadioButton radDynamic;
        private System.Windows.Forms.Label lblBindDs;
        private System.Windows.Forms.ComboBox cmbBindDs;
        private System.Windows.Forms.ComboBox cmbBindField;
        private System.Windows.Forms.Label lblBindField;
        private System.Windows.Forms.TextBox txtCustom;
        private System.Windows.Forms.RadioButton radBind;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbBaseDataField;
        private System.Windows.Forms.TextBox txtWorkflow;
        private System.Windows.Forms.TextBox txtDynamic;
        /// <summary>
        /// Created once in PrepareSupplyValue over the three combo boxes. PrepareCtrlValue hands it
        /// the source and field that all selected elements share, so it can show them.
        /// </summary>
        private IBindDataSourceTool bindTool;
        /// <summary>
        /// Data manager of the current page model, set in PrepareSupplyValue. Every field lookup by
        /// source name goes through it, so using it before PrepareSupplyValue fails on null.
        /// </summary>
        private IR1DataManager dm = null;
        /// <summary>
        /// Custom text as it was shown after PrepareCtrlValue. updateElementValue compares the box
        /// against it to tell whether the user edited the text during a multi-selection.
        /// </summary>
        private string prepareCustomText = "";
        /// <summary>
        /// Localized note that PrepareCtrlValue appends below the list of workflow fields it builds
        /// in txtWorkflow.
        /// </summary>
        private string strWorkflowText = ResManager.LoadKDString("说明：单据设置多个工作流时，可在一个套打文本中添加多个工作流数据源，以动态打印流程信息。", "002024030022658", SubSystemType.BD);

        public PanelTextData()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.radBind = new System.Windows.Forms.RadioButton();
            this.radCustom = new System.Windows.Forms.RadioButton();
            this.radDynamic = new System.Windows.Forms.RadioButton();
            this.lblBindDs = new System.Windows.Forms.Label();
            this.cmbBindDs = new System.Windows.Forms.ComboBox();
            this.cmbBindField = new System.Windows.Forms.ComboBox();
            this.lblBindField = new System.Windows.Forms.Label();
            this.txtCustom = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbBaseDataField = new System.Windows.Forms.ComboBox();
            this.txtWorkflow = new TextBox();
            this.txtDynamic = new TextBox();
            this.SuspendLayout();
            // 
            // radBind
            // 
            this.radBind.AutoSize = true;
            this.radBind.Location = new System.Drawing.Point(16, 7);
            this.radBind.Name = "radBind";
            this.radBind.Size = new System.Drawing.Size(49, 18);
            this.radBind.TabIndex = 0;
            this.radBind.Text = ResManager.LoadKDString("绑定", "002024030007009", SubSystemType.BD);
            this.radBind.UseVisualStyleBackColor = true;
            this.radBind.CheckedChanged += new System.EventHandler(this.radBind_CheckedChanged);
            // 
            // radCustom
            // 
            this.radCustom.AutoSize = true;
            this.radCustom.Checked = true;
            this.radCustom.Location = new System.Drawing.Point(16, 121);
            this.radCustom.Name = "radCustom";
            this.radCustom.Size = new System.Drawing.Size(61, 18);
            this.radCustom.TabIndex = 1;
            this.radCustom.TabStop = true;
            this.radCustom.Text = ResManager.LoadKDString("自定义", "002024030006475", SubSystemType.BD);
            this.radCustom.UseVisualStyleBackColor = true;
            this.radCustom.CheckedChanged += new System.EventHandler(this.radCustom_CheckedChanged);
            // 
            // radDynamicField
            // 
            this.radDynamic.AutoSize = true;
            this.radDynamic.Checked = true;
            this.radDynamic.Location = new System.Drawing.Point(16, 316);
            this.radDynamic.Name = "radDynamicField";
            this.radDynamic.Size = new System.Drawing.Size(73, 18);
            this.radDynamic.TabIndex = 1;
            this.radDynamic.TabStop = true;
            this.radDynamic.Text = ResManager.LoadKDString("动态字段", "002024030028751", SubSystemType.BD);
            this.radDynamic.UseVisualStyleBackColor = true;
            this.radDynamic.CheckedChanged += new System.EventHandler(this.radDynamic_CheckedChanged);
            // 
            // lblBindDs
            // 
            this.lblBindDs.AutoSize = true;
            this.lblBindDs.Location = new System.Drawing.Point(37, 31);
            this.lblBindDs.Name = "lblBindDs";
            this.lblBindDs.Size = new System.Drawing.Size(43, 14);
            this.lblBindDs.TabIndex = 2;
            this.lblBindDs.Text = ResManager.LoadKDString("数据源", "002024030006886", SubSystemType.BD);
            // 
            // cmbBindDs
            // 
            this.cmbBindDs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindDs.Enabled = false;
            this.cmbBindDs.FormattingEnabled = true;
            this.cmbBindDs.Location = new System.Drawing.Point(156, 28);
            this.cmbBindDs.Name = "cmbBindDs";
            this.cmbBindDs.Size = new System.Drawing.Size(373, 22);
            this.cmbBindDs.TabIndex = 3;
            this.cmbBindField.DropDownHeight = 210;
            this.cmbBindField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindField.Enabled = false;
            this.cmbBindField.FormattingEnabled = true;
            this.cmbBindField.IntegralHeight = false;
            this.cmbBindField.Location = new System.Drawing.Point(156, 89);
            this.cmbBindField.Name = "cmbBindField";
            this.cmbBindField.Size = new System.Drawing.Size(373, 22);
            this.cmbBindField.TabIndex = 5;
            // 
            // lblBindField
            // 
            this.lblBindField.AutoSize = true;
            this.lblBindField.Location = new System.Drawing.Point(37, 63);
            this.lblBindField.Name = "lblBindField";
            this.lblBindField.Size = new System.Drawing.Size(55, 14);
            this.lblBindField.TabIndex = 4;
            this.lblBindField.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.BD);
            // 
            // txtCustom
            // 
            this.txtCustom.Location = new System.Drawing.Point(40, 146);
            this.txtCustom.Multiline = true;
            this.txtCustom.Name = "txtCustom";
            this.txtCustom.Size = new System.Drawing.Size(489, 77);
            this.txtCustom.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(37, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 14);
            this.label1.TabIndex = 7;
            this.label1.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.BD);
            // 
            // cmbBaseDataField
            // 
            this.cmbBaseDataField.DropDownHeight = 210;
            this.cmbBaseDataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaseDataField.Enabled = false;
            this.cmbBaseDataField.FormattingEnabled = true;
            this.cmbBaseDataField.IntegralHeight = false;
            this.cmbBaseDataField.Location = new System.Drawing.Point(156, 59);
            this.cmbBaseDataField.Name = "cmbBaseDataField";
            this.cmbBaseDataField.Size = new System.Drawing.Size(373, 22);
            this.cmbBaseDataField.TabIndex = 8;
            this.txtWorkflow.Enabled = true;
            this.txtWorkflow.Location = new System.Drawing.Point(40, 233);
            this.txtWorkflow.Multiline = true;
            this.txtWorkflow.Name = "txtWorkflow";
            this.txtWorkflow.Size = new System.Drawing.Size(489, 77);
            this.txtWorkflow.TabIndex = 9;
            this.txtDynamic.Location = new System.Drawing.Point(40, 343);
            this.txtDynamic.Name = "txtDynamic";
            this.txtDynamic.Size = new System.Drawing.Size(489, 22);
            this.txtDynamic.TabIndex = 10;
            // 
            // PanelTextData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.txtWorkflow);
            this.Controls.Add(this.txtDynamic);
            this.Controls.Add(this.cmbBaseDataField);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtCustom);
            this.Controls.Add(this.cmbBindField);
            this.Controls.Add(this.lblBindField);
            this.Controls.Add(this.cmbBindDs);
            this.Controls.Add(this.lblBindDs);
            this.Controls.Add(this.radCustom);
            this.Controls.Add(this.radDynamic);
            this.Controls.Add(this.radBind);
            this.Name = "PanelTextData";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Reloads both field lists for the data source dsName, keeping the current field selection
        /// only if that field is still offered. Base-data fields (those with a FieldObject) go to
        /// cmbBaseDataField after a leading empty entry. For ordinary sources the simple fields go
        /// to cmbBindField; for workflow sources only names containing an underscore go there,
        /// shown by short name.
        /// </summary>
        private void prepareFieldSupplyValue(string dsName)
        {
            // Read before the lists are cleared, since clearing drops the selection.
            Field fBind = cmbBindField.SelectedItem as Field;
            object ds = dm.GetObject(dsName);
            cmbBindField.Items.Clear();
            cmbBaseDataField.Items.Clear();
            cmbBaseDataField.Items.Add(Field.ValueOf("", ""));
            if (ds != null && ds is List<Field>)
            {
                List<Field> fl = ds as List<Field>;
                if (fl != null && fl.Count != 0)
                {
                    foreach (Field fltmp in fl)
                    {
                        // A base-data field only ever goes to the base-data list, never straight
                        // into the field list.
                        if (fltmp.FieldObject != null)
                        {
                            //作为下拉列表选项
                            cmbBaseDataField.Items.Add(fltmp);
                        }
                        else if (!dsName.Contains("workflow.") && DataSourceUtil.IsSimleField(fltmp))
                        {
                            cmbBindField.Items.Add(fltmp);
                        }
                        else if (dsName.Contains("workflow.") && fltmp.Name.Contains("_"))
                        {
                            // Workflow fields are shown by short name; the flag is set on the
                            // objects taken from the data-source list.
                            fltmp.IsFullNameDisplay = false;
                            cmbBindField.Items.Add(fltmp);
                        }
                    }
                }
            }
            if (fBind != null && cmbBindField.Items.Contains(fBind))
            {
                cmbBindField.SelectedItem = fBind;
            }
            else
            {
                // When the old field is no longer offered, both selections are reset so no stale
                // base-data entry stays chosen.
                cmbBindField.SelectedIndex = -1;
                cmbBaseDataField.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// 绑定基础资料关联的字段
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dsName"></param>
        private void PrapareFieldsByBaseData(Field field, string dsName)
        {
            Field fCur = cmbBindField.SelectedItem as Field;
            cmbBindField.Items.Clear();
            // A base-data entry with a FieldObject and a name lists the fields that
            // GetBaseDataFields returns for it. Any other entry falls back to all simple fields
            // that are not base data themselves.
            if (field.FieldObject != null && !string.IsNullOrWhiteSpace(field.Name))
            {
                object ds = dm.GetObject(dsName);
                if (ds is List<Field> fl)
                {
                    var fields = GetBaseDataFields(field, fl);
                    foreach (var f in fields)
                    {
                        cmbBindField.Items.Add(f);
                    }
                }
            }
            else
            {
                object ds = dm.GetObject(dsName);
                if (ds != null && ds is List<Field>)
                {
                    List<Field> fl = ds as List<Field>;
                    if (fl != null && fl.Count != 0)
                    {
                        foreach (Field fltmp in fl)
                        {
                            if (fltmp.FieldObject == null)
                            {
                                if (DataSourceUtil.IsSimleField(fltmp))
                                    cmbBindField.Items.Add(fltmp);
                            }
                        }
                    }
                }
            }
            // Keeps the earlier field selected only when the refilled list still holds it;
            // otherwise nothing is selected.
            if (fCur != null && cmbBindField.Items.Contains(fCur))
            {
                cmbBindField.SelectedItem = fCur;
            }
            else cmbBindField.SelectedIndex = -1;
        }

        /// <summary>
        /// 绑定节点的动态字段
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dsName"></param>
        private void PrapareFieldsByActivity(Field field, string dsName)
        {
            Field flt = cmbBindField.SelectedItem as Field;
            cmbBindField.Items.Clear();
            // A blank node name or an entry without a FieldObject leaves the field list empty.
            if (field.FieldObject != null && !string.IsNullOrWhiteSpace(field.Name))
            {
                object ds = dm.GetObject(dsName);
                if (ds is List<Field> fl)
                {
                    // Node fields are those whose name contains the node name plus an underscore.
                    // For node N1, N1_Approver matches and N10_Approver does not, but XN1_Y also
                    // matches.
                    List<Field> fieldList = fl.Where(p => p.Name.Contains(field.Name + "_")).ToList();
                    if (fieldList.Count() > 0)
                    {
                        foreach (Field f in fieldList)
                        {
                            // Shows each node field by short name in the list.
                            f.IsFullNameDisplay = false;
                        }
                        cmbBindField.Items.AddRange(fieldList.ToArray());
                    }
                }
            }
            if (flt != null && cmbBindField.Items.Contains(flt))
            {
                cmbBindField.SelectedItem = flt;
            }
            else cmbBindField.SelectedIndex = -1;
        }

        #region IPropertyPanel 成员

        public override string GetTitle()
        {
            return ResManager.LoadKDString("数据", "002024030007003", SubSystemType.BD);
        }

        public override KDPanel GetPanel()
        {
            return this;
        }

        protected override void updateElementValue(ElementPath elePath, bool isMulSelect)
        {
            // The cast assumes the last component of each selected path is a text object.
            AbstractTextObject text = (AbstractTextObject)elePath.getLastPathComponent();
            if (radBind.Checked)
            {
                // With no source picked, the element keeps its existing source, but its field is
                // still replaced.
                if (cmbBindDs.SelectedIndex >= 0)
                {
                    DataExtend de = cmbBindDs.SelectedItem as DataExtend;
                    if (de == null) return;
                    text.GetDataSource().SetDs(de.Name);
                    text.setText(null);
                }
                if (cmbBindField.SelectedIndex >= 0)
                {
                    text.GetBindField().SetField(cmbBindField.SelectedItem as Field);
                }
                else
                {
                    // No field picked clears the element's binding field.
                    text.GetBindField().SetField(null);
                }
                //绑定后应将动态字段和自定义字段清空。
                text.SetDynamicKey("");
                text.setText("");
            }
            if (radCustom.Checked)
            {
                // In a multi-selection, a custom box left unchanged (shown blank when the texts
                // differed) keeps each element's own text, so the elements are not all overwritten
                // with one value.
                if (prepareCustomText == txtCustom.Text && isMulSelect)
                {
                    //多选且自定义框文本未修改时，保留各元素原有文本
                }
                else
                {
                    text.setText(txtCustom.Text);
                    text.SetDynamicKey("");
                }

                // Custom mode always drops any source and field binding.
                text.GetDataSource().SetDs(null);
                text.GetBindField().SetField(null);
            }
            else if (radDynamic.Checked)
            {
                //关联动态字段。
                text.SetDynamicKey(txtDynamic.Text);
                text.setText("");
                // Dynamic mode also stores the key as a field name on the FBillHead source,
                // through a new Field whose Name is the key.
                text.GetDataSource().SetDs("FBillHead");
                Field field = new Field();
                field.Name = txtDynamic.Text;
                text.GetBindField().SetField(field);
            }
        }

        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            dm = core.GetModel().DataManager;
            if (bindTool == null)
            {
                // Created only on the first call; later calls reuse it with the same combo boxes.
                bindTool = BindDataSourceToolFactory.CreateInstance(cmbBindDs, cmbBaseDataField, cmbBindField, this);
            }
            bindTool.SetCancelEventHandler(true);

            AbstractTextObject textObj = (AbstractTextObject)eps[0].getLastPathComponent();
            IBindDataSource bds = textObj.GetDataSource();
            // Only the first selected element decides this label: a workflow source gets the node
            // caption, any other source gets the base-data caption.
            if (bds.GetDs() != null && bds.GetDs().Contains("workflow."))
            {
                lblBindField.Text = ResManager.LoadKDString("流程节点", "002024030007099", SubSystemType.BD);
            }
            else
            {
                lblBindField.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.BD);
            }
            cmbBindDs.Items.Clear();
            DataExtend[] deArray = dm.GetAllDataExtends(new string[] { "param.context" });
            foreach (DataExtend de in deArray)
            {
                object ds = dm.GetObject(de.Name);
                // A data extend is offered only when the data manager returns an object for it.
                if (ds != null)
                {
                    cmbBindDs.Items.Add(de);
                }
            }
            // No source is preselected here; PrepareCtrlValue restores the shared one through the
            // bind tool.
            cmbBindDs.SelectedIndex = -1;
        }

        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            // The first element is the reference. The loop compares every element to it, including
            // itself, and raises a flag for each property that differs.
            AbstractTextObject textObj = (AbstractTextObject)eps[0].getLastPathComponent();

            bool isBind = textObj.isBindData();
            string strDs = textObj.GetDataSource().GetDs();
            Field field = textObj.GetBindField().GetField();
            string strText = textObj.getText();
            string strDynamicField = textObj.GetDynamicKey();

            bool bindChanged = false;
            bool dsChanged = false;
            bool textChanged = false;
            bool customChanged = false;
            txtWorkflow.Text = string.Empty;
            for (int k = 0; k < eps.Length; k++)
            {
                textObj = eps[k].getLastPathComponent() as AbstractTextObject;
                if (textObj == null) continue;
                if (!bindChanged)
                {
                    if (isBind != textObj.isBindData())
                    {
                        bindChanged = true;
                    }
                }
                if (!dsChanged)
                {
                    // Source names and custom texts are compared ignoring case, so Ds and ds count
                    // as equal.
                    if (string.Compare(strDs, textObj.GetDataSource().GetDs(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        dsChanged = true;
                    }
                }
                if (!textChanged)
                {
                    if (!Field.Equals(field, textObj.GetBindField().GetField()))
                    {
                        textChanged = true;
                    }
                }
                if (!customChanged)
                {
                    if (string.Compare(strText, textObj.getText(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        customChanged = true;
                    }
                }
            }

            // Mixed bind states clear the bind and custom radios and both text boxes, so no single
            // mode is shown.
            if (bindChanged)
            {
                radBind.Checked = false;
                radCustom.Checked = false;
                txtCustom.Text = "";
                txtDynamic.Text = "";
                prepareCustomText = txtCustom.Text;
            }
            else
            {
                // Mode priority: bound with no dynamic key shows Bind; any dynamic key shows
                // Dynamic even if the element also reports bound data; otherwise Custom is shown.
                if (isBind && string.IsNullOrWhiteSpace(strDynamicField))
                {
                    radBind.Checked = isBind;
                    radDynamic.Checked = !isBind;
                    radCustom.Checked = !isBind;
                }
                else if (!string.IsNullOrWhiteSpace(strDynamicField))
                {
                    radCustom.Checked = false;
                    radDynamic.Checked = true;
                }
                else
                {
                    radCustom.Checked = true;
                    radDynamic.Checked = false;
                }
                // Differing custom texts show an empty box, and that empty text also becomes
                // prepareCustomText.
                if (customChanged)
                {
                    txtCustom.Text = string.Empty;
                }
                else
                {
                    txtCustom.Text = strText;//自定义框文本
                    // For GetMultiField text, the workflow fields listed in its parentheses are
                    // rendered as readable names in txtWorkflow.
                    if (!string.IsNullOrWhiteSpace(strText) && strText.Contains("GetMultiField"))
                    {
                        // Captures the text between the first matching ASCII or full-width
                        // parentheses: GetMultiField(A_B_C,D_E) gives A_B_C,D_E.
                        Regex reg = new Regex("(?<=[(（])[^（）()]*(?=[)）])");
                        Match mc = reg.Match(strText);
                        String tempStrText = mc.Value;
                        string[] arrFieldText = tempStrText.Split(',');
                        ArrayList arrFieldBefore = new ArrayList();
                        foreach (string fieldText in arrFieldText)
                        {
                            string flag = fieldText;
                            string[] arrFieldName = flag.Split('_');
                            // Each entry needs at least three underscore parts. A_B_C gives source
                            // A and field B_C, D_E is skipped, and parts after the third are
                            // ignored.
                            if (arrFieldName.Count() < 3)
                            {
                                continue;
                            }
                            string dsName = arrFieldName[0];
                            string fieldName = arrFieldName[1] + "_" + arrFieldName[2];
                            object ds = dm.GetObject(dsName);
                            List<Field> fl = ds as List<Field>;

                            string strFieldName = string.Empty;
                            Field item = fl?.FirstOrDefault(p => p.Name.Equals(fieldName));
                            if (item != null)
                            {
                                // Strips parenthesized segments from the alias, so
                                // Node(Approver).Name becomes Node.Name.
                                string regex1 = @"\(([^)]*)\)";
                                string replacement1 = "";
                                // 创建正则表达式对象
                                Regex rg = new Regex(regex1);
                                if (item.FullAliasName != null)
                                    strFieldName = rg.Replace(item.FullAliasName, replacement1);
                                else
                                    strFieldName = string.Format("{0}.{1}", dsName, fieldName);
                            }
                            else
                            {
                                // An unknown source or field falls back to source.field, for
                                // example A.B_C.
                                strFieldName = string.Format("{0}.{1}", dsName, fieldName);
                            }
                            arrFieldBefore.Add("{" + strFieldName + "}");
                        }
                        if (arrFieldBefore.Count > 0)
                        {
                            // Names are braced and joined, as in {Node.Name} or {A.B_C}, then
                            // followed by a blank line and the note.
                            var tmp = string.Join(" or ", arrFieldBefore.ToArray());
                            txtWorkflow.Text = tmp + "\r\n\r\n" + strWorkflowText;
                        }
                    }
                    txtDynamic.Text = strDynamicField;//动态字段框文本
                }
                prepareCustomText = txtCustom.Text;
            }
            // A differing bind state or source hides both the source and the field; a differing
            // field alone hides just the field.
            bindTool.SetBindValue(dm, (bindChanged || dsChanged) ? null : strDs, (bindChanged || dsChanged || textChanged) ? null : field);
        }

        #endregion

        #region 事件处理

        private void radBind_CheckedChanged(object sender, EventArgs e)
        {
            // Bind mode enables the three combo boxes; the other modes disable them.
            cmbBindDs.Enabled = radBind.Checked;
            cmbBindField.Enabled = radBind.Checked;
            cmbBaseDataField.Enabled = radBind.Checked;
        }

        private void radCustom_CheckedChanged(object sender, EventArgs e)
        {
            // The text boxes stay enabled but become read-only outside their own mode.
            txtCustom.ReadOnly = !radCustom.Checked;
        }
        private void radDynamic_CheckedChanged(object sender, EventArgs e)
        {
            txtDynamic.ReadOnly = !radDynamic.Checked;
        }

        private void cmbBindDs_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataExtend de = cmbBindDs.SelectedItem as DataExtend;
            if (de != null)
            {
                prepareFieldSupplyValue(de.Name);
            }
        }

        private void cmbDaseData_SelectedIndexChanged(object sender, EventArgs e)
        {
            Field field = cmbBaseDataField.SelectedItem as Field;
            DataExtend de = cmbBindDs.SelectedItem as DataExtend;
            // Acts only when both a base-data entry and a source are selected. Workflow sources
            // list the node's fields; other sources list the base-data fields.
            if (field != null && de != null)
            {
                if (de.Name.Contains("workflow."))
                {
                    PrapareFieldsByActivity(field, de.Name);
                }
                else
                    PrapareFieldsByBaseData(field, de.Name);
            }
        }

        #endregion
    }

}
