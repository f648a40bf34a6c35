/*
 * Builds a static lookup from command id to handler name by reflecting over CmdConstant, then
 * initialises MessageDispatcher. getCmd returns the name, or null for an id never registered.
 */
using System;
using System.Collections;
using System.Reflection;

public class CmdMessage
{
	public static System.Collections.Hashtable CMD_TABLE = new Hashtable();
	public static void init()
	{
        Assembly asm = Assembly.GetExecutingAssembly();
		// Found only while CmdConstant stays in the global namespace of this assembly; otherwise
		// type is null and the next line throws.
		Type type = asm.GetType("CmdConstant");
		FieldInfo[] fields = type.GetFields();
		for (int i = 0, count = fields.Length; i < count; i ++ )
		{
			FieldInfo field = fields[i];
			if (field.FieldType.Name != "Int16")
            {
                continue;
            }
			string name = field.Name;
			short value = (short)field.GetValue(null);
			CMD_TABLE[value] = "do" + name;
		}
		MessageDispatcher.Init();
	}
	
	public static string getCmd(short cmd) 
	{
		return (string)CMD_TABLE[cmd];
	}
}
