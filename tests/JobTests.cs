/*
 * Runs each job of the app end to end. A test builds the app scene through Escena, usually signs
 * in against the local Servidor, and then acts through ScriptManager methods, component methods,
 * widget setters or Commands.Execute text commands. It calls Run so pending requests and
 * coroutines finish, then checks objects found by name against what the server recorded in Tokens,
 * Visitas, Accesos, Preguntas, Usuarios and Claves. A second Load in one test keeps the same
 * PlayerPrefs file, which is how a restart is played out.
 */
using System;
using System.IO;
using System.Linq;
using QRCoder;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

/// <summary>Each job of the app, through the player's scene and the server stand-in.</summary>
public class JobTests : Escena
{
    /// <summary>
    /// Email of the default account. SignedIn uses the same address, and the password tests find
    /// its record at server.Usuarios[0].
    /// </summary>
    const string Ana = "ana@empresa.example";

    [Fact]
    public void FirstStart_PrivacyAlone_ThenLogin_AndSecondStartGoesToLogin()
    {
        // With no Privacy key, the first start shows only the privacy screen, and AceptarButton
        // stays off unless PrivacyToggle is on.
        Load();
        string screen = Commands.Show();
        Assert.Contains("Privacy", screen);
        Assert.DoesNotContain("LoginPanel", screen);
        Assert.DoesNotContain("HomePanel", screen);
        Assert.Contains("AceptarButton [button, not interactable]", screen);
        Commands.Execute("toggle PrivacyToggle on");
        Assert.True(Get<Button>("AceptarButton").interactable);
        Commands.Execute("toggle PrivacyToggle off");
        Assert.False(Get<Button>("AceptarButton").interactable);
        // Acceptance goes through the text command on the object named ControlSytem, spelt exactly
        // as in the scene.
        Commands.Execute("call ControlSytem AceptoCondiciones");
        screen = Commands.Show();
        Assert.Contains("LoginPanel", screen);
        Assert.DoesNotContain("Privacy", screen);

        // The restart reuses the prefs file, so the acceptance stored there sends the player
        // straight to login.
        Load();
        Assert.True(Shown("LoginPanel"));
        Assert.False(Shown("Privacy"));
    }

    [Fact]
    public void SignIn_ShowsHomeWithNameAndStoresUser()
    {
        // A successful sign-in leaves Rut, Empresa and a server-issued Token in PlayerPrefs, and
        // schedules exactly one local notification with id 1.
        SignedIn();
        Assert.True(Shown("HomePanel"));
        Assert.False(Shown("LoginPanel"));
        Assert.Equal("Ana Rojas", Texto("NombreText"));
        Assert.Equal("12345678-5", PlayerPrefs.GetString("Rut"));
        Assert.Equal("Empresa Demo", PlayerPrefs.GetString("Empresa"));
        Assert.True(server.Tokens.ContainsKey(PlayerPrefs.GetString("Token")));
        Assert.Equal(1, Manager.Instance.ScheduledNotifications.Single().id);
    }

    [Fact]
    public void SignIn_Mistakes_EmptyWrongPasswordAndUnknownEmail()
    {
        StartServer();
        PlayerPrefs.SetInt("Privacy", 1);
        Load();
        // An empty password leaves the login button usable and writes no URL key.
        SignIn(Ana, "");
        Assert.True(Get<Button>("LoginButton").interactable);
        Assert.False(PlayerPrefs.HasKey("URL"));

        Load();
        SignIn(Ana, "mala");
        Assert.True(Shown("ErrorUserCon"));
        // The change-password button is still hidden after the second wrong password and appears
        // after the third. No failed attempt gets a token.
        SignIn(Ana, "mala");
        Assert.False(Shown("cambiarContraButton"));
        SignIn(Ana, "mala");
        Assert.True(Shown("cambiarContraButton"));
        Assert.Empty(server.Tokens);

        // An unknown email shows ErrorUsuarioPanel instead of ErrorUserCon.
        SignIn("nadie@empresa.example", "x");
        Assert.True(Shown("ErrorUsuarioPanel"));
    }

    [Fact]
    public void StoredToken_StartsAtHomeAndAsksForQuestions()
    {
        SignedIn();
        // The server holds this message for Ana. On the next start, the stored token opens Home
        // and the message appears in mensaje.
        server.Notify(Ana, "Visita en porteria");
        Load();
        Assert.True(Shown("HomePanel"));
        Assert.Equal("Ana Rojas", Texto("NombreText"));
        Assert.Equal("Visita en porteria", Texto("mensaje"));
    }

