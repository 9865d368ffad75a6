/*
 * Shows the properties of one base-data record as rows of a vertical grid in a child form. On load
 * it reads a BaseDataPropertyShowOption from the parent view's session, and on first load it keeps
 * the property list and the base-data form's metadata. It then builds one grid row per property
 * and, when a material id is given, fills in the values. Later the parent can push a new primary
 * key through a custom event to refill the values, and double-clicking a row sends that row's
 * field key back to the parent. Rows and values are matched by position, so InitProperyEntry must
 * build the rows before SetPropertyListValue writes to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    /// <summary>
    /// 基础资料属性纵向显示插件
    /// </summary>
    [Description("基础资料属性纵向显示插件")]
    public class BaseDataPropertyShowEditPlugIn : AbstractDynamicFormPlugIn
    {
        private const string KEY_Entity = "FEntity";
        private const string KEY_BaseData = "FBASEDATA";
        private const string KEY_BaseProperty = "FBaseProperty";
        private const string KEY_PropertyName = "FPropertyName";
        /// <summary>
        /// Set by GetShowOption from the parent's session; when it is null, OnLoad does nothing
        /// further.
        /// </summary>
        private BaseDataPropertyShowOption showOption;
        private Entity _propertyEntry;

        /// <summary>
        /// 填充的实体列
        /// </summary>
        public Entity PropertyEntry
        {
            get
            {
                if (_propertyEntry == null)
                {
                    // Looked up once by the "FEntity" key and reused afterwards.
                    _propertyEntry = View.BillBusinessInfo.GetEntity(KEY_Entity);
                }
                return _propertyEntry;
            }
        }

        /// <summary>
        /// 属性参数，读取一次后保存在内存中，减少服务器请求
        /// </summary>
        public FormMetadata MaterFormMetadata { get; set; }

        /// <summary>
        /// 初次加载属性列表
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// The order of this list fixes the grid row order; double-click and value filling both
        /// index rows by position in it.
        /// </summary>
        private List<ParmValue> lstProperty = new List<ParmValue>();

        /// <summary>
        /// 初始化插件
        /// </summary>
        /// <param name="e"></param>

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.GetShowOption();
            if (showOption == null)
            {
                return;
            }
            // With no material id on first load, only the names are built and the grid is
            // refreshed. Any other case goes through the else branch, where SetPropertyListValue
            // clears the values if the id is empty.
            if (string.IsNullOrEmpty(showOption.MaterialId) && firstLoad)
            {
                lstProperty = showOption.PropertyList;
                //属性列表信息
                MaterFormMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, showOption.BaseDataFormId, true);
                InitProperyEntry();
                View.UpdateView(KEY_Entity);
                firstLoad = false;
            }
            else
            {
                if (firstLoad)
                {
                    lstProperty = showOption.PropertyList;
                    // Metadata is loaded from the server only on first load; later loads reuse
                    // MaterFormMetadata.
                    MaterFormMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, showOption.BaseDataFormId, true);
                    firstLoad = false;
                }
                InitProperyEntry();
                SetPropertyListValue(showOption.MaterialId);
            }

        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // Only the event named CONST_CUSTOMEVENTNAME is handled, and its EventArgs string is
            // treated as the record's primary key.
            if (e.EventName.Equals(BaseDataPropertyShowOption.CONST_CUSTOMEVENTNAME))
            {
                this.SetPropertyListValue(e.EventArgs);
            }

        }

        /// <summary>
        /// 属性列表的行双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // e.Row maps straight to lstProperty because InitProperyEntry adds one row per list
            // item, in list order.
            ParmValue param = lstProperty[e.Row];
            (View.ParentFormView as IDynamicFormViewService).CustomEvents(BaseDataPropertyShowOption.CONST_ROWDOUBLECLICK, BaseDataPropertyShowOption.CONST_ROWDOUBLECLICK, param.FieldKey);
            // The custom event is only queued on the parent view; sending the form action makes
            // the parent process it.
            View.SendDynamicFormAction(View.ParentFormView);
        }
        /// <summary>
        /// 初始化属性列表
        /// </summary>
        private void InitProperyEntry()
        {
            DynamicObjectCollection dataEntity = this.Model.GetEntityDataObject(PropertyEntry);
            // Existing rows are removed first, so repeated loads do not add duplicate rows.
            dataEntity.Clear();
            int index = 0;
            foreach (ParmValue param in lstProperty)
            {
                var entity = new DynamicObject(PropertyEntry.DynamicObjectType);

                // With no FieldName, the row's name is the field's caption from metadata, and it
                // stays unset if the key is not found. Otherwise BillFieldKey is shown as the
                // name, and that row's value cell is grayed out.
                if (string.IsNullOrWhiteSpace(param.FieldName))
                {
                    Field item = MaterFormMetadata.BusinessInfo.GetField(param.FieldKey);
                    if (item != null)
                    {
                        entity["PropertyName"] =item.Name.ToString();//属性名称
                    }
                }
                else
                {
                    //属性值就是已经拼接好的字段值
                    entity["PropertyName"] = param.BillFieldKey;//属性名称
                    List<KeyValuePair<int, string>> disableindex = new List<KeyValuePair<int, string>>();
                    disableindex.Add(new KeyValuePair<int, string>(index, "#CCCCCC"));
                    View.GetControl<EntryGrid>(KEY_Entity).SetCellsBackcolor(KEY_BaseProperty, disableindex);
                }
                dataEntity.Add(entity);
                // Counts every row, including grayed ones, so the colored cell index matches the
                // row position.
                index++;
            }
        }
        /// <summary>
        /// 清空属性列表
        /// </summary>
        private void ClearPropertyListValue()
        {
            DynamicObjectCollection dataEntity = this.Model.GetEntityDataObject(PropertyEntry);
            foreach (DynamicObject property in dataEntity)
            {
                // Only the values are blanked; names and rows stay. This method does not refresh
                // the grid.
                property["BaseProperty"] = "";
            }
        }

        /// <summary>
        /// 填充属性字段值
        /// </summary>
        /// <param name="pkValue">基础资料主键</param>
        private void SetPropertyListValue(string pkValue)
        {
            if (string.IsNullOrWhiteSpace(pkValue))
            {
                ClearPropertyListValue();
                View.UpdateView(KEY_Entity);
                return;
            }

            // The sub business info is limited to the listed field keys, so only those fields are
            // loaded for the record.
            List<string> lsBasicProperties = lstProperty.Select(p => p.FieldKey).ToList();
            //物料基础属性字段的子业务对象
            BusinessInfo subBusinessInfo = MaterFormMetadata.BusinessInfo.GetSubBusinessInfo(lsBasicProperties);
            DynamicObject materialData = BusinessDataServiceHelper.LoadFromCache(View.Context, new object[] { pkValue }, subBusinessInfo.GetDynamicObjectType()).FirstOrDefault();


            // If no record is found for the key, the old values are blanked.
            if (materialData == null)
            {
                ClearPropertyListValue();
                return;
            }
            int index = 0;
            // propertys[index] assumes one row per lstProperty item, as built by InitProperyEntry.
            DynamicObjectCollection propertys = this.Model.GetEntityDataObject(PropertyEntry);
            // 赋值
            foreach (ParmValue param in lstProperty)
            {
                //物料的基础属性值
                object ouCare = (materialData.GetRefPropertyValue(MaterFormMetadata, param.FieldKey));
                if (ouCare != null)
                {
                    // Decimals are trimmed only when their text contains a dot after the first
                    // character. For example, 12.500 becomes "12.5" and 3.000 becomes "3".
                    if ((ouCare is decimal) && ouCare.ToString().IndexOf(".") > 0)
                    {
                        //去掉小数点后末尾的0
                        propertys[index]["BaseProperty"] = (ouCare.ToString().TrimEnd('0')).TrimEnd('.');
                    }
                    else
                    {
                        propertys[index]["BaseProperty"] = (ouCare.ToString());
                    }
                }
                else
                {
                    // A null value shows the parameter's FieldName in the value cell instead.
                    propertys[index]["BaseProperty"] = param.FieldName;
                }
                index++;
            }
            View.UpdateView(KEY_Entity);
        }
        /// <summary>
        /// 获取参数直显示参数
        /// </summary>
        protected void GetShowOption()
        {
            // The `as` cast yields null when the session entry is missing or of another type.
            showOption = View.ParentFormView.Session[BaseDataPropertyShowOption.CONST_SESSION] as BaseDataPropertyShowOption;
        }
    }
}
