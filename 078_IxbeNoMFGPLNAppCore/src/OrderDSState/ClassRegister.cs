/*
 * Builds the ordered run plan for an order demand and supply state pass as a list of logic units.
 * Each unit names its implementation class and assembly as strings and carries a Seq that gives
 * its execution order. The constructor stores the context and option, then calls Initialize, so
 * LogicUnits is complete as soon as an instance exists. Within Initialize, only the data-fetch
 * unit at Seq 10 receives data policies, and which ones it gets depends on the option's
 * ObjectTypeIds and on the form ids of its selected bill objects. The build, tree and update units
 * follow at Seq 20, 25 and 30 with empty policy lists.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System.Collections.Generic;
using System.Linq;


namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    /// 运算注册信息
    /// </summary>
    public class ClassRegister
    {
        /// <summary>
        /// Read only inside Initialize, where it is passed to DataUtils.IsConsign to decide whether
        /// the consignment sales order policy is registered.
        /// </summary>
        private Context Context { get; set; }

        /// <summary>
        /// Supplies ObjectTypeIds and SelBillObjs, which together decide which data policies the
        /// fetch unit receives.
        /// </summary>
        private OrderDSStateOption ODSSOption { get; set; }

        /// <summary>
        /// 逻辑单元注册信息
        /// </summary>
        public List<LogicUnit> LogicUnits { get; set; }

        /// <summary>
        /// class构造函数
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="odssOption">参数选项</param>
        public ClassRegister(Context ctx, OrderDSStateOption odssOption)
        {
            Context = ctx;
            ODSSOption = odssOption;
            // Must run after both properties are assigned, because Initialize reads ODSSOption and
            // Context.
            Initialize();
        }

        /// <summary>
        /// 类初始化
        /// </summary>
        private void Initialize()
        {
            // Replaces any existing list, so the plan is always rebuilt from scratch rather than
            // appended to.
            LogicUnits = new List<LogicUnit>();
            # region 取数
            // The fetch unit collects every data policy added below, and all of them are attached
            // before the unit is put into LogicUnits.
            LogicUnit getDataLevel0 = new LogicUnit
            {
                Seq = 10,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit.GetDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取数据", "0151515151792000012417", SubSystemType.ENGINEERING)
            };
            // The reserve relationship policy is added unconditionally and at the lowest Seq, so
            // it is present in every plan regardless of options or selection.
            DataPolicy getRLDataPolicy = new DataPolicy()
            {
                Seq = 10,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.RLDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取预留关系数据", "0151515151792000012418", SubSystemType.ENGINEERING)
            };
            getDataLevel0.DataPolicys.Add(getRLDataPolicy);
            // Each flag is true when nothing is selected, meaning no restriction applies, or when
            // at least one selected object's RelationFormId_Id matches the form id, ignoring case.
            // For example, with a single selection whose form id is "pln_forecast", anyFo is true
            // and the other seven flags are false. In that case only the forecast policy passes
            // its selection check below, together with policies that ignore the flags.
            bool anySale = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SAL_SaleOrder"));
            bool anyFo = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PLN_FORECAST"));
            bool anyReqOrder = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PLN_REQUIREMENTORDER"));
            bool anyPlanOrder = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PLN_PLANORDER"));
            bool anyMo = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PRD_MO"));
            bool anySub = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SUB_SUBREQORDER"));
            bool anyStk = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("STK_TRANSFERAPPLY"));
            bool anyOut = ListUtils.IsEmpty(ODSSOption.SelBillObjs) || ODSSOption.SelBillObjs.Any(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("STK_OutStockApply"));
            // A sales order policy needs both conditions: the type must be enabled in
            // ObjectTypeIds, and the selection must be empty or contain a sales order.
            if (ODSSOption.ObjectTypeIds.Contains("SAL_SaleOrder") && anySale)
            {
                DataPolicy getSODataPolicy = new DataPolicy()
                {
                    Seq = 20,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.SODataPolicy",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("获取销售订单数据", "015094000025393", SubSystemType.ENGINEERING)
                };
                getDataLevel0.DataPolicys.Add(getSODataPolicy);
                // The consignment variant is nested in the sales branch, so it is added only when
                // the sales order policy was added and IsConsign returns true.
                if (DataUtils.IsConsign(Context))
                {
                    DataPolicy getSOCSDataPolicy = new DataPolicy()
                    {
                        Seq = 30,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.SOCSDataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = ResManager.LoadKDString("获取寄售销售订单数据", "0151515151792000012443", SubSystemType.ENGINEERING)
                    };
                    getDataLevel0.DataPolicys.Add(getSOCSDataPolicy);
                }
            }
            // Registration here is what gates FODataPolicy; its own join filter then narrows rows
            // to the selected forecast entries.
            if (ODSSOption.ObjectTypeIds.Contains("PLN_FORECAST") && anyFo)
            {
                DataPolicy getFODataPolicy = new DataPolicy()
                {
                    Seq = 40,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.FODataPolicy",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("获取预测单数据", "015094000025394", SubSystemType.ENGINEERING)
                };
                getDataLevel0.DataPolicys.Add(getFODataPolicy);
            }
            // Safe stock is checked against ObjectTypeIds only, with no selection flag, so it is
            // added even when the selection holds no matching objects.
            if (ODSSOption.ObjectTypeIds.Contains("BD_SAFESTOCKBILL"))
            {
                DataPolicy getSSDataPolicy = new DataPolicy()
                {
                    Seq = 50,
                    ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.SSDataPolicy",
                    AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                    Description = ResManager.LoadKDString("获取安全库存数据", "015094000025396", SubSystemType.ENGINEERING)
                };
                getDataLevel0.DataPolicys.Add(getSSDataPolicy);
            }
            // Requirement orders need both the enabled type and a matching or empty selection, the
            // same rule as sales and forecasts.
            if (ODSSOption.ObjectTypeIds.Contains("PLN_REQUIREMENTORDER"))
            {
                if (anyReqOrder)
                {
                    DataPolicy getRODataPolicy = new DataPolicy()
                    {
                        Seq = 60,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.RODataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = ResManager.LoadKDString("获取组织间需求单数据", "015094000025395", SubSystemType.ENGINEERING)
                    };
                    getDataLevel0.DataPolicys.Add(getRODataPolicy);
                }
            }

            // The type id checked here, PRD_PPBOM, differs from the form id that drives the flag.
            // Enabling the type is not enough: the selection must also be empty or contain a
            // PRD_MO object.
            if (ODSSOption.ObjectTypeIds.Contains("PRD_PPBOM"))
            {
                if (anyMo)
                {
                    DataPolicy getMODataPolicy = new DataPolicy()
                    {
                        Seq = 70,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.MODataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = ResManager.LoadKDString("获取生产用料清单数据", "0151515151792000012501", SubSystemType.ENGINEERING)
                    };
                    getDataLevel0.DataPolicys.Add(getMODataPolicy);
                }
            }
            // Like the production case, SUB_PPBOM must be enabled and the selection must be empty
            // or hold a SUB_SUBREQORDER object.
            if (ODSSOption.ObjectTypeIds.Contains("SUB_PPBOM"))
            {
                if (anySub)
                {
                    DataPolicy getSUBODataPolicy = new DataPolicy()
                    {
                        Seq = 80,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.SUBODataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = ResManager.LoadKDString("获取委外用料清单数据", "0151515151792000012502", SubSystemType.ENGINEERING)
                    };
                    getDataLevel0.DataPolicys.Add(getSUBODataPolicy);
                }
            }
            // This policy, the transfer-apply policy and the out-stock-apply policy all carry Seq
            // 90, so Seq alone does not order these three among themselves; their list order
            // follows the order of these blocks.
            if (ODSSOption.ObjectTypeIds.Contains("PLN_PLANORDER"))
            {
                if (anyPlanOrder)
                {
                    DataPolicy getPLNODataPolicy = new DataPolicy()
                    {
                        Seq = 90,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.PLNODataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = ResManager.LoadKDString("获取计划BOM数据", "0151515151792000012503", SubSystemType.ENGINEERING)
                    };
                    getDataLevel0.DataPolicys.Add(getPLNODataPolicy);
                }
            }
            // Here the type id and the form id behind anyStk are the same string.
            if (ODSSOption.ObjectTypeIds.Contains("STK_TRANSFERAPPLY"))
            {
                if (anyStk)
                {
                    // Unlike most policies, the description is a literal rather than a ResManager
                    // lookup.
                    DataPolicy getTSADataPolicy = new DataPolicy()
                    {
                        Seq = 90,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.TSADataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = "获取调拨申请单数据"
                    };
                    getDataLevel0.DataPolicys.Add(getTSADataPolicy);
                }
            }
            // The form id compared by anyOut uses this same mixed-case value, and that comparison
            // ignores case.
            if (ODSSOption.ObjectTypeIds.Contains("STK_OutStockApply"))
            {
                if (anyOut)
                {
                    DataPolicy getOSADataPolicy = new DataPolicy()
                    {
                        Seq = 90,
                        ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.OSADataPolicy",
                        AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                        Description = "获取出库申请单数据"
                    };
                    getDataLevel0.DataPolicys.Add(getOSADataPolicy);
                }
            }
            // The supply, top-level demand and parent demand policies are added after every
            // conditional one, with Seq 100, 110 and 120, regardless of options or selection.
            DataPolicy getSupplyDataPolicy = new DataPolicy()
            {
                Seq = 100,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.SupplyDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取供应单据数据", "0151515151792000012419", SubSystemType.ENGINEERING)
            };
            getDataLevel0.DataPolicys.Add(getSupplyDataPolicy);
            DataPolicy getSrcDemandDataPolicy = new DataPolicy()
            {
                Seq = 110,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.SrcDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取顶级需求单据数据", "0151515151792000012650", SubSystemType.ENGINEERING)
            };
            getDataLevel0.DataPolicys.Add(getSrcDemandDataPolicy);

            DataPolicy getParentDemandDataPolicy = new DataPolicy()
            {
                Seq = 120,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy.ParentDemandDataPolicy",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("获取上级需求单据数据", "0151515151792030036837", SubSystemType.ENGINEERING)
            };
            getDataLevel0.DataPolicys.Add(getParentDemandDataPolicy);
            // Added only after all policies are attached, so the unit enters the list complete.
            LogicUnits.Add(getDataLevel0);
            #endregion

            #region 构建数据
            LogicUnit buildDataLevel0 = new LogicUnit
            {
                Seq = 20,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit.BuildDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("构建数据", "0151515151792000012420", SubSystemType.ENGINEERING)
            };
            // The unit is created with an empty policy list through the LogicUnit constructor.
            LogicUnits.Add(buildDataLevel0);
            #endregion

            #region 构建数据
            // Reuses the BuildData description and resource key, so this unit and the build-data
            // unit show the same text through ToString.
            LogicUnit buildTreeLevel0 = new LogicUnit
            {
                Seq = 25,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit.BuildTreeLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("构建数据", "0151515151792000012420", SubSystemType.ENGINEERING)
            };
            LogicUnits.Add(buildTreeLevel0);
            #endregion

            #region 更新数据
            // Highest Seq, so it comes last when the units are ordered by Seq.
            LogicUnit updateDataLevel0 = new LogicUnit
            {
                Seq = 30,
                ImplClassFullName = "IxbeNo.MFG.PLN.App.Core.OrderDSState.LogicUnit.UpdateDataLogicUnit",
                AssemblyName = "IxbeNo.MFG.PLN.App.Core",
                Description = ResManager.LoadKDString("更新数据", "015094000025398", SubSystemType.ENGINEERING)
            };
            LogicUnits.Add(updateDataLevel0);
            #endregion
        }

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
            /// 实现类全名
            /// </summary>
            public string ImplClassFullName { get; set; }
            /// <summary>
            /// 实现类所在程序集名称
            /// </summary>
            public string AssemblyName { get; set; }
            /// <summary>
            /// 描述
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// 数据策略
            /// </summary>
            public List<DataPolicy> DataPolicys { get; set; }
            /// <summary>
            /// LogicUnit构造函数
            /// </summary>
            public LogicUnit()
            {
                // Creating the list here lets Initialize call DataPolicys.Add without null checks.
                // A unit that receives no policies holds an empty list rather than null.
                DataPolicys = new List<DataPolicy>();
            }

            /// <summary>
            /// 获取字符串
            /// </summary>
            /// <returns>字符串</returns>
            public override string ToString()
            {
                // Returns Description as set. A unit whose Description was never assigned returns
                // null.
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
            /// 实现类全名
            /// </summary>
            public string ImplClassFullName { get; set; }
            /// <summary>
            /// 实现类所在程序集名称
            /// </summary>
            public string AssemblyName { get; set; }
            /// <summary>
            /// 描述
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// 获取字符串
            /// </summary>
            /// <returns>字符串</returns>
            public override string ToString()
            {
                // Returns the Description as assigned, so policy lists show their localized or
                // literal text when printed or inspected.
                return Description;
            }
        }
    }
}
