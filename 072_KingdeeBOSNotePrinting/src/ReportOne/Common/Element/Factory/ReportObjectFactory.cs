/*
 * Maps string keys to toolbox items and creates report objects through each item's object factory;
 * it also holds a lazily created list exposed by getXmlTransTrain.
 */
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;

public class ReportObjectFactory
{
    // 控件创建的工厂
    private readonly Dictionary<string, IToolboxItem> _mapItem = new();

    private ArrayList _xmlTransTrain;

    /// <summary>
    ///     增加一个控件创建项
    /// </summary>
    /// <param name="key" />
    /// <param name="value" />
    public void add(string key, IToolboxItem value)
    {
        // Dictionary.Add throws if the key is already registered.
        _mapItem.Add(key, value);
    }

    public IReportObject create(string key)
    {
        // An unregistered key throws KeyNotFoundException from the indexer.
        var item = _mapItem[key];
        return item.getAnObjectFactory().create();
    }

    public ArrayList getXmlTransTrain()
    {
        if (_xmlTransTrain == null) _xmlTransTrain = new ArrayList();

        return _xmlTransTrain;
    }
}
