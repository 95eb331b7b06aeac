using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static PlayerKit;

public class CarRulesTests : EngineTest
{
    static List<AudioSource> Shots() { return (List<AudioSource>)typeof(mainscript).GetField("OneShotAudios", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null); }

    static carscript Ready(mainscript m, out fpscontroller p)
    {
        p = Player(m); var c = Car(m);
        c.groupScript = Idle<audioBasedOnInteriorsensscript>();
        p.gameObject.SetActive(true); c.gameObject.SetActive(true);
        Engine.Frame();
        return c;
    }

    [Fact]
    public void ImpactPicksClipTierBySpeed_HardStopBloodiesAndHonks()
    {
        var m = Main();
        var k = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
        m.collide0 = new[] { k[0] }; m.collide1 = new[] { k[1] }; m.collide2 = new[] { k[2] }; m.collide3 = new[] { k[3] };
        var c = Ready(m, out var p);
        c.collisionSoundM = 0.1f;
        var wall = T("wall", null).gameObject.AddComponent<BoxCollider>();
        var at = new ContactPoint(new Vector3(1, 2, 3), Vector3.up, wall, wall, 0);
        foreach (var (v, clip, vol) in new[] { (1f, k[0], 1f), (3f, k[1], 0.3f), (6f, k[2], 0.6f), (8f, k[3], 0.8f) }) {
            Engine.Send(c, "OnCollisionEnter", new Collision(wall, new Vector3(0, 0, v), at));
            var s = Shots()[Shots().Count - 1];
            Assert.Same(clip, s.clip);
            Assert.Equal(vol, s.volume, 4);
            Assert.Equal(at.point, s.transform.position);
        }
        int n = Shots().Count;
        Engine.Send(c, "OnCollisionEnter", new Collision(wall, new Vector3(0, 0, 0.4f), at));
        Assert.Equal(n, Shots().Count);

        Parts(c, "blood1", "blood2"); c.SBlood01 = k[0]; c.blood1.SetActive(false); c.blood2.SetActive(false);
        c.driving = true;
        c.RB.velocity = new Vector3(0, 0, 10); Engine.Frame();
        c.RB.velocity = Vector3.zero; Engine.Frame();
        Assert.False(c.blood1.activeSelf);
        c.RB.velocity = new Vector3(0, 0, 20); Engine.Frame();
        c.RB.velocity = Vector3.zero; Engine.Frame();
        Assert.True(c.blood1.activeSelf && c.blood2.activeSelf && c.hornHit);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AutopilotTakesNearestRoadPoint_SteersTowardIt_AdvancesAlongTheRoad()
    {
        var m = Main();
        var c = Ready(m, out var p);
        m.napszak.t = 500;
        c.headlights = new List<partslotscript> { T("hl1", c.transform, new Vector3(-1, 0, 2)).gameObject.AddComponent<partslotscript>(), T("hl2", c.transform, new Vector3(1, 0, 2)).gameObject.AddComponent<partslotscript>() };
        m.nG.roads = new List<newGenScript.road>();
        foreach (var v in new[] { new Vector3(0, 0, -300), new Vector3(-3, 0, 40), new Vector3(30, 0, 60) })
            m.nG.roads.Add(new newGenScript.road(null, null) { g = T("road", null, v).gameObject });
        var rs = c.gameObject.AddComponent<roadscript>();
        Engine.Frame();
        Assert.Same(m.nG.roads[1].g.transform, rs.TNR);
        Engine.Frame();
        Assert.True(c.driving && c.iignition);
        Assert.Equal(1f, c.ithrottle);
        Assert.True(c.ig1Down);
        Assert.InRange(c.isteer, -0.6f, -0.5f);
        c.transform.position = new Vector3(-3, 0, 35);
        Engine.Frame();
        Assert.Same(m.nG.roads[2].g.transform, rs.TNR);
        Assert.Equal(1f, c.isteer);
        Assert.Empty(Engine.Exceptions);
    }
}
