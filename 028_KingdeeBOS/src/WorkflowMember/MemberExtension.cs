namespace Kingdee.BOS.WorkflowMember
{
    public static class MemberExtension
    {
        /// <summary>The member kind's display name without a context (the names are the resource texts, which need none).</summary>
        public static string MemberTypeName(this IMember member)
        {
            return member.MemberTypeName(null);
        }
    }
}
