namespace Pet
{
    /// <summary>
    /// A named analytics event. The type is the AnalitycsEventType member spelled exactly like the
    /// name, or Custom; e.g. "KnifeUnlock" is KnifeUnlock, "LevelReached_2" is Custom.
    /// </summary>
    public class AnalitycsEvent
    {
        public string eventName;
        public AnalitycsEventType eventType;

        public AnalitycsEvent(string eventName)
        {
            this.eventName = eventName;

            // IsDefined matches names exactly (case-sensitive, no numbers or lists), unlike
            // Enum.TryParse.
            if (System.Enum.IsDefined(typeof(AnalitycsEventType), eventName))
            {
                eventType = (AnalitycsEventType)System.Enum.Parse(typeof(AnalitycsEventType), eventName);
            }
            else
            {
                eventType = AnalitycsEventType.Custom;
            }
        }
    }
}
