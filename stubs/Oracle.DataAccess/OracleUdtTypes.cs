// Stub of Oracle.DataAccess.Types (unmanaged Oracle client, not served by any registry): the custom-type
// mapping attribute, the array-factory contract and the per-element null state that UDT collection
// factories use. A provider reads the attribute's UdtTypeName to find the factory for a database type.
using System;

namespace Oracle.DataAccess.Types
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class OracleCustomTypeMappingAttribute : Attribute
	{
		public OracleCustomTypeMappingAttribute(string udtTypeName)
		{
			UdtTypeName = udtTypeName;
		}

		public string UdtTypeName { get; private set; }
	}

	public interface IOracleArrayTypeFactory
	{
		Array CreateArray(int numElems);

		Array CreateStatusArray(int numElems);
	}

	public enum OracleUdtStatus
	{
		NotNull = 0,
		Null = 1
	}
}
