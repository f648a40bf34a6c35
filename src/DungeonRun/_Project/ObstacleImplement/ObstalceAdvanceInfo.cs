/*
 * Per-track table of sections, each pairing a generated "Sec_NN" label with an XML name, plus
 * lookups into a SectionAdvanceInfo. Setting SectionNum rebuilds the whole array and discards any
 * XML names already assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObstalceAdvanceInfo : MonoBehaviour 
{
    [SerializeField]
    public SectionSpawn[] SectionInfo;
    public SectionAdvanceInfo sectionCtrl;

    public string preName = "Sec_";
    public string templatePreName = "Template_";

    [Serializable]
    public class SectionSpawn
    {
        public string secIndex;
        public string xmlName;

        public SectionSpawn(int index)
        {
            // Labels are 1-based and padded to two digits, so index 0 gives Sec_01 and index 9
            // gives Sec_10.
            if ((index = index + 1) > 9)
                secIndex = string.Format("Sec_{0}", index);
            else
                secIndex = string.Format("Sec_0{0}", index);
        }
    }

    public void SetSectionEle(int index ,string xmlName)
    {
        SectionInfo[index].xmlName = xmlName;
    }

    public int SectionNum
    {
        get
        {
            return SectionInfo.Length;
        }
        set
        {
            SectionInfo = new SectionSpawn[value];
            for(int i=0;i<value;i++)
            {
                SectionInfo[i] = new SectionSpawn(i);
            }
        }
    }

    public SectionAdvanceInfo.SectionBase GetSectionBaseEle(int sectionNum)
    {
        // sectionNum is 1-based, so 1 returns secInfoList[0].
        return sectionCtrl.secInfoList[sectionNum - 1];
    }

    public List<Transform> GetTargetPoints()
    {
        return sectionCtrl.raceTotalPoints;
    }
}
