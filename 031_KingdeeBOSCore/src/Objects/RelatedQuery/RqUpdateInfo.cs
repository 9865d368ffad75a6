/*
 * Carries a batch of scheme setting changes for one form, where each Tuple pairs a bool with the
 * value it goes with.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    public class RqUpdateInfo
    {
        public string FormId;

        public Tuple<bool, string> UserDefaultSchemeId;

        public Tuple<bool, string> SysDefaultSchemeId;
        public bool ForceSysDefaultToAllUser;

        public Tuple<bool, HashSet<string>> InvisibleSchemeSet;
    }
}
