/*
 * Builds small scenes with Program's helpers and steps them through Engine frames, checking
 * traffic cars on their routes and what the player car reports to the managers. The constructor
 * empties Engine's objects, timers and contacts, so each test starts from a bare scene. Run moves
 * the given car forward before each 0.02 s frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;

public class Tests
{
    public Tests() { Engine.Clear(); }

    [Fact]
    public void TrafficCarFollowsItsRouteLevelAndLoops()
    {
        var car = Traffic(Route(new Vector3(0, 0, 10), new Vector3(10, 2, 10), new Vector3(10, 0, 0)), 0, 0);
        Run(2.3f);
        Assert.Equal("Waypoint 0 Waypoint 1 Waypoint 2", string.Join(" ", car.transformsWayPoints.Select(w => w.name)));
        // Waypoint 1 sits 2 m higher than the others, yet the pitch must read 0. A yaw near 90
        // degrees faces +x, the way to waypoint 1 from waypoint 0.
        Assert.InRange(car.transform.eulerAngles.y, 75, 90);
        Assert.Equal(0, car.transform.eulerAngles.x);
        Run(3.2f);
        Assert.Equal(1, car.intAICounter);
    }

    [Fact]
    public void TyresSpinWhileMovingAndStandWhileStopped()
    {
        var car = Traffic(Route(new Vector3(0, 0, 100)), 0, 0);
        car.gobjTyre5 = new GameObject("Tyre");
        car.gobjTyre6 = new GameObject("Tyre");
        Run(0.1f);
        Assert.True(car.gobjTyre4.transform.forward.z < 1);
        Assert.Equal(1, car.gobjTyre5.transform.forward.z);
        car.sixTyres = true;
        Run(0.1f);
        Assert.True(car.gobjTyre6.transform.forward.z < 1);
        Box("Light", "Red", 0, 10);
        Run(0.2f);
        var stopped = car.gobjTyre1.transform.forward;
        Run(0.2f);
        Assert.Equal(stopped, car.gobjTyre1.transform.forward);
    }

    [Fact]
    public void TrafficCarStopsAtARedLightAndDrivesOnWhenClear()
    {
        var car = Traffic(Route(new Vector3(0, 0, 100)), 0, 0);
        var light = Box("Light", "Red", 0, 8);
        Run(0.5f);
        Assert.Equal(0, car.speed);
        light.tag = "Green";
        Run(0.2f);
        Assert.Equal(8, car.speed);
    }

    // A marker on each ray; an untagged box; a red one out of reach.
    [Theory]
    [InlineData("Traffic", "Car", 0, 7, true)]
    [InlineData("Player", "Car", 1.28f, 9, true)]
    [InlineData("Yellow", "Light", 3.4f, 8.3f, true)]
    [InlineData("Untagged", "PYes", -1.28f, 9, true)]
    [InlineData("Untagged", "PYesYes", -3.4f, 8.3f, true)]
    [InlineData("Untagged", "Tree", 0, 7, false)]
    [InlineData("Red", "Light", 0, 13, false)]
    public void SensorsStopForMarkersOnAnyRayWithinSensorLength(string tag, string name, float x, float z, bool stops)
    {
        var car = Traffic(Route(new Vector3(0, 0, 100)), 0, 0);
        // Markers are 0.5 m solid boxes. Those at x = ±1.28 and ±3.4 sit off the straight-ahead
        // line.
        Box(name, tag, x, z, false, 0.5f);
        Run(0.3f);
        Assert.Equal(stops ? 0 : 8, car.speed);
    }

    [Fact]
    public void DestroyerRemovesOnlyCarsWithDestroyMe()
    {
        var doomed = Traffic(Route(new Vector3(0, 0, 100)), 0, 0);
        var kept = Traffic(Route(new Vector3(10, 0, 100)), 10, 0);
        doomed.DestroyMe = true;
        // The 10 m trigger box spans x 0 to 10 and z 5 to 15, so both cars drive into it.
        Box("Destroyer", "Untagged", 5, 10, true, 10);
        Run(2.5f);
        // !doomed uses Object's bool conversion, which is false once Engine.Remove has marked the
        // object destroyed.
        Assert.True(!doomed);
        Assert.True(kept.transform.position.z > 15 && kept);
    }

    [Fact]
    public void CheckpointSpeedAndPassingTriggersReachTheManagers()
    {
        var (car, gm, lm) = Player(0);
        Box("CP1", "CP", 0, 3);
        Box("50", "Speed", 0, 6);
        Box("NoPass", "NoPass", 0, 9);
        Box("Pass", "Pass", 0, 15);
        // 36 km/h is 0.2 m per 0.02 s frame, or 10 m per second. The 1 m car ends the first second
        // near z 10, short of the Pass box at 13 to 17, and crosses it in the second second.
        Run(1, car, 36);
        Assert.Equal(1, lm.checkpoints);
        Assert.Equal(50, gm.speedLimit);
        Assert.True(gm.noPassing);
        Run(1, car, 36);
        Assert.False(gm.noPassing);
    }

    [Fact]
    public void FastHitRecordsDamageAndCrashAtMostOnceInThreeSeconds()
    {
        var (car, gm, _) = Player(0);
        Box("Parked", "Traffic", 0, 5, false, 1);
        Box("Parked", "Traffic", 0, 15, false, 1);
        Box("Parked", "Traffic", 0, 45, false, 1);
        // At 0.2 m a frame, the car meets the boxes at 5, 15 and 45 after about 0.4, 1.4 and 4.4
        // s. Only the first and third are more than 3 s apart.
        Run(2, car, 36);
        Assert.Equal(1, gm.damage);
        Assert.Equal(1, gm.crashes);
        Run(3, car, 36);
        Assert.Equal(2, gm.crashes);
    }

    [Theory]
    [InlineData("Wall", 36)]
    [InlineData("Traffic", 25)]
    public void WallOrSlowBumpRecordsNothing(string tag, float kmh)
    {
        var (car, gm, _) = Player(0);
        Box("Thing", tag, 0, 5, false, 1);
        // Relative velocity is the step divided by deltaTime: 0.2 / 0.02 = 10 m/s at 36 km/h, and
        // about 6.9 m/s at 25 km/h.
        Run(1, car, kmh);
        Assert.Equal(0, gm.damage + gm.crashes);
    }

    // Into the sign, kmh in it for a second, then through a second sign.
    [Theory]
    [InlineData("Stop", 0, 1, 1)]
    [InlineData("Stop", 10, 0, 2)]
    [InlineData("Yield", 18, 1, 1)]
    [InlineData("Yield", 36, 0, 2)]
    public void SignIsObeyedOnceOrMissedByTheTimeTheCarLeaves(string sign, float kmh, int obeyed, int missed)
    {
        var (car, gm, _) = Player(0);
        Box(sign, "Untagged", 0, 5);
        Box(sign, "Untagged", 0, 15);
        // After 0.45 s the car spans z 4 to 5, inside the first sign's box (3 to 7). A second at
        // 10 km/h keeps it inside, while 18 km/h carries it 5 m, out of the box.
        Run(0.45f, car, 36);
        Run(1, car, kmh);
        Run(2, car, 36);
        Assert.Equal(obeyed, gm.signsObeyed);
        Assert.Equal(missed, gm.signsMissed);
    }

    [Fact]
    public void StoppingInsideCompCompletesTheLevel()
    {
        var (car, gm, _) = Player(0);
        Box("Finish", "Comp", 0, 5);
        // The 0.45 s drive leaves the car inside the Comp box at z 5. The driverless second run
        // then holds it still there.
        Run(0.45f, car, 36);
        Assert.False(gm.levelComplete);
        Run(0.5f);
        Assert.True(gm.levelComplete);
    }
}
