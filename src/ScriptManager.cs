/*
 * Drives an access-control client: it switches UI panels on and off, talks to a REST backend
 * through coroutines, and keeps session data in PlayerPrefs. Login first asks a directory endpoint
 * for the user's backend base URL, then requests a bearer token. After that, user, visit,
 * real-time, gate and notification calls append their paths to uri and send the token and the
 * stored user name as headers. PlayerPrefs is the state shared between calls and across launches:
 * Awake reads URL, profile, TokenExpiration and Privacy to pick the first screen, and Logout wipes
 * it all. Panels are located by name with GameObject.Find, so each object looked up must be active
 * at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using static Models;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Each network call pairs a method that builds the request with a WaitFor coroutine that handles
/// the response later on the main thread.
/// </summary>
public class ScriptManager:MonoBehaviour
{
    /// <summary>
    /// Overlay shown while a reset code is checked; CompararClave shows it and WaitForCC hides it,
    /// waiting four seconds first if it is still visible.
    /// </summary>
    public Transform restaurandoContra;
    public InputField inputRC;

    /// <summary>
    /// Hidden until the third counted "400 Bad Request" token response, when WaitForToken shows it.
    /// </summary>
    public Transform cambiarContraButton;

    /// <summary>
    /// RecuperarContra and IngresoClave are the two recovery steps, asking for the email and then
    /// for the numeric code; RecuperarContrasena swaps them and Logout hides both.
    /// </summary>
    public Transform RecuperarContra;
    public Transform IngresoClave;

    public Transform RestaurandoContra;

    /// <summary>
    /// Start and end date pickers; ChangeCalendarState leaves exactly one of them visible.
    /// </summary>
    public GameObject CalenIni;
    public GameObject CalenFin;

    /// <summary>
    /// Gate row prefabs chosen by the type part of a zone entry: types 2, 3 and 4 map to prefabs 2
    /// to 4, and any other value maps to prefab 1.
    /// </summary>
    public GameObject openGatePrefab1;
    public GameObject openGatePrefab2;
    public GameObject openGatePrefab3;
    public GameObject openGatePrefab4;
    /// <summary>
    /// Its testPost is called once the backend URL has been resolved during login.
    /// </summary>
    public UTNotifications.UTNotificationsSample notificacion;
    /// <summary>
    /// Row prefab for the zone list of the visit form; only zones of type 1 or 2 get one.
    /// </summary>
    public GameObject ZonaPrefab;
    /// <summary>
    /// Instantiated once per '|'-separated notification under Canvas.
    /// </summary>
    public GameObject InNotiPrefab;
    /// <summary>
    /// rawImage displays the QR image returned after Registrar's request; rt is the render texture
    /// that R2T captures and uploads.
    /// </summary>
    public RawImage rawImage;
    public RenderTexture rt;

    /// <summary>
    /// VisitaPrefab rows are filled by VisitaPref.SetVisita and RealPrefab rows by
    /// VisitaPref.SetReal.
    /// </summary>
    public GameObject VisitaPrefab;
    public GameObject RealPrefab;

    /// <summary>
    /// Most of these references are reassigned in Awake by name lookup, so scene object names
    /// matter more than Inspector values; OcrPanel, FrecuentesPanel and the recovery transforms
    /// above keep their Inspector values.
    /// </summary>
    public Transform EsperaPanel;
    public Transform exitoPanel;
    public Transform fallidoPanel;
    public Transform fallidoUserPanel;
    public Transform OcrPanel;
    public Transform sending;

    public Transform Entradas;
    public Transform PerfilPanel;
    public Transform FrecuentesPanel;
    public Transform LoginPanel;
    public Transform HomePanel;
    public Transform RegisterPanel;
    public Transform HeaderPanel;
    public Transform CalendarPanel;
    public Transform BottonPanel;
    public Transform VisitaPanel;
    public Transform RealPanel;
    public Transform Privacy;

    public Transform QRPanel;
    /// <summary>
    /// Profile shown in the header until GetUser's response replaces the name; it holds values a
    /// previous session stored, or fixed text when none were stored.
    /// </summary>
    Persona p;
    /// <summary>
    /// Set by ChangeCalendario: s is a debug string naming the month's first weekday, and a is that
    /// weekday from 1 (Monday) to 7 (Sunday).
    /// </summary>
    public string s;
    public int a;
    //calendar data
    private int horaI;
    /// <summary>
    /// Clock values read by CalendarH and CalendarHF; both reset them to the full-day defaults 0:00
    /// and 23:59 before reading the inputs.
    /// </summary>
    private int minutoI;
    private int horaF;
    private int minutoF;
    /// <summary>
    /// Restores the cached backend URL first, because every request built later starts from uri.
    /// </summary>
    void Awake()
    {
        numeroIntentos = 0;
        print("awake");
        if (PlayerPrefs.HasKey("URL"))
        {
            print("Entro en url");
            uri = PlayerPrefs.GetString("URL");
        }

        // GameObject.Find only returns active objects, so every panel must be active when the
        // scene loads; each one is hidden only after it has been found.
        QRPanel = GameObject.Find("QRPanel").transform;
        Entradas = GameObject.Find("Entradas").transform;
        Entradas.gameObject.SetActive(false);
        EsperaPanel = GameObject.Find("ConexionPanel").transform;
        exitoPanel = GameObject.Find("ErrorUserCon").transform;
        fallidoPanel = GameObject.Find("ErrorPanel").transform;
        fallidoUserPanel = GameObject.Find("ErrorUsuarioPanel").transform;
        sending = GameObject.Find("Sending").transform;
        Privacy = GameObject.Find("Privacy").transform;
        

        PerfilPanel = GameObject.Find("PerfilPanel").transform;
        CalendarPanel = GameObject.Find("CalendarPanel").transform;
        // The calendar is filled while CalendarPanel is still active, because ChangeCalendario
        // finds CalendarBase, anText and mesText by name. ChangeCalendario treats the month as
        // zero-based, so passing the current month number builds the grid for the following month;
        // in December the value becomes 13 and maps to January of the current year.
        ChangeCalendario(DateTime.Now.Month,0);
        LoginPanel = GameObject.Find("LoginPanel").transform;
        HomePanel = GameObject.Find("HomePanel").transform;
        RegisterPanel = GameObject.Find("RegisterPanel").transform;
        HeaderPanel = GameObject.Find("HeaderPanel").transform;
        BottonPanel = GameObject.Find("BottonPanel").transform;
        VisitaPanel = GameObject.Find("VisitaPanel").transform;
        RealPanel = GameObject.Find("RealPanel").transform;

        QRPanel.gameObject.SetActive(false);
        
        fallidoPanel.gameObject.SetActive(false);
        fallidoUserPanel.gameObject.SetActive(false);
        exitoPanel.gameObject.SetActive(false);
        EsperaPanel.gameObject.SetActive(false);

        p = new Persona();

        // A stored Nombre means an earlier WaitForUser saved a profile, so that profile is
        // restored and notifications are requested at once with the saved token.
        if (PlayerPrefs.HasKey("Nombre"))
        {
            p.Nombre = PlayerPrefs.GetString("Nombre");
            p.Apellido = PlayerPrefs.GetString("Apellido");
            p.Email = PlayerPrefs.GetString("UserName");
            p.Empresa = PlayerPrefs.GetString("Empresa");
            p.Rut = PlayerPrefs.GetString("Rut");
            gameObject.GetComponent<ScriptManager>().CallNotification();
        }
        else
        {
            PlayerPrefs.SetString("nameC","0");
            p.Id = 1;
            p.Nombre = "Cargando";
            p.Apellido = "Usuario...";
            p.Email = "email";
            p.Empresa = "Control Pass";
            p.Rut = "000000000-0";
        }

        // TokenExpiration other than "0" goes straight to the home screen. A missing key or "0"
        // leads to login if the privacy terms were accepted, and otherwise to the privacy screen.
        // Example: after Logout's DeleteAll both keys are gone, so the privacy screen shows again.
        if (PlayerPrefs.HasKey("TokenExpiration"))
        {
            string exdate = PlayerPrefs.GetString("TokenExpiration");
            if (exdate == "0")
            {
                if (PlayerPrefs.HasKey("Privacy"))
                {
                    AceptoCondiciones();
                }
                else
                {
                    MostrarPrivacidad();
                }
            }
            else
            {
                // The returned value is not used, and the stored string is only printed, so any
                // value other than "0" reaches YaLogueado.
                TokenExpirationDate(exdate);
                YaLogueado();
            }
        }
        else
        {
            if (PlayerPrefs.HasKey("Privacy"))
            {
                AceptoCondiciones();
            }
            else
            {
                MostrarPrivacidad();
            }
        }
    }
    /// <summary>
    /// Home layout for a restored session. HomeFill starts the profile request and
    /// GetINNotification starts a second request; both rely on the saved Token and uri.
    /// </summary>
    void YaLogueado()
    {
        HomeFill();
        sending.gameObject.SetActive(false);
        Privacy.gameObject.SetActive(false);
        Entradas.gameObject.SetActive(false);
        PerfilPanel.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(false);
        RealPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(true);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(true);
        GetINNotification();
    }

    /// <summary>
    /// Storing Privacy makes later launches skip the privacy screen until Logout clears
    /// PlayerPrefs.
    /// </summary>
    public void AceptoCondiciones()
    {
        PlayerPrefs.SetInt("Privacy", 1);
        sending.gameObject.SetActive(false);
        Privacy.gameObject.SetActive(false);
        Entradas.gameObject.SetActive(false);
        PerfilPanel.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(false);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(true);
        RealPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(false);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows only the privacy panel and hides every other panel handled here.
    /// </summary>
    void MostrarPrivacidad()
    {
        sending.gameObject.SetActive(false);
        Privacy.gameObject.SetActive(true);
        Entradas.gameObject.SetActive(false);
        PerfilPanel.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(false);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(false);
        RealPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(false);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(false);
    }
   
    /// <summary>
    /// Clears both password fields so typed values are gone when the change screen is reopened,
    /// then shows the same layout as CallHome.
    /// </summary>
    public void leavePassword()
    {
        
        GameObject.Find("ContrasenaInput").GetComponent<InputField>().text = "";
        GameObject.Find("RepitaContrasenaInput").GetComponent<InputField>().text = "";
        QRPanel.gameObject.SetActive(false);
        Entradas.gameObject.SetActive(false);
        PerfilPanel.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(false);
        RealPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(true);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Home layout used after login, a password change, an accepted image and a delete outside the
    /// visit list; it also closes the QR panel.
    /// </summary>
    public void CallHome()
    {
        QRPanel.gameObject.SetActive(false);
        Entradas.gameObject.SetActive(false);
        PerfilPanel.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(false);
        RealPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(true);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// The button is disabled against a second submit. It is re-enabled here only when Login
    /// returns false, and otherwise by WaitForToken when the token response arrives.
    /// </summary>
    public void LoginFase()
    {
        GameObject.Find("LoginButton").GetComponent<Button>().interactable = false;
        string id = GameObject.Find("LoginInput").GetComponent<InputField>().text;
        string pwd = GameObject.Find("PasswordInput").GetComponent<InputField>().text;
        if (!Login(id, pwd))
        {
            GameObject.Find("LoginButton").GetComponent<Button>().interactable = true;
        }
    }
    /// <summary>
    /// Backend base URL. It is empty until restored from PlayerPrefs or returned by the directory
    /// call, and every API path is appended to it.
    /// </summary>
    public string uri;
    /// <summary>
    /// Login attempts since the last reset; WaitForToken resets it on success, on connection
    /// errors, and after showing the change-password button.
    /// </summary>
    int numeroIntentos;
    /// <summary>
    /// Counts the attempt before validating, so an empty submit also counts. With both fields
    /// filled, it clears the cached URL and starts URL resolution. GetIPAdress only starts a
    /// coroutine, so the Login flag read below is the value an earlier WaitForToken stored, not the
    /// result of this attempt.
    /// </summary>
    bool Login(string id, string pwd)
    {
        numeroIntentos++;
        if (id == null || id == "" || pwd == "" || pwd == null)
        {
            return false;
        }
        else
        {
            // Later requests send this stored value as their Email header.
            PlayerPrefs.SetString("UserName", id);
            if (PlayerPrefs.HasKey("URL"))
            {
                // Clearing uri makes the directory lookup supply the backend URL for this user
                // afresh.
                PlayerPrefs.DeleteKey("URL");
                uri = "";
            }
            print("llamada al GetIP");
            GetIPAdress(id, pwd);
        }

        if (PlayerPrefs.GetInt("Login") == 1)
        {
            PlayerPrefs.SetString("UserName", id);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Zona holds entries separated by ';', each with three '-' parts: label, type and a third
    /// value. Example: "Norte-2-5;Sur-1-9" creates a type 2 gate labelled Norte and a prefab-1 gate
    /// labelled Sur. A label containing '-' splits into more than three parts, so that entry is
    /// skipped.
    /// </summary>
    void PopulateEntrada()
    {
        Transform content = GameObject.Find("EntradaPanelContent").transform;
        string[] zonas = PlayerPrefs.GetString("Zona").Split(';');
        foreach (string z in zonas)
        {

            if (z == "") continue;
            // Each row is named "e" plus the raw entry, so reopening the screen does not duplicate
            // rows that are already present.
            if (GameObject.Find("e" + z) != null) continue;
            string[] zs = z.Split('-');
            if (zs.Length != 3) continue;

              if (zs[1] == "2") {
                    GameObject g = Instantiate(openGatePrefab2, content);
                    g.name = "e" + z;
                    g.GetComponent<OpenGate>().SetLabel(zs[0]);
                }
                else if (zs[1] == "3")
                {
                    GameObject g = Instantiate(openGatePrefab3, content);
                    g.name = "e" + z;
                    g.GetComponent<OpenGate>().SetLabel(zs[0]);
                }
                else if (zs[1] == "4")
                {
                    GameObject g = Instantiate(openGatePrefab4, content);
                    g.name = "e" + z;
                    g.GetComponent<OpenGate>().SetLabel(zs[0]);
                }
                else
                {
                    GameObject g = Instantiate(openGatePrefab1, content);
                    g.name = "e" + z;
                    g.GetComponent<OpenGate>().SetLabel(zs[0]);
                }
        }

    }

    public void CallNotification()
    {
        GetINNotification();
    }

    /// <summary>
    /// Requests pending notifications for the stored user; WaitForInNoti handles the response.
    /// </summary>
    void GetINNotification()
    {
       
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/InNotificacion");
        www.SetRequestHeader("Email", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForInNoti(www));
    }

    /// <summary>
    /// Fetches the profile; WaitForUser caches it in PlayerPrefs and updates the header name.
    /// </summary>
    void GetUser()
    {
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/Userapi");
        www.SetRequestHeader("Email", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForUser(www));
    }

    /// <summary>
    /// The code must parse as an int; otherwise only the error text is set and no request is sent.
    /// The email comes from emailrecuperar, which RecuperarContrasena stored in the previous step.
    /// </summary>
    public void CompararClave() {
        string url = uri + "/api/ReiniciarContrasena";
        int clave;
         if (int.TryParse(GameObject.Find("ClaveCambioInput").GetComponent<InputField>().text, out clave)) {
            GameObject.Find("errorClaveInvalida").GetComponent<Text>().text = "";
            restaurandoContra.gameObject.SetActive(true);
            UnityWebRequest www = UnityWebRequest.Get(url);
            www.SetRequestHeader("Email", PlayerPrefs.GetString("emailrecuperar"));
            www.SetRequestHeader("Clave", clave.ToString());
            www.SetRequestHeader("Content-type", "Application/json");
            www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
            StartCoroutine(WaitForCC(www));
         } 
         else {
            GameObject.Find("errorClaveInvalida").GetComponent<Text>().text = "clave invalida";
        }
    }
    public void RecuperarContrasena() {
        string url = uri + "/api/RecuperarContrasena";
        string email = inputRC.text;
        if (string.IsNullOrEmpty(email) || !email.Contains("@") || !email.Contains(".")) {
            Console.WriteLine("no tiene email");
            return;
        }
        RecuperarContra.gameObject.SetActive(false);
        IngresoClave.gameObject.SetActive(true);
        PlayerPrefs.SetString("emailrecuperar", email);
        print("email"+email);
        UnityWebRequest www = UnityWebRequest.Get(url);
        www.SetRequestHeader("Email", email);
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForRC(www));
    }

    /// <summary>
    /// OpenGateO and OpenGateI send identical requests except for the direccion header, "1" here
    /// and "0" in OpenGateI. The stored user name goes in the rut header, and s is the zone value
    /// supplied by the caller.
    /// </summary>
    public void OpenGateO(string s)
    {
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/ActivarOpenGate");
        print("llamado open");
        print(PlayerPrefs.GetString("UserName"));
        print(s);
        print("1");
        www.SetRequestHeader("rut", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("zona", s);
        www.SetRequestHeader("direccion", "1");
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForOpen(www));
    }
    public void OpenGateI(string s)
    {
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/ActivarOpenGate");
        print("llamado open");
        print(PlayerPrefs.GetString("UserName"));
        print(s);
        print("1");
        www.SetRequestHeader("rut", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("zona", s);
        www.SetRequestHeader("direccion", "0");
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForOpen(www));
    }
    /// <summary>
    /// Uses the same entry format as PopulateEntrada, but only types 1 and 2 become selectable
    /// zones. Zona is also copied to newZonas, which Registrar sends as Propiedad2.
    /// </summary>
    void PopulateZona()
    {

        Transform content = GameObject.Find("Zonas").transform;
        string[] zonas = PlayerPrefs.GetString("Zona").Split(';');
        PlayerPrefs.SetString("newZonas",PlayerPrefs.GetString("Zona"));
        foreach (string z in zonas)
        {
            if (z == "") continue;
            // Rows are named "z" plus the entry, so the name check here is independent of the "e"
            // gate rows.
            if (GameObject.Find("z" + z) != null) continue;
            string[] zs = z.Split('-');
            if (zs.Length != 3) continue;
            if (zs[1] == "1" || zs[1] == "2")
            {
                GameObject g = Instantiate(ZonaPrefab, content);
                g.name = "z" + z;
                g.GetComponent<GetZona>().SetLabel(zs[0]);
               }
        }

    }

    /// <summary>
    /// Any network or HTTP error is treated as an ended session: the error panel is shown and
    /// Logout clears all stored data.
    /// </summary>
    IEnumerator WaitForOpen(UnityWebRequest data)
    {
        yield return data.SendWebRequest();
        if (data.isNetworkError || data.isHttpError)
        {
            Debug.Log("error en el servidor");
            fallidoPanel.gameObject.SetActive(true);
            Logout();
            yield break;
        }
        else
        {
            Debug.Log("Abriendo");
        }
    }
    IEnumerator WaitForInNoti(UnityWebRequest data)
    {
        yield return data.SendWebRequest();
        if (data.isNetworkError || data.isHttpError)
        {
            Debug.Log("error en el servidor");
            yield break;
        }
        else
        {
            string respuesta = data.downloadHandler.text;
            // Every double quote becomes a space and the ends are trimmed, so a quoted body "a|b"
            // becomes a|b before the checks below.
            respuesta = respuesta.Replace('"', ' ');
            respuesta = respuesta.Trim();
            Debug.Log("s");
            Debug.Log(respuesta);
            // "null", "err-1", empty, ";;" and "0" all mean there is nothing to show.
            if (respuesta != "null" && respuesta != "err-1" && respuesta != "" && respuesta != ";;" && respuesta != "" && respuesta != "0")
            {
                try
                {
                    // Notifications are created only when no object tagged NotiTag exists, which
                    // keeps a repeated fetch from stacking duplicates. FindGameObjectWithTag
                    // throws when the tag is not defined, and the catch then creates them anyway.
                    if (GameObject.FindGameObjectWithTag("NotiTag") == null) {
                        CreateInNotifications(respuesta);
                    }
                }
                catch (Exception)
                {
                    CreateInNotifications(respuesta);
                }
            }
        }
    }

    /// <summary>
    /// Splits on '|' and instantiates one InNotiPrefab per piece under Canvas; an empty piece
    /// between two separators still gets its own instance.
    /// </summary>
    void CreateInNotifications(string notifmesaje)
    {
        string[] notificaciones = notifmesaje.Split('|');
        foreach (string noti in notificaciones)
        {
            Transform content = GameObject.Find("Canvas").transform;
            GameObject g = Instantiate(InNotiPrefab, content);
            g.GetComponent<InNotification>().SetNoti(noti);
        }
        }
    /// <summary>
    /// A transport or HTTP error logs the user out. Any body other than "null" counts as success:
    /// the int.Parse only logs a parse failure, and its value is discarded. On "null" the code
    /// counts as rejected and the error text is shown.
    /// </summary>
    IEnumerator WaitForCC(UnityWebRequest data) {
        yield return data.SendWebRequest();
        if (data.isNetworkError || data.isHttpError) {
            Debug.Log(data);
            fallidoPanel.gameObject.SetActive(true);
            Logout();
            yield break;
        } else {
            string respuesta = data.downloadHandler.text;
            print(respuesta);
            if (data.downloadHandler.text != "null") {
                try {
                    if (respuesta.Contains("\"")) {
                        respuesta = respuesta.Replace("\"", "");
                    }
                    respuesta = respuesta.Trim();
                    int.Parse(respuesta);
                } catch (Exception e) {
                    print(e.Message);
                }
                // While the overlay is visible, it stays on screen for four seconds; then Logout
                // returns to the login screen.
                if (restaurandoContra.gameObject.activeSelf) {
                    yield return new WaitForSeconds(4);
                }
                restaurandoContra.gameObject.SetActive(false);
                Logout();
                yield break;
            } else {
                Debug.Log("Usuario o contrasena no existe");
                restaurandoContra.gameObject.SetActive(false);
                GameObject.Find("errorClaveInvalida").GetComponent<Text>().text = "clave invalida";
            }
        }

    }
    /// <summary>
    /// Only logs the outcome. The UI already moved to the code step in RecuperarContrasena, so that
    /// step stays showing even when this request fails.
    /// </summary>
    IEnumerator WaitForRC(UnityWebRequest data) {
        yield return data.SendWebRequest();
        if (data.isNetworkError || data.isHttpError) {
            Debug.Log(data);
            yield break;
        } else {
            string respuesta = data.downloadHandler.text;
            if (data.downloadHandler.text != "null") {
                try {
                    if (respuesta.Contains("\"")) {
                        respuesta = respuesta.Replace("\"", "");
                    }
                    respuesta = respuesta.Trim();
                    int.Parse(respuesta);
                } catch (Exception e) {
                    print(e.Message);
                }
                 
            } else {
                Debug.Log("Usuario o contrasena no existe");
            } 
        }
    }
    IEnumerator WaitForUser(UnityWebRequest data)
    {
        yield return data.SendWebRequest();
        if (data.isNetworkError || data.isHttpError)
        {
            Debug.Log(data);
            fallidoPanel.gameObject.SetActive(true);
            Logout();
            yield break;
        }
        else
        {
            string respuesta = data.downloadHandler.text;
            print(respuesta);
            if (data.downloadHandler.text != "null")
            {
                // Newtonsoft maps the JSON properties onto Usuario by name. Cached values let
                // Awake restore the profile; Email feeds ChangePassword, Rut and Empresa go in
                // Registrar's headers, and Zona drives PopulateEntrada and PopulateZona.
                Usuario u = JsonConvert.DeserializeObject<Usuario>(respuesta);
                PlayerPrefs.SetString("Rut", u.Rut);
                PlayerPrefs.SetString("Nombre", u.Nombre);
                PlayerPrefs.SetString("Apellido", u.Apellido);
                PlayerPrefs.SetString("Email", u.Email);
                PlayerPrefs.SetString("Empresa", u.Empresa);
                PlayerPrefs.SetString("Zona", u.Zona);
                Debug.Log("zonas = "+u.Zona);
                var nombreText = GameObject.Find("NombreText").GetComponent<Text>();
                // A user of Tipo "2" gets no VerEntradas entry point.
                if (u.Tipo == "2"){
                        GameObject.Find("VerEntradas").SetActive(false);
                }
                // The header shows only the first word of each name. Example: Nombre "Juan Carlos"
                // and Apellido "Perez Soto" give "Juan Perez"; single words are used as they are.
                if (u.Nombre != null)
                {
                    if (u.Nombre.Contains(" "))
                    {
                        string[] nombre = u.Nombre.Split(' ');
                        if (u.Apellido.Contains(" "))
                        {
                            string[] apellido = u.Apellido.Split(' ');
                            nombreText.text = nombre[0] + " " + apellido[0];
                        }
                        else
                        {
                            nombreText.text = nombre[0] + " " + u.Apellido;
                        }

                    }
                    else if (u.Apellido.Contains(" "))
                    {
                        string[] apellido = u.Apellido.Split(' ');
                        nombreText.text = u.Nombre + " " + apellido[0];
                    }
                    else
                    {
                        nombreText.text = u.Nombre + " " + u.Apellido;
                    }
                }
                
            }
            else
            {
                Debug.Log("Usuario o contrasena no existe");
            }
        }
    }

    /// <summary>
    /// Directory endpoint that returns the backend base URL for the email sent in the header. Unity
    /// serializes public fields, so an Inspector value replaces this default.
    /// </summary>
    public string GetUrl = "https://directory.example/api/GetIP";

    /// <summary>
    /// First step of login. It sends no Authorization header because no token exists yet, and it
    /// carries id and pwd into the coroutine for the token request.
    /// </summary>
    void GetIPAdress(string id, string pwd)
    {
        print(GetUrl);
        UnityWebRequest cr = UnityWebRequest.Get(GetUrl);
        cr.SetRequestHeader("Email", id);
        cr.SetRequestHeader("Content-type", "Application/json");
        StartCoroutine(WaitForGETIP(cr, id, pwd));
    }
    /// <summary>
    /// Both entries must match exactly. The request sends the new password in the Contra header
    /// with the Email cached by WaitForUser, and WaitForChangePass returns home on success. On a
    /// mismatch only the message text changes.
    /// </summary>
    public void ChangePassword()
    {
        string contrasena = GameObject.Find("ContrasenaInput").GetComponent<InputField>().text;
        
        string repetida = GameObject.Find("RepitaContrasenaInput").GetComponent<InputField>().text;
        if (contrasena == repetida)
        {
            GameObject.Find("Contratext").GetComponent<Text>().text = "";
            string url = uri + "/api/ChangePassword";
            print(url);
            UnityWebRequest cr = UnityWebRequest.Get(url);
            cr.SetRequestHeader("Email", PlayerPrefs.GetString("Email"));
            cr.SetRequestHeader("Contra", contrasena);
            cr.SetRequestHeader("Content-type", "Application/json");
            cr.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
            StartCoroutine(WaitForChangePass(cr));
        }
        else
        {
            GameObject.Find("Contratext").GetComponent<Text>().text = "Contraseñas no coinciden.";
        }
    }

    /// <summary>
    /// Posts a password grant to /Token as a form body. EscapeDataString keeps separators in the
    /// credentials from breaking the form: a password a&amp;b=c is sent as a%26b%3Dc.
    /// </summary>
    void LlamadaAlRegistro(string id, string pwd)
    {
        print(uri);
        string url = uri + "/Token";
        string formulario = "username=" + Uri.EscapeDataString(id) + "&password=" + Uri.EscapeDataString(pwd) + "&grant_type=password";
        print(url);
        var body = Encoding.UTF8.GetBytes(formulario);
        // A WWW built with a body issues a POST, and WaitForToken inspects its error string.
        WWW request = new WWW(url, body);
        StartCoroutine(WaitForToken(request));
    }
    /// <summary>
    /// On error it only logs, leaving the change screen and the typed values in place; on success
    /// it clears the message and goes home.
    /// </summary>
    IEnumerator WaitForChangePass(UnityWebRequest data)
    {
        yield return data.SendWebRequest();
        print("aca");
        if (data.isNetworkError || data.isHttpError)
        {
            print("error por que?");
            print(data.error);
            Debug.Log("error en el servidor");
            yield break;
        }
        else
        {
            print(data.downloadHandler.text);
            GameObject.Find("Contratext").GetComponent<Text>().text = "";
            CallHome();
            yield break;
        }

        
    }
    /// <summary>
    /// The body is accepted as the backend URL only if it contains "HTTP" in any letter case. An
    /// empty body or any other answer shows the unknown-user panel and ends the login there. An
    /// accepted body becomes uri and is cached under URL for the next launch.
    /// </summary>
    IEnumerator WaitForGETIP(UnityWebRequest data, string id, string pwd)
    {
        yield return data.SendWebRequest();
        print("aca");
        if (data.isNetworkError || data.isHttpError)
        {
            print("error por que?");
            print(data.error);
            Debug.Log("error en el servidor");
            yield break;
        }else{
            print("aca2");
            print(data.downloadHandler.text);
            string respuesta = data.downloadHandler.text;
            print(respuesta);
            if(respuesta == null || respuesta.Trim()=="" || !respuesta.ToUpper().Contains("HTTP"))
            {
                fallidoUserPanel.gameObject.SetActive(true);
                yield break;
            }
           
            PlayerPrefs.SetString("URL", respuesta);
            uri = respuesta;
            // The token request starts only now because its URL is built from the resolved uri.
            LlamadaAlRegistro(id, pwd);
            notificacion.testPost();

        }
    }

    /// <summary>
    /// Login is set to 1 on success, 0 on a rejected attempt and 2 when the host cannot be reached;
    /// Login() reads it on the next attempt. Error strings are compared exactly, so any other error
    /// text only hides the panel, logs, and re-enables the button.
    /// </summary>
    IEnumerator WaitForToken(WWW data)
    {
        yield return data;
        if (data.error != null)
        {
            exitoPanel.gameObject.SetActive(false);
            PlayerPrefs.SetInt("Login",0);
            Debug.Log("entro en error llamadaalregistro");
            if("Cannot connect to destination host" == data.error) {

                numeroIntentos = 0;
                PlayerPrefs.SetInt("Login", 2);

                Debug.Log(data.error);
                fallidoPanel.gameObject.SetActive(true);
                exitoPanel.gameObject.SetActive(false);
            }
            else
            {
                if("400 Bad Request" == data.error) {
                    PlayerPrefs.SetInt("Login", 0);
                    exitoPanel.gameObject.SetActive(true);
                    // Example: three wrong passwords in a row bring numeroIntentos to 3 at the
                    // third 400, which reveals the change-password button and restarts the count.
                    // A success or a connection error in between resets the count.
                    if (numeroIntentos == 3) {
                        cambiarContraButton.gameObject.SetActive(true);
                        numeroIntentos = 0;
                    }

                }

                if("Cannot resolve destination host" == data.error) {
                    numeroIntentos = 0;
                    EsperaPanel.gameObject.SetActive(true);
                    exitoPanel.gameObject.SetActive(false);
                }
                Debug.Log(data.text);

                Debug.Log(data.error);
            }
            GameObject.Find("LoginButton").GetComponent<Button>().interactable = true;
        }
        else
        {
            numeroIntentos = 0;
            exitoPanel.gameObject.SetActive(false);
            PlayerPrefs.SetInt("Login",1);
            Debug.Log(data.text);
            
            // JsonUtility fills TokenUser's public fields whose names match the JSON keys.
            // access_token becomes the bearer token for every later call, and expires is stored
            // for Awake's screen choice.
            TokenUser o = JsonUtility.FromJson<TokenUser>(data.text);
            Debug.Log("no entrn en error al llamado al registro");
               Debug.Log(o.expires);
               Debug.Log(o.expires_in);
               Debug.Log(o.issued);
               Debug.Log(o.token_type);

               
            PlayerPrefs.SetString("Token", o.access_token);
            PlayerPrefs.SetString("TokenExpiration", o.expires);
            GameObject.Find("LoginButton").GetComponent<Button>().interactable = true;
            
            // HomeFill starts the profile request, and CallHome then sets the final panel layout.
            HomeFill();
            HomePanel.gameObject.SetActive(true);
            CallHome();
            LoginPanel.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Prints the given string and returns the current time without reading it.
    /// </summary>
    DateTime TokenExpirationDate(string s) {
        print(s);
        return DateTime.Now;
    }

    /// <summary>
    /// Shows the cached name at once; GetUser's later response overwrites NombreText with the
    /// shortened server name.
    /// </summary>
    void HomeFill() {
        GetUser();
        HeaderPanel.gameObject.SetActive(true);
        GameObject.Find("NombreText").GetComponent<Text>().text = p.Nombre+" "+p.Apellido;
    }

    /// <summary>
    /// Resets the visit form to today through today and 00:00 to 23:59, with no weekday ticked.
    /// Registrar compares the submitted period against exactly these defaults to set Propiedad1, so
    /// changing them here changes that flag. The '/' in dd/MM/yy is the current culture's date
    /// separator, and Registrar formats DateTime.Now the same way.
    /// </summary>
    public void AgregarVisita() {
        
        RegisterPanel.gameObject.SetActive(true);
        PopulateZona();
        GameObject.Find("RutInput").GetComponent<Image>().color = UnityEngine.Color.white;
        GameObject.Find("FechaInput").GetComponent<InputField>().text = DateTime.Now.ToString("dd/MM/yy");
        GameObject.Find("FechaInput1").GetComponent<InputField>().text = DateTime.Now.ToString("dd/MM/yy");
        GameObject.Find("HoraInput").GetComponent<InputField>().text = "00:00";
        GameObject.Find("HoraInput1").GetComponent<InputField>().text = "23:59";
        GameObject.Find("TLunes").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TMartes").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TMiercoles").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TJueves").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TViernes").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TSabado").GetComponent<Toggle>().isOn = false;
        GameObject.Find("TDomingo").GetComponent<Toggle>().isOn = false;
        BottonPanel.gameObject.SetActive(true);
        HomePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the visit list and refills it from the server; FillVisitas removes the old rows first.
    /// </summary>
    public void VerVisitas() {
        HeaderPanel.gameObject.SetActive(true);
        VisitaPanel.gameObject.SetActive(true);
        HomePanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        FillVisitas();
    }

     /// <summary>
     /// Shows the real-time list and refills it; FillReal removes the old rows first.
     /// </summary>
     public void VerTiempoReal() {
        HeaderPanel.gameObject.SetActive(true);
        RealPanel.gameObject.SetActive(true);
        HomePanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        FillReal();
    }

    /// <summary>
    /// Gate rows are added only for entries not already present; existing rows are kept rather than
    /// cleared.
    /// </summary>
    public void VerEntradas() {
        HeaderPanel.gameObject.SetActive(true);
        Entradas.gameObject.SetActive(true);
        HomePanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        PopulateEntrada();
    }

    /// <summary>
    /// calen true hides CalenIni and leaves CalenFin showing; false does the reverse. The four
    /// clock pickers are closed, and the grid is rebuilt for the current month, since Month-1 is
    /// the zero-based value ChangeCalendario expects.
    /// </summary>
    public void ChangeCalendarState(bool calen) {
        CalenFin.SetActive(true);
        CalenIni.SetActive(true);
        CalendarPanel.gameObject.SetActive(true);
        GameObject.Find("HoraF").GetComponent<NewClock>().Desactivar();
        GameObject.Find("HoraI").GetComponent<NewClock>().Desactivar();
        GameObject.Find("MinutoF").GetComponent<NewClock>().Desactivar();
        GameObject.Find("MinutoI").GetComponent<NewClock>().Desactivar();
        if (calen) {
            CalenIni.SetActive(false);
        } else {
            CalenFin.SetActive(false);
        }
        ChangeCalendario(DateTime.Now.Month-1,0);
    }

    public void ChangeRelojState()
    {
        
    }

     public void Visitas() {

    }

    /// <summary>
    /// Colours the RUT field red when ValidaRut rejects it and white otherwise.
    /// </summary>
    public void ValidarRut() {
        InputField rut = GameObject.Find("RutInput").GetComponent<InputField>();
        if (ValidaRut(rut.text)) {
            GameObject.Find("RutInput").GetComponent<Image>().color = UnityEngine.Color.white;
        } else {
            GameObject.Find("RutInput").GetComponent<Image>().color = UnityEngine.Color.red;
        }
    }

    /// <summary>
    /// Chilean RUT check using modulo 11. Commas, dots, dashes and spaces are removed. The last
    /// character is the check digit, and the rest is the body, which must parse as an int. Body
    /// digits are weighted 2, 3, 4, 5, 6, 7 from the right, repeating after 7.
    /// </summary>
    bool ValidaRut(string rut) {

        if (rut == "" || rut == null) {
            return false;
        }
        rut = rut.Replace(",", "").ToLower();
        rut = rut.Replace(".", "").ToLower();
        rut = rut.Replace("-", "").ToLower();
        rut = rut.Replace(" ", "").ToLower();

        // A one-character input leaves an empty body, which TryParse rejects.
        var aux = rut.Substring(0, rut.Length - 1);

        int[] serie = new int[] { 2, 3, 4, 5, 6, 7 };

        int h;
        if (!int.TryParse(aux, out h)) {
            return false;
        }

        int x = 0;
        int m = 0;
        int n = 0;
        int y = 0;
        string z = "";

        // Example: body 12345678 read right to left gives 8·2+7·3+6·4+5·5+4·6+3·7+2·2+1·3 = 138.
        for (int i = aux.Length - 1; i >= 0; i--) {
            z = "";
            z += aux[i];
            m = (m + (int.Parse(z) * serie[x++]));
            if (x > 5) {
                x = 0;
            }
        }

        // n is the quotient and y the remainder: 138 = 11·12 + 6, so y is 6 and the expected digit
        // is 11−6 = 5, which makes 12.345.678-5 valid.
        n = m / 11;
        y = m - 11 * n;
        string digito;

        // Remainder 0 gives 11, written as "0". Remainder 1 gives 10, written as "k", which
        // matches an uppercase K because the input was lowercased.
        if (11 - y == 11) {
            digito = "0";
        } else if (11 - y == 10) {
            digito = "k";
        } else {
            digito = (11 - y).ToString();
        }

        aux = rut.Substring(rut.Length - 1, 1);

        if (digito == aux) {
            return true;
        } else {
            return false;
        }

    }


    /// <summary>
    /// Opens the camera screen. OcrPanel is not looked up in Awake, so it must be assigned in the
    /// Inspector.
    /// </summary>
    public void Invitaciones() {
        EsperaPanel.gameObject.SetActive(false);
        OcrPanel.gameObject.SetActive(true);
        HeaderPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        Transform content = GameObject.Find("CameraImage").transform;

    }

    /// <summary>
    /// Captures the render texture, encodes it to PNG and destroys the Texture2D before uploading,
    /// then shows the wait panel while WaitImagen runs.
    /// </summary>
    public void R2T()
    {
        Texture2D captura = toTexture2D(rt);
        byte[] bytes = captura.EncodeToPNG();
        Destroy(captura);
        SendImg(bytes);
        EsperaPanel.gameObject.SetActive(true);
    }

    public void ImagenAceptada()
    {
        CallHome();
    }

    /// <summary>
    /// Reads the clock inputs, taking 0:00 and 23:59 for empty ones. If any value differs from
    /// those defaults, both time fields are rewritten in two-digit form: HoraI "8" with the rest
    /// empty gives 08:00 and 23:59. The day stored in Dia goes into the start date field.
    /// Non-numeric text makes int.Parse throw, so nothing after that point runs.
    /// </summary>
    public void CalendarH()
    {
        horaF = 23;
        horaI = 0;
        minutoF = 59;
        minutoI = 0;
        if(GameObject.Find("HoraI").GetComponent<InputField>().text != "")
        {
            Debug.Log("HoraI");
            horaI = int.Parse(GameObject.Find("HoraI").GetComponent<InputField>().text);
            Debug.Log(horaI);
        }
        if (GameObject.Find("HoraF").GetComponent<InputField>().text != "")
        {
            Debug.Log("HoraF");
            horaF = int.Parse(GameObject.Find("HoraF").GetComponent<InputField>().text);
            Debug.Log(horaF);
        }
        if (GameObject.Find("MinutoI").GetComponent<InputField>().text != "")
        {
            Debug.Log("MinutoI");
            Debug.Log(GameObject.Find("MinutoI").GetComponent<InputField>().text);
            minutoI = int.Parse(GameObject.Find("MinutoI").GetComponent<InputField>().text);
            Debug.Log(minutoI);
        }
        if (GameObject.Find("MinutoF").GetComponent<InputField>().text != "")
        {
            Debug.Log("MinutoF");
            Debug.Log(GameObject.Find("MinutoF").GetComponent<InputField>().text);
            minutoF = int.Parse(GameObject.Find("MinutoF").GetComponent<InputField>().text);
            Debug.Log(minutoF);
        }
        if (horaF != 23 || horaI != 0 || minutoF != 59 || minutoI != 0) {
            Debug.Log(horaI.ToString("00") + ":" + minutoI.ToString("00") + "-" + horaF.ToString("00") + ":" + minutoF.ToString("00"));
            GameObject.Find("HoraInput").GetComponent<InputField>().text = horaI.ToString("00") + ":" + minutoI.ToString("00");
            GameObject.Find("HoraInput1").GetComponent<InputField>().text = horaF.ToString("00") + ":" + minutoF.ToString("00");            
        }
        if (PlayerPrefs.HasKey("Dia"))
        {
            GameObject.Find("FechaInput").GetComponent<InputField>().text = PlayerPrefs.GetString("Dia");
        }
    }
    
    /// <summary>
    /// Handles the times the same way as CalendarH, but writes Dia to the end date field
    /// FechaInput1.
    /// </summary>
    public void CalendarHF()
    {
        horaF = 23;
        horaI = 0;
        minutoF = 59;
        minutoI = 0;
        if (GameObject.Find("HoraI").GetComponent<InputField>().text != "")
        {
            Debug.Log("HoraI");
            horaI = int.Parse(GameObject.Find("HoraI").GetComponent<InputField>().text);
            Debug.Log(horaI);
        }
        if (GameObject.Find("HoraF").GetComponent<InputField>().text != "")
        {
            Debug.Log("HoraF");
            horaF = int.Parse(GameObject.Find("HoraF").GetComponent<InputField>().text);
            Debug.Log(horaF);
        }
        if (GameObject.Find("MinutoI").GetComponent<InputField>().text != "")
        {
            Debug.Log("MinutoI");
            Debug.Log(GameObject.Find("MinutoI").GetComponent<InputField>().text);
            minutoI = int.Parse(GameObject.Find("MinutoI").GetComponent<InputField>().text);
            Debug.Log(minutoI);
        }
        if (GameObject.Find("MinutoF").GetComponent<InputField>().text != "")
        {
            Debug.Log("MinutoF");
            Debug.Log(GameObject.Find("MinutoF").GetComponent<InputField>().text);
            minutoF = int.Parse(GameObject.Find("MinutoF").GetComponent<InputField>().text);
            Debug.Log(minutoF);
        }
        if (horaF != 23 || horaI != 0 || minutoF != 59 || minutoI != 0) {
            GameObject.Find("HoraInput").GetComponent<InputField>().text = horaI.ToString("00") + ":" + minutoI.ToString("00");
            GameObject.Find("HoraInput1").GetComponent<InputField>().text = horaF.ToString("00") + ":" + minutoF.ToString("00");
        }
        if (PlayerPrefs.HasKey("Dia"))
        {
            GameObject.Find("FechaInput1").GetComponent<InputField>().text = PlayerPrefs.GetString("Dia");
        }
    }

    /// <summary>
    /// Forgets the picked day so a later confirm does not reuse it.
    /// </summary>
    public void CancelH()
    {
        PlayerPrefs.DeleteKey("Dia");
    }

    public void ImagenNoAceptada()
    {

    }

     /// <summary>
     /// Builds an Invitaciones record from the visit form and posts it as JSON; WaitForRegistros
     /// then shows the returned QR. With a RUT, separators are removed and it is lowercased;
     /// without one, a name is required and becomes the identifier.
     /// </summary>
     public void Registrar() {

        GameObject.Find("RutInput").GetComponent<Image>().color = UnityEngine.Color.white;

        string rut = GameObject.Find("RutInput").GetComponent<InputField>().text;
        string email = "";
        string Nombre = GameObject.Find("NombresInput").GetComponent<InputField>().text;
        bool Estado = true;
        bool Lunes = GameObject.Find("TLunes").GetComponent<Toggle>().isOn;
        bool Martes = GameObject.Find("TMartes").GetComponent<Toggle>().isOn;
        bool Miercoles = GameObject.Find("TMiercoles").GetComponent<Toggle>().isOn;
        bool Jueves = GameObject.Find("TJueves").GetComponent<Toggle>().isOn;
        bool Viernes = GameObject.Find("TViernes").GetComponent<Toggle>().isOn;
        bool Sabado = GameObject.Find("TSabado").GetComponent<Toggle>().isOn;
        bool Domingo = GameObject.Find("TDomingo").GetComponent<Toggle>().isOn;
        // WaitForRegistros reads Vnombre and Vrut back to label the QR view; an empty RUT is shown
        // as "-".
        PlayerPrefs.SetString("Vnombre", Nombre);
        if (string.IsNullOrEmpty(rut)) {
            PlayerPrefs.SetString("Vrut", "-");
        } else {
            PlayerPrefs.SetString("Vrut", rut);
        }


        // Example: with no RUT, "Juan Perez" becomes the identifier Juan@Perez, and the single
        // word Juan becomes Juan@.
        if (string.IsNullOrEmpty(rut) )
        {
            if (Nombre == "" || Nombre == null) { return; }
            email = Nombre.Replace(" ", "@");
            if (!email.Contains("@"))
            {
                email = email + "@";
            }
        }
        
        else
        {
            // The check digit is not validated here; ValidarRut only colours the field.
            rut = rut.Replace(",", "").ToLower();
            rut = rut.Replace(".", "").ToLower();
            rut = rut.Replace("-", "").ToLower();
            rut = rut.Replace(" ", "").ToLower();
            if (rut == "" || rut == null) { return; }
            if (Nombre == "" || Nombre == null) { return; }
            if (email == null || email == "")
            {
                email = "-";
            }
        }
            sending.gameObject.SetActive(true);
            Invitaciones i = new Invitaciones();

            if (string.IsNullOrEmpty(rut))
            {
                i.Rut = email;
                i.Email = "-";

            } else {
                i.Rut = rut;
                i.Email = email;
            }


            // Only the first two words are kept: "Ana Maria Perez" gives Nombre Ana and Apellido
            // Maria.
            if (Nombre.Contains(" ")) { 
                string[] n = Nombre.Split(' ');
                i.Nombre = n[0];
                i.Apellido = n[1];
            }else {
                i.Nombre = Nombre;
                i.Apellido = "";
                }
            // This assignment runs for both branches, so the Email set above is replaced: with no
            // RUT it becomes the name-based value, and with a RUT it is "-".
            i.Email = email;

            // Ticking no weekday allows every day.
            if (!Lunes && !Martes && !Miercoles && !Jueves && !Viernes && !Sabado && !Domingo) {
                i.Lunes = true;
                i.Martes = true;
                i.Miercoles = true;
                i.Jueves = true;
                i.Viernes = true;
                i.Sabado = true;
                i.Domingo = true;
            }else{
                i.Lunes = Lunes;
                i.Martes = Martes;
                i.Miercoles = Miercoles;
                i.Jueves = Jueves;
                i.Viernes = Viernes;
                i.Sabado = Sabado;
                i.Domingo = Domingo;
            }
            i.Estado = Estado;
            // Propiedad0 has the form dd/MM/yy-dd/MM/yy,HH:mm-HH:mm, where the date pair comes
            // first and a time part such as 08:00-18:00 follows the comma.
            i.Propiedad0 = GameObject.Find("FechaInput").GetComponent<InputField>().text +
                "-" +GameObject.Find("FechaInput1").GetComponent<InputField>().text + "," + GameObject.Find("HoraInput").GetComponent<InputField>().text + "-" + GameObject.Find("HoraInput1").GetComponent<InputField>().text; 
            PlayerPrefs.SetString("Vduracion", GameObject.Find("FechaInput").GetComponent<InputField>().text);
            PlayerPrefs.SetString("Vhorario", GameObject.Find("HoraInput").GetComponent<InputField>().text);
            print("horarios");
            // Propiedad1 is "1" when the period differs from AgregarVisita's default of today
            // through today and 00:00 to 23:59; the two comma halves then label the QR view.
            // Otherwise it is "0", and the QR view shows the full-day default.
            if (i.Propiedad0 != DateTime.Now.ToString("dd/MM/yy") + "-" + DateTime.Now.ToString("dd/MM/yy") + ",00:00-23:59")
            {
                i.Propiedad1 = "1";
                string[] vd = i.Propiedad0.Split(',');
                PlayerPrefs.SetString("Vduracion", vd[0]);
                PlayerPrefs.SetString("Vhorario", vd[1]);
                print(vd[0]);
                print(vd[1]);
            }
            else
            {
                i.Propiedad1 = "0";
            }
            if (i.Propiedad1 == "0")
            {
                PlayerPrefs.SetString("Vduracion", DateTime.Now.ToString("dd/MM/yy") + "-" + DateTime.Now.ToString("dd/MM/yy"));
                PlayerPrefs.SetString("Vhorario", "00:00 - 23:59");
                print(PlayerPrefs.GetString("Vduracion"));
                print(PlayerPrefs.GetString("Vhorario"));
            }

            // newZonas is the copy of Zona that PopulateZona made.
            i.Propiedad2 = PlayerPrefs.GetString("newZonas");
            
            i.Propiedad3 = PlayerPrefs.GetString("Empresa");
            
            string registro = JsonUtility.ToJson(i);
            print(registro);
            string url = uri + "/api/Registrarapi";
            // The creator's cached Rut and Empresa travel as headers alongside the token.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            headers.Add("Rut", PlayerPrefs.GetString("Rut"));
            headers.Add("Empresa", PlayerPrefs.GetString("Empresa"));
            headers.Add("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
            var body = Encoding.UTF8.GetBytes(registro);
            // A WWW built with a body and headers issues a POST.
            WWW F = new WWW(url, body, headers);
            print("llamando");
            StartCoroutine(WaitForRegistros(F));

        }

    /// <summary>
    /// Resets every day cell, forgets the picked day and hides the panel; the name lookups need
    /// CalendarPanel to be active.
    /// </summary>
    public void CancelarCalendario()
    {
        foreach (Transform day in GameObject.Find("CalendarBase").GetComponent<Transform>()) {
            day.gameObject.GetComponent<CalendarActive>().Reinicio();
        }
        PlayerPrefs.DeleteKey("nameC");
        PlayerPrefs.DeleteKey("Dia");
        GameObject.Find("CalendarPanel").SetActive(false);
    }

     IEnumerator WaitForRegistros(WWW data)
    {
        yield return data;
        if (data.error != null)
        {
            Debug.Log(data.error);
            Debug.Log("error en el servidor");
            sending.gameObject.SetActive(false);
        }
        else
        {
            sending.gameObject.SetActive(false);
            // The first and last characters are dropped to remove the quotes of a JSON string. A
            // remainder of "1", or of 20 characters or fewer, shows nothing more; a longer one is
            // decoded as base64 image bytes for the QR.
            string respuesta = data.text.Substring(1, data.text.Length - 2);
            print(respuesta);
            if (respuesta != "1" && respuesta.Length > 20) {
                print("raw Imagen");
                print(respuesta);
                byte[] vs = Convert.FromBase64String(respuesta);
                // LoadImage replaces the initial 1×1 size with the decoded image's size.
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(vs);

                QRPanel.gameObject.SetActive(true);
                GameObject.Find("Vrut").GetComponent<Text>().text = PlayerPrefs.GetString("Vrut");
                GameObject.Find("Vmail").GetComponent<Text>().text = PlayerPrefs.GetString("Vmail");
                GameObject.Find("Vnombre").GetComponent<Text>().text = PlayerPrefs.GetString("Vnombre");
                GameObject.Find("Vduracion").GetComponent<Text>().text = PlayerPrefs.GetString("Vduracion");
                GameObject.Find("Vhorario").GetComponent<Text>().text = PlayerPrefs.GetString("Vhorario");
                GameObject.Find("VAppName").GetComponent<Text>().text = PlayerPrefs.GetString("Nombre") + " " + PlayerPrefs.GetString("Apellido");
                // Weekdays mirror the form toggles, not the all-days value Registrar sends when
                // none is ticked.
                GameObject.Find("VLunes").GetComponent<Toggle>().isOn = GameObject.Find("TLunes").GetComponent<Toggle>().isOn;
                GameObject.Find("VMartes").GetComponent<Toggle>().isOn = GameObject.Find("TMartes").GetComponent<Toggle>().isOn;
                GameObject.Find("VMiercoles").GetComponent<Toggle>().isOn = GameObject.Find("TMiercoles").GetComponent<Toggle>().isOn;
                GameObject.Find("VJueves").GetComponent<Toggle>().isOn = GameObject.Find("TJueves").GetComponent<Toggle>().isOn;
                GameObject.Find("VViernes").GetComponent<Toggle>().isOn = GameObject.Find("TViernes").GetComponent<Toggle>().isOn;
                GameObject.Find("VSabado").GetComponent<Toggle>().isOn = GameObject.Find("TSabado").GetComponent<Toggle>().isOn;
                GameObject.Find("VDomingo").GetComponent<Toggle>().isOn = GameObject.Find("TDomingo").GetComponent<Toggle>().isOn;
                rawImage.texture = tex;
                // Clearing RUT and name prepares the form for the next visit.
                GameObject.Find("RutInput").GetComponent<InputField>().text = "";
                GameObject.Find("NombresInput").GetComponent<InputField>().text = "";
            }
            sending.gameObject.SetActive(false);
        }
    }

    public void CloseQR ()
    {
        QRPanel.gameObject.SetActive(false);
    }

    public void OpenQRPanel ()
    {
        QRPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// Runs as a coroutine because the capture must wait for the end of the frame.
    /// </summary>
    public void SharedQR ()
    {
        StartCoroutine(TakeScreenshotAndShare());
    }
    /// <summary>
    /// Waiting for the end of the frame lets ReadPixels copy the fully rendered screen. The PNG is
    /// written to a fixed temporary file, replaced on each share, and passed to the share dialog,
    /// whose result is only logged.
    /// </summary>
    private IEnumerator TakeScreenshotAndShare()
    {
        yield return new WaitForEndOfFrame();
 
        Texture2D ss = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
        ss.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 );
        ss.Apply();

        string filePath = Path.Combine( Application.temporaryCachePath, "shared img.png" );
        File.WriteAllBytes( filePath, ss.EncodeToPNG() );
 
        // To avoid memory leaks
        Destroy( ss );

        new NativeShare().AddFile( filePath )
        .SetCallback( ( result, shareTarget ) => Debug.Log( "Share result: " + result + ", selected app: " + shareTarget ) )
        .Share();
    }

    /// <summary>
    /// mes is a zero-based month and year an offset from the current year. The children of
    /// CalendarBase are numbered from 1, and a is the first weekday from 1 (Monday) to 7 (Sunday).
    /// Cells 1 to a show the previous month's last days, the next diasMes cells show the month
    /// itself, and the remaining cells show the next month from day 1.
    /// </summary>
    public void ChangeCalendario(int mes, int year) {
        DateTime hoy = DateTime.Now;
        DateTime mesCal;
        if(mes+1 == 13) {
            mesCal = new DateTime(hoy.Year+year, 1, 1);
        } else {
            mesCal = new DateTime(hoy.Year+year, mes+1, 1);
        }
        
        s = "inicioMes = " + mesCal.DayOfWeek.ToString();
        a = (int)mesCal.DayOfWeek;
        // DayOfWeek gives Sunday as 0; mapping it to 7 makes a Monday-first grid, with a full row
        // of previous-month days when the month starts on Sunday.
        if(a == 0) { a = 7; }
        
        int diasMes = DateTime.DaysInMonth(mesCal.Year, mesCal.Month);
        int dia = 1;
        int diferencia = 1;
        Transform content = GameObject.Find("CalendarBase").GetComponent<Transform>();
        GameObject.Find("anText").GetComponent<Text>().text = mesCal.ToString("yyyy");
        GameObject.Find("mesText").GetComponent<Text>().text = mesCal.ToString("MMMM");
        int diaDelMes = 1;
        foreach (Transform child in content) {
            // Example: a 30-day month starting on Wednesday has a = 3. Cells 1 to 3 are greyed
            // previous days, cells 4 to 33 are days 1 to 30, and cell 34 onward shows 1, 2 and so
            // on of the next month.
            if(dia >=a+1 && dia < a+1+diasMes) {
                child.gameObject.GetComponent<CalendarActive>().SetActive(true);
                // Days of the shown month get the two-digit year, while the greyed cells get the
                // year minus the current year.
                child.gameObject.GetComponent<CalendarActive>().SetDay(diaDelMes, mesCal.Month, int.Parse(mesCal.ToString("yy")));
                diaDelMes++;
            }else if(dia <= a) {
                child.gameObject.GetComponent<CalendarActive>().SetActive(false);
                if (mesCal.Month-1 <= 0) {
                    // AddDays(dia - a - 1) counts back from the first of the month: with a = 3,
                    // cell 1 is three days earlier.
                    child.gameObject.GetComponent<CalendarActive>().SetDay(mesCal.AddDays(dia - a - 1).Day, 12, mesCal.Year - 1 - hoy.Year);
                } else {
                    DateTime temporal = mesCal.AddDays(dia - a-1);
                    child.gameObject.GetComponent<CalendarActive>().SetDay(temporal.Day, mesCal.Month-1, mesCal.Year - hoy.Year);
                }
            }else if(dia >=a+1+diasMes) {
                child.gameObject.GetComponent<CalendarActive> ().SetActive(false);
                if(mesCal.Month+1 > 12) {
                    child.gameObject.GetComponent<CalendarActive> ().SetDay(diferencia,1,mesCal.Year + 1 - hoy.Year);
                    diferencia++;
                } else {
                    child.gameObject.GetComponent<CalendarActive> ().SetDay(diferencia,mesCal.Month+1,mesCal.Year - DateTime.Now.Year);
                    diferencia++;

                }
                
            }
            dia++;
        }
    }

    /// <summary>
    /// Toggles whether the calendar button can be pressed.
    /// </summary>
    public void ActivarPersonalizada()
    {
        Button b = GameObject.Find("ButtonCalendar").GetComponent<Button>();
        if (b.interactable)
        {
            b.interactable = false;
        }
        else
        {
            b.interactable = true;
        }
    }

    /// <summary>
    /// Removes the real-time rows, which carry RealTag.
    /// </summary>
    void RemoveEntradas()
    {
        GameObject[] a = GameObject.FindGameObjectsWithTag("RealTag");
        foreach (GameObject g in a)
        {
            Destroy(g);
        }
    }
    void RemoveVisita()
    {
        GameObject[] visitas = GameObject.FindGameObjectsWithTag("VisitaTag");
        foreach (GameObject g in visitas)
        {
            Destroy(g);
        }
    }

    /// <summary>
    /// Clears the old rows before requesting, since WaitForVisitas only adds rows.
    /// </summary>
    public void FillVisitas() {
        RemoveVisita();
        GetVisitas();
    }

    /// <summary>
    /// Clears the old rows before requesting, since WaitForReal only adds rows.
    /// </summary>
    public void FillReal() {
        RemoveEntradas();
        GetReal();
    }

     /// <summary>
     /// The returned list is empty. WaitForReal assigns the parsed list to its own parameter, so
     /// results appear only as instantiated rows.
     /// </summary>
     List<Invitaciones> GetReal() {
        List<Invitaciones> invitaciones = new List<Invitaciones>();
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/RealApp");
        www.SetRequestHeader("Email", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("Empresa", PlayerPrefs.GetString("Empresa"));
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        print("LLamando al tiempo real");
        StartCoroutine(WaitForReal(www, invitaciones));
        return invitaciones;
    }

    /// <summary>
    /// Creates one RealPrefab row per record; "null" means nothing to show.
    /// </summary>
    IEnumerator WaitForReal(UnityWebRequest data, List<Invitaciones> invitaciones) {
        yield return data.SendWebRequest();
        print("Llego respuesta");
        if (data.isNetworkError || data.isHttpError) {
            Debug.Log("error en el servidor");
            yield break;
        } else {
            string respuesta = data.downloadHandler.text;
            print(respuesta);
            if (data.downloadHandler.text != "null") {
                invitaciones = JsonConvert.DeserializeObject<List<Invitaciones>>(respuesta);
                Transform content = GameObject.Find("RealPanelContent").transform;
                foreach (Invitaciones i in invitaciones) {
                    GameObject g = Instantiate(RealPrefab, content);
                    g.GetComponent<VisitaPref>().SetReal(i);
                }
            } else {
                Debug.Log("Usuario o contrasena no existe");
            }
        }
    }

    List<Invitaciones> GetVisitas() {
        List<Invitaciones> invitaciones = new List<Invitaciones>();
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/Visitasapi");
        www.SetRequestHeader("Email", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("Empresa" , PlayerPrefs.GetString("Empresa"));
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForVisitas(www, invitaciones));
        return invitaciones;
    }
    /// <summary>
    /// Row creation is wrapped so that a failure, or VisitaPanelContent not being found, is only
    /// logged; rows created before the failure stay.
    /// </summary>
    IEnumerator WaitForVisitas(UnityWebRequest data, List<Invitaciones> invitaciones)
    {
        yield return data.SendWebRequest();
        if (data.isNetworkError || data.isHttpError)
        {
            Debug.Log("error en el servidor");
            yield break;
        }
        else
        {
            string respuesta = data.downloadHandler.text;
            if (data.downloadHandler.text != "null")
            {
                print(data.downloadHandler.text);
                invitaciones = JsonConvert.DeserializeObject<List<Invitaciones>>(respuesta);
                try
                {
                    Transform content = GameObject.Find("VisitaPanelContent").transform;
                    foreach (Invitaciones i in invitaciones)
                    {
                        GameObject g = Instantiate(VisitaPrefab, content);
                        g.GetComponent<VisitaPref>().SetVisita(i);
                    }
                }
                catch(Exception e)
                {
                    Debug.Log(e.Message);
                }

            }
            else
            {
                Debug.Log("Usuario o contrasena no existe");
            }
        }

    }

    /// <summary>
    /// Unlike the list screens, the profile screen hides the header.
    /// </summary>
    public void AbrirPerfil() {
        PerfilPanel.gameObject.SetActive(true);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(true);
        Entradas.gameObject.SetActive(false);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(false);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the same request as GetVisitas, with the search text added in the Buscador header.
    /// </summary>
    public void Buscador()
    {
        RemoveVisita();
        GetVisitas(GameObject.Find("SearchField").GetComponent<InputField>().text);

    }
    /// <summary>
    /// The login fields are refilled from PlayerPrefs before DeleteAll, which then removes token,
    /// profile, URL and Privacy together. The next launch therefore starts at the privacy screen.
    /// </summary>
    public void Logout() {
        RecuperarContra.gameObject.SetActive(false);
        IngresoClave.gameObject.SetActive(false);
        PerfilPanel.gameObject.SetActive(false);
        Entradas.gameObject.SetActive(false);
        VisitaPanel.gameObject.SetActive(false);
        BottonPanel.gameObject.SetActive(false);
        CalendarPanel.gameObject.SetActive(false);
        LoginPanel.gameObject.SetActive(true);
        VisitaPanel.gameObject.SetActive(false);
        HomePanel.gameObject.SetActive(false);
        RegisterPanel.gameObject.SetActive(false);
        HeaderPanel.gameObject.SetActive(false);
        GameObject.Find("LoginInput").GetComponent<InputField>().text = PlayerPrefs.GetString("UserName");
        GameObject.Find("PasswordInput").GetComponent<InputField>().text = PlayerPrefs.GetString("Pwd");
        PlayerPrefs.DeleteAll();

    }
    List<Invitaciones> GetVisitas(string s) {
        List<Invitaciones> invitaciones = new List<Invitaciones>();
        UnityWebRequest www = UnityWebRequest.Get(uri + "/api/Visitasapi");
        www.SetRequestHeader("Email", PlayerPrefs.GetString("UserName"));
        www.SetRequestHeader("Empresa", PlayerPrefs.GetString("Empresa"));
        www.SetRequestHeader("Buscador", s);
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForVisitas(www, invitaciones));
        return invitaciones;
    }

    /// <summary>
    /// The DELETE request identifies the visit only by the Rut header. WaitForDelete refreshes the
    /// visit list if it is open and otherwise returns home.
    /// </summary>
    public void EliminarVisita(string rut)
    {
        string url = uri + "/api/Visitasapi";
        print(url);
        UnityWebRequest www = UnityWebRequest.Delete(url);
        print(rut);
        www.SetRequestHeader("Rut" , rut);
        www.SetRequestHeader("Content-type", "Application/json");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("Token"));
        StartCoroutine(WaitForDelete(www));
    }
    IEnumerator WaitForDelete(UnityWebRequest data)
    {
        yield return data.SendWebRequest();
        if(data.isNetworkError || data.isHttpError)
        {
            print(data.error);
            Debug.Log("error en el servidor");
        }
        else
        {
            if (VisitaPanel.gameObject.activeInHierarchy)
            {
                FillVisitas();
            }
            else
            {
                CallHome();
            }
        }
    }

    /// <summary>
    /// Copies the render texture by making it active and reading its pixels into a new RGBA32
    /// texture of fixed 3000×700 size. The caller owns the result and has to Destroy it, as R2T
    /// does.
    /// </summary>
    Texture2D toTexture2D(RenderTexture rTex) {
        Texture2D dest = new Texture2D(3000, 700, TextureFormat.RGBA32, false);
        RenderTexture.active = rTex;
        dest.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        dest.Apply();
        return dest;

    }

    /// <summary>
    /// Deletes the visit whose RUT was last read from an uploaded image.
    /// </summary>
    public void EliminarRut() {
        string rut = PlayerPrefs.GetString("RutImagen");
        EliminarVisita(rut);
    }
    /// <summary>
    /// Uploads the PNG as a multipart form whose field and file name are the company name, or
    /// NoEspecificado when none is cached.
    /// </summary>
    void SendImg(byte[] bytes)
    {
        print("enviando");
        try
        {
            string empresa;
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("Empresa")))
            {
                empresa = "NoEspecificado";
            } else {
                empresa = PlayerPrefs.GetString("Empresa");
            }
            WWWForm F = new WWWForm();
            F.AddBinaryData(empresa, bytes, empresa +".png", "image/png");
            WWW www =new WWW(uri+"/api/RegistrarImg", F);
            print("enviando a direccion : "+uri);
            StartCoroutine(WaitImagen(www));
        }
        catch(Exception e)
        {
            print("erroe exception en unity " + e.Message);
        }
    }

    /// <summary>
    /// A body of "1", or one that does not split into exactly three ';' parts, shows the error
    /// panel. Otherwise the parts are RUT, first name and surname inside a quoted string. The first
    /// character of part one and the last of part three are stripped, so the quoted body
    /// "12345678-5;Ana;Perez" yields 12345678-5, Ana and Perez.
    /// </summary>
    IEnumerator WaitImagen(WWW data)
    {
        print("Imagen enviada esperando respuesta");
        yield return data;
        if (data.error != null)
        {
            fallidoPanel.gameObject.SetActive(true);
            print(data.error);
            print("Error");
            print(data.error);
        }
        else
        {
            print(data.text);
            print("else");
            if(data.text== "1")
            {
                fallidoPanel.gameObject.SetActive(true);
            }
            else
            {
                print(data.text);
                string[] text = data.text.Split(';');
                foreach(string t in text)
                {
                    print(t);
                }
                if (text.Length == 3)
                {
                    print(text[0][0]);
                    exitoPanel.gameObject.SetActive(true);
                    text[0] = text[0].Substring(1);
                    print(text[0]);
                    // Stored for EliminarRut.
                    PlayerPrefs.SetString("RutImagen", text[0]);
                    print(PlayerPrefs.GetString("RutImagen"));
                    GameObject.Find("RutInput").GetComponent<InputField>().text = text[0];
                    GameObject.Find("NombreInput").GetComponent<InputField>().text = text[1];
                    GameObject.Find("ApellidoInput").GetComponent<InputField>().text = text[2].Substring(0,text[2].Length-1);
                }
                else
                {
                    fallidoPanel.gameObject.SetActive(true);
                }
                print("else");

            }
        }
    }
}
