/*
 * Plain serializable record of one issue: its id and number, what it belongs to and its domain,
 * feature, case, symptoms, solution and memo.
 */
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class Issue
    {
        public string Id { get; set; }
        public string Number { get; set; }
        public string BelongTo { get; set; }
        public string BelongDomain { get; set; }
        public string Feature { get; set; }
        public string Case { get; set; }
        public string Symptoms { get; set; }
        public string Solution { get; set; }
        public string Memo { get; set; }
    }
}
