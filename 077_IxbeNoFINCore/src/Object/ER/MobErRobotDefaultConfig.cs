/*
 * Holds the default values for the voice robot, one property for each kind of detail entry:
 * organization, expense item, borrow strategy as an enum, settlement type, and a bank account
 * grouped in MobErRobotBank.
 */
using IxbeNo.FIN.Core.Mobile;
using System;

namespace IxbeNo.FIN.Core.Object.ER
{
    public class MobErRobotDefaultConfig
    {
        public string OrgId { get; set; }
        public string ExpenseId { get; set; }

        public FINMobileEnums.ERBorrowStrategy BorrowStrategy
        {
            get; set;

         }

        public string SettleType { get; set; }

        public MobErRobotBank Bank { get; set; }

    }
    public class MobErRobotBank
    {
        public string BankAccout { get; set; }
        public string OpenBankName { get; set; }
        public string AccoutName { get; set; }
    }
}
