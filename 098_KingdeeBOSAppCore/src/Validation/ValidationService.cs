// Kingdee.BOS.App.Core (part 098), own logic written from its callers (078 PlanOrder/AbstractBaseRelease.cs and
// AbstractPlanOrderAction.cs): runs a set of validators over bills outside an operation and collects their errors in the
// validate context.
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Core.Validation
{
    /// <summary>Timing points of validations the application server runs itself.</summary>
    public static class TimingPoint
    {
        /// <summary>Validation on the server outside a form operation (value chosen without evidence: Other).</summary>
        public const Enum_TimingPoint Server = Enum_TimingPoint.Other;
    }

    public class ValidationService
    {
        private readonly Context _ctx;

        public ValidationService(Context ctx)
        {
            this._ctx = ctx;
        }

        public AbstractValidator[] Validators { get; set; }

        /// <summary>
        /// Each validator checks the rows of its entity (the head when it names none) of the bills; the errors stand in the
        /// context (errors is its list). True when the context holds no error.
        /// </summary>
        public bool TryValidate(IEnumerable<DynamicObject> dataEntities, ValidateContext validateContext, out List<ValidationErrorInfo> errors)
        {
            ExtendedDataEntitySet set = new ExtendedDataEntitySet();
            set.Parse(dataEntities, validateContext.BusinessInfo);
            foreach (AbstractValidator validator in this.Validators ?? new AbstractValidator[0])
            {
                validator.InitializeConfiguration(validateContext, this._ctx, set);
                string entityKey = validator.EntityKey;
                if (string.IsNullOrEmpty(entityKey))
                {
                    entityKey = validateContext.BusinessInfo.Entrys.Count > 0 ? validateContext.BusinessInfo.Entrys[0].Key : string.Empty;
                }
                ExtendedDataEntity[] rows = set.FindByEntityKey(entityKey);
                if (rows == null || rows.Length == 0)
                {
                    continue;
                }
                validator.DataEntities = rows;
                validator.Initialize(rows, validateContext, this._ctx);
                validator.Validate(rows, validateContext, this._ctx);
            }
            errors = validateContext.Error();
            return !validateContext.HaveError();
        }
    }
}
