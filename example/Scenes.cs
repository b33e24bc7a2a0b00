// The engine host's part that the scene files would do: builds the garage (level 0) and "Track1"
// scenes with their car prefabs, their objects, components and inspector values. Art is left blank.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The two car prefabs, shared by the garage and both spawns; each one's index equals its CarID
    /// (0 Hatch, 1 Coupe).
    /// </summary>
    static GameObject[] cars;

    /// <summary>Registers the two levels once; the car prefabs are built here and kept out of the scenes.</summary>
    public static void Register()
    {
        // A second call returns here, so the prefabs are not rebuilt and the levels are not
        // registered twice.
        if (cars != null)
            return;
        cars = new[]
        {
            MakeCar(0, "Hatch", 150, 7000, new float[] { 50, 75, 105, 140, 180 }, 60, 0.05f, 0.3f),
            MakeCar(1, "Coupe", 190, 7500, new float[] { 55, 80, 110, 150, 195 }, 64, 0.05f, 0.25f),
        };
        // Registered first, so the garage is level 0; the track is reached by its name.
        Host.AddScene("Garage", BuildGarage);
        Host.AddScene("Track1", BuildTrack);
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // The GameObject constructor adds the object to the running scene; a null parent leaves it
        // at the root.
        var go = new GameObject(name, components);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>A UI object whose lower left corner sits at (x, y) from its parent's corner.</summary>
    static GameObject Ui(string name, Transform parent, float x, float y, float width = 100, float height = 40, params Type[] components)
    {
        // RectTransform goes first so the GameObject constructor makes it the object's transform
        // instead of a plain Transform.
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        GameObject go = Make(name, parent, types);
        var rect = go.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
        // Make has already set the parent, so (x, y) is measured from the parent's position at
        // this moment.
        rect.anchoredPosition = new Vector2(x, y);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        // Every label gets the same 100 x 40 rect at its parent's corner, so the labels of one
        // parent overlap.
        Text label = Ui(name, parent, 0, 0, 100, 40, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Hidden(GameObject go)
    {
        // A hidden object, with all its children, is skipped by Find, Active and the frame loop
        // until it is set active again.
        go.SetActive(false);
        return go;
    }

    static GameObject[] Parts(string prefix, int count, Transform parent, Type part)
    {
        var parts = new GameObject[count];
        for (int i = 0; i < count; i++)
            parts[i] = Hidden(Make(prefix + i, parent, part));
        return parts;
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = prefix + i };
        return sprites;
    }

    static GameObject MakeCar(int id, string name, float torque, float maxRpm, float[] gears, float mass, float drag, float shiftTime)
    {
        GameObject root = Make(name, null, typeof(Car), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(AudioSource));
        // The Player tag lets a command name the car by tag, since Need falls back to tags.
        root.tag = "Player";
        Transform t = root.transform;
        var car = root.GetComponent<Car>();
        var body = root.GetComponent<Rigidbody2D>();
        body.mass = mass;
        body.drag = drag;
        car.CarID = id;
        car.MaxEngineTorque = torque;
        car.MaxRpm = maxRpm;
        car.Gear = gears;
        car.ShiftTime = shiftTime;
        car.DriveWheels = 1;
        car.FSpringDist = 0.4f;
        car.RSpringDist = 0.4f;
        car.ShadowOffsetX = 0.2f;
        car.ShadowOffsetY = -0.5f;
        GameObject front = Make("F", t, typeof(Rigidbody2D), typeof(SpriteRenderer));
        front.tag = "Rim";
        // The root still sits at the origin here, so the wheels' world positions are their offsets
        // from the body, 1.3 ahead and behind.
        front.transform.position = new Vector3(1.3f, -0.5f, 0);
        GameObject rear = Make("R", t, typeof(Rigidbody2D), typeof(SpriteRenderer));
        rear.transform.position = new Vector3(-1.3f, -0.5f, 0);
        car.F = front.GetComponent<Rigidbody2D>();
        car.R = rear.GetComponent<Rigidbody2D>();
        // The two joints on the body link it to the wheel bodies; the host's physics sums the
        // wheels' torque through them and moves the wheels with the body.
        car.FSpring = root.AddComponent<WheelJoint2D>();
        car.RSpring = root.AddComponent<WheelJoint2D>();
        car.FSpring.connectedBody = car.F;
        car.RSpring.connectedBody = car.R;
        car.Shadow = Make("Shadow", t, typeof(SpriteRenderer));
        Make("Neon", car.Shadow.transform, typeof(SpriteRenderer)).tag = "Neon";
        car.Windows = Make("Windows", t, typeof(SpriteRenderer));
        car.Windows.tag = "Glass";
        // Alpha 0.5 leaves the windows half transparent.
        car.Windows.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
        GameObject decals = Make("DecalSet", t);
        string[] places = { "Door", "Mid", "Front", "Back", "Bottom", "MBack", "MFront" };
        car.Decals = new GameObject[places.Length];
        for (int i = 0; i < places.Length; i++)
            car.Decals[i] = Hidden(Make("Decal" + places[i], decals.transform, typeof(SpriteRenderer)));
        car.FB = Parts("FrontBumper", 3, t, typeof(SpriteRenderer));
        car.RB = Parts("RearBumper", 3, t, typeof(SpriteRenderer));
        car.SS = Parts("SideSkirt", 2, t, typeof(SpriteRenderer));
        car.RW = Parts("RearWing", 3, t, typeof(SpriteRenderer));
        car.Exh = Parts("Exhaust", 7, t, typeof(SpriteRenderer));
        car.GearSound = Make("GearSound", t, typeof(AudioSource));
        car.BOV = Make("BOV", t, typeof(AudioSource));
        car.Turbo = Make("Turbo", t, typeof(AudioSource));
        car.Boost = Make("Boost", t, typeof(AudioSource));
        car.NOSSound = Make("NOSSound", t, typeof(AudioSource));
        car.FRadialSmoke = Make("FRadialSmoke", t, typeof(SpriteRenderer));
        car.RRadialSmoke = Make("RRadialSmoke", t, typeof(SpriteRenderer));
        car.FSmoke = Make("FSmoke", t, typeof(ParticleSystem), typeof(AudioSource)).GetComponent<ParticleSystem>();
        car.RSmoke = Make("RSmoke", t, typeof(ParticleSystem), typeof(AudioSource)).GetComponent<ParticleSystem>();
        car.BackFire = Make("BackFire", t, typeof(ParticleSystem), typeof(AudioSource)).GetComponent<ParticleSystem>();
        car.Rims = Sprites("Rim", 4);
        car.RimsSpin = Sprites("RimSpin", 4);
        // The car and all its children leave the scene, so nothing finds, runs or moves them;
        // spawns copy them instead.
        return Host.Prefab(root);
    }

    static Spawn MakeSpawn(string name, bool bot, float y)
    {
        var spawn = Make(name, null, typeof(Spawn)).GetComponent<Spawn>();
        // The spawn holds the whole prefab array; y sets its lane.
        spawn.Cars = cars;
        spawn.Bot = bot;
        spawn.transform.position = new Vector3(0, y, 0);
        return spawn;
    }

    /// <summary>A tab whose first child holds two Texts, the label and the price.</summary>
    static GameObject Tab(string name, float hiddenY)
    {
        // The tab covers the screen and starts at hiddenY; its button sits 540, 40 in from the
        // tab's corner, and both labels at the button's corner.
        GameObject tab = Ui(name, null, 0, hiddenY, Screen.width, Screen.height);
        GameObject button = Ui(name + "Button", tab.transform, 540, 40, 200, 60);
        Label(name + "Label", button.transform);
        Label(name + "Price", button.transform);
        return tab;
    }

    static void BuildGarage()
    {
        // 1.2 screen heights puts a panel fully off screen, e.g. 864 px for a 720 px tall screen,
        // above with a plus sign and below with a minus.
        float hidden = Screen.height * 1.2f;
        var garage = Make("Garage", null, typeof(Garage)).GetComponent<Garage>();
        garage.Bank = Label("Bank", null);
        garage.CarText = Label("CarText", null);
        garage.HP = Label("HP", null);
        garage.Weight = Label("Weight", null);
        garage.Cars = cars;
        garage.Spawn = MakeSpawn("Spawn", false, 0).gameObject;
        Make("PlayerGround", null).transform.position = new Vector3(0, -2, 0);
        garage.Cam = Make("Camera", null, typeof(Blur));
        garage.Arrows = Hidden(Ui("Arrows", null, 0, 300, Screen.width, 100));
        garage.VisualButton = Ui("VisualButton", null, -120, 0);
        garage.VisualTab = Ui("VisualTab", null, 0, hidden, Screen.width, Screen.height);
        garage.EngineButton = Ui("EngineButton", null, 120, 0);
        garage.EngineTab = Ui("EngineTab", null, 0, -hidden, Screen.width, Screen.height);
        garage.RaceButton = Ui("RaceButton", null, 0, 100);
        garage.RaceTab = Ui("RaceTab", null, 0, hidden, Screen.width, Screen.height);
        garage.GarageButton = Ui("GarageButton", null, 0, -100);
        // Only GarageTab and TuningTab are built by Tab, so only they have the child holding a
        // label and a price.
        garage.GarageTab = Tab("GarageTab", -hidden);
        garage.BarUp = Ui("BarUp", null, 0, -50, Screen.width, 50);
        garage.BarDown = Ui("BarDown", null, 0, 50, Screen.width, 50);
        garage.TuningTab = Tab("TuningTab", -hidden);
        garage.HUE = BuildPicker(garage.gameObject);
        // The dialog starts 1.5 screen widths up, off screen.
        GameObject dialog = Ui("EngineDialog", null, 0, Screen.width * 1.5f, 500, 300);
        garage.EngineDialog = dialog;
        garage.EngineStages = new GameObject[7];
        for (int i = 0; i < garage.EngineStages.Length; i++)
            garage.EngineStages[i] = Ui("Stage" + i, dialog.transform, 20 + i * 40, 20, 30, 30);
        string[] parts = { "Head", "Pistons", "Exhaust", "Intake", "Turbo", "NOS", "Intercooler" };
        garage.EngineParts = new GameObject[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            garage.EngineParts[i] = Hidden(Ui(parts[i], dialog.transform, 20, 100, 200, 100));
        garage.EnginePartText = Label("EnginePartText", dialog.transform);
        garage.EnginePriceText = Label("EnginePriceText", dialog.transform);
        garage.EngineUpGrade = Ui("EngineUpGrade", dialog.transform, 300, 20);
        garage.EngineDownGrade = Ui("EngineDownGrade", dialog.transform, 400, 20);
        garage.EngineUpGradeHP = Label("EngineUpGradeHP", garage.EngineUpGrade.transform);
        garage.EngineDownGradeHP = Label("EngineDownGradeHP", garage.EngineDownGrade.transform);
        // The decals tab starts 1.5 screen widths below the screen.
        garage.DecalsTab = Ui("DecalsTab", null, 0, -Screen.width * 1.5f, Screen.width, Screen.height);
        garage.RemoveDecalButton = Hidden(Ui("RemoveDecalButton", garage.DecalsTab.transform, 600, 40));
    }

    /// <summary>
    /// The colour picker: its own rect (200 x 200) is the hue ring's area with the ring's centre at
    /// its middle, and the 80 x 80 brightness/saturation square sits 60 px in from its corner.
    /// </summary>
    static GameObject BuildPicker(GameObject garage)
    {
        // Ui sets the position while the anchor is still zero, so the corner first lands at (-1.2
        // h, 125).
        GameObject picker = Ui("HUE", null, -Screen.height * 1.2f, 125, 200, 200, typeof(HUE));
        picker.GetComponent<RectTransform>().anchor = new Vector2(100, 0);
        // Setting anchoredPosition again after the anchor moves the corner to (100 - 1.2 h, 125);
        // without it the rect would read as 100 px further left of its anchor.
        picker.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.height * 1.2f, 125);
        var hue = picker.GetComponent<HUE>();
        hue.Params = Ui("Params", picker.transform, 60, 60, 90, 90, typeof(Image));
        hue.SaturImg = hue.Params.GetComponent<Image>();
        hue.ParamsPointer = Ui("ParamsPointer", hue.Params.transform, 80, 80, 10, 10);
        // A zero-size point at (100, 100), the middle of the 200 x 200 picker.
        hue.Slider = Ui("Slider", picker.transform, 100, 100, 0, 0);
        hue.PointerPosition = Ui("PointerPosition", picker.transform, 0, 0, 10, 10, typeof(Image));
        hue.OutputMaterial = new Material();
        hue.Garage = garage;
        // Hiding the picker hides all its children with it.
        return Hidden(picker);
    }

    static void BuildTrack()
    {
        MakeSpawn("PlayerSpawn", false, 0);
        // The player drives in the lane at y 0 and the bot at y 3; each ground below is set at -2
        // and at 1.
        MakeSpawn("BotSpawn", true, 3);
        Make("PlayerGround", null).transform.position = new Vector3(0, -2, 0);
        Make("BotGround", null).transform.position = new Vector3(0, 1, 0);
        // The camera stands 10 units back on z.
        Make("Camera", null, typeof(CarCamera)).transform.position = new Vector3(0, 0, -10);
        var hud = Ui("HUD", null, 1000, 0, 200, 200, typeof(HUD)).GetComponent<HUD>();
        // The LED and the speed and gear labels are not children of the HUD; they are only
        // referenced by it.
        hud.ShiftLED = Ui("ShiftLED", null, 1000, 300, 50, 50, typeof(Text));
        hud.ShiftLED.GetComponent<Text>().text = "SHIFT!";
        hud.Speed = Label("Speed", null);
        hud.Gear = Label("Gear", null);
        hud.Time100 = Ui("Time100", null, 0, 400, 200, 100);
        Label("Time100Text", hud.Time100.transform);
        var finish = Ui("Finish", null, 0, Screen.height * 1.2f, 600, 400, typeof(Finish)).GetComponent<Finish>();
        finish.Stars = new GameObject[3];
        for (int i = 0; i < finish.Stars.Length; i++)
            finish.Stars[i] = Hidden(Ui("Star" + (i + 1), finish.transform, 100 + i * 100, 250, 80, 80));
        finish.WinText = Label("WinText", finish.transform);
        finish.PrizeText = Label("PrizeText", finish.transform);
        finish.BonusText = Label("BonusText", finish.transform);
        foreach (string button in new[] { "GearUp", "GearDown", "NOS" })
            Ui(button, null, 0, 0, 120, 120, typeof(Button));
        // With the object at the origin, HitTest accepts x 1080 to 1240 and y 40 to 200.
        Make("Gas", null, typeof(GUITexture)).GetComponent<GUITexture>().pixelInset = new Rect(1080, 40, 160, 160);
    }
}
