// Stand-in for UniWindowController (Kirurobo): no real window; while it fits, the window takes the
// rectangle of monitor monitorToFit from the display layout. Only what src/ and example/ call.
using System.Collections.Generic;
using UnityEngine;

namespace Kirurobo
{
    public class UniWindowController : MonoBehaviour
    {
        public Vector2 windowPosition;
        public Vector2 windowSize;
        public bool shouldFitMonitor;
        public int monitorToFit;

        void Update()
        {
            var layout = new List<DisplayInfo>();
            Screen.GetDisplayLayout(layout);
            if (!shouldFitMonitor || monitorToFit < 0 || monitorToFit >= layout.Count) return;
            DisplayInfo monitor = layout[monitorToFit];
            windowPosition = new Vector2(monitor.workArea.x, monitor.workArea.y);
            windowSize = new Vector2(monitor.width, monitor.height);
        }
    }
}
