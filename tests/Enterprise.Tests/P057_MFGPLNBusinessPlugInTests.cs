using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

// Creates one plug-in of 057 by class name through the platform's loader and fires one event (BeforeUpdateValue).
// Verified against the whole 057 build (1 passed). Needs in the test project:
// ProjectReference ../../057_IxbeNoMFGPLNBusinessPlugIn/057_IxbeNoMFGPLNBusinessPlugIn.csproj (Castle.Core comes with it, as for P054).
namespace Enterprise.Tests
{
    public class P057_MFGPLNBusinessPlugInTests
    {
        // A bill view as the plug-in sees it: it records the messages the plug-in shows; the model
        // answers nothing, so a range start reads as 0.
        private sealed class BillRecorder : IInterceptor
        {
            public readonly List<string> Messages = new List<string>();
            private readonly ProxyGenerator generator = new ProxyGenerator();
            private readonly Dictionary<Type, object> models = new Dictionary<Type, object>();

            public void Intercept(IInvocation invocation)
            {
                string name = invocation.Method.Name;
                if (name == "ShowMessage" || name == "ShowErrMessage")
                {
                    this.Messages.Add((string)invocation.Arguments[0]);
                    return;
                }
                if (name == "get_Model")
                {
                    // A bill model (the bill plug-in casts the view's model to IBillModel), whichever
                    // interface the view hands it out as; it answers nothing either.
                    Type mt = invocation.Method.ReturnType.IsAssignableFrom(typeof(IBillModel)) ? typeof(IBillModel) : invocation.Method.ReturnType;
                    if (!this.models.ContainsKey(mt))
                        this.models[mt] = this.generator.CreateInterfaceProxyWithoutTarget(mt, this);
                    invocation.ReturnValue = this.models[mt];
                    return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void ThePriorityTableRefusesARangeEndNotAboveItsStart()
        {
            ProxyGenerator generator = new ProxyGenerator();
            BillRecorder recorder = new BillRecorder();
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PLN.Business.PlugIn.Base.PriorityCalcOptionEdit, IxbeNo.MFG.PLN.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            DynamicFormModelPlugInProxy proxy = new DynamicFormModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            BeforeUpdateValueEventArgs below = new BeforeUpdateValueEventArgs("FTimeEnd", -1m, 0);
            BeforeUpdateValueEventArgs above = new BeforeUpdateValueEventArgs("FTimeEnd", 8m, 0);
            BeforeUpdateValueEventArgs qtyBelow = new BeforeUpdateValueEventArgs("FQtyEnd", -2m, 1);
            proxy.FireBeforeUpdateValue(below);
            proxy.FireBeforeUpdateValue(above);
            proxy.FireBeforeUpdateValue(qtyBelow);

            Assert.True(below.Cancel);
            Assert.False(above.Cancel);
            Assert.True(qtyBelow.Cancel);
            Assert.Equal(new[] { "时间段止要大于时间段起！", "数量段止要大于数量段起！" }, recorder.Messages);
        }

        private static AbstractDynamicFormPlugIn ListPlugIn(string typeName)
        {
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(new BillRecorder());
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(typeName);
            plugIn.SetContext(new Context(), view);
            return plugIn;
        }

        [Fact]
        public void TheRequirementOrderListLeavesClosedOrdersOut()
        {
            ListModelPlugInProxy proxy = new ListModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { ListPlugIn("IxbeNo.MFG.PLN.Business.PlugIn.Bill.ROList, IxbeNo.MFG.PLN.Business.PlugIn") });
            FilterArgs e = new FilterArgs { FilterString = " FBillNo LIKE 'RO%' ", SortString = " FBillNo " };

            proxy.FirePrepareFilterParameter(e);

            Assert.Contains("FIsClosed<>'D'", e.FilterString);
            Assert.Contains("FBillNo LIKE 'RO%'", e.FilterString);
        }

        [Fact]
        public void TheForecastListTakesAReserveRunWithoutTheReserveButton()
        {
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { ListPlugIn("IxbeNo.MFG.PLN.Business.PlugIn.Bill.ForecastList, IxbeNo.MFG.PLN.Business.PlugIn") });

            proxy.FireAfterDoOperation(new AfterDoOperationEventArgs(new FormOperation { Operation = "Reserve" }));
        }

        // Creates a 057 plug-in by class name through the platform's loader and runs one of its
        // private steps, as the plug-in's own event handlers do.
        private static void RunStep(string typeName, string step, params object[] args)
        {
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(typeName + ", IxbeNo.MFG.PLN.Business.PlugIn");
            plugIn.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugIn, args);
        }

