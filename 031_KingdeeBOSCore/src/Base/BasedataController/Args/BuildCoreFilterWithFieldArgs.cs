/*
 * Carries the inputs for building a base-data filter from one field key and one field value, on
 * top of the model, field and active row that the base arguments hold. Both constructors pass
 * those three on to the base class, and only the second also fills in the global parameter.
 */
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Base.BasedataController.Args
{
    public class BuildCoreFilterWithFieldArgs : BuildCoreFilterArgs
    {
        /// <summary>
        /// Leaves BaseDataGlobalParameter null, so anything reading it must allow for that.
        /// </summary>
        public BuildCoreFilterWithFieldArgs(IDynamicFormModel model, BaseDataField field, string fieldKey, string fieldValue, DynamicObject activeRow) : base(model, field, activeRow)
        {
            this.FieldKey = fieldKey;
            this.FieldValue = fieldValue;         
        }

        public BuildCoreFilterWithFieldArgs(IDynamicFormModel model, BaseDataField field, string fieldKey, string fieldValue, DynamicObject activeRow,BillGlobalParameter baseDataGlobalParameter) : base(model, field, activeRow)
        {
            this.FieldKey = fieldKey;
            this.FieldValue = fieldValue;
            this.BaseDataGlobalParameter = baseDataGlobalParameter;
        }

        public string FieldKey
        {
            get;set;
        }

        public string FieldValue
        {
            get;set;
        }

        /// <summary>
        /// 基础资料全局参数
        /// </summary>
        public BillGlobalParameter BaseDataGlobalParameter
        {
            get;
            set;
        }
    }
}
