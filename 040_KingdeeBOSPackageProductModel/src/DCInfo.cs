/*
 * Serializable data holder for a server URI, identifiers, the User and Pwd fields, and company and
 * tenant values; it has no logic, so nothing here checks or defaults them.
 */
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class DCInfo
    {
        public string ServerUri { get; set; }
        public string Id { get; set; }
        public string User { get; set; }
        public string Pwd { get; set; }
        public int LocalId { get; set; }
        public int AuthModel { get; set; }
        public string CompanyNumber { get; set; }
        public string TenanID { get; set; }
    }
}
