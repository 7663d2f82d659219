using UnityEngine;

namespace UTNotifications
{
    public class UTNotificationsSample : MonoBehaviour
    {
        /// <summary>
        /// Initializes the notification manager when it is not yet initialized and schedules one
        /// local test notification.
        /// </summary>
        public void testPost()
        {
            if (!Manager.Instance.Initialized)
            {
                Manager.Instance.Initialize(false);
            }
            Manager.Instance.ScheduleNotification(5, "Prueba", "Notificación de prueba", 1);
        }
    }
}
