// IxbeNo.FIN.HS.Common: the name-based view over a stock-costing form's data object that the HS views below share
// (properties read by their ORM names; writes go through the form model when the view has one).
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    [Serializable]
    public class HSObjectView : DynamicObjectView4Model
    {
        public HSObjectView(DynamicObject dataEntity) : base(dataEntity) { }

        public HSObjectView(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity) { }

        protected object Get(string name)
        {
            if (this.DataEntity == null || !this.DataEntity.DynamicObjectType.Properties.ContainsKey(name))
            {
                return null;
            }
            object value = this.DataEntity[name];
            return value is DBNull ? null : value;
        }

        protected long GetLong(string name)
        {
            object value = this.Get(name);
            DynamicObject refObj = value as DynamicObject;
            if (refObj != null)
            {
                value = refObj["Id"];
            }
            return value == null ? 0L : Convert.ToInt64(value);
        }

        protected bool GetBool(string name)
        {
            object value = this.Get(name);
            return value != null && (value is bool ? (bool)value : Convert.ToString(value) == "1" || string.Equals(Convert.ToString(value), "true", StringComparison.OrdinalIgnoreCase));
        }

        protected string GetString(string name)
        {
            object value = this.Get(name);
            return value == null ? null : Convert.ToString(value);
        }

        /// <summary>Writes the value: a base-data id ("X_Id") through the model's field X when there is a model, else to the property.</summary>
        protected void Set(string name, object value)
        {
            string fieldKey = name.EndsWith("_Id", StringComparison.Ordinal) ? name.Substring(0, name.Length - 3) : name;
            if (this.Model != null && this.Model.BusinessInfo != null && this.Model.BusinessInfo.GetField(fieldKey) != null && this.Model.DataObject == this.DataEntity)
            {
                this.Model.SetValue(fieldKey, value);
                return;
            }
            DynamicProperty property = this.DataEntity.DynamicObjectType.Properties[name];
            if (property != null)
            {
                property.SetValue(this.DataEntity, value);
            }
        }

        protected DynamicObjectCollection Rows(string name)
        {
            return this.Get(name) as DynamicObjectCollection;
        }
    }
}
