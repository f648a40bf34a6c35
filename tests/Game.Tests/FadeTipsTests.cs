/*
 * Builds a FadeTips on a Text with a child Image as its background, and steps the engine to follow
 * one tip: it fades in, shows its text, then fades out, clears its text and deactivates.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FadeTipsTests
{
    [Fact]
    public void TipFadesInShowsItsTextThenFadesOutClearsAndHides()
    {
        Engine.Reset();
        var go = new GameObject("Tips");
        var text = go.AddComponent<Text>();
        var bg = new GameObject("BG").AddComponent<Image>();
        bg.transform.SetParent(go.transform);
        text.rectTransform.sizeDelta = new Vector2(200, 40);
        bg.rectTransform.sizeDelta = new Vector2(0, 60);
        var tips = go.AddComponent<FadeTips>();
        tips.Tips = text;
        tips.BG = bg;

        tips.SetImgTips("Stamina +5", 30, 1f);
        Engine.Step(18); // 0.6 s: faded in
        Assert.Equal("Stamina +5", text.text);
        Assert.Equal(1f, text.color.a, 3);
        // 230 is the text's width of 200 plus the 30 passed to SetImgTips.
        Assert.Equal(230f, bg.rectTransform.sizeDelta.x, 3); // fitted to the text after the frame's end
        Assert.True(go.activeSelf);

        Engine.Step(36); // 1.8 s: the delayed fade-out (1 s + 0.5 s) has completed
        Assert.Equal(0f, text.color.a, 3);
        Assert.Equal(string.Empty, text.text);
        Assert.False(go.activeSelf);
    }
}
