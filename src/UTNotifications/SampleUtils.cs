using UnityEngine;

namespace UTNotifications
{
    public static class SampleUtils
    {
        /// <summary>
        /// The object's name after its parents' names, root first, such as "Canvas/Panel/Input", so
        /// that a PlayerPrefs key is unique to it.
        /// </summary>
        public static string UniqueName(Transform transform)
        {
            string uniqueName = transform.name;
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                uniqueName = parent.name + "/" + uniqueName;
            }
            return uniqueName;
        }
    }
}
