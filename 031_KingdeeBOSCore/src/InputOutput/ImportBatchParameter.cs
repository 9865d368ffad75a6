/*
 * Import batch parameter whose constructor passes its arguments unchanged to
 * ImportBatchParameterBase, defaulting batchCount 0, dataStartIndex 2, colNameIndex -1.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.InputOutput
{
    [Serializable]
    public class ImportBatchParameter : ImportBatchParameterBase
    {
        public ImportBatchParameter(string filePath, int batchCount = 0, int dataStartIndex= 2, int colNameIndex = -1):base(filePath,batchCount,dataStartIndex,colNameIndex)
        {
            
        }
    }
}
