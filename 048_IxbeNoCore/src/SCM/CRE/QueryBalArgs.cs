/*
 * Four public fields and no logic; unset ids stay 0.
 */
namespace IxbeNo.Core.SCM.CRE
{
    public class QueryBalArgs
    {
        public long OrgId;
        public string ObjectType;
        public long ObjectId;
        public long DeptId;
    }
}