        private static DynamicObject Row(DynamicObjectType type, params object[] nameValues)
        {
            DynamicObject row = new DynamicObject(type);
            for (int i = 0; i < nameValues.Length; i += 2)
                row[(string)nameValues[i]] = nameValues[i + 1];
            return row;
        }

        [Fact]
        public void ASubcontractOrderWithOneMaterialPickedAndOneNotIsPartlyPickedAsAProductionOrderIs()
        {
            DynamicObjectType ppbomType = new DynamicObjectType("PPBOM");
            ppbomType.RegisterSimpleProperty("FENTRYID", typeof(long));
            ppbomType.RegisterSimpleProperty("FMUSTQTY", typeof(decimal));
            ppbomType.RegisterSimpleProperty("FNOPICKEDQTY", typeof(decimal));
            DynamicObjectType orderType = new DynamicObjectType("OrderEntry");
            orderType.RegisterSimpleProperty("PickMtrlStatus", typeof(int));
            // One material still fully to pick (must 10, not picked 10), one fully picked (must 5, not picked 0).
            List<DynamicObject> ppboms = new List<DynamicObject>
            {
                Row(ppbomType, "FENTRYID", 7L, "FMUSTQTY", 10m, "FNOPICKEDQTY", 10m),
                Row(ppbomType, "FENTRYID", 7L, "FMUSTQTY", 5m, "FNOPICKEDQTY", 0m)
            };
            Dictionary<long, IGrouping<long, DynamicObject>> byEntry = ppboms.GroupBy(g => (long)g["FENTRYID"]).ToDictionary(d => d.Key);
            DynamicObject moEntry = Row(orderType, "PickMtrlStatus", 0);
            DynamicObject subEntry = Row(orderType, "PickMtrlStatus", 0);

            RunStep("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm.PCPlatForm", "CalMoPickStatus", 7L, moEntry, byEntry);
            RunStep("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm.PCPlatForm", "CalSubPickStatus", 7L, subEntry, byEntry);

            Assert.Equal(2, moEntry["PickMtrlStatus"]);
            Assert.Equal(2, subEntry["PickMtrlStatus"]);
        }

        // A form view as its handlers see it: empty metadata, the given entity rows,
        // each value written to a row recorded in order, and a shown form closed at once with success.
        private sealed class EntityRecorder : IInterceptor
        {
            public DynamicObjectCollection Rows;
            public readonly List<object> Written = new List<object>();
            private object model;

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_BusinessInfo":
                    case "get_BillBusinessInfo":
                        invocation.ReturnValue = new Kingdee.BOS.Core.Metadata.BusinessInfo();
                        return;
                    case "get_Model":
                        invocation.ReturnValue = this.model ?? (this.model = new ProxyGenerator().CreateInterfaceProxyWithoutTarget(invocation.Method.ReturnType, this));
                        return;
                    case "GetEntityDataObject":
                        invocation.ReturnValue = this.Rows;
                        return;
                    case "SetValue":
                        this.Written.Add(invocation.Arguments[2]);
                        return;
                    case "ShowForm":
                        ((Action<FormResult>)invocation.Arguments[1])(new FormResult(new OperationResult { IsSuccess = true }));
                        return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void AFirmQuantityRaisedFromZeroSetsEveryCoProductEvenOneWithoutAKeyQuantity()
        {
            // Own domain: the unit conversion goes through the service table, which touches System.Web.
            FreshDomain.Run(CoProductsFromZero);
        }

