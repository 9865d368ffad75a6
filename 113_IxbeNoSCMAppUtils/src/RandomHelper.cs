// Assembly IxbeNo.SCM.App.Utils: random names for the reports' work tables (081 InvAgeAnalyze
// initialises its temporary table names with it before creating them).
using System;

namespace IxbeNo.SCM.App.Utils
{
    public static class RandomHelper
    {
        /// <summary>A new table name "TMP" + 25 random hex digits (28 characters: within Oracle's 30).</summary>
        public static string RandomTabelName()
        {
            return "TMP" + Guid.NewGuid().ToString("N").Substring(0, 25).ToUpperInvariant();
        }
    }
}
