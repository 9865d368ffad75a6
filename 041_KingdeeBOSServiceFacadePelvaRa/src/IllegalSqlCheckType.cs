namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
	/// <summary>
	/// Kinds of illegal SQL the server's safe execute methods check for; the proxies only hand the
	/// caller's array on to the service, which reads each item by its number.
	/// </summary>
	public enum IllegalSqlCheckType
	{
	}
}
