/*
 * Plain holder of a Guid string, two comment texts and an integer Chance count.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.ForgetPassword
{
    public class ForgetPwdIdenti
    {
        public string Guid { get; set; }
        public string GetCodeComment { get; set; }
        public string ChanceComment { get; set; }
        public int Chance { get; set; }
    }
}
