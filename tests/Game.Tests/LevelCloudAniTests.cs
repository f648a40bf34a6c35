/*
 * Steps the engine and checks that a LevelCloudAni cloud moves left at a fixed speed while keeping
 * y, and jumps to the right edge after passing the left one.
 */
using UnityEngine;
using Xunit;

public class LevelCloudAniTests
{
    [Fact]
    public void CloudDriftsLeftEachFrameAndWrapsToTheRightEdge()
    {
        Engine.Reset();
        var cloud = new GameObject("Cloud").AddComponent<LevelCloudAni>();
        cloud.transform.localPosition = new Vector3(100, 7, 0);

        Engine.Step(30); // one second at 30 frames a second, 20 units a second
        Assert.Equal(80f, cloud.transform.localPosition.x, 3);
        Assert.Equal(7f, cloud.transform.localPosition.y, 3);

        // One more frame moves it about 0.67 units, past -1130, so it wraps to +1130.
        cloud.transform.localPosition = new Vector3(-1129.5f, 7, 0);
        Engine.Step(1);
        Assert.Equal(1130f, cloud.transform.localPosition.x, 3);
    }
}
