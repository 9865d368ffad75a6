/*
 * Turns a seed and a time into a decimal code. The time step number is written as 16 hex
 * characters and DES-encrypted under a key derived from the seed. Four bytes of the result are
 * then reduced to the requested number of digits. Both sides get the same code only if they use
 * the same seed, step length, offset and clock.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 时间同步OTP动态口令; 规则如下：
    /// 1.用户在移动端填写KEY（即"种子"）
    /// 2.服务端根据KEY与当前时间生成动态码DynamicCode
    /// 3.移动端会根据用户输入的KEY与当前时间，算出结果
    /// 4.算出结果跟服务端的DynamicCode一致则通过
    /// </summary>
    public static class DynamicCodeHelper
    {
        static int[] DIGITS_POWER = new int[] { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000 };

        /// <summary>
        /// 按种子、时间步长(秒)与偏移秒数生成指定长度(1到8位)的动态码
        /// </summary>
        public static string GetCode(string seed, int X, int outCodeLength, DateTime time, int offsetSecond = 0)
        {
            if (outCodeLength < 1 || outCodeLength > 8)
                throw new KDException("", ResManager.LoadKDString("要求的输出密码长度不符合要求", "003195000025281", SubSystemType.FIN));

            long T0 = 0;
            // Seconds are counted from DateTime's zero tick, not from the Unix epoch, and the
            // division truncates: with X = 30, seconds 60 and 89 both give step 2, written as
            // "0000000000000002".
            long T = (time.Ticks / TimeSpan.TicksPerSecond - offsetSecond - T0) / X;
            //ref:https://datatracker.ietf.org/doc/html/rfc6238#section-4.2
            
            string time16String = Convert.ToString(T, 16);
            while (time16String.Length < 16)
                time16String = "0" + time16String; //左补0，共16位
            return GenerateTOTP(seed, time16String, outCodeLength);
        }

        private static byte[] HCDES(byte[] key, byte[] data)
        {
			DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
			dESCryptoServiceProvider.Mode = CipherMode.CBC;
			dESCryptoServiceProvider.Padding = PaddingMode.None;
			// The IV is all zero and there is no padding, which works because the 16 hex
			// characters are 16 UTF-8 bytes, exactly two DES blocks, so the output is also 16
			// bytes.
			ICryptoTransform transform = dESCryptoServiceProvider.CreateEncryptor(key, new byte[8]);
			byte[] result = null;
			using (MemoryStream ms = new MemoryStream())
			{
				using (CryptoStream stream = new CryptoStream(ms, transform, CryptoStreamMode.Write))
				{
					stream.Write(data, 0, data.Length);
					stream.FlushFinalBlock();
					result = ms.ToArray();
				}
			}
			return result;
		}

        private static string GenerateTOTP(string key, string time, int returnDigits)
        {
			// With a null salt the derived key depends only on the seed, so the same seed always
			// yields the same 8 key bytes.
			PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(key, null);
			string otp = null;
			while (time.Length < 16)
				time = "0" + time;
			byte[] msg = Encoding.UTF8.GetBytes(time);

			byte[] keyGen = passwordDeriveBytes.GetBytes(8);

			//密码加密
			byte[] hash = HCDES(keyGen, msg);

			//动态截取
			int o = hash[hash.Length - 1] % 12;
			// The offset taken from the last byte is 0 to 11, so bytes o to o+3 stay inside the
			// 16-byte result. Masking with 0x7f clears the sign bit, so binary is never negative.
			// With 6 digits, 1234567 becomes "234567" and 42 becomes "000042".
			int binary = ((hash[o] & 0x7f) << 24)
					| ((hash[o + 1] & 0xff) << 16)
					| ((hash[o + 2] & 0xff) << 8)
					| (hash[o + 3] & 0xff);
			otp = (binary % DIGITS_POWER[returnDigits]) + "";
            while (otp.Length < returnDigits) //前面给添0
                otp = "0" + otp;
            return otp;
		}

	}
}
