/*
 * Small sample UI components that run beside a notification manager. Some keep the UI in step with
 * state each frame: text colour with button interactability, a label with the list of scheduled
 * notification ids, and a button with the validity of linked input fields. Others keep input
 * values across sessions in PlayerPrefs, open a popup menu built from items, or hide an object
 * until Manager.Instance reports it is initialized. ValidatedInputDependent relies on each
 * ValidatedInputField having built its regex in Awake before the button's Update asks IsValid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ButtonHelper : MonoBehaviour
    {
        public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);

        private Button button;
        private Text text;
        private Color initialColor;
        /// <summary>
        /// Starts true, so the colour changes on the first frame only if the button begins
        /// non-interactable.
        /// </summary>
        private bool lastInteractable = true;

        private void Start()
        {
            button = GetComponent<Button>();
            text = transform.GetComponentInChildren<Text>();
            initialColor = text.color;
        }

        private void Update()
        {
            // Colour is set only when interactability changes, not on every frame.
            if (lastInteractable != button.interactable)
            {
                lastInteractable = button.interactable;
                text.color = lastInteractable ? initialColor : DisabledColor;
            }
        }
    }

    [RequireComponent(typeof(Button))]
    public class MoreButton : MonoBehaviour
    {
        public GameObject PopupPrefab;
        public PopupMenuItem[] MenuItems;

        public struct PopupMenuItem
        {
            public readonly string label;
            public readonly UnityEngine.Events.UnityAction action;
            public PopupMenuItem(string label, UnityEngine.Events.UnityAction action)
            {
                this.label = label;
                this.action = action;
            }
        }

        private GameObject popup;

        /// <summary>
        /// Returns the first MoreButton found in the scene, or null when there is none.
        /// </summary>
        public static MoreButton FindInstance()
        {
            return FindObjectOfType<MoreButton>();
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Each click toggles: an open popup is destroyed, otherwise a new one is built under the
        /// parent Canvas.
        /// </summary>
        private void OnClick()
        {
            if (popup != null)
            {
                Destroy(popup);
                popup = null;
                return;
            }

            popup = Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);
            var helper = popup.GetComponent<Popup>();
            // Items are added in the order of MenuItems, so that order is the menu order.
            foreach (var menuItem in MenuItems)
                helper.AddItem(menuItem.label, menuItem.action);
        }
    }

    public class Popup : MonoBehaviour
    {
        public GameObject ItemPrefab;

        public void AddItem(string label, UnityEngine.Events.UnityAction action)
        {
            GameObject item = Instantiate(ItemPrefab, transform, false);
            item.GetComponentInChildren<Text>().text = label;
            item.GetComponentInChildren<Button>().onClick.AddListener(action);
        }
    }

    [RequireComponent(typeof(InputField))]
    public class RememberValueInputField : MonoBehaviour
    {
        private InputField inputField;
        private string uniqueName;

        private void Awake()
        {
            inputField = GetComponent<InputField>();
            uniqueName = SampleUtils.UniqueName(transform);
            // The stored value wins; the field's current text is used only when nothing was saved
            // under this key.
            inputField.text = PlayerPrefs.GetString(uniqueName, inputField.text);
            // The listener is added after the restore, so restoring does not save again, and
            // saving waits until editing ends.
            inputField.onEndEdit.AddListener(OnEndEdit);
        }

        private void OnEndEdit(string value)
        {
            PlayerPrefs.SetString(uniqueName, value);
        }
    }

    [RequireComponent(typeof(Toggle))]
    public class RememberValueToggle : MonoBehaviour
    {
        private Toggle toggle;
        private string uniqueName;

        private void Awake()
        {
            toggle = GetComponent<Toggle>();
            uniqueName = SampleUtils.UniqueName(transform);
            // Stored as 1 or 0; on reading, any non-zero value turns the toggle on.
            toggle.isOn = PlayerPrefs.GetInt(uniqueName, toggle.isOn ? 1 : 0) != 0;
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool value)
        {
            PlayerPrefs.SetInt(uniqueName, value ? 1 : 0);
        }
    }

    [RequireComponent(typeof(Text))]
    public class ScheduledNotificationsList : MonoBehaviour
    {
        public bool Repeated;

        private string originalText;
        private Text text;

        private void Awake()
        {
            text = GetComponent<Text>();
            originalText = text.text;
        }

        /// <summary>
        /// Rebuilds the label every frame from the manager's current list, showing the original
        /// text alone while the manager is uninitialized or nothing matches.
        /// </summary>
        private void Update()
        {
            var manager = Manager.Instance;
            if (!manager.Initialized)
                return;

            var scheduledNotifications = manager.ScheduledNotifications;
            if (scheduledNotifications == null || scheduledNotifications.Count == 0)
            {
                text.text = originalText;
                return;
            }

            string ids = "";
            bool first = true;
            foreach (var scheduledNotification in scheduledNotifications)
            {
                // Keeps only repeating notifications when Repeated is set and only one-shot ones
                // otherwise.
                if ((scheduledNotification is ScheduledRepeatingNotification) != Repeated)
                    continue;

                if (first)
                    first = false;
                else
                    ids += ", ";

                ids += scheduledNotification.id;
            }

            if (first)
            {
                text.text = originalText;
                return;
            }

            // With matching ids 3 and 7 the label reads the original text, then a new line with
            // "IDs: [3, 7]".
            text.text = originalText + "\nIDs: [" + ids + "]";
        }
    }

    [RequireComponent(typeof(Button))]
    public class ValidatedInputDependent : MonoBehaviour
    {
        public bool AllowWhenPushDisabled;

        public ValidatedInputField[] ValidatedInputFields;

        private Button button;

        private void Start()
        {
            // When push is off and AllowWhenPushDisabled is set, the component disables itself, so
            // Update never runs and the button keeps its current state.
            if (AllowWhenPushDisabled && !PushNotificationsEnabled())
            {
                enabled = false;
                return;
            }

            button = GetComponent<Button>();
        }

        private void Update()
        {
            bool interactable = true;
            // The button is interactable only if every field matches its pattern; an empty array
            // leaves it interactable.
            foreach (var validatedInputField in ValidatedInputFields)
            {
                if (!validatedInputField.IsValid())
                {
                    interactable = false;
                    break;
                }
            }

            button.interactable = interactable;
        }

        private bool PushNotificationsEnabled()
        {
            return Settings.Instance.PushNotificationsEnabledFirebase ||
                Settings.Instance.PushNotificationsEnabledAmazon;
        }
    }

    [RequireComponent(typeof(InputField))]
    public class ValidatedInputField : MonoBehaviour
    {
        public string RequiredPattern;

        private System.Text.RegularExpressions.Regex regex;
        private InputField inputField;
        private GameObject incorrect;

        public bool IsValid()
        {
            // IsMatch succeeds on a match anywhere in the text unless RequiredPattern anchors it.
            return regex.IsMatch(inputField.text);
        }

        public string text
        {
            get { return inputField.text; }
            set { inputField.text = value; }
        }

        private void Awake()
        {
            regex = new System.Text.RegularExpressions.Regex(RequiredPattern);
            inputField = GetComponent<InputField>();
            // Needs a child named "Incorrect", which is shown while the text fails the pattern.
            incorrect = transform.Find("Incorrect").gameObject;
            inputField.onValueChanged.AddListener(OnValueChanged);
        }

        private void Start()
        {
            // Sets the indicator for the starting text, which raises no value-changed event.
            OnValueChanged(inputField.text);
        }

        private void OnValueChanged(string value)
        {
            incorrect.SetActive(!IsValid());
        }
    }

    public class WaitForInitialized : MonoBehaviour
    {
        private void Start()
        {
            // When the manager is not ready yet, the object hides itself and waits for
            // OnInitialized; otherwise it stays as it is.
            if (!Manager.Instance.Initialized)
            {
                Manager.Instance.OnInitialized += OnInitialized;
                gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            // Unsubscribes on destroy so the manager does not call back into a destroyed object.
            if (Manager.Instance != null)
                Manager.Instance.OnInitialized -= OnInitialized;
        }

        private void OnInitialized()
        {
            gameObject.SetActive(true);
            // The handler removes itself after the first call, so later initialization events are
            // ignored.
            Manager.Instance.OnInitialized -= OnInitialized;
        }
    }
}
