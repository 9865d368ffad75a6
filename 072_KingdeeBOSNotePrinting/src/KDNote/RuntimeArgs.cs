/*
 * Holds the inputs for generating one page model: the runtime model, template resources, variant
 * listener, position, total pages and group page-number data. It also holds the print info and the
 * paper-saving listener that EconomizeGenerator reads and assigns. GetPrintInfo must run after
 * PageModel is set.
 */
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Browser;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.KDNote
{
    /// <summary>
    /// 执行时的参数
    /// </summary>
    public class RuntimeArgs
    {
        #region 成员变量

        #region 打印参数
        public RuntimeModel PageModel;

        private int _totalPage;

        public int TotalPage { get=>_totalPage; set => _totalPage = value; }

        public StaticResource TemplateResource;

        public VariantListener VarListener;

        public int CurrentPosition;

        /// <summary>
        /// 针对分组使用的数量字段
        /// </summary>
        public CustomPageNumParam PageNumParam { get=>_pageNumParam; set => _pageNumParam = value; }
        /// <summary>
        /// 打印信息
        /// </summary>
        private R1PrintInfo _printInfo;

        /// <summary>
        /// 省纸监听者
        /// </summary>
        private R1PrintPageProvider.EngineListener _economizeListener;

        private CustomPageNumParam _pageNumParam;

        #endregion
        #endregion


        #region 方法
        internal R1PrintInfo GetPrintInfo()
        {
            // The print info is recomputed from PageModel.ReportModel on every call and cached in
            // _printInfo. A null PageModel would throw here.
            this._printInfo = R1PrintModelHelper.GetPrintInfo(this.PageModel.ReportModel);
            return this._printInfo;
        }

        /// <summary>
        /// 省纸监听者
        /// </summary>
        internal R1PrintPageProvider.EngineListener EconomizeListener
        {
            // This stays null unless it is assigned. EconomizeGenerator.ExecutePage sets it before
            // each page is generated.
            get { return this._economizeListener; }
            set { this._economizeListener = value; }
        }
        #endregion
    }
}
