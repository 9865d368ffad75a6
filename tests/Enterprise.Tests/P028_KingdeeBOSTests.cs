using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Kingdee.BOS;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Expression;
using Kingdee.BOS.ISVPlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.NumFormatTran;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P028_KingdeeBOSTests
    {
        private const string RegisteredService = "IxbeNo.RPA.App.Core.RpaTaskService,IxbeNo.RPA.App.Core";

        [Fact]
        public void PlugInLoaderSwapsRegisteredServiceTypesForThoseInTheAppsPluginsFolder()
        {
            // An application folder in a temp dir: the built assemblies, and bin/plugins holding 017's dll.
            string app = Path.Combine(Path.GetTempPath(), "p028_" + Guid.NewGuid().ToString("N"));
            string plugins = Path.Combine(app, "bin", "plugins");
            Directory.CreateDirectory(plugins);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
            }
            File.Copy(Path.Combine(app, "IxbeNo.RPA.App.Core.dll"), Path.Combine(plugins, "IxbeNo.RPA.App.Core.dll"));
            AppDomain domain = AppDomain.CreateDomain("p028-app", null, new AppDomainSetup { ApplicationBase = app });
            try
            {
                domain.DoCallBack(RunPlugInLoader);
                Assert.Equal("swapped", domain.GetData("registered"));
                Assert.Equal("absent", domain.GetData("unregistered"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(app, true);
            }
        }

        private static void RunPlugInLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CoreStandIn;
            Type before = TypesContainer.GetOrRegister(RegisteredService);
            PlugInLoader.UpdatePluginByHot();
            var typesDict = (ConcurrentDictionary<string, Type>)typeof(TypesContainer).GetField("typesDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Type after = typesDict[RegisteredService];
            AppDomain.CurrentDomain.SetData("registered", after != before && after.FullName == before.FullName && after.Assembly.Location == "" ? "swapped" : "kept");
            AppDomain.CurrentDomain.SetData("unregistered", typesDict.Keys.Any(k => k.Contains("RpaRobotService")) ? "added" : "absent");
        }

        /// <summary>Kingdee.BOS.Core (not in this build) for the form plug-in base type the loader looks up.</summary>
        private static Assembly coreStandIn;
        private static Assembly CoreStandIn(object sender, ResolveEventArgs args)
        {
            if (!args.Name.StartsWith("Kingdee.BOS.Core,") && args.Name != "Kingdee.BOS.Core")
            {
                return null;
            }
            if (coreStandIn == null)
            {
                AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Kingdee.BOS.Core"), AssemblyBuilderAccess.Run);
                ab.DefineDynamicModule("Kingdee.BOS.Core").DefineType("Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn", TypeAttributes.Public | TypeAttributes.Abstract).CreateType();
                coreStandIn = ab;
            }
            return coreStandIn;
        }

        [Fact]
        public void AServerAddedAgainForAnInterfaceReplacesTheEarlierOne()
        {
            // Own domain: the container's first use touches System.Web, after which Mono's configuration no longer reads App.config.
            FreshDomain.Run(AddTwice);
        }

        private static void AddTwice()
        {
            var container = new ServicesContainer();
            container.Add("P028.IAnyService", typeof(P028FirstServer).FullName + "," + typeof(P028FirstServer).Assembly.GetName().Name);
            container.Add("P028.IAnyService", typeof(P028SecondServer).FullName + "," + typeof(P028SecondServer).Assembly.GetName().Name);

            Assert.IsType<P028SecondServer>(container.GetService<object>("P028.IAnyService", null));
        }

        public class P028FirstServer { }

        public class P028SecondServer { }

        [Fact]
        public void ConfigurationReadsAppSettingsAndPackageSectionOfTheConfigFile()
        {
            FreshDomain.Run(ReadConfiguration);
        }

        static void ReadConfiguration()
        {
            KDConfiguration cfg = KDConfiguration.Current;
            Assert.NotNull(cfg.CommonConfiguration);
            // Opening it leaves the process's own configuration readable.
            Assert.Equal("100", System.Configuration.ConfigurationManager.AppSettings["StackTraceLevel"]);
            Assert.Equal(100, cfg.StackTraceLevel);
            Assert.True(cfg.IsEnablePlugInHotUpdate);
            Assert.Equal(300, cfg.SyncRCacheSeconds);
            Assert.Equal(80, cfg.EndlessLoopMaxTimes);
            Assert.Null(cfg.GetAppSettingItemValue("NoSuchKey"));
            Assert.Equal(new[] { "Demo.IDemoService,Demo" }, cfg.GetAllBusinessServices().Select(e => e.Key));
            Assert.Equal("Demo.DemoService,Demo", cfg.GetAllBusinessServices()[0].Value);
        }

        [Fact]
        public void FormulaSplitterFindsFunctionsAndCompareFragments()
        {
            ExpressionParser p = ExpressionParser.getInstance();
            Assert.Equal(new[] { "sum(a)", "max(b,c).Name" }, p.ParseFunctions("sum(a)+max(b,c).Name"));
            Assert.Equal(new[] { "max", "b", "c" }, p.ParseFunction("max(b, c)"));
            Assert.Equal(new[] { "{FName} LIKE \"%A%\"" }, p.splitExtCompareOperator("{FQty}>1 && {FName} LIKE \"%A%\""));
            Assert.Equal(new[] { "a", "+", "b" }, p.splitOperatorAndVar("a+b"));
        }

        [Fact]
        public void FormulaOperandsStopAtOpenBracketsButNotInsideQuotesAndIfIsOpened()
        {
            ExpressionParser p = ExpressionParser.getInstance();
            Assert.Equal(new[] { "{FName} LIKE \"a b\"" }, p.splitExtCompareOperator("({FName} LIKE \"a b\")"));
            Assert.Equal(new[] { "sum(a)", "max(b)" }, p.ParseFunctions("if(sum(a)>1, max(b), 0)"));
            Assert.Empty(p.ParseFunction("a+b"));
        }

        [Fact]
        public void NumberToTextReadsGroupsUnitsAndFraction()
        {
            NumberTranslate big = new NumberTranslate(PRCChineseBigNumberResource.getInstance());
            Assert.Equal("壹仟贰佰叁拾肆点伍陆", big.toNumber(1234.56m));
            NumberTranslate small = new NumberTranslate(PRCChineseNumberResource.getInstance());
            Assert.Equal("一十万○五", small.toNumber("100005"));
            Assert.Equal("负一十二.三四", small.toNumber(-12.34m));
            small.setLangHabit(true);
            Assert.Equal("十五", small.toNumber("15"));
        }

        [Fact]
        public void NumberToTextKeepsTheSignBelowOneAndReturnsUnreadableTextAsItIs()
        {
            NumberTranslate small = new NumberTranslate(PRCChineseNumberResource.getInstance());
            Assert.Equal("负○.五", small.toNumber(-0.5m));
            Assert.Equal("1.2.3", small.toNumber("1.2.3"));
        }

        [Fact]
        public void LoggerWritesSubSystemAndMessageThroughLog4net()
        {
            var appender = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Logger).Assembly), appender);
            Logger.Info("BOS", "started");
            Logger.Info("BOS", "model", true);
            LoggerWithContext.Info(new Context { TenantId = "t1", DBId = "db1" }, "BAS", "saved");
            string[] lines = appender.GetEvents().Select(e => e.RenderedMessage).ToArray();
            Assert.Contains("BOS - started", lines);
            Assert.Contains("BOS - model", lines);
            Assert.Contains("BAS - saved", lines);

            // Log-model messages are dropped (and never built) when the caller does not ask for the model.
            Logger.Info("BOS", "dropped", false);
            Logger.Info("BOS", () => { throw new InvalidOperationException(); }, false);
            Assert.DoesNotContain(appender.GetEvents(), e => e.RenderedMessage == "BOS - dropped");
        }

        private static DynamicObject Bill()
        {
            DynamicObjectType dt = new DynamicObjectType("Bill");
            dt.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            dt.RegisterSimpleProperty("BillNo", typeof(string));
            DynamicObject bill = new DynamicObject(dt);
            bill["Id"] = 7L;
            bill["BillNo"] = "B7";
            return bill;
        }

        [Fact]
        public void DynamicObjectConverterWritesPropertiesInTypeOrder()
        {
            Assert.Equal("{\"Id\":7,\"BillNo\":\"B7\"}", KDDynamicObjectJsonConvertHelper.Serialize(Bill(), false));
        }

        [Fact]
        public void DynamicObjectsThatSupportDeserializingCarryTheirChangeState()
        {
            // A nested object (IgnoreDt) leaves the type to its parent but writes its own state.
            DynamicObject bill = Bill();
            bill.SupportDeserialize = true;
            bill.IgnoreDt = true;
            Assert.Equal("{\"Id\":7,\"BillNo\":\"B7\",\"$$DirtyFlags\":\"0,1\",\"$$FromDatabase\":false}", KDDynamicObjectJsonConvertHelper.Serialize(bill, false));
        }

        [Fact]
        public void ABillIsWrittenWithItsTypeAndChangeStateAndReadBack()
        {
            // The root object carries its type ($$DynamicObjectType), and the change state its
            // properties' type (ReflectedType), which DataEntityStateConverter reads back.
            DynamicObjectType entryType = new DynamicObjectType("Entry");
            entryType.RegisterSimpleProperty("Qty", typeof(decimal));
            DynamicObjectType billType = new DynamicObjectType("Bill");
            billType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            billType.RegisterSimpleProperty("BillNo", typeof(string));
            billType.RegisterCollectionProperty("Entries", entryType);
            DynamicObject bill = new DynamicObject(billType);
            bill["BillNo"] = "B7";
            DynamicObject row = new DynamicObject(entryType);
            row["Qty"] = 2.5m;
            ((DynamicObjectCollection)bill["Entries"]).Add(row);

            JSONObject back = JSONObject.Parse(KDDynamicObjectJsonConvertHelper.Serialize(bill, true));
            Assert.Equal("B7", back["BillNo"]);
            Assert.Equal("1", back["$$DirtyFlags"]);
            DynamicObjectType type = KDDynamicObjectJsonConvertHelper.Deserialize<DynamicObjectType>(back.GetJSONObject("$$DynamicObjectType").ToJSONString());
            Assert.Equal(new[] { "Id", "BillNo", "Entries" }, type.Properties.Select(p => p.Name));
            Assert.Equal("Id", type.PrimaryKey.Name);
            Assert.Equal(typeof(decimal), ((DynamicCollectionProperty)type.Properties["Entries"]).CollectionItemPropertyType.Properties["Qty"].PropertyType);

            var state = KDDynamicObjectJsonConvertHelper.Deserialize<BoolDataEntityState>(KDDynamicObjectJsonConvertHelper.Serialize(bill.DataEntityState, true));
            Assert.Equal(new[] { "BillNo" }, state.GetDirtyProperties().Select(p => p.Name));
        }

        [Fact]
        public void ContextConverterRoundTripsTheSession()
        {
            Context ctx = new Context { UserId = 5, UserName = "demo", DBId = "db1", DatabaseType = DatabaseType.PostgreSQL, TenantId = "t1", LogLocale = new System.Globalization.CultureInfo("en-US") };
            string json = KDJsonConverterHelper.Serialize(ctx);
            Context back = KDJsonConverterHelper.Deserialize<Context>(json);
            Assert.Equal(5, back.UserId);
            Assert.Equal("demo", back.UserName);
            Assert.Equal("db1", back.DBId);
            Assert.Equal(DatabaseType.PostgreSQL, back.DatabaseType);
            Assert.Equal("en-US", back.LogLocale.Name);
            Assert.Equal(ctx.CurrentUserTimeZone.Number, back.CurrentUserTimeZone.Number);
        }

        [Fact]
        public void ContextForWebApiCallersIsWrittenReducedAndNullReadsAsNull()
        {
            Context ctx = new Context { UserName = "api", ClientType = ClientType.WebApi, CallerName = "secret" };
            string json = KDJsonConverterHelper.Serialize(ctx);
            Assert.DoesNotContain("CPSS_", json);
            Assert.DoesNotContain("secret", json);
            Assert.Equal("api", KDJsonConverterHelper.Deserialize<Context>(json).UserName);
            Assert.Null(KDJsonConverterHelper.Deserialize<Context>("null"));
        }

        [Fact]
        public void DataCenterInfoTravelsAsItsOwnEngineType()
        {
            AbstarctDataCenterInfo info = new PostgreSQLDataCenterInfo { DataCenterID = "dc1", DatabaseInstance = "127.0.0.1,5432", User = "k3", DataCenterName = new LocaleValue("Demo", 2052) };
            string json = KDJsonConverterHelper.Serialize(info);
            Assert.Contains("___InstClassType__", json);
            AbstarctDataCenterInfo back = KDJsonConverterHelper.Deserialize<AbstarctDataCenterInfo>(json);
            PostgreSQLDataCenterInfo pg = Assert.IsType<PostgreSQLDataCenterInfo>(back);
            Assert.Equal("127.0.0.1,5432", pg.DatabaseInstance);
            Assert.Equal("dc1", pg.DataCenterID);
            Assert.Equal(DatabaseType.PostgreSQL, pg.DatabaseType);
            Assert.Equal("Demo", ((LocaleValue)pg.DataCenterName)[2052]);
        }

        [Fact]
        public void ServerInstanceIsParsedPerEngine()
        {
            ServerInstanceInfo oracle = DataCenterInfoUtils.GetServerInstanceInfo(new OracleDataCenterInfo { ServerInstance = "//db1:1521/orcl" });
            Assert.Equal(new[] { "db1", "1521", "orcl" }, new[] { oracle.ServerName, oracle.ServerPort, oracle.ServerSID });
            Assert.Equal("sql1", DataCenterInfoUtils.GetServerInstanceInfo(new SqlServerDataCenterInfo { ServerInstance = "sql1" }).ServerName);
            Assert.Null(DataCenterInfoUtils.GetServerInstanceInfo(new PostgreSQLDataCenterInfo { ServerInstance = "127.0.0.1" }).ServerName);
        }

        [Fact]
        public void NumberToTextReadsALoneZeroAsTheZeroDigit()
        {
            NumberTranslate small = new NumberTranslate(PRCChineseNumberResource.getInstance());
            Assert.Equal("○", small.toNumber("0"));
        }

        [Fact]
        public void ExpressionRewritesEveryAtVariableToSys()
        {
            Kingdee.BOS.Scripting.BOSExpression e = "@a+@b";
            Assert.Equal("SYS.a+SYS.b", e.ExpressionText);
        }

        [Fact]
        public void ScriptRoundsADecimalToTensWithANegativeDigitCount()
        {
            var evaluator = new Kingdee.BOS.Scripting.PyExpressionEvaluator();
            evaluator.InitializeEvaluator(new Kingdee.BOS.Scripting.EvaluatorConfig("python", "python"));
            object rounded = evaluator.Run(new Kingdee.BOS.Scripting.BOSExpression("round(x, -1)"), new Kingdee.BOS.Scripting.ExpressionContext().Set("x", 1234.5m));
            Assert.Equal(1230m, rounded);
        }

        [Kingdee.BOS.CallStack.CallMethod("Kingdee.BOS.Util.StringUtils", "EqualsIgnoreCase")]
        public static void CalledOnlyFromEqualsIgnoreCase(int value)
        {
        }

        [Kingdee.BOS.CallStack.CallAssembly("No.Such.Assembly")]
        public static void CalledOnlyFromEqualsIgnoreCase(string value)
        {
        }

        [Fact]
        public void CallRulesCompareTheCallerAndKeepOverloadsApart()
        {
            MethodBase named = typeof(Kingdee.BOS.Util.StringUtils).GetMethods().First(m => m.Name == "EqualsIgnoreCase");
            MethodBase other = typeof(Kingdee.BOS.Util.StringUtils).GetMethods().First(m => m.Name == "ToInt");
            MethodBase byInt = typeof(P028_KingdeeBOSTests).GetMethod("CalledOnlyFromEqualsIgnoreCase", new[] { typeof(int) });
            MethodBase byString = typeof(P028_KingdeeBOSTests).GetMethod("CalledOnlyFromEqualsIgnoreCase", new[] { typeof(string) });
            Assert.True(Kingdee.BOS.CallStack.CallStackValidator.ValidateMethodCall(named, byInt));
            Assert.False(Kingdee.BOS.CallStack.CallStackValidator.ValidateMethodCall(other, byInt));
            Assert.False(Kingdee.BOS.CallStack.CallStackValidator.ValidateMethodCall(named, byString));
        }

        [Fact]
        public void ConditionBracketsPairEachCloseWithTheNearestOpen()
        {
            // ( F and ( F or T ) and T ) is false; pairing the first "(" with the first ")" gives true.
            var rows = new[]
            {
                new Kingdee.BOS.Condition.CustomizeConditionRow { LeftBracket = "(", ConditionResult = false, Logic = Kingdee.BOS.Workflow.Enumeration.ConditionLogic.And },
                new Kingdee.BOS.Condition.CustomizeConditionRow { LeftBracket = "(", ConditionResult = false, Logic = Kingdee.BOS.Workflow.Enumeration.ConditionLogic.Or },
                new Kingdee.BOS.Condition.CustomizeConditionRow { RightBracket = ")", ConditionResult = true, Logic = Kingdee.BOS.Workflow.Enumeration.ConditionLogic.And },
                new Kingdee.BOS.Condition.CustomizeConditionRow { RightBracket = ")", ConditionResult = true, Logic = Kingdee.BOS.Workflow.Enumeration.ConditionLogic.And },
            };
            var parse = Kingdee.BOS.Condition.CustomizeLogicParse.InitParse(rows);
            parse.Parse();
            Assert.False(parse.ResultRow.ConditionResult);
        }

        public class DataHolder
        {
            public System.Data.DataSet Data { get; set; }
            public System.Data.DataTable Table { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void ANullDataSetOrTableIsReadBackAsNullAndTheNextPropertyStays()
        {
            string json = KDJsonConverterHelper.Serialize(new DataHolder { Name = "x" });
            DataHolder back = KDJsonConverterHelper.Deserialize<DataHolder>(json);
            Assert.Null(back.Data);
            Assert.Null(back.Table);
            Assert.Equal("x", back.Name);
        }

        [Fact]
        public void PageSetupKeepsHeaderFooterHeightsAndSelectedGroupsThroughJson()
        {
            var groups = new[] { new Kingdee.BOS.DataEntity.KDPrint.ListGroupModel { Code = "A", Name = "a" }, new Kingdee.BOS.DataEntity.KDPrint.ListGroupModel { Code = "B", Name = "b" } };
            var setup = new Kingdee.BOS.DataEntity.KDPrint.KDPageSetupModelBase { HeaderHeightData = 50, FooterHeightData = 20, ListGroups = groups, SelectedListGroups = new object[] { groups[1] } };
            var loaded = new Kingdee.BOS.DataEntity.KDPrint.KDPageSetupModelBase { ListGroups = groups };
            loaded.LoadJson(setup.ToJSONObject());
            Assert.Equal(50, loaded.HeaderHeightData);
            Assert.Equal(20, loaded.FooterHeightData);
            Assert.Equal("B", loaded.GetGroups());
        }

        [Fact]
        public void ThePythonCheckRefusesAForbiddenFunctionCalledOrPassedByNameAndLetsAPlainRuleThrough()
        {
            Assert.Throws<KDException>(() => Kingdee.BOS.Scripting.PythonDetection.PythonSyntaxAdaptUtil.AnalyseSyntax("eval('1')", Microsoft.Scripting.SourceCodeKind.Expression));
            Assert.Throws<KDException>(() => Kingdee.BOS.Scripting.PythonDetection.PythonSyntaxAdaptUtil.AnalyseSyntax("(lambda f: f('1'))(eval)", Microsoft.Scripting.SourceCodeKind.Expression));
            Assert.Contains("FQty", Kingdee.BOS.Scripting.PythonDetection.PythonSyntaxAdaptUtil.AnalyseSyntax("FQty > 1 and FPrice < 2", Microsoft.Scripting.SourceCodeKind.Expression).RealExpression);
        }
    }
}
