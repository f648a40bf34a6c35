/*
 * Holds one talk entry read from an XML element. talkContent is kept whole, and each of its
 * comma-separated parts also goes into talkList in order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;

public class DataDevilTalk {
    public List<string> talkList = new List<string>();

    public DataDevilTalk() {

    }

    public int talkId { get; set; }

    public int talkType { get; set; }

    public int levelId { get; set; }

    public string talkContent { get; set; }

    public void initWithXml(SecurityElement child) {
        talkId = int.Parse(child.Attribute("talk_id"));
        talkType = int.Parse(child.Attribute("talk_type"));
        levelId = int.Parse(child.Attribute("level_id"));
        talkContent = child.Attribute("talk_content");
        // A single part cannot contain a comma. Empty content gives one empty line, and a missing
        // attribute makes Split throw.
        string[] paramArr = talkContent.Split(',');
        for (int i = 0; i < paramArr.Length; i++) {
            talkList.Add(paramArr[i]);
        }
    }

    public static DataDevilTalk DeepClone(DataDevilTalk srcData) {
        return new DataDevilTalk {
            talkId = srcData.talkId,
            talkType = srcData.talkType,
            levelId = srcData.levelId,
            talkContent = srcData.talkContent,
            talkList = new List<string>(srcData.talkList),
        };
    }
}
