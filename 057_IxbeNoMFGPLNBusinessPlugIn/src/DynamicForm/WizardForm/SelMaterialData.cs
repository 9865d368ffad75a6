/*
 * Sets up a multi-select lookup list over the BD_MATERIAL form for the plan-object selection
 * wizard. The constructor loads that form's metadata once into _formMetadata.
 * OnPrepareDynamicFormParameter describes how the list is shown, and OnPrepareSubBusinessInfo cuts
 * the loaded metadata down to the FUnitId field. OnSelCompleted has an empty body, so the chosen
 * materials are not copied anywhere by this class.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 物料源
    /// </summary>
    internal class SelMaterialData : AbstractSelPlanObjPolicy
    {
        private FormMetadata _formMetadata;
        /// <summary>
        /// 构造物料选择
        /// </summary>
        /// <param name="view"></param>
        public SelMaterialData(IDynamicFormView view)
            : base(view)
        {
            // The as cast gives null if the loaded metadata is not a FormMetadata, and
            // OnPrepareSubBusinessInfo dereferences this field without a check.
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "BD_MATERIAL") as FormMetadata;
        }
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            return new ListShowParameter
            {
                FormId = "BD_MATERIAL",
                ListType = 3,
                IsShowApproved = true,
                IsShowUsed = true,
                MultiSelect = true,
                IsLookUp = true
            };
        }
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            return _formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FUnitId" });
        }

        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
           
        }
    }
}
