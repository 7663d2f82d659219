// The app's scene, built as the Unity editor held it: the objects the scripts find, the
// Inspector fields of ScriptManager and the prefabs under an inactive holder.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class AppScene
{
    static readonly string[] Dias = { "Lunes", "Martes", "Miercoles", "Jueves", "Viernes", "Sabado", "Domingo" };

    public static ScriptManager Build(string getUrl)
    {
        Transform canvas = Obj("Canvas", null).transform;
        canvas.gameObject.AddComponent<Canvas>();
        ScriptManager sm = Obj("ControlSytem", canvas).AddComponent<ScriptManager>();
        sm.GetUrl = getUrl;

        sm.QRPanel = Obj("QRPanel", canvas).transform;
        sm.rawImage = Obj("QRImage", sm.QRPanel).AddComponent<RawImage>();
        foreach (string n in new[] { "Vrut", "Vmail", "Vnombre", "Vduracion", "Vhorario", "VAppName" })
        {
            Label(n, sm.QRPanel, "");
        }
        foreach (string d in Dias)
        {
            Check("V" + d, sm.QRPanel);
        }
        sm.Entradas = Obj("Entradas", canvas).transform;
        Obj("EntradaPanelContent", sm.Entradas);
        sm.EsperaPanel = Label("ConexionPanel", canvas, "Conectando...").transform;
        sm.exitoPanel = Label("ErrorUserCon", canvas, "Usuario o contraseña incorrectos").transform;
        sm.fallidoPanel = Label("ErrorPanel", canvas, "Error de conexión con el servidor").transform;
        sm.fallidoUserPanel = Label("ErrorUsuarioPanel", canvas, "Usuario no registrado").transform;
        sm.sending = Label("Sending", canvas, "Enviando...").transform;

        sm.Privacy = Label("Privacy", canvas, "Acepto las condiciones de privacidad").transform;
        DeactivatedBotton privacidad = sm.Privacy.gameObject.AddComponent<DeactivatedBotton>();
        privacidad.toggle = Check("PrivacyToggle", sm.Privacy);
        privacidad.loginB = Boton("AceptarButton", sm.Privacy, "Aceptar", sm.AceptoCondiciones);
        privacidad.loginB.interactable = false;
        privacidad.toggle.onValueChanged.AddPersistentListener(privacidad.ActivateBotton);

        sm.PerfilPanel = Obj("PerfilPanel", canvas).transform;
        Input("ContrasenaInput", sm.PerfilPanel);
        Input("RepitaContrasenaInput", sm.PerfilPanel);
        Label("Contratext", sm.PerfilPanel, "");

        BuildCalendar(sm, canvas);
        BuildLogin(sm, canvas);

        sm.HomePanel = Obj("HomePanel", canvas).transform;
        Boton("VerEntradas", sm.HomePanel, "Entradas", sm.VerEntradas);
        sm.RegisterPanel = Obj("RegisterPanel", canvas).transform;
        InputField rut = Input("RutInput", sm.RegisterPanel);
        rut.gameObject.AddComponent<Image>();
        rut.onEndEdit.AddPersistentListener(sm.ValidarRut);
        foreach (string n in new[] { "NombresInput", "FechaInput", "FechaInput1", "HoraInput", "HoraInput1" })
        {
            Input(n, sm.RegisterPanel);
        }
        foreach (string d in Dias)
        {
            Check("T" + d, sm.RegisterPanel);
        }
        Obj("Zonas", sm.RegisterPanel);
        Boton("ButtonCalendar", sm.RegisterPanel, "Personalizada", null);
        sm.HeaderPanel = Obj("HeaderPanel", canvas).transform;
        Label("NombreText", sm.HeaderPanel, "");
        sm.BottonPanel = Obj("BottonPanel", canvas).transform;
        sm.VisitaPanel = Obj("VisitaPanel", canvas).transform;
        Input("SearchField", sm.VisitaPanel).onEndEdit.AddPersistentListener(sm.Buscador);
        Obj("VisitaPanelContent", sm.VisitaPanel);
        sm.RealPanel = Obj("RealPanel", canvas).transform;
        Obj("RealPanelContent", sm.RealPanel);

        sm.OcrPanel = Obj("OcrPanel", canvas, false).transform;
        sm.rt = new RenderTexture(640, 480, 24);
        Obj("CameraImage", sm.OcrPanel).AddComponent<RawImage>().texture = sm.rt;
        foreach (string n in new[] { "RutInput", "NombreInput", "ApellidoInput" })
        {
            Input(n, sm.OcrPanel);
        }
        sm.FrecuentesPanel = Obj("FrecuentesPanel", canvas, false).transform;
        sm.notificacion = Obj("Notificaciones", null).AddComponent<UTNotifications.UTNotificationsSample>();
        BuildPrefabs(sm);
        return sm;
    }

    static void BuildLogin(ScriptManager sm, Transform canvas)
    {
        sm.LoginPanel = Obj("LoginPanel", canvas).transform;
        Input("LoginInput", sm.LoginPanel);
        Input("PasswordInput", sm.LoginPanel);
        Boton("LoginButton", sm.LoginPanel, "Ingresar", sm.LoginFase);
        sm.RecuperarContra = Obj("RecuperarContra", sm.LoginPanel, false).transform;
        sm.cambiarContraButton = Boton("cambiarContraButton", sm.LoginPanel, "Cambiar contraseña", () => sm.RecuperarContra.gameObject.SetActive(true), false).transform;
        sm.inputRC = Input("inputRC", sm.RecuperarContra);
        Boton("RecuperarButton", sm.RecuperarContra, "Enviar", sm.RecuperarContrasena);
        sm.IngresoClave = Obj("IngresoClave", sm.LoginPanel, false).transform;
        Input("ClaveCambioInput", sm.IngresoClave);
        Label("errorClaveInvalida", sm.IngresoClave, "");
        Boton("CompararButton", sm.IngresoClave, "Confirmar", sm.CompararClave);
        sm.restaurandoContra = Label("restaurandoContra", sm.LoginPanel, "Restaurando contraseña...", false).transform;
        sm.RestaurandoContra = sm.restaurandoContra;

        Dropdown idioma = Obj("Idioma", sm.LoginPanel).AddComponent<Dropdown>();
        idioma.AddOptions(new System.Collections.Generic.List<string> { "Español", "English", "Português" });
        CambiarBandera bandera = idioma.gameObject.AddComponent<CambiarBandera>();
        bandera.dp = idioma;
        bandera.bandera1 = new Sprite("BanderaEspanol");
        bandera.bandera2 = new Sprite("BanderaIngles");
        bandera.myImagen = Obj("Bandera", idioma.transform).AddComponent<Image>();
        bandera.myImagen.sprite = bandera.bandera1;
        idioma.onValueChanged.AddPersistentListener(bandera.ChangeBandera);
    }

    static void BuildCalendar(ScriptManager sm, Transform canvas)
    {
        sm.CalendarPanel = Obj("CalendarPanel", canvas).transform;
        sm.CalenIni = Boton("CalenIni", sm.CalendarPanel, "Aceptar inicio", sm.CalendarH).gameObject;
        sm.CalenFin = Boton("CalenFin", sm.CalendarPanel, "Aceptar fin", sm.CalendarHF).gameObject;
        Transform dias = Obj("CalendarBase", sm.CalendarPanel).transform;
        for (int i = 1; i <= 42; i++)
        {
            GameObject celda = Obj("Dia" + i, dias);
            celda.AddComponent<Image>();
            CalendarActive dia = celda.AddComponent<CalendarActive>();
            dia.texto = Label("texto", celda.transform, "");
            celda.AddComponent<Button>().onClick.AddPersistentListener(dia.ClickButton);
        }
        Label("anText", sm.CalendarPanel, "");
        Label("mesText", sm.CalendarPanel, "");
        foreach (string n in new[] { "DropdownYear", "DropdownMonth" })
        {
            GameObject g = Obj(n, sm.CalendarPanel);
            Dropdown lista = g.AddComponent<Dropdown>();
            lista.onValueChanged.AddPersistentListener(g.AddComponent<YearDropDown>().ChangeCalendar);
        }
        InputField horaI = null;
        foreach (string n in new[] { "HoraI", "HoraF", "MinutoI", "MinutoF" })
        {
            GameObject g = Obj(n, sm.CalendarPanel);
            InputField campo = g.AddComponent<InputField>();
            horaI = horaI ?? campo;
            NewClock reloj = g.AddComponent<NewClock>();
            reloj.ip = campo;
            reloj.HM = n.StartsWith("Hora");
            reloj.Fin = n.EndsWith("F");
            reloj.salto = reloj.HM ? 1 : 5;
            reloj.Activar = Boton("Activar", g.transform, "Cambiar", reloj.ActivarH);
            reloj.Plus = Boton("Plus", g.transform, "+", reloj.HM ? reloj.MasH : reloj.MasM);
            reloj.Minus = Boton("Minus", g.transform, "-", reloj.HM ? reloj.MenosH : reloj.MenosM);
        }
        Slider slider = Obj("Slider", sm.CalendarPanel).AddComponent<Slider>();
        slider.maxValue = 23;
        slider.wholeNumbers = true;
        TimeSlider ts = slider.gameObject.AddComponent<TimeSlider>();
        ts.Input = horaI;
        slider.onValueChanged.AddPersistentListener(ts.Slider);
    }

    static void BuildPrefabs(ScriptManager sm)
    {
        Transform prefabs = Obj("Prefabs", null, false).transform;
        GameObject noti = Obj("InNotiPrefab", prefabs);
        noti.tag = "NotiTag";
        noti.AddComponent<InNotification>().mensaje = Label("mensaje", noti.transform, "");
        sm.InNotiPrefab = noti;

        GameObject zona = Obj("ZonaPrefab", prefabs);
        GetZona gz = zona.AddComponent<GetZona>();
        gz.checkLabel = Label("checkLabel", zona.transform, "");
        zona.AddComponent<Toggle>().onValueChanged.AddPersistentListener(gz.DeactiveActiveZona);
        sm.ZonaPrefab = zona;

        GameObject[] puertas = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            puertas[i] = Obj("openGatePrefab" + (i + 1), prefabs);
            OpenGate og = puertas[i].AddComponent<OpenGate>();
            og.texto = Label("texto", puertas[i].transform, "");
            Obj("icono", puertas[i].transform).AddComponent<Image>().sprite = new Sprite("Puerta" + (i + 1));
            og.bIn = Boton("bIn", puertas[i].transform, "Entrar", og.OpenGateI);
            og.bOut = Boton("bOut", puertas[i].transform, "Salir", og.OpenGateO);
        }
        sm.openGatePrefab1 = puertas[0];
        sm.openGatePrefab2 = puertas[1];
        sm.openGatePrefab3 = puertas[2];
        sm.openGatePrefab4 = puertas[3];

        sm.VisitaPrefab = Visita("VisitaPrefab", "VisitaTag", prefabs).gameObject;
        VisitaPref real = Visita("RealPrefab", "RealTag", prefabs);
        real.E = Obj("E", real.transform).AddComponent<Image>();
        real.Entrada = new Sprite("Entrada");
        real.Salida = new Sprite("Salida");
        sm.RealPrefab = real.gameObject;
    }

    static VisitaPref Visita(string name, string tag, Transform parent)
    {
        GameObject g = Obj(name, parent);
        g.tag = tag;
        VisitaPref v = g.AddComponent<VisitaPref>();
        v.Rutid = Label("Rutid", g.transform, "");
        v.Nombre = Label("Nombre", g.transform, "");
        v.fecha = Label("fecha", g.transform, "");
        v.hora = Label("hora", g.transform, "");
        v.dia = Label("dia", g.transform, "");
        return v;
    }
}