        static void CoProductsFromZero()
        {
            DynamicObjectType materialType = new DynamicObjectType("Material");
            materialType.RegisterSimpleProperty("msterID", typeof(long));
            DynamicObjectType cobyType = new DynamicObjectType("PLCOBYENTRY");
            foreach (string name in new[] { "MaterialId_Id", "BaseUnitID_Id", "UnitID_Id" })
                cobyType.RegisterSimpleProperty(name, typeof(long));
            foreach (string name in new[] { "BaseFirmQty", "KeyBaseQty", "CobyBaseQty" })
                cobyType.RegisterSimpleProperty(name, typeof(decimal));
            cobyType.RegisterSimpleProperty("MaterialId", typeof(DynamicObject));
            DynamicObjectType billType = new DynamicObjectType("PlanOrder");
            billType.RegisterSimpleProperty("Id", typeof(long));
            billType.RegisterCollectionProperty("PLCOBYENTRY", cobyType);
            // Two co-products in the base unit: one without a key quantity, one of 2 per key 10.
            Func<DynamicObjectCollection, DynamicObjectCollection> fill = rows =>
            {
                rows.Add(Row(cobyType, "MaterialId_Id", 1L, "MaterialId", Row(materialType, "msterID", 1L), "KeyBaseQty", 0m, "CobyBaseQty", 2m));
                rows.Add(Row(cobyType, "MaterialId_Id", 2L, "MaterialId", Row(materialType, "msterID", 2L), "KeyBaseQty", 10m, "CobyBaseQty", 2m));
                return rows;
            };
            DataChangedEventArgs e = new DataChangedEventArgs(new Kingdee.BOS.Core.Metadata.FieldElement.QtyField { Key = "FBaseFirmQty" }, 0m, 50m, 0);

            EntityRecorder edit = new EntityRecorder { Rows = fill(new DynamicObjectCollection(cobyType)) };
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>("IxbeNo.MFG.PLN.Business.PlugIn.Bill.PlanOrderEdit, IxbeNo.MFG.PLN.Business.PlugIn");
            plugIn.SetContext(new Context(), new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IBillView>(edit));
            plugIn.DataChanged(e);

            EntityRecorder batch = new EntityRecorder();
            DynamicObject bill = Row(billType, "Id", 9L);
            fill((DynamicObjectCollection)bill["PLCOBYENTRY"]);
            var batchPlugIn = (IxbeNo.MFG.BusinessCommon.BillPlugIn.Common.AbstractBatchEditPlugin)PlugIn("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PlBatchEditPlugIn");
            batchPlugIn.SetContext(new Context(), new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormView>(batch));
            batchPlugIn.TargetBusinessInfo = new Kingdee.BOS.Core.Metadata.BusinessInfo();
            batchPlugIn.BillDataCache = new Dictionary<long, DynamicObject> { { 9L, bill } };
            Call(batchPlugIn, "ResetCobyQtyFromBaseFirmQty", bill, e);

            // Each co-product gets its base and unit quantity: none for no key, 2 / 10 * 50 for the other.
            Assert.Equal(new object[] { 0m, 0m, 10m, 10m }, edit.Written.ToArray());
            Assert.Equal(new object[] { 0m, 0m, 10m, 10m }, batch.Written.ToArray());
        }

        [Fact]
        public void StepOneLeftForARangeWithoutOrdersLeavesNoOrderOfTheLastRangeToOffset()
        {
            // Own domain: the service table is changed for the test, and the container touches System.Web.
            FreshDomain.Run(RangeWithoutOrders);
        }

        static void RangeWithoutOrders()
        {
            IxbeNo.MFG.Contracts.MFGServiceFactory._mapServer.Add(typeof(IxbeNo.MFG.Contracts.PLN.IWriteOffService),
                typeof(WriteOffScopeStore).FullName + "," + typeof(WriteOffScopeStore).Assembly.GetName().Name);
            DynamicObjectType soType = new DynamicObjectType("SoEntity");
            soType.RegisterSimpleProperty("IsSelectSo", typeof(bool));
            // The grid still holds a ticked order of the range chosen before.
            EntityRecorder view = new EntityRecorder { Rows = new DynamicObjectCollection(soType) };
            view.Rows.Add(Row(soType, "IsSelectSo", true));
            object plugIn = PlugIn("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.WriteOffWizardPlugIn");
            ((AbstractDynamicFormPlugIn)plugIn).SetContext(new Context(), new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormView>(view));

            Call(plugIn, "IsFillSoEntity", true);

            Assert.Empty(view.Rows);
        }

