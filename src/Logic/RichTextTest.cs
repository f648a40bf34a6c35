/*
 * In Start, turns on rich text for the assigned Text and gives it a string with colour and size
 * tags, so the styling is drawn rather than shown as tag text.
 */
using UnityEngine;
using UnityEngine.UI;

public class RichTextTest : MonoBehaviour
{
    public Text curText;

	// Use this for initialization
	void Start ()
    {
        curText.supportRichText = true;
        TextGenerator generator = curText.cachedTextGeneratorForLayout;
        TextGenerationSettings generatorSettings = new TextGenerationSettings();
        generatorSettings.richText = true;

        curText.text = "<color=yellow>RICH</color><size=30><color=black>Some</color></size>";
    }
}
