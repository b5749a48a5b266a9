using UnityEngine;

// Plays Unity's part: builds the scene that the scripts expect and runs one short drive.
public static class Program
{
    public static GameObject Box(string name, string tag, float x, float z, bool trigger = true, float size = 4)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, 0, z);
        var c = g.AddComponent<Collider>();
        c.size = new Vector3(size, 1, size);
        c.isTrigger = trigger;
        return g;
    }

    // Runs frames of 0.02 s, moving the driven car forward at kmh first, as its driver would.
    public static void Run(float seconds, GameObject driven = null, float kmh = 0)
    {
        for (int i = 0; i < seconds / 0.02f; i++)
        {
            if (driven) driven.transform.position += new Vector3(0, 0, kmh / 3.6f * 0.02f);
            Engine.Frame(0.02f);
        }
    }

    public static Transform Route(params Vector3[] waypoints)
    {
        var path = new GameObject("Path").transform;
        for (int i = 0; i < waypoints.Length; i++)
        {
            var waypoint = new GameObject("Waypoint " + i).transform;
            waypoint.position = waypoints[i];
            waypoint.parent = path;
        }
        return path;
    }

    // The player car, and the managers it reports to.
    public static (GameObject, MyGameManager, Levelmanager) Player(float x)
    {
        var managers = new GameObject("Managers");
        var player = Box("Player", "Player", x, 0, false, 1);
        player.AddComponent<CarDetector>();
        return (player, managers.AddComponent<MyGameManager>(), managers.AddComponent<Levelmanager>());
    }

    public static AIMove Traffic(Transform path, float x, float z)
    {
        var car = Box("Traffic car", "Traffic", x, z, false, 1).AddComponent<AIMove>();
        car.PathGroup = path;
        car.distFrompath = 0.5f;
        car.gobjTyre1 = new GameObject("Tyre");
        car.gobjTyre2 = new GameObject("Tyre");
        car.gobjTyre3 = new GameObject("Tyre");
        car.gobjTyre4 = new GameObject("Tyre");
        return car;
    }

    static void Main()
    {
        // A square route with a red light on its first side and a Destroyer on its third.
        var path = Route(new Vector3(0, 0, 40), new Vector3(20, 0, 40), new Vector3(20, 0, 0), new Vector3(0, 0, 0));
        var light = Box("Light", "Red", 0, 20);
        Box("Destroyer", "Untagged", 20, 20);
        var first = Traffic(path, 0, 0);
        var second = Traffic(path, 20, 38);
        second.intAICounter = 2;
        second.DestroyMe = true;
        // The player's road, along x = -30.
        var (player, gm, lm) = Player(-30);
        Box("CP", "CP", -30, 10);
        Box("50", "Speed", -30, 20);
        Box("NoPass", "NoPass", -30, 30);
        Box("Pass", "Pass", -30, 45);
        Box("Stop", "Untagged", -30, 60);
        Box("Yield", "Untagged", -30, 80);
        Box("Stop", "Untagged", -30, 100);
        Box("Parked car", "Traffic", -30, 115, false, 2);
        Box("Finish", "Comp", -30, 130);
        // km/h until each time: halt at a Stop, slow through the Yield, run a Stop, halt at the end.
        var stretches = new[] { (4.32f, 50), (5.32f, 0), (6.42f, 50), (8.92f, 15), (12.11f, 50), (99, 0) };

        for (int frame = 1; frame <= 1250; frame++)
        {
            float time = frame * 0.02f;
            if (frame == 300)
            {
                light.tag = "Green";
            }
            bool there = second;
            Run(0.02f, player, System.Array.Find(stretches, s => time <= s.Item1).Item2);
            if (there && !second)
            {
                Debug.Log("Second traffic car removed at the Destroyer");
            }
            if (frame % 125 == 0)
            {
                Debug.Log($"{time:0.0} s: player {gm.speed:0} km/h, traffic car at {first.transform.position.x:0}, {first.transform.position.z:0}");
            }
        }
        Debug.Log($"Checkpoints {lm.checkpoints}, limit {gm.speedLimit}, no passing {gm.noPassing}, damage {gm.damage}, crashes {gm.crashes}, obeyed {gm.signsObeyed}, missed {gm.signsMissed}, complete {gm.levelComplete}");
    }
}
