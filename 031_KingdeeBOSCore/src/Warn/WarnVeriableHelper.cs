/*
 * Scans text for brace-wrapped tokens made only of ASCII letters, digits, '_' and '.', such as
 * "{Bill.F001}", skipping the exact token "{WarnResult.Count}". One method wraps each token,
 * braces included, in a WarnVariableField; the other returns the tokens upper-cased. Both keep the
 * order of appearance and any duplicates, and return an empty list when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Kingdee.BOS.Core.Warn
{
    public class WarnVeriableHelper
    {
        public static List<WarnVariableField> GetVeriableFiledListFromString(string inputString) {
            var returnVars = new List<WarnVariableField>();
            Match mm = System.Text.RegularExpressions.Regex.Match(inputString, "{[A-Za-z0-9_.]+}");
            if (mm.Success)
            {
                while (mm.Success)
                {
                    string tmpVar = mm.Value;
                    // The check is case-sensitive and runs on the raw token, so
                    // "{warnresult.count}" is still returned.
                    if (tmpVar != "{WarnResult.Count}")
                    {
                        returnVars.Add(new WarnVariableField(tmpVar));
                    }
                    mm = mm.NextMatch();
                }
            }
            return returnVars;
        }

        public static List<string> GetVeriableFiledsFromString(string inputString)
        {
            var returnVars = new List<string>();
            Match mm = System.Text.RegularExpressions.Regex.Match(inputString, "{[A-Za-z0-9_.]+}");
            if (mm.Success)
            {
                while (mm.Success)
                {
                    string tmpVar = mm.Value;
                    // The exclusion is tested before upper-casing, so only the exact
                    // "{WarnResult.Count}" spelling is left out; other casings come back as
                    // "{WARNRESULT.COUNT}".
                    if (tmpVar != "{WarnResult.Count}")
                    {
                        returnVars.Add(tmpVar.ToUpperInvariant());
                    }
                    mm = mm.NextMatch();
                }
            }
            return returnVars;
        }
    }
}
