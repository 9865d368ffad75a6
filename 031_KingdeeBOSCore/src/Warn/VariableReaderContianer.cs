/*
 * Caches one reader per warning variable, so a reader is chosen once and reused for every row.
 * Both Add and TryAdd insert through Dictionary.Add and throw for a variable that is already
 * present, so callers check IsExistsReader or TryGetReader first.
 */
using Kingdee.BOS.Core.Warn.Reader;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn
{
    public class VariableReaderContianer
    {
        /// <summary>
        /// Keys compare using WarnVariableField's own equality.
        /// </summary>
        private Dictionary<WarnVariableField, IVariableReader> _keyValues;
        public VariableReaderContianer()
        {
            _keyValues = new Dictionary<WarnVariableField, IVariableReader>();
        }
        public bool TryGetReader(WarnVariableField warnField, out IVariableReader variableReader)
        {
            variableReader = null;
            IVariableReader reader = null;
            if (_keyValues.TryGetValue(warnField, out reader))
            {
                variableReader = reader;
                return true;
            }
            return false;
        }
        public bool IsExistsReader(WarnVariableField warnField)
        {
            return _keyValues.ContainsKey(warnField);
        }
        public void Add(WarnVariableField warnField, IVariableReader variableReader)
        {
            _keyValues.Add(warnField, variableReader);
        }
        public void TryAdd(WarnVariableField warnField, IVariableReader variableReader)
        {
            _keyValues.Add(warnField, variableReader);
        }
       
    }
}
