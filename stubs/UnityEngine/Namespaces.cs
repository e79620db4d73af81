// The engine's UI, event system and scene management namespaces, which the game names in `using`
// lines but calls nothing from. Stand-in written for this project.
namespace UnityEngine.UI { class Unused { } }
namespace UnityEngine.EventSystems { class Unused { } }
namespace UnityEngine.SceneManagement { class Unused { } }
