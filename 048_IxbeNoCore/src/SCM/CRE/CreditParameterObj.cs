/*
 * Eight independent boolean switches with no logic, three for control scope and five for control
 * object; each one is false until set.
 */
namespace IxbeNo.Core.SCM.CRE
{
    public class CreditParameterObj
    {
        public bool CtrlScopeOrg { get; set; }

        public bool CtrlScopeArtificialPerson { get; set; }

        public bool CtrlScopeGroup { get; set; }

        public bool CtrlObjectGroup { get; set; }

        public bool CtrlObjectSaler { get; set; }

        public bool CtrlObjectSaleGroup { get; set; }

        public bool CtrlObjectSaleDept { get; set; }

        public bool CtrlObjectSaleOrg { get; set; }
    }
}
