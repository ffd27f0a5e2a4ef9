/*
 * Moves the application window between monitors through UniWindowController and can shift a
 * platform parent by a given offset. SetMonitor starts a coroutine that briefly turns off monitor
 * fitting before pointing it at the new index.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Kirurobo;

public class MonitorManager : MonoBehaviour
{
    UniWindowController _uniwinc;

    public GameObject platfromParent;
    public TextMeshProUGUI debugText;

    void Start()
    {
        _uniwinc = this.GetComponent<UniWindowController>();
    }

    public void SetMonitor(int monitorIndex)
    {
        // Indexes past the last display are ignored, but the debug text is still written.
        if (monitorIndex < Display.displays.Length)
        {            
            StartCoroutine(SwitchMonitorRoutine(monitorIndex));
        }
        // Appended right away, before the coroutine has moved the window, so it shows the position
        // before the switch.
        debugText.text += "MonitorPosition: " + _uniwinc.windowPosition.ToString() + "\n";
        debugText.text += "MonitorSize: " + _uniwinc.windowSize + "\n";
    }

    public IEnumerator SwitchMonitorRoutine(int monitorIndex)
    {
        // Disable fit to monitor temporarily
        List<DisplayInfo> layouts = new List<DisplayInfo>();
        Screen.GetDisplayLayout(layouts);

        _uniwinc.shouldFitMonitor = false;

        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(0.1f);
        // Fitting is turned back on about 0.2 seconds later, then the target monitor is set.
        _uniwinc.shouldFitMonitor = true;
        // Switch window
        _uniwinc.monitorToFit = monitorIndex;

    }

    public void ChangePlatformDelta(Vector2 delta)
    {
        platfromParent.transform.position += (Vector3)delta;
    }

    void Update()
    {
    }
}
