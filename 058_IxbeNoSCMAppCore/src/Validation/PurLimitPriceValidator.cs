/*
 * Purchase limit-price validator whose Validate has an empty body, so every entity passes without
 * an error.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.App.Core.Validation
{
    public class PurLimitPriceValidator : AbstractValidator
    {
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            
        }
    }
}
