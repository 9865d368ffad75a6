/*
 * Holds the two write-off objects, FObj and WObj, that a match strategy compares.
 */
namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
    public class WriteOffMatchEventArgs
    {
        public WriteOffObject FObj
        {
            get;
            set;
        }

        public WriteOffObject WObj
        {
            get;
            set;
        }
    }
}
