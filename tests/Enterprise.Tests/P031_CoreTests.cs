using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Xunit;

namespace Enterprise.Tests
{
    public class P031_CoreTests
    {
        /// <summary>A bill: form (number field FBillNo), head entity on T_TEST_BILL with a text and a decimal field.</summary>
        private static BusinessInfo Bill()
        {
            BusinessInfo info = new BusinessInfo();
            Form form = new Form(Appearance.FORM_KEY) { Id = "TEST_BILL", ElementType = 100, NumberFieldKey = "FBillNo" };
            info.Add(form);
            HeadEntity head = new HeadEntity("FBillHead") { TableName = "T_TEST_BILL" };
            info.Add(head);
            info.Add(new TextField { Key = "FBillNo", FieldName = "FBILLNO", PropertyName = "BillNo", EntityKey = "FBillHead" });
            info.Add(new DecimalField { Key = "FQty", FieldName = "FQty", PropertyName = "Qty", EntityKey = "FBillHead" });
            return info;
        }

        private static PlugIn ByClass(Type type, int order)
        {
            return new PlugIn { ClassName = type.FullName + ", " + type.Assembly.GetName().Name, OrderId = order };
        }

        [Fact]
        public void FormPlugInsAreCreatedByClassNameAndScriptAndReceiveEventsThroughTheViewProxy()
        {
            Form form = new Form("TEST_BILL");
            form.FormPlugins.Add(ByClass(typeof(SetMergeTableAliasesDefault_False), 2));
            form.FormPlugins.Add(new PlugIn
            {
                PlugInType = 1,
                OrderId = 1,
                PyScript = "from Kingdee.BOS.Core.DynamicForm.PlugIn import PythonPlugIn\n"
                    + "def ButtonClick(e):\n    if e.Key == 'TBSAVE' and isinstance(this, PythonPlugIn):\n        e.Cancel = True\n"
            });
            form.FormPlugins.Add(new PlugIn { ClassName = "No.Such.PlugIn, Nowhere", OrderId = 3 });
            form.FormPlugins.Add(new PlugIn { ClassName = typeof(SetMergeTableAliasesDefault_False).FullName, IsEnabled = false });

            List<AbstractDynamicFormPlugIn> plugIns = form.CreateFormPlugIns();
            Assert.Equal(new[] { typeof(PythonPlugIn), typeof(SetMergeTableAliasesDefault_False) }, plugIns.Select(p => p.GetType()));

            DynamicFormViewPlugInProxy proxy = new DynamicFormViewPlugInProxy();
            proxy.RegisterPlugIns(plugIns);
            try
            {
                proxy.FireAfterBindData(EventArgs.Empty);
                Assert.False(QueryBuilderParemeterEventArgs.MergeTableAliases_Default);
            }
            finally
            {
                QueryBuilderParemeterEventArgs.MergeTableAliases_Default = true;
            }

            ButtonClickEventArgs save = new ButtonClickEventArgs("TBSAVE", null);
            ButtonClickEventArgs close = new ButtonClickEventArgs("TBCLOSE", null);
            proxy.FireButtonClick(save);
            proxy.FireButtonClick(close);
            Assert.True(save.Cancel);
            Assert.False(close.Cancel);
        }

        /// <summary>A change-org check plug-in that still reads the older OrgList.</summary>
        public class OrgListCheckPlugIn : Kingdee.BOS.Core.Base.Organization.PlugIn.AbstractChangeOrgPlugIn
        {
            public override void OnValidate(Kingdee.BOS.Core.Base.Organization.PlugIn.Args.OnCheckArgs e)
            {
                e.ChangeOrgResult.Add(new Kingdee.BOS.Core.Base.Organization.ChangeOrgResult { ObjectType = string.Join(",", this.OrgList) });
            }
        }

        [Fact]
        public void ChangeOrgCheckPlugInsCreatedByClassNameAlsoReadTheOrgsThroughOrgList()
        {
            var proxy = new Kingdee.BOS.Core.Base.Organization.PlugIn.ChangeOrgPlugInProxy();
            proxy.InitProxy(new List<long> { 100, 200 }, new List<string> { ByClass(typeof(OrgListCheckPlugIn), 0).ClassName }, new Context());
            var e = new Kingdee.BOS.Core.Base.Organization.PlugIn.Args.OnCheckArgs();

            proxy.FireOnValidate(e, (progress, tip) => { }, (results, tip) => { });

            Assert.Equal(new[] { "100,200" }, e.ChangeOrgResult.Select(r => r.ObjectType));
        }

