/*
 * Translates a ScopeType value into the string name for that scope, one switch case per listed
 * value.
 */
namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    public static class ScopeUtil
    {
        public static string GetScopeType(ScopeType scope)
        {
            // Default for any value that no case lists, so an unlisted enum value yields
            // resGroupSecret.
            string scopeType = "resGroupSecret";
            switch (scope)
            {
                case ScopeType.App:
                    scopeType = "app";
                    break;
                case ScopeType.Team:
                    scopeType = "team";
                    break;
                case ScopeType.ResGroupSecret:
                    scopeType = "resGroupSecret";
                    break;
            }
            return scopeType;
        }
    }
}
