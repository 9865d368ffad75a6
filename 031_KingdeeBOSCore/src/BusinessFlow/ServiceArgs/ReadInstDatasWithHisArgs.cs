/*
 * Request object for reading instance data, chosen in one of three ways: by form id, entity key
 * and ids, by table number and ids, or by table number and the name of a temporary table holding
 * ids. Each constructor turns on the three read flags for amounts, entries and instances. Only the
 * form-id constructor sets SearchByFormId, and its setter is private, so an object built any other
 * way keeps it false and no outside caller can change it.
 */
using System;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 读取实例数据的服务参数
    /// </summary>
    [Serializable]
    public class ReadInstDatasWithHisArgs
    {
        public ReadInstDatasWithHisArgs(string formId, string entityKey, long[] entityIds)
        {
            // This is the only place SearchByFormId is assigned, so it is true exactly when this
            // constructor was used.
            SearchByFormId = true;
            FormId = formId;
            EntityKey = entityKey;
            EntityIds = entityIds;
            IsGetAmount = true;
            IsGetEntry = true;
            IsGetInst = true;
            // Set false explicitly here; the other two constructors leave it at its default, which
            // is also false.
            OnlyAmountScheme = false;
        }

        public ReadInstDatasWithHisArgs(string tableNumber, long[] entityIds)
        {
            // On this path FormId and EntityKey stay null and only the table number and id array
            // are given.
            TableNumber = tableNumber;
            EntityIds = entityIds;
            IsGetAmount = true;
            IsGetEntry = true;
            IsGetInst = true;
        }
        /// <summary>
        /// Ids arrive through a temporary table name instead of an array, so EntityIds stays null
        /// on this path.
        /// </summary>
        public ReadInstDatasWithHisArgs(string tableNumber, string idsTempTableName)
        {
            TableNumber = tableNumber;
            IdsTempTableName = idsTempTableName;
            IsGetAmount = true;
            IsGetEntry = true;
            IsGetInst = true;
        }
        /// <summary>
        /// 单据对象ID
        /// 业务流程服务提供该参数的入口，其它场景可以使用
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据分录标识KEY
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 是否根据单据对象ID去查询
        /// </summary>
        public bool SearchByFormId { get; private set; }

        /// <summary>
        /// 表编号
        /// </summary>
        public string TableNumber { get; set; }

        /// <summary>
        /// 单据实体ID或者分录实体ID，如果设置了TableNumber则忽略这个参数
        /// 对应的单据数据在目标数据ID临时表，第一个字段是单据ID多组织查看时有多行，第二个字段是分录ID非分录可拉可不拉
        /// 已生成的单据或分录用InitIdTempTableNameFromSelectedRows或InitTableIdsTempTableNameByTableNumber
        /// 准备生成的用IdTempTablePrepareBuilder先获取分录ID再赋值给ReadEntityDataArgs.IdTempTableName，单据ID只填分录的不填单据的，多组织查看的单据可以在KeyEntityId的基础上加一个工厂查询从所有主库中找同名的保证找到
        /// 请阅读ERP流程引擎或BOS流程引擎框架对象（分录）与流程关系手册
        /// </summary>
        public long[] EntityIds { get; set; }

        /// <summary>
        ///  对应的单据数据在目标数据ID临时表，第一个字段是单据ID多组织查看时有多行，第二个字段是分录ID非分录可拉可不拉
        ///  已生成的单据或分录用IdTempTableBuilder的InitIdTempTableNameFromSelectedRows或InitTableIdsTempTableNameByTableNumber
        ///  准备生成的用IdTempTablePrepareBuilder先获取分录ID再赋值给ReadEntityDataArgs.IdTempTableName，单据ID只填分录的不填单据的，多组织查看的单据可以在KeyEntityId的基础上加一个工厂查询从所有主库中找同名的保证找到
        ///  请阅读ERP流程引擎或BOS流程引擎框架对象（分录）与流程关系手册
        /// </summary>
        public string IdsTempTableName { get; set; }
        /// <summary>
        /// 读取审批数据
        /// </summary>
        public bool IsGetAmount { get; set; }

        /// <summary>
        /// 读取分录数据
        /// </summary>
        public bool IsGetEntry { get; set; }

        /// <summary>
        /// 读取实例数据
        /// </summary>
        public bool IsGetInst { get; set; }

        /// <summary>
        /// 生成人功能可以独立使用、兼独立使用的服务、集团总部台账汇总表使用
        /// 独立使用时不使用流程或仅用到流程设计检验，使用三个空字符串类型的参数TmpTableInst, TmpTableEntry, TmpTableAmount
        /// 传入特殊的表名接收对象，三个字段依次是FID,FEntityID,FAmount Float
        /// 整理到业务工作流ReadInstanceAndReturnResult()的OnlyAmountScheme
        /// </summary>
        public bool OnlyAmountScheme { get; set; }
    }
}
