/*
 * Serializable description of an HTTP file server: its IP, host name, absolute path, port and
 * local mapped directory.
 */
using System;

namespace Kingdee.BOS.BusinessEntity
{
    [Serializable]
    public class HTTPFileServer
    {
        public string IP { get; set; }
        public string HostName { get; set; }
        public string AbsolutePath { get; set; }
        public int Port { get; set; }
		public string LocalMapDirectory { get; set; }
	}
}
