using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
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
            AbstractValidator validator = Assert.Single(e.Validators);
            Assert.Equal("FBillHead", validator.EntityKey);

            DynamicObjectType lineType = new DynamicObjectType("Line");
            lineType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            DynamicObjectType billType = new DynamicObjectType("BarCodePrint");
            billType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            billType.RegisterSimpleProperty("BILLCODEHEAD", typeof(string));
            billType.RegisterCollectionProperty("BD_BARCODEPRINTENTRYBILL", lineType);
            billType.RegisterCollectionProperty("BD_BARCODEPRINTENTRYBAR", lineType);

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

            ValidationErrorInfo error = Assert.Single(context.Error());
            Assert.Equal("BarCodePrintService001", error.Id);
            Assert.Equal("7", error.BillPKID);
            Assert.Equal(ErrorLevel.Error, error.Level);
            Assert.Equal("TM007", error.Title);
            Assert.Equal("条码打印的源单明细不允许为空！", error.Message);
        }
    }
}
