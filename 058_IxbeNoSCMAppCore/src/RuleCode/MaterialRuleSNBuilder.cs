/*
 * Builds the new serial-number record for a material-level coding rule. It starts from the base
 * object and fills the header fields from the generated number, the code model and the builder's
 * material id. It then attaches one sub-header row carrying the creator and modifier stamps, and
 * one organization row for the use organization.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.SCM.App.Core.RuleCode
{
    /// <summary>
    /// 物料级 - 条码序列号码表对象编码生成器
    /// </summary>
    internal class MaterialRuleSNBuilder: AbstractRuleObjectBuilder
    {
        protected override DynamicObject GetNewDynamicObject(DynamicObjectType dyType, string number, string codeModel, DateTime createDate, DateTime modifyDate)
        {
            DynamicObject obj = base.GetNewDynamicObject(dyType, number, codeModel, createDate, modifyDate);
            obj["Number"] = number;
            // Name holds the serial number itself, stored as a localized value under the current
            // user's locale.
            obj["Name"] = new LocaleValue(number, Context.UserLocale.LCID);
            obj["DocumentStatus"] = "A";
            obj["MaterialID_Id"] = MaterialMasterId;
            obj["ForbidStatus"] = "A";
            obj["Id"] = 0;
            obj["CodeModel"] = codeModel;
            #region//基础资料特殊值处理
            /*
             *  因为在BD_Serial单据头上有上述字段，如果在单据头进行修改，则其他字段都必须再设置，除非在SimpleMetaObject修改
                故暂时在此方法进行特殊处理。
                如果之后需要修改则改这里
            */
            Entity serialMasterOtherEntity = ObjectBusinessInfo.GetEntity("FSubHeadEntity");
            // Both child entities are looked up by key on the business info, so their row types
            // match the collections on the header object.
            Entity serialMasterOrgEntity = ObjectBusinessInfo.GetEntity("FOrgEntity");

            DynamicObject serialMasterOtherRow = new DynamicObject(serialMasterOtherEntity.DynamicObjectType);

            // Creator and modifier are both the current user, and the dates come straight from the
            // caller.
            serialMasterOtherRow["CreateDate"] = createDate;
            serialMasterOtherRow["CreatorId_Id"] = Context.UserId;
            serialMasterOtherRow["ModifierId_Id"] = Context.UserId;
            serialMasterOtherRow["ModifyDate"] = modifyDate;
            ((DynamicObjectCollection)obj["BD_SERIALMASTEROTHER"]).Add(serialMasterOtherRow);

            // Exactly one organization row is added, for UseOrgId, and StockStatus is a single
            // space rather than an empty string.
            DynamicObject serialMasterOrgRow = new DynamicObject(serialMasterOrgEntity.DynamicObjectType);
            serialMasterOrgRow["OrgId_Id"] = UseOrgId;
            serialMasterOrgRow["StockStatus"] = " ";

            ((DynamicObjectCollection)obj["BD_SERIALMASTERORG"]).Add(serialMasterOrgRow);

            #endregion

            return obj;
        }
    }
}
