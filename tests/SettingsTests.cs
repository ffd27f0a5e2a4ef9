/*
 * Drives the pet app through scripted commands passed to Do, then checks the scene objects, the
 * saved PlayerPrefs and the settings panel's text and controls. The main settings test runs in
 * order: it opens the panel with F1, then changes size, volume, monitor and platform visibility,
 * then closes the panel, then starts again to check that the saved values come back. The other
 * tests check that a saved monitor past the last one is reset to 0 and logged, that a second copy
 * of each of four managers destroys itself, and that a platform delta shifts three platforms.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : PetTest
{
    /// <summary>
    /// Searches only the direct children of the settings panel for an exact name match, and throws
    /// ArgumentException carrying the name when none matches, so a renamed widget fails the test
    /// loudly.
    /// </summary>
    T Widget<T>(string name)
    {
        foreach (Transform child in host.settingsPanel.transform)
        {
            if (child.name == name) return child.GetComponent<T>();
        }
        throw new ArgumentException(name);
    }

    [Fact]
    public void StartupHidesTheTestPlatformAndTurnsOnTheWindowController()
    {
        Assert.False(host.testPlatform.activeSelf);
        Assert.True(host.window.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SettingsChangeSizeVolumeMonitorAndPlatformsAndANewStartRestoresThem()
    {
        Summon();
        Do("key F1");
        Assert.True(host.settingsPanel.activeSelf);

        Do("size 0.7");
        foreach (Transform skin in Character().transform)
        {
            // Only children tagged Player are checked, so other children of the character are
            // skipped.
            if (!skin.CompareTag("Player")) continue;
            Assert.Equal(0.7f, skin.localScale.x, 4);
            // The collider's edge radius is expected to follow the size setting, so 0.7 gives a
            // radius of 0.7.
            Assert.Equal(0.7f, skin.GetComponent<BoxCollider2D>().edgeRadius, 4);
        }
        // The label shows two decimals, so 0.7 reads "0.70".
        Assert.Equal("0.70", Widget<TextMeshProUGUI>("Size Text").text);
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("CharacterSize"), 4);

        Do("volume 0.3");
        Assert.Equal(0.3f, AudioListener.volume, 4);
        Assert.Equal("0.30", Widget<TextMeshProUGUI>("Volume Text").text);

        // The window has not moved after 8 frames but sits at x = 1920 after 12 frames in all, so
        // the move to monitor 1 only shows up after the wait.
        Do("monitor 1", "wait 8");
        Assert.Equal(Vector2.zero, host.window.windowPosition);
        Do("wait 4");
        Assert.Equal(new Vector2(1920f, 0f), host.window.windowPosition);
        Assert.EndsWith("MonitorPosition: (0.00, 0.00)\nMonitorSize: (1920.00, 1080.00)\n", host.debugText.text);

        Do("platforms off");
        // The second platform is reached from the floor's grandparent, as child 1 of child 1.
        foreach (GameObject platform in new[] { host.floor, host.floor.transform.parent.parent.GetChild(1).GetChild(1).gameObject })
        {
            Assert.False(platform.GetComponent<MeshRenderer>().enabled);
        }
        Do("platforms on");
        Assert.True(host.floor.GetComponent<MeshRenderer>().enabled);

        Do("close");
        Assert.False(host.settingsPanel.activeSelf);
        // With the panel closed, the size command is refused with a message, and the size stays at
        // 0.7, as checked after the restart.
        Do("size 0.2");
        Assert.Contains("the settings panel is hidden", output.ToString());

        StartAgain();
        Do("wait 12");
        Assert.Equal(0.7f, Skin().transform.localScale.x, 4);
        Assert.Equal(0.7f, Widget<Slider>("Size Slider").value, 4);
        Assert.Equal(0.3f, AudioListener.volume, 4);
        Assert.Equal(1, Widget<TMP_Dropdown>("Monitor Dropdown").value);
        Assert.Equal(new Vector2(1920f, 0f), host.window.windowPosition);
    }

    [Fact]
    public void AMonitorPastTheLastIsNotUsedButLogged()
    {
        // A saved monitor index of 2 is reset to 0 in PlayerPrefs during startup.
        PlayerPrefs.SetInt("Monitor", 2);
        StartAgain();
        Assert.Equal(0, PlayerPrefs.GetInt("Monitor"));

        Do("wait 12");
        string logged = host.debugText.text;
        host.monitorManager.SetMonitor(5);
        Do("wait 12");
        Assert.Equal(Vector2.zero, host.window.windowPosition);
        // Splitting on newlines and comparing the counts shows that exactly two lines were added
        // to the debug text for the monitor 5 request.
        Assert.Equal(2, host.debugText.text.Split('\n').Length - logged.Split('\n').Length);
    }

    [Theory]
    [InlineData(typeof(GameManager))]
    [InlineData(typeof(UIManager))]
    [InlineData(typeof(CharacterRosterManager))]
    [InlineData(typeof(SaveLoadManager))]
    public void ASecondManagerDestroysItself(Type manager)
    {
        var second = new GameObject("Second");
        second.AddComponent(manager);
        Do("wait 1");
        // Unity's overloaded == treats a destroyed object as null, so this passes once the
        // duplicate has removed itself within one frame.
        Assert.True(second == null);
    }

    [Fact]
    public void ChangePlatformDeltaMovesEveryPlatformByTheDelta()
    {
        Transform platforms = host.floor.transform.parent.parent;
        var before = new Vector3[] { host.floor.transform.position, platforms.GetChild(1).GetChild(0).position, platforms.GetChild(1).GetChild(1).position };

        // The Vector2 delta becomes a Vector3 with z = 0, so only x and y of each platform shift:
        // x by +1.5 and y by -0.5.
        host.monitorManager.ChangePlatformDelta(new Vector2(1.5f, -0.5f));

        Assert.Equal(before[0] + new Vector3(1.5f, -0.5f), host.floor.transform.position);
        Assert.Equal(before[1] + new Vector3(1.5f, -0.5f), platforms.GetChild(1).GetChild(0).position);
        Assert.Equal(before[2] + new Vector3(1.5f, -0.5f), platforms.GetChild(1).GetChild(1).position);
    }
}
