/*
 * When the component starts, it builds one waypoint path. It loads a parent prefab and a waypoint
 * prefab from Resources, instantiates the parent as Waypoints1, and records that name in its
 * AIWaypointBaseInfo. It then switches on the SplinePathWaypoints show flag, creates four
 * waypoints WP_1 to WP_4 at fixed world positions, and parents them under the parent.
 */
using UnityEngine;
using DG.Tweening;

public class WaypointsFactory : MonoBehaviour
{
    public bool isDebug = false;

    // Use this for initialization
    void Start()
    {
        // If no GameObject sits at this Resources path, the cast yields null and the Instantiate
        // after it throws.
        GameObject wayPointPerfab = Resources.Load(DalsarexConstant.PREFAB_WAYPOINTS_PARENT, typeof(GameObject)) as GameObject;
        GameObject wayPointInst = Instantiate(wayPointPerfab) as GameObject;
        wayPointInst.name = "Waypoints1";
        AIWaypointBaseInfo info = wayPointInst.GetComponent<AIWaypointBaseInfo>();
        // Set after the rename, so parentName holds Waypoints1 rather than Unity's default clone
        // name.
        info.parentName = wayPointInst.name;
        SplinePathWaypoints splineInfo = wayPointInst.GetComponent<SplinePathWaypoints>();
        splineInfo.show = true;

        // One prefab feeds all four waypoints; each Instantiate makes a separate object.
        GameObject wayPointChildPerfab = Resources.Load(DalsarexConstant.PREFAB_WAYPOINT, typeof(GameObject)) as GameObject;
        GameObject wayPointChild1 = Instantiate(wayPointChildPerfab) as GameObject;
        GameObject wayPointChild2 = Instantiate(wayPointChildPerfab) as GameObject;
        GameObject wayPointChild3 = Instantiate(wayPointChildPerfab) as GameObject;
        GameObject wayPointChild4 = Instantiate(wayPointChildPerfab) as GameObject;

        wayPointChild1.name = "WP_1";
        wayPointChild2.name = "WP_2";
        wayPointChild3.name = "WP_3";
        wayPointChild4.name = "WP_4";

        wayPointChild1.transform.position = new Vector3(-11.21f, 0.25f, 15.79f);
        wayPointChild2.transform.position = new Vector3(-1.3f, 0.25f, 13.2f);
        wayPointChild3.transform.position = new Vector3( 0.99f, 0.25f, 3.08f);
        wayPointChild4.transform.position = new Vector3(0.357f, 0.25f, -6.466f);

        // Assigning transform.parent keeps world position, so the coordinates above survive;
        // parenting in this order makes WP_1 to WP_4 the sibling order.
        wayPointChild1.transform.parent = wayPointInst.transform;
        wayPointChild2.transform.parent = wayPointInst.transform;
        wayPointChild3.transform.parent = wayPointInst.transform;
        wayPointChild4.transform.parent = wayPointInst.transform;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
