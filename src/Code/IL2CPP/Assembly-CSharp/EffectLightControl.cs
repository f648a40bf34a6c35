/*
 * Plays a two-stage light effect: one particle object flies along a curve to a fixed end point,
 * then stops emitting and a second object appears; Default resets both.
 */
using DG.Tweening;
using UnityEngine;

public class EffectLightControl : MonoBehaviour {
    public GameObject Partricle1;
    public ParticleSystem partricle1;
    public GameObject Partricle2;
    public GameObject LeftPos;
    public GameObject MiddlePos;
    public GameObject UpPos;
    public GameObject endPos;

    private void OnAwark()
    {
        Partricle1.Visible(false);
        Partricle2.Visible(false);
    }
    public void ShowEffect(Vector3 StartPos,Vector3 Pos)
    {
        // Killing running tweens first lets a new call restart the flight from the start.
        Partricle1.transform.DOKill();
        Partricle1.Visible(true);
        partricle1.enableEmission = true;
        Partricle2.Visible(false);
        Partricle1.transform.position = StartPos;
        Vector3[] path = new Vector3[] { StartPos, Pos,endPos.transform.position };
        // The CatmullRom path passes through all three points within 0.5 s.
        Partricle1.transform.DOPath(path, 0.5f, PathType.CatmullRom).OnComplete(()=> {
            partricle1.enableEmission = false;
            Partricle2.Visible(true);
        });

    }
    public void Default() {
        Partricle1.Visible(false);
        Partricle2.Visible(false);
        partricle1.enableEmission = true;
    }
}