        /// <summary>The element types of the bill's elements, by code, as the domain model holds them.</summary>
        private static DomainModel Model(BusinessInfo info)
        {
            DomainModel model = new DomainModel();
            model.AddGroup(new ElementGroup(1, "Bill"));
            foreach (Element element in info.Elements)
            {
                model.AddElementType(new ElementType(new Dictionary<string, StaticElementProperty>())
                {
                    Id = element.ElementType, GroupID = 1, ElementClass = element.GetType().FullName + ", Kingdee.BOS.Core"
                });
            }
            return model;
        }

        [Fact]
        public void ElementTreeIsSerialisedWithItsTypeCodesAndReadBackIntoTheSameTree()
        {
            BusinessInfo info = Bill();
            Assert.Same(info.GetEntity("FBillHead"), info.GetField("FQty").Entity);
            DomainModel model = Model(info);

            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(model)).SerializeToString(info);
            BusinessInfo copy = (BusinessInfo)new DcxmlSerializer(new DomainModleDcxmlBinder(model)).DeserializeFromString(xml);

            Assert.Equal("TEST_BILL", copy.GetForm().Id);
            Assert.Equal(new[] { "FBillNo", "FQty" }, copy.GetEntity("FBillHead").Fields.Select(f => f.Key));
            Assert.Same(copy.GetEntity("FBillHead"), copy.GetField("fqty").Entity);
            Assert.Equal("FQTY", copy.GetField("FQty").FieldName);
        }

        [Fact]
        public void SqlBuilderTranslatesFieldKeysToColumnsAndCarriesTheParameters()
        {
            BusinessInfo info = Bill();
            SqlParam qty = new SqlParam("@qty", KDDbType.Decimal, 5m);
            SqlParam no = new SqlParam("@no", KDDbType.String, "A%");
            SqlBuilderParameter parameter = new SqlBuilderParameter
            {
                SelectedFieldKeys = new List<string> { "FBillNo", "FQty" },
                FilterClauseWihtKey = "fqty > @qty",
                DataRuleFilterString = "FBillNo LIKE @no",
                OrderByClauseWihtKey = "FBillNo DESC",
                SqlParams = new List<SqlParam> { qty },
                SqlParams4DataRule = new List<SqlParam> { no },
            };
            DynamicSqlBuilder builder = new DynamicSqlBuilder(new Context(), info.GetQueryInfo(), parameter);

            string sql = string.Join(" ", builder.BuildSqlForQuery().Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));

