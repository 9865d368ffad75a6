/*
 * Base for validators whose ValidatePPBomEntityExists hook, empty here, is filled in by a
 * subclass. Validate requires PpbomBillNoKey, PpbomEntityIdKey and FormKey to be set, collects
 * each entity's Id into lstKeyId, and calls the hook only when at least one id was found.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App.ServiceValidator
{
    public abstract class BasePPBomEntityExistsValidator : AbstractMfgServiceValidator
    {
        public string PpbomBillNoKey { get; set; }

        public string PpbomEntityIdKey { get; set; }

        public string FormKey { get; set; }


        protected List<long> lstKeyId { get; set; }

        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Validate(dataEntities, validateContext, ctx);
            if (string.IsNullOrWhiteSpace(PpbomBillNoKey)
                || string.IsNullOrWhiteSpace(PpbomEntityIdKey)
                || string.IsNullOrWhiteSpace(FormKey))
            {
                return;
            }

            // Ids are read from the fixed field Id rather than through the configured keys, and
            // they are not made distinct.
            this.lstKeyId = dataEntities.Select(e => e.DataEntity.GetDynamicObjectItemValue<long>("Id")).ToList();
            
            if (this.lstKeyId == null || this.lstKeyId.Count <= 0)
            {
                return;
            }

            if (this.lstKeyId.Count > 0)
            {
                ValidatePPBomEntityExists();
            }
        }

        protected virtual void ValidatePPBomEntityExists()
        {
        }
    }
}
