/*
 * A plain list of FormulaInfo entries that adds no members of its own.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
	public class FormulaList : List<FormulaInfo>
	{
	}
}
