using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Business.Bill.Operation.ShareCenter;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.ShareCenter.Parameter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Xunit;

namespace Enterprise.Tests
{
    public class P062_BusinessBillTests
    {
        // The bill view the operation runs in: its metadata, its bill's data entity, and what it is told to redraw.
        private sealed class BillViewRecorder : IInterceptor
        {
            public BusinessInfo Info;
            public DynamicObject Bill;
            public object Model;
            public bool DataChanged;
            public readonly List<string> Updated = new List<string>();
            public readonly List<string> Warnings = new List<string>();
            private readonly BillOpenParameter openParameter = new BillOpenParameter("TEST_RESETNO", null);
            private readonly DynamicFormViewPlugInProxy plugIns = new DynamicFormViewPlugInProxy();

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_BusinessInfo":
                    case "get_BillBusinessInfo": invocation.ReturnValue = this.Info; break;
                    case "get_Model": invocation.ReturnValue = this.Model; break;
                    case "get_Context": invocation.ReturnValue = new Context(); break;
                    case "get_OpenParameter": invocation.ReturnValue = this.openParameter; break;
                    case "GetService": invocation.ReturnValue = invocation.Method.ReturnType == typeof(DynamicFormViewPlugInProxy) ? this.plugIns : null; break;
                    case "get_DataObject": invocation.ReturnValue = this.Bill; break;
                    case "GetPKValue": invocation.ReturnValue = this.Bill["Id"]; break;
                    case "GetEntityDataObject": invocation.ReturnValue = ((Entity)invocation.Arguments[0]).DynamicProperty.GetValue(this.Bill); break;
                    case "set_DataChanged": this.DataChanged = (bool)invocation.Arguments[0]; break;
                    case "UpdateView": this.Updated.Add((string)invocation.Arguments[0]); break;
                    case "ShowWarnningMessage": this.Warnings.Add((string)invocation.Arguments[0]); break;
                    default:
                        Type t = invocation.Method.ReturnType;
                        invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
                        break;
                }
            }
        }

        [Fact]
        public void ResetEntityNoSortsTheEntryRowsByTheConfiguredFieldsAndRenumbersThem()
        {
            BusinessInfo info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = "TEST_RESETNO", ElementType = 100 });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_TEST_RESETNO" });
            info.Add(new EntryEntity("FEntity") { TableName = "T_TEST_RESETNOENTRY", EntryPkFieldName = "FEntryID", SeqFieldKey = "FSeq" });
            info.Add(new DecimalField { Key = "FQty", FieldName = "FQTY", PropertyName = "Qty", EntityKey = "FEntity" });
            info.Add(new TextField { Key = "FName", FieldName = "FNAME", PropertyName = "Name", EntityKey = "FEntity" });
            DynamicObject bill = new DynamicObject(info.GetDynamicObjectType());
            bill["Id"] = 100L;
            Entity entry = info.GetEntity("FEntity");
            DynamicObjectCollection rows = (DynamicObjectCollection)entry.DynamicProperty.GetValue(bill);
            foreach (Tuple<string, decimal> r in new[] { Tuple.Create("b", 1m), Tuple.Create("c", 5m), Tuple.Create("a", 1m), Tuple.Create("d", 3m) })
            {
                DynamicObject row = new DynamicObject(entry.DynamicObjectType);
                row["Name"] = r.Item1;
                row["Qty"] = r.Item2;
                row[entry.SeqDynamicProperty.Name] = rows.Count + 1;
                rows.Add(row);
            }

            BillViewRecorder recorder = new BillViewRecorder { Info = info, Bill = bill };
            ProxyGenerator generator = new ProxyGenerator();
            recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(recorder);
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);

            // The operation as the platform makes it: the form's operation names its service class.
            FormOperation operation = new FormOperation
            {
                ServiceClass = "Kingdee.BOS.Business.Bill.Operation.ResetEntityNo, Kingdee.BOS.Business.Bill",
                Parmeter = new OperationParameter { OperationObjectKey = "FEntity", IsEnabledPara = true, ExpressValue = "FQty Descending,FName Ascending" }
            };
            IFormOperation service = operation.CreateOperationService();
            Assert.Equal("ResetEntityNo", service.GetType().Name);
            service.Initialize(view);
            service.Execute();

            Assert.Empty(recorder.Warnings);
            Assert.Equal(new[] { "c", "d", "a", "b" }, rows.Select(r => (string)r["Name"]));
            Assert.Equal(new[] { 1, 2, 3, 4 }, rows.Select(r => (int)r[entry.SeqDynamicProperty.Name]));
            Assert.True(recorder.DataChanged);
            Assert.Contains("FEntity", recorder.Updated);
        }

        /// <summary>
        /// The light-analysis operation, made from its service class name: the outside light-analysis form it
        /// opens is not had, so the operation shows that as a warning and reports itself not done.
        /// </summary>
        [Fact]
        public void LightAnalysisWarnsThatItsFormIsNotHadAndFails()
        {
            BillViewRecorder recorder = new BillViewRecorder();
            IDynamicFormView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormView>(recorder);
            IFormOperation service = new FormOperation
            {
                ServiceClass = "Kingdee.BOS.Business.Bill.Operation.LightAnalysis, Kingdee.BOS.Business.Bill"
            }.CreateOperationService();
            service.Initialize(view);

            Assert.False(service.Execute());
            Assert.Contains("light-analysis form is not had", Assert.Single(recorder.Warnings));
        }

        /// <summary>
        /// Images fetched by invoice number and date: an entry row whose invoice number is still empty leaves the later
        /// rows' numbers paired with their own rows' dates.
        /// </summary>
        [Fact]
        public void GetImageArgsPairsEachInvoiceNumberWithTheDateOfItsOwnRow()
        {
            FreshDomain.Run(PairInvoiceNumbersWithTheirRowsDates);
        }

        static void PairInvoiceNumbersWithTheirRowsDates()
        {
            // Under Mono the first touch of System.Web swaps the domain's configuration and drops appSettings (see P015).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            Context ctx = new Context();
            BusinessInfo info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = "P062_INVOICE", ElementType = 100 });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_P062_INVOICE" });
            info.Add(new EntryEntity("FEntity") { TableName = "T_P062_INVOICEENTRY", EntryPkFieldName = "FEntryID", SeqFieldKey = "FSeq" });
            info.Add(new TextField { Key = "FInvoiceNo", FieldName = "FINVOICENO", PropertyName = "InvoiceNo", EntityKey = "FEntity" });
            info.Add(new DateField { Key = "FInvoiceDate", FieldName = "FINVOICEDATE", PropertyName = "InvoiceDate", EntityKey = "FEntity" });
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));
            DynamicObject bill = new DynamicObject(info.GetDynamicObjectType());
            bill["Id"] = 7L;
            Entity entry = info.GetEntity("FEntity");
            DynamicObjectCollection rows = (DynamicObjectCollection)entry.DynamicProperty.GetValue(bill);
            foreach (Tuple<string, DateTime> r in new[] { Tuple.Create("", new DateTime(2021, 3, 1)), Tuple.Create("A100", new DateTime(2021, 3, 5)), Tuple.Create("B200", new DateTime(2021, 3, 9)) })
            {
                DynamicObject row = new DynamicObject(entry.DynamicObjectType);
                row["InvoiceNo"] = r.Item1;
                row["InvoiceDate"] = r.Item2;
                rows.Add(row);
            }
            FormOperation operation = new FormOperation
            {
                Parmeter = new GetImagePageParameter
                {
                    ByInvoice = true,
                    InvoiceAndDateFields = new List<BaseFieldPairParameter> { new BaseFieldPairParameter { KeyEntry = "FEntity", Key = "InvoiceNo", ValueEntry = "FEntity", Value = "InvoiceDate" } }
                }
            };
            IDynamicFormView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new BillViewRecorder { Info = info, Bill = bill });

            // The form's metadata is read from the test's own T_META_OBJECTTYPE, made for it and dropped after it.
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
            DBUtils.Execute(ctx, "CREATE TABLE T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                    new List<SqlParam> { new SqlParam("@id", KDDbType.String, "P062_INVOICE"), new SqlParam("@xml", KDDbType.String, xml) });

                var args = new ASCGetImagePageHelper().GetImageArgs(view, operation, "P062_INVOICE", new Dictionary<string, DynamicObject> { { "7", bill } });

                Assert.Equal(new[] { "A100_20210305", "B200_20210309" }, args.InList.Select(a => a.Barcode));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
            }
        }

        // A view, and the models it hands out, that answer the members a test names; every other member gives its
        // type's default. The messages the operation shows are recorded.
        private sealed class ScriptedView : IInterceptor
        {
            public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
            public readonly List<string> Messages = new List<string>();
            private readonly ProxyGenerator generator = new ProxyGenerator();
            private readonly Dictionary<Type, object> models = new Dictionary<Type, object>();
            private readonly DynamicFormViewPlugInProxy plugIns = new DynamicFormViewPlugInProxy();
            private readonly Kingdee.BOS.Core.List.ListOpenParameter openParameter = new Kingdee.BOS.Core.List.ListOpenParameter("TEST_P062", null);
            private readonly Dictionary<string, object> session = new Dictionary<string, object>();

            public T Create<T>() where T : class
            {
                return this.generator.CreateInterfaceProxyWithoutTarget<T>(this);
            }

            public void Intercept(IInvocation invocation)
            {
                string name = invocation.Method.Name;
                Type t = invocation.Method.ReturnType;
                Func<object[], object> answer;
                if (name == "ShowMessage" || name == "ShowWarnningMessage" || name == "ShowErrMessage")
                {
                    this.Messages.Add((string)invocation.Arguments[0]);
                }
                if (this.Answers.TryGetValue(name, out answer))
                {
                    invocation.ReturnValue = answer(invocation.Arguments);
                }
                else if (name == "get_Model")
                {
                    object model;
                    if (!this.models.TryGetValue(t, out model))
                    {
                        model = this.generator.CreateInterfaceProxyWithoutTarget(t, this);
                        this.models[t] = model;
                    }
                    invocation.ReturnValue = model;
                }
                else if (name == "get_Context") invocation.ReturnValue = new Context();
                else if (name == "get_OpenParameter") invocation.ReturnValue = this.openParameter;
                else if (name == "get_Session") invocation.ReturnValue = this.session;
                else if (name == "GetService") invocation.ReturnValue = t == typeof(DynamicFormViewPlugInProxy) ? this.plugIns : null;
                else invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        /// <summary>
        /// Merge from a list of two split documents where the user holds the merge permission for only one: the
        /// operation is refused with the no-permission message, so the other document is not merged.
        /// </summary>
        [Fact]
        public void MergeIsRefusedWhenTheUserMayNotMergeEverySelectedDocument()
        {
            BusinessInfo info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = "TEST_P062_MERGE", ElementType = 100 });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_TEST_P062_MERGE" });
            info.Add(new Kingdee.BOS.Core.Metadata.FieldElement.DisassemblyQtyField { Key = "FSplitQty", FieldName = "FSPLITQTY", PropertyName = "SplitQty", EntityKey = "FBillHead" });
            Kingdee.BOS.Core.List.ListSelectedRowCollection selected = new Kingdee.BOS.Core.List.ListSelectedRowCollection
            {
                new Kingdee.BOS.Core.List.ListSelectedRow("1", "", 0, "TEST_P062_MERGE"),
                new Kingdee.BOS.Core.List.ListSelectedRow("2", "", 1, "TEST_P062_MERGE"),
            };
            List<string> checkedIds = new List<string>();
            ScriptedView script = new ScriptedView();
            script.Answers["get_BillBusinessInfo"] = args => info;
            script.Answers["get_BusinessInfo"] = args => info;
            script.Answers["get_SelectedRowsInfo"] = args => selected;
            script.Answers["get_CanDealWithRows"] = args => selected;
            script.Answers["FuncPermissionAuth"] = args =>
            {
                checkedIds.AddRange((string[])args[0]);
                return ((string[])args[0]).Select(id => new Kingdee.BOS.Core.Permission.PermissionAuthResult { Id = id, Passed = id == "1", Message = "no merge right" }).ToList();
            };
            IFormOperation service = new FormOperation
            {
                ServiceClass = "Kingdee.BOS.Business.Bill.Operation.Merge, Kingdee.BOS.Business.Bill",
                PermissionItemId = "P062MERGE"
            }.CreateOperationService();
            service.Initialize(script.Create<Kingdee.BOS.Core.List.IListView>());

            Assert.False(service.Execute());
            Assert.Equal(new[] { "1", "2" }, checkedIds);
            Assert.StartsWith("您没有", script.Messages.First());
        }

        /// <summary>
        /// Next record from a bill opened for editing and shown in view mode, by a user with neither the edit nor
        /// the view right on that record: the view status is checked in its turn and the navigation refused.
        /// </summary>
        [Fact]
        public void NextRecordIsRefusedWhenTheUserMayNeitherEditNorViewIt()
        {
            BillOpenParameter open = new BillOpenParameter("TEST_P062_NAV", null) { InitStatus = OperationStatus.EDIT, Status = OperationStatus.VIEW };
            List<string> checkedItems = new List<string>();
            ScriptedView script = new ScriptedView();
            script.Answers["get_OpenParameter"] = args => open;
            script.Answers["get_IdList"] = args => new IDList(new List<IDBill> { new IDBill { id = "1" }, new IDBill { id = "2" } }, "1");
            script.Answers["GetPKValue"] = args => "1";
            script.Answers["FuncPermissionAuth"] = args =>
            {
                checkedItems.Add((string)args[1]);
                return ((string[])args[0]).Select(id => new Kingdee.BOS.Core.Permission.PermissionAuthResult { Id = id, Passed = false }).ToList();
            };
            IFormOperation service = new FormOperation
            {
                ServiceClass = "Kingdee.BOS.Business.Bill.Operation.Next, Kingdee.BOS.Business.Bill"
            }.CreateOperationService();
            service.Initialize(script.Create<IBillView>());

            System.Reflection.MethodInfo check = service.GetType().GetMethod("NavigationCheckAndPermissionAuth", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Assert.False((bool)check.Invoke(service, new object[] { "last" }));
            Assert.Equal(new[] { "f323992d896745fbaab4a2717c79ce2e", "6e44119a58cb4a8e86f6c385e14a17ad" }, checkedItems);
        }

        /// <summary>
        /// Freeze column in a system report whose user lacks the freeze permission: the refusal's own message is
        /// shown once as the advisory and the operation reports itself not done.
        /// </summary>
        [Fact]
        public void FreezeColumnInASystemReportWithoutThePermissionShowsTheRefusal()
        {
            ScriptedView script = new ScriptedView();
            script.Answers["FuncPermissionAuth"] = args => ((string[])args[0]).Select(id => new Kingdee.BOS.Core.Permission.PermissionAuthResult { Id = id, Passed = false, Message = "no freeze right" }).ToList();
            IFormOperation service = new FormOperation
            {
                ServiceClass = "Kingdee.BOS.Business.Bill.Operation.FreezeColumn, Kingdee.BOS.Business.Bill",
                PermissionItemId = "P062FREEZE"
            }.CreateOperationService();
            service.Initialize(script.Create<Kingdee.BOS.Core.Report.ISysReportView>());

            Assert.False(service.Execute());
            Assert.Equal(new[] { "no freeze right" }, script.Messages);
        }

        /// <summary>
        /// Uploading attachments to several bills from a view that is not a list: the operation warns that only
        /// bill lists support it, on the operation's own view.
        /// </summary>
        [Fact]
        public void AttachMultiBillFromANonListViewWarnsThatOnlyListsSupportIt()
        {
            BillViewRecorder recorder = new BillViewRecorder();
            IDynamicFormView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormView>(recorder);
            IFormOperation service = new FormOperation
            {
                ServiceClass = "Kingdee.BOS.Business.Bill.Operation.AttachMultiBillOperation, Kingdee.BOS.Business.Bill"
            }.CreateOperationService();
            service.Initialize(view);

            service.Execute();
            Assert.Equal("仅单据列表支持多选单据上传附件。", Assert.Single(recorder.Warnings));
        }
    }
}
