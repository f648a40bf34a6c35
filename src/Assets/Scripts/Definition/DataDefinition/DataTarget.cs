/*
 * One target row: initWithXml keeps the three description strings as they are and parses the id,
 * icon and progress flag as ints.
 */
using System.Security;

public class DataTarget
{
    public int targetId { get; set; }

    public string targetDes { get; set; }

    public string targetDesRace { get; set; }

    public string targetValueDescRace { get; set; }

    public int targetIcon { get; set; }

    public int showProgress { get; set; }

    public void initWithXml(SecurityElement child)
    {
        targetId = int.Parse(child.Attribute("target_id"));
        targetDes = child.Attribute("target_des");
        targetDesRace = child.Attribute("target_des_race");
        targetValueDescRace = child.Attribute("target_value_desc_race");
        // The icon is read as a number, not a name, so a non-numeric target_icon throws.
        targetIcon = int.Parse(child.Attribute("target_icon"));
        showProgress = int.Parse(child.Attribute("show_progress"));
    }
}
