/*
 * Sales limit-price validator plugged into the validation framework through AbstractValidator.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
namespace IxbeNo.SCM.App.Core.Validation
{
    public class SaleLimitPriceValidator : AbstractValidator
    {
        /// <summary>
        /// The empty body adds no error to validateContext, so every data entity passed in passes
        /// this check.
        /// </summary>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
        }
    }
}
