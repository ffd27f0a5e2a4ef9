using System;
using System.Globalization;
using System.IO;
using Spine.Unity;
using UnityEngine;
using Xunit;
using State = CharacterManager.CharacterState;

/// <summary>
/// Starts the example's scene on a fresh stand-in (a new data folder, a fixed seed) and drives it
/// with the typed lines a user gives.
/// </summary>
public abstract class PetTest : IDisposable
{
    protected readonly string dataFolder = Directory.CreateTempSubdirectory("pets").FullName;
    protected readonly StringWriter output = new StringWriter();
    protected DesktopPetHost host;

    protected PetTest() { StartAgain(); }

    /// <summary>A new start of the program on the same data folder.</summary>
    protected void StartAgain()
    {
        PlayerLoop.Reset();
        Application.persistentDataPath = dataFolder;
        UnityEngine.Random.InitState(1);
        host = new DesktopPetHost();
        host.Start();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Directory.Delete(dataFolder, true);
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines) host.Execute(line, output);
    }

    /// <summary>What the program writes to the console while the action runs.</summary>
    protected static string Console(Action action)
    {
        TextWriter console = System.Console.Out;
        var captured = new StringWriter();
        System.Console.SetOut(captured);
        try { action(); }
        finally { System.Console.SetOut(console); }
        return captured.ToString();
    }

    protected int Count { get { return host.characters.transform.childCount; } }
    protected CharacterContextMenu Character(int index = 0) { return host.characters.transform.GetChild(index).GetComponent<CharacterContextMenu>(); }
    protected GameObject Skin(int index = 0) { return Character(index).activeSkin; }
    protected CharacterManager Manager(int index = 0) { return Skin(index).GetComponent<CharacterManager>(); }
    protected State StateOf(int index = 0) { return Manager(index).currentState; }
    protected Vector2 Position(int index = 0) { return Skin(index).transform.position; }
    protected string LastSound() { return Character().GetComponent<AudioSource>().lastOneShot.name; }
    protected string SaveFile() { return File.ReadAllText(Path.Combine(dataFolder, "character_data.json")); }

    protected Spine.Bone Bone(string name)
    {
        return Skin().transform.GetChild(0).GetComponent<SkeletonAnimation>().skeleton.FindBone(name);
    }

    /// <summary>The world position of the active skin's part with that tag (Ball, Pat, Tickle).</summary>
    protected Vector2 Part(string tag)
    {
        foreach (Transform part in Skin().transform)
        {
            if (part.CompareTag(tag)) return part.TransformPoint(part.GetComponent<BoxCollider2D>().offset);
        }
        throw new ArgumentException(tag);
    }

    protected void PointAt(Vector2 world)
    {
        Vector2 pixel = ToScreen(world);
        Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", pixel.x, pixel.y));
    }

    protected static Vector2 ToScreen(Vector2 world) { return world * 100f + new Vector2(960f, 540f); }

    /// <summary>Runs frames until the condition holds; returns how many it took.</summary>
    protected int RunUntil(Func<bool> condition, int maxFrames = 1000)
    {
        for (int frames = 0; frames < maxFrames; frames++)
        {
            if (condition()) return frames;
            Do("wait 1");
        }
        throw new Xunit.Sdk.XunitException("condition not met in " + maxFrames + " frames");
    }

    /// <summary>Drags roster item 1 out (or item 2 by dx) and lets the pet drop and stand idle on the floor.</summary>
    protected void Summon(int item = 1, int dx = -200)
    {
        Do("key F2", "drag " + item + " " + dx + " 0", "key F2");
        int index = Count - 1;
        RunUntil(() => StateOf(index) == State.Idle && Position(index).y < -4.8f);
    }
}
