/*
 * getInstance creates the object on first use, or after the last one was destroyed or released,
 * and registers it in Singleton.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour单例基类
/// 第一次取实例时创建一个以类名命名的GameObject并挂上T，切场景不销毁
/// </summary>
public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T getInstance()
    {
        if (!Singleton.IsAlive(instance))
        {
            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            //先登记实例再唤醒，Awake里再取实例时不会重复创建
            go.SetActive(false);
            instance = go.AddComponent<T>();
            Singleton.AddInstance(typeof(T).Name, instance);
            // Activating the object runs Awake of T now that the instance is already set.
            go.SetActive(true);
        }
        return instance;
    }

    public static T GetInstance()
    {
        return getInstance();
    }

    /// <summary>
    /// 释放单例，下次取实例时重新创建
    /// </summary>
    public void Release()
    {
        // Only the current instance clears the static, so a stale one cannot drop a newer one.
        if (ReferenceEquals(instance, this))
        {
            instance = null;
        }
        Singleton.RemoveInstance(typeof(T).Name, this);
        if (this)
        {
            Destroy(gameObject);
        }
    }
}
