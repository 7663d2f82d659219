// The player stand-in's commands: what a person's taps and typing do on the scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public static void Execute(string line)
    {
        string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0)
        {
            return;
        }
        if (p[0] == "show")
        {
            Console.Write(Show());
            return;
        }
        try
        {
            if (p[0] == "camera" && p.Length == 2)
            {
                bool read = GameObject.Find("ControlSytem").GetComponent<ScriptManager>().rt.Capture(File.ReadAllBytes(p[1]));
                Console.WriteLine(read ? "Camera holds " + p[1] : "Not a picture: " + p[1]);
                return;
            }
            GameObject g = p.Length > 1 ? GameObject.Find(p[1]) : null;
            if (g == null)
            {
                Console.WriteLine(p.Length > 1 ? "Nothing named " + p[1] + " is on screen" : "Commands: show, type, toggle, select, slide, press, call, camera, quit");
                return;
            }
            string rest = string.Join(" ", p.Skip(2));
            switch (p[0])
            {
                case "type":
                    InputField field = g.GetComponent<InputField>();
                    field.text = rest;
                    field.onEndEdit.Invoke(field.text);
                    break;
                case "toggle":
                    g.GetComponent<Toggle>().isOn = rest == "on";
                    break;
                case "select":
                    g.GetComponent<Dropdown>().value = int.Parse(rest);
                    break;
                case "slide":
                    g.GetComponent<Slider>().value = float.Parse(rest, CultureInfo.InvariantCulture);
                    break;
                case "press":
                    Button button = g.GetComponent<Button>();
                    if (button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    else
                    {
                        Console.WriteLine(p[1] + " is not interactable");
                    }
                    break;
                case "call":
                    Call(g, p[2], p.Skip(3).ToArray());
                    break;
                default:
                    Console.WriteLine("Unknown command " + p[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            EngineHost.LogException(e);
        }
    }

    /// <summary>An Inspector's On Click entry: a public method of the object's components or of the object.</summary>
    static void Call(GameObject g, string method, string[] args)
    {
        foreach (object target in g.GetComponents<Component>().Cast<object>().Append(g))
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null)
            {
                object[] values = m.GetParameters().Select((pi, i) => Convert.ChangeType(args[i], pi.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                try
                {
                    m.Invoke(target, values);
                }
                catch (TargetInvocationException e)
                {
                    EngineHost.LogException(e.InnerException);
                }
                return;
            }
        }
        Console.WriteLine("No public method " + method + " with " + args.Length + " arguments on " + g.name);
    }

    /// <summary>The screen: each object active in the hierarchy, indented under its parent, with what it shows.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject root in EngineHost.Roots)
        {
            Show(root, "", screen);
        }
        return screen.ToString();
    }

    static void Show(GameObject g, string indent, StringBuilder screen)
    {
        if (!g.activeSelf)
        {
            return;
        }
        screen.Append(indent + g.name);
        foreach (Component c in g.GetComponents<Component>())
        {
            screen.Append(c switch
            {
                Text t => " \"" + t.text + "\"",
                InputField f => " [input \"" + f.text + "\"]",
                Toggle t => t.isOn ? " [on]" : " [off]",
                Button b => b.interactable ? " [button]" : " [button, not interactable]",
                Image i => " [image " + (i.sprite == null ? "none" : i.sprite.name) + " " + i.color + "]",
                RawImage r => r.texture == null ? " [raw image, empty]" : " [raw image " + r.texture.width + "x" + r.texture.height + "]",
                Dropdown d => " [dropdown \"" + (d.options.Count > 0 ? d.options[d.value].text : "") + "\"]",
                Slider s => " [slider " + s.value.ToString(CultureInfo.InvariantCulture) + "]",
                _ => ""
            });
        }
        screen.AppendLine();
        foreach (Transform child in g.transform)
        {
            Show(child.gameObject, indent + "  ", screen);
        }
    }
}
