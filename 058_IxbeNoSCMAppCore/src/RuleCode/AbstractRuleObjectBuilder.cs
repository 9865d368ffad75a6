/*
 * Turns the per-result counts in NeedsTable into concrete code results and, unless only numbers
 * are wanted, into new data objects that carry them. GenerateObjects checks the needs, gives
 * subclasses a hook through FixBrokenLots, and asks FlowItem for one formatted serial per needed
 * result. BuildNewObjects then puts each serial into its code model, empties and refills the
 * code-result temp table, and queues the results in _numbers and the objects in _objects. Callers
 * drain those queues by code model through GetNextNumber and GetNextObject, so those calls only
 * return results after GenerateObjects has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using IxbeNo.SCM.App.Core.RuleCode.CodeItem;

namespace IxbeNo.SCM.App.Core.RuleCode
{
    /// <summary>
    /// 对象+编码规则创建器抽象类
    /// </summary>
    internal abstract class AbstractRuleObjectBuilder
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 需要创建的数据实体的数据元数据
        /// </summary>
        public BusinessInfo ObjectBusinessInfo { get; set; }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialMasterId { get; set; }

        /// <summary>
        /// 所属组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 编码规则（主键）
        /// </summary>
        public long CodeRuleId { get; set; }

        /// <summary>
        /// 按某交易子项生成流水号时，该交易子项（物料项除外）的具体值。
        /// </summary>
        public string ByValue { get; set; }

        /// <summary>
        /// 编码项-->流水号项
        /// </summary>
        public FlowNoCodeItem FlowItem { get; set; }

        /// <summary>
        /// 需要创建的数据包含的数量：Key为编码结果；Value为需要创建的数量.
        /// 如果是批号，与流水号是一对多的关系。
        /// </summary>
        public Dictionary<string, int> NeedsTable { get; set; }
        
        /// <summary>
        /// 表名，编码结果更新进该表。由编码引擎管理生命周期；主要用于防止重复
        /// </summary>
        public string IgnoreItemTableName { get; set; }

        /// <summary>
        /// 编码规则编码结果临时表，用于生成新数据的编码规则与编码结果，以便写编码记录表（仅编码结果）
        /// </summary>
        public string CodeResultTmpTableName { get; set; }

        /// <summary>
        /// 保存编码规则建立的单据需要的对象
        /// </summary>
        protected List<DynamicObject> _objects = new List<DynamicObject>();

        /// <summary>
        /// Queue of generated results, each paired with the code model it came from. A model with a
        /// count of 3 in NeedsTable adds three pairs here, empty results included, and
        /// GetNextNumber consumes them.
        /// </summary>
        protected List<KeyValuePair<string, string>> _numbers = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// 获取下一个需要创建的数据对象. 除内码、编码外的其他动态属性均为空。
        /// 调用次数不能超过GenerateNeedObjects所创建对象的数量。
        /// </summary>
        /// <param name="numberModel"></param>
        public DynamicObject GetNextObject(string numberModel)
        {
            if (numberModel == null)
            {
                numberModel = "";
            }

            // Takes the first queued object whose CodeModel equals the model exactly,
            // case-sensitively, and removes it. Repeated calls with the same model therefore
            // return that model's objects in the order they were generated.
            DynamicObject obj = _objects.FirstOrDefault(p => p["CodeModel"] != null && !string.IsNullOrEmpty(p["CodeModel"].ToString()) && p["CodeModel"].ToString().Equals(numberModel));

            _objects.Remove(obj);
            return obj;
        }

        public DynamicObject[] GetNextObject(string numberModel, int qty)
        {
            if (qty <= 0)
            {
                return null;
            }

            if (numberModel == null)
            {
                numberModel = "";
            }

            // Gathers up to qty matches in queue order and records each one's list position.
            // Removal waits until the foreach ends, because removing during enumeration would
            // invalidate the enumerator.
            DynamicObject[] dys = new DynamicObject[qty];
            int[] removeIndex = new int[qty];
            int idx = 0;
            int cIndex = 0;
            
            foreach (DynamicObject obj in _objects)
            {
                if (idx >= qty)
                {
                    break;
                }
                if (obj["CodeModel"] != null && !string.IsNullOrEmpty(obj["CodeModel"].ToString()) && obj["CodeModel"].ToString().Equals(numberModel))
                {
                    dys[idx] = obj;
                    removeIndex[idx] = cIndex;
                    idx++;
                }
                cIndex++;
            }

            // Removes from the last recorded position backwards so earlier removals don't shift
            // positions still waiting. For example, matches at 1 and 4 are removed as 4, then 1.
            for (int i = qty - 1; i >= 0; i--)
            {
                _objects.RemoveAt(removeIndex[i]);
            }
            return dys;
        }

        /// <summary>
        /// 根据指定编码规则获取编码结果. 除内码、编码外的其他动态属性均为空。
        /// 调用次数不能超过GenerateNeedObjects所创建对象的数量。
        /// </summary>
        /// <param name="numberModel"></param>
        public string GetNextNumber(string numberModel)
        {

            if (numberModel == null)
            {
                numberModel = "";
            }
            // Unlike GetNextObject, the model is matched ignoring case. The first matching pair is
            // removed, so each call yields the next result generated for that model.
            KeyValuePair<string, string> item = _numbers.FirstOrDefault(p => p.Key.Equals(numberModel, StringComparison.OrdinalIgnoreCase));
            string obj = item.Value;

            _numbers.Remove(item);
            return obj;
        }

        public string[] GetNextNumber(string numberModel, int qty)
        {
            if (qty <= 0)
            {
                return null;
            }

            if (numberModel == null)
            {
                numberModel = "";
            }

            // Uses the same batching scheme as the object overload: collect matches and their
            // positions during the loop, then remove them back to front.
            string[] objs = new string[qty];
            int[] removeIndex = new int[qty];
            int idx = 0;
            int cIndex = 0;
            foreach (KeyValuePair<string, string> p in _numbers)
            {
                if (idx >= qty)
                {
                    break;
                }
                if (p.Key.Equals(numberModel, StringComparison.OrdinalIgnoreCase))
                {
                    objs[idx] = p.Value;
                    removeIndex[idx] = cIndex;
                    idx++;
                }
                cIndex++;
            }
            for (int i = qty - 1; i >= 0; i--)
            {
                _numbers.RemoveAt(removeIndex[i]);
            }
            return objs;
        } 

        /// <summary>
        /// 生成需要的对象。
        /// </summary>
        public virtual bool GenerateObjects(bool onlyNumber, DataTable dtb)
        {
            // Returns false when there is no model to build, so nothing is queued and no temp
            // table is touched.
            if (NeedsTable == null || NeedsTable.Count < 1)
            {
                return false;
            }

            // Runs before the needs are summed, so any change an override makes to NeedsTable
            // counts toward the total.
            FixBrokenLots();

            // Total across all models. For example, counts of 2 and 1 give 3; if every count is
            // zero, the method returns false.
            int numNeeds = NeedsTable.Sum(p => p.Value);   //需要的个数
            if (numNeeds < 1)
            {
                return false;
            }

            List<string> flowNumbers = null;
            if (FlowItem != null)
            {
                // Draws one serial per needed result for this material, org and ByValue.
                // BuildNewObjects uses them in NeedsTable key order through a single running
                // index.
                flowNumbers = FlowItem.GetFormatedNumbers(MaterialMasterId, UseOrgId, ByValue, numNeeds).ToList();
            }

            BuildNewObjects(onlyNumber, flowNumbers, dtb);
            
            return true;
        }

        protected virtual void BuildNewObjects(bool onlyNumber, List<string> flowNumbers, DataTable dtb)
        {
            DynamicObjectType dty = ObjectBusinessInfo.GetDynamicObjectType();

            // The edit length of the FNumber field caps every result. A longer result throws
            // before the bulk insert and before any object is queued.
            TextField textField = ObjectBusinessInfo.GetField("FNumber") as TextField;
            int maxLength = textField.Editlen;
            int qty = 0;

            // 先清空编码规则编码结果临时表，只允许Insert，否则会与索引冲突
            List<DynamicObject> dys = new List<DynamicObject>();
            if (Context.DatabaseType == DatabaseType.Oracle)
            {
                // ORACLE只支持TRUNCATE
                DBUtils.Execute(Context, String.Format(" TRUNCATE TABLE {0} ", CodeResultTmpTableName));
            }
            else
            {
                DBUtils.Execute(Context, String.Format(" DELETE FROM {0} ", CodeResultTmpTableName));
            }

            // The caller's DataTable serves as the insert buffer, so rows left from an earlier
            // call are cleared first.
            dtb.Rows.Clear();
            string numberField = "";
            int flowIdx = 0;
            // The system time is read once and used as both the create and modify date for every
            // new object.
            DateTime dtNow = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(Context);

            foreach (string strModel in NeedsTable.Keys)
            {
                qty = NeedsTable[strModel];
                while (qty > 0)
                {
                    if (FlowItem != null)
                    {
                        // Replaces the placeholder, formatted with FlowItem.OldLength, with the
                        // next serial. flowIdx advances once per unit across all models, so with
                        // counts 2 and 1 the second model receives serial index 2.
                        numberField = strModel.Replace(string.Format(FlowNoCodeItem.PlaceHolder, FlowItem.OldLength), flowNumbers[flowIdx]);
                    }
                    else
                    {
                        numberField = strModel;
                    }

                    if (numberField.Length > maxLength)
                    {
                        // 编码结果字符个数超过最大长度限制。
                        throw new KDException("", string.Format(ResManager.LoadKDString("生成的结果{0}超过了最大长度限制！", "004001030004813", SubSystemType.SCM), numberField));
                    }
                    // The result is queued even when it is empty, so GetNextNumber returns as many
                    // results per model as NeedsTable requested.
                    _numbers.Add(new KeyValuePair<string, string>(strModel, numberField));

                    if (numberField.Length == 0)
                    {
                        // 有空结果不新建对象，流水号按顺序丢弃
                        flowIdx++;

                        qty--;
                        continue;
                    }

                    // When onlyNumber is true, only results and temp-table rows are produced and
                    // _objects is left unchanged.
                    if (!onlyNumber)
                    {
                        dys.Add(GetNewDynamicObject(dty, numberField, strModel, dtNow, dtNow));
                    }

                    // 更新编码结果到编码结果临时表中
                    DataRow row = dtb.NewRow();
                    row.BeginEdit();
                    row["FMATERIALID"] = MaterialMasterId;
                    row["FCODEMODEL"] = strModel;
                    row["FNUMBER"] = numberField;
                    row.EndEdit();
                    dtb.Rows.Add(row);

                    flowIdx++;
                    qty--;
                }
            }

            // Inserts all temp-table rows in one bulk call after the loop, into the table emptied
            // above.
            if (dtb.Rows.Count > 0)
            {
                DBUtils.BulkInserts(Context, dtb);
            }

            if (dys.Count > 0)
            {
                // Objects are added only after every result has passed the length check, so an
                // exception leaves no partial batch in _objects.
                _objects.AddRange(dys);
            }
        }

        /// <summary>
        /// 修正损坏的无值批号 "A"
        /// </summary>
        protected virtual void FixBrokenLots() { }

        /// <summary>
        /// The base version sets only Number; the code model and dates are passed so overrides can
        /// use them.
        /// </summary>
        protected virtual DynamicObject GetNewDynamicObject(DynamicObjectType dyType, string number, string codeModel, DateTime createDate, DateTime modifyDate)
        {
            DynamicObject dy = new DynamicObject(dyType);
            dy["Number"] = number;
            return dy;
        }
    }
}
