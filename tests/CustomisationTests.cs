using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The customisation screen from the garage, each car's options from the customisation tables, the
// choices previewed on the car's variant, bought with cash, equipped and kept in the save.
public class CustomisationTests : GameTest
{
    const string k_bluePaint = "Ford_Mustang_Mach1_1971_Body_BlueMetallic";
    const string k_redPaint = "Ford_Mustang_Mach1_1971_Body_RedGloss";

    static CarCustomisation Customisation { get { return Game.Get.CarCustomisations.GetCustomisation(Current.GetCurrentCar().ID); } }

    // The customisation screen, from the garage's customise button.
    static void OpenCustomisation()
    {
        PlayerLoop.RunFrames(60);
        Tap("CustomiseButton");
    }

    // A tap, then the time the game's input debounce asks for before the next one.
    static void Tap(string path)
    {
        StringWriter output = new StringWriter();
        Commands.Execute("tap " + path, output);
        Assert.Equal("", output.ToString());
        PlayerLoop.RunFrames(20);
    }

    // The option shown with this label (its price, FACTORY or OWNED), as the Player lists it and taps it: PATH#N,
    // the Nth option at its path.
    static string Option(string label)
    {
        List<string> lines = Show().Split('\n').Select(l => l.Trim()).ToList();
        int at = lines.FindIndex(lines.IndexOf("\"" + label + "\""), l => l.StartsWith("[button]"));
        return lines[at].Substring("[button] ".Length) + "#" + lines.Take(at + 1).Count(l => l == lines[at]);
    }

