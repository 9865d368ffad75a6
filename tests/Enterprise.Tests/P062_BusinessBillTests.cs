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
    }
}
