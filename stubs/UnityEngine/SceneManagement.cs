// Stand-in for the game engine's scene management namespace: nothing of it is called, only the
// using in MenuController names it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
