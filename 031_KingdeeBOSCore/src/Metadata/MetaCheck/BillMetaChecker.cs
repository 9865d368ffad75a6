/*
 * Checks bill form metadata and collects warnings and errors into one PropertyCheckResult. Check
 * is the entry point: it returns an empty result for anything that is not FormMetadata. Otherwise
 * it takes the form from BusinessInfo and runs a fixed sequence of private checks, each appending
 * rows to the same result object. The primary key, code rule and list object checks add Warning
 * rows through AddWarnMessage, while the group, organization, attachment menu and decimal checks
 * add Error rows directly. Every row is tied to the form and to info.Elements[0], so the business
 * info must hold at least one element.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 通用单据元数据校验器
    /// </summary>
    [Serializable]
    public class BillMetaChecker : IMetaCheckRule
    {
        /// <summary>
        /// Domain model ids this rule applies to, filled once in the constructor.
        /// </summary>
        private List<int> _fitDomainModelIds;
        public BillMetaChecker()
        {
            // The two ids are fixed here, and nothing else in the class changes the list.
            _fitDomainModelIds = new List<int>() { 100, 400 };
        }

        /// <summary>
        /// Returns the checker's own list instance, so a caller that adds or removes ids changes
        /// what this checker reports.
        /// </summary>
        public List<int> FitDomainModelIds
        {
            get
            {
                return _fitDomainModelIds;
            }
        }

		/// <summary>
		/// Runs every check in order against one shared result, so a single call can return several
		/// warnings and errors together; domainModel and isv are not read here.
		/// </summary>
		public PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv)
		{ 
            PropertyCheckResult checkResult = new PropertyCheckResult();
            // Metadata of any other type is not checked, and the caller gets an empty result
            // rather than an exception.
            var billMeta = meta as FormMetadata;
            if (billMeta == null)
            {
                return checkResult;
            }
            var form = billMeta.BusinessInfo.GetForm();

            // 检查单据主键
            CheckPKField(billMeta.BusinessInfo, form, checkResult);

            // 单据编号规则检查
            CheckBillNoRule(billMeta.BusinessInfo, form, checkResult);

            // 列表检查
			CheckListObject(billMeta.BusinessInfo, form, checkResult);

            //检查默认分组纬度是否只设置了一个
            CheckDefaultGroupCatalog(billMeta.BusinessInfo, form, checkResult);

            //主业务组织检查 
            CheckMainOrg(billMeta.BusinessInfo, form, checkResult);

            //组织业务关系对应组织检查
            CheckOrgBizRelField(billMeta.BusinessInfo, form, checkResult);

            // 附件菜单控制检查
            CheckAttachMenuStatus(billMeta.BusinessInfo, form, checkResult);

            //检查默认的分组字段是否被隐藏
            CheckGroupField(billMeta.BusinessInfo, form, checkResult);

            //检查字段的小数精度不能大于等于整体精度
            CheckDecimalField(billMeta.BusinessInfo, form, checkResult);

            // An empty result means no check found a problem.
            return checkResult;
        }

        /// <summary>
        /// 检查单据主键
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        private void CheckPKField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // 单据必须有主键字段
            var pkfield = form.PkFieldName;
            // A blank or whitespace-only primary key name only produces a warning, and the type
            // check below still runs.
            if (string.IsNullOrWhiteSpace(pkfield))
            {
                string message = ResManager.LoadKDString("请设置单据主键，用于构建单据头物理表格的主键字段", "002024030022629");
                string pro = "PkFieldName";
                string proname = ResManager.LoadKDString("主键字段名", "002024030022630");
                AddWarnMessage(form, info.Elements[0], pro, proname, message, checkResult);
            }
            
            // Independent of the name check, so a form with no key name and a STRING key type gets
            // two warning rows.
            if (form.PkFieldType == EnumPkFieldType.STRING)
            {
                string message = ResManager.LoadKDString("单据主键，建议设置为数值类型，可以节省存储空间", "002024030022631");
                string pro = "PkFieldType";
                string proname = ResManager.LoadKDString("主键字段类型", "002024030022632");
                AddWarnMessage(form, info.Elements[0], pro, proname, message, checkResult);
            }
        }

        /// <summary>
        /// 编码规则检查
        /// </summary>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        /// <param name="info"></param>
        private void CheckBillNoRule(BusinessInfo info,Form form, PropertyCheckResult checkResult)
        {
            // A missing bill code rule is only advised against, so the row is a warning.
            if (string.IsNullOrWhiteSpace(form.BillCodeRule))
            {
                string message = ResManager.LoadKDString("建议配置编码规则，节省录入的时间，并使编码连续易查", "002024030022633");
                string pro = "BillCodeRule";
                string proname = ResManager.LoadKDString("编码规则", "002024030022634");
                AddWarnMessage(form, info.Elements[0], pro, proname, message, checkResult);
            }
        }

        /// <summary>
        /// 列表检查
        /// </summary>
        /// <param name="form"></param>
        /// <param name="info"></param>
        /// <param name="checkResult"></param>
        private void CheckListObject(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Whitespace counts as missing, because IsNullOrWhiteSpace treats it the same as null
            // or empty.
            if (string.IsNullOrWhiteSpace(form.ListObject))
            {
                string message = ResManager.LoadKDString("请配置列表采用的界面，否则列表可能会显示错误；如果不了解如何配置，请保持默认值，而不是清空", "002024030022635");
                string pro = "ListObject";
                string proname = ResManager.LoadKDString("列表业务对象", "002024030022636");
                AddWarnMessage(form, info.Elements[0], pro, proname, message, checkResult);
            }
        }

		/// <summary>
		/// 用户参数设置检查
		/// </summary>
		/// <param name="form"></param>
		/// <param name="info"></param>
		/// <param name="checkResult"></param>
		private void CheckParameterObject(BusinessInfo info, Form form, PropertyCheckResult checkResult)
		{
			if(string.IsNullOrWhiteSpace(form.ParameterObjectId))
			{
				string message = ResManager.LoadKDString("请配置用户参数对象；如果不了解如何配置，请保持默认值，而不是清空", "002024030022637");
				string pro = "ParameterObjectId";
				string proname = ResManager.LoadKDString("用户参数对象","002024030022638");
				AddWarnMessage(form, info.Elements[0], pro, proname, message, checkResult);
			} 
		}

        /// <summary>
        /// 检查默认分组纬度
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        private void CheckDefaultGroupCatalog(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // The query is lazy: it is evaluated once by Count and again by the foreach, so both
            // passes see the same filtered fields.
            var fields = info.GetFieldList().Where(p => p is BaseDataField&& ((BaseDataField)p).DefaultGroupCatalog == EnumYesNo.YES).Select(p=>(BaseDataField)p);

            #region 默认的分组纬度检查 

            // For example, three base data fields marked as default group catalog give one error
            // row here, and each of them can still add its own row in the loop below.
            if (fields.Count() >= 2)
            {
                // The property key is used with the spelling shown.
                string pro = "DefalutGroupCatalog";
                string proname = ResManager.LoadKDString("默认分组纬度", "002024030034352");
                string message = ResManager.LoadKDString("只允许设置一个分组字段作为默认分组纬度，请重新设置！ ", "002024030034353"); 
                checkResult.Add(message, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), pro, proname, PropertyCheckResultRow.CheckResultType.Error);
            }

            foreach (BaseDataField field in fields)
            {
                // GroupField instances are exempt, so only other base data fields need
                // SupportGroup set to YES when they are the default group catalog.
                if (!(field is GroupField) && field.SupportGroup == EnumYesNo.NO)
                {
                    string pro = "DefalutGroupCatalog";
                    string proname = ResManager.LoadKDString("默认分组纬度", "002024030034352");
                    // The field name is prefixed with its entity name and a dash when the field
                    // belongs to an entity, so users can tell apart fields that share a name.
                    string message = string.Format(ResManager.LoadKDString("元素【{0}】已勾选【默认分组维度】属性，请勾选【支持分组】属性", "002024030036404"), (field.Entity != null ? field.Entity.Name.ToString() + "—" : "") + field.Name.ToString());
                    checkResult.Add(message, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), pro, proname, PropertyCheckResultRow.CheckResultType.Error);
                } 
            }

            #endregion
        }

        private void CheckGroupField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Collects group fields and base data fields that support grouping.
            var fields = info.GetFieldList().Where(f => f is GroupField || ((f is BaseDataField) && ((BaseDataField)f).SupportGroup == EnumYesNo.YES)).ToList();

            string key = "IsHidden";
            List<string> hidenGroups = new List<string>();

            // Within that list, only GroupField entries are tested; a field is reported when it is
            // the default group catalog and also hidden.
            foreach (var field in fields)
            {
                GroupField gpf = field as GroupField;
                if (gpf != null)
                {
                    if (gpf.DefaultGroupCatalog == EnumYesNo.YES && gpf.IsHidden == true)
                    {
                        // Each entry is written as Name(Key) so the message names the exact field.
                        hidenGroups.Add($"{gpf.Name}({gpf.Key})");
                    }
                }
            }
            string msg;
            // All hidden default group fields go into one Error row, joined by a comma and a line
            // break.
            if (hidenGroups.Count > 0)
            {
                msg = string.Format(ResManager.LoadKDString("不能设置默认的分组字段隐藏，请重新设置！{0}", "002024000005172"), string.Join(",\r\n", hidenGroups.ToArray()));
                checkResult.Add(msg, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), key, key, PropertyCheckResultRow.CheckResultType.Error);
            }
        }

        private void CheckDecimalField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // The filter below compares exact runtime types, so a field is checked only when its
            // type is one of these five classes.
            List<Type> allowTypeList = new List<Type>() {
                typeof(DecimalField),
                typeof(PriceField),
                typeof(AmountField),
                typeof(QtyField),
                typeof(BaseQtyField)
            };

            // OfType keeps the elements typed as DecimalField for the precision and scale reads.
            var fields = info.GetFieldList().Where(f => allowTypeList.Contains(f.GetType())).OfType<DecimalField>().ToList();

            string key = "FieldScale";
            List<string> infoWrongList = new List<string>();

            foreach (var field in fields)
            {
                // Scale must be strictly below precision: precision 18 with scale 10 passes, while
                // precision 10 with scale 10 or scale 12 is reported.
                if (field.FieldPrecision <= field.FieldScale)
                {
                    infoWrongList.Add($"{field.Name}({field.Key})");
                }
            }
            string msg = ResManager.LoadKDString("字段的小数精度不能大于等于整体精度，请重新设置！{0}", "002024000005205");
            string showMsg;
            // Every offending field is listed in a single Error row, and no row is added when all
            // fields pass.
            if (infoWrongList.Count > 0)
            {
                showMsg = string.Format(msg, string.Join(",\r\n", infoWrongList.ToArray()));
                checkResult.Add(showMsg, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), key, key, PropertyCheckResultRow.CheckResultType.Error);
            }
        }

        /// <summary>
        /// 检查主业务组织
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        private void CheckMainOrg(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Collects every organization field marked as the main business organization, in field
            // list order.
            List<OrgField> orgfields = info.GetFieldList().Where(p => p is OrgField && ((OrgField)p).IsMainOrg == EnumYesNo.YES).Select(p => (OrgField)p).ToList();

            string key = "IsMainOrg";
            string proname = ResManager.LoadKDString("是否主业务组织", "002024030022641");
            // Two or more such fields produce one Error row that names all of them.
            if (orgfields != null && orgfields.Count > 1)
            {
                List<string> msg = new List<string>();
                foreach (OrgField field in orgfields)
                {
                    msg.Add($"{field.Name}({field.Key})");
                }

                // The heading and the field list are separated by a line break.
                string message = ResManager.LoadKDString("只允许设置一个组织为主业务组织，请重新设置！", "002024030032066") + "\r\n";
                message += string.Join(",\r\n", msg.ToArray());
                checkResult.Add(message, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), key, proname, PropertyCheckResultRow.CheckResultType.Error);
            }
            //主业务组织不允许设置到子单据头中
            var orgFields = orgfields.Where(a => a.Entity is SubHeadEntity).GroupBy(b => b.Entity);
            // This can fire even when only one main organization field exists, and also together
            // with the duplicate error above.
            if (orgFields.Count() > 0)
            {
                var infoOrgFieldEntityMsg = string.Join("\r\n", orgFields.Select(g => string.Format(ResManager.LoadKDString("子单据头“{0}”上的组织字段“{1}”，不允许设置为主业务组织。", "002024000008780"), $"{g.Key.Name}({g.Key.Key})", string.Join(",", g.Select(a => $"{a.Name}({a.Key})")))));
                checkResult.Add(infoOrgFieldEntityMsg, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), key, proname, PropertyCheckResultRow.CheckResultType.Error);
            }
        }

        /// <summary>
        /// 检查组织业务关系对应组织
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        private void CheckOrgBizRelField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Uses the same filter as CheckMainOrg, so it looks only at main business organization
            // fields.
            List<OrgField> orgfields = info.GetFieldList().Where(p => p is OrgField && ((OrgField)p).IsMainOrg == EnumYesNo.YES).Select(p => (OrgField)p).ToList();
            // With no main organization field, this check adds nothing.
            if (orgfields != null && orgfields.Count > 0)
            {
                #region 当组织设置为主业务组织时，组织业务关系对应组织需要为空 
                string key = "OrgBizRelField";
                string proname = ResManager.LoadKDString("组织业务关系对应组织", "002024030032068");

                List<string> msg = new List<string>();
                foreach (OrgField field in orgfields)
                {
                    // A main organization field must leave OrgBizRelField blank; any non-blank
                    // value adds the field to the message.
                    if (string.IsNullOrWhiteSpace(field.OrgBizRelField) == false)
                    {
                        msg.Add($"{field.Name}({field.Key})");
                    }
                }
                // All offending fields share one Error row, with the heading followed by one
                // Name(Key) entry per line.
                if (msg.Count > 0)
                {
                    string message = ResManager.LoadKDString("当组织设置为主业务组织时，组织业务关系对应组织应设置为空！", "002024030032067") + "\r\n";
                    message += string.Join(",\r\n", msg.ToArray());
                    checkResult.Add(message, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), key, proname, PropertyCheckResultRow.CheckResultType.Error); 
                }
                #endregion
            }
        }

        private void CheckAttachMenuStatus(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Forms without attachment menu control info, or with a blank control field, are
            // skipped entirely.
            var menuInfo = form.AttachmentMenuControlInfo;
            if (menuInfo != null)
            {
                string field = menuInfo.ControlField;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field) == false)
                {
                    // The configured key must resolve to a field in this business info; if the
                    // lookup returns null, an Error row names the missing key.
                    if (info.GetField(field) == null)
                    {
                        string key = "AttachmentMenuControlInfo";
                        string proname = ResManager.LoadKDString("附件菜单控制", "002024030034379");
                        string msg = string.Format(ResManager.LoadKDString("没有找到附件菜单控制对应的状态字段({0})，请重新设置！\r\n", "002024030034380"), field);
                        checkResult.Add(msg, form.Id, form.Name.ToString(), info.Elements[0].Key, info.Elements[0].Name.ToString(), key, proname, PropertyCheckResultRow.CheckResultType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Shared helper for the warning-level checks; it reports against the given element and
        /// always uses the Warning type.
        /// </summary>
        private void AddWarnMessage(Form form, Element el,string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
        {
            checkResult.Add(errMsg, form.Id, form.Name.ToString(), el.Key, el.Name.ToString(), propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
        }


    }
}
