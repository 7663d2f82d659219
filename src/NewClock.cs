/*
 * Drives one hour or minute field of a time picker. Start fills a default, ActivarH swaps the
 * Activar button for the Plus and Minus buttons, and Desactivar swaps back. The Mas and Menos
 * methods step the InputField's text with wraparound: hours move by 1 between 00 and 23, minutes
 * by 5 between 00 and 55.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewClock : MonoBehaviour
{
    public Button Activar;
    public Button Plus;
    public Button Minus;
    public InputField ip;
    //Horas o minutos
    public bool HM;
    //Inicio o Fin
    public bool Fin;

    public int salto;
    void Start()
    {
        // Overwrites any Inspector value, so the InputField must sit on the same GameObject.
        ip = GetComponent<InputField>();
        Plus.gameObject.SetActive(false);
        Minus.gameObject.SetActive(false);
        //solo para filtrado de Inicio/Horas
        if (HM)
        {
            if (Fin)
            {
                ip.text = "23";
            }
            else
            {
                ip.text = "00";
            }
        }
        else
        {
            // Minute fields start at 30 whether Fin is set or not.
            ip.text = "30";
        }
    }

    public void ActivarH()
    {
        Activar.gameObject.SetActive(false);
        Plus.gameObject.SetActive(true);
        Minus.gameObject.SetActive(true);
    }

    public void Desactivar()
    {
        Plus.gameObject.SetActive(false);
        Minus.gameObject.SetActive(false);
        Activar.gameObject.SetActive(true);
    }

    public void MasH()
    {
        // int.Parse throws if the text is empty or not a number.
        int time = int.Parse(ip.text);
        if (time == 23)
        {
            // Wraps forward, e.g. 23 becomes 00; MenosH wraps 00 back to 23.
            time = 0;
        }
        else
        {
            time++;
        }
        ip.text = time.ToString("00");
    }

    public void MasM()
    {
        int time = int.Parse(ip.text);

        // Wraps from 55 or more, so a value not on a 5-minute step, such as 57, also becomes 00.
        if (time >= 55)
        {
            time = 0;
        }
        else
        {
            time = time + 5;
        }
        ip.text = time.ToString("00");
    }

    public void MenosH()
    {

        int time = int.Parse(ip.text);
        if (time == 0)
        {
            time = 23;
        }
        else
        {
            time--;
        }
        ip.text = time.ToString("00");
    }

    public void MenosM()
    {
        int time = int.Parse(ip.text);

        // Anything below 5 wraps to 55, so values like 3 never go negative.
        if (time < 5)
        {
            time = 55;
        }
        else
        {
            time = time - 5;
        }
        ip.text = time.ToString("00");
    }

}
