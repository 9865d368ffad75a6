/*
 * Exposes one public string constant, "processClassName", for use elsewhere.
 */
namespace Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note
{
	public class DataInfoOperate
	{
        public const string EXT_DataProcessClassName = "processClassName";
	}
}
