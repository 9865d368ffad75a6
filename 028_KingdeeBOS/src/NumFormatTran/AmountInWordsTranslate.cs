using System;
using System.Text;

namespace Kingdee.BOS.NumFormatTran
{
    /// <summary>
    /// 金额大写：人民币（元角分）和美元（美元美分）的中文大写，
    /// 由票据打印的语言条件（Rmb/RmbDZ/RmbYDZ/Dollar）和 FormatTranslateUtil 共用
    /// </summary>
    public class AmountInWordsTranslate
    {
        private static NumberTranslate _prcBigNumber = new NumberTranslate(PRCChineseBigNumberResource.getInstance());

        /// <summary>
        /// 分割字符串成3段
        /// 如不存在有效的数字段，返回null
        /// </summary>
        /// <param name="resource"></param>
        /// <returns>前段,后段,数字段</returns>
        private string[] split(string resource)
        {
            if (resource == null)
                return null;
            int start = -1;
            int end = -1;
            bool numStart = false;//是否已检查到数字起始

            for (int i = 0, l = resource.Length; i < l; i++)
            {
                var ch = resource[i];
                if (start < 0
                     && ((ch >= '0' && ch <= '9')
                     || ch == '.'
                     || ch == '-'))
                {
                    start = i;
                    numStart = true;
                }
                //数字开始后,第一个非数字认为结束
                if (end < 0
                   && numStart != false
                     && ((ch < '0' || ch > '9')
                     && ch != '.'
                      ) && ch != '-')
                {
                    // end stays -1 when the number runs to the end of the text; the substrings
                    // below handle that case.
                    end = i;
                }
            }
            //规避数字在最前的问题 
            if (end == 0)
                return null;
            //如果起始位不为0,将前段字符截出
            string begin = (start > 0 ? resource.Substring(0, start) : "");
            string tail = (end > 0 ? resource.Substring(end) : "");
            resource = (start > 0 ? (end > 0 ? resource.Substring(start, end - start) : resource.Substring(start)) : (end > 0 ? resource.Substring(0, end) : resource));

            if (resource == null || resource.Length == 0)
                return null;
            if (resource[0] == '-')
            {
                resource = resource.Substring(1);
            }
            int pointIndex = resource.IndexOf(".");
            var decimals = pointIndex > 0 ? resource.Length - 1 - pointIndex : 0;
            if (decimals > 0)
            {
                // Digits after the second decimal place are truncated, not rounded.
                int last = pointIndex + Math.Min(2, decimals);
                for (; last > pointIndex; last--)
                {
                    if (resource[last] != '0')
                    {
                        break;
                    }
                }
                // When every kept decimal is zero, the point itself stays, so pointIndex > 0 still
                // holds for the callers.
                resource = resource.Substring(0, last == pointIndex ? last : last + 1);
            }

            return new string[] { begin, tail, resource };
        }

