/*
 * Parameters for showing the MRP wizard: the selected bills, a scene key, a simulation flag and a
 * plan schema ID.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    public class ShowMRPWizardOption
    {
        public OperateOption Option { get; set; }

        public List<OriBillInfo> BillInfos { get; set; }

        public string SceneKey { get; set; }

        public bool IsSimMrpCal { get; set; }

        public long PlanSchemaId { get; set; }

        /// <summary>
        /// BillInfos is not created and stays null until it is set.
        /// </summary>
        public ShowMRPWizardOption()
        {
            this.Option = OperateOption.Create();
            this.IsSimMrpCal = false;
            this.PlanSchemaId = 0;
        }
    }

}
