using System.Collections.Generic;
using UnityEngine;

namespace Pet
{
    /// <summary>
    /// Records analytics events in the order received and writes each to the log.
    /// </summary>
    public class Analytics : MonoBehaviour
    {
        public static Analytics Instance;
        public List<AnalitycsEvent> events = new List<AnalitycsEvent>();

        private void Awake()
        {
            Instance = this;
        }

        public void AddLog(AnalitycsEvent e)
        {
            events.Add(e);
            Debug.Log("Analytics: " + e.eventName);
        }
    }
}
