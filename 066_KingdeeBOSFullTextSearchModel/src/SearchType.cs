/*
 * Pairs a search type id and caption with its SearchTypeEnum value. The constructor sets all
 * three, and IsAllOrFormType sorts the enum into form-like types and the rest.
 */
using Newtonsoft.Json;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.FullTextSearch.Model
{
    public class SearchType
    {
        private string id;

        private string caption;

        private SearchTypeEnum _typeEnum;

        public SearchType(string id, string caption, SearchTypeEnum typeEnum)
        {
            this.id = id;
            this.caption = caption;
            this._typeEnum = typeEnum;
        }
        public override string ToString()
        {
            // Omits the type enum, so two types with equal id and caption print identically.
            return "{id=" + id + ", caption=" + caption + "}";
        }
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public SearchTypeEnum TypeEnum { get => _typeEnum; set => _typeEnum = value; }

        //是否是全部或单据或基础资料类型
        public bool IsAllOrFormType()
        {
            // True for All, BillForm and BaseForm. AppMenu, Help and any undefined enum value fall
            // through to false.
            if (_typeEnum == SearchTypeEnum.All ||
                    _typeEnum == SearchTypeEnum.BillForm ||
                    _typeEnum == SearchTypeEnum.BaseForm)
            {
                return true;
            }
            return false;
        }
    }
}
