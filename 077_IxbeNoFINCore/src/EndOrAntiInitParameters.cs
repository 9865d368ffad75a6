/*
 * Carries the settings for ending or reversing initialization on an account book or an
 * organization. OrgOrBookLogo chooses which one applies, and FiledTips and FiledKey translate it
 * into a localized description template and a parameter key. IsEndInitial and OrgOrBookLogo clamp
 * out-of-range values on read. Category never returns null.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 结账或反结账处理中的相关参数
    /// </summary>
    [Serializable]
    public class EndOrAntiInitParameters
    {
        private string _Category;
        private int _IsEndInitial;
        /// <summary>
        /// Values 1, 2 and 3 select the book, organization, and
        /// organization-plus-system-plus-policy forms. FiledTips and FiledKey read this field
        /// directly, not through the clamping getter.
        /// </summary>
        private int _OrgOrBookLogo;
        private Boolean _IsContinue;

        /// <summary>
        /// 权限描述的字段
        /// </summary>
        public string FiledTips
        {
            get
            {
                // Any value outside 1–3, including the default 0, falls to the default branch,
                // which returns the same template as case 1. Case 3 takes three placeholders; the
                // others take one.
                switch (_OrgOrBookLogo)
                {
                    case 1:
                        return ResManager.LoadKDString("账簿{0}", "003195000009471", SubSystemType.FIN);
                    case 2:
                        return ResManager.LoadKDString("组织{0}", "003195000009472", SubSystemType.FIN);
                    case 3:
                        return ResManager.LoadKDString("组织{0}核算体系{1}会计政策{2}", "003195000009473", SubSystemType.FIN);
                    default:
                        return ResManager.LoadKDString("账簿{0}", "003195000009471", SubSystemType.FIN);
                }
            }
        }

        /// <summary>
        /// 权限描述对应的更新参数Key
        /// </summary>
        public string FiledKey
        {
            get
            {
                // Only case 2 yields "FOrgID". Cases 1 and 3 and every out-of-range value yield
                // "FAccountBookId".
                switch (_OrgOrBookLogo)
                {
                    case 1:
                        return "FAccountBookId";
                    case 2:
                        return "FOrgID";
                    case 3:
                        return "FAccountBookId";
                    default:
                        return "FAccountBookId";
                }
            }
        }

        /// <summary>
        /// 操作类别
        /// </summary>
        public string Category
        {
            get
            {
                // A null Category is replaced by "" and stored, so later reads return the same
                // empty string.
                if (this._Category == null)
                {
                    this._Category = "";
                }
                return this._Category;
            }
            set { this._Category = value; }
        }

        /// <summary>
        /// 当前账簿/组织动态对象
        /// </summary>
        public DynamicObject lOrgOrBook { get; set; }
        public int IsEndInitial
        {
            get
            {
                // Only 1 or 2 are valid. Anything else, including the unset 0, is stored back as 1
                // when read.
                if (_IsEndInitial < 1 || _IsEndInitial > 2)
                {
                    _IsEndInitial = 1;
                }
                return _IsEndInitial;
            }
            set { this._IsEndInitial = value; }
        }
        /// <summary>
        /// 来源于账簿或者组织的标识
        /// </summary>
        public int OrgOrBookLogo
        {
            get
            {
                // Out-of-range values, including 0, are written back as 1 on read. This matches
                // the default branches of FiledTips and FiledKey.
                if (_OrgOrBookLogo < 1 || _OrgOrBookLogo > 3)
                {
                    _OrgOrBookLogo = 1;
                }
                return _OrgOrBookLogo;
            }
            set { this._OrgOrBookLogo = value; }
        }
        /// <summary>
        /// 扩展使用
        /// </summary>
        public Boolean IsContinue
        {
            get { return this._IsContinue; }
            set { this._IsContinue = value; }
        }
        public DynamicObject AcctgSys { get; set; }
        public DynamicObject AcctPolicy { get; set; }


    }
}
