/*
 * Blurs the attached camera's image after rendering. Each frame the source is first shrunk into a
 * temporary render texture. That texture is then run through a pair of shader passes
 * blurIterations times and written to the screen. blurType picks which pass pair is used, and
 * blurSize, scaled to the smaller size, sets how far apart the samples are. With isOneTime the
 * blur runs once and is kept in bluredRenderTexture, and later frames show that stored image.
 * StartBlur and Update let blurSize rise toward 3 over time.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Blur/Blur C# (Optimized)")]
[RequireComponent(typeof(Camera))]
public class Blur : PostEffectsBase
{
    public enum BlurType
    {
        StandardGauss = 0,
        SgxGauss = 1,
    }

    // 使用几倍小的RT进行模糊，越大模糊系数越大
    [Range(0, 2)]
    public int downsample = 1;
    // 模糊范围大小,参考值：shader中采样偏移量叠加：>3不同方向，>0.5指定方向
    [Range(0, 10)]
    public float blurSize = 3.0f;
    // 迭代次数，越大模糊的越均匀
    [Range(1, 4)]
    public int blurIterations = 2;
    public BlurType blurType = BlurType.StandardGauss;
    public Shader blurShader;

    private Material blurMaterial = null;

    public bool isOneTime = false;      //模糊是否只执行一次
    private bool isStart = false;       //是否开始模糊
    private int blurTime = 0;           //模糊多少次了
    private RenderTexture bluredRenderTexture = null;       //模糊后的纹理,只有执行一次模糊有作用

    /// <summary>
    /// After StartBlur, blurSize grows by one unit per second of frame time until it reaches 3; the
    /// last step is not clamped, so it can end slightly above 3.
    /// </summary>
    void Update()
    {
        if (isStart)
        {
            if (blurSize < 3)
            {
                blurSize += Time.deltaTime;
            }

        }
    }

    /// <summary>
    /// Sets the starting spread and begins the ramp in Update; e.g. StartBlur(1) reaches 3 after
    /// about two seconds.
    /// </summary>
    public void StartBlur(int startValue)
    {
        blurSize = startValue;
        isStart = true;
    }

    //检查shader是否有效
    public override bool CheckResources()
    {
        CheckSupport(false);
        //创建材质球
        blurMaterial = CheckShaderAndCreateMaterial(blurShader, blurMaterial);

        if (!isSupported)
        {
            ReportAutoDisable();
        }

        return isSupported;
    }

    void OnDisable()
    {
        if (blurMaterial)
        {
            DestroyImmediate(blurMaterial);
        }
    }

    //render到屏幕上
    //source：输入当前帧场景图像渲染贴图，默认格式ARGB32
    //destination：将要渲染到屏幕上的图像；
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // In one-time mode every frame after the first shows the stored blurred texture, and so
        // does a frame where resources are unavailable.
        if (!CheckResources() || (isOneTime && blurTime > 0))
        {
            Graphics.Blit(bluredRenderTexture, destination);
            return;
        }
        blurTime++;
        // Scales the offset to the smaller texture: downsample 1 gives 1/2, so blurSize 3 becomes
        // 1.5 and _Parameter is (1.5, -1.5, 0, 0).
        float widthMod = 1.0f / (1.0f * (1 << downsample));

        blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod, -blurSize * widthMod, 0.0f, 0.0f));

        source.filterMode = FilterMode.Bilinear;

        // Each downsample step halves both sides, e.g. 1920x1080 at downsample 1 gives 960x540.
        int rtW = source.width >> downsample;
        int rtH = source.height >> downsample;

        RenderTexture rt0 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
        rt0.filterMode = FilterMode.Bilinear;
        // Pass 0 copies the full-size image into the small texture before the blur loop.
        Graphics.Blit(source, rt0, blurMaterial, 0);

        // StandardGauss uses shader passes 1 and 2 and SgxGauss uses passes 3 and 4; each
        // iteration runs the first pass, then the second.
        var passOffs = blurType == BlurType.StandardGauss ? 0 : 2;

        for (int i = 0; i < blurIterations; i++)
        {
            float iterationOffs = (i * 1.0f);
            // The offset widens by one per iteration, so with a base of 1.5 the iterations use
            // 1.5, then 2.5.
            blurMaterial.SetVector("_Parameter", new Vector4(blurSize * widthMod + iterationOffs, -blurSize * widthMod - iterationOffs, 0.0f, 0.0f));

            RenderTexture rt1 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rt1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(rt0, rt1, blurMaterial, 1 + passOffs);
            // Each temporary is released as soon as it has been read, so at most two exist at
            // once, and the final rt0 is released at the end.
            RenderTexture.ReleaseTemporary(rt0);
            rt0 = rt1;

            rt1 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rt1.filterMode = FilterMode.Bilinear;
            Graphics.Blit(rt0, rt1, blurMaterial, 2 + passOffs);
            RenderTexture.ReleaseTemporary(rt0);
            rt0 = rt1;
        }

        //模糊一次
        if (isOneTime)
        {
            // Copies the blurred image into a persistent texture of the smaller size, while this
            // frame still shows the unblurred source.
            bluredRenderTexture = new RenderTexture(rtW, rtH, 0, source.format);
            Graphics.Blit(rt0, bluredRenderTexture);
            Graphics.Blit(source, destination);
        }
        else
        {
            Graphics.Blit(rt0, destination);
        }

        RenderTexture.ReleaseTemporary(rt0);
    }

}
