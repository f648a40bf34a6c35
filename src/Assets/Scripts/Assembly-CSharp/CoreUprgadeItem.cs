/*
 * Displays one upgradable attribute: a pair of labels, a layered slider set from a fraction and a
 * max string, a max icon with its caption, and a particle effect that replays when its visibility
 * is toggled off and then on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreUprgadeItem : MonoBehaviour
{
    public Text AttText;

    public MultilayerSlider AttSlider;
    public ParticleSystem particleSys;

    public Text MaxText;

    public GameObject MaxIcon;

    public Text AllVerisonText;

    void Start()
    {

    }

    public void Upgrade(float nowDataPer, string maxData, bool IsMax, string max)
    {
        AttSlider.SetSliderValue(nowDataPer, maxData);
        MaxIcon.Visible(IsMax);
        MaxText.text = max;
    }

    public void ParticeSysPerform()
    {
        particleSys.Visible(false);
        particleSys.Visible(true);
    }

    public void SetAttText(string text, string text1)
    {
        AttText.text = text;
        AllVerisonText.text = text1;
    }

}
