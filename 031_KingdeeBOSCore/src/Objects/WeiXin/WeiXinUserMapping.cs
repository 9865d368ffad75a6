/*
 * Adds only an obsolete OfficialAccType; the attribute directs callers to the parent's AccType.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
namespace  Kingdee.BOS.Core.Objects.WeiXin {
	public class WeiXinUserMapping : WeiXinContext{


		[Obsolete("废弃，改用父类里面的AccType吧")]
		public WeiXinOfficialAccountType OfficialAccType { get; set; }

	}


}
