// Replacement for ServiceStack.Redis (not served by a registry): a Redis client that speaks the
// RESP protocol over one TCP connection. Only the commands that Kingdee.BOS.Cache calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace ServiceStack.Redis
{
    /// <summary>An error reply of the server, or a broken connection.</summary>
    public class RedisException : Exception
    {
        public RedisException(string message) : base(message)
        {
        }

        public RedisException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Commands of a Redis connection.</summary>
    public interface IRedisClient : IDisposable
    {
        /// <summary>All keys of the current database.</summary>
        List<string> GetAllKeys();

        /// <summary>Keys of the current database that match the glob pattern.</summary>
        List<string> SearchKeys(string pattern);

        /// <summary>Deletes the keys.</summary>
        void RemoveAll(IEnumerable<string> keys);

        /// <summary>Deletes the key; true when it existed.</summary>
        bool Remove(string key);

        /// <summary>The value stored under the key, or null.</summary>
        byte[] Get(string key);

        /// <summary>Stores the value under the key; it expires after expiresIn (when positive).</summary>
        void Set(string key, byte[] value, TimeSpan expiresIn);

        /// <summary>The text value stored under the key, or null.</summary>
        string GetValue(string key);

        /// <summary>Adds one to the number stored under the key and returns the new number.</summary>
        long IncrementValue(string key);

        /// <summary>Adds the item to the set.</summary>
        void AddItemToSet(string setId, string item);

        /// <summary>The items of the set.</summary>
        HashSet<string> GetAllItemsFromSet(string setId);

        /// <summary>True when the server answers.</summary>
        bool Ping();
    }

    /// <summary>One connection to a Redis server.</summary>
    public class RedisClient : IRedisClient
    {
        private TcpClient socket;
        private Stream stream;

        public RedisClient(string host, int port)
        {
            this.Host = host;
            this.Port = port;
            this.ConnectTimeout = 3000;
            this.SendTimeout = 10000;
            this.ReceiveTimeout = 10000;
        }

        public string Host { get; private set; }

        public int Port { get; private set; }

        /// <summary>Password sent with AUTH right after connecting, when set.</summary>
        public string Password { get; set; }

        /// <summary>Milliseconds.</summary>
        public int ConnectTimeout { get; set; }

        /// <summary>Milliseconds.</summary>
        public int SendTimeout { get; set; }

        /// <summary>Milliseconds.</summary>
        public int ReceiveTimeout { get; set; }

        public List<string> GetAllKeys()
        {
            return this.SearchKeys("*");
        }

        public List<string> SearchKeys(string pattern)
        {
            object[] reply = (object[])this.Call("KEYS", pattern);
            return reply == null ? new List<string>() : reply.Select(k => ToText((byte[])k)).ToList();
        }

        public void RemoveAll(IEnumerable<string> keys)
        {
            List<string> list = keys == null ? new List<string>() : keys.ToList();
            if (list.Count == 0)
            {
                return;
            }
            List<byte[]> args = new List<byte[]> { Encoding.UTF8.GetBytes("DEL") };
            args.AddRange(list.Select(k => Encoding.UTF8.GetBytes(k)));
            this.CallRaw(args.ToArray());
        }

        public bool Remove(string key)
        {
            return (long)this.Call("DEL", key) > 0;
        }

        public byte[] Get(string key)
        {
            return (byte[])this.Call("GET", key);
        }

        public void Set(string key, byte[] value, TimeSpan expiresIn)
        {
            if (expiresIn.TotalMilliseconds >= 1)
            {
                this.CallRaw(Encoding.UTF8.GetBytes("SET"), Encoding.UTF8.GetBytes(key), value ?? new byte[0],
                    Encoding.UTF8.GetBytes("PX"), Encoding.UTF8.GetBytes(((long)expiresIn.TotalMilliseconds).ToString()));
            }
            else
            {
                this.CallRaw(Encoding.UTF8.GetBytes("SET"), Encoding.UTF8.GetBytes(key), value ?? new byte[0]);
            }
        }

        public string GetValue(string key)
        {
            return ToText((byte[])this.Call("GET", key));
        }

        public long IncrementValue(string key)
        {
            return (long)this.Call("INCR", key);
        }

        public void AddItemToSet(string setId, string item)
        {
            this.Call("SADD", setId, item);
        }

        public HashSet<string> GetAllItemsFromSet(string setId)
        {
            object[] reply = (object[])this.Call("SMEMBERS", setId);
            return reply == null ? new HashSet<string>() : new HashSet<string>(reply.Select(k => ToText((byte[])k)));
        }

        public bool Ping()
        {
            try
            {
                return "PONG".Equals(this.Call("PING"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (this.stream != null)
            {
                try
                {
                    this.CallRaw(Encoding.UTF8.GetBytes("QUIT"));
                }
                catch (Exception)
                {
                }
            }
            this.Close();
        }

        private void Close()
        {
            if (this.stream != null)
            {
                this.stream.Dispose();
                this.stream = null;
            }
            if (this.socket != null)
            {
                this.socket.Close();
                this.socket = null;
            }
        }

        private void Connect()
        {
            TcpClient client = new TcpClient();
            IAsyncResult connecting = client.BeginConnect(this.Host, this.Port, null, null);
            if (!connecting.AsyncWaitHandle.WaitOne(this.ConnectTimeout))
            {
                client.Close();
                throw new RedisException(string.Format("could not connect to redis Instance at {0}:{1}", this.Host, this.Port));
            }
            client.EndConnect(connecting);
            client.NoDelay = true;
            client.SendTimeout = this.SendTimeout;
            client.ReceiveTimeout = this.ReceiveTimeout;
            this.socket = client;
            this.stream = new BufferedStream(client.GetStream(), 16 * 1024);
            if (!string.IsNullOrEmpty(this.Password))
            {
                this.Call("AUTH", this.Password);
            }
        }

        private object Call(params string[] args)
        {
            return this.CallRaw(args.Select(a => Encoding.UTF8.GetBytes(a ?? string.Empty)).ToArray());
        }

        /// <summary>Sends one command and reads its reply: string (status), long (integer), byte[]
        /// (bulk, null when absent) or object[] (array).</summary>
        private object CallRaw(params byte[][] args)
        {
            if (this.stream == null)
            {
                this.Connect();
            }
            try
            {
                this.WriteText("*" + args.Length + "\r\n");
                foreach (byte[] arg in args)
                {
                    this.WriteText("$" + arg.Length + "\r\n");
                    this.stream.Write(arg, 0, arg.Length);
                    this.WriteText("\r\n");
                }
                this.stream.Flush();
                return this.ReadReply();
            }
            catch (IOException ex)
            {
                this.Close();
                throw new RedisException("Connection to redis lost: " + ex.Message, ex);
            }
            catch (SocketException ex)
            {
                this.Close();
                throw new RedisException("Connection to redis lost: " + ex.Message, ex);
            }
        }

        private void WriteText(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            this.stream.Write(data, 0, data.Length);
        }

        private object ReadReply()
        {
            int kind = this.stream.ReadByte();
            if (kind < 0)
            {
                throw new IOException("connection closed");
            }
            string line = this.ReadLine();
            switch ((char)kind)
            {
                case '+':
                    return line;
                case '-':
                    throw new RedisException(line);
                case ':':
                    return long.Parse(line);
                case '$':
                    {
                        int length = int.Parse(line);
                        if (length < 0)
                        {
                            return null;
                        }
                        byte[] data = new byte[length];
                        int read = 0;
                        while (read < length)
                        {
                            int n = this.stream.Read(data, read, length - read);
                            if (n <= 0)
                            {
                                throw new IOException("connection closed");
                            }
                            read += n;
                        }
                        this.ReadLine();
                        return data;
                    }
                case '*':
                    {
                        int count = int.Parse(line);
                        if (count < 0)
                        {
                            return null;
                        }
                        object[] items = new object[count];
                        for (int i = 0; i < count; i++)
                        {
                            items[i] = this.ReadReply();
                        }
                        return items;
                    }
                default:
                    throw new RedisException("Unexpected reply: " + (char)kind + line);
            }
        }

        private string ReadLine()
        {
            StringBuilder sb = new StringBuilder();
            int c;
            while ((c = this.stream.ReadByte()) != -1)
            {
                if (c == '\r')
                {
                    this.stream.ReadByte();
                    break;
                }
                sb.Append((char)c);
            }
            return sb.ToString();
        }

        private static string ToText(byte[] data)
        {
            return data == null ? null : Encoding.UTF8.GetString(data);
        }
    }
}
