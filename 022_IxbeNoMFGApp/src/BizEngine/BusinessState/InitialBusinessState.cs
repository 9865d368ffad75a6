/*
 * Built-in start state that the engine keeps first in its list: code 1, empty Do and Undo, no
 * transaction, and a localized name.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.App.BizEngine.BusinessState
{
    internal class InitialBusinessState : AbstractBusinessState
    {
        /// <summary>
        /// This differs from the engine's default initial code 0, so the engine reaches this state
        /// through its fallback, not through the code lookup.
        /// </summary>
        public override long StateCode
        {
            get
            {
                return 1;
            }
        }
        public override void Do()
        {

        }

        public override void Undo() 
        {

        }

        public override bool NeedTrasaction
        {
            get
            {
                return false;
            }
        }


        public override string Name
        {
            get
            {
                return Kingdee.BOS.Resource.ResManager.LoadKDString("初始(状态机内置状态)", "015064000002249", Kingdee.BOS.Resource.SubSystemType.MFG);
            }
        }
    }
}
