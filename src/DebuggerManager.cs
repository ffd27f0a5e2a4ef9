/*
 * Hides the test platform and shows the window object at startup.
 */
using Kirurobo;
using UnityEngine;

public class DebuggerManager : MonoBehaviour
{
    public GameObject UniWindow;
    public GameObject TestPlatform;

    void Awake()
    {
        TestPlatform.SetActive(false);
        UniWindow.SetActive(true);

    }

}
