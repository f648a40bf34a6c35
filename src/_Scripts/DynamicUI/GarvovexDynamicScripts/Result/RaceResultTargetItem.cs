/*
 * Empty component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class RaceResultTargetItem : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
