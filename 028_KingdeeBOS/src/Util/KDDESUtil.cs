/*
 * Collects string helpers: DES encryption and decryption, hex and Base64 conversion, reading the
 * signer subject of the running assembly, a fixed character substitution, and a reversible
 * encoding for app secrets. The string overloads of Encrypt and Decrypt decode a Base64 key and
 * pass it, with UTF-8, to the byte overloads. Those run a CryptoStream that writes into a
 * MemoryStream. The app-secret pair uses XOR with a configured key for 32-character alphanumeric
 * secrets and ROT13 for everything else. Both transforms undo themselves, so decrypting applies
 * the same operation again.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// DES加密解密
    /// </summary>
    public class KDDESUtil {
        /// <summary>
        /// 字符串DES加密字符串
        /// </summary>
        /// <param name="encryptString">加密字符串</param>
        /// <param name="keyBytes">密钥字节</param>
        /// <param name="encoding">字符串编码</param>
        /// <returns>加密后的字节数组</returns>
        public static byte[] Encrypt(String encryptString, byte[] keyBytes, Encoding encoding)
        {
            byte[] data = encoding.GetBytes(encryptString);// 要加密的数据
            {

                // DES needs an 8-byte key and an 8-byte IV, and the same keyBytes fill both. So
                // keyBytes must be exactly 8 bytes, and Decrypt needs the same array to reverse
                // the result.
                using (MemoryStream ms = new MemoryStream())
                {
                    //实例化连接密钥长服务类
                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                    //设置加密密钥
                    des.Key = keyBytes;
                    //设置密钥初始化向量
                    des.IV = keyBytes;
                    //转换密钥
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                        // FlushFinalBlock writes the padded last block, so output length is the
                        // input rounded up to the next multiple of 8. For example 5 bytes give 8,
                        // and 8 bytes give 16.
                        cs.FlushFinalBlock();
                        return ms.ToArray();
                    }
                }
            }
        }


        /// <summary>
        /// 字符串DES加密字符串
        /// </summary>
        /// <param name="encryptString">加密字符串</param>
        /// <param name="sKey">密钥</param>
        /// <returns>加密后的Base64字符串</returns>
        public static string Encrypt(String encryptString, string sKey)
        {
            //加密密钥
            byte[] keyBytesk = FromBase64String(sKey);
            // The key arrives as Base64 and must decode to 8 bytes, which is a 12-character Base64
            // string; the ciphertext comes back as Base64.
            return ToBase64(Encrypt(encryptString, keyBytesk, Encoding.UTF8));
        }


        /// <summary>
        /// 字符串DES解密字符串
        /// </summary>
        /// <param name="decryptBytes">解密字符串</param>
        /// <param name="keyBytes">密钥字节</param>
        /// <param name="encoding">字符串编码</param>
        /// <returns></returns>
        public static string Decrypt(byte[] decryptBytes, byte[] keyBytes, Encoding encoding)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                //实例化连接密钥长服务类
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                //设置解密密钥
                des.Key = keyBytes;
                //设置密钥初始化向量
                des.IV = keyBytes;
                //转换密钥
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // FlushFinalBlock strips the padding; ciphertext whose length is not a
                    // multiple of 8 makes the decryptor throw a CryptographicException.
                    cs.Write(decryptBytes, 0, decryptBytes.Length);
                    cs.FlushFinalBlock();
                    return encoding.GetString(ms.ToArray());
                }

            }
        }


        /// <summary>
        /// 字符串DES解密字符串
        /// </summary>
        /// <param name="decryptString">解密字符串</param>
        /// <param name="sKey">密钥</param>
        /// <returns></returns>
        public static string Decrypt(string decryptString, string sKey)
        {
            //解密密钥
            byte[] keyBytesk = KDDESUtil.FromBase64String(sKey);
            // Both the key and the ciphertext are Base64, so the output of Encrypt(string, string)
            // with the same key comes back to the original text.
            return Decrypt(FromBase64String(decryptString), keyBytesk, Encoding.UTF8);
        }

        ///<summary>
        ///把byte转换为十六进制表示的字符串
        ///</summary>
        public static string ToHexString(byte[] bytes) // 0x41 -> "41"
        {
            StringBuilder hexString = new StringBuilder();
            foreach (byte b in bytes)
            {
                // X2 writes two uppercase hex digits per byte, so the result is twice the array
                // length; an empty array gives an empty string.
                hexString.AppendFormat("{0:X2}", b);
            }
            return hexString.ToString();
        }

        /// <summary>
        /// 16进制数字字符串转byte[]数组
        /// </summary>
        /// <param name="hexString">16进制字符串数组</param>
        /// <returns></returns>
        public static byte[] HexStringToArray(String hexString)
        {
            // Reads pairs of hex digits; a lone final digit is ignored because Length / 2 rounds
            // down, so "ABC" yields the single byte 0xAB. Non-hex characters make Convert.ToInt32
            // throw a FormatException.
            byte[] returnBytes = new byte[hexString.Length / 2];

            for (int i = 0; i < hexString.Length / 2; i++)
            {
                int t = Convert.ToInt32(hexString.Substring(i * 2, 2), 16);
                returnBytes[i] = (byte)t;
            }
            return returnBytes;

        }
        /// <summary>
        /// 将Byte[]转换成Base64字符串
        /// </summary>
        /// <param name="buffer">要转化的buffer</param>
        /// <returns>返回一个Base64格式的字符串</returns>
        public static string ToBase64(byte[] buffer)
        {
            return Convert.ToBase64String(buffer);
        }

        public static byte[] FromBase64String(string base64String)
        {
            return Convert.FromBase64String(base64String);
        }

        //JAVA中byte取值-128~127，C#取值0~255，大于127的值减去256
        public static byte[] De(Byte[] b)
        {
            byte[] of = new byte[b.Length];
            for (int i = 0; i < b.Length; i++)
            {
                if (b[i] > 127)
                    of[i] = (byte)(b[i] - 256);
                else
                    of[i] = b[i];
            }
            return of;
        }

        /// <summary>
        /// 获取程序版本证书信息
        /// </summary>
        /// <returns></returns>
        public static string GetProjectCertificate()
        {
            // CodeBase is a file URI; UriBuilder and UnescapeDataString turn it into a local path,
            // decoding escapes such as %20.
            string path = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(path);
            string returnPath = Uri.UnescapeDataString(uri.Path);
            string certificate = "";
            try
            {
                // CreateFromSignedFile reads the Authenticode signature of the assembly file. An
                // unsigned file or a read failure ends in the catch, so callers get an empty
                // string instead of an exception.
                X509Certificate cert = X509Certificate.CreateFromSignedFile(returnPath);                
                if (cert != null)
                {
                    certificate = cert.Subject;
                }

            }
            catch (Exception)
            {
                certificate = "";
            }
            return certificate;
        }

        /// <summary>
        /// 混淆字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ConfuseString(string input, string version = "1")
        {
            string result = "";
            // Only version "1" substitutes characters; any other version returns the input
            // unchanged.
            if (version == "1")
            {
                // The table's keys are digits, ASCII letters, '+', '/' and '='; any other input
                // character makes the lookup below throw a KeyNotFoundException.
                Dictionary<char, char> numDic = new Dictionary<char, char>()
                    {
                        //数字
                        {'0','n'},
                        {'1','o'},
                        {'2','p'},
                        {'3','A'},
                        {'4','M'},
                        {'5','G'},
                        {'6','P'},
                        {'7','x'},
                        {'8','a'},
                        {'9','t'},
                        //小写字母
                        {'a','8'},
                        {'b','+'},
                        {'c','Y'},
                        {'d','h'},
                        {'e','F'},
                        {'f','H'},
                        {'g','J'},
                        {'h','d'},
                        {'i','K'},
                        {'j','Z'},
                        {'k','Q'},
                        {'l','y'},
                        {'m','w'},
                        {'n','0'},
                        {'o','1'},
                        {'p','2'},
                        {'q','E'},
                        {'r','r'},
                        {'s','U'},
                        {'t','9'},
                        {'u','T'},
                        {'v','W'},
                        {'w','m'},
                        {'x','7'},
                        {'y','l'},
                        {'z','C'},
                        //大写字母
                        {'A','3'},
                        {'B','L'},
                        {'C','z'},
                        {'D','='},
                        {'E','q'},
                        {'F','e'},
                        {'G','5'},
                        {'H','f'},
                        {'I','S'},
                        {'J','g'},
                        {'K','i'},
                        {'L','B'},
                        {'M','4'},
                        {'N','X'},
                        {'O','/'},
                        {'P','6'},
                        {'Q','k'},
                        {'R','V'},
                        {'S','I'},
                        {'T','u'},
                        {'U','s'},
                        {'V','R'},
                        {'W','v'},
                        {'X','N'},
                        {'Y','c'},
                        {'Z','j'},
                        {'+','b'},
                        {'/','O'},
                        {'=','D' }
                    };
                // Maps one character to one character, so the output has the input's length; an
                // empty input returns an empty string.
                for (int i = 0; i < input.Length; i++)
                {
                    result += numDic[input[i]];
                }
            }
            else
            {
                result = input;
            }
            return result;
        }

        public static string EncryptAppSecret(string appSecret)
        {
            // Base64
            var isMatch = Regex.IsMatch(appSecret, @"^([0-9a-zA-Z]{32})$");
            // The pattern admits exactly 32 ASCII letters or digits, which is valid unpadded
            // Base64. It decodes to 24 bytes (32 / 4 × 3), matching the 24-byte minimum XOREncode
            // pads its key to, and re-encodes to another 32 characters.
            if (isMatch)
            {
                var byteAppSecret = System.Convert.FromBase64String(appSecret);
                return System.Convert.ToBase64String(XOREncode(byteAppSecret));
            }
            // 其他情况使用ROT13
            return ROT13Encode(appSecret);
        }

        public static string DecryptAppSecret(string appSecret)
        {
            // Relies on both transforms being their own inverse: a 32-character value is XORed
            // again with the same key, and anything else is rotated back by ROT13.
            if (appSecret.Length == 32)
            {
                var byteAppSecret = System.Convert.FromBase64String(appSecret);
                return System.Convert.ToBase64String(XOREncode(byteAppSecret));
            }
            return ROT13Encode(appSecret);
        }

        /// <summary>
        /// Convert Input to binary, then use XOR Encrypt input.
        /// </summary>
        private static byte[] XOREncode(byte[] input)
        {
            // The key comes from the "AppSecretPwd" config entry, and a blank entry falls back to
            // the fixed default below. A key shorter than 24 characters is padded on the right
            // with '8'; for example a 10-character key gets 14 of them.
            var configKey = CommonUtil.GetTypeKeyConfig("AppSecretPwd");
            var saltKey = "";
            if (string.IsNullOrWhiteSpace(configKey))
            {
                saltKey = "APP_SECRET_SALT_PLACEHOLDER_0000";
            }
            else
            {
                saltKey = configKey.Length < 24 ? configKey.PadRight(24, '8') : configKey;
            }

            byte[] result = new byte[input.Length];
            byte[] keyBytes = Encoding.UTF8.GetBytes(saltKey);
            for (int idx = 0; idx < input.Length; idx++)
            {
                // Each byte is XORed with the key byte at the same index, so running the method
                // twice with the same key restores the input. The XOR result is an int below 256,
                // and element 0 of BitConverter.GetBytes is its low byte on little-endian
                // machines.
                result[idx] = BitConverter.GetBytes(input[idx] ^ keyBytes[idx])[0];
            }
            return result;
        }

        /// <summary>
        /// ROT13编码APPSECRET
        /// </summary>
        private static string ROT13Encode(string InputText)
        {
            int cnt;
            char t;
            int theCharacter;
            string OutputText = "";

            for (cnt = 0; cnt < (InputText.Length); cnt++)
            {
                t = Convert.ToChar(InputText.Substring(cnt, 1));

                theCharacter = t;
                // Codes 97–109 are 'a'–'m', 110–122 are 'n'–'z', 65–77 are 'A'–'M' and 78–90 are
                // 'N'–'Z'. Shifting by 13 inside the 26-letter alphabet is self-inverse; for
                // example 'a' (97) becomes 'n' (110). Digits and all other characters pass through
                // unchanged.
                if (theCharacter >= 97 && theCharacter <= 109)
                {
                    theCharacter = theCharacter + 13;
                }
                else if (theCharacter >= 110 && theCharacter <= 122)
                {
                    theCharacter = theCharacter - 13;
                }
                else if (theCharacter >= 65 && theCharacter <= 77)
                {
                    theCharacter = theCharacter + 13;
                }
                else
                {
                    if (theCharacter >= 78 && theCharacter <= 90)
                    {
                        theCharacter = theCharacter - 13;
                    }
                }
                OutputText += (char)theCharacter;
            }
            return OutputText;
        }
    }
}
