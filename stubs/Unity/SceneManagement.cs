// Stand-in for Unity: SceneManager (loading a scene is the host's business: StandIn.LoadScene is called),
// and the uGUI/EventSystems namespaces, which the scripts import but whose types they do not use.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => StandIn.LoadScene?.Invoke(sceneBuildIndex.ToString());
        public static void LoadScene(string sceneName) => StandIn.LoadScene?.Invoke(sceneName);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}
