// Replacement for Microsoft.Cab's helper types (library not served by any registry): the member
// record, the progress callback and its status, the compression level and the extract error.
using System;

namespace Microsoft.Cab
{
	public class CabinetFileInfo
	{
		public CabinetFileInfo(string fullName)
		{
			this.FullName = fullName;
		}

		/// <summary>
		/// Cabinet path joined with the member's relative path.
		/// </summary>
		public string FullName { get; private set; }
	}

	/// <summary>
	/// Progress of a pack or unpack: the member just handled.
	/// </summary>
	public class CabinetStatus
	{
		public CabinetStatus(string currentFileName)
		{
			this.CurrentFileName = currentFileName;
		}

		public string CurrentFileName { get; private set; }
	}

	public delegate void CabinetStatusCallback(CabinetStatus status, object context);

	public enum CabinetCompressionLevel
	{
		Fast
	}

	[Serializable]
	public class CabinetExtractException : Exception
	{
		public CabinetExtractException(string message)
			: base(message)
		{
		}

		public CabinetExtractException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
