using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class CameraOperatorTests : WorldTest
{
    [Fact]
    public void ASphereFallingForLongerThanTheLimitIsReportedOnceAFall()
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
        Engine.Run(200);
        Assert.Equal(1, deaths);
    }
}
