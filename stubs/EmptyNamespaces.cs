// Stand-in for namespaces that src/ imports but takes nothing from: each needs only to exist.
namespace DarkTonic.MasterAudio { internal static class Placeholder { } }
namespace HedgehogTeam.EasyTouch { internal static class Placeholder { } }
namespace PathologicalGames { internal static class Placeholder { } }
namespace OrbCreationExtensions { internal static class Placeholder { } }
namespace Toy { internal static class Placeholder { } }
namespace Gameplay.Gui { internal static class Placeholder { } }
