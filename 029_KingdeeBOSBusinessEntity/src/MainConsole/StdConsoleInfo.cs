/*
 * Plain settings row for a console: its ids, form id, creator and power object, plus flags for
 * standard and system-set.
 */
namespace Kingdee.BOS.BusinessEntity.MainConsole
{
	public class StdConsoleInfo
	{
		public long Id { get;set;}
		public bool IsStdConsole { get;set;}
		public string StdNodeID { get;set;}
		public string StdConsoleFormId { get;set;}
		public long CreateUserId { get;set;}
		public bool IsSysSet { get;set;}
		public string ConsoleFName  { get;set;}
		public string PowerObjectId { get;set;}
	}
}
