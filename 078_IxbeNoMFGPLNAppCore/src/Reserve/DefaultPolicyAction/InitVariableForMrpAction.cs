/*
 * Prepares the shared inputs for the MRP reservation-link pipeline, which later actions such as
 * the delete action in this document read. SetLinkMetaAndDataService picks the link metadata and
 * data service from either simulation entries in the operate option or the standard
 * PLN_RESERVELINK and MRP_RESERVELINK forms. The model proxy is then bound to that business info
 * together with a default-value calculator. The working lists start empty, and a fixed map links
 * demand bill forms to their related forms. This action must run before the actions that consume
 * these outputs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.DefaultValueService;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
	public sealed class InitVariableForMrpAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
	{
		public override string Name
		{
			get
			{
				return "InitVariableAction";
			}
		}

		[InputProperty]
		public ReserveLinkPlugInProxy EventProxy { get; set; }

		[InputProperty]
		public Context Context { get; set; }

		[InputProperty]
		public OperateOption Option { get; set; }

		[OutputProperty]
		public BusinessInfo ReserveLinkBusinessInfo { get; set; }

		[OutputProperty]
		public DynamicFormModelProxy LinkModelProxy { get; set; }

		[OutputProperty]
		public ReserveDataService DataService { get; set; }

		[OutputProperty]
		public FormMetadata LinkMetaData { get; set; }

		[OutputProperty]
		public FormMetadata MrpLinkMetaData { get; set; }

		[OutputProperty]
		public Dictionary<string, string> RelationDemandBillForm { get; set; }

		[OutputProperty]
		public List<DynamicObject> DeleteLinks { get; set; }

		[OutputProperty]
		public List<ReserveWarningViewWithDb> WarningLinks { get; set; }

		[OutputProperty]
		public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

		[OutputProperty]
		public List<DynamicObject> ReservelinkData { get; set; }

		[OutputProperty]
		public List<long> LstSalOrderEntryId { get; set; }

		[OutputProperty]
		public List<MrpReserveLinkView> ReserveLinkDataInDb { get; set; }

		public override void Do()
		{
			// This call must come first, because SetContext below reads ReserveLinkBusinessInfo,
			// which is set here.
			SetLinkMetaAndDataService();
			this.LinkModelProxy = new DynamicFormModelProxy();
			ForgaldeRoProvider forgaldeRoProvider = new ForgaldeRoProvider();
			// The proxy gets an IDefaultValueCalculator through the provider as it is bound to the
			// link business info.
			forgaldeRoProvider.Add(typeof(IDefaultValueCalculator), new DefaultValueCalculator());
			this.LinkModelProxy.SetContext(Context, this.ReserveLinkBusinessInfo, forgaldeRoProvider);
			// New empty lists are created so downstream actions can add items without null checks.
			// DeleteLinks and ReservelinkData are the lists the delete action changes.
			this.ReservelinkData = new List<DynamicObject>();
			this.DeleteLinks = new List<DynamicObject>();
			this.WarningLinks = new List<ReserveWarningViewWithDb>();
			this.ReserveBillEntryStatus = new List<ReserveBillStatusInfo>();
			// Keys are demand bill form ids and values are the related form ids. PLN_PLANORDER
			// maps to itself.
			RelationDemandBillForm = new Dictionary<string, string>
			{
					{ "PRD_MO", "PRD_PPBOM" },
					{ "SUB_SUBREQORDER", "SUB_PPBOM" },
					{ "PLN_PLANORDER", "PLN_PLANORDER" }
			};
			this.LstSalOrderEntryId = new List<long>();
		}

		private void SetLinkMetaAndDataService()
		{
			bool value = false;
			// When the flag is present, both metadata objects are read from the option, so the
			// caller must have stored "SimLinkFormMetadata"; otherwise simLinkMeta stays null and
			// reading BusinessInfo throws.
			if (Option.TryGetVariableValue<bool>("SimReserveLinkService", out value))
			{
				FormMetadata simLinkMeta = null;
				Option.TryGetVariableValue("SimLinkFormMetadata", out simLinkMeta);
				this.ReserveLinkBusinessInfo = simLinkMeta.BusinessInfo;
				this.LinkMetaData = simLinkMeta;
				FormMetadata simMrpLinkMeta = null;
				// No check follows, so MrpLinkMetaData is null when this entry is absent.
				Option.TryGetVariableValue("SimMrpLinkFormMetadata", out simMrpLinkMeta);
				this.MrpLinkMetaData = simMrpLinkMeta;
				// The simulation service is built from the simulated link business info instead of
				// the standard reserve data service.
				this.DataService = new SimReserveDataService(this.Context, this.ReserveLinkBusinessInfo);
			}
			else
			{
				// This direct cast throws if the loaded item is not FormMetadata, whereas the "as"
				// cast for MRP_RESERVELINK below yields null instead.
				FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_RESERVELINK", true);
				this.ReserveLinkBusinessInfo = formMetadata.BusinessInfo;
				this.LinkMetaData = formMetadata;
				this.MrpLinkMetaData = AppServiceContext.MetadataService.Load(this.Context, "MRP_RESERVELINK", true) as FormMetadata;
				this.DataService = new ReserveDataService(this.Context);
			}
		}
	}
}
