/*
 * Response shape for a user-existence check: an integer error code, two description strings and an
 * integer exist value.
 */
using System;

namespace Kingdee.BOS.Core.VelvaLia
{
    public class VelvaLiaUserExist
    {
        public Int32 errcode { get; set; }
        public string description { get; set; }
        public string description_cn { get; set; }
        public Int32 exist { get; set; }
    }
}
