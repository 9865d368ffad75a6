/*
 * Checks how a mobile bill form turns its PlugIn descriptors into plug-in instances, and how a
 * push message is written as JSON. An entry with PlugInType 1 becomes a Python-script plug-in
 * built from PyScript; an entry with a ClassName is created from its "type, assembly" name.
 * Entries whose class cannot be found, or that are disabled, do not appear in the result. The list
 * test shows that a class which is not a mobile list plug-in is also left out. ToJson is expected
 * to write lower-case key names while leaving values in their original case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.PythonPlugIn;
using Kingdee.BOS.Mobile.Push;
using Xunit;

namespace Enterprise.Tests
{
    public class P070_MobileTests
    {
        /// <summary>
        /// Empty subclass; deriving from the mobile list base is all CreateListPlugIns needs to
        /// accept it.
        /// </summary>
        public class OrderListPlugIn : AbstractMobileListPlugin { }

        public class OrderFormPlugIn : AbstractMobilePlugin
        {
            /// <summary>
            /// Writes a marker that the form test reads back, telling this class's LoadData apart
            /// from the script's.
            /// </summary>
            public override void LoadData(LoadDataEventArgs e) { e.PrimaryKeyValue = "by class"; }
        }

        private static PlugIn ByClass(Type type, int order)
        {
            // Builds the "FullName, AssemblyName" form used to create a class plug-in; for a
            // nested class the FullName carries a '+', as in P070_MobileTests+OrderFormPlugIn.
            return new PlugIn { ClassName = type.FullName + ", " + type.Assembly.GetName().Name, OrderId = order };
        }

        [Fact]
        public void MobileBillFormCreatesItsScriptAndClassPlugIns()
        {
            MobileBillForm form = new MobileBillForm("MOB_ORDER") { Id = "MOB_ORDER", BillFormId = "SAL_ORDER", ModeTypeSubId = 1401 };
            Assert.Equal(1400, form.ElementType);
            form.FormPlugins.Add(new PlugIn { PlugInType = 1, OrderId = 1, PyScript = "def LoadData(e):\n    e.PrimaryKeyValue = 'by script'\n" });
            form.FormPlugins.Add(ByClass(typeof(OrderFormPlugIn), 2));
            // This class name cannot be resolved, and the next entry is disabled; the assertion
            // below expects neither to appear.
            form.FormPlugins.Add(new PlugIn { ClassName = "No.Such.PlugIn, Nowhere", OrderId = 3 });
            form.FormPlugins.Add(new PlugIn { ClassName = typeof(OrderFormPlugIn).FullName, IsEnabled = false });

            List<AbstractDynamicFormPlugIn> plugIns = form.CreateFormPlugIns();
            // Only the script (order 1) and the class (order 2) remain, in that order.
            Assert.Equal(new[] { typeof(PythonMobileBillPlugIn), typeof(OrderFormPlugIn) }, plugIns.Select(p => p.GetType()));

            // Each plug-in answers the mobile load hook: the script through its def, the class through its override.
            string[] loaded = plugIns.Select(p =>
            {
                // Both plug-in kinds implement IMobileModelPlugin, which the cast below relies on.
                LoadDataEventArgs e = new LoadDataEventArgs();
                ((IMobileModelPlugin)p).LoadData(e);
                return (string)e.PrimaryKeyValue;
            }).ToArray();
            Assert.Equal(new[] { "by script", "by class" }, loaded);
        }

        [Fact]
        public void OnlyMobileListPlugInsAreCreatedForTheList()
        {
            MobileBillForm form = new MobileBillForm("MOB_ORDER");
            form.ListPlugins.Add(ByClass(typeof(OrderListPlugIn), 1));
            // A form plug-in placed among the list entries is expected to be skipped by
            // CreateListPlugIns.
            form.ListPlugins.Add(ByClass(typeof(OrderFormPlugIn), 2));
            form.ListPlugins.Add(new PlugIn { PlugInType = 1, OrderId = 3, PyScript = "def AfterBindData(e):\n    pass\n" });

            List<AbstractDynamicFormPlugIn> plugIns = form.CreateListPlugIns();
            // The class list plug-in (order 1) comes before the script list plug-in (order 3).
            Assert.Equal(new[] { typeof(OrderListPlugIn), typeof(PythonMobileListPlugIn) }, plugIns.Select(p => p.GetType()));
        }

        [Fact]
        public void APushMessageKeepsTheCaseOfItsValues()
        {
            PushMessage message = new PushMessage { Title = "Order SO-001 Approved", Payload = "{\"BillNo\":\"SO-001\"}", AppId = 7, UserNames = new[] { "ZhangSan" } };
            // The title and user name hold mixed case, so the checks below show that only the keys
            // are lower-cased.
            string json = message.ToJson();
            Assert.Contains("\"title\":\"Order SO-001 Approved\"", json);
            Assert.Contains("\"usernames\":[\"ZhangSan\"]", json);
            Assert.Contains("\"appid\":7", json);
        }
    }
}
