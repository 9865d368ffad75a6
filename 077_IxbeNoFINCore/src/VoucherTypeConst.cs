namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Voucher type ids are GUID strings compared as text. The letter case and hyphens must match
    /// the stored values.
    /// </summary>
    public class VoucherTypeConst
    {
        /// <summary>
        /// 转损益
        /// </summary>
        public const string TRANSFERPL = "33742a8f-813c-4ca9-989c-650289fad2d1";

        /// <summary>
        /// 调汇
        /// </summary>
        public const string ALLOCATEEXCHANGE = "03ee45c5-153a-4c49-b232-4d98fc27afa0";

        /// <summary>
        /// 自动转账
        /// </summary>
        public const string AUTOTRANSFER = "5b93ab97-62f1-40cd-9379-82295849fc0c";

        /// <summary>
        /// Fixed type ids. Changing a value breaks matching against existing vouchers.
        /// </summary>
        public const string MANUAL = "78050206-2fa6-40e3-b7c8-bd608146fa38"; // 手工
        public const string AMORT = "35444e47-73c4-45fa-868d-51ff7345d0ed";  // 摊销
        public const string PROVISION = "7b2c002e-6845-4cf5-82b0-aa6cc22f0f94";   // 预提
        public const string DEPOSIT = "ba12aee2-803b-4ce8-91df-c4fe5dd08ea4";  // 递延
        public const string IMPORT = "c9452aee-0ac4-4a59-9a58-b1c619631b81";//导入凭证 

        /// <summary>
        /// API导入类型
        /// </summary>
        public const string APIIMPORT = "c9452aee-1ac4-4a50-9a58-b1c619632a0";//导入凭证 

        /// <summary>
        /// Written in upper case, unlike the other ids here. A case-sensitive comparison fails if
        /// the stored text is lower case.
        /// </summary>
        public const string REDWRITEOFF = "293446A8-E929-4964-BF60-3933854BFD31";   // 红冲

        /// <summary>
        /// Not a GUID. "GL" serves as a merge-all marker and equals SystemKeyConst.SYSTEM_GL in
        /// value.
        /// </summary>
        public const string GL = "GL";  // 全部(科目余额表等合并操作类型)
    }

    /// <summary>
    /// 会计科目类别
    /// </summary>
    public class AccountType
    {
        /// <summary>
        /// 资产
        /// </summary>
        public const string ZC = "ZC";

        /// <summary>
        /// 负债
        /// </summary>
        public const string FZ = "FZ";

        /// <summary>
        /// 共同
        /// </summary>
        public const string GT = "GT";

        /// <summary>
        /// 权益
        /// </summary>
        public const string QY = "QY";

        /// <summary>
        /// 成本
        /// </summary>
        public const string CB = "CB";

        /// <summary>
        /// 损益
        /// </summary>
        public const string PL = "PL";

        /// <summary>
        /// 表外
        /// </summary>
        public const string BW = "BW";

        /// <summary>
        /// A budget category code, like the two-letter codes above.
        /// </summary>
        public const string YS = "YS"; // 预算

        /// <summary>
        /// 国际表外 Fsystem中存储的独立账户体系id
        /// </summary>
        public const string FY = "FY";

        /// <summary>
        /// 利得 Fsystem中存储的独立账户体系id
        /// </summary>
        public const string LD = "LD";

        /// <summary>
        /// 损失 Fsystem中存储的独立账户体系id
        /// </summary>
        public const string SY = "SY";

        /// <summary>
        /// 最终损益 Fsystem中存储的独立账户体系id
        /// </summary>
        public const string ZSY = "ZSY";

        /// <summary>
        /// 临时
        /// </summary>
        public const string LS = "LS";

        /// <summary>
        /// 跨期
        /// </summary>
        public const string CQ = "CQ";

        /// <summary>
        /// PI科目表类型
        /// </summary>
        public const string PI = "PI";

        /// <summary>
        /// PK科目表类型
        /// </summary>
        public const string PK = "PK";

        /// <summary>
        /// PR性质
        /// </summary>
        public const string PR = "PR";
    }
}
