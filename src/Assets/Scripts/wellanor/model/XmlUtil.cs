/*
 * readXml loads a TextAsset by name, and readXmlStr walks its text with an XmlReader, where
 * ReadElement recurses once per element to build a SecurityElement node with escaped attributes
 * and text. Comments, whitespace, processing instructions and the DTD are skipped.
 */
using System.IO;
using System.Security;
using System.Xml;
using UnityEngine;

/// <summary>
/// 读取xml数据文件，返回SecurityElement树；文件不存在时返回null
/// </summary>
public class XmlUtil
{
    // A config table, e.g. "levelData.xml", from the config folder under Resources.
    public static SecurityElement readConfigXml(string fileName)
    {
        return readXml(GlobalConstant.CONFIG_XML_DIR, fileName, false);
    }

    // fromBundle: through GameAssetManager, which takes a patched asset bundle first and Resources otherwise.
    public static SecurityElement readXml(string dir, string fileName, bool fromBundle)
    {
        // The extension is dropped, so "levelData.xml" becomes "levelData", because assets are
        // looked up by name without it.
        string name = Path.ChangeExtension(fileName, null);
        TextAsset textAsset;
        if (fromBundle)
        {
            textAsset = SingletonBase<GameAssetManager>.getInstance().LoadPrefab(dir, name) as TextAsset;
        }
        else
        {
            textAsset = Resources.Load(dir + "/" + name, typeof(TextAsset)) as TextAsset;
        }
        return textAsset == null ? null : readXmlStr(textAsset.text);
    }

    // SecurityElement.FromString only returns null on .NET, so the text is read with System.Xml into the same tree.
    public static SecurityElement readXmlStr(string xml)
    {
        if (string.IsNullOrEmpty(xml))
        {
            return null;
        }
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.IgnoreComments = true;
        settings.IgnoreWhitespace = true;
        settings.IgnoreProcessingInstructions = true;
        settings.DtdProcessing = DtdProcessing.Ignore;
        // A leading byte order mark is trimmed so that it cannot stand before the root element.
        using (XmlReader reader = XmlReader.Create(new StringReader(xml.TrimStart('\uFEFF')), settings))
        {
            if (reader.MoveToContent() != XmlNodeType.Element)
            {
                return null;
            }
            return ReadElement(reader);
        }
    }

    private static SecurityElement ReadElement(XmlReader reader)
    {
        SecurityElement element = new SecurityElement(reader.Name);
        // This is read while still on the element, before the reader moves onto its attributes.
        bool isEmpty = reader.IsEmptyElement;
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                // The reader gives values with entities resolved, so they are escaped back for
                // SecurityElement.
                element.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
            } while (reader.MoveToNextAttribute());
            // Moving back onto the element makes the next Read continue after it.
            reader.MoveToElement();
        }
        if (isEmpty)
        {
            return element;
        }

        string text = null;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // The recursive call consumes the child up to its own end tag, so this loop breaks
                // only on this element's end.
                element.AddChild(ReadElement(reader));
            }
            else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA)
            {
                // Text and CDATA pieces are joined together.
                text += reader.Value;
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
            {
                break;
            }
        }
        if (text != null)
        {
            element.Text = SecurityElement.Escape(text);
        }
        return element;
    }
}
