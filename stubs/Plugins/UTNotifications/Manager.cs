// Stand-in for the UTNotifications plugin: the phone's notification service, which can't be had
// here. Initialize() makes it ready; a scheduled notification is kept and printed. No push service.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public readonly int id;
        public readonly string title;
        public readonly string text;
        public readonly DateTime triggerDateTime;

        public ScheduledNotification(int id, string title, string text, DateTime triggerDateTime)
        {
            this.id = id;
            this.title = title;
            this.text = text;
            this.triggerDateTime = triggerDateTime;
        }
    }

    public class ScheduledRepeatingNotification : ScheduledNotification
    {
        public ScheduledRepeatingNotification(int id, string title, string text, DateTime triggerDateTime) : base(id, title, text, triggerDateTime)
        {
        }
    }

    public class Manager
    {
        readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        public static Manager Instance { get; private set; } = new Manager();

        /// <summary>Stand-in only: a fresh service, as a new start of the phone has.</summary>
        public static void Reset()
        {
            Instance = new Manager();
        }

        public bool Initialized { get; private set; }

        public event Action OnInitialized;

        public IList<ScheduledNotification> ScheduledNotifications
        {
            get { return scheduled; }
        }

        /// <summary>
        /// Here the argument is ignored and true always returned; in the plugin it says whether the
        /// app handles received notifications, and the result reports success.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications)
        {
            Initialized = true;
            if (OnInitialized != null)
            {
                OnInitialized();
            }
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            scheduled.RemoveAll(n => n.id == id);
            scheduled.Add(new ScheduledNotification(id, title, text, DateTime.Now.AddSeconds(triggerInSeconds)));
            Console.WriteLine("Notification " + id + " scheduled in " + triggerInSeconds + " s: " + title + " - " + text);
        }
    }

    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        /// <summary>
        /// Both push flags are fixed false in this stub; the plugin reads them from its settings.
        /// </summary>
        public bool PushNotificationsEnabledFirebase
        {
            get { return false; }
        }

        public bool PushNotificationsEnabledAmazon
        {
            get { return false; }
        }
    }
}
