/*
 * Maps the Oracle collection type UDT_NVARCHARTABLE to a .NET string array so that ODP.NET can
 * read and bind it.
 */
using Oracle.DataAccess.Types;

namespace Kingdee.BOS.OracleUdtType
{
    [OracleCustomTypeMapping("UDT_NVARCHARTABLE")]
    public class UDT_NVARCHARTABLEArrayFactory : IOracleArrayTypeFactory
    {
        #region IOracleArrayTypeFactory 成员

        public System.Array CreateArray(int numElems)
        {
            return new string[numElems];
        }

        public System.Array CreateStatusArray(int numElems)
        {
            // The status array holds one slot per element, so it matches the length of the data
            // array.
            return new Oracle.DataAccess.Types.OracleUdtStatus[numElems];
        }

        #endregion
    }
}
