/*
 * Runs races through the Play helper and checks the Car components of the player (tag Player) and
 * the bot (tag Bot). Engine speed is read as AudioSource pitch times 9000, and several tests write
 * that pitch directly to put the engine at a chosen rpm before a shift. Each race starts with
 * "send Garage GoRace" and a countdown with the clutch held; waits then advance time, while key,
 * click and touch commands stand for the shift, nitrous and gas controls. NewGame starts cash at
 * 0, so prizes can be read straight from PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Pitch is rpm divided by 9000, as the asserts use it.
    /// </summary>
    static float Pitch(Car car) => car.GetComponent<AudioSource>().pitch;

    [Fact]
    public void SpawnBringsTheSavedCarAndABotSetFromItByDifficulty()
    {
        foreach (int difficulty in new[] { 0, 1 })
        {
            Play.NewGame();
            // Stages are set before GoRace so the spawned cars read them: Head stage 2 gives 150 +
            // 7 * 2 * 0.1 = 151.4 torque, NOS stage 1 gives NitrousPower 10, Turbo stage 2 gives
            // TurboBar 0.03, and only decal 1's G channel is saved, so it reads pure green.
            PlayerPrefs.SetInt("01HeadStage", 2);
            PlayerPrefs.SetInt("01NOSStage", 1);
            PlayerPrefs.SetInt("01TurboStage", 2);
            PlayerPrefs.SetInt("01FrontBumper", 1);
            PlayerPrefs.SetInt("01Decal1", 1);
            PlayerPrefs.SetFloat("01Decal1ColorG", 1);
            Play.Do("send Garage GoRace " + difficulty, "wait 0.2");
            Car player = Play.Car(), bot = Play.Car("Bot");
            Assert.Equal(150 + 7 * 2 * 0.1f, player.MaxEngineTorque, 3);
            Assert.Equal(10, player.NitrousPower);
            Assert.Equal(0.03f, player.TurboBar, 4);
            Assert.NotNull(GameObject.Find("FrontBumper0"));
            Assert.Equal(new Color(0, 1, 0), GameObject.Find("DecalMid").GetComponent<SpriteRenderer>().color);

            Assert.Equal("Hatch(Clone)", bot.name);
            Assert.True(bot.Bot);
            // The torque gap uses integer division: 21 to 50 below the player at difficulty 0 and
            // 11 to 25 at difficulty 1; mass spans 58 to 60 and 54 to 61.
            Assert.InRange(player.MaxEngineTorque - bot.MaxEngineTorque, 20 / (1 + difficulty) + 1, 50 / (1 + difficulty));
            Assert.InRange(bot.TurboBar, 0.01f, 0.03f + 0.01f * difficulty);
            Assert.InRange(bot.GetComponent<Rigidbody2D>().mass, 60 - 2 * (1 + difficulty * 2), 60 + difficulty);
            // The bot gets its own gear array, each ratio within -10 to 9 of the player's.
            Assert.NotSame(player.Gear, bot.Gear);
            for (int i = 0; i < bot.Gear.Length; i++)
                Assert.InRange(bot.Gear[i] - player.Gear[i], -10, 9);
        }
    }

    [Fact]
    public void CountdownHoldsTheClutchWhileTheGasButtonRevsTheEngine()
    {
        Play.NewGame();
        Play.Do("send Garage GoRace 0", "wait 1");
        Car car = Play.Car();
        Assert.True(car.Clutch);
        Assert.Equal("N", Play.Show()["Gear"]);
        Assert.Null(GameObject.Find("GearUp"));
        // The touch at 1160,120 holds the gas button; a second of it must pass 4000 rpm, and rpm
        // falls once it is lifted.
        Play.Do("touch 1160 120", "wait 1");
        float revved = Pitch(car);
        Assert.True(revved * 9000 > 4000, "revved to " + revved * 9000);
        Play.Do("untouch", "wait 0.5");
        Assert.True(Pitch(car) < revved);
        // About 3.1 s in the clutch is out but GearUp is still hidden; by 4.1 s it shows and first
        // gear is in.
        Play.Do("wait 0.6");
        Assert.False(car.Clutch);
        Assert.Null(GameObject.Find("GearUp"));
        Play.Do("wait 1");
        Assert.NotNull(GameObject.Find("GearUp"));
        Assert.Equal("1", Play.Show()["Gear"]);
    }

    [Fact]
    public void ShiftsHoldTheClutchAndARatingStarIsLostOutsideTheWindow()
    {
        Play.NewGame();
        Play.Do("send Garage GoRace 0", "wait 4.2");
        Car car = Play.Car();
        // The engine is put 200 rpm below MaxRpm, and that shift keeps all three stars, while 310
        // below and then 40 below each cost one.
        car.GetComponent<AudioSource>().pitch = (car.MaxRpm - 200) / 9000;
        Play.Do("click GearUp");
        Assert.Equal((2, true, 3), (car.g, car.Clutch, car.RaceRating));
        // The next two shifts follow without waiting, so a shift made while the clutch is held
        // still counts.
        Play.Do("wait " + car.ShiftTime);
        Assert.False(car.Clutch);
        car.GetComponent<AudioSource>().pitch = (car.MaxRpm - 310) / 9000;
        Play.Do("click GearUp");
        Assert.Equal((3, 2), (car.g, car.RaceRating));
        car.GetComponent<AudioSource>().pitch = (car.MaxRpm - 40) / 9000;
        Play.Do("key A");
        Assert.Equal((4, 1), (car.g, car.RaceRating));
        // Z and the GearDown button each drop a gear, 4 to 2, and the following 8 s check that rpm
        // never passes MaxRpm by more than 0.5.
        Play.Do("key Z", "click GearDown");
        Assert.Equal(2, car.g);
        for (int frame = 0; frame < 400; frame++)
        {
            Play.Do("wait 0.02");
            Assert.True(Pitch(car) * 9000 <= car.MaxRpm + 0.5f);
        }
    }

    [Fact]
    public void NitrousFiresOnceARaceAndOnlyWithAStageBought()
    {
        Play.NewGame();
        Play.Do("send Garage GoRace 0", "wait 3.2");
        Car car = Play.Car();
        float torque = car.MaxEngineTorque;
        // Without a NOS stage N leaves torque unchanged.
        Play.Do("key N");
        Assert.Equal(torque, car.MaxEngineTorque);

        Play.NewGame();
        PlayerPrefs.SetInt("01NOSStage", 2);
        Play.Do("send Garage GoRace 0", "wait 3.2");
        car = Play.Car();
        torque = car.MaxEngineTorque;
        // At stage 2, three presses (two N keys and the NOS button) raise torque by 20 only once;
        // after 3 s it drops back and N does nothing more.
        Play.Do("key N", "key N", "click NOS");
        Assert.Equal(torque + 20, car.MaxEngineTorque);
        Assert.True(car.NitrousNow);
        Play.Do("wait 3");
        Assert.Equal(torque, car.MaxEngineTorque);
        Assert.False(car.NitrousNow);
        Play.Do("key N");
        Assert.Equal(torque, car.MaxEngineTorque);
    }

    [Fact]
    public void TheBotRevsDrivesAndShiftsByItself()
    {
        Play.NewGame();
        // By 2.5 s the bot revs close to its limit while still at x 0; 8 s later it has shifted
        // past first and passed x 20.
        Play.Do("send Garage GoRace 0", "wait 2.5");
        Car bot = Play.Car("Bot");
        Assert.True(Pitch(bot) * 9000 > bot.MaxRpm - 200);
        Assert.Equal(0, bot.transform.position.x);
        Play.Do("wait 8");
        int gear = bot.g;
        Assert.True(gear > 1);
        Assert.True(bot.transform.position.x > 20);
        for (int frame = 0; frame < 30; frame++)
        {
            // Holding the bot still for 30 frames must make it shift to a lower gear.
            bot.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            Play.Do("wait 0.02");
        }
        Assert.True(bot.g < gear, gear + " -> " + bot.g + " clutch " + bot.Clutch + " pitch " + Pitch(bot));
    }

    [Fact]
    public void TheHudAndCameraFollowTheCar()
    {
        Play.NewGame();
        Play.Do("send Garage GoRace 0", "wait 0.02");
        Car car = Play.Car();
        var needle = GameObject.Find("HUD").GetComponent<RectTransform>();
        var hud = needle.GetComponent<HUD>();
        bool lit = false, panel = false;
        for (float time = 0; time < 25; time += Host.FixedStep)
        {
            // The HUD and camera run before the car in each frame, so it shows what the car was before it.
            float pitch = Pitch(car), rpm = pitch * 9000, speed = car.Speed, x = car.transform.position.x, time100 = car.Time100;
            string gear = car.Clutch ? "N" : car.g.ToString();
            bool showing = hud.Time100Showed;
            Play.Do(GameObject.Find("ShiftLED") != null ? "key A" : "wait 0.02");
            // Worked: pitch 0 puts the needle at 180 degrees and pitch 1 (9000 rpm) at 180 - 220 =
            // -40, turned into 320; the double modulo brings C#'s negative remainder into 0..360.
            Assert.Equal(((180 - pitch * 220) % 360 + 360) % 360, needle.localEulerAngles.z, 2);
            // The shift light must be lit exactly inside 500 to 200 rpm below MaxRpm, both ends
            // left out.
            bool window = rpm > car.MaxRpm - 500 && rpm < car.MaxRpm - 200;
            Assert.Equal(window, GameObject.Find("ShiftLED") != null);
            lit |= window;
            // The camera stays 3 units ahead of the car on x.
            Assert.Equal(x + 3, GameObject.Find("Camera").transform.position.x, 3);
            var shown = Play.Show();
            Assert.Equal(speed.ToString("F0") + "KM", shown["Speed"]);
            Assert.Equal(gear, shown["Gear"]);
            // While the 0-100 panel shows, it must at some point slide in to a negative x and
            // print the time to two places; after 25 s it is back at a positive x.
            if (showing)
            {
                panel = GameObject.Find("Time100").GetComponent<RectTransform>().anchoredPosition.x < 0 || panel;
                Assert.Equal(time100.ToString("F2"), shown["Time100Text"]);
            }
        }
        Assert.True(lit);
        Assert.True(panel);
        Assert.True(GameObject.Find("Time100").GetComponent<RectTransform>().anchoredPosition.x > 0);
    }

    [Fact]
    public void AFullRaceFinishesWithinAMinuteAndPaysOnce()
    {
        Play.NewGame();
        // Race presses A whenever the shift light is lit and returns the seconds spent.
        float time = Play.Race(0);
        Car car = Play.Car();
        Assert.True(time < 60 - 3, "finished after " + time);
        float time100 = car.Time100;
        Assert.True(time100 > 0);
        Play.Do("wait 15");
        // Braking under 100 after the finish does not add to the 0-100 time.
        Assert.Equal(time100, car.Time100);
        Assert.True(Play.Car("Bot").Finish);
        var shown = Play.Show();
        int stars = 0;
        for (int i = 1; i <= 3; i++)
            stars += GameObject.Find("Star" + i) != null ? 1 : 0;
        // The star objects count the rating clamped to 0..3.
        Assert.Equal(Mathf.Clamp(car.RaceRating, 0, 3), stars);
        Assert.Equal(car.Win ? "You Win!" : "You Lose!", shown["WinText"]);
        // Cash began at 0, so it must equal the 100 win prize plus the panel's bonus; the Finish
        // panel rests near y 50, and the garage bank shows the same sum after Back.
        int prize = (car.Win ? 100 : 0) + GameObject.Find("Finish").GetComponent<Finish>().Bonus;
        Assert.Equal(prize, PlayerPrefs.GetInt("Cash"));
        Assert.InRange(GameObject.Find("Finish").GetComponent<RectTransform>().anchoredPosition.y, 49, 51);
        Play.Do("send Finish Back", "wait 0.02");
        Assert.Equal("BANK: " + prize + "$", Play.Show()["Bank"]);
    }

    [Fact]
    public void TheCarAheadAtTheLineWinsThePrizeForItsDifficultyAndStars()
    {
        Play.NewGame();
        Play.Do("send Garage GoRace 2", "wait 3.5");
        Car car = Play.Car();
        // Moving the player to x 1000 puts it over the line within two frames; at difficulty 2 the
        // asserts expect 300 for the win plus a 30 bonus, and a 27$ Turbo stage then leaves 303.
        car.transform.position = new Vector3(1000, 0, -1);
        Play.Do("wait 0.04");
        Assert.True(car.Finish && car.Win);
        Play.Do("wait 3");
        Assert.Equal(3 * 100 + 30, PlayerPrefs.GetInt("Cash"));
        Assert.Equal("+330$", Play.Show()["PrizeText"]);
        Assert.Equal("Bonus: 30$", Play.Show()["BonusText"]);
        Play.Do("send Finish Back", "wait 0.02", "send Garage SetShop Engine", "send Garage SetEnginePart Turbo", "send Garage UpGrade");
        Assert.Equal(330 - 27, PlayerPrefs.GetInt("Cash"));

        // The car behind at the line is paid the bonus its panel shows.
        Play.NewGame();
        Play.Do("send Garage GoRace 2", "wait 3.5");
        // The bot is put ahead at x 1001, so the player loses and is paid only the 30 bonus.
        Play.Car("Bot").transform.position = new Vector3(1001, 0, 5);
        Play.Car().transform.position = new Vector3(1000, 0, -1);
        Play.Do("wait 3");
        Assert.Equal("You Lose!", Play.Show()["WinText"]);
        Assert.Equal("+30$", Play.Show()["PrizeText"]);
        Assert.Equal(30, PlayerPrefs.GetInt("Cash"));
    }
}
