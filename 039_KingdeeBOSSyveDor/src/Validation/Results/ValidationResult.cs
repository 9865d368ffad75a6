using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Validation.Results
{
    /// <summary>
    /// Result from running a validator against an instance.
    /// </summary>
    [Serializable]
    public class ValidationResult
    {
        private readonly List<ValidationFailure> errors = new List<ValidationFailure>();

        /// <summary>
        /// Validation succeeded.
        /// </summary>
        public ValidationResult()
        {
        }

        /// <summary>
        /// Creates a new ValidationResult from a single failure.
        /// </summary>
        /// <param name="failure">Validation failure</param>
        public ValidationResult(ValidationFailure failure)
        {
            errors.Add(failure);
        }

        /// <summary>
        /// Creates a new ValidationResult from a collection of failures.
        /// </summary>
        /// <param name="failures">Validation failures</param>
        public ValidationResult(IEnumerable<ValidationFailure> failures)
        {
            // Null entries are dropped so IsValid and message output never see a null failure.
            errors.AddRange(failures.Where(failure => failure != null));
        }

        /// <summary>
        /// Whether validation succeeded.
        /// </summary>
        public virtual bool IsValid => Errors.Count == 0;

        /// <summary>
        /// A collection of errors.
        /// </summary>
        public List<ValidationFailure> Errors => errors;
    }
}
