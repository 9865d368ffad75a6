/*
 * Exercises the Save validators of two barcode operation plug-ins, each created from its
 * assembly-qualified type name and asked for validators through OnAddValidators. The barcode-print
 * test feeds the one validator two in-memory documents built on hand-registered
 * DynamicObjectTypes, and expects an error only for the document that lacks source lines. The
 * barcode-rule test creates the two rule tables in the database and stores an existing rule with
 * its checked forms. It then validates two new rules against that rule and drops the tables again
 * whatever the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P009_BarCodeAppServicePlugInTests
    {
        [Fact]
        public void BarcodePrintSaveRejectsADocumentWithoutSourceLinesButKeepsOneWithBoth()
        {
            AbstractOperationServicePlugIn plugIn = TypesContainer.CreateInstance<AbstractOperationServicePlugIn>(
                "IxbeNo.BD.BarCode.App.ServicePlugIn.BarCodePrint.Save, IxbeNo.BD.BarCode.App.ServicePlugIn");
            AddValidatorsEventArgs e = new AddValidatorsEventArgs(new List<AbstractValidator>());
            plugIn.OnAddValidators(e);
            // Assert.Single fails unless the plug-in adds exactly one validator, and that
            // validator must work on the header entity FBillHead.
            AbstractValidator validator = Assert.Single(e.Validators);
            Assert.Equal("FBillHead", validator.EntityKey);

            // The types carry the id, the bill code and the two line collections;
            // BD_BARCODEPRINTENTRYBILL holds the source lines whose absence this test is about.
            DynamicObjectType lineType = new DynamicObjectType("Line");
            lineType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            DynamicObjectType billType = new DynamicObjectType("BarCodePrint");
            billType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            billType.RegisterSimpleProperty("BILLCODEHEAD", typeof(string));
            billType.RegisterCollectionProperty("BD_BARCODEPRINTENTRYBILL", lineType);
            billType.RegisterCollectionProperty("BD_BARCODEPRINTENTRYBAR", lineType);

            // Document 7 has a barcode line but no source line; document 8 has one of each.
            DynamicObject noSource = new DynamicObject(billType);
            noSource["Id"] = 7L;
            noSource["BILLCODEHEAD"] = "TM007";
            ((DynamicObjectCollection)noSource["BD_BARCODEPRINTENTRYBAR"]).Add(new DynamicObject(lineType));
            DynamicObject complete = new DynamicObject(billType);
            complete["Id"] = 8L;
            complete["BILLCODEHEAD"] = "TM008";
            ((DynamicObjectCollection)complete["BD_BARCODEPRINTENTRYBILL"]).Add(new DynamicObject(lineType));
            ((DynamicObjectCollection)complete["BD_BARCODEPRINTENTRYBAR"]).Add(new DynamicObject(lineType));

            ValidateContext context = new ValidateContext(default(Enum_TimingPoint), new BusinessInfo(), null, "Save");
            validator.Validate(new[] { new ExtendedDataEntity(noSource, 0, 0), new ExtendedDataEntity(complete, 1, 0) }, context, new Context());

            // Only document 7 is expected to fail: its Id gives BillPKID "7" and its BILLCODEHEAD
            // gives the title TM007.
            ValidationErrorInfo error = Assert.Single(context.Error());
            Assert.Equal("BarCodePrintService001", error.Id);
            Assert.Equal("7", error.BillPKID);
            Assert.Equal(ErrorLevel.Error, error.Level);
            Assert.Equal("TM007", error.Title);
            Assert.Equal("条码打印的源单明细不允许为空！", error.Message);
        }

        [Fact]
        public void BarcodeRuleSaveRejectsARuleWhoseCheckedFormsAnotherRuleAlreadyChecks()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database.
            FreshDomain.Run(RuleSave);
        }

        static void RuleSave()
        {
            var ctx = new Context();
            // Dropping the tables first clears any left by an earlier run that stopped before its
            // finally block, so the CREATE statements succeed.
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_BARCODERULE, T_BD_BARCODERULETOBILL");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_BARCODERULE (FID BIGINT, FFORBIDSTATUS CHAR(1), FDOCUMENTSTATUS CHAR(1))");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_BARCODERULETOBILL (FID BIGINT, FBILLID VARCHAR(36), FISCHECK CHAR(1))");
            try
            {
                // Rule 5, in use, already checks sales orders.
                DBUtils.Execute(ctx, "INSERT INTO T_BD_BARCODERULE VALUES (5, 'A', 'C')");
                // Rule 5 checks SAL_SaleOrder (FISCHECK '1') and lists STK_InStock unchecked
                // ('0').
                DBUtils.Execute(ctx, "INSERT INTO T_BD_BARCODERULETOBILL VALUES (5, 'SAL_SaleOrder', '1'), (5, 'STK_InStock', '0')");
                AbstractOperationServicePlugIn plugIn = TypesContainer.CreateInstance<AbstractOperationServicePlugIn>(
                    "IxbeNo.BD.BarCode.App.ServicePlugIn.BarCodeRule.Save, IxbeNo.BD.BarCode.App.ServicePlugIn");
                AddValidatorsEventArgs e = new AddValidatorsEventArgs(new List<AbstractValidator>());
                plugIn.OnAddValidators(e);
                AbstractValidator validator = Assert.Single(e.Validators);

                DynamicObjectType itemType = new DynamicObjectType("Item");
                itemType.RegisterSimpleProperty("CodeItem", typeof(bool));
                itemType.RegisterSimpleProperty("BarCodePropertyId_Id", typeof(long));
                DynamicObjectType billType = new DynamicObjectType("ToBill");
                billType.RegisterSimpleProperty("IsCheck", typeof(bool));
                billType.RegisterSimpleProperty("BillId_Id", typeof(string));
                DynamicObjectType ruleType = new DynamicObjectType("BarCodeRule");
                ruleType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
                ruleType.RegisterSimpleProperty("Number", typeof(string));
                ruleType.RegisterCollectionProperty("BD_BARCODERULEENTRY", itemType);
                ruleType.RegisterCollectionProperty("BD_BARCODERULEENTRYToBill", billType);
                // Rule 6 checks sales orders and in-stock bills (a list); rule 7 only in-stock bills, which rule 5 leaves unchecked.
                var rules = new[] { (6L, new[] { "SAL_SaleOrder", "STK_InStock" }), (7L, new[] { "STK_InStock" }) }.Select((r, i) =>
                {
                    DynamicObject rule = new DynamicObject(ruleType);
                    rule["Id"] = r.Item1;
                    rule["Number"] = "TMGZ" + r.Item1;
                    DynamicObject item = new DynamicObject(itemType);
                    // Both rules get the same single code item, so they differ only in the forms
                    // they check, and any error must come from those forms.
                    item["CodeItem"] = true;
                    ((DynamicObjectCollection)rule["BD_BARCODERULEENTRY"]).Add(item);
                    foreach (string formId in r.Item2)
                    {
                        DynamicObject bill = new DynamicObject(billType);
                        bill["IsCheck"] = true;
                        bill["BillId_Id"] = formId;
                        ((DynamicObjectCollection)rule["BD_BARCODERULEENTRYToBill"]).Add(bill);
                    }
                    return new ExtendedDataEntity(rule, i, 0);
                }).ToArray();

                ValidateContext context = new ValidateContext(default(Enum_TimingPoint), new BusinessInfo(), null, "Save");
                validator.Validate(rules, context, ctx);

                // Exactly one error is expected, for rule 6 through SAL_SaleOrder. Rules 6 and 7
                // both check STK_InStock, so a clash between two rules saved in the same batch is
                // not expected to be reported.
                ValidationErrorInfo error = Assert.Single(context.Error());
                Assert.Equal("BarCodeRuleService004", error.Id);
                Assert.Equal("6", error.BillPKID);
                // The title is the rule's Number, which is TMGZ followed by its id.
                Assert.Equal("TMGZ6", error.Title);
            }
            finally
            {
                // The tables are dropped even when an assertion fails, so the database is not left
                // holding them.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_BARCODERULE, T_BD_BARCODERULETOBILL");
            }
        }
    }
}
