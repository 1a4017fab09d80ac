// Stand-in: SharePoint namespaces that the project's files name in using directives but use nothing of.
namespace Microsoft.SharePoint.Utilities { internal static class Marker { } }
namespace Microsoft.SharePoint.Workflow { internal static class Marker { } }
namespace Microsoft.SharePoint.Security { internal static class Marker { } }
namespace Microsoft.SharePoint.WebControls { internal static class Marker { } }
namespace Microsoft.SharePoint.WebPartPages { internal static class Marker { } }
