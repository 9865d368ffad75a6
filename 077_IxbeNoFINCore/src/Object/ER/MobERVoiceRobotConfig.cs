/*
 * Builds the default configuration for the mobile voice robot settings. It produces one
 * MobERVoiceRobotConfig keyed by MobileERConfigConst.AIConfig, whose Details holds five
 * MobVoiceRobotConfigurationDetail entries in a fixed order: organization, expense item, borrow
 * strategy, settlement type and bank account. Every title and option name is loaded through
 * ResManager by resource id under the FIN subsystem. The four "formid" entries start with empty
 * Value and Name and an empty Items list. The single "select" entry, borrow strategy, carries its
 * three options and has the not-borrowing option preselected.
 */
using IxbeNo.FIN.Core.Mobile;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// Inheriting MobileERConfig&lt;object&gt; makes Details typed as object, so the detail list is
    /// stored without its element type.
    /// </summary>
    public class MobERVoiceRobotConfig : MobileERConfig<object>
    {
        /// <summary>
        /// Each call builds a new instance and a new list, so a caller can change the result
        /// without affecting later calls.
        /// </summary>
        public static MobERVoiceRobotConfig GetMobERAIConfig()
        {
            var mobERVoiceRobotConfig = new MobERVoiceRobotConfig();
            mobERVoiceRobotConfig.Key = MobileERConfigConst.AIConfig;
            mobERVoiceRobotConfig.Name = Kingdee.BOS.Resource.ResManager.LoadKDString("小K设置", "0032939000023016", Kingdee.BOS.Resource.SubSystemType.FIN);
            var mobVoiceRobotConfigurationDetails = new List<MobVoiceRobotConfigurationDetail>();
            // Each entry takes its Id from MobERAIConfigConst; Para is written as its enum member
            // name because of the StringEnumConverter on that property.
            var Org = new MobVoiceRobotConfigurationDetail()
            {
                Id = MobERAIConfigConst.OrgId,
                Title = Kingdee.BOS.Resource.ResManager.LoadKDString("默认申请组织", "0032939000022988", Kingdee.BOS.Resource.SubSystemType.FIN),
                Value = "",
                Name = "",
                Operate = "formid",
                Para = FINMobileEnums.MobErRobotOperatPara.ORG_Organizations,

                Items = new List<BorrowStrategy>()
            };
            mobVoiceRobotConfigurationDetails.Add(Org);
            var ExpenseTypeGroup = new MobVoiceRobotConfigurationDetail()
            {
                Id = MobERAIConfigConst.ExpenseId,
                Title = Kingdee.BOS.Resource.ResManager.LoadKDString("语音出差申请默认费用项", "0032939000022989", Kingdee.BOS.Resource.SubSystemType.FIN),
                Value = "",
                Name = "",
                Operate = "formid",
                Para = FINMobileEnums.MobErRobotOperatPara.BD_Expense,
                Items = new List<BorrowStrategy>()
            };
            mobVoiceRobotConfigurationDetails.Add(ExpenseTypeGroup);
            // The preset Value and Name equal the first option in Items, so the default shown and
            // the first selectable choice match.
            var Dep = new MobVoiceRobotConfigurationDetail()
            {
                Id = MobERAIConfigConst.BorrowStrategyId,
                Title = Kingdee.BOS.Resource.ResManager.LoadKDString("借款策略", "0032939000022990", Kingdee.BOS.Resource.SubSystemType.FIN),
                Value = FINMobileEnums.ERBorrowStrategy.NOBORROW.ToString(),
                Name = Kingdee.BOS.Resource.ResManager.LoadKDString("默认不借款", "0032939000022991", Kingdee.BOS.Resource.SubSystemType.FIN),
                Operate = "select",
                Para = FINMobileEnums.MobErRobotOperatPara.BorrowStrategy,
                Items = new List<BorrowStrategy>()
                {
                    new BorrowStrategy()
                    {
                        // Option values are the enum member names produced by ToString, for
                        // example "NOBORROW", not the numeric enum values.
                        Value = FINMobileEnums.ERBorrowStrategy.NOBORROW.ToString(),
                        Name = Kingdee.BOS.Resource.ResManager.LoadKDString("默认不借款", "0032939000022991", Kingdee.BOS.Resource.SubSystemType.FIN)
                    },
                    new BorrowStrategy()
                    {
                        Value = FINMobileEnums.ERBorrowStrategy.BORROW.ToString(),
                        Name = Kingdee.BOS.Resource.ResManager.LoadKDString("默认借款", "0032939000022992", Kingdee.BOS.Resource.SubSystemType.FIN)
                    },
                    new BorrowStrategy()
                    {
                        Value = FINMobileEnums.ERBorrowStrategy.ASKEVERYTIME.ToString(),
                        Name = Kingdee.BOS.Resource.ResManager.LoadKDString("每次询问", "0032939000022993", Kingdee.BOS.Resource.SubSystemType.FIN)
                    }
                }
            };
            mobVoiceRobotConfigurationDetails.Add(Dep);
            // Settlement type and bank account follow the same empty-default "formid" pattern as
            // the organization entry.
            var SettleTypeGroup = new MobVoiceRobotConfigurationDetail()
            {
                Id = MobERAIConfigConst.BorrowTypeId,
                Title = Kingdee.BOS.Resource.ResManager.LoadKDString("默认结算方式", "0032939000022994", Kingdee.BOS.Resource.SubSystemType.FIN),
                Value = "",
                Name = "",
                Operate = "formid",
                Para = FINMobileEnums.MobErRobotOperatPara.BD_SETTLETYPE,
                Items = new List<BorrowStrategy>()
            };
            mobVoiceRobotConfigurationDetails.Add(SettleTypeGroup);
            // Only this entry sets AccountName, to an empty string; the other entries leave it
            // null.
            var OpenBankGroup = new MobVoiceRobotConfigurationDetail()
            {
                Id = MobERAIConfigConst.BankInfoId,
                Title = Kingdee.BOS.Resource.ResManager.LoadKDString("默认银行账号", "0032939000022995", Kingdee.BOS.Resource.SubSystemType.FIN),
                Value = "",
                Name = "",
                AccountName = "",
                Operate = "formid",
                Para = FINMobileEnums.MobErRobotOperatPara.BankInfo,
                Items = new List<BorrowStrategy>()
            };
            mobVoiceRobotConfigurationDetails.Add(OpenBankGroup);
            // Readers must cast Details back to List<MobVoiceRobotConfigurationDetail>, because
            // the base class types it as object.
            mobERVoiceRobotConfig.Details = mobVoiceRobotConfigurationDetails;

	    return mobERVoiceRobotConfig;
        }
    }
    /// <summary>
    /// A value/name pair used for the Items of every detail entry, not just for the borrow strategy
    /// entry.
    /// </summary>
    public class BorrowStrategy
    {
        public string Value { get; set; }
        public string Name { get; set; }
    }
}
