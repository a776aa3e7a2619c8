using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void Job01_WalkAlongTheYawCappedThenBrake()
    {
        Play.Start();
        Play.Do("Mouse_X=3 30");
        Vector3 start = Play.Player.Body.position;
        Play.Do("W 120");
        Vector3 walked = Play.Player.Body.position - start;
        Vector3 yaw = Play.Player.CamPivot.forward.SetY(0).normalized;
        Assert.True(Vector3.Dot(walked.normalized, yaw) > 0.99f);
        Assert.InRange(Play.Player.R.velocity.SetY(0).magnitude, 6, 10.01f);
        Play.Do("60");
        Assert.True(Play.Player.R.velocity.magnitude < 0.01f);
    }
}
