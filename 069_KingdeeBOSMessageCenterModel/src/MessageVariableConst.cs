/*
 * Holds the shared primary key name constant, "id".
 */
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.MessageCenter.Model
{
    public class MessageVariableConst
    {
        public const string PRIMARY_KEY = "id";
    }
}
