/*
 * Resource expansion targets and resource source kinds; ResSourceType skips 6, because XmlData is
 * fixed at 7 and ViewData follows as 8.
 */
namespace Kingdee.BOS.Lang.Enum
{
	public class LangEnums
	{
		public enum ResExpandToType
		{
			None,
			DataBase,
			Domain,
			SubSys,
			BillType,
			ObjectId
		}

		public enum ResSourceType
		{
			None,
			MetaData,
			InitData,
			CodeTip,
			DomainWords,
			CommonWords,
			XmlData = 7,
			ViewData
		}
	}
}
