/*
 * Checks how CobyMtrlBackFlushParam works out co-product backflush quantities. Its inputs are a
 * BOM entry, a quantity, a divisor and unit conversions keyed by BOM entry id. CobyEntry fixes
 * numerator 2, denominator 1, fixed scrap 5 and scrap rate 10, and varies only the id and whether
 * scrap is taken. An entry with a conversion gets an issue quantity and its unit and material ids.
 * An entry without one keeps zeros.
 */
using System;
using System.Collections.Generic;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.PRD.ParamOption;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P020_CoreMFGTests
    {
        /// <summary>
        /// Builds a dynamic entry with only the fields the backflush reads. The scrap flag decides
        /// whether the scrap rate and the fixed scrap quantity are applied.
        /// </summary>
        private static DynamicObject CobyEntry(long id, bool withScrap)
        {
            DynamicObjectType type = new DynamicObjectType("CobyBomEntry");
            type.RegisterSimpleProperty("Id", typeof(long));
            type.RegisterSimpleProperty("BaseNumerator", typeof(decimal));
            type.RegisterSimpleProperty("BaseDenominator", typeof(decimal));
            type.RegisterSimpleProperty("FISGETSCRAP", typeof(bool));
            type.RegisterSimpleProperty("BaseFixscrapQty", typeof(decimal));
            type.RegisterSimpleProperty("FSCRAPRATE", typeof(decimal));
            DynamicObject entry = new DynamicObject(type);
            entry["Id"] = id;
            entry["BaseNumerator"] = 2m;
            entry["BaseDenominator"] = 1m;
            entry["FISGETSCRAP"] = withScrap;
            entry["BaseFixscrapQty"] = 5m;
            entry["FSCRAPRATE"] = 10m;
            return entry;
        }

        [Fact]
        public void CoProductBackflushWorksOutTheBaseAndIssueQuantities()
        {
            // Only entry 11 has a conversion, of 1/1000 to unit 2 at precision 3, so entry 12
            // finds none.
            var converts = new Dictionary<long, UnitConvert>
            {
                { 11, new UnitConvert { MasterId = 700, MaterialId = 701, SourceUnitId = 1, DestUnitId = 2, ConvertNumerator = 1, ConvertDenominator = 1000, DestUnitPrecision = 3 } }
            };

            // with scrap: 2 x 1.1 / 1 x 100 / 1 + 5 = 225 base units, 0.225 in the issue unit
            var scrap = new CobyMtrlBackFlushParam(CobyEntry(11, true), 100m, 1m, converts);
            // The 225 base units convert by 1/1000 to 0.225. UnitId and BaseUnitId come from the
            // conversion's destination unit 2 and source unit 1, and the material and master ids
            // are copied from it.
            Assert.Equal(225m, scrap.BaseMustQty);
            Assert.Equal(0.225m, scrap.MustQty);
            Assert.Equal(11, scrap.BomEntryId);
            Assert.Equal(701, scrap.MaterialId);
            Assert.Equal(700, scrap.MsterId);
            Assert.Equal(2, scrap.UnitId);
            Assert.Equal(1, scrap.BaseUnitId);

            // without scrap and without a conversion: 2 x 100 / 1 / 0.8 = 250, issue quantity stays 0
            var plain = new CobyMtrlBackFlushParam(CobyEntry(12, false), 100m, 0.8m, converts);
            // Without scrap, only the numerator, the denominator and the 0.8 divisor apply. With
            // no conversion for id 12, the issue quantity and material id keep their zero
            // defaults.
            Assert.Equal(250m, plain.BaseMustQty);
            Assert.Equal(0m, plain.MustQty);
            Assert.Equal(0, plain.MaterialId);
        }
    }
}
