/*
 * Keeps the current user's saved chart schemes for one form in memory and converts them to and
 * from editable ChartSchemeEntity objects. The constructor reads the chart-scheme form metadata
 * and then loads every scheme stored for the given form id and the context user into
 * chartSchemeList. Later calls read that list and update it. Load and LoadDefaultScheme turn a
 * stored ChartScheme into an entity by deserializing its Scheme text. SaveScheme goes the other
 * way through CollapseSchemeEntity, writes the result with BusinessDataServiceHelper and keeps the
 * list in step, and DeleteScheme removes a list entry only after the delete succeeds.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.ChartConfig;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 图表配置服务器端帮助类
    /// </summary>
    public class ChartConfigServiceHelper
    {
        /// <summary>
        /// Form whose schemes this instance manages; it is fixed at construction and used in every
        /// filter on FFormId.
        /// </summary>
        private string _formId;

        /// <summary>
        /// Dynamic type of the chart-scheme form, set by the constructor; it builds new empty
        /// scheme objects and drives LoadSingle.
        /// </summary>
        protected DynamicObjectType chartSchemeDynamicType;
        /// <summary>
        /// In-memory list of schemes for _formId and the current user; LoadSchemeList replaces it,
        /// and CollapseSchemeEntity, SaveScheme and DeleteScheme edit it in place.
        /// </summary>
        protected List<ChartScheme> chartSchemeList;
        /// <summary>
        /// Business info of the chart-scheme form, needed by BusinessDataServiceHelper.Delete in
        /// DeleteScheme.
        /// </summary>
        protected BusinessInfo chartSchemeBusinessInfo;

        /// <summary>
        /// 图表配置列表
        /// </summary>
        public List<ChartScheme> ChartSchemeList
        {
            get { return chartSchemeList; }
            set { chartSchemeList = value; }
        }

        public Context Context
        {
            get;
            protected set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="context"></param>
        public ChartConfigServiceHelper(Context context, string formID)
        {
            this.Context = context;
            this._formId = formID;
            if (chartSchemeDynamicType == null)
            {
                // Metadata comes from the form metadata cache, so the chart-scheme form
                // description must be available before any scheme can be loaded or created.
                FormMetadata metaData = FormMetaDataCache.GetCachedFormMetaData(context, FormIdConst.BOS_ChartScheme);
                this.chartSchemeBusinessInfo = metaData.BusinessInfo;
                this.chartSchemeDynamicType = chartSchemeBusinessInfo.GetDynamicObjectType();
            }
            // 获取已保存方案
            this.LoadSchemeList();
        }


        /// <summary>
        /// 默认布局方案
        /// </summary>
        /// <returns></returns>
        public ChartSchemeEntity LoadDefaultScheme()
        {
            // Reloads from the database only when the list is null or empty; a non-empty list is
            // used as it stands.
            if (chartSchemeList == null || (chartSchemeList != null && chartSchemeList.Count == 0))
            {
                this.LoadSchemeList();
            }
            // The default is the scheme with the lowest Seq; for example, Seq values 3, 1, 2 pick
            // the Seq 1 scheme. With no schemes FirstOrDefault gives null, and SetSchemeEntity
            // then returns null.
            return this.SetSchemeEntity(this.chartSchemeList.OrderBy(p => p.Seq).FirstOrDefault());
        }

        public ChartSchemeEntity Load(string schemeId)
        {
            //判断是否已加载为配置方案，如已加载直接返回
            ChartScheme chartScheme = this.GetChartSchemeById(schemeId);
            // Not in the list, so it is read by primary key from the database. If that also finds
            // nothing, an empty scheme of the chart-scheme type is wrapped instead, so this method
            // never returns null. A scheme read here is not added to the list.
            if (chartScheme == null)
            {
                DynamicObject obj = BusinessDataServiceHelper.LoadSingle(this.Context, schemeId, this.chartSchemeDynamicType);
                if (obj != null)
                {
                    chartScheme = new ChartScheme(obj);
                }
                else
                {
                    chartScheme = new ChartScheme(new DynamicObject(this.chartSchemeDynamicType));
                }
            }
            return this.SetSchemeEntity(chartScheme);
        }

        public bool IsExistsScheme(LocaleValue schemeName)
        {
            // Looks for a scheme with this name for the current user and form. Single quotes in
            // the name and form id are doubled so they stay inside the OQL string literals; UserId
            // is inserted unquoted.
            DynamicObject[] objs = BusinessDataServiceHelper.Load(this.Context, FormIdConst.BOS_ChartScheme, SelectorItemInfo.CreateItems("FName,FFormId,FUserID,FSeq"), OQLFilter.CreateHeadEntityFilter(string.Format("FName = '{0}' AND  FUserId = {1} AND FFormId = '{2}'", EscapeFilterValue(schemeName), this.Context.UserId, EscapeFilterValue(this._formId))));
            // Any match, including more than one, counts as existing.
            if (objs == null || (objs != null && objs.Count() == 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 基于类的特性,所以不需要传FormId
        /// </summary>
        public void LoadSchemeList()
        {
            // Replaces the whole list with a fresh query, so entries added in memory but never
            // saved are dropped.
            DynamicObject[] objs = BusinessDataServiceHelper.Load(this.Context, FormIdConst.BOS_ChartScheme, SelectorItemInfo.CreateItems("FName,FFormId,FUserID,FSeq,FScheme"), OQLFilter.CreateHeadEntityFilter(string.Format("FFormId = '{0}' AND  FUserId = {1}", EscapeFilterValue(_formId), this.Context.UserId)));
            this.chartSchemeList = LoadSchemeList(objs);
        }

        /// <summary>
        /// 保存业务配置方案
        /// </summary>
        /// <param name="schemeEntity">方案实体对象</param>
        public String SaveScheme(ChartSchemeEntity schemeEntity)
        {
            // CollapseSchemeEntity finds or creates the listed ChartScheme and copies the entity
            // into it; a new scheme is added to the list at that point, before the save.
            ChartScheme chartScheme = this.CollapseSchemeEntity(schemeEntity);

            // 调用服务端，进行保存处理
            DynamicObject schemeObj = BusinessDataServiceHelper.Save(this.Context, chartScheme.DataEntity);
            // A null result from Save makes the method return null without changing the list
            // further.
            if (schemeObj != null)
            {
                chartScheme = new ChartScheme(schemeObj);
                // The saved object is wrapped again to read its SchemeId; it is added only when no
                // listed entry has that id, so updating an existing scheme does not duplicate it.
                if(!this.IsChartSchemeExist(chartScheme.SchemeId)){
                    // 同时把保存后的配置方案加到布局方案列表
                    this.chartSchemeList.Add(chartScheme);
                }
                return chartScheme.SchemeId;
            }
            return null;
        }

        /// <summary>
        /// 删除方案
        /// </summary>
        /// <param name="schemeId"></param>
        public void DeleteScheme(String schemeId)
        {
            // Deletes by primary key through the chart-scheme business info. The list changes only
            // when the result reports success, so a failed delete leaves it as it was.
            IOperationResult result = BusinessDataServiceHelper.Delete(this.Context, this.chartSchemeBusinessInfo, new object[] { schemeId });
            if (result.IsSuccess)
            {
                DeleteSchemeById(schemeId);
            }
        }

        /// <summary>
        /// Converts a stored scheme to an entity by copying the header values and deserializing the
        /// Scheme text as Dcxml into ChartEntity. Returns null for null input.
        /// </summary>
        protected ChartSchemeEntity SetSchemeEntity(ChartScheme chartscheme)
        {
            if (chartscheme == null)
            {
                return null;
            }

            ChartSchemeEntity entity = new ChartSchemeEntity();
            entity.SchemeID = chartscheme.SchemeId;
            entity.FormID = chartscheme.FormId;
            entity.SchemeName = chartscheme.SchemeName;
            entity.UserID = chartscheme.UserId;
            entity.Seq = chartscheme.Seq;
            DcxmlSerializer binder = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
            // Any deserialization error is swallowed and ChartEntity stays unset, so a scheme
            // whose Scheme text cannot be read still yields an entity with its header values.
            try
            {
                entity.ChartEntity = (ChartEntity)binder.DeserializeFromString(chartscheme.Scheme, null);
            }
            catch
            {
            }
            return entity;
        }
        //同SetSchemeEntity作用相反
        public ChartScheme CollapseSchemeEntity(ChartSchemeEntity schemeEntity)
        {
            // Reuses the listed scheme with the same SchemeID so its DataEntity, and with it the
            // primary key, is kept. Otherwise a new empty object is created and added to the list.
            ChartScheme chartScheme = GetChartSchemeById(schemeEntity.SchemeID);
            if (chartScheme == null)
            {
                chartScheme = new ChartScheme(new DynamicObject(this.chartSchemeDynamicType));
               this.chartSchemeList.Add(chartScheme);
            }
            chartScheme.SchemeName = schemeEntity.SchemeName;
            chartScheme.UserId = schemeEntity.UserID;
            chartScheme.Seq = schemeEntity.Seq;
            chartScheme.FormId = schemeEntity.FormID;
            DcxmlSerializer binder = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
            // Serialized with the same binder type that SetSchemeEntity uses, so the text can be
            // read back there.
            chartScheme.Scheme = binder.SerializeToString(schemeEntity.ChartEntity, null);
            return chartScheme;
        }

        /// <summary>
        /// Builds a copy under a new name. SchemeID and Seq are not copied, and ChartEntity is the
        /// same object as the source's rather than a clone.
        /// </summary>
        public ChartSchemeEntity CopySchemeEntityToSchemeEnity(ChartSchemeEntity schemeEntity, LocaleValue schemeName)
        {
            ChartSchemeEntity entity = new ChartSchemeEntity();
            entity.SchemeName = schemeName;
            entity.UserID = schemeEntity.UserID;
            entity.FormID = schemeEntity.FormID;
            entity.ChartEntity = schemeEntity.ChartEntity;

            return entity;
        }

        /// <summary>
        /// Wraps each loaded row in a ChartScheme; null or empty input gives an empty list, never
        /// null.
        /// </summary>
        private List<ChartScheme> LoadSchemeList(DynamicObject[] objs)
        {
            List<ChartScheme> chartSchemeList = new List<ChartScheme>();
            if (objs != null && objs.Count() > 0)
            {
                for (int i = 0; i < objs.Count(); i++)
                {
                    ChartScheme schemeobj = new ChartScheme(objs[i]);
                    chartSchemeList.Add(schemeobj);
                }
            }
            return chartSchemeList;
        }

        private ChartScheme GetChartSchemeById(String schemeId)
        {
            // Matches by exact string equality, and the first match wins.
            return this.chartSchemeList.Where(o => o.SchemeId == schemeId).FirstOrDefault();
        }

        private bool IsChartSchemeExist(String schemeId)
        {
            return this.chartSchemeList.Any(o => o.SchemeId == schemeId);
        }

        private void DeleteSchemeById(string schemeId)
        {
            // Removes every listed entry that has this id.
            chartSchemeList.RemoveAll(o => o.SchemeId == schemeId);
        }

        private static string EscapeFilterValue(object value)
        {
            // Doubles single quotes so a quote in the value stays part of the quoted OQL literal;
            // Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