        /// <summary>
        /// Despite their names, sCents holds the whole-dollar part and sDollars holds the fraction.
        /// </summary>
        public string transDollar(string resource)
        {
            string[] arr = this.split(resource);
            if (arr == null)
                return resource;
            string begin = arr[0];
            string tail = arr[1];
            resource = arr[2];
            int pointIndex = resource.IndexOf(".");
            var decimals = pointIndex > 0 ? resource.Length - 1 - pointIndex : 0;
            String sCents = resource;
            String sDollars = "";
            if (pointIndex > 0)
            {
                sCents = resource.Substring(0, pointIndex);
                if (decimals >= 1)
                {
                    sDollars = resource.Substring(pointIndex + 1);
                }
            }
            StringBuilder buf = new StringBuilder(30);
            buf.Append(begin);
            bool hasMoney = false;
            // A bare "0" prints zero dollars; "0.x" leaves out the dollar part and prints only
            // cents.
            if (sCents.Equals("0") && pointIndex < 0)
            {
                buf.Append("零美元");
            }
            else if (!sCents.Equals("0"))
            {
                buf.Append(_prcBigNumber.toNumber(sCents));
                buf.Append("美元");
                hasMoney = true;
            }
            if (pointIndex > 0)
            {
                // A whole part that ends in 0, such as 10.05, gets a "零" placed before the cents.
                bool hasCentZero = sCents.Length > 1 && sCents.EndsWith("0");
                if (hasCentZero)
                {
                    buf.Append("零");
                }
                if (sDollars.Length > 1)
                {
                    //规避0.07所引起不显示0.07
                    if (sDollars[0] == '0' && (hasCentZero || !hasMoney))
                    {
                        buf.Append(_prcBigNumber.toNumber(sDollars.Substring(1)))
                            .Append("美分");
                    }
                    else
                    {
                        buf.Append(_prcBigNumber.toNumber(sDollars))
                                                .Append("美分");
                    }

                }
                else
                {
                    // A single decimal digit is worth tens of cents, so a '0' is added after it:
                    // .5 is read as 50.
                    buf.Append(_prcBigNumber.toNumber(sDollars + '0'))
                        .Append("美分");
                }
            }
            buf.Append(tail);
            return buf.ToString();
        }

        /// <summary>
        /// 财务人民币大小写  [>0Rmb] [6 1 2343.4  RmbDZ 人民币
        ///阿拉伯[=0.00][<1Rmb][>=1RmbDZ]
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        public string transRmb(string resource, bool isDZ, bool isBigYuan = false)
        {
            var arr = this.split(resource);
            if (arr == null)
                return resource;
            string begin = arr[0];
            string tail = arr[1];
            resource = arr[2];
            int pointIndex = resource.IndexOf(".");
            var decimals = pointIndex > 0 ? resource.Length - 1 - pointIndex : 0;
            String sYuan = resource;
            String sJiao = "";
            String sFen = "";
            if (pointIndex > 0)
            {
                sYuan = resource.Substring(0, pointIndex);
                if (decimals >= 1)
                {
                    sJiao = resource.Substring(pointIndex + 1, 1);
                }
            }
            // Since split keeps at most two decimals, sFen is always a single digit here.
            if (decimals >= 2)
                sFen = resource.Substring(pointIndex + 2);
            StringBuilder buf = new StringBuilder(30);
            buf.Append(begin);
            bool hasMoney = false;
            if (sYuan.Equals("0") && pointIndex < 0)
            {
                if (isBigYuan)
                {
                    buf.Append("零圆");
                }
                else
                {
                    buf.Append("零元");
                }
            }
            else if (!sYuan.Equals("0")) {
                buf.Append(_prcBigNumber.toNumber(sYuan));
                if (isBigYuan)
                {
                    buf.Append("圆");
                }
                else
                {
                    buf.Append("元");
                }
                hasMoney = true;
            }
            if (pointIndex > 0 && decimals >= 1)
            {
                if (!sJiao.Equals("0"))
                {
                    buf.Append(_prcBigNumber.toNumber(sJiao));
                    buf.Append("角");
                }
                else if (hasMoney)
                {
                    buf.Append("零");
                }
                // "整" is added only when exactly one decimal digit is left; an amount like "12."
                // gets no "整".
                if (decimals == 1 && isDZ)
                {
                    buf.Append("整"); 
                }
                else
                {
                    // sFen is empty when there is a single decimal, so nothing follows the jiao.
                    if (!string.IsNullOrWhiteSpace(sFen))
                    {
                        if (sFen.Equals("0"))
                        {
                            buf.Append("零");
                        }
                        else
                        {
                            buf.Append(_prcBigNumber.toNumber(sFen));
                        }
                        buf.Append("分");
                    }
                }
            }
            else if (isDZ)
            {
                // The tail is appended here and again after this block, so a whole amount with
                // isDZ prints its trailing text twice.
                buf.Append("整");
                buf.Append(tail);
            }
            buf.Append(tail);
            return buf.ToString();
        }
    }
}