    [Fact]
    public void HomeProfileAndLogout()
    {
        SignedIn();
        sm.AbrirPerfil();
        Assert.True(Shown("PerfilPanel"));
        Assert.False(Shown("HomePanel"));
        sm.CallHome();
        Assert.True(Shown("HomePanel"));
        // Logging out keeps the email in LoginInput, empties the password and removes the Token
        // key.
        sm.Logout();
        Assert.True(Shown("LoginPanel"));
        Assert.False(Shown("HomePanel"));
        Assert.Equal(Ana, Get<InputField>("LoginInput").text);
        Assert.Equal("", Get<InputField>("PasswordInput").text);
        Assert.False(PlayerPrefs.HasKey("Token"));
    }

    [Fact]
    public void InAppQuestion_ShownAndAnswered()
    {
        SignedIn();
        server.Notify(Ana, "Dejar pasar a Luis");
        // The question arrives as a clone of InNotiPrefab placed under Canvas. Answering true
        // records the answer on the server and removes the clone.
        sm.CallNotification();
        Run();
        InNotification pregunta = Get<InNotification>("InNotiPrefab(Clone)");
        Assert.Equal("Canvas", pregunta.transform.parent.name);
        Assert.Equal("Dejar pasar a Luis", pregunta.mensaje.text);
        pregunta.SendResponse(true);
        Run();
        Assert.True(server.Preguntas.Single().Respuesta);
        Assert.False(Shown("InNotiPrefab(Clone)"));
    }

    [Fact]
    public void Gates_OneByZone_OpenInAndOut_AndServerDownLogsOut()
    {
        SignedIn();
        sm.VerEntradas();
        Run();
        Transform content = GameObject.Find("EntradaPanelContent").transform;
        // There is one row per zone in server order, each named e followed by the zone entry; the
        // third row's icon is Puerta3.
        Assert.Equal(new[] { "ePorteria-1-1", "eBodega-2-2", "eEstacionamiento-3-3", "eOficina-4-4" }, content.Cast<Transform>().Select(t => t.name));
        Assert.Equal("Bodega", Get<OpenGate>("eBodega-2-2").texto.text);
        Assert.Equal("Puerta3", GameObject.Find("eEstacionamiento-3-3").transform.Find("icono").GetComponent<Image>().sprite.name);
        // OpenGateI reaches the server with Sentido false, and the out button's click with Sentido
        // true.
        Get<OpenGate>("ePorteria-1-1").OpenGateI();
        Get<OpenGate>("eBodega-2-2").bOut.onClick.Invoke();
        Run();
        Assert.Equal(new[] { "Porteria false", "Bodega true" }, server.Accesos.Select(a => a.Propiedad1 + " " + a.Sentido));

        // Once the server is stopped, the next open fails, and the app shows ErrorPanel and goes
        // back to login.
        server.Stop();
        Get<OpenGate>("ePorteria-1-1").OpenGateI();
        Run();
        Assert.True(Shown("ErrorPanel"));
        Assert.True(Shown("LoginPanel"));
    }

    [Fact]
    public void Gates_HiddenForTipo2()
    {
        SignedIn("pedro@empresa.example", "clave456");
        Assert.True(Shown("HomePanel"));
        Assert.False(Shown("VerEntradas"));
    }

