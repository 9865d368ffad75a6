/*
 * Describes one data source of a report template. It holds the DefObj name and alias, a kind
 * (NodeType), filter and grouping settings, SQL parameter sources and a list of extension
 * parameters. The static factories build the two reserved sources, "context" and "report". CopyMe
 * gives the copy its own lists: parameter sources are copied through DataParameterSource.CopyMe
 * and extension parameters through Clone.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    public class DataExtend : DefObj
    {
        /// <summary>
        /// These are the reserved source names. AbstractR1DataManager matches the same words
        /// case-insensitively in GetObject, GetDataExtend and IsNameKeyWord.
        /// </summary>
        public const string ID_SYSTEM_PARAM = "context";
        public const string ID_REPORT_PARAM = "report";

        /// <summary>
        /// AbstractR1DataManager.GetAllDataExtends takes these as keys (through GetIncluded) to put
        /// the reserved sources in front. The keys are compared with ==, so the match is exact and
        /// case-sensitive.
        /// </summary>
        public const string TYPE_SYSTEM_PARAM = "param.context";
        public const string TYPE_REPORT_PARAM = "param.report";

        private const string P_INFO = "info";

        private IList _paramSources;
        private string _filterString;
        private int _groupStatType = 0;
        private List<string> _groupBy = new List<string>();
        private List<string> _groupFields = new List<string>();
        // 用于分组聚合功能设置计算分组依据条件
        public List<string> GroupBy { get => this._groupBy; set => this._groupBy = value; }

        public List<string> GroupFields { get => this._groupFields; set => this._groupFields = value; }
        private List<AbstractDataExtendParamter> paramterList = new List<AbstractDataExtendParamter>();
        /// <summary>
        /// This is a public field that defaults to MetaData, and the parameterless constructor
        /// keeps that default.
        /// </summary>
        public DataSourceType NodeType = DataSourceType.MetaData;

        public DataExtend()
            : base()
        {
        }

        public DataExtend(DataSourceType type)
        {
            NodeType = type;
        }

        public string FilterString
        {
            get { return _filterString; }
            set { _filterString = value; }
        }

        public int GroupStatType
        {
            get { return _groupStatType; }
            set { _groupStatType = value; }
        }

        /// <summary>
        /// 分组聚合过滤条件
        /// </summary>
        public string GroupFilter { get; set; }

        public string getInfo()
        {
            // The stored value is cast to string, so a non-string value under this key throws
            // InvalidCastException.
            return (String)GetProperties()[P_INFO];
        }

        public void setInfo(string info)
        {
            GetProperties().Add(P_INFO, info);
        }

        /// <summary>
        /// 数据源参数 用于SQL数据源
        /// </summary>
        public IList GetParamSources()
        {
            // The list is created lazily, and later calls return the same instance. That lets
            // callers add entries straight to the returned list.
            if (_paramSources == null)
            {
                _paramSources = new ArrayList();
            }
            return _paramSources;
        }

        public void SetParamSources(IList paramSources)
        {
            _paramSources = paramSources;
        }

        /// <summary>
        /// Two extends are equal only when their Names match under string ==, which is ordinal and
        /// case-sensitive.
        /// </summary>
        public bool Equals(Object obj)
        {
            if (obj is DataExtend)
            {
                return Name == ((DataExtend)obj).Name;
            }

            return false;
        }

        public DataExtend CopyMe()
        {
            // NodeType is assigned again after Copy(this), so the copy's kind matches this one
            // whatever Copy carries over.
            DataExtend target = new DataExtend(NodeType);
            target.Copy(this);
            target.NodeType = NodeType;

            IList paramSources = new ArrayList();

            // Each entry is cast to DataParameterSource, so any other element type throws
            // InvalidCastException. Count is read once, before the loop starts.
            for (int i = 0, ii = GetParamSources().Count; i < ii; i++)
            {
                DataParameterSource vcParamSource = (DataParameterSource)GetParamSources()[i];
                paramSources.Add(vcParamSource.CopyMe());
            }
            target.SetParamSources(paramSources);
            // Each extension parameter is cloned. A Clone result that is not an
            // AbstractDataExtendParamter becomes null through 'as' and is still added.
            foreach (AbstractDataExtendParamter para in this.paramterList)
            {
                AbstractDataExtendParamter cloneed = para.Clone() as AbstractDataExtendParamter;
                target.AddDataExtendParameter(cloneed);
            }
            return target;
        }

        #region 静态方法

        /// <summary>
        /// Each Parameter is turned into a DataParameterSource through DataParameterSource.Create.
        /// A null list gives null and an empty list gives an empty list. A non-Parameter element
        /// throws InvalidCastException.
        /// </summary>
        public static IList Params2ParamSources(IList param)
        {
            if (param == null)
            {
                return null;
            }

            IList paramSources = new ArrayList();
            foreach (Object obj in param)
            {
                Parameter varParam = (Parameter)obj;
                DataParameterSource varParamSource = DataParameterSource.Create(varParam);
                paramSources.Add(varParamSource);
            }
            return paramSources;
        }


        public static DataExtend CreateSysParamDataExt()
        {
            DataExtend ext = new DataExtend(DataSourceType.SystemParameter);
            ext.Name = ID_SYSTEM_PARAM;

            // Alias is a localized display string loaded by its resource key.
            ext.Alias = ResManager.LoadKDString("(系统变量)", "002024030006643", SubSystemType.BOS, new object[0]);

            return ext;
        }

        public static DataExtend CreateReportParamDataExt()
        {
            // This uses the same SystemParameter kind as the context source, so only Name and
            // Alias tell the two apart.
            DataExtend ext = new DataExtend(DataSourceType.SystemParameter);
            ext.Name = ID_REPORT_PARAM;

            ext.Alias = ResManager.LoadKDString("(报表参数)", "002024030006646", SubSystemType.BOS, new object[0]);
            return ext;
        }

        #endregion

        #region 实例方法

        public void AddDataExtendParameter(AbstractDataExtendParamter para)
        {
            // There is no duplicate check, so adding a second parameter of the same type keeps
            // both. DynamicFieldParamter.GetOrCreateDynamicFieldPara looks for an existing one
            // first.
            this.paramterList.Add(para);
        }

        public List<AbstractDataExtendParamter> GetParamterList()
        {
            // This returns the live list, not a copy, so changes made by callers affect this
            // extend.
            return this.paramterList;
        }



        #endregion

    }
}
