/*
 * Awake fills a 25-slot array with 1 to 25. Each press of the Begin button draws all 25 values in
 * random order without repeats. It does this by taking a random entry from a fresh list copy and
 * removing it, and adds a line break after every fifth value.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShuerTest : MonoBehaviour
{
    int[] shuerArray = new int[25];
    float mtriggerAtBeginingTime;
    List<int> tmpList = new List<int>();

    void Awake()
    {
        for(int i = 0; i < shuerArray.Length; i++)
        {
            shuerArray[i] = i + 1;
        }
    }

    void OnGUI()
    {
        if(GUILayout.Button("Begin",GUILayout.Width(70)))
        {
            mtriggerAtBeginingTime = Time.realtimeSinceStartup;
            string msg = string.Empty;
            tmpList = new List<int>(shuerArray);

            int linePerCount = 0;
            for(int i = 24;i >= 0;i--)
            {
                // The int Range excludes its maximum, so the index falls in 0..i, and the list
                // holds exactly i+1 items at that moment.
                int index = Random.Range(0, i + 1);
                msg += tmpList[index] + "   ";
                tmpList.RemoveAt(index);
                if(++linePerCount== 5)
                {
                    linePerCount = 0;
                    msg += "\n";
                }
            }
        }
    }

}
