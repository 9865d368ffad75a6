/*
 * Maps the Oracle collection type UDT_INTTABLE to .NET arrays so that ODP.NET can read and bind
 * it.
 */
using Oracle.DataAccess.Types;

namespace Kingdee.BOS.OracleUdtType
{
    [OracleCustomTypeMapping("UDT_INTTABLE")]
    public class UDT_INTTABLEArrayFactory : IOracleArrayTypeFactory
    {
        #region IOracleArrayTypeFactory 成员

        public System.Array CreateArray(int numElems)
        {
            // Each element surfaces as a long, and a numElems of zero gives an empty array.
            return new long[numElems];
        }

        public System.Array CreateStatusArray(int numElems)
        {
            return new Oracle.DataAccess.Types.OracleUdtStatus[numElems];
        }

        #endregion
    }
}
