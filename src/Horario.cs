/*
 * Fills the year and month dropdowns of a calendar, passes the chosen pair to the scene's
 * ScriptManager, mirrors a slider into an input field, and fills one visit row in a list.
 * VisitaPref is given an Invitaciones record through SetVisita for pre-registered visits or
 * SetReal for logged entries and exits. SetVisita keeps the fields that OpenDetalle later copies
 * into the detail panel, so it must run before OpenDetalle. Every scene object is looked up by its
 * name with GameObject.Find.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using static Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Which list it builds depends on the name of the GameObject it sits on; any other name leaves the
/// dropdown unchanged.
/// </summary>
public class YearDropDown : MonoBehaviour
{
    int thisYear;
    /// <summary>
    /// False until Start runs, so ChangeCalendar does nothing before then, for instance on a
    /// value-changed event raised while Awake sets the month.
    /// </summary>
    bool bandera;

    void Awake()
    {
        thisYear = DateTime.Now.Year;
        var dropdown = this.gameObject.GetComponent<Dropdown>();
        List<string> temp = new List<string>();
        if (this.gameObject.name == "DropdownYear"){
            temp.Add(thisYear.ToString());
            // Only this year and next are offered, so the dropdown value is an index, 0 or 1, not
            // a year.
            temp.Add((thisYear+1).ToString());
            dropdown.ClearOptions();
            dropdown.AddOptions(temp);
        }
        if (this.gameObject.name == "DropdownMonth")
        {
            temp.Add("Enero");
            temp.Add("Febrero");
            temp.Add("Marzo");
            temp.Add("Abril");
            temp.Add("Mayo");
            temp.Add("Junio");
            temp.Add("Julio");
            temp.Add("Agosto");
            temp.Add("Septiembre");
            temp.Add("Octubre");
            temp.Add("Noviembre");
            temp.Add("Diciembre");
            dropdown.ClearOptions();
            dropdown.AddOptions(temp);
            // Months are zero-based indices here, so in March the value becomes 2.
            dropdown.value = DateTime.Now.Month-1;
        }
    }
    void Start()
    {
        bandera = true;
        
    }
    public void ChangeCalendar()
    {
        if (bandera==true){
            //Consigo adquirir el año
            var dropYear = GameObject.Find("DropdownYear").GetComponent<Dropdown>();
            
            //Adquiero el mes
            var dropMonth = GameObject.Find("DropdownMonth").GetComponent<Dropdown>();


            //Le envio al script manager el mes y el año
            var Script = GameObject.Find("ControlSytem").GetComponent<ScriptManager>();
            // Both arguments are dropdown indices, month 0 to 11 and year offset 0 or 1, not
            // calendar numbers.
            Script.ChangeCalendario(dropMonth.value, dropYear.value);
        }
    }
}

public class TimeSlider : MonoBehaviour
{
    //Input field
    public InputField Input;
    /// <summary>
    /// The "00" format pads and rounds, so 7 shows as "07" and 7.6 as "08".
    /// </summary>
    public void Slider()
    {
        //Cambiar el string del input
        Input.text = this.GetComponent<Slider>().value.ToString("00");
    }
}

public class VisitaPref : MonoBehaviour
{
    

    public Text fecha,hora,dia,Rutid,Nombre;
    public Sprite Entrada,Salida;
    public bool Estado;
    public Image E;

    /// <summary>
    /// Kept by SetVisita and read only by OpenDetalle; they are null until SetVisita has run.
    /// </summary>
    string DNombre, DRut, DEmail, DFechaFin, DHorario, DQR, DAppName;

    bool Lunes, Martes, Miercoles, Jueves, Viernes, Sabado, Domingo;

//Set Invitaciones
    public void SetVisita(Invitaciones v)
    {
        try
        {
            string NombreCompleto="";

            // Only the first word of a name and of a surname is kept, so "Juan Pablo" with "Soto
            // Diaz" gives "Juan Soto"; names without spaces are used whole.
            if (v.Nombre.Contains(" ") && v.Apellido.Contains(" "))
            {
                NombreCompleto = v.Nombre.Split(' ')[0] + ' ' + v.Apellido.Split(' ')[0];
            }
            else if (v.Nombre.Contains(" ") && !v.Apellido.Contains(" "))
            {
                NombreCompleto = v.Nombre.Split(' ')[0] + ' ' + v.Apellido;
            }
            else if (!v.Nombre.Contains(" ") && v.Apellido.Contains(" "))
            {
                NombreCompleto = v.Nombre + ' ' + v.Apellido.Split(' ')[0];
            }
            else
            {
                NombreCompleto = v.Nombre + ' ' + v.Apellido;
            }
            Rutid.text = v.Rut;
            Nombre.text = NombreCompleto;

            DNombre = NombreCompleto;
            DRut = v.Rut;
            DEmail = v.Email;
            // Propiedad1 is shown both in the row and as the duration in the detail panel.
            DFechaFin = v.Propiedad1; 
            // Start and end hours are whole hours, so HoraI 9 and HoraF 18 give "9:00 18:00".
            DHorario = v.HoraI +":00 " +v.HoraF+":00";
            DQR = v.Propiedad3; 
            DAppName = v.Propiedad0; 

            Lunes = v.Lunes;
            Martes = v.Martes;
            Miercoles = v.Miercoles;
            Jueves = v.Jueves;
            Viernes = v.Viernes;
            Sabado = v.Sabado;
            Domingo = v.Domingo;

            
            // The date label shows the start hour and the time label the end hour for this kind of
            // visit.
            fecha.text =  v.HoraI + ":00";
            hora.text = v.HoraF + ":00";
            dia.text = DFechaFin;
        }
        catch
        {

        }
    }
//Abrir detalle Visita tipo preregistro
    public void OpenDetalle(){
        //Script
        var Script = GameObject.Find("ControlSytem").GetComponent<ScriptManager>();
        Script.OpenQRPanel();
        //Codigo QR
        print("raw Imagen");
        // The QR arrives as a Base64 image; with none, the QRImage keeps whatever texture it
        // showed before.
        if (!string.IsNullOrEmpty(DQR))
            {

                string Data = DQR;
                print(Data);
                byte[] imageBytes = Convert.FromBase64String(Data);
                // The 1x1 size is only a placeholder; LoadImage resizes the texture to the decoded
                // image.
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(imageBytes);
                GameObject.Find("QRImage").GetComponent<RawImage>().texture = tex;


            }
        //Insertar valores
        //Rut
        GameObject.Find ("Vrut").GetComponent<Text>().text = DRut;
        //Mail
        GameObject.Find ("Vmail").GetComponent<Text>().text = DEmail;
        //Nombre
        GameObject.Find("Vnombre").GetComponent<Text>().text = DNombre;
        //Tiempo
        GameObject.Find("Vduracion").GetComponent<Text>().text = DFechaFin;
        //Horario
        GameObject.Find("Vhorario").GetComponent<Text>().text = DHorario;
        //AppName del que envio la invitacion
        GameObject.Find("VAppName").GetComponent<Text>().text = DAppName;

        //Dias
        GameObject.Find("VLunes").GetComponent<Toggle>().isOn = Lunes;
        GameObject.Find("VMartes").GetComponent<Toggle>().isOn = Martes;
        GameObject.Find("VMiercoles").GetComponent<Toggle>().isOn = Miercoles;
        GameObject.Find("VJueves").GetComponent<Toggle>().isOn = Jueves;
        GameObject.Find("VViernes").GetComponent<Toggle>().isOn = Viernes;
        GameObject.Find("VSabado").GetComponent<Toggle>().isOn = Sabado;
        GameObject.Find("VDomingo").GetComponent<Toggle>().isOn = Domingo;


    
    }

    /// <summary>
    /// Fills the row for a logged entry or exit; unlike SetVisita, it keeps nothing for
    /// OpenDetalle.
    /// </summary>
    public void SetReal(Invitaciones v)
    {
        try{
            Debug.Log(v.Nombre);
            string NombreCompleto = "";

            if (v.Nombre.Contains(" ") && v.Apellido.Contains(" "))
            {
                NombreCompleto = v.Nombre.Split(' ')[0] + ' ' + v.Apellido.Split(' ')[0];
            }
            else if (v.Nombre.Contains(" ") && !v.Apellido.Contains(" "))
            {
                NombreCompleto = v.Nombre.Split(' ')[0] + ' ' + v.Apellido;
            }
            else if (!v.Nombre.Contains(" ") && v.Apellido.Contains(" "))
            {
                NombreCompleto = v.Nombre + ' ' + v.Apellido.Split(' ')[0];
            }
            else 
            {
                NombreCompleto = v.Nombre + ' ' + v.Apellido;
            }
            
            Rutid.text = v.Rut;
            Nombre.text = NombreCompleto;

            Debug.Log(v.Propiedad0);
            fecha.text = v.Fecha;
            hora.text = v.Hora;
            dia.text = v.Propiedad1;

            //Estado
            print(v.Sentido);
            // Sentido must parse as a boolean: "True" picks the exit sprite and "False" the entry
            // sprite. Any other text throws, and the empty catch leaves the labels already set and
            // the old sprite in place.
            Estado = bool.Parse(v.Sentido);
            if (Estado)
            {
                E.sprite = Salida;
            }
            else
            {
                E.sprite = Entrada;
            }
        }
        catch
        {

        }
    }

    public void EliminarV()
    {
        // The RUT is taken from the label, so it is whatever SetVisita or SetReal last shown.
        GameObject.Find("ControlSytem").GetComponent<ScriptManager>().EliminarVisita(Rutid.text);
    }

}
