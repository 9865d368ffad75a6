// Stand-in for the HuaweiOBS storage server: buckets are folders under a root folder on this machine
// (the application setting "HuaweiOBS.LocalStoreRoot", else HuaweiOBS under the temporary folder), objects are files under
// their bucket, and multipart uploads keep their parts in a work folder until they are completed.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

namespace OBS
{
	internal static class LocalObjectStore
	{
		private static string Root
		{
			get
			{
				string root = ConfigurationManager.AppSettings["HuaweiOBS.LocalStoreRoot"];
				if (string.IsNullOrEmpty(root))
				{
					root = Path.Combine(Path.GetTempPath(), "HuaweiOBS");
				}
				return root;
			}
		}

		private static string SafeName(string name)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				name = name.Replace(c, '_');
			}
			return name;
		}

		public static string ObjectPath(string bucket, string key)
		{
			if (string.IsNullOrEmpty(bucket))
			{
				throw new ArgumentException("A bucket name is needed.");
			}
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException("An object key is needed.");
			}
			List<string> parts = new List<string> { Root, SafeName(bucket) };
			// Keys become nested folders here, so "a" and "a/b" cannot both be stored, and names
			// differing only in characters that are invalid in file names land on one file; the
			// service keeps keys in a flat namespace where each distinct key is its own object.
			foreach (string part in key.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (part == "." || part == "..")
				{
					throw new ArgumentException("An object key may not step out of its bucket: " + key);
				}
				parts.Add(SafeName(part));
			}
			return Path.Combine(parts.ToArray());
		}

		public static bool Exists(string bucket, string key)
		{
			return File.Exists(ObjectPath(bucket, key));
		}

		public static string Put(string bucket, string key, Stream input, long length)
		{
			string path = ObjectPath(bucket, key);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream output = File.Create(path))
			{
				Copy(input, output, length);
			}
			return ETag(path);
		}

		public static void Delete(string bucket, string key)
		{
			string path = ObjectPath(bucket, key);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public static void Copy(string sourceBucket, string sourceKey, string bucket, string key)
		{
			string source = ObjectPath(sourceBucket, sourceKey);
			string target = ObjectPath(bucket, key);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(source, target, true);
		}

		/// <summary>The object's bytes from start to end (both inclusive, end clipped to the object's
		/// length); a negative start reads from the beginning and a negative end to the last byte.</summary>
		public static byte[] Read(string bucket, string key, long start, long end)
		{
			using (FileStream input = File.OpenRead(ObjectPath(bucket, key)))
			{
				long length = input.Length;
				if (start < 0)
				{
					start = 0;
				}
				if (end < 0 || end >= length)
				{
					end = length - 1;
				}
				// A start past the object's last byte gives an empty array here, while the service
				// answers a ranged GET with an unsatisfiable range with status 416.
				if (start > end)
				{
					return new byte[0];
				}
				byte[] buffer = new byte[end - start + 1];
				input.Seek(start, SeekOrigin.Begin);
				int read = 0;
				while (read < buffer.Length)
				{
					int n = input.Read(buffer, read, buffer.Length - read);
					if (n <= 0)
					{
						break;
					}
					read += n;
				}
				return buffer;
			}
		}

		private static string UploadFolder(string uploadId)
		{
			return Path.Combine(Root, ".multipart", SafeName(uploadId));
		}

		public static string BeginUpload()
		{
			string uploadId = Guid.NewGuid().ToString("N");
			Directory.CreateDirectory(UploadFolder(uploadId));
			return uploadId;
		}

		public static string PutPart(string uploadId, int partNumber, Stream input, long length)
		{
			string folder = UploadFolder(uploadId);
			if (!Directory.Exists(folder))
			{
				throw new InvalidOperationException("No multipart upload " + uploadId + ".");
			}
			string path = Path.Combine(folder, partNumber.ToString("D5"));
			using (FileStream output = File.Create(path))
			{
				Copy(input, output, length);
			}
			return ETag(path);
		}

		/// <summary>Joins the named parts in the order given into the object; each part's ETag must be
		/// the one its upload returned.</summary>
		public static void CompleteUpload(string bucket, string key, string uploadId, IList<KeyValuePair<int, string>> parts)
		{
			string folder = UploadFolder(uploadId);
			if (!Directory.Exists(folder))
			{
				throw new InvalidOperationException("No multipart upload " + uploadId + ".");
			}
			string target = ObjectPath(bucket, key);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			using (FileStream output = File.Create(target))
			{
				foreach (KeyValuePair<int, string> part in parts)
				{
					string path = Path.Combine(folder, part.Key.ToString("D5"));
					if (!File.Exists(path) || !string.Equals(ETag(path), part.Value, StringComparison.OrdinalIgnoreCase))
					{
						throw new InvalidOperationException("Part " + part.Key + " of upload " + uploadId + " is missing or has another ETag.");
					}
					using (FileStream input = File.OpenRead(path))
					{
						input.CopyTo(output);
					}
				}
			}
			Directory.Delete(folder, true);
		}

		public static void AbortUpload(string uploadId)
		{
			string folder = UploadFolder(uploadId);
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}

		private static void Copy(Stream input, Stream output, long length)
		{
			byte[] buffer = new byte[81920];
			long left = length < 0 ? long.MaxValue : length;
			while (left > 0)
			{
				int n = input.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
				if (n <= 0)
				{
					break;
				}
				output.Write(buffer, 0, n);
				left -= n;
			}
		}

		private static string ETag(string path)
		{
			using (MD5 md5 = MD5.Create())
			using (FileStream input = File.OpenRead(path))
			{
				return BitConverter.ToString(md5.ComputeHash(input)).Replace("-", string.Empty);
			}
		}
	}
}
