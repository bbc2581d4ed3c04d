// Namespaces that the scripts' using lines name and that hold nothing the scripts use.

namespace GarbeRio.Client { }
namespace GarbeRio.Platform { }
namespace GarbeRio.SimpleJSON { }
namespace GarbeRio.Extraordinaries.Client { }
namespace GarbeRio.Extraordinaries.GameConstants { }
namespace GarbeRio.GameEngine.AI { }
namespace GarbeRio.GameEngine.AssetBundling { }
namespace GarbeRio.GameEngine.Messages { }
namespace GarbeRio.GameEngine.ResourceManagement { }
namespace GarbeRio.GameEngine.Server { }
namespace Messages.GameEngineMessages { }
namespace Messages.Server.Async.Client { }
namespace Messages.UnityMessages { }
namespace Jalriria { }
namespace OpenMatch { }
