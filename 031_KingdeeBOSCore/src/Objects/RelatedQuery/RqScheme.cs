/*
 * Holds one related-query scheme's id, display name, form, type, default and visibility flags, and
 * creator details as plain fields with no behaviour.
 */
using System;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    public class RqScheme
    {
        public string Id;

        public LocaleValue Name;

        public string FormId;

        public SchemeType SchemeType;

        public bool IsSysDefault;

        public bool IsUserDefault;

        public bool ForceDefault;

        public long CreatorId;

        public string Creator;

        public DateTime CreateTime;

        public bool InVisible;
    }
}
