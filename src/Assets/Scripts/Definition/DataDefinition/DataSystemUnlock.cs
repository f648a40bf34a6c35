/*
 * One system-unlock row: initWithXml parses the system id as an int and keeps the title and
 * description as strings.
 */
using System.Security;

public class DataSystemUnlock
{
    public int unlockSystemId { get; set; }

    public string unlockSystemTitle { get; set; }

    public string unlockSystemDes { get; set; }

    public void initWithXml(SecurityElement child)
    {
        unlockSystemId = int.Parse(child.Attribute("unlock_system_id"));
        unlockSystemTitle = child.Attribute("unlock_system_title");
        unlockSystemDes = child.Attribute("unlock_system_des");
    }
}
