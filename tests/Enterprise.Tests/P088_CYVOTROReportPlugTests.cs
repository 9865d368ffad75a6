/*
 * Tests two rich-text plug-ins: a web form builder that turns one panel into a browser control,
 * and a bill plug-in that guards saves and clears per-user text in the static RichText.RihTextKeys
 * on close. The bill plug-in is registered with both a model proxy and a view proxy. Its
 * before-save and before-closed handlers therefore run on one instance and share its state. The
 * recorder keeps each warning's callback, and the test then calls it by hand to play the user's
 * answer.
 */
using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using SYNEVO.RALLETIX.Core;
using Xunit;

namespace Enterprise.Tests
{
    public class P088_CYVOTROReportPlugTests
    {
        // A bill view as the plug-in sees it: the warnings it shows (with their answer callbacks) and the saves it asks for.
        private sealed class BillViewRecorder : IInterceptor
        {
            public readonly List<string> Warnings = new List<string>();
            /// <summary>
            /// Index 3 of ShowWarnningMessage holds the answer callback; calling it stands for the
            /// user's reply.
            /// </summary>
            public readonly List<Action<MessageBoxResult>> Answers = new List<Action<MessageBoxResult>>();
            public int Saves;
            public object Model;

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_Model": invocation.ReturnValue = this.Model; break;
                    case "ShowWarnningMessage":
                        this.Warnings.Add((string)invocation.Arguments[0]);
                        this.Answers.Add((Action<MessageBoxResult>)invocation.Arguments[3]);
                        break;
                    // Counts the saves the plug-in requests itself after the user confirms.
                    case "Save": this.Saves++; invocation.ReturnValue = null; break;
                    default:
                        Type t = invocation.Method.ReturnType;
                        invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
                        break;
                }
            }
        }

        [Fact]
        public void TheFormBuilderRendersOnlyTheRichTextPanelAsAWebBrowser()
        {
            AbstractDynamicWebFormBuilderPlugIn builder = TypesContainer.CreateInstance<AbstractDynamicWebFormBuilderPlugIn>(
                "SYNEVO.CYVOTRO.ReportPlug.InlayHtmlWebFormBuilderPlugIn, SYNEVO.CYVOTRO.ReportPlug");
            DynamicWebFormBuilderPlugInProxy proxy = new DynamicWebFormBuilderPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicWebFormBuilderPlugIn> { builder });

            // Only the control keyed FRICHTEXTPANEL gets xtype kdwebbrowser; for other controls
            // the JSON is left as it came in.
            JSONObject panel = proxy.FireCreateControl(new ControlAppearance { Key = "FRICHTEXTPANEL" }, new JSONObject());
            JSONObject other = proxy.FireCreateControl(new ControlAppearance { Key = "FNumber" }, new JSONObject());

            Assert.Equal("kdwebbrowser", panel["xtype"]);
            Assert.False(other.ContainsKey("xtype"));
        }

        [Fact]
        public void ASaveWithoutTheEditorTextIsHeldOnceAndClosingDropsOnlyThisUsersText()
        {
            BillViewRecorder recorder = new BillViewRecorder();
            ProxyGenerator generator = new ProxyGenerator();
            recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(recorder);
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "SYNEVO.CYVOTRO.ReportPlug.InlayHtml, SYNEVO.CYVOTRO.ReportPlug");
            // The user id 880001 becomes the text key "880001", which the close handler removes.
            plugIn.SetContext(new Context { UserId = 880001 }, view);
            // The same plug-in object is registered with both proxies, so what the first save
            // remembers is still there for the second.
            BillModelPlugInProxy model = new BillModelPlugInProxy();
            model.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            BillViewPlugInProxy viewProxy = new BillViewPlugInProxy();
            viewProxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            BeforeSaveEventArgs first = new BeforeSaveEventArgs(new DynamicObject[0]);
            model.FireBeforeSave(first);
            // A save without editor text is cancelled, and exactly one warning is shown.
            Assert.True(first.Cancel);
            Assert.Single(recorder.Warnings);

            // Answering OK makes the plug-in call Save once by itself.
            recorder.Answers[0](MessageBoxResult.OK);   // the user confirms: the save is asked for again
            Assert.Equal(1, recorder.Saves);
            BeforeSaveEventArgs second = new BeforeSaveEventArgs(new DynamicObject[0]);
            // The repeated save passes with no new warning, so the plug-in holds a save back only
            // once after confirmation.
            model.FireBeforeSave(second);
            Assert.False(second.Cancel);
            Assert.Single(recorder.Warnings);

            // RihTextKeys is static, so another user's entry (880002) sits beside this user's;
            // finally removes both so later tests start clean.
            RichText.RihTextKeys["880001"] = "<p>a</p>";
            RichText.RihTextKeys["880002"] = "<p>b</p>";
            try
            {
                viewProxy.FireBeforeClosed(new BeforeClosedEventArgs());
                Assert.False(RichText.RihTextKeys.ContainsKey("880001"));
                Assert.True(RichText.RihTextKeys.ContainsKey("880002"));
            }
            finally
            {
                RichText.RihTextKeys.Remove("880001");
                RichText.RihTextKeys.Remove("880002");
            }
        }
    }
}
