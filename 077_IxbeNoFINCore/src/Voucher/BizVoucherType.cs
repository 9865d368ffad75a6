/*
 * Describes the shape of a business voucher header for the platform's dynamic-object ORM. Each
 * scalar value is registered as a typed DynamicProperty mapped to its database column alias, and
 * the voucher's entry rows sit under a collection property typed by BizVoucherEntryType.
 * CreateProperties builds this schema and keeps each registered handle in a private field. The
 * read-only accessors hand those cached handles to callers, who use them on DynamicObject
 * instances instead of name strings. The cached handles are not serialized, so OnDeserialization
 * fetches each one again from the base property collection by its registered name, and those names
 * must match the ones used at registration.
 */
using System;

using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Voucher
{
	/// <summary>
	/// Serializable so the type description can travel with serialized voucher data. Only
	/// _entityType and the base class's own state survive that trip; every DynamicProperty field is
	/// rebuilt afterwards in OnDeserialization.
	/// </summary>
	[Serializable]
	public class BizVoucherType : DynamicObjectType
	{
		/// <summary>
		/// Public name constants, kept next to the schema so callers can refer to the voucher
		/// entity and its table without repeating the literals.
		/// </summary>
		public const string DEFAULTENTITYNAME = "BizVoucher";
		public const string TABLENAME = "t_BAS_Voucher";
		/// <summary>
		/// Cached handle to the registered Id property. Like every other DynamicProperty field
		/// here, it is excluded from serialization and is null until CreateProperties or
		/// OnDeserialization assigns it.
		/// </summary>
		[NonSerialized]
		private DynamicProperty _idProperty;
		/// <summary>
		/// Unlike the property handles, the entry type is not marked NonSerialized, so the same
		/// BizVoucherEntryType instance is kept through serialization and EntityType still returns
		/// it afterwards.
		/// </summary>
		private BizVoucherEntryType _entityType;
		[NonSerialized]
		private DynamicProperty _entityProperty;
		[NonSerialized]
		private DynamicProperty _templateIDProperty;
		[NonSerialized]
		private DynamicProperty _tmplGroupIDProperty;
		[NonSerialized]
		private DynamicProperty _sourceBillKeyProperty;
		[NonSerialized]
		private DynamicProperty _sourceBillIDProperty;
		[NonSerialized]
		private DynamicProperty _sourceBillNoProperty;
		[NonSerialized]
		private DynamicProperty _glVoucherIDProperty;
		[NonSerialized]
		private DynamicProperty _accountBookIdProperty;
		[NonSerialized]
		private DynamicProperty _dateProperty;
		[NonSerialized]
		private DynamicProperty _busDateProperty;
		[NonSerialized]
		private DynamicProperty _yearProperty;
		[NonSerialized]
		private DynamicProperty _periodProperty;
		[NonSerialized]
		private DynamicProperty _billNoProperty;
		[NonSerialized]
		private DynamicProperty _voucherGroupIdProperty;
		[NonSerialized]
		private DynamicProperty _voucherGroupNoProperty;
		[NonSerialized]
		private DynamicProperty _referenceProperty;
		[NonSerialized]
		private DynamicProperty _settleTypeIdProperty;
		[NonSerialized]
		private DynamicProperty _settleNoProperty;
		[NonSerialized]
		private DynamicProperty _debitTotalProperty;
		[NonSerialized]
		private DynamicProperty _creditTotalProperty;
		[NonSerialized]
		private DynamicProperty _creatorIdProperty;
		[NonSerialized]
		private DynamicProperty _createDateProperty;
		[NonSerialized]
		private DynamicProperty _modifierIdProperty;
		[NonSerialized]
		private DynamicProperty _modifyDateProperty;
		[NonSerialized]
		private DynamicProperty _documentStatusProperty;
		[NonSerialized]
		private DynamicProperty _checkedProperty;
		[NonSerialized]
		private DynamicProperty _checkerIdProperty;
		[NonSerialized]
		private DynamicProperty _auditDateProperty;
		[NonSerialized]
		private DynamicProperty _invalidProperty;
		[NonSerialized]
		private DynamicProperty _adjustPeriodProperty;
		[NonSerialized]
		private DynamicProperty _isErrorProperty;
		[NonSerialized]
		private DynamicProperty _isUpdateProperty;
		[NonSerialized]
		private DynamicProperty _systemIDProperty;
		[NonSerialized]
		private DynamicProperty _buildGlVoucherProperty;
		[NonSerialized]
		private DynamicProperty _baseCurrencyIDProperty;
		[NonSerialized]
		private DynamicProperty _isIniVoucherProperty;
		[NonSerialized]
		private DynamicProperty _exStatusProperty;
		[NonSerialized]
		private DynamicProperty _attachMentsProperty;
		[NonSerialized]
		private DynamicProperty _vchSortProperty;
		/// <summary>
		/// Registers every header column in turn and then the entry collection, saving each
		/// returned handle in its field. Each call passes a null default, false, and an attribute
		/// whose Alias is the physical column name. The first argument is the logical name, which
		/// OnDeserialization must use again verbatim.
		/// </summary>
		private void CreateProperties()
		{
			// Id is the only registration that uses the SimplePropertyAttribute(true) constructor;
			// every other column uses the parameterless form. It maps to column FVoucherId, not
			// FId.
			this._idProperty = base.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FVoucherId"
			});
			this._billNoProperty = base.RegisterSimpleProperty("BillNo", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FBillNo"
			});
			this._templateIDProperty = base.RegisterSimpleProperty("TemplateID", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FTemplateID"
			});
			this._tmplGroupIDProperty = base.RegisterSimpleProperty("TmplGroupID", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FTmplGroupID"
			});
			this._sourceBillKeyProperty = base.RegisterSimpleProperty("SourceBillKey", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FSourceBillKey"
			});
			// Identifiers such as SourceBillID, GLVoucherID and AccountBookId are long, while
			// TemplateID, TmplGroupID and SourceBillKey are strings. Values written through these
			// handles must use the matching CLR type.
			this._sourceBillIDProperty = base.RegisterSimpleProperty("SourceBillID", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FSourceBillID"
			});
			this._sourceBillNoProperty = base.RegisterSimpleProperty("SourceBillNo", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FSourceBillNo"
			});
			this._glVoucherIDProperty = base.RegisterSimpleProperty("GLVoucherID", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FGLVoucherID"
			});
			this._accountBookIdProperty = base.RegisterSimpleProperty("AccountBookId", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FAccountBookId"
			});
			this._dateProperty = base.RegisterSimpleProperty("Date", typeof(DateTime), null, false, new SimplePropertyAttribute
			{
				Alias = "FDate"
			});
			// The logical name here is "FBusDate", with the F prefix, unlike the other properties.
			// The column alias is upper-case FBUSDATE. Lookups by name must use "FBusDate", as
			// OnDeserialization does.
			this._busDateProperty = base.RegisterSimpleProperty("FBusDate", typeof(DateTime), null, false, new SimplePropertyAttribute
			{
				Alias = "FBUSDATE"
			});
			// Year and Period are int, while AdjustPeriod further down is long. Code that copies
			// between them must allow for the different widths.
			this._yearProperty = base.RegisterSimpleProperty("Year", typeof(int), null, false, new SimplePropertyAttribute
			{
				Alias = "FYear"
			});
			this._periodProperty = base.RegisterSimpleProperty("Period", typeof(int), null, false, new SimplePropertyAttribute
			{
				Alias = "FPeriod"
			});
			this._voucherGroupIdProperty = base.RegisterSimpleProperty("VoucherGroupId", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FVoucherGroupId"
			});
			// VoucherGroupNo is registered as long, not string, even though SettleNo and BillNo
			// are strings.
			this._voucherGroupNoProperty = base.RegisterSimpleProperty("VoucherGroupNo", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FVoucherGroupNo"
			});
			this._referenceProperty = base.RegisterSimpleProperty("Reference", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FReference"
			});
			this._settleTypeIdProperty = base.RegisterSimpleProperty("SettleTypeId", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FSettleTypeId"
			});
			this._settleNoProperty = base.RegisterSimpleProperty("SettleNo", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FSettleNo"
			});
			// The debit and credit totals are decimal, so sums stay exact in base-10 arithmetic
			// rather than floating point.
			this._debitTotalProperty = base.RegisterSimpleProperty("DebitTotal", typeof(decimal), null, false, new SimplePropertyAttribute
			{
				Alias = "FDebitTotal"
			});
			this._creditTotalProperty = base.RegisterSimpleProperty("CreditTotal", typeof(decimal), null, false, new SimplePropertyAttribute
			{
				Alias = "FCreditTotal"
			});
			this._creatorIdProperty = base.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FCreatorId"
			});
			this._createDateProperty = base.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute
			{
				Alias = "FCreateDate"
			});
			this._modifierIdProperty = base.RegisterSimpleProperty("ModifierId", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FModifierId"
			});
			this._modifyDateProperty = base.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new SimplePropertyAttribute
			{
				Alias = "FModifyDate"
			});
			this._documentStatusProperty = base.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FDocumentStatus"
			});
			// Checked is a bool in memory but is stored in a one-character fixed-length string
			// column. The same pattern is used for Invalid, IsError, IsUpdate, BuildGlVoucher,
			// IsIniVoucher and ExStatus, seven flags in all. Converting between the bool and the
			// stored character is left to the ORM layer.
			this._checkedProperty = base.RegisterSimpleProperty("Checked", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FChecked",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			this._checkerIdProperty = base.RegisterSimpleProperty("CheckerId", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FCheckerId"
			});
			this._auditDateProperty = base.RegisterSimpleProperty("AuditDate", typeof(DateTime), null, false, new SimplePropertyAttribute
			{
				Alias = "FAuditDate"
			});
			this._invalidProperty = base.RegisterSimpleProperty("Invalid", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FInvalid",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			this._adjustPeriodProperty = base.RegisterSimpleProperty("AdjustPeriod", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FAdjustPeriod"
			});
			this._isErrorProperty = base.RegisterSimpleProperty("IsError", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FIsError",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			this._isUpdateProperty = base.RegisterSimpleProperty("IsUpdate", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FIsUpdate",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			this._systemIDProperty = base.RegisterSimpleProperty("SystemID", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FSystemID"
			});
			this._buildGlVoucherProperty = base.RegisterSimpleProperty("BuildGlVoucher", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FBuildGlVoucher",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			this._baseCurrencyIDProperty = base.RegisterSimpleProperty("BaseCurrencyID", typeof(long), null, false, new SimplePropertyAttribute
			{
				Alias = "FBaseCurrencyID"
			});
			this._isIniVoucherProperty = base.RegisterSimpleProperty("IsIniVoucher", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FIsIniVoucher",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			this._exStatusProperty = base.RegisterSimpleProperty("ExStatus", typeof(bool), null, false, new SimplePropertyAttribute
			{
				Alias = "FExStatus",
				DbType = System.Data.DbType.StringFixedLength,
				Size = 1
			});
			// The logical name is "AttachtMents", spelled differently from the column alias
			// FAttachMents and from the accessor AttachMentsProperty. Name-based access and
			// OnDeserialization must use "AttachtMents" exactly.
			this._attachMentsProperty = base.RegisterSimpleProperty("AttachtMents", typeof(int), null, false, new SimplePropertyAttribute
			{
				Alias = "FAttachMents"
			});
			this._vchSortProperty = base.RegisterSimpleProperty("VchSort", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FVchSort"
			});
			// A new entry type is created each time the schema is built, and it is kept in a field
			// so EntityType can expose it.
			this._entityType = new BizVoucherEntryType();
			// Registered last, as a collection property whose element type is BizVoucherEntryType,
			// with an empty attribute array. Each voucher's entry rows live in this collection
			// under the name "Entity".
			this._entityProperty = base.RegisterCollectionProperty("Entity", this._entityType, null, new object[0]);
		}
		/// <summary>
		/// Re-links each NonSerialized handle to the restored property collection. Without this
		/// step every accessor except EntityType would return null after deserialization. Each
		/// lookup uses the same logical name string that CreateProperties registered.
		/// </summary>
		protected override void OnDeserialization(object sender)
		{
			// Runs before the lookups below, because they read base.Properties, which the base
			// handler restores.
			base.OnDeserialization(sender);
			// Each lookup goes by logical name, not column alias. For example "Id" is used here,
			// not "FVoucherId".
			this._idProperty = base.Properties["Id"];
			this._billNoProperty = base.Properties["BillNo"];
			this._templateIDProperty = base.Properties["TemplateID"];
			this._tmplGroupIDProperty = base.Properties["TmplGroupID"];
			this._sourceBillKeyProperty = base.Properties["SourceBillKey"];
			this._sourceBillIDProperty = base.Properties["SourceBillID"];
			this._sourceBillNoProperty = base.Properties["SourceBillNo"];
			this._glVoucherIDProperty = base.Properties["GLVoucherID"];
			this._accountBookIdProperty = base.Properties["AccountBookId"];
			this._dateProperty = base.Properties["Date"];
			// Uses the registered name "FBusDate", which carries the F prefix, not "BusDate".
			this._busDateProperty = base.Properties["FBusDate"];
			this._yearProperty = base.Properties["Year"];
			this._periodProperty = base.Properties["Period"];
			this._voucherGroupIdProperty = base.Properties["VoucherGroupId"];
			this._voucherGroupNoProperty = base.Properties["VoucherGroupNo"];
			this._referenceProperty = base.Properties["Reference"];
			this._settleTypeIdProperty = base.Properties["SettleTypeId"];
			this._settleNoProperty = base.Properties["SettleNo"];
			this._debitTotalProperty = base.Properties["DebitTotal"];
			this._creditTotalProperty = base.Properties["CreditTotal"];
			this._creatorIdProperty = base.Properties["CreatorId"];
			this._createDateProperty = base.Properties["CreateDate"];
			this._modifierIdProperty = base.Properties["ModifierId"];
			this._modifyDateProperty = base.Properties["ModifyDate"];
			this._documentStatusProperty = base.Properties["DocumentStatus"];
			this._checkedProperty = base.Properties["Checked"];
			this._checkerIdProperty = base.Properties["CheckerId"];
			this._auditDateProperty = base.Properties["AuditDate"];
			this._invalidProperty = base.Properties["Invalid"];
			this._adjustPeriodProperty = base.Properties["AdjustPeriod"];
			this._isErrorProperty = base.Properties["IsError"];
			this._isUpdateProperty = base.Properties["IsUpdate"];
			this._systemIDProperty = base.Properties["SystemID"];
			this._buildGlVoucherProperty = base.Properties["BuildGlVoucher"];
			this._baseCurrencyIDProperty = base.Properties["BaseCurrencyID"];
			this._isIniVoucherProperty = base.Properties["IsIniVoucher"];
			this._exStatusProperty = base.Properties["ExStatus"];
			// Uses the registered spelling "AttachtMents". This string must stay the same as the
			// one in CreateProperties.
			this._attachMentsProperty = base.Properties["AttachtMents"];
			this._vchSortProperty = base.Properties["VchSort"];
			// The collection handle is restored by name like the scalar ones. _entityType needs no
			// lookup because it was serialized with the object.
			this._entityProperty = base.Properties["Entity"];
		}
		/// <summary>
		/// Each accessor from here on returns the cached field unchanged. The handle it returns can
		/// be used to get or set the matching value on a DynamicObject built from this type.
		/// </summary>
		public DynamicProperty IdProperty
		{
			get
			{
				return this._idProperty;
			}
		}
		/// <summary>
		/// Returns the element type of the Entity collection. It is needed to build or inspect
		/// entry rows, and it remains set after deserialization because its field is serialized.
		/// </summary>
		public BizVoucherEntryType EntityType
		{
			get
			{
				return this._entityType;
			}
		}
		/// <summary>
		/// Handle to the entry collection. Reading it from a voucher object gives that voucher's
		/// entry rows.
		/// </summary>
		public DynamicProperty EntityProperty
		{
			get
			{
				return this._entityProperty;
			}
		}
		public DynamicProperty TemplateIDProperty
		{
			get
			{
				return this._templateIDProperty;
			}
		}
		public DynamicProperty TmplGroupIDProperty
		{
			get
			{
				return this._tmplGroupIDProperty;
			}
		}
		public DynamicProperty SourceBillKeyProperty
		{
			get
			{
				return this._sourceBillKeyProperty;
			}
		}
		public DynamicProperty SourceBillIDProperty
		{
			get
			{
				return this._sourceBillIDProperty;
			}
		}
		public DynamicProperty SourceBillNoProperty
		{
			get
			{
				return this._sourceBillNoProperty;
			}
		}
		public DynamicProperty GLVoucherIDProperty
		{
			get
			{
				return this._glVoucherIDProperty;
			}
		}
		public DynamicProperty AccountBookIdProperty
		{
			get
			{
				return this._accountBookIdProperty;
			}
		}
		public DynamicProperty DateProperty
		{
			get
			{
				return this._dateProperty;
			}
		}
		/// <summary>
		/// Returns the handle registered as "FBusDate" and mapped to column FBUSDATE.
		/// </summary>
		public DynamicProperty BusDateProperty
		{
			get
			{
				return this._busDateProperty;
			}
		}
		public DynamicProperty YearProperty
		{
			get
			{
				return this._yearProperty;
			}
		}
		public DynamicProperty PeriodProperty
		{
			get
			{
				return this._periodProperty;
			}
		}
		public DynamicProperty BillNoProperty
		{
			get
			{
				return this._billNoProperty;
			}
		}
		public DynamicProperty VoucherGroupIdProperty
		{
			get
			{
				return this._voucherGroupIdProperty;
			}
		}
		public DynamicProperty VoucherGroupNoProperty
		{
			get
			{
				return this._voucherGroupNoProperty;
			}
		}
		public DynamicProperty ReferenceProperty
		{
			get
			{
				return this._referenceProperty;
			}
		}
		public DynamicProperty SettleTypeIdProperty
		{
			get
			{
				return this._settleTypeIdProperty;
			}
		}
		public DynamicProperty SettleNoProperty
		{
			get
			{
				return this._settleNoProperty;
			}
		}
		public DynamicProperty DebitTotalProperty
		{
			get
			{
				return this._debitTotalProperty;
			}
		}
		public DynamicProperty CreditTotalProperty
		{
			get
			{
				return this._creditTotalProperty;
			}
		}
		public DynamicProperty CreatorIdProperty
		{
			get
			{
				return this._creatorIdProperty;
			}
		}
		public DynamicProperty CreateDateProperty
		{
			get
			{
				return this._createDateProperty;
			}
		}
		public DynamicProperty ModifierIdProperty
		{
			get
			{
				return this._modifierIdProperty;
			}
		}
		public DynamicProperty ModifyDateProperty
		{
			get
			{
				return this._modifyDateProperty;
			}
		}
		public DynamicProperty DocumentStatusProperty
		{
			get
			{
				return this._documentStatusProperty;
			}
		}
		/// <summary>
		/// The handle's value is a bool, even though the column stores a single character.
		/// </summary>
		public DynamicProperty CheckedProperty
		{
			get
			{
				return this._checkedProperty;
			}
		}
		public DynamicProperty CheckerIdProperty
		{
			get
			{
				return this._checkerIdProperty;
			}
		}
		public DynamicProperty AuditDateProperty
		{
			get
			{
				return this._auditDateProperty;
			}
		}
		public DynamicProperty InvalidProperty
		{
			get
			{
				return this._invalidProperty;
			}
		}
		public DynamicProperty AdjustPeriodProperty
		{
			get
			{
				return this._adjustPeriodProperty;
			}
		}
		public DynamicProperty IsErrorProperty
		{
			get
			{
				return this._isErrorProperty;
			}
		}
		public DynamicProperty IsUpdateProperty
		{
			get
			{
				return this._isUpdateProperty;
			}
		}
		public DynamicProperty SystemIDProperty
		{
			get
			{
				return this._systemIDProperty;
			}
		}
		public DynamicProperty BuildGlVoucherProperty
		{
			get
			{
				return this._buildGlVoucherProperty;
			}
		}
		public DynamicProperty BaseCurrencyIDProperty
		{
			get
			{
				return this._baseCurrencyIDProperty;
			}
		}
		public DynamicProperty IsIniVoucherProperty
		{
			get
			{
				return this._isIniVoucherProperty;
			}
		}
		public DynamicProperty ExStatusProperty
		{
			get
			{
				return this._exStatusProperty;
			}
		}
		/// <summary>
		/// Returns the property registered as "AttachtMents". The accessor's spelling differs from
		/// the registered name.
		/// </summary>
		public DynamicProperty AttachMentsProperty
		{
			get
			{
				return this._attachMentsProperty;
			}
		}
		/// <summary>
		/// Last accessor, returning the string handle mapped to column FVchSort. It is null if
		/// neither CreateProperties nor OnDeserialization has run.
		/// </summary>
		public DynamicProperty VchSortProperty
		{
			get
			{
				return this._vchSortProperty;
			}
		}
	}
}
