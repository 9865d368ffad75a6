/*
 * Base request shape for tax disk operations: string fields for operation type, authorization
 * code, operation ID, window title and four spare fields, plus identity information. Derived
 * requests add their own payload.
 */
using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    public class GTDiskOperation
    {
        // 操作类型 ReadBKC-读取防伪税控开票卡的各种信息|InitGTDisk-初始化开票卡|CheckCenkos-检查报繁系统状态|EICancelIV-发票作废
        public string czlx { get; set; }
        // 授权码
        public string authcode { get; set; }
        // 操作类型id
        public string tid { get; set; }
        // 窗口标题
        public string wndtitle { get; set; }
        // 备用1
        public string byzd1 { get; set; }
        // 备用2
        public string byzd2 { get; set; }
        // 备用3
        public string byzd3 { get; set; }
        // 备用4
        public string byzd4 { get; set; }
        // 身份认证信息
        public IdentityInfo sfrz { get; set; }
    }
}
