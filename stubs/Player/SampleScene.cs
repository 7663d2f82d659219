// The notification sample's scene (`--scene sample`): one of each sample component of
// SampleAndroid.cs and a UTNotificationsSample.
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using static SceneBuilder;

public static class SampleScene
{
    public static UTNotificationsSample Build()
    {
        Transform canvas = Obj("Canvas", null).transform;
        canvas.gameObject.AddComponent<Canvas>();
        UTNotificationsSample sample = Obj("Sample", canvas).AddComponent<UTNotificationsSample>();

        Transform prefabs = Obj("Prefabs", null, false).transform;
        Popup popup = Obj("Popup", prefabs).AddComponent<Popup>();
        popup.ItemPrefab = Boton("Item", prefabs, "", null).gameObject;
        MoreButton more = Boton("More", canvas, "...", null).gameObject.AddComponent<MoreButton>();
        more.PopupPrefab = popup.gameObject;
        more.MenuItems = new[] { new MoreButton.PopupMenuItem("Test notification", sample.testPost) };

        Input("Input", canvas).gameObject.AddComponent<RememberValueInputField>();
        Check("Toggle", canvas).gameObject.AddComponent<RememberValueToggle>();
        Label("Scheduled", canvas, "Scheduled:").gameObject.AddComponent<ScheduledNotificationsList>();

        InputField id = Input("IdInput", canvas);
        id.text = "1";
        ValidatedInputField validated = id.gameObject.AddComponent<ValidatedInputField>();
        validated.RequiredPattern = "^[0-9]+$";
        Label("Incorrect", id.transform, "Incorrect");
        Button schedule = Boton("Schedule", canvas, "Schedule", sample.testPost);
        schedule.gameObject.AddComponent<ValidatedInputDependent>().ValidatedInputFields = new[] { validated };
        schedule.gameObject.AddComponent<ButtonHelper>();
        Label("Initialized", canvas, "Notifications ready").gameObject.AddComponent<WaitForInitialized>();
        return sample;
    }
}
