// Stand-in: namespaces of outside libraries that the game's files import and never use.
// They hold no types, so they are compiled into the game itself (see Game.csproj).
namespace Facebook.MiniJSON { }
namespace Evvedor { }
namespace RT { }
namespace Holoville.HOTween.Plugins { }
