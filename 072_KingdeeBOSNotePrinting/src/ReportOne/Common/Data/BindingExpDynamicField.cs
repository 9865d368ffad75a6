/*
 * Describes a field backed by a dynamic-field definition for one entity key. Regist attaches that
 * definition to the entity's data extension. It looks up the DataExtend for EntityKey and stops if
 * there is none. It reuses the first DynamicFieldParamter already on that extension, or creates
 * one that holds only this field. A definition whose key matches one already present, ignoring
 * case, is not added again.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

internal class BindingExpDynamicField : Field
{
    private DynamicFieldParamter.DynamicField _dynamicField;
    private string _entityKey;

    public DynamicFieldParamter.DynamicField DynamicField
    {
        get => _dynamicField;
        private set => _dynamicField = value;
    }

    /// <summary>
    /// 实体标识
    /// </summary>
    public string EntityKey
    {
        get => _entityKey;
        private set => _entityKey = value;
    }

    internal BindingExpDynamicField(string name, string desc, string entityKey, DynamicFieldParamter.DynamicField exp)
    {
        Name = name;
        Alias = desc;
        EntityKey = entityKey;
        DynamicField = exp;
    }

    public static BindingExpDynamicField CreateDynamicField(string key, string desc, string entityKey,
        DynamicFieldParamter.DynamicField exp)
    {
        return new BindingExpDynamicField(key, desc, entityKey, exp);
    }

    internal override void Regist(IR1DataManager dm)
    {
        var dataExtend = dm.GetDataExtend(EntityKey);
        // If the entity has no data extension, registration silently does nothing.
        if (dataExtend == null) return;
        var parameter = GetDynamicFieldParamter(dataExtend);
        if (parameter == null)
        {
            parameter = DynamicFieldParamter.Create(new List<DynamicFieldParamter.DynamicField> { DynamicField });
            dataExtend.AddDataExtendParameter(parameter);
        }
        else
        {
            // 需要判断是否已经存在相同的动态字段
            var existDynamicField = parameter.DynamicFields.FirstOrDefault(x =>
                StringUtils.EqualsIgnoreCase(x.DynamicFieldKey, DynamicField.DynamicFieldKey));
            if (existDynamicField != null) return;
            parameter.DynamicFields.Add(DynamicField);
        }
    }

    private DynamicFieldParamter GetDynamicFieldParamter(DataExtend dataExtend)
    {
        // Only the first DynamicFieldParamter is used, so any further ones on the same extension
        // never receive fields.
        return dataExtend.GetParamterList().OfType<DynamicFieldParamter>().FirstOrDefault();
    }
}
