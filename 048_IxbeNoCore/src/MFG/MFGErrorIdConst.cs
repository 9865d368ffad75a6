/*
 * Builds and caches localized ErrorId objects for planning, manufacturing and outsourcing errors,
 * each found by a fixed id string. GetError forms a key from the id and the current thread
 * culture's LCID. On a cache miss it runs all three initializer groups, which create every known
 * entry for that culture in the shared dictionary, and then it looks up the key again. The nested
 * MFGErrorId, PLNErrorId and SUBErrorId classes expose these entries as static fields. Those
 * fields are set once, so each keeps the entry built for the culture of the thread that first
 * touched that nested class.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Threading;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 制造模块错误定义类
    /// </summary>
    public class MFGErrorIdConst
    {
        /// <summary>
        /// Shared by all threads and guarded by a lock on itself; entries are keyed by error id plus culture LCID,
        /// so each language keeps its own localized messages.
        /// </summary>
        static Dictionary<string, ErrorId> dctMfgErrorCache = new Dictionary<string, ErrorId>();
        /// <summary>
        /// 获取对应错误码的ErrorId
        /// </summary>
        /// <param name="errorid">错误标识Id</param>
        /// <returns></returns>
        public static ErrorId GetError(string errorid)
        {
            // Stays null when no initializer registers the requested id, and in that case GetError
            // returns null.
            ErrorId existError = null;
            // The culture is read on the calling thread. Two threads with different cultures
            // therefore build different keys for the same id, for example "id_2052" and "id_1033",
            // and each gets its own cached entry.
            int lcId = Thread.CurrentThread.CurrentCulture.LCID;
            // This format must match the one each initializer uses: the id, an underscore, then
            // the LCID. The dictionary compares keys by exact case, so an id must be passed in the
            // same case it was registered with. Some ids here are upper case and some lower case.
            string strKey = string.Format("{0}_{1}", errorid, lcId);
            // The lock covers the check, the full rebuild and the retry. Concurrent callers
            // therefore never read the dictionary while an initializer is writing to it.
            lock (dctMfgErrorCache)
            {
            // On a miss, every initializer runs, not just the one that owns this id. The first
            // call for a culture fills all entries for that culture, so later calls for any known
            // id hit the cache without rebuilding.
            if (!dctMfgErrorCache.TryGetValue(strKey, out existError))
            {
                // 初始化计划子系统错误码
                InitPlnSubSysErrorId();
                // 初始化制造子系统通用错误码
                InitMFGErrorId();
                // 初始化委外子系统错误码
                InitSUBErrorId();
                // Second lookup after the rebuild. It finds the entry only if one of the
                // initializers registered this exact id for the current LCID; otherwise existError
                // stays null.
                dctMfgErrorCache.TryGetValue(strKey, out existError);
            }
            }
            // Returns the cached instance itself, so all callers that ask for the same id under
            // the same culture share one ErrorId object.
            return existError;
        }

        #region 计划子系统错误码
        #region 计划子系统错误码初始化
        /// <summary>
        /// 初始化计划子系统错误码
        /// </summary>
        private static void InitPlnSubSysErrorId()
        {
            // MRP模块错误码初始化
            InitMrpModelErrorId();
        }

        /// <summary>
        /// 初始化MRP模块错误Id
        /// </summary>
        private static void InitMrpModelErrorId()
        {
            // 当前语言版本
            int lcId = Thread.CurrentThread.CurrentCulture.LCID;
            // Each key repeats GetError's id_LCID format, and the ErrorId is constructed with that
            // same key. The indexer assignment replaces any existing entry, so a rebuild caused by
            // a miss on another id overwrites this entry with a new instance.
            string strKey1 = string.Format("{0}_{1}", "985DE649-37FE-4241-8FB5-54C62DFB0FB9", lcId);
            // 物料低位码信息不存在！
            dctMfgErrorCache[strKey1] = new ErrorId(strKey1)
            {
                Code = "KD-MFG-PLN-MRP-000001",
                Message = ResManager.LoadKDString("低位码信息不存在！",
                             "002405030021162",
                             SubSystemType.SCP),

                // 请使用低位码计算功能重新进行低位码运算！
                HelperText = ResManager.LoadKDString("请使用低位码计算功能重新进行低位码运算！",
                             "002405030021163",
                             SubSystemType.SCP)
            };

            // HelperText is passed through string.Format with Environment.NewLine as {0}, which
            // puts each numbered hint on its own line. The same pattern recurs in the other
            // two-hint entries below.
            string strKey2 = string.Format("{0}_{1}", "81733B36-B586-408E-8323-2293C8522C7C", lcId);
            // MRP计算开始时参数选项初始化失败！
            dctMfgErrorCache[strKey2] = new ErrorId(strKey2)
            {
                Code = "KD-MFG-PLN-MRP-000002",
                Message = ResManager.LoadKDString("MRP参数选项初始化失败！",
                             "002405030021164",
                             SubSystemType.SCP),

                // 1、请检查当前MRP计算数据对象是否为空？
                // 2、请检查当前计划方案是否已被删除？
                HelperText = string.Format(
                             ResManager.LoadKDString("1、请检查当前MRP计算数据对象是否为空？{0}2、请检查当前计划方案是否已被删除？",
                             "002405030023484",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            // Message and HelperText are loaded through ResManager while the same thread culture
            // that formed the key is still in effect, because the initializers run inside
            // GetError's call on that thread.
            string strKey3 = string.Format("{0}_{1}", "E5387474-BA1D-4D2C-917B-15906C93136C", lcId);
            // MRP计算数据产生校验错误！
            dctMfgErrorCache[strKey3] = new ErrorId(strKey3)
            {
                Code = "KD-MFG-PLN-MRP-000003",
                Message = ResManager.LoadKDString("MRP计算数据产生校验错误！",
                             "002405030021166",
                             SubSystemType.SCP),

                // 1、计划截止日期是否已经小于了系统日期？
                // 2、请检查当前计划方案是否已被删除或处于不可用状态？
                HelperText = string.Format(
                             ResManager.LoadKDString("1、计划截止日期是否已经小于了系统日期？{0}2、请检查当前计划方案是否已被删除或处于不可用状态？",
                             "002405030023485",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            // Single-hint entry, so HelperText is loaded directly with no string.Format. Like
            // every entry, it is recreated on each rebuild. A caller still holding the earlier
            // instance keeps that old object rather than seeing the new one.
            string strKey4 = string.Format("{0}_{1}", "064C2321-B715-4E26-AA5D-9F1B5B197243", lcId);
            // 低位码运算产生错误！
            dctMfgErrorCache[strKey4] = new ErrorId(strKey4)
            {
                Code = "KD-MFG-PLN-MRP-000004",
                Message = ResManager.LoadKDString("低位码运算产生错误！",
                             "002405030021168",
                             SubSystemType.SCP),

                // 请单独执行低位码运算生成详细错误信息,然后根据错误信息进行数据修正？
                HelperText = ResManager.LoadKDString("请单独执行低位码运算生成详细错误信息,然后根据错误信息进行数据修正？",
                             "002405030021169",
                             SubSystemType.SCP)
            };

            // Switching culture and calling GetError again creates a separate entry under the new
            // LCID rather than updating this one. Each language's copy lives side by side in the
            // dictionary.
            string strKey5 = string.Format("{0}_{1}", "859BED36-DB7D-455B-A419-7DE0D9102FA5", lcId);
            // 计划方案不存在！
            dctMfgErrorCache[strKey5] = new ErrorId(strKey5)
            {
                Code = "KD-MFG-PLN-MRP-000005",
                Message = ResManager.LoadKDString("计划方案不存在！",
                             "002405030021170",
                             SubSystemType.SCP),

                // 1、请检查计划方案是否已经录入！
                // 2、请检查计划方案是否被禁用或删除！
                HelperText = string.Format(
                             ResManager.LoadKDString("1、请检查计划方案是否已经录入！{0}2、请检查计划方案是否被禁用或删除！",
                             "002405030023486",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            // Only HelperText is formatted here. The Message keeps its {0} placeholder open, so
            // whoever uses this entry must supply the value when formatting it.
            string strKey6 = string.Format("{0}_{1}", "032D0059-4D19-4D3E-A6A2-8EF5291F80E2", lcId);
            // 低位码更新失败！
            dctMfgErrorCache[strKey6] = new ErrorId(strKey6)
            {
                Code = "KD-MFG-PLN-MRP-000006",
                Message = ResManager.LoadKDString("编码为【{0}】的物料低位码更新失败！",
                             "002405030021172",
                             SubSystemType.SCP),

                // 1、此物料可能未进行过低位码运算，请重新使用低位码计算功能来消除此错误
                // 2、也可以修改计划方案里的其它参数：勾选“计算前自动维护低位码”！
                HelperText = string.Format(
                             ResManager.LoadKDString("1、此物料可能未进行过低位码运算，请重新使用低位码计算功能来消除此错误{0}2、也可以修改计划方案里的其它参数：勾选“计算前自动维护低位码”！",
                             "002405030023487",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            string strKey7 = string.Format("{0}_{1}", "7E399186-19AE-42E5-BC49-1D7BB3F62944", lcId);
            // 获取物料范围失败:没有取到任何有效的物料信息！
            dctMfgErrorCache[strKey7] = new ErrorId(strKey7)
            {
                Code = "KD-MFG-PLN-MRP-000007",
                Message = ResManager.LoadKDString("获取物料范围失败:没有取到任何有效的物料信息！",
                             "002405030021174",
                             SubSystemType.SCP),

                // 1、可能是选单信息与计划方案的过滤条件冲突（确认物料的计划策略正确、方案上的供需组织信息与物料使用组织匹配）!
                // 2、可能是直接使用模拟单据来跑计划的，请在模拟计算前先保存单据！
                HelperText = string.Format(
                             ResManager.LoadKDString("1、可能是选单信息与计划方案的过滤条件冲突（确认物料的计划策略正确、方案上的供需组织信息与物料使用组织匹配）!{0}2、可能是直接使用模拟单据来跑计划的，请在模拟计算前先保存单据！",
                             "002405030023488",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            // Another two-hint entry using the NewLine pattern. The resource ids passed to
            // LoadKDString are distinct from the error ids that form the cache key.
            string strKey8 = string.Format("{0}_{1}", "AAC65096-0281-46D5-AACB-016370A39588", lcId);
            // 找不到有效的MRP算法模型
            dctMfgErrorCache[strKey8] = new ErrorId(strKey8)
            {
                Code = "KD-MFG-PLN-MRP-000008",
                Message = ResManager.LoadKDString("找不到有效的MRP算法模型！",
                             "002405030021176",
                             SubSystemType.SCP),

                // 1、可能是系统预置的算法模型数据损坏或被修改导致(不能修改系统预置算法模型编码)!
                // 2、如果是第三方调用算法,请检查是否自己指定算法模型,若未指定将采用系统内置模型！
                HelperText = string.Format(
                             ResManager.LoadKDString("1、可能是系统预置的算法模型数据损坏或被修改导致(不能修改系统预置算法模型编码)!{0}2、如果是第三方调用算法,请检查是否自己指定算法模型,若未指定将采用系统内置模型！",
                             "002405030023489",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            // Message leaves {0} open and is loaded under SubSystemType.SM, while HelperText is
            // loaded under SubSystemType.SCP. HelperText holds one hint and is not run through
            // string.Format.
            string strKey9 = string.Format("{0}_{1}", "1B4771D9-8A6C-400E-8916-0B5F1BDEAE1B", lcId);
            // MRP运算已终止！
            dctMfgErrorCache[strKey9] = new ErrorId(strKey9)
            {
                Code = "KD-MFG-PLN-MRP-000009",
                Message = ResManager.LoadKDString("MRP运算已终止！{0}",
                             "0151515153522000029621",
                             SubSystemType.SM),

                // 1、可以通过查看MRP日志得到堆栈信息，并把信息提交给软件供应商技术支持要员进行分析！
                HelperText = ResManager.LoadKDString("1、可以通过查看MRP日志得到堆栈信息，并把信息提交给软件供应商技术支持要员进行分析！",
                             "002405030021179",
                             SubSystemType.SCP),
            };

            // The message ends with a line break followed by {0}. When that placeholder is filled,
            // the supplied text appears on a new line after the heading sentence.
            string strKey10 = string.Format("{0}_{1}", "1963439C-1C9A-460B-A66E-153AE2356B4D", lcId);
            // 当前运算的物料范围与其它一个或多个MRP运算任务的物料范围有冲突！
            dctMfgErrorCache[strKey10] = new ErrorId(strKey10)
            {
                Code = "KD-MFG-PLN-MRP-000010",
                Message = ResManager.LoadKDString("当前运算的物料范围与其它一个或多个MRP运算任务的物料范围有冲突,冲突物料信息如下:\r\n{0}",
                             "002405030021180",
                             SubSystemType.SCP),

                // 1、请等待其它MRP运算任务结束后再重新运算！
                // 2、也可以调整你当前运算方案及需求信息避免物料冲突后再算!
                HelperText = string.Format(
                             ResManager.LoadKDString("1、请等待其它MRP运算任务结束后再重新运算！{0}2、也可以调整你当前运算方案及需求信息避免物料冲突后再算!",
                             "002405030023490",
                             SubSystemType.SCP),
                             Environment.NewLine)
            };

            // Last planning entry built here; Message carries {0} for the material.
            string strKey11 = string.Format("{0}_{1}", "7AB58242-1D22-4D7D-8531-57F88CADE130", lcId);
            // BOM中定义的物料：【{0}】已被反审核或被禁用！
            dctMfgErrorCache[strKey11] = new ErrorId(strKey11)
            {
                Code = "KD-MFG-PLN-MRP-000011",
                Message = ResManager.LoadKDString("BOM中定义的物料：【{0}】已被反审核或被禁用！",
                             "002405030029023",
                             SubSystemType.SCP),

                // 请重新审核或启用该物料！
                HelperText = ResManager.LoadKDString("请重新审核或启用该物料！",
                             "002405030029024",
                             SubSystemType.SCP),
            };
        }
        #endregion // 计划子系统错误码初始化
        #endregion // 计划子系统错误码

        #region 制造子系统错误码
        /// <summary>
        /// 初始化生产子系统错误码
        /// </summary>
        private static void InitMFGErrorId()
        {
            // 当前语言版本
            int lcId = Thread.CurrentThread.CurrentCulture.LCID;
            // Message uses {0}, while HelperText uses {1}. Formatting HelperText therefore needs
            // at least two arguments, with its value in the second position; with fewer,
            // string.Format throws a FormatException.
            string strKey1 = string.Format("{0}_{1}", "ecb612f3-390b-4292-80e7-846090175a9f", lcId);
            // {0}为空！
            dctMfgErrorCache[strKey1] = new ErrorId(strKey1)
            {
                Code = "KD-MFG-COM-000001",
                Message = ResManager.LoadKDString("{0}为空！",
                             "002405030021154",
                             SubSystemType.SCP),

                // 请先录入{1}的内容！
                HelperText = ResManager.LoadKDString("请先录入{1}的内容！",
                             "002405030021155",
                             SubSystemType.SCP)
            };

            // Message and HelperText both use {0}, so the same single argument fills either text.
            string strKey2 = string.Format("{0}_{1}", "977faf59-1dbb-400d-adde-9db5d91f192d", lcId);
            // {0}单据类型特征参数为空！
            dctMfgErrorCache[strKey2] = new ErrorId(strKey2)
            {
                Code = "KD-MFG-COM-000002",
                Message = ResManager.LoadKDString("{0}单据类型特征参数为空！",
                             "002405030021156",
                             SubSystemType.SCP),

                // 请检查{0}单据类型是否存在,或是否被禁用！
                HelperText = ResManager.LoadKDString("请检查{0}单据类型是否存在,或是否被禁用！",
                             "002405030021157",
                             SubSystemType.SCP)
            };

            string strKey3 = string.Format("{0}_{1}", "b14af1ac-3c2d-4335-b271-cd914a9361fd", lcId);
            // {0}单据类型特征参数未设置默认倒冲领料单据类型！
            dctMfgErrorCache[strKey3] = new ErrorId(strKey3)
            {
                Code = "KD-MFG-COM-000003",
                Message = ResManager.LoadKDString("{0}单据类型特征参数未设置默认倒冲领料单据类型！",
                             "002405030021158",
                             SubSystemType.SCP),

                // 请设置{0}单据类型参数:默认倒冲领料单据类型！
                HelperText = ResManager.LoadKDString("请设置{0}单据类型参数:默认倒冲领料单据类型！",
                             "002405030021159",
                             SubSystemType.SCP)
            };

            // HelperText holds both numbered hints in one resource string with no newline
            // placeholder, so it is loaded and stored as is.
            string strKey4 = string.Format("{0}_{1}", "56617eb9-2c19-4c10-9103-1dcbcbf78996", lcId);
            // 未找到生产订单子项物料与库存页签物料相匹配！
            dctMfgErrorCache[strKey4] = new ErrorId(strKey4)
            {
                Code = "KD-MFG-COM-000004",
                Message = ResManager.LoadKDString("未找到生产订单子项物料与库存页签物料相匹配！",
                             "002405030021160",
                             SubSystemType.SCP),

                // 1.请修改选择的库存物料或生产订单！2.勾选参数【交互式倒冲物料参与分摊】以扩大库存物料的匹配范围。
                HelperText = ResManager.LoadKDString("1.请修改选择的库存物料或生产订单！2.勾选参数【交互式倒冲物料参与分摊】以扩大库存物料的匹配范围。",
                             "002405030027799",
                             SubSystemType.SCP)
            };

            // Same pattern as the previous entry, but for outsourcing orders. Its id is upper
            // case, unlike the rest of this group, and GetError must receive it in that case, as
            // SUBCVANoEntryError does.
            string strKey5 = string.Format("{0}_{1}", "6684B0DE-3922-4421-BBAB-5E136AF9021D", lcId);
            // 未找到委外订单子项物料与库存页签物料相匹配！
            dctMfgErrorCache[strKey5] = new ErrorId(strKey5)
            {
                Code = "KD-MFG-COM-000005",
                Message = ResManager.LoadKDString("未找到委外订单子项物料与库存页签物料相匹配！",
                             "002405000005350",
                             SubSystemType.SCP),

                // 1.请修改选择的库存物料或委外订单！2.勾选参数【交互式倒冲物料参与分摊】以扩大库存物料的匹配范围。
                HelperText = ResManager.LoadKDString("1.请修改选择的库存物料或委外订单！2.勾选参数【交互式倒冲物料参与分摊】以扩大库存物料的匹配范围。",
                             "002405000005351",
                             SubSystemType.SCP)
            };
        }
        #endregion // 制造子系统错误码

        #region 委外子系统错误码
        /// <summary>
        /// 初始化委外子系统错误码
        /// </summary>
        private static void InitSUBErrorId()
        {
            // Only one outsourcing group exists, so this simply calls the return-material
            // initializer.
            InitSubReqErrorId();
        }

        /// <summary>
        /// 退料错误Id
        /// </summary>
        private static void InitSubReqErrorId()
        {
            // 当前语言版本
            int lcId = Thread.CurrentThread.CurrentCulture.LCID;
            // Sole entry of the outsourcing group. Its key uses the same id_LCID form, so
            // SUBErrorId.BFReturnMtrlNoPicked finds it when the nested class is first accessed.
            string strKey1 = string.Format("{0}_{1}", "f27fedc3-d21e-4b8f-85da-a2db24ea0249", lcId);
            // 没有可退料的领料单！
            dctMfgErrorCache[strKey1] = new ErrorId(strKey1)
            {
                Code = "KD-MFG-SUB-BF-000001",
                Message = ResManager.LoadKDString("没有可退料的领料单！",
                             "002405030023491",
                             SubSystemType.SCP),

                HelperText = "请检查1、对应的领料单是否生成且已审核！2、倒冲平台是否手工关闭了倒冲领料！"
            };
        }
        #endregion // 委外子系统错误码

        #region 制造子系统错误码
        /// <summary>
        /// 生产子系统错误码对象集合
        /// </summary>
        public class MFGErrorId
        {
            #region 通用错误Id定义
            /// <summary>
            /// 没有对应的界面参数字段错误Id
            /// </summary>
            public static ErrorId PreFieldInvalidError = MFGErrorIdConst
                     .GetError("ecb612f3-390b-4292-80e7-846090175a9f");

            /// <summary>
            /// 没有设置对于单据类型特征参数错误Id
            /// </summary>
            public static ErrorId WithoutBillTypeError = MFGErrorIdConst
                     .GetError("977faf59-1dbb-400d-adde-9db5d91f192d");

            /// <summary>
            /// 交互式倒冲所选单据类型没有设置倒冲对应单据类型参数
            /// </summary>
            public static ErrorId BackFlushBillTypeError = MFGErrorIdConst
                     .GetError("b14af1ac-3c2d-4335-b271-cd914a9361fd");

            /// <summary>
            /// 交互式倒冲库存物料没有对应的商品分录
            /// </summary>
            public static ErrorId CVANoEntryError = MFGErrorIdConst
                     .GetError("56617eb9-2c19-4c10-9103-1dcbcbf78996");

            /// <summary>
            /// 委外交互式倒冲库存物料没有对应的商品分录
            /// </summary>
            public static ErrorId SUBCVANoEntryError = MFGErrorIdConst
                     .GetError("6684B0DE-3922-4421-BBAB-5E136AF9021D");
            #endregion  // 通用错误Id定义
        }
        #endregion // 制造子系统错误码

        #region 计划子系统错误码
        /// <summary>
        /// 计划子系统错误码对象集合
        /// </summary>
        public class PLNErrorId
        {
            #region MRP模块错误Id
            /// <summary>
            /// 低位码信息不存在错误Id
            /// </summary>
            public static ErrorId LLCNotExistError = MFGErrorIdConst
                     .GetError("985DE649-37FE-4241-8FB5-54C62DFB0FB9");

            /// <summary>
            /// MRP计算开始时参数选项初始化失败错误Id
            /// </summary>
            public static ErrorId MrpCalcOptionInitError = MFGErrorIdConst
                     .GetError("81733B36-B586-408E-8323-2293C8522C7C");

            /// <summary>
            /// MRP计算数据产生校验错误Id
            /// </summary>
            public static ErrorId MrpDataValidationError = MFGErrorIdConst
                     .GetError("E5387474-BA1D-4D2C-917B-15906C93136C");

            /// <summary>
            /// 低位码运算产生错误Id
            /// </summary>
            public static ErrorId MrpLLCNestedError = MFGErrorIdConst
                     .GetError("064C2321-B715-4E26-AA5D-9F1B5B197243");

            /// <summary>
            /// 计划方案不存在错误Id
            /// </summary>
            public static ErrorId PlanSchemeNotExistError = MFGErrorIdConst
                     .GetError("859BED36-DB7D-455B-A419-7DE0D9102FA5");

            /// <summary>
            /// 更新物料低位码异常错误Id
            /// </summary>
            public static ErrorId LLCNotFoundError = MFGErrorIdConst
                     .GetError("032D0059-4D19-4D3E-A6A2-8EF5291F80E2");

            /// <summary>
            /// 获取物料范围失败:没有取到任何有效的物料信息错误Id
            /// </summary>
            public static ErrorId MaterialNotFoundError = MFGErrorIdConst
                     .GetError("7E399186-19AE-42E5-BC49-1D7BB3F62944");

            /// <summary>
            /// 找不到有效的MRP算法模型错误Id
            /// </summary>
            public static ErrorId MrpModelNotFoundError = MFGErrorIdConst
                     .GetError("AAC65096-0281-46D5-AACB-016370A39588");

            /// <summary>
            /// MRP运算已终止！
            /// </summary>
            public static ErrorId MrpUnknownError = MFGErrorIdConst
                     .GetError("1B4771D9-8A6C-400E-8916-0B5F1BDEAE1B");

            /// <summary>
            /// 当前运算的物料范围与其它一个或多个MRP运算任务的物料范围有冲突！
            /// </summary>
            public static ErrorId MrpConflictError = MFGErrorIdConst
                     .GetError("1963439C-1C9A-460B-A66E-153AE2356B4D");

            /// <summary>
            /// 当前运算的物料范围与其它一个或多个MRP运算任务的物料范围有冲突！
            /// </summary>
            public static ErrorId MrpConflictPointError = MFGErrorIdConst
                     .GetError("8E651595-755D-435D-9F16-BCCECCEE3B33");

            /// <summary>
            /// 物料已被反审核或被禁用！
            /// </summary>
            public static ErrorId MrpMtrlInvalidError = MFGErrorIdConst
                     .GetError("7AB58242-1D22-4D7D-8531-57F88CADE130");
            #endregion
        }
        #endregion

        #region 委外子系统错误码
        /// <summary>
        /// 委外子系统错误码对象集合
        /// </summary>
        public class SUBErrorId
        {
            #region 退料错误Id属性
            /// <summary>
            /// 没有可退料的领料单错误Id
            /// </summary>
            public static ErrorId BFReturnMtrlNoPicked = MFGErrorIdConst
                     .GetError("f27fedc3-d21e-4b8f-85da-a2db24ea0249");
            #endregion
        }
        #endregion // 委外子系统错误码
    }
}
