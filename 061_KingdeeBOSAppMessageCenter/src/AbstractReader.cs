/*
 * Gives reader classes a shared context and a helper that reads a typed struct from a named
 * column, with a default for missing values.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System.Data;

namespace Kingdee.BOS.App.MessageCenter
{
	public abstract class AbstractReader
	{
        public AbstractReader(Context ctx) {
            this.Context = ctx;
        }
        public Context Context { get; private set; }
        public  T GetValue<T>(IDataReader reader, string filedName, T defaultValue) where T : struct {
            object value = reader[filedName];
            // Database nulls usually arrive as DBNull rather than null, so they go on to ConvertTo
            // along with the default.
            if (value == null) {
                return defaultValue;
            }
            return DBReaderUtils.ConvertTo<T>(value, null, defaultValue);
        }
    }
}
