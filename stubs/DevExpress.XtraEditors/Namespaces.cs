// Stand-in for the DevExpress editors library, written from this program's callers: the callers
// import these namespaces without naming any of their types; each holds one internal marker so that
// the using directives resolve.
namespace DevExpress.XtraEditors.Popup.Events { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Frames { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Calendar { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Filtering { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Filtering.Templates { internal static class NamespaceMarker { } }
namespace DevExpress.XtraEditors.DXErrorProvider { internal static class NamespaceMarker { } }
namespace DevExpress.XtraLayout.Utils { internal static class NamespaceMarker { } }
namespace DevExpress.XtraSplashScreen { internal static class NamespaceMarker { } }
namespace DevExpress.XtraRichEdit.API.Native { internal static class NamespaceMarker { } }