    // The rows of a panel's list in their order, each row's visible texts.
    static List<string> Rows(string panel)
    {
        GameObject content = PhoneScreen.Find(panel + "/CustomisationSelector(Clone)/scroll_rect/Viewport/Content");
        return content.GetComponentsInChildren<CustomisationScrollItem>()
            .Where(item => item.gameObject.activeInHierarchy)
            .OrderBy(item => item.Index)
            .Select(item => string.Join(" ", item.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text != "").Select(t => t.text)))
            .ToList();
    }

    // The app closes after the save had its second to autosave, and opens again on the same phone, its input
    // debounce starting again with the clock.
    static void Restart()
    {
        PlayerLoop.RunFrames(70);
        Commands.Execute("quit", TextWriter.Null);
        string folder = PlayerLoop.PersistentDataPath;
        PlayerLoop.Reset();
        PlayerLoop.PersistentDataPath = folder;
        typeof(GestureController).GetField("m_nextButtonPress", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        StartPlayer();
    }

    [Fact]
    public void ThePaintPanelListsEachAreasPaintsForTheCarUnderTheirCategories()
    {
        StartPlayer();
        OpenCustomisation();

        Assert.Contains("screen CustomisationScreen (Game/ScreenManager/CustomisationScreen)", Show());
        Assert.Equal(new[] { "SOLID", "FACTORY", "METALLIC", "500" }, Rows("PaintPanel"));
        Tap("PaintPanel/CustomisationSelector(Clone)/Tabs/Tab1");
        Assert.Equal(new[] { "SOLID", "FACTORY" }, Rows("PaintPanel"));
        Assert.Empty(m_errors);
    }

    [Fact]
    public void APaintBoughtIsPaidForOwnedAndKeptOnTheCarAfterASaveAndALoad()
    {
        StartPlayer();
        OpenCustomisation();
        Tap(Option("500"));
        Assert.Equal("Blue", Customisation.Variant().DefaultColorProperties.Name);
        Assert.Contains("\"BUY\"", Show());
        Tap("BuyButton");

        Assert.Equal(Save.kInitialCash - 500, Current.Cash);
        Assert.Equal(new[] { "SOLID", "FACTORY", "METALLIC", "OWNED" }, Rows("PaintPanel"));
        Assert.Contains("\"EQUIPPED\"", Show());
        Restart();

        Assert.Equal(k_bluePaint, Customisation.BodyPaint().Key());
        Assert.Equal("Blue", Customisation.Variant().DefaultColorProperties.Name);
        OpenCustomisation();
        Assert.Equal(new[] { "SOLID", "FACTORY", "METALLIC", "OWNED" }, Rows("PaintPanel"));
        Tap(Option("FACTORY"));
        Assert.Contains("\"EQUIP\"", Show());
        Tap("BuyButton");
        Assert.Equal(Save.kInitialCash - 500, Current.Cash);
        Assert.Equal(k_redPaint, Current.GetCurrentCar().Customisation.m_body_paint);
        Assert.Empty(m_errors);
    }

    [Fact]
    public void APaintCostingMoreThanTheCashCannotBeBought()
    {
        StartPlayer();
        OpenCustomisation();
        Current.Cash = 499;
        Tap(Option("500"));
        Assert.Contains("\"BUY\"", Show());
        Assert.DoesNotContain("[button] Game/ScreenManager/CustomisationScreen/BuyButton", Show());
        Tap("BuyButton");

        Assert.Equal(499, Current.Cash);
        Assert.Equal(k_redPaint, Current.GetCurrentCar().Customisation.m_body_paint);
        Assert.False(Game.Get.CarCustomisations.GetCustomisationPurchasedOptions(Current.GetCurrentCar().ID).OwnsRecord(Customisation.BodyPaint()));
        Assert.DoesNotContain(k_bluePaint, Current.GetCurrentCar().PurchasedCustomisations.m_body_paints.m_metallic_paints);
    }

    [Fact]
    public void ResetAndLeavingTheScreenTakeThePreviewedOptionsOffTheCar()
    {
        StartPlayer();
        OpenCustomisation();
        Tap(Option("500"));
        Tap("WheelsTab");
        Tap(Option("200"));
        Assert.Equal("Blue", Customisation.Variant().DefaultColorProperties.Name);
        Assert.Equal("Black", Customisation.Variant().FrontWheelColors1.Name);
        Assert.Contains("\"700\"", Show());
        Tap("ResetButton");

        Assert.Equal("Red", Customisation.Variant().DefaultColorProperties.Name);
        Assert.Equal("Silver", Customisation.Variant().FrontWheelColors1.Name);
        Assert.Contains("\"EQUIPPED\"", Show());
        Assert.Equal(Save.kInitialCash, Current.Cash);
        Tap("PaintTab");
        Tap(Option("500"));
        Tap("BackButton");
        Assert.Contains("screen CarScreen", Show());
        Assert.Equal("Red", Customisation.Variant().DefaultColorProperties.Name);
        Assert.Empty(m_errors);
    }

    // The game animates a ride height change on the wall clock.
    static void WaitForFrontRideHeight(float height)
    {
        for (int i = 0; i < 400 && Math.Abs(Customisation.Variant().FrontWheelOffsets.y - height) > 0.00001f; i++)
        {
            PlayerLoop.RunFrames(1);
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void TheRideHeightSliderRaisesTheCarToTheHighestRideHeightAndResetLowersItAgain()
    {
        StartPlayer();
        OpenCustomisation();
        Tap("BodyTab");
        HutchSlider slider = PhoneScreen.Find("BodyPanel/height_slider").GetComponent<HutchSlider>();
        // The stock height, -0.35, is a quarter of the way from the standard record's lowest (-0.3) to the raised one's highest (-0.5).
        Assert.Equal(0.25f, slider.normalizedValue, 3);
        slider.normalizedValue = 1f;
        WaitForFrontRideHeight(-0.5f);

        Assert.Equal(-0.5f, Customisation.Variant().FrontWheelOffsets.y, 3);
        Assert.Equal(-0.5f, Customisation.Variant().RearWheelOffsets.y, 3);
        Tap("ResetButton");
        WaitForFrontRideHeight(-0.35f);
        PlayerLoop.RunFrames(1);
        Assert.Contains("\"EQUIPPED\"", Show());
        Assert.Equal(-0.35f, Customisation.Variant().RearWheelOffsets.y, 3);
        Assert.Equal(-0.35f, Current.GetCurrentCar().Customisation.m_front_ride_height, 3);
        Assert.Empty(m_errors);
    }
}
