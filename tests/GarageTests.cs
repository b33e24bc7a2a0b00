using System.IO;
using UnityEngine;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Rounds to the nearest thousandth so channels worked out in floating point compare equal; for
    /// example 0.37500003 becomes 0.375.
    /// </summary>
    static float Approx(float value) => Mathf.Round(value * 1000) / 1000;

    /// <summary>
    /// Only the actual colour is rounded, so an expected colour must already be exact to three
    /// places.
    /// </summary>
    static void Same(Color expected, Color actual) =>
        Assert.Equal((expected.r, expected.g, expected.b, expected.a), (Approx(actual.r), Approx(actual.g), Approx(actual.b), Approx(actual.a)));

    [Fact]
    public void FirstStartOwnsCarZeroCopyOneAndASecondStartKeepsTheProgress()
    {
        // GetTempFileName creates the file, so it is deleted at once: the first Start must find no
        // save and act as a first start.
        string file = Path.GetTempFileName();
        File.Delete(file);
        try
        {
            Host.Log = new StringWriter();
            Commands.Start(file);
            // After one short wait the first start has marked copy 1 of car 0 as owned and active,
            // with white paint on body and rims.
            Play.Do("wait 0.1");
            var shown = Play.Show();
            Assert.Equal("BANK: 0$", shown["Bank"]);
            Assert.Equal("CAR: Hatch", shown["CarText"]);
            Assert.Equal("150 HP", shown["HP"]);
            Assert.Equal("1290 kg", shown["Weight"]);
            Assert.Equal(1, PlayerPrefs.GetInt("01"));
            Assert.Equal((0, 1), (PlayerPrefs.GetInt("Car"), PlayerPrefs.GetInt("SubCar")));
            Assert.Equal(Color.white, Play.Car().GetComponent<SpriteRenderer>().color);
            Assert.Equal(Color.white, Play.Car().R.GetComponent<SpriteRenderer>().color);

            // Cash is set between frames; the Head upgrade then takes 15 of the 70, and the second
            // Start on the same path must read the spend, the Head stage and the extra horsepower
            // back from the file.
            PlayerPrefs.SetInt("Cash", 70);
            Play.Do("send Garage SetShop Engine", "send Garage SetEnginePart Head", "send Garage UpGrade");
            Commands.Start(file);
            Play.Do("wait 0.1");
            Assert.Equal("BANK: 55$", Play.Show()["Bank"]);
            Assert.Equal(1, PlayerPrefs.GetInt("01HeadStage"));
            Assert.Equal("151 HP", Play.Show()["HP"]);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void MenuPanelsOpenAndBackOrEscapeCloseThem()
    {
        Play.NewGame();
        // VisualTab's anchored y reaching 0..1 after two seconds means the tab has slid into
        // place, and the camera blur is on while the panel is open.
        Play.Do("send Garage SetShop Visual", "wait 2");
        Assert.InRange(GameObject.Find("VisualTab").GetComponent<RectTransform>().anchoredPosition.y, 0, 1);
        Assert.True(GameObject.Find("Camera").GetComponent<Blur>().enabled);
        // Escape from the Visual panel returns to the main menu.
        Play.Do("key Escape");
        Assert.True(Play.Garage.Menu);
        Assert.False(Play.Garage.Visual);

        // Back does the same for each of these panels.
        foreach (string panel in new[] { "Engine", "Race", "Tuning" })
        {
            Play.Do("send Garage SetShop " + panel, "send Garage Back");
            Assert.True(Play.Garage.Menu);
        }

        // After Escape in the car browser bf is still set, while the blur is off.
        Play.Do("send Garage SetShop Garage", "send Garage Next", "key Escape");
        Assert.True(Play.Garage.bf);
        Assert.False(GameObject.Find("Camera").GetComponent<Blur>().enabled);
        // Leaving the browser without Drive keeps the active car, in the garage and in the save.
        Play.Do("send Garage Back");
        Assert.False(Play.Garage.bf);
        Assert.Equal("CAR: Hatch", Play.Show()["CarText"]);
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Car"), PlayerPrefs.GetInt("SubCar")));
        Assert.Equal((0, 1), (Play.Garage.NowCar, Play.Garage.NowSubCar));
        Assert.Empty(Play.Log.ToString());
    }

    [Fact]
    public void CarShopSellsTheNextModelOnlyWithEnoughCashAndDrivesAnOwnedCopy()
    {
        // 2999 is one short of the Coupe's 3000$ price, so Drive on its sale slot must neither buy
        // nor charge.
        Play.NewGame(cash: 2999);
        Play.Do("send Garage SetShop Garage", "send Garage Next");
        Assert.Equal("CAR: Coupe", Play.Show()["CarText"]);
        Assert.Equal("BUY!", Play.Show()["GarageTabLabel"]);
        Assert.Equal("3000$", Play.Show()["GarageTabPrice"]);
        Play.Do("send Garage Drive");
        Assert.Equal(0, PlayerPrefs.GetInt("11"));
        Assert.Equal(2999, PlayerPrefs.GetInt("Cash"));
        // Tuning's free stock part does not leave its price behind for the car.
        Play.Do("send Garage TuningName FrontBumper", "send Garage SetShop Tuning", "send Garage Back", "send Garage SetShop Garage", "send Garage Drive");
        // After the Tuning round trip the label still shows the Coupe's own price, and Drive still
        // buys nothing at 2999.
        Assert.Equal("3000$", Play.Show()["GarageTabPrice"]);
        Assert.Equal(0, PlayerPrefs.GetInt("11"));

        // With exactly 3000 the purchase goes through, marking copy 1 of car 1 ("11") as owned and
        // leaving 0 cash.
        PlayerPrefs.SetInt("Cash", 3000);
        Play.Do("send Garage Drive");
        Assert.Equal(1, PlayerPrefs.GetInt("11"));
        Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
        // The bought copy is the active car, and Prev then steps from its sale slot to the model before.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Car"), PlayerPrefs.GetInt("SubCar")));
        Play.Do("send Garage SetShop Garage", "send Garage Prev", "send Garage Prev");
        Assert.Equal("CAR: Hatch", Play.Show()["CarText"]);
        Play.Do("send Garage Back");

        // Next from the Hatch now lands on the owned Coupe copy, so the label reads DRIVE! and
        // Drive only switches to it.
        Play.Do("send Garage SetShop Garage", "send Garage Next");
        Assert.Equal("DRIVE!", Play.Show()["GarageTabLabel"]);
        Play.Do("send Garage Drive");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Car"), PlayerPrefs.GetInt("SubCar")));
        // Stepping back two slots again reaches the owned Hatch, which also offers DRIVE!.
        Play.Do("send Garage SetShop Garage", "send Garage Prev", "send Garage Prev");
        Assert.Equal("CAR: Hatch", Play.Show()["CarText"]);
        Assert.Equal("DRIVE!", Play.Show()["GarageTabLabel"]);
    }

    [Fact]
    public void DriveOnASaleSlotClaimsTheFirstFreeCopyNumber()
    {
        Play.NewGame(cash: 5000);
        // Copy 3 of car 0 is marked owned beside the starting copy 1, so the lowest free number is
        // 2: Drive on the 1500$ Hatch sale slot must take "02", cut cash from 5000 to 3500, store
        // white paint for it and leave "04" unset.
        PlayerPrefs.SetInt("03", 1);
        Play.Do("send Garage SetShop Garage", "send Garage Prev");
        Assert.Equal("1500$", Play.Show()["GarageTabPrice"]);
        Play.Do("send Garage Drive");
        Assert.Equal(1, PlayerPrefs.GetInt("02"));
        Assert.Equal(3500, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("02ColorR"));
        Assert.Equal(0, PlayerPrefs.GetInt("04"));
    }

    [Fact]
    public void BodyKitVariantsAreBoughtOnceEachAndInstalledOnTheCar()
    {
        // 500 cash covers one 400$ bumper variant but not a second, leaving 100.
        Play.NewGame(cash: 500);
        // TuningName picks the part before SetShop opens Tuning, and the first Next shows the
        // FrontBumper0 preview.
        Play.Do("send Garage TuningName FrontBumper", "send Garage SetShop Tuning", "send Garage Next");
        Assert.Equal("BUY!", Play.Show()["TuningTabLabel"]);
        Assert.Equal("400$", Play.Show()["TuningTabPrice"]);
        Assert.NotNull(GameObject.Find("FrontBumper0"));
        Play.Do("send Garage BuyNow", "wait 0.02");
        Assert.Equal(100, PlayerPrefs.GetInt("Cash"));
        Assert.NotNull(GameObject.Find("FrontBumper0"));

        // Owning variant 1 does not make variant 2 free.
        Play.Do("send Garage TuningName FrontBumper", "send Garage SetShop Tuning", "send Garage Next", "send Garage Next");
        Assert.Equal("BUY!", Play.Show()["TuningTabLabel"]);
        // With 100 cash left BuyNow on the next variant buys nothing: the saved variant stays 1
        // and the Tuning panel stays open.
        Play.Do("send Garage BuyNow");
        Assert.Equal(1, PlayerPrefs.GetInt("01FrontBumper"));
        Assert.True(Play.Garage.Tuning);
        // Prev returns to the owned variant, now offered as INSTALL!.
        Play.Do("send Garage Prev");
        Assert.Equal("INSTALL!", Play.Show()["TuningTabLabel"]);

        // Back drops a preview that was not installed.
        Play.Do("send Garage Back", "send Garage TuningName RearWing", "send Garage SetShop Tuning", "send Garage Next");
        Assert.NotNull(GameObject.Find("RearWing0"));
        // After Back and a frame the RearWing preview is gone while the bought bumper stays.
        Play.Do("send Garage Back", "wait 0.02");
        Assert.Null(GameObject.Find("RearWing0"));
        Assert.NotNull(GameObject.Find("FrontBumper0"));
    }

    [Fact]
    public void ExhaustAndRimsStepNoFurtherThanTheirLastVariant()
    {
        Play.NewGame();
        Play.Do("send Garage TuningName Exhaust", "send Garage SetShop Tuning");
        // Eight Next presses on Exhaust stop at index 6 and five on Rims stop at rim 3, with
        // nothing logged.
        for (int step = 0; step < 8; step++)
            Play.Do("send Garage Next");
        Assert.Equal(6, Play.Garage.i);
        Assert.NotNull(GameObject.Find("Exhaust6"));
        Play.Do("send Garage Back", "send Garage TuningName Rims", "send Garage SetShop Tuning");
        for (int step = 0; step < 5; step++)
            Play.Do("send Garage Next");
        Assert.Equal(3, Play.Car().Rim);
        Assert.Empty(Play.Log.ToString());
    }

    [Fact]
    public void EngineUpgradesChargeTheStagePriceAndRaiseTheHp()
    {
        // Worked from the asserts: Turbo stage 1 costs 27 (100 to 73), adds 0.015 to TurboBar and
        // 3 HP, and the next stage is offered at 49$.
        Play.NewGame(cash: 100);
        Play.Do("send Garage SetShop Engine", "send Garage SetEnginePart Turbo", "wait 0.02");
        var shown = Play.Show();
        Assert.Equal("Turbo", shown["EnginePartText"]);
        Assert.Equal("27$", shown["EnginePriceText"]);
        Assert.NotNull(GameObject.Find("Turbo"));
        // Only the selected part's model and the current stage marker are present.
        Assert.Null(GameObject.Find("Head"));
        Assert.NotNull(GameObject.Find("Stage0"));
        Assert.Null(GameObject.Find("Stage1"));
        Play.Do("send Garage UpGrade", "wait 0.02");
        Assert.Equal(73, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(1, PlayerPrefs.GetInt("01TurboStage"));
        Assert.NotNull(GameObject.Find("Stage1"));
        Assert.Equal(0.015f, Play.Car().TurboBar, 4);
        Assert.Equal("153 HP", Play.Show()["HP"]);
        Assert.Equal("49$", Play.Show()["EnginePriceText"]);

        // Each Pistons stage adds 0.9 to MaxEngineTorque, so two stages give 151.8 from the stock
        // 150.
        Play.Do("send Garage SetEnginePart Pistons", "send Garage UpGrade", "send Garage UpGrade", "wait 0.02");
        Assert.Equal(2, PlayerPrefs.GetInt("01PistonsStage"));
        Assert.Equal(150 + 0.9f * 2, Play.Car().MaxEngineTorque, 3);
        // With 10 cash a third stage is refused; DownGrade then takes one stage and its torque
        // away.
        PlayerPrefs.SetInt("Cash", 10);
        Play.Do("send Garage UpGrade");
        Assert.Equal(2, PlayerPrefs.GetInt("01PistonsStage"));
        Play.Do("send Garage DownGrade", "wait 0.02");
        Assert.Equal(1, PlayerPrefs.GetInt("01PistonsStage"));
        Assert.Equal(150 + 0.9f, Play.Car().MaxEngineTorque, 3);

        // Back from a selected part keeps the Engine panel open rather than returning to the menu.
        Play.Do("send Garage Back");
        Assert.True(Play.Garage.Engine);
        Assert.False(Play.Garage.Menu);
    }

    [Fact]
    public void EveryEngineExhaustStageHasAnExhaustTheCarFits()
    {
        // Six upgrades take the engine Exhaust from 0 to 6, saved under "01Exhaust" with no Stage
        // suffix; in the race the car must carry Exhaust6, with drag 0.004 below 0.05 and no log
        // output.
        Play.NewGame(cash: 5000);
        Play.Do("send Garage SetShop Engine", "send Garage SetEnginePart Exhaust");
        for (int stage = 0; stage < 6; stage++)
            Play.Do("send Garage UpGrade", "wait 0.02");
        Assert.Equal(6, PlayerPrefs.GetInt("01Exhaust"));
        Play.Do("send Garage Back", "send Garage GoRace 0", "wait 0.2");
        Assert.NotNull(GameObject.Find("Exhaust6"));
        Assert.Equal(0.05f - 0.004f, Play.Car().GetComponent<Rigidbody2D>().drag, 4);
        Assert.Empty(Play.Log.ToString());
    }

    [Fact]
    public void PaintColoursThePartAndIsSavedOnlyWhenPaidFor()
    {
        // 99 cash is one short of the paint price, so SavePaint charges nothing and Back brings
        // the body back to white.
        Play.NewGame(cash: 99);
        // The point 290,225 lies right of the ring centre 200,225 and gives hue 90, (0.5, 1, 0),
        // which the Params swatch shows too.
        Play.Do("send Garage SetShop Visual", "send Garage SetPaintPart Body", "wait 2", "mouse 290 225", "wait 0.02", "release");
        Same(new Color(0.5f, 1, 0), Play.Car().GetComponent<SpriteRenderer>().color);
        Same(new Color(0.5f, 1, 0), GameObject.Find("Params").GetComponent<UnityEngine.UI.Image>().color);
        // Rims take red from the top of the ring, and Glass takes cyan from the bottom at half
        // alpha.
        Play.Do("send Garage SetPaintPart Rims", "mouse 200 315", "release", "send Garage SetPaintPart Glass", "mouse 200 135", "release");
        Same(new Color(1, 0, 0), Play.Car().R.GetComponent<SpriteRenderer>().color);
        Same(new Color(0, 1, 1, 0.5f), Play.Car().Windows.GetComponent<SpriteRenderer>().color);
        Play.Do("send Garage SavePaint");
        Assert.Equal(99, PlayerPrefs.GetInt("Cash"));

        Play.Do("send Garage Back");
        Assert.Equal(Color.white, Play.Car().GetComponent<SpriteRenderer>().color);

        PlayerPrefs.SetInt("Cash", 100);
        // At 100 cash the Neon colour is bought: cash falls to 0, 01NeonR keeps the picked 0.5,
        // the body's 01ColorR stays 1 and the garage returns to the menu.
        Play.Do("send Garage SetShop Visual", "send Garage SetPaintPart Neon", "wait 2", "mouse 290 225", "release", "send Garage SavePaint");
        Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("01NeonR"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("01ColorR"));
        Assert.True(Play.Garage.Menu);
    }

    [Fact]
    public void ThePickerMapsHueBrightnessAndSaturation()
    {
        Play.NewGame();
        Play.Do("send Garage SetShop Visual", "send Garage SetPaintPart Body", "wait 2");
        SpriteRenderer body = Play.Car().GetComponent<SpriteRenderer>();
        var swatch = GameObject.Find("Params").GetComponent<UnityEngine.UI.Image>();
        // Ring: up is red, right H 90, down cyan, left H 270.
        (string point, Color colour)[] ring =
        {
            ("200 315", new Color(1, 0, 0)), ("290 225", new Color(0.5f, 1, 0)),
            ("200 135", new Color(0, 1, 1)), ("110 225", new Color(0.5f, 0, 1)),
        };
        // Each point lies 90 pixels from 200,225, a quarter turn from the next.
        foreach (var (point, colour) in ring)
        {
            Play.Do("mouse " + point, "release");
            Same(colour, body.color);
            Same(colour, swatch.color);
        }
        // Square: half way up is half bright, half way across half saturated, toward grey V.
        Play.Do("mouse 200 225", "release");
        // The expected value follows from the last ring hue, H 270 (0.5, 0, 1): half brightness
        // gives (0.25, 0, 0.5), and half way toward grey 0.5 gives (0.375, 0.25, 0.5).
        Assert.Equal((0.375f, 0.25f, 0.5f), (Approx(body.color.r), Approx(body.color.g), Approx(body.color.b)));
    }

    [Fact]
    public void DecalsArePreviewedColouredBoughtAndRemoved()
    {
        // 200 cash pays for one 150$ decal and leaves 50, too little for the next.
        Play.NewGame(cash: 200);
        Play.Do("send Garage SetShop Visual", "send Garage SetDecalShop");
        // On opening, the HUE picker writes to the first decal's renderer.
        Assert.Same(Play.Car().Decals[0].GetComponent<SpriteRenderer>(), GameObject.Find("HUE").GetComponent<HUE>().OutputSpriteRender);
        // Next previews DecalMid, and the click at 200,700 colours it red.
        Play.Do("send Garage Next", "wait 2", "mouse 200 700", "release");
        Assert.NotNull(GameObject.Find("DecalMid"));
        Assert.Null(GameObject.Find("DecalDoor"));
        Same(new Color(1, 0, 0), Play.Car().Decals[1].GetComponent<SpriteRenderer>().color);
        Play.Do("send Garage BuyDecal");
        Assert.Equal(50, PlayerPrefs.GetInt("Cash"));
        // Buying saves the decal as owned along with its colour channels.
        Assert.Equal((1, 1f, 0f), (PlayerPrefs.GetInt("01Decal1"), Approx(PlayerPrefs.GetFloat("01Decal1ColorR")), Approx(PlayerPrefs.GetFloat("01Decal1ColorG"))));
        Assert.True(Play.Garage.Visual);

        // This decal is not owned, so no remove button shows, and BuyDecal with 50 cash leaves
        // 01Decal2 at 0; Back then drops its DecalFront preview.
        Play.Do("send Garage SetDecalShop", "send Garage Next", "wait 0.02");
        Assert.Null(GameObject.Find("RemoveDecalButton"));
        Play.Do("send Garage BuyDecal");
        Assert.Equal(0, PlayerPrefs.GetInt("01Decal2"));
        Play.Do("send Garage Back", "wait 0.02");
        Assert.Null(GameObject.Find("DecalFront"));
        Assert.NotNull(GameObject.Find("DecalMid"));

        // Prev reaches the owned DecalMid, which offers the remove button; removing clears its key
        // and its object.
        Play.Do("send Garage SetDecalShop", "send Garage Prev", "wait 0.02");
        Assert.NotNull(GameObject.Find("RemoveDecalButton"));
        Play.Do("send Garage RemoveDecal", "wait 0.02");
        Assert.Equal(0, PlayerPrefs.GetInt("01Decal1"));
        Assert.Null(GameObject.Find("DecalMid"));
    }

    [Fact]
    public void GoRaceStoresTheDifficultyAndLoadsTheTrack()
    {
        Play.NewGame();
        // GoRace's argument is saved as "Difficult", and Track1 replaces the garage scene.
        Play.Do("send Garage SetShop Race", "send Garage GoRace 2");
        Assert.Equal(2, PlayerPrefs.GetInt("Difficult"));
        Assert.Equal("Track1", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Finish"));
        Assert.Null(GameObject.Find("Garage"));
    }
}
