// What the Unity editor's scene holds, built in code: objects, their components and the
// Inspector's fields and On Click entries.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneBuilder
{
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    public static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text label = Obj(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static InputField Input(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<InputField>();
    }

    public static Toggle Check(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Toggle>();
    }

    /// <summary>A button with its label as a child Text and, where given, its On Click entry.</summary>
    public static Button Boton(string name, Transform parent, string label, UnityAction click, bool active = true)
    {
        Button button = Obj(name, parent, active).AddComponent<Button>();
        Label("Text", button.transform, label);
        if (click != null)
        {
            button.onClick.AddPersistentListener(click);
        }
        return button;
    }
}
