using UnityEngine;
using Xunit;
using static PlayerKit;

public class FootTests : EngineTest
{
    static void Ground(fpscontroller p) { Engine.Send(p.grounded, "OnTriggerStay", p.CBody); }

    [Fact]
    public void WalkRunLookJumpAndFallToDeath()
    {
        var m = Main();
        var p = Player(m);
        p.gameObject.SetActive(true);
        Ground(p); Engine.Frame();
        Input.Hold("forward");
        for (int i = 0; i < 5; i++) { Ground(p); Engine.Frame(); }
        Assert.Equal(3f, p.RB.velocity.magnitude, 2);
        Assert.True(p.RB.velocity.z > 2.9f);
        Input.Hold("run");
        for (int i = 0; i < 5; i++) { Ground(p); Engine.Frame(); }
        Assert.Equal(6f, p.RB.velocity.magnitude, 2);
        Input.Release("run"); Input.Release("forward");
        Input.SetAxis("Mouse X", 30);
        Ground(p); Engine.Frame();
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(30f, p.Tb.eulerAngles.y, 1);
        p.RB.velocity = Vector3.zero;
        Input.Press("jump");
        Ground(p); Engine.Frame();
        Assert.True(p.RB.velocity.y > 0);
        Assert.False(p.died);
        p.RB.velocity = new Vector3(0, -30, 0);
        Engine.Frame();
        p.RB.velocity = Vector3.zero;
        Engine.Frame();
        Assert.True(p.died);
        Assert.True(m.died);
        Assert.True(p.DeadV.enabled);
        Assert.Empty(Engine.Exceptions);
    }
}
