// Stand-in: namespaces the library imports from the host's framework libraries but takes no type from.
// Each holds one internal placeholder so that its using directive resolves.
namespace SyncfusionExtensions { internal static class Placeholder { } }
namespace Sage.Windows.Forms.UIAgents { internal static class Placeholder { } }
namespace Sage.Windows.Forms.Suite.SageBuilder { internal static class Placeholder { } }
namespace Sage.Windows.Forms.ErrorReporting { internal static class Placeholder { } }
namespace Sage.UI.ExceptionManagementLibrary { internal static class Placeholder { } }
namespace Sage.Windows.Forms.UserInterface { internal static class Placeholder { } }
namespace Sage.Windows.Forms.ExceptionHandling { internal static class Placeholder { } }
namespace Sage.Windows.Forms.UIUtilities.UIErrorReporting.Exceptions { internal static class Placeholder { } }
namespace Sage.TaskExecutor { internal static class Placeholder { } }
namespace Sage.LS1.MetaDataInterfaces { internal static class Placeholder { } }
