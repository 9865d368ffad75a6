/*
 * Defines the bill-form search result and a class-based enum of the bill form kinds that search
 * knows. SearchBillFormSummary adds a form id, icon, title and key/value field list to
 * SearchSummary. SearchBillFormTypeEnum lists four kinds with their form number, entity number and
 * a base-data flag, and offers lookups by name or number plus helpers that classify a search type
 * string.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 搜索单据搜索结果
    /// </summary>
    [Serializable()]
    public class SearchBillFormSummary : SearchSummary
    {
        /// <summary>
        /// Unlike the menu and help summaries, this constructor leaves type unset, so it stays null
        /// until a caller assigns Type.
        /// </summary>
        public SearchBillFormSummary()
        {
        }

        private string billFormId;

        private string icon;

        private string title;

        /// <summary>
        /// Each Entry holds a key and a string value; the list is null until set.
        /// </summary>
        private IList<Entry<string, string>> fields;

        public override string ToString()
        {
            return "{billFormId=" + billFormId + ", icon=" + icon + ", title=" + title + ", fields=" + fields + "}";
        }


        /// <summary>
        /// 单据标识
        /// </summary>
        [JsonProperty("billFormId")]
        public virtual string BillFormId
        {
            get { return billFormId; }
            set { billFormId = value; }
        }


        /// <summary>
        /// 图标所在的地址
        /// </summary>
        [JsonProperty("icon")]
        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }


        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public virtual string Title
        {
            get { return title; }
            set { title = value; }
        }


        /// <summary>
        /// 搜索结果中的字段,如果是字典型属性,值应为id值
        /// </summary>
        [JsonProperty("fields")]
        public IList<Entry<string, string>> Fields
        {
            get { return fields; }
            set { fields = value; }
        }


    }


    /// <summary>
    /// Field initializers build each of the four instances in declaration order, giving ordinals 0
    /// to 3. Number and EntityNumber are identical for every instance, and Basedata is true only
    /// for User and Org.
    /// </summary>
    public sealed class SearchBillFormTypeEnum
    {
        public static readonly SearchBillFormTypeEnum User = new SearchBillFormTypeEnum("User", InnerEnum.User, "SEC_User", "SEC_User", true);
        public static readonly SearchBillFormTypeEnum Org = new SearchBillFormTypeEnum("Org", InnerEnum.Org, "ORG_Organizations", "ORG_Organizations", true);
        public static readonly SearchBillFormTypeEnum Voucher = new SearchBillFormTypeEnum("Voucher", InnerEnum.Voucher, "GL_VOUCHER", "GL_VOUCHER", false);

        public static readonly SearchBillFormTypeEnum TripReimburseBill = new SearchBillFormTypeEnum("TripReimburseBill", InnerEnum.TripReimburseBill, "ER_ExpReimbursement", "ER_ExpReimbursement", false);

        /// <summary>
        /// Created before the static constructor, which then adds the four instances in declaration
        /// order.
        /// </summary>
        private static readonly IList<SearchBillFormTypeEnum> valueList = new List<SearchBillFormTypeEnum>();

        static SearchBillFormTypeEnum()
        {
            valueList.Add(User);
            valueList.Add(Org);
            valueList.Add(Voucher);
            valueList.Add(TripReimburseBill);
        }

        public readonly InnerEnum innerEnumValue;
        private readonly string nameValue;
        private readonly int ordinalValue;
        /// <summary>
        /// Still at 0 when the first instance is built, and advances once per constructor call.
        /// </summary>
        private static int nextOrdinal = 0;

        private string number;
        private string entityNumber;
        private bool basedata;

        private SearchBillFormTypeEnum(string name, InnerEnum innerEnum, string number, string entityNumber, bool basedata)
        {
            this.number = number;
            this.entityNumber = entityNumber;
            this.basedata = basedata;

            nameValue = name;
            ordinalValue = nextOrdinal++;
            innerEnumValue = innerEnum;
        }

        /// <summary>
        /// Matches names through StringUtils.EqualsIgnoreCase and returns null when nothing
        /// matches, unlike valueOf, which compares exactly and throws.
        /// </summary>
        public static SearchBillFormTypeEnum fromName(string name)
        {
            foreach (SearchBillFormTypeEnum item in values())
            {
                if (StringUtils.EqualsIgnoreCase(item.nameValue, name))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no form number matches, including for a null argument, because
        /// string.Equals with a comparison type returns false for null. fromNumber("gl_voucher")
        /// finds Voucher because the comparison ignores case.
        /// </summary>
        public static SearchBillFormTypeEnum fromNumber(string number)
        {
            foreach (SearchBillFormTypeEnum item in values())
            {
                if (item.Number.Equals(number, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        public string Number
        {
            get
            {
                return number;
            }
        }

        public string EntityNumber
        {
            get { return entityNumber; }
        }

        public bool Basedata
        {
            get { return basedata; }
        }

        /// <summary>
        /// Loads a localized caption from the resource manager for each instance; the final branch
        /// throws KDException for any instance not compared above.
        /// </summary>
        public string Desc
        {
            get
            {
                if (this == User)
                {
                    return Resource.ResManager.LoadKDString("用户", "00221621030031956", Resource.SubSystemType.FIN);
                }
                else if (this == Org)
                {
                    return Resource.ResManager.LoadKDString("组织机构", "00221621030031957", Resource.SubSystemType.FIN);
                }
                else if (this == Voucher)
                {
                    return Resource.ResManager.LoadKDString("凭证", "00221621030031958", Resource.SubSystemType.FIN);
                }
                else if (this == TripReimburseBill)
                {
                    return Resource.ResManager.LoadKDString("费用报销单", "00221621030031959", Resource.SubSystemType.FIN);
                }
                else
                {
                    throw new KDException("", Resource.ResManager.LoadKDString("未知的搜索类型", "00221621030031960", Resource.SubSystemType.FIN));
                }
            }
        }

        public enum InnerEnum
        {
            User,
            Org,
            Voucher,
            TripReimburseBill
        }

        /// <summary>
        /// Returns the shared list itself, so fromName and fromNumber walk the same four instances
        /// in ordinal order.
        /// </summary>
        public static IList<SearchBillFormTypeEnum> values()
        {
            return valueList;
        }

        public int ordinal()
        {
            return ordinalValue;
        }

        public override string ToString()
        {
            return nameValue;
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively; an unknown name throws ArgumentException
        /// carrying that name.
        /// </summary>
        public static SearchBillFormTypeEnum valueOf(string name)
        {
            foreach (SearchBillFormTypeEnum enumInstance in SearchBillFormTypeEnum.valueList)
            {
                if (enumInstance.nameValue == name)
                {
                    return enumInstance;
                }
            }
            throw new System.ArgumentException(name);
        }


        /// <summary>
        /// Treats "all", or a blank name as judged by ObjectUtils.IsNullOrEmptyOrWhiteSpace, as a
        /// request spanning every type; any other name, such as "GL_VOUCHER", gives false.
        /// </summary>
        public static bool IsAllType(string name)
        {
            if (StringUtils.EqualsIgnoreCase(name, "all") || ObjectUtils.IsNullOrEmptyOrWhiteSpace(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false only for "help" and "appmenu"; every other string, such as "all" or any
        /// form number, counts as all-or-form.
        /// </summary>
        public static bool IsAllOrFormType(string name)
        {
            if (StringUtils.EqualsIgnoreCase(name, "help") || StringUtils.EqualsIgnoreCase(name, "appmenu"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

}
