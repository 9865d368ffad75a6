/*
 * Packs and unpacks cabinet packages whose resource list is kept inside an encrypted signature.
 * EnPkg and DePkg both run EnDePkg, which extracts the cabinet into a working folder and reads
 * app.manifest and app.pkgdef. It then either moves the manifest's resource items into a signature
 * whose ContentHash is the DES-encrypted XML of those items, or decrypts that hash and puts the
 * items back. For version "002" every other top-level file is also encrypted or decrypted in place
 * through EnDeFile, and the folder is then compressed into tgFile. Key and IV for every cipher
 * come from the MD5 text of the same key string, through GetKey and GetIV.
 */
using Microsoft.Cab;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS.Package.ProductModel
{
    public class DESHelper
    {
        /// <summary>
        /// Encrypting entry point; ver is stored in the signature's CERNumber, so the value chosen
        /// here decides whether DePkg later decrypts the individual files too.
        /// </summary>
        public static CabinetInfo EnPkg(string pfile, string key, string tgFile, string ver = "001")
        {
            return EnDePkg(pfile, key, tgFile, ver, true);
        }

        /// <summary>
        /// Decrypting entry point; the version passed on is replaced inside EnDePkg by the
        /// CERNumber read from the package's signature.
        /// </summary>
        public static CabinetInfo DePkg(string pfile, string key, string tgFile)
        {
            return EnDePkg(pfile, key, tgFile, "001", false);
        }

        private static CabinetInfo EnDePkg(string pfile, string key, string tgFile, string ver = "001", bool isEn = true)
        {
            CabinetInfo info = null;
            // Working folder names come from the clock to the second: at 14:23:05 the extraction
            // folder is P142305 and the file-cipher temporary folder is F142305, both beside
            // tgFile.
            string str = DateTime.Now.ToString("HHmmss");
            string dir = Path.Combine(Path.GetDirectoryName(tgFile), "F" + str);
            string path = Path.Combine(Path.GetDirectoryName(tgFile), "P" + str);
            info = new CabinetInfo(pfile);
            CabinetStatusCallback status = delegate (CabinetStatus s, object o)
            {
            };
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The manifest and package definition are extracted on their own first so they can be
            // deserialized before ExtractAll fills the same folder with the whole cabinet.
            string file = Path.Combine(path, "app.manifest");
            string str3 = Path.Combine(path, "app.pkgdef");
            info.ExtractFile("app.manifest", file);
            info.ExtractFile("app.pkgdef", str3);
            Manifest model = Serializer.ReadXmlToObject<Manifest>(file);
            BasePackage package = BasePackage.ReadFrom(str3);
            Func<ResourceItem, bool> predicate = t => t.HashCode != null;
            model.ResourceItems.Where<ResourceItem>(predicate).ToLookup<ResourceItem, string, string>(delegate (ResourceItem p)
            {
                return p.HashCode;
            }, delegate (ResourceItem p)
            {
                return p.FilePath;
            });
            // The callback passed here and to CompressDirectory ignores every progress report.
            info.ExtractAll(path, true, status, "ExtractAll->");
            Signature rss = null;
            // Encryption: the full resource list goes into the signature content, its XML is
            // encrypted into ContentHash, and the plain list is emptied from the manifest.
            if (isEn)
            {
                rss = new Signature
                {
                    SignatureType = "SNKey",
                    CERNumber = ver,
                    Content = new SignatureObject
                    {
                        ISV = model.ISVId,
                        ISVCode = (package.Developer == null) ? "" : package.Developer.DevCode,
                        ResourceItems = new List<ResourceItem>()
                    }
                };
                rss.Content.ResourceItems.AddRange(model.ResourceItems);
                string xmlText = Serializer.SerializeToXml(rss.Content);
                rss.ContentHash = Encrypt(xmlText, key);
                model.Signature = rss;
                model.ResourceItems.Clear();
                // For a composite package the child list is emptied and app.pkgdef is rewritten
                // over the extracted copy; other package types keep the file as extracted.
                if (package is CompositePackage)
                {
                    (package as CompositePackage).Children.Clear();
                    Serializer.SaveObjectToXml(Path.Combine(path, "app.pkgdef"), package);
                }
            }
            else
            {
                // Decryption: ver takes the CERNumber written at encryption, the resource items
                // are restored from the decrypted content, and the signature stays in the manifest
                // with its fields emptied.
                rss = model.Signature;
                ver = rss.CERNumber;
                // A ContentHash that is not hex text makes Decrypt throw, which stops the whole
                // unpacking before anything is written to tgFile.
                string str8 = Decrypt(rss.ContentHash, key);
                rss.Content = Serializer.DeserializeFromXml<SignatureObject>(str8);
                model.ResourceItems.Clear();
                model.ResourceItems.AddRange(rss.Content.ResourceItems);
                rss.Content.ResourceItems.Clear();
                rss.ContentHash = "";
                rss.SignatureType = "";
                rss.CERNumber = "";
            }
            // Only version "002" ciphers the individual files; for DePkg this is the version found
            // in the signature, not the argument.
            if (ver == "002")
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // Only files directly in the working folder are handled and subfolders are left as
                // they are; each file is replaced in place, with dir holding its temporary copy.
                foreach (string str9 in Directory.GetFiles(path))
                {
                    // The manifest and package definition are skipped because their protection
                    // goes through the signature instead.
                    if (!(!Path.GetFileName(str9).Equals("app.manifest") && !Path.GetFileName(str9).Equals("app.pkgdef")))
                    {
                        continue;
                    }
                    if (isEn)
                    {
                        EnFile(str9, key, dir);
                        continue;
                    }
                    DeFile(str9, key, dir);
                }
                if (Directory.Exists(dir))
                {
                    DeleteDir(dir);
                }
            }
            // The manifest is written last so it carries the signature or the restored item list
            // built above.
            Serializer.SaveObjectToXml(Path.Combine(path, "app.manifest"), model);
            // The whole working folder, including the rewritten files, is compressed into tgFile
            // and then deleted.
            CabinetInfo info2 = new CabinetInfo(tgFile);
            info2.CompressDirectory(path, true, CabinetCompressionLevel.Fast, status, "Compress->");
            DeleteDir(path);
            // The returned object describes the source cabinet pfile, not the new tgFile.
            return info;
        }

        /// <summary>
        /// Deletes a folder tree; any failure, such as a file still in use, is ignored.
        /// </summary>
        private static void DeleteDir(string dir)
        {
            try
            {
                Directory.Delete(dir, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes one file; any failure is ignored.
        /// </summary>
        private static void DeleteFile(string file)
        {
            try
            {
                System.IO.File.Delete(file);
            }
            catch
            {
            }
        }

        private static void EnFile(string filePath, string skey, string temDir)
        {
            EnDeFile(filePath, skey, true, temDir);
        }

        private static void DeFile(string filePath, string skey, string temDir)
        {
            EnDeFile(filePath, skey, false, temDir);
        }

        /// <summary>
        /// Ciphers one file in place: output goes to a GUID-named temporary file in temDir, or in
        /// the TEMP environment folder when temDir is blank, which is then copied over filePath and
        /// deleted. Both directions run a CryptoStream in write mode on the output, with key and IV
        /// derived from skey in the same way as in Encrypt and Decrypt.
        /// </summary>
        public static void EnDeFile(string filePath, string skey, bool isEn, string temDir)
        {
            if (string.IsNullOrWhiteSpace(temDir))
            {
                temDir = Environment.GetEnvironmentVariable("TEMP");
            }
            string path = Path.Combine(temDir, Guid.NewGuid().ToString());
            using (FileStream stream = System.IO.File.Open(path, FileMode.Create, FileAccess.Write))
            {
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Key = GetKey(skey);
                provider.IV = GetIV(skey);
                CryptoStream stream2 = null;
                try
                {
                    if (isEn)
                    {
                        stream2 = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
                        provider.Mode = CipherMode.ECB;
                    }
                    else
                    {
                        stream2 = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write);
                        provider.Mode = CipherMode.ECB;
                        provider.Padding = PaddingMode.Zeros;
                    }
                    using (FileStream stream3 = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read))
                    {
                        // The input is read in 64-byte pieces and FlushFinalBlock runs once after
                        // the last piece. For an empty file only "Len=0" goes to the console, and
                        // the empty temporary file still replaces the original.
                        byte[] buffer = new byte[0x40];
                        int count = stream3.Read(buffer, 0, buffer.Length);
                        if (count > 0)
                        {
                            while (count > 0)
                            {
                                stream2.Write(buffer, 0, count);
                                count = stream3.Read(buffer, 0, buffer.Length);
                            }
                            if (!stream2.HasFlushedFinalBlock)
                            {
                                stream2.FlushFinalBlock();
                            }
                        }
                        else
                        {
                            Console.WriteLine("Len=0");
                        }
                    }
                }
                finally
                {
                    if (stream2 != null)
                    {
                        stream2.Dispose();
                    }
                }
            }
            // The copy over the original happens only after both streams are closed, so an
            // exception while ciphering leaves filePath unchanged.
            System.IO.File.Copy(path, filePath, true);
            DeleteFile(path);
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex digits; BitConverter joins the
        /// byte pairs with hyphens, which are removed here.
        /// </summary>
        public static string GetMD5Str(string str)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            string str2 = BitConverter.ToString(provider.ComputeHash(Encoding.UTF8.GetBytes(str)));
            return str2.Replace("-", "");
        }

        /// <summary>
        /// The DES key is the ASCII bytes of the first 8 hex characters of that MD5 text, so each
        /// key byte is a digit or a letter A-F.
        /// </summary>
        private static byte[] GetKey(string sKey)
        {
            byte[] sourceArray = Encoding.ASCII.GetBytes(GetMD5Str(sKey));
            byte[] destinationArray = new byte[8];
            Array.Copy(sourceArray, 0, destinationArray, 0, 8);
            return destinationArray;
        }

        /// <summary>
        /// The IV is characters 8 to 15 of the same text, so key and IV never overlap and both
        /// change with any change to sKey.
        /// </summary>
        private static byte[] GetIV(string sKey)
        {
            byte[] sourceArray = Encoding.ASCII.GetBytes(GetMD5Str(sKey));
            byte[] destinationArray = new byte[8];
            Array.Copy(sourceArray, 8, destinationArray, 0, 8);
            return destinationArray;
        }

        /// <summary>
        /// Returns the ciphertext as uppercase hex, two characters per byte. With the provider's
        /// default padding the cipher output is a multiple of 8 bytes: a 10-byte UTF-8 text becomes
        /// 16 bytes, which is 32 hex characters.
        /// </summary>
        public static string Encrypt(string pToEncrypt, string sKey)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(pToEncrypt);
            byte[] buffer2 = Encrypt(bytes, bytes.Length, sKey);
            StringBuilder builder = new StringBuilder();
            foreach (byte num in buffer2)
            {
                builder.AppendFormat("{0:X2}", (int)num);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Encrypts the first len bytes; FlushFinalBlock must run before ToArray so that the padded
        /// last block is in the memory stream.
        /// </summary>
        public static byte[] Encrypt(byte[] inputByteArray, int len, string sKey)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = GetKey(sKey);
            provider.IV = GetIV(sKey);
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream stream2 = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    stream2.Write(inputByteArray, 0, len);
                    stream2.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Reverses the hex form of Encrypt: each pair of characters becomes one byte, so "0A"
        /// gives 10. A trailing odd character is ignored, and a pair that is not hex throws
        /// FormatException.
        /// </summary>
        public static string Decrypt(string pToDecrypt, string sKey)
        {
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            int index = 0;
            while (true)
            {
                if (index >= (pToDecrypt.Length / 2))
                {
                    byte[] buffer2 = Decrypt(inputByteArray, inputByteArray.Length, sKey);
                    return Encoding.UTF8.GetString(buffer2);
                }
                int num2 = Convert.ToInt32(pToDecrypt.Substring(index * 2, 2), 0x10);
                inputByteArray[index] = (byte)num2;
                index++;
            }
        }

        /// <summary>
        /// Mirror of the byte Encrypt, using the same derived key and IV; FlushFinalBlock removes
        /// the padding and throws when the decrypted data does not end in valid padding.
        /// </summary>
        public static byte[] Decrypt(byte[] inputByteArray, int len, string sKey)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = GetKey(sKey);
            provider.IV = GetIV(sKey);
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream stream2 = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    stream2.Write(inputByteArray, 0, len);
                    stream2.FlushFinalBlock();
                    return stream.ToArray();
                }
            }
        }
    }
}
