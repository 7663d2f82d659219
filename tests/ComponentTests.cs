/*
 * Checks the app's self-contained widgets and the sample scene one at a time. Each test builds a
 * scene with Escena.Load or LoadSample, then drives it through widget setters, component methods
 * or Commands.Execute text commands. It calls Run so queued engine work finishes, then reads
 * results back from objects found by name, from colours and sprites, and from PlayerPrefs.
 * PlayerPrefs keeps one file per test instance, so a second LoadSample in the same test starts
 * with whatever the first one saved.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

/// <summary>The self-contained components, on the app's scene and the sample scene.</summary>
public class ComponentTests : Escena
{
    [Fact]
    public void NewClock_StartsByHourOrMinuteAndEnd_AndWraps()
    {
        Load();
        // The clocks are read only after ChangeCalendarState(false) and a Run, and the test
        // expects them at 00, 23, 30 and 30 then.
        sm.ChangeCalendarState(false);
        Run();
        Assert.Equal(new[] { "00", "23", "30", "30" }, new[] { "HoraI", "HoraF", "MinutoI", "MinutoF" }.Select(n => Get<InputField>(n).text));
        NewClock hora = Get<NewClock>("HoraF");
        Assert.False(hora.Plus.gameObject.activeSelf);
        hora.ActivarH();
        Assert.True(hora.Plus.gameObject.activeSelf && hora.Minus.gameObject.activeSelf);
        Assert.False(hora.Activar.gameObject.activeSelf);
        // Hour steps wrap both ways: 23 plus one gives 00, and 00 minus one gives 23 again.
        hora.MasH();
        Assert.Equal("00", hora.ip.text);
        hora.MenosH();
        Assert.Equal("23", hora.ip.text);
        hora.Desactivar();
        Assert.True(hora.Activar.gameObject.activeSelf);
        Assert.False(hora.Minus.gameObject.activeSelf);

        NewClock minuto = Get<NewClock>("MinutoI");
        // Minutes wrap too: from 55, one step up gives 00 and one step down returns to 55.
        minuto.ip.text = "55";
        minuto.MasM();
        Assert.Equal("00", minuto.ip.text);
        minuto.MenosM();
        Assert.Equal("55", minuto.ip.text);
    }

    [Fact]
    public void GetZona_TogglesItsLabelInNewZonas()
    {
        // Each entry of Zona has the form name-x-y, and entries are separated by ';'. The toggle
        // for an entry is named z followed by the whole entry.
        PlayerPrefs.SetString("Zona", "Porteria-1-1;Bodega-2-2");
        Load();
        sm.AgregarVisita();
        Toggle zona = Get<Toggle>("zPorteria-1-1");
        zona.isOn = true;
        // Turning the toggle on appends only the part before the first dash to newZonas. Turning
        // it off removes that part again, leaving the two seeded entries.
        Assert.Equal("Porteria-1-1;Bodega-2-2;Porteria", PlayerPrefs.GetString("newZonas"));
        zona.isOn = false;
        Assert.Equal("Porteria-1-1;Bodega-2-2", PlayerPrefs.GetString("newZonas"));
    }

    [Fact]
    public void CalendarActive_ClickStoresAndLightsOneDay()
    {
        Load();
        sm.ChangeCalendarState(false);
        Run();
        DateTime hoy = DateTime.Now;
        int a = (int)new DateTime(hoy.Year, hoy.Month, 1).DayOfWeek;
        // Sunday, which is 0 in DayOfWeek, becomes 7, so a runs from 1 to 7 and day d sits in cell
        // Dia(a + d). For example, a month starting on a Wednesday gives a = 3, so day 15 is in
        // Dia18 and cells Dia1 to Dia3 belong to the previous month.
        a = a == 0 ? 7 : a;
        CalendarActive d15 = Get<CalendarActive>("Dia" + (a + 15));
        CalendarActive d16 = Get<CalendarActive>("Dia" + (a + 16));
        d15.ClickButton();
        Assert.Equal(new DateTime(hoy.Year, hoy.Month, 15).ToString("dd/MM/yy"), PlayerPrefs.GetString("Dia"));
        Assert.Equal(1f, d15.GetComponent<Image>().color.a);
        // A second click on the same day removes the Dia key and drops the highlight alpha back to
        // 0.
        d15.ClickButton();
        Assert.False(PlayerPrefs.HasKey("Dia"));
        Assert.Equal(0f, d15.GetComponent<Image>().color.a);
        d15.ClickButton();
        // After day 15 is selected again, clicking day 16 moves both the stored date and the
        // single highlight to 16.
        d16.ClickButton();
        Assert.Equal(new DateTime(hoy.Year, hoy.Month, 16).ToString("dd/MM/yy"), PlayerPrefs.GetString("Dia"));
        Assert.Equal(0f, d15.GetComponent<Image>().color.a);
        Assert.Equal(1f, d16.GetComponent<Image>().color.a);
    }

    [Fact]
    public void TimeSlider_AndFlags()
    {
        Load();
        sm.ChangeCalendarState(false);
        Run();
        Get<Slider>("Slider").value = 7;
        Assert.Equal("07", Get<InputField>("HoraI").text);

        sm.AceptoCondiciones();
        Dropdown idioma = Get<Dropdown>("Idioma");
        // Dropdown.value clamps to options.Count - 1. If Idioma has only two options, 2 becomes 1
        // again, raises no change event, and the flag simply stays English; the assertion holds
        // either way.
        idioma.value = 1;
        Assert.Equal("BanderaIngles", Get<Image>("Bandera").sprite.name);
        idioma.value = 2;
        Assert.Equal("BanderaIngles", Get<Image>("Bandera").sprite.name);
        idioma.value = 0;
        Assert.Equal("BanderaEspanol", Get<Image>("Bandera").sprite.name);
    }

    /// <summary>
    /// Builds the sample scene instead of the app's and leaves PlayerPrefs.FilePath as it is, so
    /// values saved by an earlier LoadSample in the same test are read back.
    /// </summary>
    void LoadSample()
    {
        EngineHost.Reset();
        SampleScene.Build();
        EngineHost.Load();
        Run();
    }

    [Fact]
    public void Sample_ValidatedInputDisablesButtonAndGreysLabel()
    {
        LoadSample();
        Text label = GameObject.Find("Schedule").GetComponentInChildren<Text>();
        Assert.False(Shown("Incorrect"));
        // Letters make the id invalid: Incorrect appears, Schedule stops being interactable, and
        // its label takes the helper's DisabledColor. Typing digits undoes all three.
        Get<InputField>("IdInput").text = "abc";
        Run();
        Assert.True(Shown("Incorrect"));
        Assert.False(Get<Button>("Schedule").interactable);
        Assert.Equal(Get<ButtonHelper>("Schedule").DisabledColor, label.color);
        Get<InputField>("IdInput").text = "12";
        Run();
        Assert.False(Shown("Incorrect"));
        Assert.True(Get<Button>("Schedule").interactable);
        Assert.Equal(Color.white, label.color);
    }

    [Fact]
    public void Sample_MoreButtonOpensAndClosesPopup()
    {
        LoadSample();
        // The same command toggles the popup. The first press brings in a clone named Popup(Clone)
        // carrying the notification text, and the second press removes it.
        Commands.Execute("press More");
        Run();
        Assert.Equal("Test notification", GameObject.Find("Popup(Clone)").GetComponentInChildren<Text>().text);
        Commands.Execute("press More");
        Run();
        Assert.False(Shown("Popup(Clone)"));
    }

    [Fact]
    public void Sample_RememberedValuesComeBackOnNextStart()
    {
        LoadSample();
        Commands.Execute("type Input hola");
        Commands.Execute("toggle Toggle on");
        // This second start should restore the typed text and the toggle state from PlayerPrefs.
        LoadSample();
        Assert.Equal("hola", Get<InputField>("Input").text);
        Assert.True(Get<Toggle>("Toggle").isOn);
    }

    [Fact]
    public void Sample_WaitsForInitializedAndListsScheduledIds()
    {
        LoadSample();
        // Initialized stays hidden and the list shows no ids until Schedule is pressed; the first
        // scheduled notification then gets id 1.
        Assert.False(Shown("Initialized"));
        Assert.Equal("Scheduled:", Texto("Scheduled"));
        Commands.Execute("press Schedule");
        Run();
        Assert.True(Shown("Initialized"));
        Assert.Equal("Scheduled:\nIDs: [1]", Texto("Scheduled"));
    }
}
