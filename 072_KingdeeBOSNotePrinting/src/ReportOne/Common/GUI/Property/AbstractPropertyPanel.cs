/*
 * Base class for property panels that edit the selected report elements. It sets 8-unit insets and
 * gives a do-nothing or default answer for every panel hook, so subclasses override only what they
 * need. A caller passes the selection to updateElementValue, which forwards each element path to a
 * per-element overload. The combo helpers fill field pickers from a data set fetched from an
 * IR1DataManager by name. They sort fields into base-data fields and plain fields, and a base-data
 * choice can then narrow a second combo to that field's sub-fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.Ctrl.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    public class AbstractPropertyPanel : KDPanel, IPropertyPanel
    {
        public AbstractPropertyPanel()
        {
            this.setCustomInsets(new Kingdee.BOS.NotePrinting.Ctrl.Print.Util.Insets(8,8,8,8));
        }

        public virtual KDPanel GetPanel()
        {
            return this;
        }

        /// <summary>
        /// Visits every selected path in order. PanelTextData instances get the two-argument
        /// overload with a flag that is true when more than one element is selected (two paths give
        /// true, one gives false); every other panel gets the one-argument overload. An empty array
        /// does nothing.
        /// </summary>
        public virtual void updateElementValue(ElementPath[] eles)
        {
            bool isMulSelect = eles.Length>1;
            for (int i = 0; i < eles.Length; ++i)
            {
                if (this is Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.PanelTextData)
                {
                    updateElementValue(eles[i], isMulSelect);
                }
                else
                {
                    this.updateElementValue(eles[i]);
                }
            }
        }

        /// <summary>
        /// Per-element hook that is empty here, so a subclass that does not override it applies
        /// nothing.
        /// </summary>
        protected virtual void updateElementValue(ElementPath elePath)
        {
            
        }

        protected virtual void updateElementValue(ElementPath elePath, bool isMulSelect)
        {
        }

        public virtual void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {

        }

        /// <summary>
        /// Default check that always passes; a subclass returns false to reject the values entered
        /// in its controls.
        /// </summary>
        public virtual bool verify()
        {
            return true;
        }

        public virtual void setContext(Object context)
        {
            
        }

        public virtual void outTab()
        {
            
        }

        public virtual void intoTab()
        {
            
        }

        public virtual string GetTitle()
        {
            return "";
        }

        public virtual void PrepareCtrlValue(ElementPath[] eps)
        {
            
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AbstractPropertyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "AbstractPropertyPanel";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 获取基础资料控件的关联菜单
        /// </summary>
        /// <param name="baseDataField"></param>
        /// <returns></returns>
        protected Kingdee.BOS.Core.Metadata.FormMetadata GetBaseDataFieldLinkInfo(Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField baseDataField)
        {
            // Returns null when the field has no LookUpObject or its FormId is null or empty;
            // otherwise the form metadata is fetched from the metadata service proxy by that form
            // id. baseDataField itself must not be null.
            Kingdee.BOS.Core.Metadata.FormMetadata formMetaData = null;
            string formId = null;
            if (baseDataField.LookUpObject != null)
            {
                formId = baseDataField.LookUpObject.FormId;
            }

            if (!string.IsNullOrEmpty(formId))
            {
                Kingdee.BOS.ServiceFacade.PelvaRa.Metadata.MetadataServiceV9Proxy MetaService = new Kingdee.BOS.ServiceFacade.PelvaRa.Metadata.MetadataServiceV9Proxy();
                formMetaData = MetaService.GetFormMetadata(formId, true);//表单元数据信息
            }
            return formMetaData;
        }

        /// <summary>
        /// Prefers the sub-fields that DataSourceUtil.GetSubField finds for the print field among
        /// mcFields, and falls back to fields read from the base data metadata only when that finds
        /// none. The returned list is always new, never mcFields itself.
        /// </summary>
        protected List<Field> GetBaseDataFields(Field notePrintField, List<Field> mcFields)
        {
            List<Field> fields = new List<Field>();
            ICollection<Field> baseDataFields = Kingdee.BOS.NotePrinting.Util.DataSourceUtil.GetSubField(notePrintField, mcFields);
            if (baseDataFields.Count>0)
            {
                fields.AddRange(baseDataFields); //找到打印字段的基础资料相关字段
            }
            else
            {
                Kingdee.BOS.NotePrinting.Util.DataSourceUtil.GetSubFieldByMetaData(notePrintField, fields);//找到基础资料元数据的所有字段
            }
            return fields;
        }
        #region combo helper
        /// <summary>
        /// Resets both combos, then puts an empty Field first in the base-data combo so that no
        /// base data can be chosen. Stops there when dm is null or dsName is empty. Otherwise
        /// fields with a FieldObject go to cbBaseDataField, fields that pass IsSimleField go to
        /// cbField, and any other field is left out.
        /// </summary>
        internal void PrepareFieldSupplyValue(ComboBox cbBaseDataField, ComboBox cbField, IR1DataManager dm, string dsName)
        {
            cbField.Items.Clear();
            cbBaseDataField.Items.Clear();
            cbBaseDataField.Items.Add(Field.ValueOf("", ""));
            if (dm == null)
                return;

            Field oldSelectedField = cbField.SelectedItem as Field;

            if (string.IsNullOrEmpty(dsName))
                return;

            // Only a List<Field> is used; any other object stored under dsName, or none, leaves
            // the combos with just the empty entry.
            Object ds = dm.GetObject(dsName);
            List<Field> fields = ds as List<Field>;
            if (fields != null && fields.Count != 0)
            {
                foreach (Field field in fields)
                {
                    //基础资料形态
                    if(field.FieldObject != null)
                    {
                        cbBaseDataField.Items.Add(field);
                    }
                    else if (Kingdee.BOS.NotePrinting.Util.DataSourceUtil.IsSimleField(field)) //其他形态
                    {
                        cbField.Items.Add(field);
                    }
                }
            }

            if (oldSelectedField != null && cbField.Items.Contains(oldSelectedField))
            {
                cbField.SelectedItem = oldSelectedField;
            }
            else
            {
                // Clears the selection in both combos when the former field is not offered again.
                cbField.SelectedIndex = -1;
                cbBaseDataField.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Refills cbField after a base-data choice. When field has a FieldObject and a non-blank
        /// Name, the combo lists that field's sub-fields from GetBaseDataFields. Otherwise it lists
        /// the data set's plain fields, meaning those without a FieldObject that pass IsSimleField.
        /// dm and field must not be null here.
        /// </summary>
        internal void PrepareFieldsByBaseData(ComboBox cbField, IR1DataManager dm, Field field, string dsName)
        {           
            // Read before Clear, because clearing the items also drops the selection; it is
            // reselected below only if an equal field is listed again.
            Field oldSelectedField = cbField.SelectedItem as Field;
            cbField.Items.Clear();
            Object ds = dm.GetObject(dsName);
            List<Field> fields = ds as List<Field>;           
            List<Field> m_fieldLisk;
            Field p;
            if (field.FieldObject != null && !string.IsNullOrWhiteSpace(field.Name))
            {
               if(fields != null)
                {
                   m_fieldLisk = GetBaseDataFields(field, fields);
                   foreach (Field item in m_fieldLisk)
                   {
                       p = item;
                       cbField.Items.Add(p);
                   }

                }                    
            }
            else
            {
                if (fields != null && fields.Count != 0)
                {
                    foreach (Field item in fields)
                    {
                        p = item;
                        if (p.FieldObject == null && Kingdee.BOS.NotePrinting.Util.DataSourceUtil.IsSimleField(p))
                        {
                            cbField.Items.Add(p);
                        }
                    }
                }
            }
            if (oldSelectedField != null && cbField.Items.Contains(oldSelectedField))
            {
                cbField.SelectedItem = oldSelectedField;
            }
            else
                cbField.SelectedIndex = -1;
        }

        /// <summary>
        /// Lists the data set fields whose Name contains field.Name followed by an underscore; for
        /// example, field "F1" matches "F1_Name". Because Contains is used, the match may occur
        /// anywhere in the name. When field has no FieldObject or has a blank Name, the combo is
        /// left empty. dm and field must not be null.
        /// </summary>
        internal void PrepareFieldsByActivity(ComboBox cbField, IR1DataManager dm, Field field, string dsName)
        {

            Field oldSelectedField = cbField.SelectedItem as Field;
            cbField.Items.Clear();
            Object ds = dm.GetObject(dsName);
            List<Field> fields = ds as List<Field>;
            
            if (field.FieldObject != null && !string.IsNullOrWhiteSpace(field.Name))
            {
                if (fields != null)
                {
                    List<Field> m_fieldList = fields.Where(p => p.Name.Contains(field.Name + "_")).ToList();
                    if (m_fieldList.Count > 0)
                    {
                        foreach (var p in m_fieldList)
                        {
                            // Turns off IsFullNameDisplay on the Field objects held in the data
                            // set list itself, not on copies, so the change is seen wherever those
                            // fields are shown later.
                            p.IsFullNameDisplay = false;
                        }
                        cbField.Items.AddRange(m_fieldList.ToArray());
                    }
                }
            }
            if (oldSelectedField != null && cbField.Items.Contains(oldSelectedField))
            {
                cbField.SelectedItem = oldSelectedField;
            }
            else
                cbField.SelectedIndex = -1;
        }
        #endregion

    }
}
