/*
 * Pairs an organisation id with a subsystem id string; the Serializable mark lets runtime
 * serializers accept it.
 */
using System;

namespace IxbeNo.FIN.Core
{
	[Serializable]
    public class SystemRight
    {
		public long OrgID { get; set; }
		public string SubSystemID { get; set; }
    }
}
