/*
 * Shows three ways a type can be used by foreach. Start loops over the first two with empty loop
 * bodies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class _EnumerableTest : MonoBehaviour
{
    /// <summary>
    /// foreach accepts this type through its public GetEnumerator method alone, even though the
    /// type implements no enumerable interface.
    /// </summary>
    class EnumeratorYieldTest
    {
        public IEnumerator<string> GetEnumerator()
        {
            yield return "a";

            yield return "b";

            yield return "c";
        }
    }

    class EnumerableYieldTest
    {
        public IEnumerable<string> IGetEnumerator()
        {
            yield return "a";

            yield return "b";

            yield return "c";
        }

        public IEnumerator<string> GetEnumerator()
        {
            // Each call starts a fresh run of the iterator, so every foreach begins again at "a".
            return IGetEnumerator().GetEnumerator();
        }
    }

    class EnumerableTest : IEnumerable, IEnumerable<int>
    {
        int[] ar = new int[] { 1, 2, 3, 4, 5 };

        #region IEnumerable Members

        /// <summary>
        /// Explicit non-generic implementation; it returns the same kind of enumerator as the
        /// generic method.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new IntEnumerator(ar);
        }

        public IEnumerator<int> GetEnumerator()
        {
            return new IntEnumerator(ar);
        }

        #endregion
    }

    public class IntEnumerator : IEnumerator<int>
    {
        int[] ar;

        /// <summary>
        /// -1 means positioned before the first element. Reading Current before the first MoveNext
        /// indexes -1 and throws.
        /// </summary>
        int pos = -1;

        public IntEnumerator(int[] ar)
        {
            // Works on its own copy, so later changes to the source array do not affect this
            // enumeration.
            this.ar = new int[ar.Length];

            for (int i = 0; i < ar.Length; i++)
            {
                this.ar[i] = ar[i];
            }
        }

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get
            {
                return ar[pos];
            }
        }

        #endregion

        #region IEnumerator<int> Members

        public int Current
        {
            get
            {
                return ar[pos];
            }
        }

        public bool MoveNext()
        {
            // For 5 items, pos steps from 0 to 4 and the sixth call returns false. For an empty
            // array, the first call returns false.
            if (pos < (ar.Length - 1))
            {
                pos++;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Moves back before the first element, so enumeration can start again.
        /// </summary>
        public void Reset()
        {
            pos = -1;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {

        }
        #endregion
    }


    void Start()
    {
        EnumeratorYieldTest tp = new EnumeratorYieldTest();

        foreach(string a in tp)
        {
            
        }
       
        EnumerableYieldTest yt = new EnumerableYieldTest();
        foreach(string a in yt)
        {

        }

    }
}
