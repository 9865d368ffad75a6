/*
 * Wraps RPC event parameters in an extractor that reads request bytes, response bytes and the
 * remote interface name from them.
 */
using System;
using Kingdee.BOS.Performance.Common;

namespace Kingdee.BOS.Performance.Publisher
{
    /// <summary>
    /// 按采集方式取得RPC统计信息的解析器；参数不是可解析的类型时返回null
    /// </summary>
    public static class PerfExtractorFactory
    {
        /// <summary>
        /// collectionType is not consulted. The result depends only on whether parameters is an
        /// RpcPerfEventParameters, so null or any other object yields null, and callers must check
        /// for it.
        /// </summary>
        public static IRPCPerfParameterExtractor CreateRPCExtractor(PerfArgsCollectionType collectionType, object parameters)
        {
            var rpcParameters = parameters as RpcPerfEventParameters;
            if (rpcParameters != null)
            {
                return new RpcPerfParameterExtractor(rpcParameters);
            }
            return null;
        }

        private class RpcPerfParameterExtractor : IRPCPerfParameterExtractor
        {
            private readonly RpcPerfEventParameters parameters;

            public RpcPerfParameterExtractor(RpcPerfEventParameters parameters)
            {
                this.parameters = parameters;
            }

            public Int64 ExtractRequestTotalBytes()
            {
                // Reads the RequectContentBytes property under that name.
                return this.parameters.RequectContentBytes;
            }

            public Int64 ExtractResponseTotalBytes()
            {
                return this.parameters.ResponseContentBytes;
            }

            public String ExtractRemoteInterface()
            {
                return this.parameters.RemoteInterface;
            }
        }
    }
}
