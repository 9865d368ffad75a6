/*
 * Holds string constants that name form fields, so callers share one name instead of repeating
 * literal keys.
 */
namespace IxbeNo.FIN.Core.ForCNConst
{
    public class InnerAccount
    {
		/// <summary>
		/// FINNERACCOUNTID_Id
		/// </summary>
		public const string FINNERACCOUNTID_Id = "FINNERACCOUNTID_Id";
		/// <summary>
		/// The name of this constant differs from its value, so search for FMAPPINGORGID as well.
		/// </summary>
		public const string MappingOrgId = "FMAPPINGORGID";
		public const string FUseOrgId = "FUseOrgId";
		public const string FCreateOrgId = "FCreateOrgId";
		public const string FOrgSetGroup = "FOrgSetGroup";
		public const string FISDEFAULTINNERACCT = "FISDEFAULTINNERACCT";
		public const string FOverDraftType = "FOverDraftType";
		public const string FOverLimitAmt = "FOverLimitAmt";
		public const string FLowBalance = "FLowBalance";
		public const string FIsOverRemind = "FIsOverRemind";
	}
}
