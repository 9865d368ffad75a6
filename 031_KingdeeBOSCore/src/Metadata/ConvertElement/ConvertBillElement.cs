/*
 * Describes one bill in a conversion definition: its form identifier, a float X and Y position,
 * and its ConvertBillType role, each stored in a backing field and marked SimpleProperty.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
	/// <summary>
	/// 单据对象
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class ConvertBillElement : Element
	{
		private string _formID;
		private float _x; //坐标
		private float _y;
		private ConvertBillType _convertBillType;//范单，源单，目标单标识

		/// <summary>
		/// 单据标识
		/// </summary>
		[SimpleProperty]
		public string FormID
		{
			get { return _formID; }
			set { _formID = value; }
		}
        [SimpleProperty]
		public float X
		{
			get { return _x; }
			set { _x = value; }
		}
        [SimpleProperty]
		public float Y
		{
			get { return _y; }
			set { _y = value; }
		}
        [SimpleProperty]
		public ConvertBillType ConvertBillType
		{
			get { return _convertBillType; }
			set { _convertBillType = value; }
		}
	}
}
