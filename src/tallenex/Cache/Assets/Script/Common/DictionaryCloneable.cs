/*
 * A Dictionary subclass that also keeps a separate, reusable copy: DeepClone fills that copy with
 * origin's pairs and ClonealDict returns it. These members never touch the inherited dictionary's
 * own contents.
 */
using System.Collections.Generic;

/// <summary>
/// 字典副本处理
/// </summary>
/// <typeparam name="TKey">键类型</typeparam>
/// <typeparam name="TValue">值类型</typeparam>
public class DictionaryCloneable<TKey, TValue> : Dictionary<TKey, TValue>
{
    private Dictionary<TKey, TValue> clonalDictionary;

    public Dictionary<TKey, TValue> ClonealDict
    {
        get 
        { 
            return this.clonalDictionary; 
        }
    }

    /// <summary>
    /// 深拷贝，深拷贝时，可重用此字典
    /// </summary>
    /// <param name="origin"></param>
    /// <returns></returns>
    public Dictionary<TKey, TValue> DeepClone(Dictionary<TKey, TValue> origin)
    {
        // The first call allocates the copy from origin. Later calls clear and refill the same
        // instance, so any reference a caller already holds sees the new contents. Only the key
        // and value references are copied; reference-type values are shared with origin.
        if (this.clonalDictionary == null)
        {
            this.clonalDictionary = new Dictionary<TKey, TValue>(origin);
        }
        else
        {
            if (this.clonalDictionary.Count > 0)
            {
                this.clonalDictionary.Clear();
            }
            foreach (KeyValuePair<TKey, TValue> kvp in origin)
            {
                this.clonalDictionary.Add(kvp.Key, kvp.Value);
            }
        }
        return this.clonalDictionary;
    }
}
