/*
 * Names the fields, tables and entry keys of the issue form. The three suffix constants share the
 * value "_ISSUE", and ORGID_FIELD_KEY is ORGID_FIELD_NAME with that suffix added.
 */
namespace Kingdee.BOS.Core.Objects.Const
{
    public class IssuseFormConst
    {
        public const string ORGID_FIELD_KEY = "FISSUEORGID_ISSUE";

        public const string ORGID_FIELD_NAME = "FISSUEORGID";

        public const string ORGID_FIELD_FULL_NAME_SUFFIX = ".FISSUEORGID";

        public const string TABLE_NAME_SUFFIX = "_ISSUE";

        public const string TABLE_NAME_AS_SUFFIX = "_ISSUE";

        public const string ENTRY_KEY_SUFFIX = "_ISSUE";

        public const string ENTRY_PK_FIELD_NAME = "FISSUEPKID";
    }
}
