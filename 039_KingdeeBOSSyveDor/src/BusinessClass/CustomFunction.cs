/*
 * Builds a custom function from a group of data rows that share one function id. The group key
 * becomes Id, the FNumber of the first row becomes Name, and every row in the group becomes one
 * CustomFunctionParameter.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 自定义函数
    /// </summary>
    [Serializable]
    public class CustomFunction
    {
        public CustomFunction(IGrouping<long, DynamicObject> dataGroup) 
        {
            Id = dataGroup.Key;
            Name = Convert.ToString(dataGroup.First()["FNumber"]);//公式编号
            InitParameter(dataGroup);
        }

        public long Id { get; set; }
        
        public string Name { get; set; }
        /// <summary>
        /// 函数参数
        /// </summary>
        public List<CustomFunctionParameter> CustomFunctionParameters { get; set; }

        public CustomFunctionParameter GetParameterBySeq(int seq)
        {
            // Returns the first parameter whose Seq matches, or null when none does; when sequence
            // numbers repeat, the row order in the group decides which one is returned.
            return CustomFunctionParameters.FirstOrDefault(p => p.Seq == seq);
        }

        private  void InitParameter(IEnumerable<DynamicObject> paramDatas) 
        {
            CustomFunctionParameters = new List<CustomFunctionParameter>();
            foreach (var data in paramDatas) 
            {
                CustomFunctionParameters.Add(new CustomFunctionParameter(data));    
            }
        }

        
    }
}
