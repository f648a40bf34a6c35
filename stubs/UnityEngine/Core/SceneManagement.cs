// Stand-in for the Unity engine: namespace UnityEngine.SceneManagement (part of stubs/UnityEngine). The game only
// imports the namespace; scenes load through Application.LoadLevel*.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
