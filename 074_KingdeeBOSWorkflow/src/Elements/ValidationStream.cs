/*
 * Collects the errors raised while validating workflow elements and turns them into failed
 * operation results for display. Append records each error in one of two ways. With
 * includeSubElements off, it keeps only the caller's key. With it on, GetError records the
 * position and the process, activity or action event the error belongs to. Errors is a read-only
 * view built once over the same list, so it reflects every later Append.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Kingdee.BOS.Workflow.Enums;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 验证的时候统一抛出该对象的错误信息
    /// </summary>
    public sealed class ValidationStream
    {
        private List<ValidationError> _errors;
        private ReadOnlyCollection<ValidationError> _readonlyErrors;
        private bool _includeSubElements;
        private ValidateLevel _validateLevel;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="includeSubElements">若为true，输出验证结果时会输出详细的错误或警告位置</param>
        public ValidationStream(bool includeSubElements)
        {
            _includeSubElements = includeSubElements;
            _errors = new List<ValidationError>();
            // ReadOnlyCollection wraps the list rather than copying it, so this single view stays
            // current as _errors grows.
            _readonlyErrors = new ReadOnlyCollection<ValidationError>(_errors);
        }

        /// <summary>
        /// 验证错误集合
        /// </summary>
        public ReadOnlyCollection<ValidationError> Errors
        {
            get { return _readonlyErrors; }
        }

        public bool IncludeSubElements
        {
            get { return _includeSubElements; }
        }

        public string ProcessType { get; set; }

        /// <summary>The context the elements are validated in (set by the designer before the checks).</summary>
        public Context Context { get; set; }

        public ValidateLevel ValidateLevel
        {
            get { return _validateLevel; }
            set { _validateLevel = value; }
        }

        /// <summary>
        /// 增加验证警告或错误，详细信息取决于IncludeSubElements属性
        /// </summary>
        /// <param name="source">验证发生的对象</param>
        /// <summary>The errors as operation results (unsuccessful, named by the activity and action they are on) for ShowOperateResult.</summary>
        public Kingdee.BOS.Core.DynamicForm.OperateResultCollection GetOperateResult()
        {
            Kingdee.BOS.Core.DynamicForm.OperateResultCollection results = new Kingdee.BOS.Core.DynamicForm.OperateResultCollection();
            foreach (ValidationError error in this.Errors)
            {
                // The display name joins the activity name and the action event name with " - ",
                // for example "Approve - Submit". When only one of the two is present, that name
                // is used alone.
                string name = error.ActivityName == null ? string.Empty : error.ActivityName.ToString();
                if (error.ActionEventName != null && !string.IsNullOrEmpty(error.ActionEventName.ToString()))
                {
                    name = string.IsNullOrEmpty(name) ? error.ActionEventName.ToString() : name + " - " + error.ActionEventName.ToString();
                }
                results.Add(new Kingdee.BOS.Core.DynamicForm.OperateResult
                {
                    Name = name,
                    Message = error.Message,
                    SuccessStatus = false,
                    MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Error,
                });
            }
            return results;
        }

        public void Append(WorkflowElement source, string key, string message)
        {
            // The null check runs in both modes, even though the keyed branch does not read
            // source.
            if (source == null)
                throw new ArgumentNullException("source");

            // With sub-elements on, the key is dropped and the position details come from the
            // source. With them off, only key and message are kept.
            if (_includeSubElements)
            {
                _errors.Add(GetError(source, message));
            }
            else
            {
                _errors.Add(new ValidationError { Key = key, Message = message });
            }

        }

        /// <summary>
        /// A Process source sets only the position. An Activity source adds its id and name. An
        /// ActionEvent source adds its own id and name plus those of its parent, which is taken to
        /// be an Activity. Any other source type leaves the position unset.
        /// </summary>
        private ValidationError GetError(WorkflowElement source, string message)
        {
            var error = new ValidationError {Message = message};
            if (source is Process)
            {
                error.Position = ErrorPosition.Process;
            }
            else if (source is Activity)
            {
                error.Position = ErrorPosition.Activity;
                error.ActivityId = (source as Activity).ActivityId;
                error.ActivityName = (source as Activity).DisplayName;
            }
            else if (source is ActionEvent)
            {
                error.Position = ErrorPosition.ActionEvent;
                error.ActionEventId = (source as ActionEvent).ActionEventId;
                error.ActionEventName = (source as ActionEvent).DisplayName;
                error.ActivityId = ((source as ActionEvent).Parent as Activity).ActivityId;
                error.ActivityName = ((source as ActionEvent).Parent as Activity).DisplayName;
            }
            return error;
        }
    }



}