        [Fact]
        public void ChangingADaysPlanQuantityChangesItsPlanOrdersByTheGapOnly()
        {
            DynamicObjectType planType = new DynamicObjectType("PlanOrder");
            foreach (string name in new[] { "FID", "FENTRYID", "FMATERIALID", "FSUPPLYINTERID", "FDEMANDENTRYID", "FDEMANDINTERID" })
                planType.RegisterSimpleProperty(name, typeof(long));
            planType.RegisterSimpleProperty("FBASEQTY", typeof(decimal));
            planType.RegisterSimpleProperty("FSCHEDULEDATE", typeof(DateTime));
            planType.RegisterSimpleProperty("FSUPPLYBILLNO", typeof(string));
            planType.RegisterSimpleProperty("FDEMANDFORMID", typeof(string));
            DynamicObjectType parentType = new DynamicObjectType("OrderEntity");
            parentType.RegisterSimpleProperty("BillNo", typeof(string));
            parentType.RegisterSimpleProperty("UnitID_Id", typeof(long));
            DynamicObject parent = Row(parentType, "BillNo", "SO001/1", "UnitID_Id", 1L);
            IxbeNo.Core.BD.UnitConvert sameUnit = new IxbeNo.Core.BD.UnitConvert { ConvertNumerator = 1m, ConvertDenominator = 1m, DestUnitPrecision = 0 };
            Func<List<DynamicObject>> dayOrders = () => new List<DynamicObject>
            {
                Row(planType, "FID", 1L, "FBASEQTY", 40m, "FSCHEDULEDATE", new DateTime(2024, 5, 2), "FSUPPLYBILLNO", "PL001", "FDEMANDFORMID", "SAL_SaleOrder"),
                Row(planType, "FID", 2L, "FBASEQTY", 30m, "FSCHEDULEDATE", new DateTime(2024, 5, 1), "FSUPPLYBILLNO", "PL002", "FDEMANDFORMID", "SAL_SaleOrder")
            };
            const string plugIn = "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MasterPlanApproval.MasterPlanApproval";

            // 70 planned, lowered to 50: the latest order (40) takes the whole cut of 20.
            var lowered = new List<IxbeNo.Core.MFG.PLN.MasterPlanApproval.AdjustObjectView>();
            RunStep(plugIn, "ModifyPlanRow", lowered, 50m, sameUnit, dayOrders(), false, parent);
            // 70 planned, raised to 100: the gap of 30 is added once.
            var raised = new List<IxbeNo.Core.MFG.PLN.MasterPlanApproval.AdjustObjectView>();
            RunStep(plugIn, "ModifyPlanRow", raised, 100m, sameUnit, dayOrders(), true, parent);

            Assert.Equal(new[] { 20m }, lowered.Select(r => r.FABaseAdjustQty));
            Assert.Equal(1L, lowered[0].FReservLinkId);
            Assert.Equal(100m, raised.Sum(r => r.FABaseAdjustQty - r.FABaseQty) + 70m);
        }

        // Creates a 057 plug-in by class name through the platform's loader, so its private state
        // can be set and its private steps run as its own event handlers run them.
        private static object PlugIn(string typeName)
        {
            return TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(typeName + ", IxbeNo.MFG.PLN.Business.PlugIn");
        }

        private static FieldInfo Field(object plugIn, string name)
        {
            for (Type t = plugIn.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (f != null)
                    return f;
            }
            return null;
        }

        private static object Call(object plugIn, string step, params object[] args)
        {
            return plugIn.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(plugIn, args);
        }

        [Fact]
        public void DecliningToSaveAReserveNodeReturnsOnlyWhatItsLinksTookFromTheSupplyPool()
        {
            DynamicObjectType supplyType = new DynamicObjectType("BottomSubEntity");
            foreach (string name in new[] { "SupplyFormID_Id", "SupplyInterID", "SupplyEntryId" })
                supplyType.RegisterSimpleProperty(name, typeof(string));
            foreach (string name in new[] { "BaseSupplyQty", "BaseActSupplyQty", "BaseOriSupplyQty" })
                supplyType.RegisterSimpleProperty(name, typeof(decimal));
            supplyType.RegisterSimpleProperty("choose", typeof(bool));
            DynamicObjectType demandType = new DynamicObjectType("TopEntity");
            demandType.RegisterSimpleProperty("BaseReservedQty", typeof(decimal));
            demandType.RegisterCollectionProperty("BottomSubEntity", supplyType);
            DynamicObjectType nodeType = new DynamicObjectType("Node");
            nodeType.RegisterCollectionProperty("TopEntity", demandType);
            DynamicObjectType treeType = new DynamicObjectType("BomTree");
            treeType.RegisterSimpleProperty("BRowId", typeof(string));

            // The node's ticked row carries an existing link of 20 that the user raised to 25; the
            // raise took 5 from the pool, which had 75 free and now holds 70.
            DynamicObject pool = Row(supplyType, "SupplyFormID_Id", "PRD_MO", "SupplyInterID", "1", "SupplyEntryId", "2", "BaseSupplyQty", 70m);
            DynamicObject node = new DynamicObject(nodeType);
            DynamicObject demand = new DynamicObject(demandType);
            ((DynamicObjectCollection)node["TopEntity"]).Add(demand);
            ((DynamicObjectCollection)demand["BottomSubEntity"]).Add(Row(supplyType, "SupplyFormID_Id", "PRD_MO", "SupplyInterID", "1", "SupplyEntryId", "2",
                "BaseSupplyQty", 90m, "BaseActSupplyQty", 25m, "BaseOriSupplyQty", 20m, "choose", true));
            object plugIn = PlugIn("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ReserveEditplugIn");
            ((Dictionary<string, DynamicObject>)Field(plugIn, "reserveViewDataSet").GetValue(plugIn))["N1"] = node;
            var cache = (System.Collections.IDictionary)Field(plugIn, "dictWillInBillDataCache").GetValue(plugIn);
            cache["PRD_MO|1|2"] = Activator.CreateInstance(cache.GetType().GetGenericArguments()[1], pool);

            Call(plugIn, "CleanViewData", new List<DynamicObject> { Row(treeType, "BRowId", "N1") });

            Assert.Equal(75m, pool["BaseSupplyQty"]);
            Assert.Empty((DynamicObjectCollection)demand["BottomSubEntity"]);
        }

