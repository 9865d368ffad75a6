/*
 * Holds one product-material pair with value equality, so pairs with equal Prod and Mat compare
 * and hash alike.
 */
using System;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class RelaInfo
    {
        public RelaInfo(long prod, long mat)
        {
            this.Prod = prod;
            this.Mat = mat;
        }

        public long Prod { get; set; }
        public long Mat { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is RelaInfo)
            {
                var a = (RelaInfo)obj;
                return this.Prod == a.Prod && this.Mat == a.Mat;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Hashes the formatted pair text, e.g. Prod 5, Mat 7 gives "5&7"; the separator keeps
            // 1,23 and 12,3 apart.
            return string.Format("{0}&{1}", this.Prod, this.Mat).GetHashCode();
        }
    }
}
