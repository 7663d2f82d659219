/*
 * Drives one day cell of a calendar grid. SetDay stores the date and shows the day number, and
 * SetActive dims the label to half alpha or shows it at full alpha. A click either asks
 * ScriptManager to change calendar or toggles this day as the single saved date under the
 * PlayerPrefs key "Dia". Selecting a new day first clears the highlight on every cell under
 * CalendarBase, so at most one cell stays highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarActive : MonoBehaviour
{
    /// <summary>
    /// Assigned only in SetActive, so SetActive must run before Reinicio or ClickButton use it.
    /// </summary>
    private Image imagen;
    public Text texto;

    private bool seleccionado;
    private bool activo;

    private int day;
    private int month;
    private int year;

    void Awake()
    {
        // Starts dimmed; SetActive(true) later raises alpha to 1.
        texto.color = new Color(texto.color.r, texto.color.g, texto.color.b, 0.5f);
        activo = false;
    }

    public void Reinicio()
    {
        if (activo)
        {
            // Alpha 0 hides the highlight in either branch; alpha 1 in ClickButton shows it.
            imagen.color = new Color(0.5f, 0, 0, 0);
            seleccionado = false;
        }
        else
        {
            imagen.color = new Color(0.5f, 0, 0, 0);
            seleccionado = false;
        }

    }
    public void SetActive(bool t)
    {
        activo = t;
        imagen = GetComponent<Image>();
        if (t)
        {
            texto.color = new Color(texto.color.r, texto.color.g, texto.color.b, 1f);
        }
        else
        {
            texto.color = new Color(texto.color.r, texto.color.g, texto.color.b, 0.5f);
        }
    }

    public void SetDay(int d, int m, int y)
    {
        texto.text = d.ToString("00");
        day = d;
        month = m;
        year = y;
    }

    public void ClickButton()
    {
        print("entro en click button");
        print("con estado = :" + activo.ToString());
        if (!activo)
        {
            print("entro en activo falso y cambiar de calendario");
            // Clicking a dimmed cell changes calendar instead of selecting, passing month minus
            // one, e.g. month 3 passes 2.
            GameObject.Find("ControlSytem").GetComponent<ScriptManager>().ChangeCalendario(month - 1, year);
        }
        else
        {
            if (PlayerPrefs.HasKey("Dia"))
            {
                // Stored as "dd/MM/yy", the form FechaInput shows: active days hold a two-digit
                // year, e.g. 5, 3, 24 gives "05/03/24".
                if (PlayerPrefs.GetString("Dia") == day.ToString("00") + "/" + month.ToString("00") + "/" + year.ToString("00"))
                {
                    // Clicking the day that is already saved deselects it and removes the key.
                    PlayerPrefs.DeleteKey("Dia");
                    imagen.color = new Color(0.5f, 0, 0, 0);
                    seleccionado = false;
                }
                else
                {
                    // Clears every cell before highlighting this one, replacing the previously
                    // saved day.
                    DActivar();
                    PlayerPrefs.SetString("Dia", day.ToString("00") + "/" + month.ToString("00") + "/" + year.ToString("00"));
                    imagen.color = new Color(0.5f, 0, 0, 1);
                    seleccionado = true;
                }
            }
            else
            {
                PlayerPrefs.SetString("Dia", day.ToString("00") + "/" + month.ToString("00") + "/" + year.ToString("00"));
                imagen.color = new Color(0.5f, 0, 0, 1);
                seleccionado = true;
            }
        }
    }

    private void DActivar()
    {
        // Every child of CalendarBase must carry CalendarActive, or GetComponent returns null and
        // Reinicio throws.
        var calendar = GameObject.Find("CalendarBase").GetComponent<Transform>();
        foreach (Transform item in calendar)
        {
            item.gameObject.GetComponent<CalendarActive>().Reinicio();
        }

    }
}
