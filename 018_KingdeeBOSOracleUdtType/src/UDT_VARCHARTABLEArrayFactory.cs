/*
 * Maps the Oracle collection type UDT_VARCHARTABLE to a .NET string array, the same element type
 * the NVARCHAR mapping uses.
 */
using Oracle.DataAccess.Types;

namespace Kingdee.BOS.OracleUdtType
{
    [OracleCustomTypeMapping("UDT_VARCHARTABLE")]
    public class UDT_VARCHARTABLEArrayFactory : IOracleArrayTypeFactory
    {
        #region IOracleArrayTypeFactory 成员

        public System.Array CreateArray(int numElems)
        {
            return new string[numElems];
        }

        public System.Array CreateStatusArray(int numElems)
        {
            // The status array is sized by the same numElems, so its slots line up with the string
            // elements.
            return new Oracle.DataAccess.Types.OracleUdtStatus[numElems];
        }

        #endregion
    }
}