        [Fact]
        public void ATraceBackBillWithoutDataLeavesTheLaterBillsOfItsFormCached()
        {
            DynamicObjectType billType = new DynamicObjectType("Bill");
            billType.RegisterSimpleProperty("RelationInterId", typeof(string));
            billType.RegisterSimpleProperty("RelationEntryId", typeof(string));
            var missing = new IxbeNo.Core.MFG.PLN.Reserved.ReserveQueryBillInfo("PRD_MO", "9", "90", true);
            var found = new IxbeNo.Core.MFG.PLN.Reserved.ReserveQueryBillInfo("PRD_MO", "1", "10", true);
            DynamicObject foundData = Row(billType, "RelationInterId", "1 ", "RelationEntryId", "10");
            object plugIn = PlugIn("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ReserveLinkTraceBack");

            Call(plugIn, "WriteToBillDataCache", new List<IxbeNo.Core.MFG.PLN.Reserved.ReserveQueryBillInfo> { missing, found }, new List<DynamicObject> { foundData });

            var cached = (Dictionary<string, DynamicObject>)Field(plugIn, "billDataCache").GetValue(plugIn);
            Assert.Same(foundData, cached[found.GetKey()]);
            Assert.False(cached.ContainsKey(missing.GetKey()));
        }

        [Fact]
        public void ARefreshedReserveSupplyRowTakesTheSequenceOfTheIncomingSupply()
        {
            DynamicObjectType rowType = new DynamicObjectType("SupplyEntity");
            foreach (string name in new[] { "SupplyFormID_Id", "SupplyInterID", "SupplyEntryId" })
                rowType.RegisterSimpleProperty(name, typeof(string));
            rowType.RegisterSimpleProperty("BaseQty", typeof(decimal));
            rowType.RegisterSimpleProperty("BaseActSupplyQty", typeof(decimal));
            rowType.RegisterSimpleProperty("SupplySeqNO", typeof(long));
            DynamicObjectType infoType = new DynamicObjectType("SupplyInfo");
            foreach (string name in new[] { "RelationFormId_Id", "RelationInterId", "RelationEntryId" })
                infoType.RegisterSimpleProperty(name, typeof(string));
            infoType.RegisterSimpleProperty("RelationEntrySeq", typeof(long));
            DynamicObjectCollection rows = new DynamicObjectCollection(rowType);
            rows.Add(Row(rowType, "SupplyFormID_Id", "PUR_PurchaseOrder", "SupplyInterID", "5", "SupplyEntryId", "6", "BaseQty", 8m, "SupplySeqNO", 1L));
            DynamicObject incoming = Row(infoType, "RelationFormId_Id", "PUR_PurchaseOrder", "RelationInterId", "5", "RelationEntryId", "6", "RelationEntrySeq", 3L);

            Call(PlugIn("IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ReverseView"), "FillSupplyEntry", new List<DynamicObject> { incoming }, rows);

            Assert.Single(rows);
            Assert.Equal(3L, rows[0]["SupplySeqNO"]);
            Assert.Equal(8m, rows[0]["BaseActSupplyQty"]);
        }
    }

    // The offset service for a date range with no orders: its scope queries find none.
    public class WriteOffScopeStore : IxbeNo.MFG.PLN.App.Core.WriteOffService
    {
        public override IOperationResult GetSoScope(Context ctx, IxbeNo.Core.MFG.PLN.ParamOption.WriteOffOption writeOffOption)
        {
            return new OperationResult { FuncResult = new List<DynamicObject>() };
        }

        public override IOperationResult GetFoScope(Context ctx, IxbeNo.Core.MFG.PLN.ParamOption.WriteOffOption writeOffOption)
        {
            return new OperationResult { FuncResult = new List<DynamicObject>() };
        }
    }
}
