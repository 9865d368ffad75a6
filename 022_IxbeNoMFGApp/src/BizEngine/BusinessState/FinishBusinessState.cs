/*
 * Built-in end state that the engine keeps last in its list: code 999, empty Do and Undo, no
 * transaction, and a localized name.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.App.BizEngine.BusinessState
{
    internal class FinishBusinessState : AbstractBusinessState
    {
        /// <summary>
        /// This equals the engine's default destination code, so a default-built engine ends at
        /// this state unless a registered state shares the code.
        /// </summary>
        public override long StateCode
        {
            get
            {
                return 999;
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
                return Kingdee.BOS.Resource.ResManager.LoadKDString("结束(状态机内置状态)", "015064000002248", Kingdee.BOS.Resource.SubSystemType.MFG);
            }
        }
    }
}
