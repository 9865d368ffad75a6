/*
 * Maps operation numbers to handler types and builds a fresh handler on each lookup. The static
 * constructor fills the table once with case-insensitive keys, so 'save' finds
 * SaveOperationHandler, and the other registered operations use CommonOperationHandler.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    internal class OperationHandlerFactory
    {
        private static Dictionary<string, Type> _dicOperationHandler;

        static OperationHandlerFactory()
        {
            _dicOperationHandler = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            RegisterOperations();
        }

        private static void RegisterOperations()
        {
            // Add throws on a duplicate, and under the ignore-case comparer 'Save' and 'save'
            // count as duplicates.
            _dicOperationHandler.Add("Save", typeof(SaveOperationHandler));
            _dicOperationHandler.Add("Submit", typeof(CommonOperationHandler));
            _dicOperationHandler.Add("Audit", typeof(CommonOperationHandler));
            _dicOperationHandler.Add("UnAudit", typeof(CommonOperationHandler));

            //System initialized funcs handler
            _dicOperationHandler.Add("New", typeof(CommonOperationHandler));
            _dicOperationHandler.Add("Delete", typeof(CommonOperationHandler));
            _dicOperationHandler.Add("Copy", typeof(CommonOperationHandler));

        }

        /// <summary>
        /// An unregistered number gives false and a null handler, and a null number makes
        /// TryGetValue throw.
        /// </summary>
        public static bool TryGetOperationHandler(string operationNumber, out IOperationHandler iOperationHandler)
        {
            Type t;
            if (_dicOperationHandler.TryGetValue(operationNumber, out t))
            {
                iOperationHandler = Activator.CreateInstance(t) as IOperationHandler;
                if (iOperationHandler != null)
                {
                    return true;
                }
            }

            iOperationHandler = null;
            return false;
        }
    }
}
