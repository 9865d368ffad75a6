/*
 * Carries the SQL variable collection of a BOM expansion to the before-expand and after-expand
 * plug-in hooks; the constructor stores the collection as given, with no null check.
 */
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using System;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    public class BomExpandEventArgs :EventArgs
    {
        #region 属性

        public SqlVarItemCollection BomExpandVariable
        {
            get;
            private set;
        }

        #endregion


        #region 构造函数

        public BomExpandEventArgs(SqlVarItemCollection variables)
        {
            this.BomExpandVariable = variables;

        }

        #endregion

    }
}
