/*
 * Checks, for each Oracle array factory, that its OracleCustomTypeMapping attribute names the
 * expected table type. It also checks that CreateArray returns the matching CLR array type and
 * that CreateStatusArray gives one status slot per element.
 */
using Kingdee.BOS.OracleUdtType;
using Oracle.DataAccess.Types;
using Xunit;

namespace Enterprise.Tests
{
    public class P018_OracleUdtTypeTests
    {
        [Theory]
        [InlineData(typeof(UDT_INTTABLEArrayFactory), "UDT_INTTABLE", typeof(long[]))]
        [InlineData(typeof(UDT_NVARCHARTABLEArrayFactory), "UDT_NVARCHARTABLE", typeof(string[]))]
        public void EachFactoryIsMappedToTheTableTypeWhoseArraysItCreates(System.Type factoryType, string udtName, System.Type arrayType)
        {
            var mapping = (OracleCustomTypeMappingAttribute)System.Attribute.GetCustomAttribute(factoryType, typeof(OracleCustomTypeMappingAttribute));
            Assert.Equal(udtName, mapping.UdtTypeName);
            var factory = (IOracleArrayTypeFactory)System.Activator.CreateInstance(factoryType);
            // The 3 passed to CreateArray and to CreateStatusArray must give arrays of equal
            // length, one status per value.
            var values = factory.CreateArray(3);
            Assert.IsType(arrayType, values);
            Assert.Equal(values.Length, factory.CreateStatusArray(3).Length);
        }
    }
}
