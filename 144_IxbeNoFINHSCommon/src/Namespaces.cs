// IxbeNo.FIN.HS.Common: the sub-namespaces the HS plug-ins import; the types they use stand in the namespaces named in the files.
namespace IxbeNo.FIN.HS.Common.BusinessEntity { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.BusinessEntity.BizEntity { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.BusinessEntity.CostMonitor { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.BusinessEntity.Enum { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.BusinessEntity.HS { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.BusinessEntity.Report { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.BusinessEntity.Report.SysReport { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.Core { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.Core.ExchangeQuerier { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.Core.Interface { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.Common.Utils { internal static class NamespaceMarker { } }
namespace IxbeNo.FIN.HS.PropertyModel.CommonModel { internal static class NamespaceMarker { } }
