/*
 * Holds the key of a flex-item combination, the query source chosen from a type code, and two
 * lists, field aliases and combo field keys, that callers fill in place.
 */
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Parameters
{
    /// <summary>
    /// 核算项目组合参数对象基类
    /// </summary>
    public class FlexParameters
    {
        /// <summary>
        /// 构建核算项目组合参数对象基类
        /// </summary>
        /// <param name="flexKey">核算项目组合内码</param>
        /// <param name="type">查询表标识</param>
        public FlexParameters(string flexKey, int type = 1)
        {
            FlexKey = flexKey;
            // Only type 2 picks BD_FLEXVALUESDETAIL; 1, the default, and any other value pick
            // BD_FLEXSITEMDETAILV, so new FlexParameters(key, 7) reads from BD_FLEXSITEMDETAILV.
            switch (type)
            {
                case 1:
                    FromId = "BD_FLEXSITEMDETAILV";
                    break;
                case 2:
                    FromId = "BD_FLEXVALUESDETAIL";
                    break;
                default:
                    FromId = "BD_FLEXSITEMDETAILV";
                    break;
            }
        }

        /// <summary>
        /// 核算项目组合内码属性
        /// </summary>
        public string FlexKey { get; private set; }

        /// <summary>
        /// 查询表名属性
        /// </summary>
        public string FromId { get; private set; }

        List<string> _fieldAsNames;

        /// <summary>
        /// 核算项目此记录内容数据项别名
        /// </summary>
        public List<string> FieldAsNames
        {
            get
            {
                // Created empty on first read; with no setter the list can't be replaced, only
                // filled, and a read never returns null.
                if (_fieldAsNames == null)
                {
                    _fieldAsNames = new List<string>();
                }
                return _fieldAsNames;
            }
        }

        List<string> _comboFieldKeys;

        /// <summary>
        /// 核算项目的字段的Key值集合
        /// </summary>
        public List<string> ComboFieldKeys
        {
            get
            {
                // Same lazy, get-only pattern as FieldAsNames.
                if (_comboFieldKeys == null)
                {
                    _comboFieldKeys = new List<string>();
                }
                return _comboFieldKeys;
            }
        }
    }
}
