/*
 * Holds a keyed Base64 payload and its decoded stream. Analysis must run before Stream is read:
 * blank Content leaves Stream null, and content that is not valid Base64 makes
 * Convert.FromBase64String throw. Dispose releases the stream if there is one.
 */
using System;
using System.IO;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    /// <summary>
    /// Base64 字符串
    /// </summary>
    internal class Base64String
    {
        /// <summary>
        /// Base64 Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Base64 字符串
        /// </summary>
        public string Content { get; set; }

        public Stream Stream { get; private set; }

        public void Analysis()
        {
            if (!string.IsNullOrWhiteSpace(this.Content))
            {
                this.Stream = new MemoryStream(Convert.FromBase64String(this.Content));
            }
        }

        public void Dispose()
        {
            if (this.Stream != null) this.Stream.Dispose();
        }
    }
}
