/*
 * Wraps one list record, a DynamicObject, and resolves a column either straight from the row's
 * dynamic type or through a map from column name to bill list property name, using the field
 * appearance found in the bill layout. The indexer resolves a value on each read. GetValueHandle
 * builds a delegate once per column that can then be applied to other records of the same type.
 * SetCurrentRowData swaps in the next record, primary key and organization, so one instance can be
 * reused across rows.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.List
{
	/// <summary>
	/// 列表类型，每条记录
	/// </summary>
	public class ListRow : DynamicObjectDataRow
	{       
		public long OrgId { get; private set; }
		public object PkId { get; private set; }

        /// <summary>
        /// 列和单据列表属性映射表
        /// </summary>
		private Dictionary<string, string> _fieldMaps;
        /// <summary>
        /// 动态列表各个对象布局信息的汇总
        /// </summary>
        private LayoutInfo _billLayoutInfo;
		/// <summary>
		/// Binds a record at once; the type-only constructor below leaves PkId null and OrgId 0
		/// until SetCurrentRowData is called.
		/// </summary>
		public ListRow(LayoutInfo billLayoutInfo, Dictionary<string, string> fieldMaps, DynamicObject dr, object pkid, long lngOrgId)
            : base(dr)
		{
            _billLayoutInfo = billLayoutInfo;
            _fieldMaps = fieldMaps;
            this.PkId = pkid;
			this.OrgId = lngOrgId;
		}

		public ListRow(LayoutInfo billLayoutInfo, Dictionary<string, string> fieldMaps, DynamicObjectType dt)
            : base(dt)
		{
            _billLayoutInfo = billLayoutInfo;
            _fieldMaps = fieldMaps;
		}

        /// <summary>
        /// 获取取值语句
        /// 缓存策略是当前行根据高级和基础两种列表方案，曾经的取值字段，都会缓存其取值语句
        /// 切换下一行后生成一个方法生成方法，然后设置一下DataEntity，继续使用该方法返回即可
        /// </summary>
        /// <param name="lh"></param>
        /// <param name="fieldName">列名，不是单据列表属性名</param>
        /// <returns></returns>
        public Func<DynamicObject, object> GetValueHandle(ListHeader lh, string fieldName)
        {
            // Delegates are built against the row's dynamic type, so a null type is reported as an
            // exception instead of producing a handle.
            DynamicObjectType dt = this.dt;
            if (dt == null)
            {
                throw new KDException("??", ResManager.LoadKDString("数据行的动态数据类型为空！", "00215199000004429", SubSystemType.BOS));
            }
            DynamicProperty dp;
            if (dt.Properties.TryGetValue(fieldName, out dp))
            {
                // Captures the property, so the returned delegate reads it from whatever object it
                // is given, not only from this row's current record.
                return o =>
                {
                    return dp.GetValueFast(o);
                };
            }
            else
            {
                string fieldMapName;
                if (_fieldMaps.TryGetValue(fieldName, out fieldMapName))
                {
                    // The key for the layout lookup is taken from the dot-separated mapped name,
                    // while the full mapped name is still what is passed on for reading the value.
                    string fieldKey = StringUtils.GetString(fieldMapName, 1, ".");
                    FieldAppearance fa = _billLayoutInfo.GetFieldAppearance(fieldKey);
                    // For voucher and multi-approval headers, the appearance is looked up in the
                    // header's entity table layout instead of the list layout. If any link of that
                    // chain is null, the column gets a delegate that always returns null.
                    if (lh is ListHeaderVchInfo)//凭证关联查询数据取出单据的属性而不是列表的属性，列表的外观会出现多条数据综合再处理的情况                    
                    {
                        if(((ListHeaderVchInfo)lh).EntityTable == null
                            || ((ListHeaderVchInfo)lh).EntityTable.EntityAppearance == null
                            || ((ListHeaderVchInfo)lh).EntityTable.EntityAppearance.Layoutinfo == null)
                        {
                            return o => null;
                        }
                        fa = ((ListHeaderVchInfo)lh).EntityTable.EntityAppearance.Layoutinfo.GetFieldAppearance(fieldKey);
                    }
                    if (lh is ListHeaderMultiApproval)//会审配置的是实体属性而不是列表显示的属性
                    {                       
                        if (((ListHeaderMultiApproval)lh).EntityTable == null
                            || ((ListHeaderMultiApproval)lh).EntityTable.EntityAppearance == null
                            || ((ListHeaderMultiApproval)lh).EntityTable.EntityAppearance.Layoutinfo == null)
                        {
                            return o => null;
                        }
                        fa = ((ListHeaderMultiApproval)lh).EntityTable.EntityAppearance.Layoutinfo.GetFieldAppearance(fieldKey);
                    }
                    if(fa != null)
                    {
                        return fa.GetListCellValueHandle(dt, fieldMapName);
                    }
                    // Unmapped columns and mapped columns without an appearance both get a
                    // constant-null delegate, so callers never receive a null handle.
                    return o => null;
                }
                else
                {
                    return o => null;
                }
            }

        }

        /// <summary>
        /// Replaces only the record, key and organization; the type, field map and layout stay, and
        /// handles obtained earlier are not tied to a record, so they can be applied to the new
        /// one.
        /// </summary>
        public void SetCurrentRowData(DynamicObject dr, object pkid, long lngOrgId)
        {
            this.DynamicObject = dr;
            this.PkId = pkid;
            this.OrgId = lngOrgId;
        }

        public override object this[string fieldName]
        {
            get
            {
                // Calls base.ColumnContains rather than the override, which would also match
                // mapped names; a name present both in the row type and in the map is read from
                // the row.
                if (base.ColumnContains(fieldName))
                {
                    return base[fieldName];
                }
                string value;//单据列表属性名
                if (_fieldMaps.TryGetValue(fieldName, out value))
                {
                    string fieldKey = StringUtils.GetString(value, 1, ".");
                    FieldAppearance fa = _billLayoutInfo.GetFieldAppearance(fieldKey);
                    if (fa != null)
                    {
                        // Unlike GetValueHandle, the indexer always uses the list layout, with no
                        // voucher or multi-approval special case.
                        return fa.GetListCellValue(this.DynamicObject, value);
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        public override bool ColumnContains(string fieldName)
        {
            // True for any mapped name, even when no appearance exists for it; in that case the
            // indexer still returns null.
            return _fieldMaps.ContainsKey(fieldName) || base.ColumnContains(fieldName);
        }

	}
}
