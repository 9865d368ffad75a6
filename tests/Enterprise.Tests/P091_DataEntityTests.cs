using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Newtonsoft.Json;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Checks the ORM and JSON classes the plug-ins rely on: property lookup, dirty and database
    /// state, entry rows with parents and deleted rows, cloning, JSON round trips, type lookup by
    /// name and DTO classes built at run time. BillType gives a bill with a key, a number and entry
    /// rows for several facts. RowView and Person are the smallest view and CLR entity the
    /// collection and dirty facts need. Holder wraps a JSONObject for the Newtonsoft round trip.
    /// </summary>
    public class P091_DataEntityTests
    {
        /// <summary>A bill with a key, a number and entry rows (each with a key and a quantity).</summary>
        private static DynamicObjectType BillType(out DynamicObjectType entryType)
        {
            entryType = new DynamicObjectType("Entry");
            // SimplePropertyAttribute(true) makes Id the primary key, which the clone fact either
            // clears or keeps.
            entryType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            entryType.RegisterSimpleProperty("Qty", typeof(decimal));
            DynamicObjectType bill = new DynamicObjectType("Bill");
            bill.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            bill.RegisterSimpleProperty("BillNo", typeof(string));
            bill.RegisterCollectionProperty("Entries", entryType);
            return bill;
        }

        /// <summary>
        /// The smallest view over a row, so AddNew has a concrete type to return.
        /// </summary>
        public class RowView : DynamicObjectView
        {
            public RowView(DynamicObject row) : base(row) { }
        }

        public class Person : ClrDataEntity
        {
            private string _name;

            [SimpleProperty(true)]
            public long Id { get; set; }

            [SimpleProperty]
            public string Name
            {
                get { return this._name; }
                // Setting Name raises PropertyChanged, after which the state lists Name as dirty;
                // Id is an auto-property and raises nothing.
                set { this._name = value; this.OnPropertyChanged(new PropertyChangedEventArgs("Name")); }
            }
        }

        [Fact]
        public void PropertiesAreFoundByNameAfterTheBaseTypesAndKeepTheirDefaultAndType()
        {
            DynamicObjectType baseType = new DynamicObjectType("Base");
            baseType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true));
            DynamicObjectType dt = new DynamicObjectType("Derived", baseType);
            DynamicProperty layout = dt.RegisterSimpleProperty("Layout", typeof(bool), true);

            // Base properties come before the derived type's own.
            Assert.Equal(new[] { "Id", "Layout" }, dt.Properties.Select(p => p.Name));
            // Lookup by name ignores case.
            Assert.Same(layout, dt.Properties["layout"]);
            Assert.Same(baseType.PrimaryKey, dt.PrimaryKey);
            // A second property with the same name is refused.
            Assert.Throws<ArgumentException>(() => dt.RegisterSimpleProperty("Layout", typeof(bool)));

            DynamicObject obj = dt.CreateInstance();
            Assert.Equal(true, layout.GetValue(obj));
            // An int assigned to a long property is stored as 5L.
            obj["Id"] = 5;
            Assert.Equal(5L, obj["Id"]);
            // An unknown name throws ArgumentException, not KeyNotFoundException.
            Assert.Throws<ArgumentException>(() => obj["Missing"]);
        }

        [Fact]
        public void OnlyChangedPropertiesAreDirtyAfterLoading()
        {
            DynamicObjectType dt = BillType(out _);
            DynamicObject bill = new DynamicObject(dt);
            bill["BillNo"] = "B0";
            // Marking the bill as loaded clears its dirty flag.
            dt.SetFromDatabase(bill);
            Assert.False(bill.DataEntityState.DataEntityDirty);

            // 0L equals the key's current value, so the key stays clean; only BillNo is dirty, and
            // the bill stays FromDatabase.
            bill["Id"] = 0L;
            bill["BillNo"] = "B1";
            Assert.Equal(new[] { "BillNo" }, bill.DataEntityState.GetDirtyProperties().Select(p => p.Name));
            Assert.True(bill.DataEntityState.FromDatabase);

            Person person = new Person();
            // Flags are cleared first, so only the change below is listed.
            person.DataEntityState.SetDirty(false);
            person.Name = "Ann";
            Assert.Equal(new[] { "Name" }, person.DataEntityState.GetDirtyProperties().Select(p => p.Name));
        }

        [Fact]
        public void RowsKnowTheirParentAndRemovedLoadedRowsAreKeptForDeletion()
        {
            DynamicObjectType dt = BillType(out DynamicObjectType entryType);
            DynamicObject bill = new DynamicObject(dt);
            DynamicObjectCollection rows = (DynamicObjectCollection)bill["Entries"];
            DynamicObject loaded = new DynamicObject(entryType);
            entryType.SetFromDatabase(loaded);
            DynamicObject fresh = new DynamicObject(entryType);
            rows.Add(loaded);
            rows.Add(fresh);
            Assert.Same(bill, loaded.Parent);
            Assert.Same(bill, fresh.Parent);

            // The loaded row is kept in DeleteRows for deletion; the fresh row was never stored
            // and is simply dropped.
            rows.Remove(loaded);
            rows.Remove(fresh);
            Assert.Equal(new[] { loaded }, rows.DeleteRows);

            DynamicObjectViewCollection<RowView> views = new DynamicObjectViewCollection<RowView>(rows);
            // AddNew puts the new row in the underlying collection, whose parent is the bill.
            RowView added = views.AddNew();
            Assert.Same(added.DataEntity, rows.Single());
            Assert.Same(bill, added.DataEntity.Parent);
        }

        [Fact]
        public void CloneCopiesRowsAndClearingKeysMakesANewEntity()
        {
            DynamicObjectType dt = BillType(out DynamicObjectType entryType);
            DynamicObject bill = new DynamicObject(dt);
            bill["Id"] = 7L;
            bill["BillNo"] = "B7";
            DynamicObject row = new DynamicObject(entryType);
            row["Id"] = 70L;
            row["Qty"] = 2.5m;
            ((DynamicObjectCollection)bill["Entries"]).Add(row);
            dt.SetFromDatabase(bill);

            // With the third argument true, the keys on the bill and its rows become 0 and the
            // copy is not FromDatabase. Values are copied into new row objects whose parent is the
            // copy.
            DynamicObject copy = (DynamicObject)OrmUtils.Clone(bill, false, true);
            DynamicObject copyRow = ((DynamicObjectCollection)copy["Entries"]).Single();
            Assert.Equal(0L, copy["Id"]);
            Assert.Equal("B7", copy["BillNo"]);
            Assert.NotSame(row, copyRow);
            Assert.Equal(0L, copyRow["Id"]);
            Assert.Equal(2.5m, copyRow["Qty"]);
            Assert.Same(copy, copyRow.Parent);
            Assert.False(copy.DataEntityState.FromDatabase);

            // With false, keys 7 and 70 and the FromDatabase flag are kept.
            DynamicObject same = (DynamicObject)OrmUtils.Clone(bill, false, false);
            Assert.Equal(7L, same["Id"]);
            Assert.Equal(70L, ((DynamicObjectCollection)same["Entries"]).Single()["Id"]);
            Assert.True(same.DataEntityState.FromDatabase);
        }

        public class Holder
        {
            public JSONObject Data { get; set; }
        }

        [Fact]
        public void JsonTextSurvivesParseAndWriteAndObjectsHoldingIt()
        {
            const string json = "{\"n\":1,\"amount\":1.25,\"date\":\"2024-01-02\",\"rows\":[{\"ok\":true},null],\"sub\":{\"s\":\"x\"}}";
            JSONObject obj = JSONObject.Parse(json);
            // Writing gives back the same text, so key order and the number text 1.25 survive.
            Assert.Equal(json, obj.ToJSONString());
            // Whole numbers come back as long, fractions as decimal, and objects inside arrays as
            // JSONObject.
            Assert.IsType<long>(obj["n"]);
            Assert.Equal(1.25m, obj["amount"]);
            Assert.IsType<JSONObject>(obj.GetJSONArray("rows")[0]);
            Assert.Equal("x", obj.GetJSONObject("sub").GetString("s"));

            Holder back = JsonConvert.DeserializeObject<Holder>(JsonConvert.SerializeObject(new Holder { Data = obj }));
            Assert.Equal(json, back.Data.ToJSONString());
            // After the Newtonsoft round trip the rows value is a JSONArray again.
            Assert.IsType<JSONArray>(back.Data["rows"]);
        }

        [Fact]
        public void GetOrRegisterFindsAClassOfABuiltPartByAssemblyQualifiedName()
        {
            // The assembly is found by its name. The lookup also works without a space after the
            // comma, and an unknown class gives null rather than an exception.
            Type type = TypesContainer.GetOrRegister("Kingdee.BOS.Package.ProductModel.BaseModule, Kingdee.BOS.Package.ProductModel");
            Assert.NotNull(type);
            Assert.Equal("Kingdee.BOS.Package.ProductModel", type.Assembly.GetName().Name);
            Assert.IsType(type, TypesContainer.CreateInstance<object>("Kingdee.BOS.Package.ProductModel.BaseModule,Kingdee.BOS.Package.ProductModel"));
            Assert.Null(TypesContainer.GetOrRegister("Kingdee.BOS.Package.ProductModel.NoSuchClass, Kingdee.BOS.Package.ProductModel"));
        }

        [Fact]
        public void DtoTypesGiveClassesWhoseValuesTheirPropertiesReadAndWrite()
        {
            DTOType item = new DTOType("F_Op_Row");
            // Qty is added to the row type, whose generated class becomes the element type of the
            // Rows list.
            item.RegisterSimpleProperty<decimal>("Qty");
            DTOType inner = new DTOType("F_OpResponse") { Namespace = "Tests.Dto", ServiceNamespace = "http://schema.example/t" };
            inner.RegisterPKProperty("Id", typeof(long)).RegisterSimpleProperty<string>("ResponseStatus");
            inner.RegisterProperty(new DTOCollectionProperty { Name = "Rows", ItemType = item });
            DTOType wrapper = new DTOType("F_Op");
            DTOComplexProperty result = new DTOComplexProperty { Name = "Result", Type = inner };
            // The refer property reads and writes ResponseStatus on the object held in Result, so
            // Result is set before it is used.
            wrapper.RegisterProperty(result).RegisterProperty(new DTOReferProperty
            {
                Name = "ResponseStatus", CLRType = typeof(string), ReferProperty = result, ReferPropertyName = "ResponseStatus"
            });

            object dto = wrapper.NewInstance();
            result.SetValue(dto, inner.NewInstance());
            object innerDto = result.GetValue(dto);
            // Written through the wrapper, the value is read back from the inner object by a
            // lower-case name, and through the generated class's own property.
            wrapper["ResponseStatus"].SetValue(dto, "ok");
            Assert.Equal("ok", inner["responsestatus"].GetValue(innerDto));
            Assert.Equal("ok", dto.GetType().GetProperty("ResponseStatus").GetValue(dto, null));
            // The int 15 is stored as long.
            inner["Id"].SetValue(innerDto, 15);
            Assert.Equal(15L, inner["Id"].GetValue(innerDto));
            DTOCollectionProperty rows = (DTOCollectionProperty)inner["Rows"];
            // The open List<> is closed over the row type's generated class.
            rows.InitializeValue(innerDto, typeof(List<>));
            Assert.IsType(typeof(List<>).MakeGenericType(item.CLRType), rows.GetValue(innerDto));
            // A simple property can also read a dictionary by key.
            Assert.Equal("fine", new DTOSimpleProperty("Idea", typeof(string)).GetValue(new Dictionary<string, object> { { "Idea", "fine" } }));

            foreach (DTOProperty p in inner.Properties)
            {
                if (p.Name != "Id")
                {
                    // After the deletes the generated class keeps only Id, and the indexer throws
                    // KeyNotFoundException for a deleted name.
                    inner.DeleteProperty(p.Name);
                }
            }
            Assert.Equal(new[] { "Id" }, inner.CLRType.GetProperties().Select(p => p.Name));
            Assert.Throws<KeyNotFoundException>(() => inner["Rows"]);
        }
    }
}