    [Fact]
    public void RealTimeLog_OneRowByAccess()
    {
        SignedIn();
        // Gates are opened here by zone name. The log lists the newest access first, so Bodega's
        // exit is row 0, dated today in dd/MM/yyyy and carrying the signed-in user's name.
        sm.OpenGateI("Porteria");
        sm.OpenGateO("Bodega");
        Run();
        sm.VerTiempoReal();
        Run();
        VisitaPref[] filas = GameObject.Find("RealPanelContent").transform.Cast<Transform>().Select(t => t.GetComponent<VisitaPref>()).ToArray();
        Assert.Equal(new[] { "Bodega Salida", "Porteria Entrada" }, filas.Select(f => f.dia.text + " " + f.E.sprite.name));
        Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), filas[0].fecha.text);
        Assert.Equal("Ana Rojas", filas[0].Nombre.text);
    }

    /// <summary>
    /// Fills only the RUT and names on a fresh visit form and submits it.
    /// Visits_ListSearchDetailAndDelete shows this is enough for the server to store the visit.
    /// </summary>
    void Registrar(string rut, string nombre)
    {
        sm.AgregarVisita();
        Get<InputField>("RutInput").text = rut;
        Get<InputField>("NombresInput").text = nombre;
        sm.Registrar();
        Run();
    }

    [Fact]
    public void RegisterVisit_ShowsQrAndStoresIt()
    {
        SignedIn();
        sm.AgregarVisita();
        string hoy = DateTime.Now.ToString("dd/MM/yy");
        // The form opens with today in both dates, the whole day from 00:00 to 23:59, Monday off,
        // and one z-toggle per zone.
        Assert.Equal(new[] { hoy, hoy, "00:00", "23:59" }, new[] { "FechaInput", "FechaInput1", "HoraInput", "HoraInput1" }.Select(n => Get<InputField>(n).text));
        Assert.False(Get<Toggle>("TLunes").isOn);
        Assert.Equal(new[] { "zPorteria-1-1", "zBodega-2-2" }, GameObject.Find("Zonas").transform.Cast<Transform>().Select(t => t.name));
        // The RUT field turns red for check digit 2 and white for 11.111.111-1. This matches the
        // modulo-11 check digit of 11111111, which is 1.
        Commands.Execute("type RutInput 11.111.111-2");
        Assert.Equal(Color.red, Get<Image>("RutInput").color);
        Commands.Execute("type RutInput 11.111.111-1");
        Assert.Equal(Color.white, Get<Image>("RutInput").color);

        // With the name empty and no zone chosen, submitting sends nothing and shows no Sending
        // panel.
        sm.Registrar();
        Assert.False(Shown("Sending"));
        Assert.Empty(server.Visitas);

        Get<Toggle>("zBodega-2-2").isOn = true;
        Get<InputField>("NombresInput").text = "Juan Perez";
        sm.Registrar();
        // Sending stays visible until Run completes the request. The QR panel then shows the data,
        // and the server stores the RUT as digits only, with zones ending in ;Bodega.
        Assert.True(Shown("Sending"));
        Run();
        Assert.False(Shown("Sending"));
        Assert.Equal(new[] { "11.111.111-1", "Juan Perez", hoy + "-" + hoy, "00:00 - 23:59", "Ana María Rojas Soto" },
            new[] { "Vrut", "Vnombre", "Vduracion", "Vhorario", "VAppName" }.Select(Texto));
        Servidor.Invitacion visita = server.Visitas.Single();
        Assert.Equal("111111111", visita.Rut);
        Assert.EndsWith(";Bodega", visita.Propiedad2);
        // Propiedad3 holds the QR as a base64 PNG; decoding it gives the same width as the texture
        // shown in QRImage.
        Texture2D qr = new Texture2D(1, 1);
        qr.LoadImage(Convert.FromBase64String(visita.Propiedad3));
        Assert.Equal(qr.width, Get<RawImage>("QRImage").texture.width);
    }

    [Fact]
    public void Calendar_StatesDropdownsAndFill()
    {
        SignedIn();
        sm.AgregarVisita();
        // true shows the end-date calendar, and false shows the start-date one.
        sm.ChangeCalendarState(true);
        Run();
        Assert.False(Shown("CalenIni"));
        Assert.True(Shown("CalenFin"));
        sm.ChangeCalendarState(false);
        Assert.True(Shown("CalenIni"));
        Assert.False(Shown("CalenFin"));
        // Month index 0 with year option 1 gives January of next year.
        Get<Dropdown>("DropdownMonth").value = 0;
        Get<Dropdown>("DropdownYear").value = 1;
        int year = DateTime.Now.Year + 1;
        Assert.Equal(year.ToString(), Texto("anText"));
        Assert.Equal(new DateTime(year, 1, 1).ToString("MMMM"), Texto("mesText"));

        // Dia is written as dd/MM/yy using the last two digits of the year. Raising HoraI by one
        // hour makes HoraInput 01:30, taking its minutes from MinutoI. HoraInput1 becomes 23:30
        // from HoraF and MinutoF as the clocks start.
        PlayerPrefs.SetString("Dia", "05/01/" + year % 100);
        Get<NewClock>("HoraI").MasH();
        sm.CalendarH();
        Assert.Equal("05/01/" + year % 100, Get<InputField>("FechaInput").text);
        Assert.Equal("01:30", Get<InputField>("HoraInput").text);
        Assert.Equal("23:30", Get<InputField>("HoraInput1").text);
        sm.CalendarHF();
        Assert.Equal("05/01/" + year % 100, Get<InputField>("FechaInput1").text);
        // CancelH drops the stored day, and each ActivarPersonalizada call flips ButtonCalendar's
        // interactable.
        sm.CancelH();
        Assert.False(PlayerPrefs.HasKey("Dia"));
        sm.CancelarCalendario();
        Assert.False(Shown("CalendarPanel"));
        sm.ActivarPersonalizada();
        Assert.False(Get<Button>("ButtonCalendar").interactable);
        sm.ActivarPersonalizada();
        Assert.True(Get<Button>("ButtonCalendar").interactable);
    }

    [Fact]
    public void Calendar_GreyDaysShowTheirDaysAndOpenTheNeighbourMonth()
    {
        Load();
        sm.ChangeCalendarState(false);
        Run();
        int year = DateTime.Now.Year;
        // This shows January of next year. With Sunday counted as 7, day 1 sits at Dia(a + 1), so
        // cell a holds December's 31.
        sm.ChangeCalendario(0, 1);
        int a = (int)new DateTime(year + 1, 1, 1).DayOfWeek;
        Assert.Equal("31", Get<CalendarActive>("Dia" + (a == 0 ? 7 : a)).texto.text);
        // Because a is at least 1, Dia1 is always a grey day of the previous month, and clicking
        // it opens December of this year. Dia42 lies past every month's last day, since a + 31 is
        // at most 38, so clicking it opens the following January.
        Get<CalendarActive>("Dia1").ClickButton();
        Assert.Equal(year + " " + new DateTime(year, 12, 1).ToString("MMMM"), Texto("anText") + " " + Texto("mesText"));
        Get<CalendarActive>("Dia42").ClickButton();
        Assert.Equal(year + 1 + " " + new DateTime(year, 1, 1).ToString("MMMM"), Texto("anText") + " " + Texto("mesText"));
        // Month index 2 is March, so Dia1 leads back to February.
        sm.ChangeCalendario(2, 1);
        Get<CalendarActive>("Dia1").ClickButton();
        Assert.Equal(year + 1 + " " + new DateTime(year, 2, 1).ToString("MMMM"), Texto("anText") + " " + Texto("mesText"));
    }

    [Fact]
    public void Visits_ListSearchDetailAndDelete()
    {
        SignedIn();
        Registrar("11.111.111-1", "Juan Perez");
        Registrar("22.222.222-2", "Luis Soto");
        sm.CallHome();
        sm.VerVisitas();
        Run();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("VisitaTag").Length);
        // Searching for Luis leaves one row. Its detail shows the hours as 0:00 23:00, unlike the
        // registration panel's 00:00 - 23:59, and has Sunday on.
        Commands.Execute("type SearchField Luis");
        Run();
        VisitaPref luis = Get<VisitaPref>("VisitaPrefab(Clone)");
        Assert.Single(GameObject.FindGameObjectsWithTag("VisitaTag"));
        Assert.Equal("Luis Soto", luis.Nombre.text);
        luis.OpenDetalle();
        Assert.True(Shown("QRPanel"));
        Assert.Equal(new[] { "Luis Soto", "0:00 23:00", "Ana María Rojas Soto" }, new[] { "Vnombre", "Vhorario", "VAppName" }.Select(Texto));
        Assert.True(Get<Toggle>("VDomingo").isOn);
        Assert.NotNull(Get<RawImage>("QRImage").texture);
        // Deleting removes Luis on the server, and the refreshed list keeps only Juan's row, with
        // the RUT in digits only.
        luis.EliminarV();
        Run();
        Assert.Equal("111111111", server.Visitas.Single().Rut);
        Assert.Equal("111111111", Get<VisitaPref>("VisitaPrefab(Clone)").Rutid.text);
        Assert.Single(GameObject.FindGameObjectsWithTag("VisitaTag"));
    }

    [Fact]
    public void ChangePassword_MismatchThenChangedAndUsable()
    {
        SignedIn();
        sm.AbrirPerfil();
        Get<InputField>("ContrasenaInput").text = "nueva1";
        Get<InputField>("RepitaContrasenaInput").text = "otra";
        // A mismatch only sets the message; the password changes once both fields match.
        sm.ChangePassword();
        Assert.Equal("Contraseñas no coinciden.", Texto("Contratext"));
        Get<InputField>("RepitaContrasenaInput").text = "nueva1";
        sm.ChangePassword();
        Run();
        Assert.Equal("nueva1", server.Usuarios[0].Password);
        Assert.True(Shown("HomePanel"));
        sm.AbrirPerfil();
        // Kept before leavePassword so the field can still be read after the profile closes.
        InputField contrasena = Get<InputField>("ContrasenaInput");
        sm.leavePassword();
        Assert.True(Shown("HomePanel"));
        Assert.Equal("", contrasena.text);
        sm.Logout();
        SignIn(Ana, "nueva1");
        Assert.True(Shown("HomePanel"));
    }

    [Fact]
    public void RecoverPassword_CodeCheckedThenReset()
    {
        SignedIn();
        sm.Logout();
        sm.RecuperarContra.gameObject.SetActive(true);
        // Text that is not an email does not advance to IngresoClave.
        Get<InputField>("inputRC").text = "sin correo";
        sm.RecuperarContrasena();
        Assert.False(Shown("IngresoClave"));
        Get<InputField>("inputRC").text = Ana;
        sm.RecuperarContrasena();
        Run();
        Assert.True(Shown("IngresoClave"));
        // A wrong code sets the error text, shows no restaurandoContra and leaves the password
        // unchanged. The code held in server.Claves shows restaurandoContra, and Run then ends
        // with a new password and the login screen.
        Get<InputField>("ClaveCambioInput").text = "0";
        sm.CompararClave();
        Run();
        Assert.Equal("clave invalida", Texto("errorClaveInvalida"));
        Assert.False(Shown("restaurandoContra"));
        Assert.Equal("clave123", server.Usuarios[0].Password);
        Get<InputField>("ClaveCambioInput").text = server.Claves[Ana];
        sm.CompararClave();
        Assert.True(Shown("restaurandoContra"));
        Run();
        Assert.NotEqual("clave123", server.Usuarios[0].Password);
        Assert.False(Shown("restaurandoContra"));
        Assert.True(Shown("LoginPanel"));
    }

    [Fact]
    public void ShareQr_WritesPngAndHandsItToTheShareSheet()
    {
        SignedIn();
        // Console output is captured around SharedQR and Run so the share sheet's messages can be
        // read, then the original writer is restored.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        sm.SharedQR();
        Run();
        Console.SetOut(console);
        // The capture goes to temporaryCachePath as shared img.png, a PNG as wide as the screen.
        string file = Path.Combine(Application.temporaryCachePath, "shared img.png");
        Texture2D png = new Texture2D(1, 1);
        Assert.True(png.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal(Screen.width, png.width);
        Assert.Contains("Share sheet: " + file, output.ToString());
        Assert.Contains("Share result: Unknown", output.ToString());
    }

    [Fact]
    public void IdPicture_ReadStoredAcceptedAndDeleted_OrRefused()
    {
        SignedIn();
        sm.Invitaciones();
        Assert.True(Shown("OcrPanel"));
        // A blank 40 by 40 image holds no code, so reading it shows ErrorPanel and nothing reaches
        // the server.
        sm.rt.Capture(new Texture2D(40, 40).EncodeToPNG());
        sm.R2T();
        Run();
        Assert.True(Shown("ErrorPanel"));
        Assert.Empty(server.Visitas);

        using (QRCodeGenerator generator = new QRCodeGenerator())
        {
            // A QR of RUT;name;surname, drawn at 8 pixels per module, fills the three inputs,
            // stores RutImagen and sends the visit to the server.
            sm.rt.Capture(new PngByteQRCode(generator.CreateQrCode("22222222-2;Luis;Perez Diaz", QRCodeGenerator.ECCLevel.M)).GetGraphic(8));
        }
        sm.R2T();
        Run();
        Assert.True(Shown("ErrorUserCon"));
        Assert.Equal(new[] { "22222222-2", "Luis", "Perez Diaz" }, new[] { "RutInput", "NombreInput", "ApellidoInput" }.Select(n => Get<InputField>(n).text));
        Assert.Equal("22222222-2", PlayerPrefs.GetString("RutImagen"));
        Assert.Equal("Luis", server.Visitas.Single().Nombre);
        // Accepting returns to Home, and EliminarRut then removes the visit from the server.
        sm.ImagenAceptada();
        Assert.True(Shown("HomePanel"));
        sm.EliminarRut();
        Run();
        Assert.Empty(server.Visitas);
    }
}
