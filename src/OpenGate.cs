/*
 * Shows a gate's name and forwards the In and Out actions to ScriptManager with that name.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenGate : MonoBehaviour
{
    public Text texto;
    public Button bOut;
    public Button bIn;

    //script manager
    private ScriptManager sm;

    void Start()
    {
        // Requires a ControlSytem object holding ScriptManager when Start runs.
        sm = GameObject.Find("ControlSytem").GetComponent<ScriptManager>();
    }

    public void SetLabel(string s)
    {
        texto.text = s;
    }

    public void OpenGateI()
    {
        sm.OpenGateI(texto.text);
    }

    public void OpenGateO()
    {
        sm.OpenGateO(texto.text);
    }
}
