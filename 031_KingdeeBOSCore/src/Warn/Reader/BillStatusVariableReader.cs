/*
 * Turns a bill status code in a warning row into its status name. The code is read by field key,
 * else by property name, and matched as text against the StatusValue of the BillStatusField's
 * status items. The matched item's name is returned.
 */
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// Bill status variable reader
    /// </summary>
    public class BillStatusVariableReader : AbstractVariableReader
    {
        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            val = null;
            object value = null;
            if (warnRowData.IsExistsField(wsField.FormField.Key))
            {
                value = warnRowData[wsField.FormField.Key];
            }
            else if (warnRowData.IsExistsField(wsField.FormField.PropertyName))
            {
                value = warnRowData[wsField.FormField.PropertyName];
            }

            if (value != null)
            {
                var statuField = wsField.FormField as BillStatusField;
                var statusItem = statuField.StatusItems.FirstOrDefault(x => x.StatusValue == value.ToString());

                // This checks the backing field rather than LCID. Without SetLCID the whole
                // StatusName object is returned, and with it StatusName is indexed by the set
                // locale.
                if (_lcid.HasValue)
                {
                    if (statusItem != null)
                    {
                        val = statusItem.StatusName[_lcid.Value];
                    }
                }
                else
                {
                    if (statusItem != null)
                    {
                        val = statusItem.StatusName;
                    }
                }
            }
            // An unmatched status code gives false, just like a missing value.
            return val != null;
        }
    }
}
