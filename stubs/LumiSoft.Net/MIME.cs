// Replacement for LumiSoft.Net.MIME (not served by a registry): the MIME entity tree that
// Kingdee.BOS's MailUtils builds (multipart bodies, text bodies, attachments and their headers).
// Written from its callers; SMTP_Client turns the tree into a System.Net.Mail message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumiSoft.Net.MIME
{
    /// <summary>Media type names.</summary>
    public static class MIME_MediaTypes
    {
        public static class Multipart
        {
            public static readonly string mixed = "multipart/mixed";
            public static readonly string alternative = "multipart/alternative";
        }

        public static class Text
        {
            public static readonly string plain = "text/plain";
            public static readonly string html = "text/html";
        }

        public static class Application
        {
            public static readonly string octet_stream = "application/octet-stream";
        }
    }

    /// <summary>Content-Transfer-Encoding names.</summary>
    public static class MIME_TransferEncodings
    {
        public static readonly string QuotedPrintable = "quoted-printable";
        public static readonly string Base64 = "base64";
    }

    /// <summary>Content-Disposition types.</summary>
    public static class MIME_DispositionTypes
    {
        public static readonly string Attachment = "attachment";
    }

    public static class MIME_Utils
    {
        /// <summary>A new unique Message-ID value: &lt;guid@host&gt;.</summary>
        public static string CreateMessageID()
        {
            return "<" + Guid.NewGuid().ToString().Replace("-", "") + "@" + Environment.MachineName + ">";
        }
    }

    /// <summary>Parameters of a header field (name=value pairs).</summary>
    public class MIME_h_ParameterCollection
    {
        private readonly Dictionary<string, string> items = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Whether non-ASCII values are written encoded (RFC 2047).</summary>
        public bool EncodeRfc2047 { get; set; }

        public string this[string name]
        {
            get
            {
                string value;
                return this.items.TryGetValue(name, out value) ? value : null;
            }
            set { this.items[name] = value; }
        }
    }

    /// <summary>Content-Type header field.</summary>
    public class MIME_h_ContentType
    {
        public MIME_h_ContentType(string mediaType)
        {
            this.TypeWithSubtype = mediaType;
            this.Parameters = new MIME_h_ParameterCollection();
        }

        public string TypeWithSubtype { get; private set; }

        public MIME_h_ParameterCollection Parameters { get; private set; }

        public string Param_Boundary
        {
            get { return this.Parameters["boundary"]; }
            set { this.Parameters["boundary"] = value; }
        }

        public string Param_Name
        {
            get { return this.Parameters["name"]; }
            set { this.Parameters["name"] = value; }
        }
    }

    /// <summary>Content-Disposition header field.</summary>
    public class MIME_h_ContentDisposition
    {
        public MIME_h_ContentDisposition(string dispositionType)
        {
            this.DispositionType = dispositionType;
            this.Parameters = new MIME_h_ParameterCollection();
        }

        public string DispositionType { get; private set; }

        public MIME_h_ParameterCollection Parameters { get; private set; }

        public string Param_FileName
        {
            get { return this.Parameters["filename"]; }
            set { this.Parameters["filename"] = value; }
        }
    }

    /// <summary>One MIME entity: its headers and its body.</summary>
    public class MIME_Entity : IDisposable
    {
        private MIME_b body;

        public MIME_h_ContentType ContentType { get; set; }

        public MIME_h_ContentDisposition ContentDisposition { get; set; }

        /// <summary>The body; setting it also sets the entity's Content-Type to the body's.</summary>
        public MIME_b Body
        {
            get { return this.body; }
            set
            {
                this.body = value;
                if (value != null)
                {
                    this.ContentType = value.ContentType;
                }
            }
        }

        /// <summary>An attachment entity holding the data read from the stream (read to its end now).</summary>
        public static MIME_Entity CreateEntity_Attachment(string attachmentName, Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            MIME_b_Data body = new MIME_b_Data(MIME_MediaTypes.Application.octet_stream, data.ToArray());
            MIME_Entity entity = new MIME_Entity();
            entity.Body = body;
            entity.ContentType.Param_Name = attachmentName;
            entity.ContentDisposition = new MIME_h_ContentDisposition(MIME_DispositionTypes.Attachment);
            entity.ContentDisposition.Param_FileName = attachmentName;
            return entity;
        }

        /// <summary>Bodies hold their data in memory: nothing to release.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>Base of all bodies.</summary>
    public abstract class MIME_b
    {
        protected MIME_b(MIME_h_ContentType contentType)
        {
            this.ContentType = contentType;
        }

        public MIME_h_ContentType ContentType { get; private set; }
    }

    /// <summary>Body made of other entities.</summary>
    public abstract class MIME_b_Multipart : MIME_b
    {
        protected MIME_b_Multipart(MIME_h_ContentType contentType) : base(contentType)
        {
            this.BodyParts = new List<MIME_Entity>();
        }

        public List<MIME_Entity> BodyParts { get; private set; }
    }

    /// <summary>multipart/mixed body.</summary>
    public class MIME_b_MultipartMixed : MIME_b_Multipart
    {
        public MIME_b_MultipartMixed(MIME_h_ContentType contentType) : base(contentType)
        {
        }
    }

    /// <summary>multipart/alternative body: the same content in several forms.</summary>
    public class MIME_b_MultipartAlternative : MIME_b_Multipart
    {
        public MIME_b_MultipartAlternative(MIME_h_ContentType contentType) : base(contentType)
        {
        }
    }

    /// <summary>Body holding raw data.</summary>
    public class MIME_b_Data : MIME_b
    {
        public MIME_b_Data(string mediaType, byte[] data) : base(new MIME_h_ContentType(mediaType))
        {
            this.Data = data;
        }

        public byte[] Data { get; protected set; }
    }

    /// <summary>text/* body.</summary>
    public class MIME_b_Text : MIME_b_Data
    {
        public MIME_b_Text(string mediaType) : base(mediaType, new byte[0])
        {
        }

        public string TransferEncoding { get; private set; }

        public Encoding Charset { get; private set; }

        public string Text { get; private set; }

        public void SetText(string transferEncoding, Encoding charset, string text)
        {
            this.TransferEncoding = transferEncoding;
            this.Charset = charset ?? Encoding.UTF8;
            this.Text = text ?? string.Empty;
            this.ContentType.Parameters["charset"] = this.Charset.WebName;
            this.Data = this.Charset.GetBytes(this.Text);
        }
    }
}
