using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor
{
	// Token: 0x0200014C RID: 332
	// (Invoke) Token: 0x06001526 RID: 5414
	public delegate void EvaluateParameterValuesNeededHandler(IEnumerable<string> names);
}
