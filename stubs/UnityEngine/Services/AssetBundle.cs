// Stand-in for the Unity engine: AssetBundle and Caching (part of stubs/UnityEngine). Bundle files are not read: a bundle holds no assets.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path))
                return null;
            return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
        }

        public Object Load(string name) => null;

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Caching
    {
        // Nothing is cached by this stand-in, so cleaning always succeeds.
        public static bool CleanCache() => true;
    }
}
