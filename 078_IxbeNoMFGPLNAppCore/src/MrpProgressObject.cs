/*
 * Concrete MRP progress object with nothing added to AbstractMrpProgressObject.
 */
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core
{
    public class MrpProgressObject  : AbstractMrpProgressObject
    {
    }
}
