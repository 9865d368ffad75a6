/*
 * Client-side proxy that forwards business-data work to the remote service named by ServiceName.
 * The work covers loading, saving, deleting, bill status changes, permissions, logging, sequences,
 * filter symbols and caching. Most public methods check the inherited EnabledInputKingdeeXML flag.
 * When it is true, the typed arguments go straight to an operation without suffix. When it is
 * false, non-string arguments become JSON text for a matching operation, usually ending in V9, or
 * the call is handed to a NewBusinessDataServiceProxy from GetNewProxy. Methods without the check
 * send the same call either way, and the internal V9 methods always use the JSON form.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.Deploy;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.Group;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
namespace Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData
{
    public class BusinessDataServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// Name of the remote service that every inherited ExecuteService call in this class is
        /// sent to.
        /// </summary>
        protected override string ServiceName 
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.BusinessData.BusinessDataService";
            }
        }
        /// <summary>
        /// Builds a new NewBusinessDataServiceProxy on every call, with nothing cached. It copies
        /// the host, both compression settings and the stateless flag so the delegated call reaches
        /// the same host the same way. Settings of this instance other than these four, such as a
        /// TimeOut set earlier, are not copied.
        /// </summary>
        private NewBusinessDataServiceProxy GetNewProxy()
        {
            return new NewBusinessDataServiceProxy
            {
                HostURL = HostURL,
                Compressed = Compressed,
                CompressedApk = CompressedApk,
                Stateless = Stateless
            };
        }
        //
        // 摘要:
        //     从数据库里加载一个动态类
        //
        // 参数:
        //   pk:
        //
        //   type:
        public DynamicObject Load(object pk, DynamicObjectType type)
        {
            // Both branches call pk.ToString(), so pk must not be null. The JSON branch also
            // serializes the type description.
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(type);
                return ExecuteService<DynamicObject>("LoadSingleV9", pk.ToString(), t);
            }
            return ExecuteService<DynamicObject>("Load", pk.ToString(), type);
        }
        //
        // 摘要:
        //     从数据库里批量加载动态类
        //
        // 参数:
        //   pkArray:
        //
        //   type:
        //
        // 返回结果:
        //     动态类列表
        public DynamicObject[] Load(object[] pkArray, DynamicObjectType type)
        {
            // The JSON branch sends both the key array and the type as JSON strings to
            // BatchLoad2V9, while the other branch sends them as objects.
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(pkArray);
                string t2 = JsonProxy.Serialize(type);
                return ExecuteService<DynamicObject[]>("BatchLoad2V9", t, t2);
            }
            return ExecuteService<DynamicObject[]>("BatchLoad", pkArray, type);
        }
        public DynamicObject[] Load(DynamicObjectType type, QueryBuilderParemeter queryBuilderParemeter)
        {
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(type);
                string t2 = JsonProxy.Serialize(queryBuilderParemeter);
                return ExecuteService<DynamicObject[]>("LoadByDyType2V9", t, t2);
            }
            return ExecuteService<DynamicObject[]>("LoadByDyType", type, queryBuilderParemeter);
        }
        /// <summary>
        /// Asynchronous form: nothing is returned, and the loaded array is handed to callBack
        /// through the callback overload of ExecuteService. It uses the same LoadByFormIdV9
        /// operation as the synchronous overload below.
        /// </summary>
        public void Load(string formid, List<SelectorItemInfo> selector, OQLFilter ofilter, Action<DynamicObject[]> callBack)
        {
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(selector);
                string t2 = JsonProxy.Serialize(ofilter);
                ExecuteService<DynamicObject[]>("LoadByFormIdV9", callBack, formid, t, t2);
                return;
            }
            ExecuteService<DynamicObject[]>("LoadByFormId", callBack, formid, selector, ofilter);
        }

        public DynamicObject[] Load(BusinessInfo businessInfo, List<SelectorItemInfo> selector, OQLFilter ofilter)
        {
            if (!EnabledInputKingdeeXML)
            {
                string t3 = JsonProxy.Serialize(ofilter);
                // Only in the JSON branch, a null selector is replaced by one built from the
                // sub-business section keys when that list has entries. For example, keys A and B
                // give a two-item selector; with no keys the selector stays null.
                if (selector == null && businessInfo.SubBusinessInfoSectionKeysList != null && businessInfo.SubBusinessInfoSectionKeysList.Count > 0)
                {
                    selector = SelectorItemInfo.CreateItems(businessInfo.SubBusinessInfoSectionKeysList.ToArray());
                }
                string t4 = JsonProxy.Serialize(selector);
                // The JSON branch sends only the form id taken from businessInfo, not the
                // BusinessInfo itself, whereas the other branch sends the whole object to
                // SelectByBusinessInfo.
                return ExecuteService<DynamicObject[]>("LoadByFormIdV9", businessInfo.GetForm().Id, t4, t3);
            }
            return ExecuteService<DynamicObject[]>("SelectByBusinessInfo", businessInfo, selector, ofilter);
        }

        public DynamicObject[] Load(string formid, List<SelectorItemInfo> selector, OQLFilter ofilter)
        {
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(selector);
                string t2 = JsonProxy.Serialize(ofilter);
                return ExecuteService<DynamicObject[]>("LoadByFormIdV9", formid, t, t2);
            }
            else
            {
                return ExecuteService<DynamicObject[]>("LoadByFormId", formid, selector, ofilter);
            }
        }


        //
        // 摘要:
        //     把一个动态对象保存到数据库
        //
        // 参数:
        //   businessInfo:
        //
        //   dataObjects:
        //
        public DynamicObject Save(BusinessInfo businessInfo, DynamicObject dataObjects)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The single object is wrapped in a one-element array and saved through the batch
                // operation. Dynamic objects are serialized with KDDynamicObjectJsonConvertHelper
                // here, not with JsonProxy.
                string text = Kingdee.BOS.JSON.KDDynamicObjectJsonConvertHelper.Serialize(new DynamicObject[]
                {
                    dataObjects
                });
                DynamicObject[] array = ExecuteService<DynamicObject[]>("BatchSaveV9", businessInfo.GetForm().Id, text);
                // A null or empty reply yields null; otherwise the first saved object is returned.
                if (array == null || array.Length == 0)
                {
                    return null;
                }
                return array[0];
            }
            else
            {
                return ExecuteService<DynamicObject[]>("BatchSave", businessInfo, new DynamicObject[]
                {
                    dataObjects
                })[0];
            }
        }

        //
        // 摘要:
        //     把一个动态对象保存到数据库
        //
        // 参数:
        //   businessInfo:
        //
        //   dataObjects:
        //
        public DynamicObject[] Save(BusinessInfo businessInfo, DynamicObject[] dataObjects)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The server's array is returned unchanged, so the caller gets null if the service
                // returns null.
                string text = Kingdee.BOS.JSON.KDDynamicObjectJsonConvertHelper.Serialize(dataObjects);
                DynamicObject[] array = ExecuteService<DynamicObject[]>("BatchSaveV9", businessInfo.GetForm().Id, text);
                return array;
            }
            else
            {
                return ExecuteService<DynamicObject[]>("BatchSave", businessInfo, dataObjects);
            }
        }

        //
        // 摘要:
        //     保存动态对象
        //
        // 参数:
        //   dataObject:
        //     动态对象
        public DynamicObject Save(DynamicObject dataObject)
        {
            // This overload sends no form id; only the object goes to SaveV9 or Save.
            if (!EnabledInputKingdeeXML)
            {
                string t = KDDynamicObjectJsonConvertHelper.Serialize(dataObject);
                return ExecuteService<DynamicObject>("SaveV9", new object[]
                {
                    t
                });
            }

            return ExecuteService<DynamicObject>("Save", new object[]
            {
                dataObject
            });
        }

        public DynamicObject[] BatchSaveData(List<DynamicObject> dataObjects)
        {
            // The whole list is serialized as one JSON string, while the other branch sends the
            // List itself.
            if (!EnabledInputKingdeeXML)
            {
                string t = KDDynamicObjectJsonConvertHelper.Serialize(dataObjects);
                return ExecuteService<DynamicObject[]>("BatchSaveDataV9", new object[]
                {
                    t
                });
            }
            return ExecuteService<DynamicObject[]>("BatchSaveData", new object[]
            {
                dataObjects
            });
        }


        //
        // 摘要:
        //     保存数据
        //
        // 参数:
        //   businessInfo:
        //     业务信息
        //
        //   dataObject:
        //     数据对象
        //
        // 返回结果:
        //     返回保存的结果
        public IOperationResult SaveData(BusinessInfo businessInfo, DynamicObject dataObject)
        {
            // Returns an operation result rather than the saved objects. In the JSON branch, only
            // the form id of businessInfo accompanies the serialized object.
            if (!EnabledInputKingdeeXML)
            {
                string t = KDDynamicObjectJsonConvertHelper.Serialize(dataObject);
                return ExecuteService<IOperationResult>("SaveDataV9", new object[]
                {
                    businessInfo.GetForm().Id,
                    t
                });
            }
            return ExecuteService<IOperationResult>("SaveData", new object[]
            {
                businessInfo,
                dataObject
            });
        }
        //
        // 摘要:
        //     删除对象
        //
        // 参数:
        //   formid:
        //     表单标识
        //
        //   objIds:
        //     对象内码列表
        public void Delete(string formid, object[] objIds)
        {
            // The JSON path is delegated to the new proxy instead of a V9 operation. The other
            // path discards whatever ExecuteService returns.
            if (!EnabledInputKingdeeXML)
            {
                GetNewProxy().Delete(formid, objIds);
                return;
            }
            base.ExecuteService<DynamicObject>("DeleteByFormId", new object[]
            {
                formid,
                objIds
            });
        }
        public void Delete(DynamicObjectType dynamicObjectType, object[] objIds)
        {
            // Same split as the form-id overload, except that DeleteByDataType receives the type
            // description itself.
            if (!this.EnabledInputKingdeeXML)
            {
                this.GetNewProxy().Delete(dynamicObjectType, objIds);
                return;
            }
            base.ExecuteService<DynamicObject>("DeleteByDataType", new object[]
            {
                dynamicObjectType,
                objIds
            });
        }
        //
        // 摘要:
        //     获取序列值
        //
        // 参数:
        //   key:
        //     名称
        //
        //   count:
        //     要获取的序列个数
        //
        // 返回结果:
        //     获取的序列值
        public int[] GetSequenceInt32(string key, int count)
        {
            // No branch on the flag: key and count go as they are.
            return ExecuteService<int[]>("GetSequenceInt32", new object[]
            {
                key,
                count
            });
        }
        //
        // 摘要:
        //     获取单据号列表
        //
        // 参数:
        //   formid:
        //     表单标识
        //
        //   selector:
        //     选择列集合
        //
        //   billformid:
        //     单据表单标识，为空的话，则以formid为主，如果传参了，则获取billformid的规则
        //
        // 返回结果:
        //     单据列表
        public DynamicObject[] LoadBillCodeRuleList(string formid, List<SelectorItemInfo> selector, string billformid)
        {
            // In the JSON branch, only the selector is serialized, and the operation is
            // LoadBillCodeRuleListBySelector, which does not follow the V9 naming. formid and
            // billformid travel as strings in both branches.
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(selector);
                return this.ExecuteService<DynamicObject[]>("LoadBillCodeRuleListBySelector", new object[]
                {
                    formid,
                    t,
                    billformid
                });
            }
            return this.ExecuteService<DynamicObject[]>("LoadBillCodeRuleList", new object[]
            {
                formid,
                selector,
                billformid
            });
        }
        //
        // 摘要:
        //     通过资源文本来获取对应的资源文本标识ID
        //
        // 参数:
        //   resText:
        //     资源文件
        //
        //   appNo:
        //     资源文件前4位，比如公共的是PUB_
        //
        // 返回结果:
        //     如果查询到资源标识ID，就返回，否则，空
        public string GetResTextTranID(string resText, string appNo = "")
        {
            // No branch on the flag; both strings are passed as given.
            return ExecuteService<string>("GetResTextTranID", new object[]
            {
                resText,
                appNo
            });
        }
		public bool IsSuccInserted(TextMulEntity textMulEntity, string appNo = "")
		{
			// The JSON path delegates this check to the new proxy with the same two arguments.
			if (!EnabledInputKingdeeXML)
			{
				return GetNewProxy().IsSuccInserted(textMulEntity, appNo);
			}
			return ExecuteService<bool>("IsSuccInserted", new object[]
			{
				textMulEntity,
				appNo
			});
		}

		public bool CommitMulDataMark(MlMarkData mlMarkData)
		{
            if (!EnabledInputKingdeeXML)
			{
				return GetNewProxy().CommitMulDataMark(mlMarkData);
			}
			return ExecuteService<bool>("CommitMulDataMark", new object[]
			{
				mlMarkData
			});
		}
        //
        // 摘要:
        //     禁用
        //
        // 参数:
        //   formid:
        //     表单标识
        //
        //   strOperNumber:
        //     操作编码
        //
        //   objIds:
        //     主键
        //
        // 返回结果:
        //     禁用结果
        public IOperationResult SetBillStatus(string formid, string strOperNumber, object[] objIds)
        {
            // Only the key array is serialized; formid and the operation code travel as strings in
            // both branches.
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(objIds);
                return this.ExecuteService<IOperationResult>("SetBillStatusV9", new object[]
                {
                    formid,
                    strOperNumber,
                    t
                });
            }
            return this.ExecuteService<IOperationResult>("SetBillStatus", new object[]
            {
                formid,
                strOperNumber,
                objIds
            });
        }
        //
        // 摘要:
        //     提交
        //
        // 参数:
        //   formid:
        //     表单标识
        //
        //   operNumber:
        //     操作编码
        //
        //   objIds:
        //     主键
        //
        // 返回结果:
        //     提交结果
        public IOperationResult Submit(string formid, string operNumber, object[] objIds)
        {
            // Same pattern as SetBillStatus: the ids become JSON and the operation code stays a
            // string.
            if (!EnabledInputKingdeeXML)
            {
                string t = base.JsonProxy.Serialize(objIds);
                return base.ExecuteService<IOperationResult>("SubmitV9", new object[]
                {
                    formid,
                    operNumber,
                    t
                });
            }
            return base.ExecuteService<IOperationResult>("Submit", new object[]
            {
                formid,
                operNumber,
                objIds
            });
        }

        public IOperationResult Audit(string formid, string operNumber, object[] objIds)
        {
            // Same shape as Submit; only the operation names differ.
            if (!EnabledInputKingdeeXML)
            {
                string t = base.JsonProxy.Serialize(objIds);
                return base.ExecuteService<IOperationResult>("AuditV9", new object[]
                {
                    formid,
                    operNumber,
                    t
                });
            }
            return base.ExecuteService<IOperationResult>("Audit", new object[]
            {
                formid,
                operNumber,
                objIds
            });
        }

        /// <summary>
        /// On the JSON path the permission check goes through the new proxy; the business object is
        /// not serialized here.
        /// </summary>
        public PermissionAuthResult FuncPermissionAuth(BusinessObject bizObject, string strPerItemId)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().FuncPermissionAuth(bizObject, strPerItemId);
            }
            return ExecuteService<PermissionAuthResult>("FuncPermissionAuth", bizObject, strPerItemId);
        }

        public Tuple<bool, string> BizObjectSupportPermissionControl(string formId)
        {
            // No branch on the flag; the form id is the only argument.
            return ExecuteService<Tuple<bool, string>>("BizObjectSupportPermissionControl", formId);
        }

        /// <summary>
        /// Same delegation as FuncPermissionAuth, returning a list of ids from whichever path runs.
        /// </summary>
        public List<long> GetPermissionOrg(BusinessObject bizObj, string strPerItemId)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().GetPermissionOrg(bizObj, strPerItemId);
            }
            return ExecuteService<List<long>>("GetPermissionOrg", bizObj, strPerItemId);
        }
        //
        // 摘要:
        //     写入系统日志
        //
        // 参数:
        //   logObject:
        //     日志内容
        public void WriteLog(LogObject logObject)
        {
            // ExecuteService<object> is called only for its effect; its result is dropped.
            if (!EnabledInputKingdeeXML)
            {
                GetNewProxy().WriteLog(logObject);
                return;
            }
            ExecuteService<object>("WriteLog", new object[]
            {
                logObject
            });
        }
        /// <summary>
        /// Same split as WriteLog, sending the whole list in one call.
        /// </summary>
        public void BatchWriteLog(List<LogObject> logObjects)
        {
            if (!EnabledInputKingdeeXML)
            {
                GetNewProxy().BatchWriteLog(logObjects);
                return;
            }
            ExecuteService<object>("BatchWriteLog", new object[]
            {
                logObjects
            });
        }

        public string GetServerDateTime(Context ctx)
        {
            // The Context goes as an object on either path, and the server time comes back as a
            // string, not a DateTime.
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().GetServerDateTime(ctx);
            }
            return ExecuteService<string>("GetServerDateTime", new object[]
            {
                ctx
            });
        }
        //
        // 摘要:
        //     获取单据号列表
        //
        // 参数:
        //   formid:
        //     表单标识
        //
        //   dataEntities:
        //     数据单据列表
        //
        //   options:
        //     参数选项
        //
        // 返回结果:
        //     单据列表
        public List<BillNoInfo> GetBillNo(string formid, DynamicObject[] dataEntities, Dictionary<string, object> options = null)
        {
            // Two serializers are used: KDDynamicObjectJsonConvertHelper for the dynamic objects
            // and JsonProxy for the options dictionary, which defaults to null.
            if (!EnabledInputKingdeeXML)
            {
                string t = KDDynamicObjectJsonConvertHelper.Serialize(dataEntities);
                string t2 = base.JsonProxy.Serialize(options);
                return base.ExecuteService<List<BillNoInfo>>("GetBillNoV9", new object[]
                {
                    formid,
                    t,
                    t2
                });
            }
            return base.ExecuteService<List<BillNoInfo>>("GetBillNo", new object[]
            {
                formid,
                dataEntities,
                options
            });
        }
        //
        // 摘要:
        //     执行空操作
        //
        // 参数:
        //   info:
        //     业务信息
        //
        //   objID:
        //     主键
        //
        //   operationNumber:
        //     操作编码
        //
        //   option:
        //     参数选项
        //
        // 返回结果:
        //     操作结果
        public IOperationResult DoNothing(BusinessInfo info, object[] objID, string operationNumber, OperateOption option = null)
        {
            // Here t holds the serialized option and t2 the serialized ids. The wire order is form
            // id, ids, operation number, option, which matches the other branch apart from sending
            // the form id in place of the BusinessInfo.
            if (!EnabledInputKingdeeXML)
            {
                string t = JsonProxy.Serialize(option);
                string t2 = base.JsonProxy.Serialize(objID);
                return ExecuteService<IOperationResult>("DoNothingV9", new object[]
                {
                    info.GetForm().Id,
                    t2,
                    operationNumber,
                    t
                });
            }
            return ExecuteService<IOperationResult>("DoNothing", new object[]
            {
                info,
                objID,
                operationNumber,
                option
            });
        }

        public DynamicObject[] LoadFormGroupList(string groupTableName)
        {
            // No branch on the flag; the table name is sent as given.
            return ExecuteService<DynamicObject[]>("LoadFormGroupList", groupTableName);
        }

        public void ClearRepairNoPool(string ruleId)
        {
            // The returned object is ignored; ruleId is the only argument.
            base.ExecuteService<object>("ClearRepairNoPool", new object[]
            {
                ruleId
            });
        }

        public bool UpdateCache(UpdateCacheObject cacheItem)
        {
            if (!EnabledInputKingdeeXML)
            {
                // On the JSON path the cache update goes through the new proxy.
                return GetNewProxy().UpdateCache(cacheItem);
            }
            return ExecuteService<bool>("UpdateCache", new object[]
            {
                cacheItem
            });
        }

        public DynamicObject[] LoadFilterSymbolList(int groupId)
        {
            return ExecuteService<DynamicObject[]>("LoadFilterSymbolList", new object[]
            {
                groupId
            });
        }

        public DynamicObject[] LoadFilterGroupList()
        {
            // An empty argument array is passed for operations that take no parameters.
            return ExecuteService<DynamicObject[]>("LoadFilterGroupList", new object[0]);
        }

        public DynamicObject[] LoadPresetFilter()
        {
            return ExecuteService<DynamicObject[]>("LoadPresetFilter", new object[0]);
        }

        /// <summary>
        /// Insert and update of symbol groups delegate on the JSON path, while DeleteSymbolGroup
        /// below sends the same call either way.
        /// </summary>
        public bool InsertSymbolGroup(int[] insertIds, int groupId)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().InsertSymbolGroup(insertIds, groupId);
            }
            return ExecuteService<bool>("InsertSymbolGroup", new object[]
            {
                insertIds,
                groupId
            });
        }

        public bool UpdateSymbolGroup(int[] updateIds, int updateGroupId)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().UpdateSymbolGroup(updateIds, updateGroupId);
            }
            return ExecuteService<bool>("UpdateSymbolGroup", new object[]
            {
                updateIds,
                updateGroupId
            });
        }

        public bool DeleteSymbolGroup(int groupId)
        {
            return ExecuteService<bool>("DeleteSymbolGroup", new object[]
            {
                groupId
            });
        }
        public bool UpdateGroupTableScheme(List<GroupFieldUpdate> groupUpdateList)
        {
            if (!EnabledInputKingdeeXML)
            {
                // groupUpdateList is handed over unchanged, and on the JSON path the new proxy
                // decides how it is sent.
                return GetNewProxy().UpdateGroupTableScheme(groupUpdateList);
            }
            return ExecuteService<bool>("UpdateGroupTableScheme", new object[]
            {
                groupUpdateList
            });
        }

        public bool UpdateGroupFieldPathData(List<GroupFieldUpdate> groupUpdateList, EnumUpdateField updateField)
        {
            if (!EnabledInputKingdeeXML)
            {
                return GetNewProxy().UpdateGroupFieldPathData(groupUpdateList, updateField);
            }
            return ExecuteService<bool>("UpdateGroupFieldPathData", new object[]
            {
                groupUpdateList,
                updateField
            });
        }

        public int ChangeBaseDataSeqType(string formId)
        {
            // Raises this instance's TimeOut to five minutes before the call and leaves it set, so
            // later calls on the same proxy keep the longer limit.
            this.TimeOut = new TimeSpan(0, 5, 0);
            return base.ExecuteService<int>("ChangeBaseDataSeqType", new object[]
            {
                formId
            });
        }

        public Tuple<bool, bool> CheckAndDelSqlReportKeyword(string keyword, string id, DynamicObjectType dynamicObjectType, bool confirmed)
        {
            if (!EnabledInputKingdeeXML)
            {
                // The JSON path returns before the five-minute TimeOut is set. The delegated call
                // runs on a new proxy from GetNewProxy, which does not copy TimeOut.
                return GetNewProxy().CheckAndDelSqlReportKeyword(keyword, id, dynamicObjectType, confirmed);
            }
            this.TimeOut = new TimeSpan(0, 5, 0);
            return this.ExecuteService<Tuple<bool, bool>>("CheckAndDelSqlReportKeyword", new object[]
            {
                keyword,
                id,
                dynamicObjectType,
                confirmed
            });
        }

        public DynamicObject[] GetAllAmountDisplayConverts()
        {
            return ExecuteService<DynamicObject[]>("GetAllAmountDisplayConverts", new object[0]);
        }
		public JSONObject LoadIDEOption()
		{
			// Loading the IDE option has no branch on the flag, while SaveIDEOption below does.
			return base.ExecuteService<JSONObject>("LoadIDEOption", new object[0]);
		}

		public bool SaveIDEOption(JSONObject para)
		{
			if (!EnabledInputKingdeeXML)
			{
				return GetNewProxy().SaveIDEOption(para);
			}
			return base.ExecuteService<bool>("SaveIDEOption", new object[]
			{
				para
			});
		}

        /// <summary>
        /// The internal V9 methods from here on ignore the flag and always send JSON. They identify
        /// the form by its id string instead of a BusinessInfo or DynamicObjectType.
        /// </summary>
        internal DynamicObject[] LoadV9(string formId, QueryBuilderParemeter queryBuilderParemeter)
        {
            string t = JsonProxy.Serialize(queryBuilderParemeter);
            return base.ExecuteService<DynamicObject[]>("LoadByDyTypeV9", new object[]
            {
                formId,
                t
            });
        }

        internal DynamicObject LoadV9(object pk, string formId, List<string> fieldKeys = null)
        {
            // Unlike the public Load, pk is passed as an object without ToString; only fieldKeys,
            // which may be null, is serialized.
            string t = JsonProxy.Serialize(fieldKeys);
            return base.ExecuteService<DynamicObject>("LoadV9", new object[]
            {
                pk,
                formId,
                t
            });
        }
		internal DynamicObject[] LoadV9(object[] pkArray, string formId, List<string> fieldKeys = null)
		{
			string t = JsonProxy.Serialize(pkArray);
			string t2 = JsonProxy.Serialize(fieldKeys);
			// Uses BatchLoadV9 with a form id and field keys, which is a different operation from
			// the BatchLoad2V9 used by the public array overload with a type description.
			return ExecuteService<DynamicObject[]>("BatchLoadV9", t, formId, t2);
		}
		internal DynamicObject LoadEnumObjectV9(string pk)
		{
			// The enum and assistant-data loaders send the key string without serializing it; only
			// the multi-key form serializes its array.
			return base.ExecuteService<DynamicObject>("LoadEnumObjectV9", new object[]
			{
				pk
			});
		}
        internal DynamicObject LoadEnumObjectHISV9(string pk)
        {
            return base.ExecuteService<DynamicObject>("LoadEnumObjectHISV9", new object[]
            {
                pk
            });
        }
		internal DynamicObject[] LoadEnumObjectsV9(object[] pks)
		{
			string t = JsonProxy.Serialize(pks);
			return base.ExecuteService<DynamicObject[]>("LoadEnumObjectsV9", new object[]
			{
				t
			});
		}
		internal DynamicObject LoadAssistantDataV9(string pk)
		{
			return base.ExecuteService<DynamicObject>("LoadAssistantDataV9", new object[]
			{
				pk
			});
		}

        internal DynamicObject[] BatchSaveV9(string formId, DynamicObject[] dataObjects)
        {
            // Sends the same request as the JSON branch of the public Save overloads, but the
            // caller supplies the form id directly.
            string text = Kingdee.BOS.JSON.KDDynamicObjectJsonConvertHelper.Serialize(dataObjects);
            DynamicObject[] array = base.ExecuteService<DynamicObject[]>("BatchSaveV9", new object[]
            {
                formId,
                text
            });
            return array;
        }

        internal IOperationResult SaveDataV9(string formId, DynamicObject dataObject)
        {
            string t = KDDynamicObjectJsonConvertHelper.Serialize(dataObject);
            return base.ExecuteService<IOperationResult>("SaveDataV9", new object[]
            {
                formId,
                t
            });
        }

        internal DynamicObject[] BatchSaveDataV9(List<DynamicObject> dataObjects)
        {
            // Sends the same request as the JSON branch of BatchSaveData.
            string t = KDDynamicObjectJsonConvertHelper.Serialize(dataObjects);
            return base.ExecuteService<DynamicObject[]>("BatchSaveDataV9", new object[]
            {
                t
            });
        }

        internal DynamicObject[] LoadBillCodeRuleListV9(string billFormId)
        {
            return base.ExecuteService<DynamicObject[]>("LoadBillCodeRuleListV9", new object[]
            {
                billFormId
            });
        }
        internal IOperationResult DoNothingV9(string formId, object[] objID, string operationNumber, OperateOption option = null)
        {
            // Sends the same request as the JSON branch of DoNothing, with the form id given
            // directly.
            string t = JsonProxy.Serialize(option);
            string t2 = base.JsonProxy.Serialize(objID);
            return base.ExecuteService<IOperationResult>("DoNothingV9", new object[]
            {
                formId,
                t2,
                operationNumber,
                t
            });
        }
    }
}
