/*
 * Builds an ordered list of implementation-class descriptors for the material dynamic summary
 * calculation. Each descriptor holds a type's full name, its assembly name, a localized
 * description and a sequence number. The Context constructor reads the DSCollectMemoryModel
 * parameter before calling Initialize, and that value decides which namespace (LogicUnitImpl or
 * NewLogicUnitImpl) several logic units point to, and whether the two summary units are registered
 * at all. Only the "get detail data" logic unit carries data policies. Logic units and their
 * policies are both added in ascending Seq order.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    /// <summary>
    /// 物料动态汇总实现类注册
    /// </summary>
    public class CalcImplClassRegister
    {
        /// <summary>
        /// Set only by the Context constructor, so after the parameterless constructor it stays
        /// null. Initialize compares it with "0": null is not equal to "0", so a null value takes
        /// the NewLogicUnitImpl path, the same as any non-"0" string such as "1".
        /// </summary>
        public string DSCollectMemoryModel { get; private set; }

        /// <summary>
        /// 逻辑单元
        /// </summary>
        public List<LogicUnit> LogicUnits { get; set; }


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CalcImplClassRegister()
        {
            // Runs while DSCollectMemoryModel is still null, so this registry always holds the
            // NewLogicUnitImpl variants and no summary units (Seq 90 and 100): 9 logic units in
            // total.
            Initialize();
        }

        /// <summary>
        /// Loads the memory-model parameter first, so that Initialize can choose between the two
        /// sets of implementation classes.
        /// </summary>
        public CalcImplClassRegister(Context ctx )
        {
            // Reads the DSCollectMemoryModel entry of the PLNRptParamSet group in the
            // MFG_COMMONPARAMSET metadata for this context, passing "0" as the last argument. Only
            // the exact string "0" selects the LogicUnitImpl classes together with the summary
            // units; every other value selects NewLogicUnitImpl.
            DSCollectMemoryModel = AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "PLNRptParamSet", "DSCollectMemoryModel", "0");
            // Must follow the parameter read, because Initialize reads DSCollectMemoryModel both
            // in the namespace expression for the detail unit and in the branch after it. Calling
            // Initialize first would build the list as if the value were null.
            Initialize();
        }
        #endregion


        #region 实现类初始化

        /// <summary>
        /// 实现类初始化
        /// </summary>
        private void Initialize()
        {
            // A new list is created on every call, so any list assigned earlier through the public
            // setter is replaced rather than appended to.
            LogicUnits = new List<LogicUnit>();

            // 逻辑单元1.2：收集MRP运算数据
            LogicUnit logicUnit01 = new LogicUnit()
            {
                Seq = 5,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.AllocationMRPDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("收集MRP运算数据", "015094000027539", SubSystemType.MFG),
            };
            // Seq 5 is the lowest number in the registry, so MRP data collection comes first in
            // both list order and Seq order.
            LogicUnits.Add(logicUnit01);

            // 逻辑单元1.3：根据订单替代修正供需数据
            LogicUnit logicUnit02 = new LogicUnit()
            {
                Seq = 8,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.RepairMRPDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("根据订单替代修正供需数据", "015094030036836", SubSystemType.MFG),
            };
            // Seq 8 places the substitution-based correction of supply and demand data after MRP
            // data collection (5) and before detail data retrieval (10).
            LogicUnits.Add(logicUnit02);

            #region 数据策略

            //  数据策略1.1：获取独立需求
            DataPolicy dataPolicy11 = new DataPolicy()
            {
                Seq = 10,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetIndDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取独立需求", "015094000012636", SubSystemType.MFG),
            };

            //  数据策略1.2：获取相关需求
            DataPolicy dataPolicy12 = new DataPolicy()
            {
                Seq = 20,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetRelDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取相关需求", "015094000012638", SubSystemType.MFG),
            };

            //  数据策略1.3：获取替代需求(MO)
            DataPolicy dataPolicy13 = new DataPolicy()
            {
                Seq = 30,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetSubDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取替代需求", "015094000012639", SubSystemType.MFG),
            };

            //  数据策略1.15：计算被替代量
            DataPolicy dataPolicy14 = new DataPolicy()
            {
                Seq = 35,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetSubedDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("计算被替代量", "015094000012661", SubSystemType.MFG),
            };

            //  数据策略1.4：获取平衡需求
            DataPolicy dataPolicy15 = new DataPolicy()
            {
                Seq = 40,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetBalanceDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取平衡需求", "015094000012640", SubSystemType.MFG),
            };

            //  数据策略2.1：安全库存
            DataPolicy dataPolicy21 = new DataPolicy()
            {
                Seq = 50,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetSafeStockDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取安全库存", "015094000012641", SubSystemType.MFG),
            };

            //  数据策略3.1：即时库存-总资源量
            DataPolicy dataPolicy31 = new DataPolicy()
            {
                Seq = 60,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetInvTotalDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取即时库存总资源量", "015094000012642", SubSystemType.MFG),
            };

            //  数据策略3.2：即时库存-可用量
            DataPolicy dataPolicy32 = new DataPolicy()
            {
                Seq = 70,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetInvAvailDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取即时库存可用量", "015094000012643", SubSystemType.MFG),
            };

            //  数据策略3.3：即时库存-分配量
            DataPolicy dataPolicy33 = new DataPolicy()
            {
                Seq = 80,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetInvDistrDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取即时库存分配量", "015094000012644", SubSystemType.MFG),
            };

            //  数据策略4.1：预计入库-总资源量
            DataPolicy dataPolicy41 = new DataPolicy()
            {
                Seq = 90,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetSchRecTotalDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取预计入库总资源量", "015094000012645", SubSystemType.MFG),
            };

            //  数据策略4.2：预计入库-分配量
            DataPolicy dataPolicy42 = new DataPolicy()
            {
                Seq = 110,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetSchRecDistrDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取预计入库分配量", "015094000012648", SubSystemType.MFG),
            };

            //  数据策略4.3：计划订单-数量
            DataPolicy dataPolicy43 = new DataPolicy()
            {
                Seq = 120,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetPlanOrderTotalDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取计划订单数量", "015094000012649", SubSystemType.MFG),
            };

            //  数据策略4.4：计划订单-单据数
            DataPolicy dataPolicy44 = new DataPolicy()
            {
                Seq = 130,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetPlanOrderCountDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取计划订单单据数", "015094000012650", SubSystemType.MFG),
            };

            //  数据策略4.5：计划订单-分配量
            DataPolicy dataPolicy45 = new DataPolicy()
            {
                Seq = 140,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetPlanOrderDistrDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取计划订单分配量", "015094000012651", SubSystemType.MFG),
            };

            //  数据策略4.6：组织间需求单-数量
            DataPolicy dataPolicy46 = new DataPolicy()
            {
                Seq = 150,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetReqOrderTotalDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取组织间需求单数量", "015094000012652", SubSystemType.MFG),
            };

            //  数据策略4.7：组织间需求单-单据数
            DataPolicy dataPolicy47 = new DataPolicy()
            {
                Seq = 160,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetReqOrderCountDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取组织间需求单单据数", "015094000012653", SubSystemType.MFG),
            };

            //  数据策略4.8：组织间需求单-分配量
            DataPolicy dataPolicy48 = new DataPolicy()
            {
                Seq = 170,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetReqOrderDistrDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取组织间需求单分配量", "015094000012654", SubSystemType.MFG),
            };
            //  数据策略5.1：期末可用量-即时库存-部分
            DataPolicy dataPolicy51 = new DataPolicy()
            {
                Seq = 180,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetEndingAvailInvPartDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取期末可用量_即时库存_部分", "015094000012679", SubSystemType.MFG),
            };

            //  数据策略5.2：期末可用量-即时库存-全部
            DataPolicy dataPolicy52 = new DataPolicy()
            {
                Seq = 190,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetEndingAvailInvWholeDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取期末可用量_即时库存_全部", "015094000012680", SubSystemType.MFG),
            };

            //  数据策略5.3：期末可用量-预计入-部分
            DataPolicy dataPolicy53 = new DataPolicy()
            {
                Seq = 200,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetEndingAvailSchPartDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取期末可用量_预计入_部分", "015094000012681", SubSystemType.MFG),
            };

            //  数据策略5.4：期末可用量-预计入-全部
            DataPolicy dataPolicy54 = new DataPolicy()
            {
                Seq = 210,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetEndingAvailSchWholeDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取期末可用量_预计入_全部", "015094000012682", SubSystemType.MFG),
            };

            //  数据策略5.5：期末可用量-计划订单-部分
            DataPolicy dataPolicy55 = new DataPolicy()
            {
                Seq = 220,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetEndingAvailPlPartDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取期末可用量_计划订单_部分", "015094000012683", SubSystemType.MFG),
            };

            //  数据策略5.6：期末可用量-组织间需求单-部分
            DataPolicy dataPolicy56 = new DataPolicy()
            {
                Seq = 230,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DataPolicyImpl.GetEndingAvailRoPartDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取期末可用量_组织间需求单_部分", "015094000012684", SubSystemType.MFG),
            };

            #endregion


            // 逻辑单元2：获取明细数据
            LogicUnit logicUnit1 = new LogicUnit()
            {
                Seq = 10,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc." + (DSCollectMemoryModel == "0" ? "LogicUnitImpl" : "NewLogicUnitImpl") + ".GetDetailDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取明细数据", "015094000012655", SubSystemType.MFG),
            };

            // 挂接数据策略
            logicUnit1.DataPolicys.Add(dataPolicy11);
            // The policies are attached in ascending Seq order: 10, 20, 30, 35, 40, 50, then 60 to
            // 90 in steps of 10, then 110 to 230 in steps of 10. No policy uses 100. They cover,
            // in this order: demand (independent, related, substitute, substituted, balance),
            // safety stock, on-hand inventory (total, available, allocated), scheduled receipts,
            // planned orders and inter-organization requisitions (quantity, document count,
            // allocated), and ending available quantity in partial and whole forms.
            logicUnit1.DataPolicys.Add(dataPolicy12);
            logicUnit1.DataPolicys.Add(dataPolicy13);
            // dataPolicy14 (Seq 35) uses the same description resource key as logicUnit3_5 (Seq
            // 65), so both show the same localized text for the substituted-quantity calculation.
            logicUnit1.DataPolicys.Add(dataPolicy14);
            logicUnit1.DataPolicys.Add(dataPolicy15);
            logicUnit1.DataPolicys.Add(dataPolicy21);
            logicUnit1.DataPolicys.Add(dataPolicy31);
            logicUnit1.DataPolicys.Add(dataPolicy32);
            logicUnit1.DataPolicys.Add(dataPolicy33);
            logicUnit1.DataPolicys.Add(dataPolicy41);
            logicUnit1.DataPolicys.Add(dataPolicy42);
            logicUnit1.DataPolicys.Add(dataPolicy43);
            logicUnit1.DataPolicys.Add(dataPolicy44);
            logicUnit1.DataPolicys.Add(dataPolicy45);
            logicUnit1.DataPolicys.Add(dataPolicy46);
            logicUnit1.DataPolicys.Add(dataPolicy47);
            logicUnit1.DataPolicys.Add(dataPolicy48);
            logicUnit1.DataPolicys.Add(dataPolicy51);
            logicUnit1.DataPolicys.Add(dataPolicy52);
            logicUnit1.DataPolicys.Add(dataPolicy53);
            logicUnit1.DataPolicys.Add(dataPolicy54);
            logicUnit1.DataPolicys.Add(dataPolicy55);
            // The last of 23 attached policies. Any policy built above but not added here would
            // not reach the registry, because the local variables go out of scope when Initialize
            // returns.
            logicUnit1.DataPolicys.Add(dataPolicy56);

            // The detail unit is added only after all its policies are attached. It is the only
            // LogicUnit here with a non-empty DataPolicys list; every other unit keeps the empty
            // list created by its constructor.
            LogicUnits.Add(logicUnit1);


            // This branch splits the registry. A non-"0" value adds four NewLogicUnitImpl units
            // (Seq 60, 65, 70, 80). A value of "0" adds six LogicUnitImpl units (the same four Seq
            // values plus 90 and 100 for summary data). Totals: 9 logic units on the first path,
            // 11 on the second.
            if (DSCollectMemoryModel != "0")
            {


                // 逻辑单元3：更新明细数据
                LogicUnit logicUnit3 = new LogicUnit()
                {
                    Seq = 60,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl.UpdateDetailDataLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("更新明细数据", "015094000012656", SubSystemType.MFG),
                };
                // Seq 60 comes straight after the detail unit (10), so the updated details follow
                // their retrieval. The type name is built from the NewLogicUnitImpl namespace,
                // matching the detail unit's choice for the same non-"0" value.
                LogicUnits.Add(logicUnit3);

                // 逻辑单元3.5：计算被替代量
                LogicUnit logicUnit3_5 = new LogicUnit()
                {
                    Seq = 65,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl.UpdateDSDataTypeSubsUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("计算被替代量", "015094000012661", SubSystemType.MFG),
                };
                // Seq 65 sits between updating details (60) and grouping auxiliary properties
                // (70), so the substituted-quantity step runs on the updated detail data in list
                // order.
                LogicUnits.Add(logicUnit3_5);

                // 逻辑单元4：分组辅助属性
                LogicUnit logicUnit4 = new LogicUnit()
                {
                    Seq = 70,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl.GroupAuxPropLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("分组辅助属性", "015094000012657", SubSystemType.MFG),
                };
                // Seq 70 puts auxiliary-property grouping before detail grouping (80) on this path
                // as well.
                LogicUnits.Add(logicUnit4);

                // 逻辑单元5：分组明细数据
                LogicUnit logicUnit5 = new LogicUnit()
                {
                    Seq = 80,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.NewLogicUnitImpl.GroupDetailDataLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("分组明细数据", "015094000012658", SubSystemType.MFG),
                };
                // This is the last unit on the NewLogicUnitImpl path. No summary retrieval or
                // update units (Seq 90 and 100) are registered, so the list goes from Seq 80
                // straight to the MRP exception unit at 120.
                LogicUnits.Add(logicUnit5);
            }
            else
            {
                // 逻辑单元3：更新明细数据
                LogicUnit logicUnit3 = new LogicUnit()
                {
                    Seq = 60,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.UpdateDetailDataLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("更新明细数据", "015094000012656", SubSystemType.MFG),
                };
                // Same Seq and description as the other branch, but the type name points to the
                // LogicUnitImpl namespace. This matches the detail unit, which resolves to
                // LogicUnitImpl when the value is "0".
                LogicUnits.Add(logicUnit3);

                // 逻辑单元3.5：计算被替代量
                LogicUnit logicUnit3_5 = new LogicUnit()
                {
                    Seq = 65,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.UpdateDSDataTypeSubsUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("计算被替代量", "015094000012661", SubSystemType.MFG),
                };
                // Seq 65, like its counterpart on the other path. Only the namespace of the
                // implementing type differs.
                LogicUnits.Add(logicUnit3_5);

                // 逻辑单元4：分组辅助属性
                LogicUnit logicUnit4 = new LogicUnit()
                {
                    Seq = 70,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.GroupAuxPropLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("分组辅助属性", "015094000012657", SubSystemType.MFG),
                };
                // Seq 70, grouping auxiliary properties before the detail grouping at 80.
                LogicUnits.Add(logicUnit4);

                // 逻辑单元5：分组明细数据
                LogicUnit logicUnit5 = new LogicUnit()
                {
                    Seq = 80,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.GroupDetailDataLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("分组明细数据", "015094000012658", SubSystemType.MFG),
                };
                // Seq 80. On this path detail grouping is followed by the two summary units.
                LogicUnits.Add(logicUnit5);

                // 逻辑单元6：获取汇总数据
                LogicUnit logicUnit6 = new LogicUnit()
                {
                    Seq = 90,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.GetSummaryDataLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("获取汇总数据", "015094000012659", SubSystemType.MFG),
                };
                // Seq 90 puts summary retrieval after the grouping steps. This unit is registered
                // only when the parameter equals "0".
                LogicUnits.Add(logicUnit6);

                // 逻辑单元7：更新汇总数据
                LogicUnit logicUnit7 = new LogicUnit()
                {
                    Seq = 100,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.UpdateSummaryDataLogicUnit",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("更新汇总数据", "015094000012660", SubSystemType.MFG),
                };
                // Seq 100 puts the summary update directly after summary retrieval. It too exists
                // only on the "0" path.
                LogicUnits.Add(logicUnit7);
            }


            // 逻辑单元8：收集MRP例外信息
            LogicUnit logicUnit8 = new LogicUnit()
            {
                Seq = 120,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.CollectMrpExceptionLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("收集MRP例外信息", "015094000012662", SubSystemType.MFG),
            };
            // Added after the branch on both paths, with Seq 120. It always follows whichever
            // grouping or summary units were registered, so list order stays ascending by Seq.
            LogicUnits.Add(logicUnit8);

            // 逻辑单元9：复制动态集合至静态集合
            LogicUnit logicUnit9 = new LogicUnit()
            {
                Seq = 130,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.LogicUnitImpl.CopyToNormalTableLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("复制动态表数据至正式表", "015094000012663", SubSystemType.MFG),
            };
            // Seq 130 is the highest number here, so copying the dynamic table data to the normal
            // table is the final registered step on both paths.
            LogicUnits.Add(logicUnit9);

        }

        #endregion

        #region 嵌套类

        /// <summary>
        /// 逻辑单元
        /// </summary>
        public class LogicUnit
        {
            /// <summary>
            /// 执行顺序
            /// </summary>
            public int Seq { get; set; }

            /// <summary>
            /// 逻辑单元类全名
            /// </summary>
            public string ImplClassFullName { get; set; }

            /// <summary>
            /// 汇编名
            /// </summary>
            public string AssemblyName { get; set; }

            /// <summary>
            /// 说明
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// 数据策略集合
            /// </summary>
            public List<DataPolicy> DataPolicys { get; set; }

            /// <summary>
            /// 构造函数
            /// </summary>
            public LogicUnit()
            {
                // Creating the list here lets Initialize call DataPolicys.Add straight after
                // object-initializer construction. Because the setter is public, assigning null
                // afterwards would make those Add calls throw a NullReferenceException.
                DataPolicys = new List<DataPolicy>();
            }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Returns the localized text that ResManager.LoadKDString produced when Initialize
                // built the unit. It is null for a unit whose Description was never set.
                return Description;
            }
        }

        /// <summary>
        /// 数据策略
        /// </summary>
        public class DataPolicy
        {
            /// <summary>
            /// 执行顺序
            /// </summary>
            public int Seq { get; set; }

            /// <summary>
            /// 策略类全名
            /// </summary>
            public string ImplClassFullName { get; set; }

            /// <summary>
            /// 汇编名
            /// </summary>
            public string AssemblyName { get; set; }

            /// <summary>
            /// 说明
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Like LogicUnit.ToString, this returns the description text that Initialize
                // loaded when it created the policy.
                return Description;
            }
        }
        #endregion
    }
}
