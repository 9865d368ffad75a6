/*
 * Base class for manufacturing push business services. Its sealed DoAction records the current
 * business info and service definition before delegating to a per-row abstract DoAction. Its
 * sealed ValidateExpression evaluates the service's pre-condition against the row, or falls back
 * to the base check when none is set. The helpers locate the data row a field lives on relative to
 * the firing row, and walk a row up to its root bill object.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.App.ConvertService
{
    /// <summary>
    /// 生产领域导出类业务服务基类
    /// </summary>
    public abstract class AbstractMfgConvertService : AbstractPushBusinessService
    {
        #region 属性

        public BusinessInfo BusinessInfo { get; private set; }

        public FormBusinessService FormBusinessService { get; private set; }

        #endregion

        #region 方法

        public abstract void DoAction(ExtendedDataEntity dataEntity, Entity entity);

        /// <summary>
        /// Both properties are overwritten before every row, so the abstract DoAction always sees
        /// the values for the current call.
        /// </summary>
        public override sealed void DoAction(PushBusinessServiceArgs e)
        {
            base.DoAction(e);
            this.BusinessInfo = e.BusinessInfo;
            this.FormBusinessService = e.FormBusinessService;
            this.DoAction(e.DataEntity, e.Entity);
        }

        public override sealed bool ValidateExpression(PushBusinessServiceArgs e)
        {
            // A blank pre-condition defers to the base class.
            string preCondition = e.FormBusinessService.PreCondition;
            if (string.IsNullOrWhiteSpace(preCondition))
            {
                return base.ValidateExpression(e);
            }

            FunctionManage functonLib = this.GetFunctionLib(e.Context);
            return ConditionParser.VerifyExpression(e.DataEntity.DataEntity, e.BusinessInfo, e.Entity.Key, e.Context, preCondition, functonLib);
        }

        /// <summary>
        /// 源单中查询到指定字段所落点的数据实体
        /// </summary>
        protected DynamicObject FindFieldDataEntity(BusinessInfo info, ExtendedDataEntitySet dataEntitySet, ExtendedDataEntity fireDataEntity, Entity fireEntity, Field field)
        {
            // Cases in order: a field on the firing entity yields the firing row. A header or
            // sub-header field yields that entity's row at the same DataEntityIndex. Otherwise the
            // first child row or the parent row is used where the entities are directly related,
            // and any other pairing returns null.
            DynamicObject dataEntity = null;
            if (StringUtils.EqualsIgnoreCase(field.EntityKey, fireEntity.Key))
            {
                dataEntity = fireDataEntity.DataEntity;
            }
            else if (field.Entity is HeadEntity || field.Entity is SubHeadEntity)
            {
                dataEntity = dataEntitySet.FindByEntityKey(field.EntityKey)[fireDataEntity.DataEntityIndex].DataEntity;
            }
            else
            {
                if ((fireEntity is HeadEntity || fireEntity is SubHeadEntity) && field.Entity is EntryEntity)
                {
                    // For a header-fired row, the data of info's first entity at the same index is
                    // read, and the first row of the field's entry collection is taken.
                    DynamicObject rowData = dataEntitySet.FindByEntityKey(info.Entrys[0].Key)[fireDataEntity.DataEntityIndex].DataEntity;
                    var rows = rowData[field.Entity.EntryName] as DynamicObjectCollection;
                    if (rows != null && rows.Count > 0)
                    {
                        dataEntity = rows[0];
                    }
                }
                else if (fireEntity is EntryEntity && field.Entity is SubEntryEntity && (field.Entity as SubEntryEntity).ParentEntityKey.EqualsIgnoreCase(fireEntity.Key))
                {
                    // An entry-fired row reads its own child collection for a sub-entry field and
                    // takes the first row.
                    var rows = fireDataEntity.DataEntity[field.Entity.EntryName] as DynamicObjectCollection;
                    if (rows != null && rows.Count > 0)
                    {
                        dataEntity = rows[0];
                    }
                }
                else if (fireEntity is SubEntryEntity && (fireEntity as SubEntryEntity).ParentEntityKey.EqualsIgnoreCase(field.EntityKey))
                {
                    // A sub-entry row reaches its parent entry's field through its Parent object.
                    dataEntity = fireDataEntity.DataEntity.Parent as DynamicObject;
                }
            }
            return dataEntity;
        }

        /// <summary>
        /// 获取本请求的函数库
        /// </summary>
        protected FunctionManage GetFunctionLib(Context ctx)
        {
            return AppServiceContext.GetFunctionLib(ctx);
        }

        /// <summary>
        /// 获取单据数据包实体
        /// </summary>
        protected virtual DynamicObject GetBillDataObject(DynamicObject dataEntity)
        {
            // Climbs Parent links until one is null, returning the topmost object, such as
            // sub-entry row to entry row to bill header; a Parent that is not a DynamicObject ends
            // the walk with null.
            DynamicObject billRow = dataEntity;
            do
            {
                if (billRow.Parent == null)
                {
                    break;
                }
                billRow = billRow.Parent as DynamicObject;
            }
            while (billRow != null);
            return billRow;
        }

        #endregion
    }
}
