/*
 * Queue application names for the SFS send and receive sides, one pair for ordinary messages and
 * one for print messages.
 */
namespace IxbeNo.Core.MFG.SFS.CloudMQ
{
    /// <summary>
    /// SFS消息队列常量
    /// </summary>
    public class SFSQueueConst
    {
        /// <summary>
        /// The same literals are written out directly in the client constructors and lookups, so a
        /// change here must be mirrored there.
        /// </summary>
        public class SFSQueueAPPConst
        {
            /// <summary>
            /// SFS消息发送方
            /// </summary>
            public const string ALLETRA_SFS_SEND_APP = "AlleTra_SFS_Send_App";
            /// <summary>
            /// SFS消息接收方
            /// </summary>
            public const string ALLETRA_SFS_RECIVE_APP = "AlleTra_SFS_Recive_App";
            /// <summary>
            /// 打印消息发送方
            /// </summary>
            public const string ALLETRA_SFSPRINT_SEND_APP = "AlleTra_SFSPrint_Send_App";
            /// <summary>
            /// 打印消息接收方
            /// </summary>
            public const string ALLETRA_SFSPRINT_RECIVE_APP = "AlleTra_SFSPrint_Recive_App";
        }
    }
}
