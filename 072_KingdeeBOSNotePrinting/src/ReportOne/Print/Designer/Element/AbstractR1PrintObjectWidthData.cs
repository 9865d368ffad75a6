/*
 * Base for report elements bound to one field of one data set. The data-source and bound-field
 * holders are created on first access and set by dragging. UpdateFieldInfo re-resolves the bound
 * field: it looks the bound name up in the field list the data manager holds for the data set, and
 * for base-data sub-fields it first lets InitBasetData expand the matching base-data field. An
 * element counts as bound once a data-set name is set, and it is marked printable from
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Field = Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    /// <summary>
    /// 打印模板中只需要宽度列数据元素的抽象类型
    /// </summary>
    public abstract class AbstractR1PrintObjectWidthData : AbstractReportObject, IBind
    {
        private IBindDataSource _bindDs;
        private IBindField _bindField;

        public AbstractR1PrintObjectWidthData()
        {
            setPrint(true);
        }
        public Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.IPropertyPanel getExtendPropertyPanel(string key)
        {
            return null;
        }

        public IBindDataSource GetDataSource()
        {
            if (_bindDs == null)
            {
                _bindDs = new R1PrintBindDataSource();
            }
            return _bindDs;
        }

        public IBindField GetBindField()
        {
            if (_bindField == null)
            {
                _bindField = new BindField();
            }
            return _bindField;
        }

        /// <summary>
        /// 这个是文本绑定交叉表值区的字段关联
        /// </summary>
        /// <returns></returns>
        public IBindField GetDisplayField()
        {
            return null;
        }

        public virtual void UpdateFieldInfo(IR1DataManager dm)
        {
            string dataSet = GetDataSource().GetDs();
            Field bindFld = GetBindField().GetField();
            // Nothing is resolved without both a data-set name and a bound field, and an object
            // from the data manager that is not a List<Field> leaves the binding untouched.
            if (string.IsNullOrEmpty(dataSet) || bindFld == null)
            {
                return;
            }
            object fields = dm.GetObject(dataSet);
            if ((fields as List<Field>) != null)
            {
                var bc = fields as List<Field>;
                // 主键关联字段替换为基础资料关联字段
                if (bindFld.Name.Contains("."))
                {
                    // A dotted name such as F_Material.Number needs the list expanded only when no
                    // entry carries that exact name.
                    if (!bc.Exists(p => p.Name.Equals(bindFld.Name)))
                    {
                        InitBasetData(bindFld,
                            bc);
                    }
                }
                else
                {
                    // An undotted name is expanded unless some entry with that name already has a
                    // parent field.
                    if (!bc.Exists(p => p.ParentField != null && p.Name.Equals(bindFld.Name)))
                    {
                        InitBasetData(bindFld,
                            bc);
                    }
                }

                String nm = bindFld.Name;
                // Rebinds to the list's own instance: the first entry whose name matches
                // case-insensitively and that has no FieldObject wins.
                foreach (Field option in bc)
                {
                    if (option.Name.Equals(nm, StringComparison.OrdinalIgnoreCase) && option.FieldObject == null)
                    {
                        // Fields from workflow data sets are set to show their full name.
                        if (GetDataSource().GetDs().Contains("workflow."))
                        {
                            option.IsFullNameDisplay= true;
                        }
                        GetBindField().SetField(option);
                        return;
                    }
                }
                // Without a match the binding becomes a new Field built from the name, or null
                // when the name is blank.
                if (!string.IsNullOrWhiteSpace(nm))
                {
                    GetBindField().SetField(Field.ValueOf(nm)); 
                }else
                    GetBindField().SetField(null); 

            }
        }
        /// <summary>
        /// 修改并添加基础资料字段关联信息
        /// </summary>
        /// <param name="bindFld"></param>
        /// <param name="fields"></param>
        protected void InitBasetData(Field bindFld, List<Field> fields)
        {
            // The part before the first dot is the base-data key, e.g. F_Material.Number gives
            // F_Material; an undotted name is used whole.
            string key = bindFld.Name.Split('.')[0];
            Field basedatainfo = fields.FirstOrDefault(p => p.Name.Equals(key));
            // If that exact name is missing or has no FieldObject, a trailing _Tag is cut off
            // (Number_Tag gives Number) and the search repeats ignoring case.
            if (basedatainfo == null || basedatainfo.FieldObject == null)
            {
                if (bindFld.Name.EndsWith("_Tag"))//分离后名称和转换成默认参数名有一定出入，比如是字段名是Number,则分离变成Number_Tag
                {
                    key = bindFld.Name.Substring(0, bindFld.Name.Length - 4);
                }
                basedatainfo = fields.FirstOrDefault(p => p.Name.Equals(key, StringComparison.OrdinalIgnoreCase));
            }
            if (basedatainfo == null || basedatainfo.FieldObject == null)
                return;//只有基础资料字段存在关联元数据
            // The found field and the same list go to DataSourceUtil, so any entries it adds are
            // seen by the search that follows in UpdateFieldInfo.
            DataSourceUtil.GetSubFieldByMetaData(basedatainfo, fields);
        }
        /// <summary>
        /// 根据基础资料字段获取FormMetadata
        /// </summary>
        /// <param name="baseDataField"></param>
        /// <returns></returns>
        public virtual FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
        {
            FormMetadata metadata = null;
            String formId = null;
            // Returns null when there is no lookup object or form id; otherwise the metadata is
            // fetched through a new service proxy on every call.
            if (baseDataField.LookUpObject != null)
            {
                formId = baseDataField.LookUpObject.FormId;
            }
            if (!string.IsNullOrEmpty(formId))
            {
                //解决拖出多余字段的问题。通过元数据获取来截取需要的字段。
                MetadataServiceV9Proxy bizClient = new MetadataServiceV9Proxy();
                metadata = bizClient.GetFormMetadata(formId, true);
            }
            return metadata;
        }


        public virtual bool IsDraggedCanBind(object mc, Field mf,
            IElement subElement)
        {
            return mc != null && mf != null;
        }

        public virtual void BindDraggedData(string dsName, Field mf,
            IElement subElement, System.Windows.Forms.Control ctrl, String promptTitle, object mouseEvent)
        {
            // Records only the data-set name and field; the control, prompt and mouse event are
            // not used here.
            GetDataSource().SetDs(dsName);
            GetBindField().SetField(mf);
        }

        public bool isBindData()
        {
            // Bound means a non-empty data-set name; the field is not checked.
            return !string.IsNullOrEmpty(GetDataSource().GetDs());
        }

        internal override AbstractReportObject GetDataSourceParentObject()
        {
            // Asks the parent; an element without a parent yields null.
            return GetParentObject() == null ? null : GetParentObject().GetDataSourceParentObject();
        }
    }
}
