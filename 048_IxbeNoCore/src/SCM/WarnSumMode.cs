/*
 * Aggregation codes: "1" sum, "2" max, "3" min, "4" average.
 */
namespace IxbeNo.Core.SCM
{
    public static class WarnSumMode
    {
        public const string Sum = "1";
        public const string Max = "2";
        public const string Min = "3";
        public const string Avg = "4";
    }
}
