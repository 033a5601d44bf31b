/*
 * Checks the fall report raised through OnSphereDeath: one unbroken fall past the time limit is
 * reported once, while several short descents whose total is above that limit are not reported at
 * all.
 */
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class CameraOperatorTests : WorldTest
{
    [Fact]
    public void ASphereFallingForLongerThanTheLimitIsReportedOnceAFallAndHopsDoNotAddUp()
    {
        Gameplay gameplay = GameplayScene.Play();
        int deaths = 0;
        gameplay.OnSphereDeath += () => deaths++;
        gameplay.SetSpawnPoint(new OrientedPoint(new Vector3(20, 0.5f, 0), Quaternion.identity));
        gameplay.Respawn();

        Engine.Run(90);
        Assert.Equal(0, deaths);
        Engine.Run(30);
        Assert.Equal(1, deaths);
        gameplay.SetSpawnPoint(new OrientedPoint(new Vector3(0, 0.5f, 0), Quaternion.identity));
        gameplay.Respawn();
        // Three hops at 8 m/s: each descent lasts 8 / 9.81 = 0.82 s, together 2.4 s, above the limit of 1.5 s.
        for (int hop = 0; hop < 3; hop++)
        {
            gameplay.physicalSphere.GetComponent<Rigidbody>().velocity = Vector3.up * 8;
            // Each hop rises and falls for about 2 × 0.82 = 1.63 s, and 120 frames are meant to
            // let it land before the next push sets the velocity again.
            Engine.Run(120);
        }
        Assert.Equal(1, deaths);
    }
}
