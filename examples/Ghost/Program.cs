// The ghost library: a few frames of a bunny recorded (its position as a stream of values, a jump as an
// event, a carrot collected by touching a SimpleCollector), saved to bytes, loaded and replayed to
// subscribers. Run with: dotnet run --project examples/Ghost
using System;
using System.IO;
using UnityEngine;
using UnitySocial.Ghost;

static class Program
{
    static void Main()
    {
        Headless.Player.Start(Path.Combine(Path.GetTempPath(), "ghost-example"), false);
        Application.logMessageReceived += (message, stack, type) => Console.WriteLine(message);
        Headless.Player.AddScene("Ghost", () => new GameObject("Ghost", typeof(GhostManager)));
        Headless.Player.Launch();

        // A carrot to collect, and a bunny (tagged "Player") falling onto it.
        var carrot = new GameObject("Carrot", typeof(BoxCollider2D), typeof(SimpleCollector));
        carrot.GetComponent<BoxCollider2D>().isTrigger = true;
        SimpleCollector collector = carrot.GetComponent<SimpleCollector>();
        collector.eventName = "carrot";
        collector.value = 1;
        var bunny = new GameObject("Bunny", typeof(Rigidbody2D), typeof(BoxCollider2D));
        bunny.tag = "Player";
        bunny.transform.position = new Vector3(0f, 1.5f, 0f);

        IRecordingManager recording = GhostManager.recording;
        recording.Start();
        Headless.Player.Frame();
        for (int frame = 0; frame < 40; frame++)
        {
            recording.RecordValue("position", bunny.transform.position);
            if (frame == 10) recording.SendEvent("jump");
            Headless.Player.Frame();
        }
        recording.Stop();
        Headless.Player.Frame();
        byte[] data = recording.GetRecordedData();
        Console.WriteLine("recorded " + data.Length + " bytes over " + recording.currentTime.ToString("F2") + " s");

        // The position stream is delivered every frame, blended between the recorded values; shown here
        // every tenth of a second. Events come once each.
        IReplayingManager replaying = GhostManager.replaying;
        replaying.Load(data);
        EventEntry position = default(EventEntry);
        replaying.Subscribe("position", e => position = e);
        replaying.Subscribe("jump", e => Console.WriteLine(e.time.ToString("F2") + " s: jump"));
        replaying.Subscribe("carrot", e => Console.WriteLine(e.time.ToString("F2") + " s: carrot worth " + e.valueDouble));
        replaying.Start();
        Headless.Player.Frame();
        while (replaying.isReplaying)
        {
            Headless.Player.Run(0.1f);
            Console.WriteLine(position.time.ToString("F2") + " s: position " + position.valueVector3);
        }
        Console.WriteLine("replayed " + replaying.duration.ToString("F2") + " s");
    }
}
