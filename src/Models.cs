/*
 * Groups the data shapes exchanged with the server as nested classes of one MonoBehaviour. Three
 * are [Serializable] with public fields, the form Unity's JsonUtility reads. Persona uses
 * properties, which JsonUtility skips but Newtonsoft.Json handles.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;


public class Models : MonoBehaviour
{
    // Objeto persona
    public class Persona
    {
        public int Id { get; set; }
        public string Rut { get; set; }
        public string Nombre { get; set; }
        public string Apellido { get; set; }
        public string Empresa { get; set; }
        public string Email { get; set; }
    }

    // Objeto Invitacion
    [Serializable]
    public class Invitaciones
    {
        public int Id;
        public string Rut;
        public string Nombre;
        public string Apellido;
        public string Email;
        /// <summary>
        /// Dates and times stay as plain strings; no format is enforced here.
        /// </summary>
        public string FechaInicio;
        public string FechaF;
        public string HoraI;
        public string HoraF;
        public bool Estado;
        public string Fecha;
        public string Hora;
        public string Sentido;
        public string Propiedad0;
        public string Propiedad1;
        public string Propiedad2;
        public string Propiedad3;

        /// <summary>
        /// One flag per weekday.
        /// </summary>
        public bool Lunes;
        public bool Martes;
        public bool Miercoles;
        public bool Jueves;
        public bool Viernes;
        public bool Sabado;
        public bool Domingo;
    }

    // Token
    [Serializable]
    public class TokenUser
    {
        /// <summary>
        /// Names follow the OAuth 2.0 token response, so they must keep this lowercase, underscored
        /// spelling to bind by name; expires_in is kept as text.
        /// </summary>
        public string access_token;
        public string token_type;
        public string expires_in;
        public string userName;
        public string issued;
        public string expires;
    }

    // Objeto Usuario
    [Serializable]
    public class Usuario
    {
        public string Rut;
        public string Nombre;
        public string Apellido;
        public string Email;
        public string Empresa;
        public string Zona;
        public string Tipo;
    }

}