            Assert.Equal("SELECT t0.FBILLNO As FBILLNO,t0.FQTY As FQTY FROM T_TEST_BILL t0 WHERE (t0.FQTY > @qty) AND (t0.FBILLNO LIKE @no)"
                + " ORDER BY t0.FBILLNO DESC", sql);
            Assert.Equal(new[] { qty, no }, builder.SqlParams);
        }

        [Fact]
        public void ListFiltersKeepAnOrInsideTheirOwnConditionAndFollowTheCurrentKeyword()
        {
            var parameter = new Kingdee.BOS.Core.CommonFilter.FilterParameter { FilterString = "FA = 1 or FB = 2" };
            parameter.AppendQueryFilter("FC = 3");
            Assert.Equal("(FA = 1 or FB = 2) and (FC = 3) ", parameter.FilterString);

            var quick = new Kingdee.BOS.Core.CommonFilter.QuickFilterObject();
            quick.FilterRows.Add(new Kingdee.BOS.Core.CommonFilter.FilterRow
            {
                FilterField = new Kingdee.BOS.Core.CommonFilter.FilterField { Key = "FNumber", FieldName = "FNUMBER" }
            });
            quick.SearchKeyWord = "A001";
            quick.GetFilterRows();
            quick.SearchKeyWord = "B002";
            Assert.Equal("B002", ((Kingdee.BOS.JSON.JSONObject)quick.GetFilterRows()[0])["Value"]);
        }

        [Fact]
        public void MiddleMaskingWithoutALeftPositionMasksInsteadOfThrowing()
        {
            Assert.Equal("13812******", Kingdee.BOS.Core.Cvp.Mk.CvpMskMaskingService.HideSensitiveInfoMiddle("13812345678", 0, 4, "*"));
        }

        [Fact]
        public void DeployMetaInfoKeepsItsCreationDateThroughSerialisation()
        {
            var info = new Kingdee.BOS.Core.Deploy.DeployConvertRuleMetaInfo { Id = "R1" };
            info.DeployCreateDate = new DateTime(2020, 5, 6);
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var stream = new System.IO.MemoryStream())
            {
                formatter.Serialize(stream, info);
                stream.Position = 0;
                var copy = (Kingdee.BOS.Core.Deploy.DeployConvertRuleMetaInfo)formatter.Deserialize(stream);
                Assert.Equal("R1", copy.Id);
                Assert.Equal(new DateTime(2020, 5, 6), copy.DeployCreateDate);
            }
        }

        [Fact]
        public void SelectedRowsStoredInAnOperateOptionAsAListAreReadBack()
        {
            Kingdee.BOS.Orm.OperateOption option = Kingdee.BOS.Orm.OperateOption.Create();
            Kingdee.BOS.Core.DynamicForm.OperationResultExt.SetBillOperationSelectedRows(option,
                new List<Kingdee.BOS.Core.List.ListSelectedRow> { new Kingdee.BOS.Core.List.ListSelectedRow("1001", "2001", 1, "PRD_MO") });

            Assert.Equal(new[] { "2001" },
                Kingdee.BOS.Core.DynamicForm.OperationResultExt.GetBillOperationSelectedRows(option).Select(r => r.EntryPrimaryKeyValue));
        }

        [Fact]
        public void MenuItemWhoseDisabledFlagWasNeverSetIsEnabled()
        {
            var item = new Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.BarItemControl(
                new Kingdee.BOS.Web.DynamicForm.DynamicFormState(), "tbSave", "FMainBar");

            Assert.True(item.Enabled);
        }

        [Fact]
        public void AmountWithoutACustomDisplayFormatShowsTheCurrencySymbol()
        {
            BusinessInfo info = Bill();
            info.Add(new TextField { Key = "FCurrency", FieldName = "FCURRENCY", PropertyName = "Currency", EntityKey = "FBillHead" });
            info.Add(new AmountField { Key = "FAmount", FieldName = "FAMOUNT", PropertyName = "Amount", EntityKey = "FBillHead", ControlFieldKey = "FCurrency", ZeroShow = 1 });
            info.BeginInit();
            info.EndInit();
            var currencyType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("Currency");
            currencyType.RegisterSimpleProperty("AmountDigits", typeof(int));
            currencyType.RegisterSimpleProperty("Sysmbol", typeof(string));
            currencyType.RegisterSimpleProperty("IsShowCSymbol", typeof(bool));
            var currency = new Kingdee.BOS.Orm.DataEntity.DynamicObject(currencyType);
            currency["AmountDigits"] = 2;
            currency["Sysmbol"] = "$";
            currency["IsShowCSymbol"] = true;
            var context = new Kingdee.BOS.Core.FieldFormatter.FieldValueFormatterContext { Field = info.GetField("FAmount"), Value = 12.5m, ControlRefData = currency };

            object text = new Kingdee.BOS.Core.FieldFormatter.AmountFieldValueFormatter().GetFormatValue(context);

            Assert.Equal("$" + string.Format("{0:N2}", 12.5m), text);
        }

        [Fact]
        public void BillGlobalParameterEntriesAreAddedToAndRemovedFromTheStoredRows()
        {
            DynamicObjectType fieldType = new DynamicObjectType("BillGlobalParamField");
            fieldType.RegisterSimpleProperty("FieldKey", typeof(string));
            DynamicObjectType paramType = new DynamicObjectType("BillGlobalParameter");
            paramType.RegisterCollectionProperty("BillGlobalParamField", fieldType);
            DynamicObject data = new DynamicObject(paramType);
            DynamicObjectCollection rows = (DynamicObjectCollection)data["BillGlobalParamField"];
            DynamicObject loaded = new DynamicObject(fieldType);
            loaded["FieldKey"] = "FLoaded";
            fieldType.SetFromDatabase(loaded);
            rows.Add(loaded);
            BillGlobalParameter parameter = new BillGlobalParameter(data);

            foreach (string key in new[] { "F1", "F2" })
            {
                DynamicObject row = new DynamicObject(fieldType);
                row["FieldKey"] = key;
                parameter.AddParamFieldEntry(new BillGlobalParamField(row));
            }
            parameter.RemoveParamFieldEntry(1);

            // Only the removed row is deleted on save; the loaded row that stays is kept.
            Assert.Equal(new[] { "FLoaded", "F2" }, rows.Select(r => (string)r["FieldKey"]));
            Assert.Empty(rows.DeleteRows);
            parameter.RemoveParamFieldEntry(0);
            Assert.Equal(new[] { loaded }, rows.DeleteRows);
        }

        [Fact]
        public void CombinedInfoFindsItsReadFieldsAndAppearancesAfterNewOnesAreAdded()
        {
            CombinedInfo info = new CombinedInfo();
            // As read from metadata: only the lists are filled.
            TextField read = new TextField { Key = "FRead" };
            info.Fields.Add(read);
            FieldAppearance readAppearance = new FieldAppearance { Key = "FRead" };
            info.Appearances.Add(readAppearance);

            info.AddField(new TextField { Key = "FNew" });
            info.AddAppearance(new FieldAppearance { Key = "FNew" });

            Assert.Same(read, info.GetField("FRead"));
            Assert.Same(readAppearance, info.GetAppearance("FRead"));
            info.Remove("FRead");
            Assert.Equal(new[] { "FNew" }, info.Fields.Select(f => f.Key));
            Assert.Equal(new[] { "FNew" }, info.Appearances.Select(a => a.Key));
        }

        [Fact]
        public void AllocateOrderEndsWhenRecordsBelowTheRootFormAParentCycle()
        {
            // R is the root; B hangs under R and C, C hangs under B.
            var r = new Kingdee.BOS.Core.Allocate.AllocateModel<string> { PKValue = "R" };
            var b = new Kingdee.BOS.Core.Allocate.AllocateModel<string> { PKValue = "B" };
            var c = new Kingdee.BOS.Core.Allocate.AllocateModel<string> { PKValue = "C" };
            b.Parents.Add(r);
            b.Parents.Add(c);
            c.Parents.Add(b);
            object[] order = null;
            var worker = new System.Threading.Thread(() =>
                order = new Kingdee.BOS.Core.Allocate.CommonAllocateOrder<string>(
                    new List<Kingdee.BOS.Core.Allocate.AllocateModel<string>> { c, b, r }).Order());
            worker.Start();
            if (!worker.Join(10000))
            {
                worker.Abort();
                Assert.Fail("the ordering did not end");
            }

            Assert.Equal(new object[] { "R", "B", "C" }, order);
        }

        [Fact]
        public void AttachmentDescriptionIsKeptApartFromTheEntryRowId()
        {
            var type = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("Attachment");
            type.RegisterSimpleProperty("EntryInterID", typeof(string));
            type.RegisterSimpleProperty("AttachmentDes", typeof(LocaleValue));
            Kingdee.BOS.Core.Attachment.Attachment attachment = new Kingdee.BOS.Orm.DataEntity.DynamicObject(type);
            attachment.EntryInterID = "100017";

            attachment.AttachmentDes = new LocaleValue("contract scan", 2052);

            Assert.Equal("100017", attachment.EntryInterID);
            Assert.Equal("contract scan", attachment.AttachmentDes[2052]);
        }

        [Fact]
        public void ElementTypeListsAnAddedPropertyOnceAndForgetsClearedOnes()
        {
            ElementType type = new ElementType(new Dictionary<string, StaticElementProperty>());
            ElementProperty source = new ElementProperty(new StaticElementProperty("P1", 1, "FP1", "P1", "", 0, 0, 0));
            type.AddProperty("FCopy", source);
            Assert.Equal(new[] { "FCopy" }, type.ElementPropertys.Select(p => p.PropertyName));
            type.Clear();
            type.AddProperty("FOther", source);
            Assert.Equal(new[] { "FOther" }, type.ElementPropertys.Select(p => p.PropertyName));
        }

        [Fact]
        public void AnUnsetDefaultValueAndTheAverageOfNoItemsReadAsEmpty()
        {
            DefaultValue unset = new DefaultValue();
            Assert.Null((string)unset);
            Assert.True(Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(unset));
            Assert.Equal(0m, new Kingdee.BOS.Core.Metadata.Expression.FuncDefine.AVGFuncDefine().AVG(new object[0]));
        }

        [Fact]
        public void ARefPropertyReplacedInPlaceIsFoundByItsNewKeyOnly()
        {
            BaseDataFieldRefPropertyCollection refs = new BaseDataFieldRefPropertyCollection { new BaseDataFieldRefProperty("FNumber", "Number") };
            refs[0] = new BaseDataFieldRefProperty("FName", "Name");
            Assert.Equal("Name", refs.GetProperty("FName").PropertyName);
            Assert.Null(refs.GetProperty("FNumber"));
        }

        [Fact]
        public void FlowWithoutItsEntryBillIsReportedNotThrown()
        {
            Kingdee.BOS.Core.BusinessFlow.FlowElement flow = new Kingdee.BOS.Core.BusinessFlow.FlowElement { ObjectTypeId = "ENTRY_BILL" };
            flow.Nodes.Add(new Kingdee.BOS.Core.BusinessFlow.BillNodeElement { NodeId = 1, FormId = "BILL_A" });
            flow.Nodes.Add(new Kingdee.BOS.Core.BusinessFlow.BillNodeElement { NodeId = 2, FormId = "BILL_B" });
            flow.Lines.Add(new Kingdee.BOS.Core.BusinessFlow.LineElement { LineId = 1, SourceNodeId = 1, TargetNodeId = 2 });
            Kingdee.BOS.Core.BusinessFlow.ValidationResult res = new Kingdee.BOS.Core.BusinessFlow.ValidationResult();

            flow.Validate(res);

            Assert.Single(res.GetOperateResult());
        }

        [Fact]
        public void BatchFilterSchemeLoadsItsRowsFromTheSchemeObject()
        {
            Kingdee.BOS.Core.CommonFilter.FilterObject parent = new Kingdee.BOS.Core.CommonFilter.FilterObject();
            parent.AllFilterFieldList.Add(new Kingdee.BOS.Core.CommonFilter.FilterField { FieldName = "FQty" });
            Kingdee.BOS.Core.CommonFilter.BatchFilterObject batch = new Kingdee.BOS.Core.CommonFilter.BatchFilterObject(parent);

            batch.Setting = "{\"MakeUpType\":\"Column\",\"Source\":[{\"FieldName\":\"FQty\",\"Value\":\"5\",\"Logic\":\"AND\"}]}";

            Assert.Equal("Column", batch.MakeUpType);
            Assert.Equal(new[] { "5" }, batch.FilterRows.Select(r => r.Value));
        }

        [Fact]
        public void BillCodeRuleEntriesCanBeAddedBeforeTheEntryListIsRead()
        {
            DynamicObjectType entryType = new DynamicObjectType("BillCodeRuleEntry");
            entryType.RegisterSimpleProperty("Id", typeof(string));
            entryType.RegisterSimpleProperty("Seq", typeof(short));
            entryType.RegisterSimpleProperty("ProjectType", typeof(int));
            DynamicObjectType ruleType = new DynamicObjectType("BillCodeRule");
            ruleType.RegisterCollectionProperty("BillCodeRuleEntry", entryType);
            BillCodeRule rule = new BillCodeRule(new DynamicObject(ruleType));
            BillCodeRuleEntry flow = new BillCodeRuleEntry(new DynamicObject(entryType)) { Seq = 1, ProjectType = 16 };

            Assert.True(rule.AddRuleEntry(flow));
            Assert.False(rule.AddRuleEntry(new BillCodeRuleEntry(new DynamicObject(entryType)) { Seq = 1 }));
            Assert.Same(flow.DataEntity, rule.GetFlowEntry().DataEntity);
        }

        [Fact]
        public void TextEditorMaxLengthIsCutToTheColumnLength()
        {
            TextField field = new TextField { Key = "FNote", Editlen = 100, DataScope = "(0,200]" };
            TextFieldAppearance appearance = new TextFieldAppearance { Key = "FNote", Field = field };

            Assert.Equal(100, appearance.CreateEditorControl()["maxLength"]);
        }

        [Fact]
        public void ItemClassLocaleViewStartsWithItsFirstLocalisedSelect()
        {
            ItemClassTypeField field = new ItemClassTypeField("FItemClass") { ViewName = "V_ITEMCLASS" };
            field.LookUpObjectList.Add(new LookUpObject { FormId = "BD_PLAIN", TableName = "T_PLAIN", PkFieldName = "FID", NumberFieldName = "FNUMBER", NameFieldName = "FNAME" });
            field.LookUpObjectList.Add(new LookUpObject { FormId = "BD_LOCALE", TableName = "T_LOCALE", PkFieldName = "FID", NumberFieldName = "FNUMBER", NameFieldName = "FNAME", NameFieldIsLocale = 1 });

            string localeView = field.BuildViewSQL().Last();

            Assert.Matches(@"^\s*CREATE VIEW V_ITEMCLASS_L AS \(\s*SELECT FPKID, FID AS FITEMID, FLOCALEID, FNAME AS FNAME, ' ' AS FDESCRIPTION\s+FROM T_LOCALE_L\s*\); $", localeView);
        }

        [Fact]
        public void QuickFilterFieldOnABaseDataFieldKeepsTheLinkedFieldsWidth()
        {
            BaseDataFieldAppearance material = new BaseDataFieldAppearance
            {
                Key = "FMaterialId",
                Width = new LocaleValue("120", 2052),
                Field = new BaseDataField { Key = "FMaterialId", FieldName = "FMATERIALID" },
            };

            Kingdee.BOS.Core.CommonFilter.QkFilterField quick = new Kingdee.BOS.Core.CommonFilter.QkFilterField { LinkFieldAppearance = material };

            Assert.IsType<TextFieldAppearance>(quick.QkFieldAppearance);
            Assert.Equal("120", quick.QkFieldAppearance.Width[2052]);
        }

        [Fact]
        public void DistinctPageOfAQueryHoldsEachRowOnce()
        {
            FreshDomain.Run(ReadDistinctPage);
        }

        private static void ReadDistinctPage()
        {
            Context ctx = new Context();
            Kingdee.BOS.App.Data.DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_TEST_BILL");
            Kingdee.BOS.App.Data.DBUtils.Execute(ctx, "CREATE TABLE T_TEST_BILL (FBILLNO VARCHAR(20), FQTY DECIMAL(23,10))");
            Kingdee.BOS.App.Data.DBUtils.Execute(ctx, "INSERT INTO T_TEST_BILL VALUES ('A', 1), ('A', 1), ('B', 2), ('C', 3)");
            try
            {
                SqlBuilderParameter parameter = new SqlBuilderParameter { SelectedFieldKeys = new List<string> { "FBillNo" }, OrderByClauseWihtKey = "FBillNo" };
                DynamicSqlBuilder builder = new DynamicSqlBuilder(ctx, Bill().GetQueryInfo(), parameter);
                builder.BuildSqlForQuery();
                QueryObject query = new QueryObject
                {
                    SQLSelect = builder.SQLSelect,
                    SQLFields = builder.SQLFields,
                    SQLFrom = builder.SQLFrom,
                    SQLOrderBy = builder.OrderByClauseString,
                    IsDistincted = true,
                    Limit = 2,
                };

                DynamicObjectCollection page = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(ctx, query.ToSplitPageSqlQueryString());

                Assert.Equal(new[] { "A", "B" }, page.Select(r => Convert.ToString(r[0])).OrderBy(n => n));
            }
            finally
            {
                Kingdee.BOS.App.Data.DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_TEST_BILL");
            }
        }

        [Fact]
        public void PrimaryKeyFilterWithNoKeysSelectsNoRow()
        {
            Tuple<string, List<SqlParam>> query = Kingdee.BOS.Core.Util.QueryUtil.GetSqlWithPKFilter("SELECT FID FROM T_TEST_BILL", "FID", new List<long>());

            Assert.Equal("SELECT FID FROM T_TEST_BILL WHERE 1 = 0", query.Item1);
            Assert.Empty(query.Item2);
        }

        [Fact]
        public void WarnRowsReadAgainAfterAPartialReadAreAllThere()
        {
            System.Data.DataTable table = new System.Data.DataTable();
            table.Columns.Add("FBillNo");
            table.Rows.Add("A");
            table.Rows.Add("B");
            Kingdee.BOS.Core.Warn.Message.WarnDataTable data = new Kingdee.BOS.Core.Warn.Message.WarnDataTable(table);

            Assert.Equal("A", data.Rows.First()["FBillNo"]);

            Assert.Equal(new object[] { "A", "B" }, data.Rows.Select(r => r["FBillNo"]));
        }

        [Fact]
        public void ListTreeWithTheRootAndOneGroupSelectedFiltersOnThatGroup()
        {
            BusinessInfo info = Bill();
            info.Add(new TextField { Key = "FGroup", FieldName = "FGROUP", PropertyName = "Group", EntityKey = "FBillHead" });
            SqlBuilderParameter parameter = new SqlBuilderParameter { SelectedFieldKeys = new List<string> { "FBillNo", "FGroup" } };
            var builder = new Kingdee.BOS.Core.Objects.SqlBuilder.ListSqlBuilderForTempTable(new Context(), info.GetQueryInfo(), parameter, "TMP0123456789ABCDEF");
            Dictionary<string, object> groups = new Dictionary<string, object> { { "FGroup", "0,5" } };
            string tableName = null;

            List<string> sqls = builder.BuildSqlForTree(groups, new Kingdee.BOS.Core.CommonFilter.FilterParameter { SelectedGroupIds = groups }, ref tableName);

            string sql = string.Join(" ", sqls[0].Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.EndsWith("FROM T_TEST_BILL t0 WHERE (t0.FGROUP = '5' )", sql);
        }

        [Fact]
        public void PreInsertRecordsAreReadBackAsTheyWereBuilt()
        {
            DynamicObjectType viewType = new DynamicObjectType("BillMultiView");
            foreach (string name in new[] { "Id", "Version", "BaseObjectId", "DevType", "SupplierName", "Password", "ComputerInfo", "DependencyObjectId", "InheritPath", "KernelXml" })
            {
                viewType.RegisterSimpleProperty(name, typeof(string));
            }
            viewType.RegisterSimpleProperty("ModifierId", typeof(long));
            viewType.RegisterSimpleProperty("ModifyDate", typeof(DateTime));
            var view = new Kingdee.BOS.Core.Metadata.PreInsertData.BillMultiView
            {
                Id = "V1", Version = "1", BaseObjectId = "", DevType = "0", SupplierName = "ACME", Password = "",
                ComputerInfo = "", DependencyObjectId = "", InheritPath = "", KernelXml = "<x/>"
            };
            var viewRead = new Kingdee.BOS.Core.Metadata.PreInsertData.BillMultiView();
            viewRead.SetValue(view.BuildDynamicObject(viewType));
            Assert.Equal(new[] { "<x/>", "" }, new[] { viewRead.KernelXml, viewRead.Password });

            DynamicObjectType mutexType = new DynamicObjectType("NetCtrlMutex");
            foreach (string name in new[] { "Id", "NetCtrlID", "MutexObjID" })
            {
                mutexType.RegisterSimpleProperty(name, typeof(string));
            }
            var mutex = new Kingdee.BOS.Core.Metadata.PreInsertData.NetWorkCtrl.NetworkCtrlMutexObject { Id = "M1", NetCtrlID = "SAVE", MutexObjID = "AUDIT" };
            var mutexRead = new Kingdee.BOS.Core.Metadata.PreInsertData.NetWorkCtrl.NetworkCtrlMutexObject();
            mutexRead.SetValue(mutex.BuildDynamicObject(mutexType));
            Assert.Equal(new[] { "SAVE", "AUDIT" }, new[] { mutexRead.NetCtrlID, mutexRead.MutexObjID });
        }

        [Fact]
        public void MergedCheckResultKeepsTheErrorsAddedAsMessages()
        {
            PropertyCheckResult fieldResult = new PropertyCheckResult();
            fieldResult.AddErrorMsg("Key clashes with the bill key");
            PropertyCheckResult all = new PropertyCheckResult();

            all.Marge(fieldResult);

            Assert.Equal("Key clashes with the bill key" + Environment.NewLine, all.GetErrorMsg());
        }

        [Fact]
        public void ObjectPermissionActionsAreListedForTheOrganizationThatHoldsThem()
        {
            var actions = new Kingdee.BOS.Core.Permission.Concurrent.ConcurrentObjectPermissionAction("BD_MATERIAL");
            actions.Add(1L, new Kingdee.BOS.Core.Permission.PermissionAction { InvName = "save", PermissionType = Kingdee.BOS.Core.Permission.PermissionType.Func });
            actions.Add(2L, new Kingdee.BOS.Core.Permission.PermissionAction { InvName = "audit", PermissionType = Kingdee.BOS.Core.Permission.PermissionType.Func });

            var found = actions.GetPermissionActions(Kingdee.BOS.Core.Permission.PermissionType.Func, "save", true);

            Assert.Equal(new[] { 1L }, found.Select(o => o.OrgId));
        }

        [Fact]
        public void OrganizationsWithoutAnyAllowOrDenyPassWhenAllowedByDefault()
        {
            var result = new Kingdee.BOS.Core.Permission.PermissionAuthResult();
            result.OrgActions.Add(new Kingdee.BOS.Core.Permission.Organization { Id = 100 });

            result.CalculatePassedValueOrgNotIsolated(true);

            Assert.True(result.Passed);
        }

        [Fact]
        public void ThemeColoursAreFoundUnderTheirOwnCategory()
        {
            var items = Kingdee.BOS.Core.Objects.ThemeSolution.ThemeSolutionHelper.MergerThemeCategroyTakeItemInfo(
                Kingdee.BOS.Core.Objects.ThemeSolution.ThemeSolutionHelper.GetKDThemeDefaultData());

            Assert.Equal("#333333", Kingdee.BOS.Core.Objects.ThemeSolution.ThemeSolutionHelper.FindFistTargetColor(items, "MainTabControl", "MainTabFontNormal"));
            Assert.Equal("#5582F3", Kingdee.BOS.Core.Objects.ThemeSolution.ThemeSolutionHelper.FindFistTargetColor(items, "TabControl", "TabItemSelectBack"));
        }

        [Fact]
        public void TreeGroupOfTheRootAndOneNodeFiltersOnThatNodeAlsoInASingleOrgQuery()
        {
            SqlBuilderParameter parameter = new SqlBuilderParameter { SelectedFieldKeys = new List<string> { "FBillNo", "FQty" } };
            var filter = new Kingdee.BOS.Core.CommonFilter.FilterParameter();
            filter.SelectedGroupIds.Add("FBillNo", "0,7");
            foreach (bool singleOrg in new[] { false, true })
            {
                var builder = new ListSqlBuilderDirectSQL(new Context(), Bill().GetQueryInfo(), parameter) { IsSingleForQuery = singleOrg };
                string tableName = "";

                string sql = string.Join(" ", builder.BuildSqlForTree(filter.SelectedGroupIds, filter, ref tableName)[0]
                    .Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));

                Assert.Contains((singleOrg ? "AND" : "WHERE") + " (t0.FBILLNO = '7' )", sql);
            }
        }

        [Fact]
        public void ANewOperationsReloadKeysCanBeAddedTo()
        {
            FormOperation operation = new FormOperation();
            operation.ReLoadKeys.Add("FID");
            Assert.Equal("[\"FID\"]", operation.LoadKeys);
        }

        [Fact]
        public void ExpressionFieldsWhoseNamesStartAlikeAreEachReplacedByTheirOwnColumn()
        {
            BusinessInfo info = Bill();
            info.Add(new DecimalField { Key = "FQtyBase", FieldName = "FQTYBASE", PropertyName = "QtyBase", EntityKey = "FBillHead" });
            Assert.Equal("t0.FQTY + t0.FQTYBASE", new SelectorExprItemInfo("FQty + FQtyBase").GetSelectString(info.GetQueryInfo()));
        }

        [Fact]
        public void ListSelectsAColumnOnceWhenACombinedFieldAlsoUsesIt()
        {
            foreach (int kind in new[] { 0, 1, 2 })
            {
                Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo query = Bill().GetQueryInfo();
                var combined = new Kingdee.BOS.Core.Metadata.QueryElement.SelectCombinedField { Key = "FCombo", FieldName = "FCOMBO", FullFieldName = "t0.FBILLNO", PropertyType = typeof(string), EntityTable = query.GetSelectField("FBillNo").EntityTable };
                combined.FieldKeyList.Add("FBillNo");
                query.AddSelectedField(combined);
                SqlBuilderParameter parameter = new SqlBuilderParameter { SelectedFieldKeys = new List<string> { "FBillNo", "FCombo" } };
                IListSqlBuilder builder = kind == 0 ? new ListSqlBuilderDT(new Context(), query, parameter, "TMP0123456789ABCDEF")
                    : kind == 1 ? new Kingdee.BOS.Core.Objects.SqlBuilder.ListSqlBuilderForTempTable(new Context(), query, parameter, "TMP0123456789ABCDEF")
                    : (IListSqlBuilder)new ListSqlBuilderDirectSQL(new Context(), query, parameter);
                string tableName = "";

                builder.BuildSqlForList(ref tableName);

                Assert.Equal("FBILLNO,FCOMBO", ((DynamicSqlBuilder)builder).SQLFields);
            }
        }
    }
}
