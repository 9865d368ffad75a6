/*
 * Plain holder of a condition's id, names, number and filter text, with no behavior.
 */
namespace IxbeNo.Core.SCM.Mobile
{
    public class Conditions
    {
        public int Fid { get; set; }
        public string Fname { get; set; }
        public string ConName { get; set; }
        public string ConNumber { get; set; }
        public string Filter { get; set; }
    }
}
