using System;
using System.Collections.Generic;
using System.Threading;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Xunit;

namespace Enterprise.Tests
{
    public class P054_MFGBusinessCommonTests
    {
        // A list as the plug-in sees it: it records the error messages the plug-in shows.
        private sealed class ListRecorder : IInterceptor
        {
            public readonly List<string> Errors = new List<string>();

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name == "ShowErrMessage")
                {
                    this.Errors.Add((string)invocation.Arguments[0]);
                    return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void TheFieldLinkModelListRefusesNewAndCopyButLetsOtherButtonsThrough()
        {
            ListRecorder recorder = new ListRecorder();
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(recorder);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.BusinessCommon.BillPlugIn.Common.BillFieldLinkList, IxbeNo.MFG.BusinessCommon");
            plugIn.SetContext(new Context(), view);
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            BarItemClickEventArgs newClick = new BarItemClickEventArgs("", "", "tbNew_MFG");
            BarItemClickEventArgs copyClick = new BarItemClickEventArgs("", "", "tbCopy");
            BarItemClickEventArgs refreshClick = new BarItemClickEventArgs("", "", "tbRefresh");
            proxy.FireBarItemClick(newClick);
            proxy.FireBarItemClick(copyClick);
            proxy.FireBarItemClick(refreshClick);

            Assert.True(newClick.Cancel);
            Assert.True(copyClick.Cancel);
            Assert.False(refreshClick.Cancel);
            Assert.Equal(new[] { "不支持新增，请使用标准模型!", "不支持复制，请使用标准模型!" }, recorder.Errors);
        }

        [Fact]
        public void AProgressTaskGetsEveryParameterEvenWhenTwoAreEqualAndThenItsTaskId()
        {
            ProxyGenerator generator = new ProxyGenerator();
            ListRecorder quiet = new ListRecorder();
            ProgressBar bar = new ProgressBar();
            bar.Initializtion(generator.CreateInterfaceProxyWithoutTarget<IDynamicFormState>(quiet), null, generator.CreateInterfaceProxyWithoutTarget<IStyleManager>(quiet));
            Context ctx = new Context();
            IDynamicFormView parent = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new P053_FINHSBusinessPlugInTests.Answer(i => i.Method.Name == "get_Context" ? ctx : null));
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new P053_FINHSBusinessPlugInTests.Answer(i =>
                i.Method.Name == "get_ParentFormView" ? parent : i.Method.Name == "GetControl" ? (object)bar : null));
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.BusinessCommon.BillPlugIn.Common.ProgressFormCommonPlugIn, IxbeNo.MFG.BusinessCommon");
            plugIn.SetContext(ctx, view);
            object[] received = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            IxbeNo.Core.MFG.Common.TaskProxyItem task = new IxbeNo.Core.MFG.Common.TaskProxyItem();
            task.Parameters = new object[] { ctx, 5L, 5L, null, null };
            task.BizActionCallback = o => { received = o; done.Set(); };
            DynamicFormOpenParameter open = new DynamicFormOpenParameter("", "");
            open.SetCustomParameter("__TaskProxyItem__", task);

            plugIn.PreOpenForm(new PreOpenFormEventArgs(ctx, open));
            plugIn.OnLoad(EventArgs.Empty);

            Assert.True(done.Wait(10000));
            Assert.Equal(new object[] { ctx, 5L, 5L, null, null, task.TaskId }, received);
        }

        /// <summary>
        /// A night shift from 22:00 to 02:00 wraps past midnight: 23:00 of the same evening and 01:00
        /// are inside it, noon is not, and a period from 22:30 to 23:30 overlaps it.
        /// </summary>
        [Fact]
        public void ANightShiftRangeHoldsTheHoursOnBothSidesOfMidnight()
        {
            DateTime start = new DateTime(2024, 3, 1, 22, 0, 0);
            DateTime end = new DateTime(2024, 3, 1, 2, 0, 0);

            Assert.True(IxbeNo.Core.MFG.Utils.MFGBillUtil.IsBetween(new DateTime(2024, 3, 1, 23, 0, 0), start, end));
            Assert.True(IxbeNo.Core.MFG.Utils.MFGBillUtil.IsBetween(new DateTime(2024, 3, 1, 1, 0, 0), start, end));
            Assert.False(IxbeNo.Core.MFG.Utils.MFGBillUtil.IsBetween(new DateTime(2024, 3, 1, 12, 0, 0), start, end));
            Assert.True(IxbeNo.Core.MFG.Utils.MFGBillUtil.IsOverlapPeriod(
                new DateTime(2024, 3, 1, 22, 30, 0), new DateTime(2024, 3, 1, 23, 30, 0), start, end));
        }

        [Fact]
        public void TheOrderBatchEditStartsNetworkControlWhenNoControlRecordIsConfigured()
        {
            // Own domain: the service table is changed for the test (the store of P022 has no control records).
            FreshDomain.Run(StartWithoutControlRecord);
        }

        static void StartWithoutControlRecord()
        {
            Kingdee.BOS.Contracts.ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.INetworkCtrlService).AssemblyQualifiedName, typeof(NetworkCtrlStore).FullName + "," + typeof(NetworkCtrlStore).Assembly.GetName().Name);
            var info = new Kingdee.BOS.Core.Metadata.BusinessInfo();
            info.Add(new Kingdee.BOS.Core.Metadata.FormElement.Form(Kingdee.BOS.Core.Metadata.Appearance.FORM_KEY) { Id = "PRD_MO", Name = new LocaleValue("生产订单", 2052), ElementType = 100 });

            var results = IxbeNo.Core.MFG.Utils.MFGCommonUtil.StartNetworkCtrl(new Context(), new Kingdee.BOS.Core.Metadata.FormMetadata(info, new List<Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo>()),
                new Dictionary<object, string> { { 1001L, "MO0001" } }, "Edit", "批改");

            Assert.Equal("1001", Assert.Single(results).InterID);
        }
    }
}
