/*
 * Hard-coded registry of the check pipeline: logic units and, under each, the data policies to
 * create, each named by type and assembly with a Seq that sets run order. A new instance builds a
 * check-data unit holding nine policies and an update-data unit with none. CheckEngine and
 * AbstractCheckLogicUnit read these lists, sort them by Seq and create the types by reflection.
 */
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck
{
    /// <summary>
    /// CheckEngine creates its own instance, so changes to LogicUnits affect only that engine.
    /// </summary>
    public class CheckImplClassRegister
    {
        /// <summary>
        /// Seq orders units across the engine; ImplClassFullName and AssemblyName are joined as
        /// "FullName,AssemblyName" to load the type, and the instance is used as ICheckLogicUnit.
        /// </summary>
        public class LogicUnit
        {
            public int Seq { get; set; }

            public string ImplClassFullName { get; set; }

            public string AssemblyName { get; set; }

            public string Description { get; set; }

            /// <summary>
            /// Created in the constructor, so policies can be added without a null check.
            /// </summary>
            public System.Collections.Generic.List<DataPolicy> DataPolicys { get; set; }

            public LogicUnit()
            {
                this.DataPolicys = new System.Collections.Generic.List<DataPolicy>();
            }

            /// <summary>
            /// The localized description is returned, so a unit shows as its text and not as its
            /// type name.
            /// </summary>
            public override string ToString()
            {
                return this.Description;
            }
        }

        /// <summary>
        /// Seq orders a policy only within its owning unit; the type is loaded from the same
        /// "FullName,AssemblyName" string and used as ICheckDataPolicy.
        /// </summary>
        public class DataPolicy
        {
            public int Seq { get; set; }

            public string ImplClassFullName { get; set; }

            public string AssemblyName { get; set; }

            public string Description { get; set; }

            public override string ToString()
            {
                return this.Description;
            }
        }

        /// <summary>
        /// 逻辑类型
        /// </summary>
        public System.Collections.Generic.List<LogicUnit> LogicUnits { get; set; }

        public CheckImplClassRegister()
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this.LogicUnits = new System.Collections.Generic.List<LogicUnit>();

            // Seq values leave gaps (10, 20, then 100 to 160), so a policy can be placed between
            // existing ones without renumbering.
            var policy = new DataPolicy
            {
                Seq = 10,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetMtrlDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取物料数据", "015094000025391", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policyBom = new DataPolicy
            {
                Seq = 20,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetBomDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取BOM数据", "015094000025392", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policySo = new DataPolicy
            {
                Seq = 100,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetSODataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取销售订单数据", "015094000025393", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policyFc = new DataPolicy
            {
                Seq = 110,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetFCDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取预测单数据", "015094000025394", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policyRo = new DataPolicy
            {
                Seq = 120,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetRODataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取组织间需求单数据", "015094000025395", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policySs = new DataPolicy
            {
                Seq = 130,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetSSDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取安全库存数据", "015094000025396", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policyBomChild = new DataPolicy
            {
                Seq = 140,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetBomChildDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取安全库存数据", "015094000025396", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policyPpBomChild = new DataPolicy
            {
                Seq = 150,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetPPBomDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取安全库存数据", "015094000025396", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            var policyPlBomChild = new DataPolicy
            {
                Seq = 160,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl.GetPLBomDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取安全库存数据", "015094000025396", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };

            // A misspelled type or assembly name on a unit makes CheckEngine construction throw,
            // whereas a bad policy entry is only logged and skipped.
            var logicCheckData = new LogicUnit
            {
                Seq = 10,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.LogicUnitImpl.CheckDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("检查数据", "015094000025397", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };

            // Add order is not run order: both loaders sort by Seq, so Seq alone decides the
            // sequence.
            logicCheckData.DataPolicys.Add(policy);
            logicCheckData.DataPolicys.Add(policyBom);
            logicCheckData.DataPolicys.Add(policySo);
            logicCheckData.DataPolicys.Add(policyFc);
            logicCheckData.DataPolicys.Add(policyRo);
            logicCheckData.DataPolicys.Add(policySs);
            logicCheckData.DataPolicys.Add(policyBomChild);
            logicCheckData.DataPolicys.Add(policyPpBomChild);
            logicCheckData.DataPolicys.Add(policyPlBomChild);

            this.LogicUnits.Add(logicCheckData);

            var logicUpdateData = new LogicUnit
            {
                Seq = 20,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.LogicUnitImpl.UpdateDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("更新数据", "015094000025398", Kingdee.BOS.Resource.SubSystemType.PLN, new object[0]),
            };
            // Registered with no data policies.
            this.LogicUnits.Add(logicUpdateData);
        }
    }
}
