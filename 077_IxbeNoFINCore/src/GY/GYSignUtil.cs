/*
 * Produces the request signature by hashing the UTF-8 bytes of the input with MD5 and writing the
 * hash as 32 upper-case hex characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace IxbeNo.FIN.Core.GY
{
    public class GYSignUtil
    {
        public string Sign(string signString)
        {
            return MD5(signString);
        }

        public static string MD5(string inputText)
        {
            MD5 md5 = new MD5CryptoServiceProvider();

            byte[] data = Encoding.UTF8.GetBytes(inputText);

            byte[] md5Out = md5.ComputeHash(data);


            string ret = null;

            for (int i = 0; i < md5Out.Length; i++)
            {
                // Each byte becomes two lower-case hex digits, and the whole string is upper-cased
                // at the end.
                ret += md5Out[i].ToString("x2");
            }

            return ret.ToUpperInvariant();
        }
    }
}
