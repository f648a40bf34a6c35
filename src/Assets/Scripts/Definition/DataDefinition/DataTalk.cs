/*
 * One line of a level's talk: initWithXml parses the level, timing and side as ints and keeps the
 * text and rabbit picture as strings.
 */
using System.Security;

public class DataTalk
{
    public int levelId { get; set; }

    // 0: before the race, 1: after it
    public int showType { get; set; }

    // 0: left, 1: right
    public int showPos { get; set; }

    public string talkContent { get; set; }

    public string talkRabbitPic { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // A missing level_id, show_type or show_pos makes int.Parse throw.
        levelId = int.Parse(child.Attribute("level_id"));
        showType = int.Parse(child.Attribute("show_type"));
        showPos = int.Parse(child.Attribute("show_pos"));
        talkContent = child.Attribute("talk_content");
        talkRabbitPic = child.Attribute("talk_rabbit_pic");
    }
}
