using IxbeNo.MFG.Common.BusinessEntity.ENG;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P055_MFGCommonBusinessEntityTests
    {
        /// <summary>
        /// The BOM view builds its entity type (ENG_BOM with the TreeEntity rows, from the BomView pieces);
        /// a row added to the bill's TreeEntity collection is read back through the typed view, and the
        /// view's setters (BomView.10) write to the row under the names and columns BomView.11 registers.
        /// </summary>
        [Fact]
        public void BomTreeRowIsWrittenAndReadBackThroughTheBomView()
        {
            // Touch the row class first: its properties are registered on TreeEntityType when it initializes.
            Assert.Equal("FQTY", BomView.TreeEntity.QtyProperty.Alias);
            Assert.Equal("FMRPPRIORITY", BomView.TreeEntity.MRPPriorityProperty.Alias.ToUpperInvariant());

            DynamicObjectType bomType = BomView.TreeEntityListProperty.ReflectedType;
            Assert.Equal("ENG_BOM", bomType.Name);
            DynamicObject bom = new DynamicObject(bomType);
            DynamicObjectType rowType = ((DynamicCollectionProperty)BomView.TreeEntityListProperty).CollectionItemPropertyType;
            DynamicObject row = new DynamicObject(rowType);
            ((DynamicObjectCollection)BomView.TreeEntityListProperty.GetValue(bom)).Add(row);

            BomView view = bom;
            BomView.TreeEntity tree = view.TreeEntityList[0];
            tree.Qty = 2.5m;
            tree.ALLOWOVER = true;
            tree.MRPPriority = 7;

            Assert.Equal(2.5m, row["Qty"]);
            Assert.Equal(true, row["ALLOWOVER"]);
            Assert.Equal(7L, row["MRPPriority"]);
            Assert.Equal(2.5m, view.TreeEntityList[0].Qty);
        }

        /// <summary>
        /// A substitution row with no material, unit or base unit object yet takes their ids through the
        /// row view: each id lands in the row's own id column and reads back from there.
        /// </summary>
        [Fact]
        public void SubstitutionRowIdsAreWrittenToTheRowWithoutReferenceObjects()
        {
            DynamicObjectType refType = new DynamicObjectType("BD_REF");
            refType.RegisterSimpleProperty("Id", typeof(long));
            DynamicObjectType rowType = new DynamicObjectType("SubStituteRow");
            rowType.RegisterComplexProperty("MaterialID", refType);
            rowType.RegisterSimpleProperty("MaterialID_Id", typeof(long));
            rowType.RegisterComplexProperty("UnitID", refType);
            rowType.RegisterSimpleProperty("UnitID_Id", typeof(long));
            rowType.RegisterComplexProperty("BaseUnitid", refType);
            rowType.RegisterSimpleProperty("BaseUnitid_Id", typeof(long));
            DynamicObject row = new DynamicObject(rowType);

#pragma warning disable 618
            SubStituteRowView view = row;
#pragma warning restore 618
            view.MaterialId_Id = 100L;
            view.UnitID_Id = 10L;
            view.BaseUnitID_Id = 11L;

            Assert.Equal(100L, row["MaterialID_Id"]);
            Assert.Equal(10L, row["UnitID_Id"]);
            Assert.Equal(11L, row["BaseUnitid_Id"]);
            Assert.Equal(100L, view.MaterialId_Id);
            Assert.Equal(10L, view.UnitID_Id);
            Assert.Equal(11L, view.BaseUnitID_Id);
        }
    }
}
