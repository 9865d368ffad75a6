/*
 * Serializable list of BaseDataObjFilterObject that adds no members of its own.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.Objects
{
	[Serializable]
	public class BaseDataObjFilterObjectCollection : List<BaseDataObjFilterObject>
	{
	}
}
