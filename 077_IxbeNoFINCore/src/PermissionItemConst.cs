namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Permission and licence keys for finance operations, compared as exact strings. Several names
    /// share one value, for example CNUnEndInit and FIN_UNINITIALIZE, or StartHS and HS_Enable, so
    /// they grant the same right. Changing one value changes every name that repeats it.
    /// </summary>
    public class PermissionItemConst
    {
        /// <summary>
        /// 审核
        /// </summary>
        public const string audit = "47afe3d45bc84016b416a1206e121d45";

        /// <summary>
        /// 反审核操作
        /// </summary>
        public const string cancel = "c237d3ce33594899bcbf697563eeb4e2";

        /// <summary>
        /// 检查操作
        /// </summary>
        public const string check = "a6e08b7dfffc41c89b632ae472bff4df";

        /// <summary>
        /// 关闭操作
        /// </summary>
        public const string close = "d09da0cfa98e41a8ae07f904f639b527";

        /// <summary>
        /// 锁定操作
        /// </summary>
        public const string LockAccount = "1046d14017fd45dbaff9b1fe4affe0c6";

        /// <summary>
        /// 关账操作
        /// </summary>
        public const string ClosingAccpunt = "e92fc2cf27eb43e7b287cd0e4cc44954";

        /// <summary>
        /// 复制操作
        /// </summary>
        public const string copy = "5aca03ef63434e8cbc85c7c5a6f182b5";

        /// <summary>
        /// 生成凭证操作
        /// </summary>
        public const string createvoucher = "48410dfa6fec49aea0dc37acc5d7f74a";

        /// <summary>
        /// 删除操作
        /// </summary>
        public const string delete = "24f64c0dbfa945f78a6be123197a63f5";

        /// <summary>
        /// 禁用操作
        /// </summary>
        public const string disable = "2c45dcba62b4438c9aedcf0a715a4e26";

        /// <summary>
        /// 启用操作
        /// </summary>
        public const string enable = "9e304c9893744573b4e3708e99e14877";

        /// <summary>
        /// 反初始化或反结束初始化
        /// </summary>
        public const string EndInitialize = "b9fdbd57c6c34bd49d9e668ce35418d2";

        /// <summary>
        /// 反初始化或反结束初始化权限Key
        /// </summary>
        public const string FIN_UNINITIALIZE = "e919c89baa4944ffa8a7ec96c4b5240e";

        /// <summary>
        /// 导出
        /// </summary>
        public const string export = "1ce1e2c39990476d900a34b07d664343";

        /// <summary>
        /// 导出权限
        /// </summary>
        public const string ExportData = "18e8eb1d439548fcb1f109fccf1b20d3";

        /// <summary>
        /// 查找操作
        /// </summary>
        public const string Find = "aee73c50a73b4c7c82deb2d80f5aab65";

        /// <summary>
        /// 冻结操作
        /// </summary>
        public const string Freeze = "27a5af531c5c4bd591f0337d59d67f67";

        /// <summary>
        /// 导入
        /// </summary>
        public const string import = "e74ced203de9497f84724e86b17fde13";

        /// <summary>
        /// 初始化操作
        /// </summary>
        public const string Initialize = "f2acda6ed19c47ae9a0b9edd6637d587";

        /// <summary>
        /// 修改操作
        /// </summary>
        public const string modify = "f323992d896745fbaab4a2717c79ce2e";

        /// <summary>
        /// 新增操作
        /// </summary>
        public const string NewObject = "fce8b1aca2144beeb3c6655eaf78bc34";

        /// <summary>
        /// 暂停操作
        /// </summary>
        public const string pause = "288a266b2e214c85b3f5229a7686e24a";

        /// <summary>
        /// 打印操作
        /// </summary>
        public const string print = "8dfa91ae26774d7ea46b29e29ecb3044";

        /// <summary>
        /// 下推操作
        /// </summary>
        public const string push = "f0cf4d45f8c943d795ec07f18b238781";

        /// <summary>
        /// 继续操作
        /// </summary>
        public const string resume = "36b84a02d10c4af4ae0893a1bcfc876d";

        /// <summary>
        /// 整单反关闭操作
        /// </summary>
        public const string rowunclose = "4fbb6315a3404f94ab9b32bf3710f927";

        /// <summary>
        /// 分享操作
        /// </summary>
        public const string share = "e795195e928e4f68a81658c1509d363e";

        /// <summary>
        /// 提交操作
        /// </summary>
        public const string submit = "dd4d4cb1f143409da5777ec417cff26b";

        /// <summary>
        /// 终止操作
        /// </summary>
        public const string terminate = "eb35b1470fb64fd4a9a53a58b9cf7182";

        /// <summary>
        /// 反审核操作
        /// </summary>
        public const string unaudit = "e4d6cdd9125a4ee5a32a4c27c12dadc9";

        /// <summary>
        /// 反作废操作
        /// </summary>
        public const string uncancel = "da707f85cea24e8cb2201aaca441c4ce";

        /// <summary>
        /// 反关闭操作
        /// </summary>
        public const string unclose = "2c7128dc442a41faa9eb76275f393a82";

        /// <summary>
        /// 反关账操作
        /// </summary>
        public const string UnClosingAccount = "273a64635b1a42299791b3e33d36f826";

        /// <summary>
        /// 反生效操作
        /// </summary>
        public const string UnEffective = "7bfd78f5cc574caf85e34cdcb2a05fe0";

        /// <summary>
        /// 反完工
        /// </summary>
        public const string UnFinishMO = "3B811090-49FA-4895-BD4C-CB1FC2686D1A";

        /// <summary>
        /// 解冻操作
        /// </summary>
        public const string Unfreeze = "63d19c871a2e44eb987c751461c40c1d";

        /// <summary>
        /// 反初始化操作
        /// </summary>
        public const string UnInitialize = "22567c63dcaf44648d3828d9773c2648";

        /// <summary>
        /// 核销管理, 应收应付专用, 反初始化
        /// </summary>
        public const string APARUnInitialize = "3d609f6910784ac88276b7b432346f15";

        /// <summary>
        /// This is an alias, not a separate key. It is always equal to EndInitialize, so both names
        /// check the same permission.
        /// </summary>
        public const string APAREndInitialize = EndInitialize;

        /// <summary>
        /// 解锁操作
        /// </summary>
        public const string unlock = "12d333e958124f479a5b468cb2036d71";

        /// <summary>
        /// 反终止操作
        /// </summary>
        public const string UnTerminate = "c93f98e08ef348da96d8210c122e6a9f";

        /// <summary>
        /// 上传操作
        /// </summary>
        public const string upload = "e48e2e1e5eb94f058306a5e88a8019ed";

        /// <summary>
        /// 审核权限Key
        /// </summary>
        public const string Verify = "59c5e82ba0344251b3a27d24f7627ea5";

        /// <summary>
        /// 反审核权限key
        /// </summary>
        public const string UnVerify = "70363e96f5a243f58ccd2b0a2564a75f";

        /// <summary>
        /// 核销操作
        /// </summary>
        public const string FIN_WriteOff = "5451afaa6cb274";

        /// <summary>
        /// 反核销操作
        /// </summary>
        public const string FIN_UnWriteOff = "548004c21749ea";

        /// <summary>
        /// 查看操作
        /// </summary>
        public const string view = "6e44119a58cb4a8e86f6c385e14a17ad";

        /// <summary>
        /// 反锁定操作
        /// </summary>
        public const string UnLockAccount = "4cc4dea42de6441ebeb21c509358d73d";

        /// <summary>
        /// 首期操作
        /// </summary>
        public const string StartDate = "9ebda704fe23422f8548c91be829c814";

        /// <summary>
        /// 反首期操作
        /// </summary>
        public const string FIN_UNSTARTDATE = "547684f5d08e94";

        /// <summary>
        /// 作废操作
        /// </summary>
        public const string CancelEnabled = "76cbb5d4bb3c4cd88f8797b2f6a67990";

        /// <summary>
        /// 银企接入-隔日获取
        /// </summary>
        public const string FIN_ReceiveFromBank = "54d8180082bf2f";

        /// <summary>
        /// 反关联操作
        /// </summary>
        public const string UnHook = "6eab20314d094b648cfc281b67fb7c05";

        /// <summary>
        /// 计算
        /// </summary>
        public const string Calculate = "8c58ee3c2a7f4de8a1bd481ce37f10a3";

        /// <summary>
        /// 保存
        /// </summary>
        public const string Save = "acb4d49528c343468103c43f4dfecda9";

        /// <summary>
        /// 启用
        /// </summary>
        public const string StartHS = "c09cacb5b2034c1a8f7b17264e94f657";

        /// <summary>
        /// 凭证过账
        /// </summary>
        public const string VoucherPost = "14e63e1dae8d494dbb30daec046517ba";

        /// <summary>
        /// 凭证反过账
        /// </summary>
        public const string VoucherUnPost = "48582ec5274043f0ad54b529776b7591";

        /// <summary>
        /// 出纳复核
        /// </summary>
        public const string CashierRecheck = "f76e8e25ef614914adee2d1ade38b3a4";

        /* 票据管理相关权限Key */
        /// <summary>
        /// 启用日期
        /// </summary>
        public const string StartCN = "d56cfe94ecaf4070a25f2a09e4b29f40";

        /// <summary>
        /// 结束初始化
        /// </summary>
        public const string CNEndInit = "eccea969b4db44f1b34c57762e6cca00";

        /// <summary>
        /// 反结束初始化
        /// </summary>
        public const string CNUnEndInit = "e919c89baa4944ffa8a7ec96c4b5240e";
        /// <summary>
        /// 银行未达账
        /// </summary>
        public const string cn_bankinitnotreach = "a543d534d9ae4f48b77757e93a126187";
        /// <summary>
        /// 企业未达账
        /// </summary>
        public const string cn_entinitnotreach = "ccf3269b11264ec48adc86eff46fb5ff";

        /// <summary>
        /// 盘点
        /// </summary>
        public const string FA_ReInventory = "f852399487734ddf8b12287363c03a67";
        /// <summary>
        /// 反操作
        /// </summary>
        public const string CN_StepBack = "a59cbfed76a4452c915c1fae325a14fd";
        /// <summary>
        /// 付款
        /// </summary>
        public const string CN_DuePay = "1884844ca0a2426c84142f673b927daa";
        /// <summary>
        /// 批量付款
        /// </summary>
        public const string CN_BatchDuePay = "59afb01dfcfd8f";
        /// <summary>
        /// 收款
        /// </summary>
        public const string CN_DueReceive = "187c33854c6342cda5030378236fcafe";
        /// <summary>
        /// 贴现
        /// </summary>
        public const string CN_Discount = "9035100d1a8b4c84871354c8ba7d9a19";
        /// <summary>
        /// 批量贴现
        /// </summary>
        public const string CN_BatchDiscount = "58607b9f962e8c";
        /// <summary>
        /// 批量收款
        /// </summary>
        public const string CN_BatchDueReceive = "5aa8e9c2a97868";
        /// <summary>
        /// 批量委托取款
        /// </summary>
        public const string CN_BatchTrusTeeShipReceive = "54b4d34838fd97";
        /// <summary>
        /// 批量取消委托取款
        /// </summary>
        public const string CN_BatchCancleTrusTeeShipReceive = "54b4d36438fd9a";
        /// <summary>
        /// 批量质押
        /// </summary>
        public const string CN_BatchSpledGe = "54b4d2c438fd91";
        /// <summary>
        /// 批量取消质押
        /// </summary>
        public const string CN_BatchCancleSpledGe = "54b4d32a38fd94";
        /// <summary>
        /// 批量兑付
        /// </summary>
        public const string CN_BatchWithdrawal = "5b07cd967c06d7";
        /// <summary>
        /// 批量取消兑付
        /// </summary>
        public const string CN_BatchCancleWithdrawal = "5b07cddc7c06da";
        /// <summary>
        /// 被背书
        /// </summary>
        public const string CN_EndorseReturn = "e52a97a07cd740ad88486e76b7041b43";
        /// <summary>
        /// 背书
        /// </summary>
        public const string CN_Endorse = "c7814bb9d67e41019002e7d794c810e8";
        /// <summary>
        /// 回款
        /// </summary>
        public const string CN_ReturnBill = "c4c55848db3143afa6fc4094aca32da7";
        /// <summary>
        /// 转融资
        /// </summary>
        public const string CN_Blend = "114cb49e05b44c788d681987f24bf6e1";
        /// <summary>
        /// 取消转融资
        /// </summary>
        public const string CN_CancleBlend = "84315ee528d448aabdbcf96540446525";

        /// <summary>
        /// 银行日记账录入
        /// </summary>
        public const string GL_Input = "a35b4caa56fc45bbbe2480769e551653";

        /// <summary>
        /// 反核算维度生效
        /// </summary>
        public const string HS_Disable = "1fd00d5546f04e9987e79caa656e2d85";

        /// <summary>
        /// 核算维度生效
        /// </summary>
        public const string HS_Enable = "c09cacb5b2034c1a8f7b17264e94f657";

        /// <summary>
        /// 票据分类定义
        /// </summary>
        public const string CN_ParValueDefine = "4ecc6d2bae5b4e9d90ed12e59e123798";

        /// <summary>
        /// 资产计提折旧
        /// </summary>
        public const string FA_DEPR = "37951259afb74104bfd242c849e3d7f0";

        /// <summary>
        /// 关账
        /// </summary>
        public const string FA_CLOSINGACCOUNT = "273a64635b1a42299791b3e33d36f826";

        /// <summary>
        /// 反关账
        /// </summary>
        public const string FA_UNCLOSINGACCOUNT = "e92fc2cf27eb43e7b287cd0e4cc44954";

        /// <summary>
        /// 生成发票
        /// </summary>
        public const string IV_CREATEIV = "56fcc154a058bf";

        /// <summary>
        /// 反核销
        /// </summary>
        public const string HS_ReWrite = "a4f3864bb9964ceba2e2f3075054c853";

        /// <summary>
        /// 生成凭证模块许可-核算模块
        /// </summary>
        public const string FIN_CREATEVOUCHER_HS = "CreateVoucher_HS";
        /// <summary>
        /// 生成凭证模块许可-应付模块
        /// </summary>
        public const string FIN_CREATEVOUCHER_AP = "CreateVoucher_AP";
        /// <summary>
        /// 生成凭证模块许可-现金管理
        /// </summary>
        public const string FIN_CREATEVOUCHER_CASH = "CreateVoucher_Cash";
        /// <summary>
        /// 生成凭证模块许可-固定资产
        /// </summary>
        public const string FIN_CREATEVOUCHER_FA = "CreateVoucher_FA";
        /// <summary>
        /// 生成凭证模块许可-存货核算
        /// </summary>
        public const string FIN_CREATEVOUCHER_IV = "CreateVoucher_IV";
        /// <summary>
        /// 生成凭证模块许可-应收模块
        /// </summary>
        public const string FIN_CREATEVOUCHER_AR = "CreateVoucher_AR";
        /// <summary>
        /// 生成凭证模块许可-薪资管理
        /// </summary>
        public const string FIN_CREATEVOUCHER_HR = "0f49f64f11554c92a0238993ec8264cb";
        /// <summary>
        /// 生成凭证模块许可-费用管理
        /// </summary>
        public const string FIN_CREATEVOUCHER_ER = "CreateVoucher_ER";
        /// <summary>
        /// 生成凭证模块许可-销售管理
        /// </summary>
        public const string FIN_CREATEVOUCHER_SC = "6431504593e28d2211e367afca8c9a38";
        /// <summary>
        /// 生成凭证模块许可-成本管理
        /// </summary>
        public const string FIN_CREATEVOUCHER_CB = "3c5f0de874334b2ebfecb6febeea409d";
        /// <summary>
        /// 生成凭证模块许可-事件描述态
        /// </summary>
        public const string FIN_CREATEVOUCHER_BD = "578f287c99e527";
        /// <summary>
        /// 生成凭证模块许可-账单云
        /// </summary>
        public const string FIN_CREATEVOUCHER_OCR = "59af45f463d1cd";

        /// <summary>
        /// 生成凭证模块许可-佣金
        /// </summary>
        public const string FIN_CREATEVOUCHER_ITC = "613b221c4f9057";

        /// <summary>
        /// 会计凭证查询模块许可-应付模块
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_AP = "23d70e1db8f048779d1db26a4cb305d4";
        /// <summary>
        /// 会计凭证查询模块许可-现金管理
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_CASH = "378fc63dfdd04607aa8067e4166ff596";
        /// <summary>
        /// 会计凭证查询模块许可-固定资产
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_FA = "37c472e6688440caa7be35490f303147";
        /// <summary>
        /// 会计凭证查询模块许可-核算模块
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_HS = "3862fbc745814b96a49953e4d1f6f3bc";
        /// <summary>
        /// 会计凭证查询模块许可-应收模块
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_AR = "ac6abbd4fb16424aa2f39475f80fee32";
        /// <summary>
        /// 会计凭证查询模块许可-存货核算
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_IV = "b9561d7373f9468ba14722176a30d7d1";
        /// <summary>
        /// 会计凭证查询模块许可-薪资管理
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_HR = "e6728929c20e44c8aab733409a9c1091";
        /// <summary>
        /// 会计凭证查询模块许可-资金管理
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_CB = "f6eeaa5b841e45d4b3ea11e19d8ae6ea";
        /// <summary>
        /// 会计凭证查询模块许可-费用管理
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_ER = "0050569440d0ba2d11e33d635c5ac838";
        /// <summary>
        /// 会计凭证查询模块许可-销售管理
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_SC = "6431504593e28d2211e367aff5314a80";
        /// <summary>
        /// 会计凭证查询模块许可-事件描述态
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_BD = "578f3c2799e536";

        /// <summary>
        /// 会计凭证查询模块许可-佣金
        /// </summary>
        public const string FIN_GLVOUCHERQUERY_ITC = "613eb7dafca210";

        /// <summary>
        /// 业务凭证查询模块许可-核算模块
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_HS = "2388a18b53c44f4f9c3104b7cfc9bb76";
        /// <summary>
        /// 业务凭证查询模块许可-应收模块
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_AR = "407f9da5a1f94ec4b2722812a4fcd620";
        /// <summary>
        /// 业务凭证查询模块许可-固定资产
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_FA = "452c2a5affdd46a992feea356417f601";
        /// <summary>
        /// 业务凭证查询模块许可-存货核算
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_IV = "cbb571ff522d40d0a7d6ea33c896d003";
        /// <summary>
        /// 业务凭证查询模块许可-现金管理
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_CASH = "d0c9b218e1f740d38402c00997e23839";
        /// <summary>
        /// 业务凭证查询模块许可-应付模块
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_AP = "e219f481a1bb4550bb1dd90a5946bccc";
        /// <summary>
        /// 业务凭证查询模块许可-薪资管理
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_HR = "a673ec01d1674d21a7fed4ae96e8a22b";
        /// <summary>
        /// 业务凭证查询模块许可-资金管理
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_CB = "c469154146a141b2af8638ccf5f2fb2f";
        /// <summary>
        /// 业务凭证查询模块许可-费用管理
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_ER = "0050569440d0ba2d11e33d6277043342";
        /// <summary>
        /// 业务凭证查询模块许可-销售管理
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_SC = "6431504593e28d2211e367b097608f2c";
        /// <summary>
        /// 业务凭证查询模块许可-事件描述态
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_BD = "578f3eeb99e53a";

        /// <summary>
        /// 业务凭证查询模块许可-佣金
        /// </summary>
        public const string FIN_BIZVOUCHERQUERY_ITC = "613eb696fca1fd";

        /// <summary>
        /// 凭证生成查询模块许可-资金管理
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_CB = "b5db2c89f7bb45d295a6e4a9f17838d0";
        /// <summary>
        /// 凭证生成查询模块许可-核算模块
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_HS = "12fafd8c7b94421590a501d6c7502c8d";
        /// <summary>
        /// 凭证生成查询模块许可-应付模块
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_AP = "4b772576a87949bd94d77effe60c68eb";
        /// <summary>
        /// 凭证生成查询模块许可-存货核算
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_IV = "6c2652193a9f4e1581f98e3eed76ca96";
        /// <summary>
        /// 凭证生成查询模块许可-现金管理
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_CASH = "75e55ba4aa254d6b826b78080a62d6da";
        /// <summary>
        /// 凭证生成查询模块许可-固定资产
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_FA = "cbef3826e5c44da9a1e09c36919fb614";
        /// <summary>
        /// 凭证生成查询模块许可-应收模块
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_AR = "dad658c8446242bbad4860a6e6238307";
        /// <summary>
        /// 凭证生成查询模块许可-薪资管理
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_HR = "b85d4f0569a948cfbac76443004145d2";
        /// <summary>
        /// 凭证生成查询模块许可-费用管理
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_ER = "0050569440d0ba2d11e33d613ca48a0d";
        /// <summary>
        /// 凭证生成查询模块许可-销售管理
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_SC = "6431504593e28d2211e367b083a57af6";
        /// <summary>
        /// 凭证生成查询模块许可-事件描述态
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_BD = "578f3ff099e53e";
        /// <summary>
        /// 凭证生成查询模块许可-佣金
        /// </summary>
        public const string FIN_VOUCHERCREATEQUERY_ITC = "613b22df4f905b";
        /// <summary>
        /// 批量填充现金流量项目按钮许可
        /// </summary>
        public const string FIN_BULKFILLCASHFLOW = "5f98e4092671ee";

        /// <summary>
        /// 统收支银企对账，银行对账单内部往来入账
        /// </summary>
        public const string FIN_INNERCLEAR = "b522d20bd40243b3b878b3b3ec202072";
        /// <summary>
        /// 统收支银企对账，银行对账单内部往来反入账
        /// </summary>
        public const string FIN_INNERUNCLEAR = "39580e6007a7478ab3142ef89ba3fd3a";

        /// <summary>
        /// 应收模块凭证生成按钮
        /// </summary>
        public const string FIN_VOUCHERGENERATE = "e8aae40da78845cfb232e5f9ae999d29";

        /// <summary>
        /// 现金管理模块查看详情按钮
        /// </summary>
        public const string FIN_VIEWDETAIL = "eb1de2053cda4ac1aef8d164bc7dc152";
        /// <summary>
        /// 银行对账单-提交银行按钮
        /// </summary>
        public const string FIN_SUBMITBANK_WB = "79d69c5c3b41464fbcc36759f651e147";
        /// <summary>
        /// 银行对账单-取消提交银行按钮
        /// </summary>
        public const string FIN_CANCELBANK_WB = "0bfb1355911b4b9fbc63500d72664f39";
        /// <summary>
        /// 银行对账单-银行回单分析按钮
        /// </summary>
        public const string FIN_SYNCHRONISMBANK_WB = "af9180f39766448b961cbb162e7fd35a";
        /// <summary>
        /// 银行对账单-下载电子回单按钮
        /// </summary>
        public const string FIN_DOWNLOADELECT_WB = "cf1c8ff0040c4bf4a8248993a728a3a4";
        /// <summary>
        /// 银行对账单-下载回单按钮
        /// </summary>
        public const string FIN_DOWNLOADRECEIPT_WB = "61c18bf2e88485";
        /// <summary>
        /// 批量打印银行回单
        /// </summary>
        public const string FIN_BatchPrintReceipt_WB = "6243ce4c85e29c";
        /// <summary>
        /// 银行存款收支余额查询
        /// </summary>
        public const string FIN_BankDepositBalanceQuery = "62c2ac78ac8b1f";
        /// <summary>
        /// 现金收支余额查询
        /// </summary>
        public const string FIN_CashBalanceQuery = "62fdea247566e2";
        /// <summary>
        /// 往来业务查询
        /// </summary>
        public const string FIN_InnerAccountQuery = "62fdea8c75672d";
        /// <summary>
        /// 新增成本范围
        /// </summary>
        public const string FIN_CR_NEWSCOPE = "74e9adb87d564cb782f8a446fd40e886";
        /// <summary>
        /// 编辑成本范围
        /// </summary>
        public const string FIN_CR_EDITSCOPE = "ae59fc88d8a94a6ab95ae34dbc016843";
        /// <summary>
        /// 删除成本范围
        /// </summary>
        public const string FIN_CR_DELETESCOPE = "d7c22b6f445f4154ae15a29cf14e7e28";

        /// <summary>
        /// 分摊 
        /// </summary>
        public const string DISTRIBUTE = "ae71a4d16d41448a89aeb042ce5e6875";
        /// <summary>
        /// 取消分摊
        /// </summary>
        public const string CANCLEDISTRIBUTE = "be642ef970a947ceac9306e07d1dd20c";
        /// <summary>
        /// 重新计算
        /// </summary>
        public const string RECALCULATE = "01b67851faf94533bae4689fdbe31d9b";

        /// <summary>
        /// 新增利润中心
        /// </summary>
        public const string FIN_CR_NEWPROFITCENTER = "005056944814a22411e320f503f38a9b";
        /// <summary>
        /// 编辑利润中心
        /// </summary>
        public const string FIN_CR_EDITPROFITCENTER = "005056944814a22411e320f5bad8c9ab";
        /// <summary>
        /// 删除利润中心
        /// </summary>
        public const string FIN_CR_DELETEPROFITCENTER = "005056944814a22411e320f5d9396807";
        /// <summary>
        /// 利润中心分摊
        /// </summary>
        public const string FIN_ALLOCPRO = "d540339060ff497abd266b6134f6fcd9";
        /// <summary>
        /// 利润中心结果查询
        /// </summary>
        public const string FIN_ALLOCRESULT = "4e80af25ec9c4686ae79e80562a993e8";

        /// <summary>
        /// 获取手续费授权
        /// </summary>
        public const string FIN_SYNCDATA = "005056943da8841611e32fddfd79eae9";

        /// <summary>
        /// 同步收支银企对账数据
        /// </summary>
        public const string FIN_BATCHIMPORT = "005056943da88c0311e3353bb8190670";

        /// <summary>
        /// 批量调整提现手续费
        /// </summary>
        public const string FIN_BATCHUPDATE = "005056943da88c0311e3353be7482d27";

        /// <summary>
        /// 价内税金额调整
        /// </summary>
        public const string FIN_MODIFYPRICE = "fcae0b7b677d4512bf1c4a737b2d734d";

        /// <summary>
        /// 打印电子发票
        /// </summary>
        public const string ER_PRINTECOVER = "57de512a8e607c";

        /// <summary>
        /// 查看影像
        /// </summary>
        public const string ER_VIEWIMAGE = "57de53418e60e7";

        /// <summary>
        /// 生成单据
        /// </summary>
        public const string ER_CreataApply = "59dec8eed12529";

        /// <summary>
        /// 新增单据
        /// </summary>
        public const string ER_NEWSBSF = "5b05007bc5d5e2";

        /// <summary>
        /// 生成单据列表
        /// </summary>
        public const string ER_SBSFLIST = "5b05069bc5d60d";

        /// <summary>
        /// 特殊核销
        /// </summary>
        public const string ER_SPEC = "5b98cf25e35283";

        /// <summary>
        /// 人工核销
        /// </summary>
        public const string ER_HAND = "5b98cde0e35280";

        /// <summary>
        /// 查看付款
        /// </summary>
        public const string ER_ViewPayment = "5bac3198fbfe3a";

        /// <summary>
        /// 按会计核算体系分配编码
        /// </summary>
        public const string FIN_VCHSEQ = "940635a7272c43f8b192715d2ed4641c";

        /// <summary>
        /// 查看凭证编码获取日志
        /// </summary>
        public const string FIN_VCHSEQLOG = "580f3c2abc4260";

        /* 辅助核算项目调拨 */
        /// <summary>
        /// 调拨权限
        /// </summary>
        public const string BOS_ALLOCATE = "b53a6f0e0fe549daa1458ca49576ed70";

        /// <summary>
        /// 取消调拨权限
        /// </summary>
        public const string BOS_CANCELALLOCATE = "6798a01b338c4f6689a469434d1e85d8";

        /// <summary>
        /// 获取成本分录权限
        /// </summary>
        public const string FIN_GETCOSTINFO = "589c0b1c46d6fd";

        /* 期末处理 */
        public const string FIN_PL = "4fe7815389374d6a9291be016e37e1df"; //盘亏损益结转
        /// <summary>
        /// The closing keys below are stored next to one another. FIN_PLEXE, FIN_EXCHANGEEXE,
        /// FIN_DepositEXE and FIN_AmoProEXE all hold one identical value, so granting any of them
        /// grants all four.
        /// </summary>
        public const string FIN_PLADJUST = "58f04fe3afaa3f"; //盘亏处理差异结转凭证
        public const string FIN_PLEXE = "9c58ad7223d2456d9d58f2b0977419ac"; //盘亏处理结转损益结转凭证执行
        public const string FIN_EXCHANGE = "32bca635dbe34ab49bba52def8e03309"; //期末调汇
        public const string FIN_EXCHANGEADJUST = "58f04fcaafaa3d"; //期末汇兑损益调整凭证
        public const string FIN_EXCHANGEEXE = "9c58ad7223d2456d9d58f2b0977419ac"; //期末汇兑损益调整凭证执行
        public const string FIN_DepositEXE = "9c58ad7223d2456d9d58f2b0977419ac"; //计提凭证执行
        public const string FIN_AutoTransferExe = "1bcec56440624d46b8741d1314e63519"; //自动结转执行
        public const string FIN_AmoProEXE = "9c58ad7223d2456d9d58f2b0977419ac"; //摊销
        /// <summary>
        /// Period-end keys are const, so callers in other assemblies keep the value they were
        /// compiled with until they are rebuilt.
        /// </summary>
        public const string FIN_BatchClear = "6279fbaffb7276";  //批量清账

        /* 固定资产 */
        public const string FIN_AM_START = "618cb8044ca3ee"; //启用
        /// <summary>
        /// FIN_AM_START and FIN_AM_UNSTART are a pair. Keep them distinct so that enabling and
        /// disabling can be granted separately.
        /// </summary>
        public const string FIN_AM_UNSTART = "618cb83f4ca3f0"; //反启用

        /// <summary>
        /// Unlike the const keys, this is a writable static field. It is read at runtime, and a
        /// reassignment anywhere changes it for every reader in the process.
        /// </summary>
        public static string CashFlowItem = "8b6aa7b883e849de81d4402ed0fbbd79";

        /// <summary>
        /// This is a writable static, like CashFlowItem, and is not fixed at compile time.
        /// </summary>
        public static string RedWriteOff = "f12caf230c6140bc8121da0a2eb7fba6";

        /// <summary>
        /// This is static readonly: it is set once at type initialisation and read at runtime, so
        /// it is not baked into callers the way a const is.
        /// </summary>
        public static readonly string FIN_GLTVOUCHER_SAVE = "05f54dd4d1ee4bdeab9c2c824f5a7fe1";
    }
}
