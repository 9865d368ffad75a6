/*
 * Applies saved default values to a mobile bill. SetDefaultValues wraps the view in an instance
 * and runs DoSetDefaultValues, which reads the form's DefaultValueId and loads that record from
 * MOB_BillDefaultValues. It then checks that the record belongs to this bill and parses its JSON
 * map of field keys to values. Header fields are written directly, while entry fields go to row 0,
 * which is created when the entry is empty.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Kingdee.BOS.Mobile.Web.OperationHandlers;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Mobile.Web.DefaultValues
{
    /// <summary>
    /// 设置默认值
    /// </summary>
    internal class DefaultValueSetting
    {
        private MobileBillView _mobView = null;
        private DefaultValueSetting(MobileBillView mobView)
        {
            _mobView = mobView;
        }
        /// <summary>
        /// 1.获取单据的默认值配置信息
        /// </summary>
        /// <returns></returns>
        private void DoSetDefaultValues()
        {
            int id = (_mobView.BusinessInfo.GetForm() as MobileBillForm).DefaultValueId;
            // A form with no positive DefaultValueId gets no defaults.
            if (id <= 0) return;
            JSONObject json = GetDefaultValueData(id);
            if (null == json) return;
            DoSetDefaultValues(json, _mobView.BillModel);
        }

        private JSONObject GetDefaultValueData(object id)
        {
            BusinessInfo businessInfo = ((FormMetadata)MetaDataServiceHelper.Load(_mobView.Context, "MOB_BillDefaultValues")).BusinessInfo;
            DynamicObject dyObj = BusinessDataServiceHelper.LoadSingle(_mobView.Context, id, businessInfo.GetDynamicObjectType());
            //业务对象校验
            if (null == dyObj) return null;
            string objectTypeId = dyObj["ObjectTypeId_Id"] as string;
            // The record must target this bill's form id, compared case-insensitively; otherwise
            // null is returned and no defaults are applied.
            if (string.IsNullOrWhiteSpace(objectTypeId) || !StringUtils.EqualsIgnoreCase(objectTypeId, _mobView.BillModel.BillBusinessInfo.GetForm().Id))
            {
                return null;
            }
            // The JSON text is read from the record's DefautlValue property; a null value means no
            // defaults.
            if (null != dyObj["DefautlValue"])
            {
                string json = dyObj["DefautlValue"].ToString();
                JSONObject obj = JsonConvert.DeserializeObject<JSONObject>(json);
                return obj;
            }
            return null;
        }


        /// <summary>
        /// 2.执行默认值设置
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="model"></param>
        private void DoSetDefaultValues(JSONObject jsonData, IDynamicFormModel model)
        {
            Field field; int rowCnt;
            foreach (var item in jsonData)
            {
                field = model.BillBusinessInfo.GetField(item.Key);
                // Keys that match no field, and fields on sub-entries, are skipped.
                if (null == field || field.Entity is SubEntryEntity)
                    continue;
                if (field.Entity is EntryEntity)
                {
                    rowCnt = model.GetEntryRowCount(field.Entity.Key);
                    // Only the first entry row receives the default, and a row is added only when
                    // the entry has none.
                    if (rowCnt == 0) model.CreateNewEntryRow(field.Entity.Key);
                    SetFieldDefaultValue(model, field, item.Value, 0);
                }
                else
                    SetFieldDefaultValue(model, field, item.Value);
            }
        }

        private void SetFieldDefaultValue(IDynamicFormModel model, Field field, object value, int rowIndex = -1)
        {
            // Base-data defaults are stored as numbers and written by number; rowIndex -1 targets
            // the header.
            if (field is BaseDataField)
            {
                model.SetItemValueByNumber(field.Key, value.ToString(), rowIndex);
                return;
            }
            model.SetValue(field.Key, value, rowIndex);
        }

        /// <summary>
        /// 设置单据或SimpleEvenet节点默认值（主静态方法）
        /// </summary>
        public static void SetDefaultValues(MobileBillView mobView)
        {
            // This is the only public entry: each call builds a new instance around the given
            // view.
            DefaultValueSetting selfobj = CreateSelf(mobView);
            selfobj.DoSetDefaultValues();
        }
        private static DefaultValueSetting CreateSelf(MobileBillView mobView)
        {
            DefaultValueSetting defObj = new DefaultValueSetting(mobView);
            return defObj;
        }
    }
}
