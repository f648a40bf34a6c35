/*
 * SingletonBase registers an instance here under its type name when it creates it, and removes the
 * entry in Release.
 */
using System.Collections.Generic;

/// <summary>
/// 已创建的单例登记表
/// OnDestroy里先查询再取实例，避免退出时把已销毁的单例又创建出来
/// </summary>
public class Singleton
{
    private static Dictionary<string, UnityEngine.Object> instanceDict = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// 单例是否存在（已销毁的返回false，查询本身不会创建）
    /// </summary>
    public static bool IsCreatedInstance(string typeName)
    {
        UnityEngine.Object instance;
        return instanceDict.TryGetValue(typeName, out instance) && IsAlive(instance);
    }

    internal static void AddInstance(string typeName, UnityEngine.Object instance)
    {
        instanceDict[typeName] = instance;
    }

    internal static void RemoveInstance(string typeName, UnityEngine.Object instance)
    {
        UnityEngine.Object current;
        // Only the registered instance removes the entry, so releasing a stale copy keeps a newer
        // one registered.
        if (instanceDict.TryGetValue(typeName, out current) && ReferenceEquals(current, instance))
        {
            instanceDict.Remove(typeName);
        }
    }

    internal static bool IsAlive(UnityEngine.Object instance)
    {
        // ReferenceEquals catches a real null, and Unity's bool conversion is false for destroyed
        // objects.
        return !ReferenceEquals(instance, null) && instance;
    }
}
