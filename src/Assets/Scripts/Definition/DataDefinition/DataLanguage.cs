/*
 * One language-table row: initWithXml keeps the word_id and language attributes as raw strings,
 * null when absent.
 */
using System.Security;

public class DataLanguage
{
    public string wordId { get; set; }

    public string language { get; set; }

    public void initWithXml(SecurityElement child)
    {
        wordId = child.Attribute("word_id");
        language = child.Attribute("language");
    }
}
