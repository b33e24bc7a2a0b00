/*
 * Runs a garage menu scene in which buttons set boolean flags, FixedUpdate slides each panel
 * toward its on-screen or off-screen spot, and Back closes one layer at a time. All progress is
 * kept in PlayerPrefs under keys made by joining the car index and copy number as text, followed
 * by suffixes for paint, engine stages, tuning parts and decals. Prev and Next change NowCar and
 * NowSubCar and respawn a preview car at Spawn. Copy 0 is the unowned slot offered for sale, and
 * Drive either buys a new copy there or makes the shown copy active. Paint, decal and tuning
 * purchases, and Drive, end by calling Back, which respawns the active car from the saved "Car"
 * key after tuning or browsing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour
{
    /// <summary>
    /// Bank, CarText, HP and Weight are rewritten every FixedUpdate from PlayerPrefs and from the
    /// spawned car.
    /// </summary>
    public Text Bank;
    public Text CarText;
    public Text HP;
    public Text Weight;
    /// <summary>
    /// The spawned car instance. It is destroyed and re-instantiated from Cars whenever the preview
    /// or the saved setup changes, and it is looked up by the Player tag when it is null.
    /// </summary>
    public GameObject Car;
    /// <summary>
    /// Car prefabs. NowCar indexes this array, and the saved "Car" key holds the index of the
    /// active car.
    /// </summary>
    public GameObject[] Cars;
    public GameObject Spawn;
    /// <summary>
    /// Index into Cars of the car being shown. While browsing it can differ from the saved "Car"
    /// key.
    /// </summary>
    public int NowCar;
    /// <summary>
    /// Copy number of the shown car. 0 is the unowned slot offered for sale, and owned copies count
    /// up from 1.
    /// </summary>
    public int NowSubCar;
    /// <summary>
    /// The active car's copy number. Browsing overwrites "SubCar" for its previews, so Back puts
    /// this one back unless Drive picked another.
    /// </summary>
    public int ActiveSubCar;
    public GameObject Cam;
    /// <summary>
    /// Shown in the browser, in tuning and in the decal shop, the three places where Prev and Next
    /// act.
    /// </summary>
    public GameObject Arrows;
    public bool Menu;
    public GameObject VisualButton;
    public GameObject VisualTab;
    public bool Visual;
    public GameObject EngineButton;
    public GameObject EngineTab;
    public bool Engine;
    public GameObject RaceButton;
    public GameObject RaceTab;
    public bool Race;
    public GameObject GarageButton;
    public GameObject GarageTab;
    /// <summary>
    /// True while the car browser (GarageTab) is open. Prev and Next then step through cars and
    /// copies, and Escape is ignored.
    /// </summary>
    public bool bf;
    public GameObject BarUp;
    public GameObject BarDown;
    public bool Blur;
    /// <summary>
    /// Tuning variant index for tune. 0 is the stock entry, which is always priced at 0.
    /// </summary>
    public int i;
    /// <summary>
    /// Name of the tuning part being browsed. It forms part of the PlayerPrefs keys for owned and
    /// installed variants.
    /// </summary>
    public string tune;
    public bool Tuning;
    public GameObject TuningTab;
    /// <summary>
    /// Shown price of the browsed car or tuning variant, which is the amount Drive and BuyNow
    /// charge.
    /// </summary>
    public int Price;
    /// <summary>
    /// Upper bound for the copy-number scans in Drive and Prev. Those loops end early by lowering
    /// it, and each of them then puts it back to int.MaxValue.
    /// </summary>
    public int MaxMyCars;
    /// <summary>
    /// Colour picker panel shared by painting and the decal shop.
    /// </summary>
    public GameObject HUE;
    public bool Paint;
    /// <summary>
    /// Name of the open engine part. It must match one object in EngineParts and it forms the key
    /// NowCar + NowSubCar + name + "Stage".
    /// </summary>
    public string EnginePartName;
    /// <summary>
    /// Stage markers in the engine dialog, lit from index 0 up to the saved stage.
    /// </summary>
    public GameObject[] EngineStages;
    public GameObject[] EngineParts;
    /// <summary>
    /// True while the engine part dialog is open. SetEnginePart sets it, and Back clears it and
    /// returns to the engine tab.
    /// </summary>
    public bool EnginePart;
    public GameObject EngineDialog;
    public Text EnginePartText;
    /// <summary>
    /// EnginePrice, AddHP and RemoveHP are recomputed by SetEnginePart each time the dialog opens
    /// or a stage changes.
    /// </summary>
    public int EnginePrice;
    public float AddHP;
    public float RemoveHP;
    public Text EnginePriceText;
    public GameObject EngineUpGrade;
    public GameObject EngineDownGrade;
    public Text EngineUpGradeHP;
    public Text EngineDownGradeHP;
    /// <summary>
    /// True while the decal shop is open. FixedUpdate then keeps the picker and DecalsTab on
    /// screen.
    /// </summary>
    public bool DecalShop;
    public GameObject DecalsTab;
    /// <summary>
    /// Index of the decal previewed in the decal shop. Prev and Next keep it between 0 and
    /// Decals.Length − 1, and Back does not reset it.
    /// </summary>
    public int d;
    public GameObject RemoveDecalButton;

    public Garage()
    {
        // Starting with Menu true lets FixedUpdate slide the main buttons in during the first
        // steps.
        Menu = true;
    }

    public virtual void Start()
    {
        Application.targetFrameRate = 60;
        // Scales the dialog with screen width against a 500 pixel base, so 1280 px gives 2.56.
        EngineDialog.GetComponent<RectTransform>().localScale = new Vector3(Screen.width / 500f, Screen.width / 500f, 1);
        // First run only. Marks copy 1 of car 0 as owned, gives it white body and rims, and makes
        // it active. It then writes white colour and rim values for copy 0 of every car. Keys join
        // index and copy as text, so car 0 copy 1 gives "01ColorR".
        if (PlayerPrefs.GetInt("NewGame") != 1)
        {
            PlayerPrefs.SetInt("0" + "1", 1);
            PlayerPrefs.SetFloat("0" + "1" + "ColorR", 1f);
            PlayerPrefs.SetFloat("0" + "1" + "ColorG", 1f);
            PlayerPrefs.SetFloat("0" + "1" + "ColorB", 1f);
            PlayerPrefs.SetFloat("0" + "1" + "RimsR", 1f);
            PlayerPrefs.SetFloat("0" + "1" + "RimsG", 1f);
            PlayerPrefs.SetFloat("0" + "1" + "RimsB", 1f);
            PlayerPrefs.SetInt("Car", 0);
            PlayerPrefs.SetInt("SubCar", 1);
            for (int j = 0; j < Cars.Length; j++)
            {
                PlayerPrefs.SetFloat(j.ToString() + 0.ToString() + "ColorR", 1f);
                PlayerPrefs.SetFloat(j.ToString() + 0.ToString() + "ColorG", 1f);
                PlayerPrefs.SetFloat(j.ToString() + 0.ToString() + "ColorB", 1f);
                PlayerPrefs.SetFloat(j.ToString() + 0.ToString() + "RimsR", 1f);
                PlayerPrefs.SetFloat(j.ToString() + 0.ToString() + "RimsG", 1f);
                PlayerPrefs.SetFloat(j.ToString() + 0.ToString() + "RimsB", 1f);
            }
            PlayerPrefs.SetInt("NewGame", 1);
        }
        // A saved copy 0 would make the active car the unowned slot, so it is raised to 1.
        if (PlayerPrefs.GetInt("SubCar") == 0)
            PlayerPrefs.SetInt("SubCar", 1);
        NowCar = PlayerPrefs.GetInt("Car");
        NowSubCar = PlayerPrefs.GetInt("SubCar");
        ActiveSubCar = NowSubCar;
        // Prev's scan of owned copies needs a large bound on entry.
        MaxMyCars = int.MaxValue;
    }

    public virtual void Update()
    {
        // Escape acts as Back, except while the car browser is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !(bf))
            Back();
    }

    public virtual void FixedUpdate()
    {
        // Falls back to the object tagged Player when no car is held.
        if (Car == null)
            Car = GameObject.FindGameObjectWithTag("Player");
        Bank.text = "BANK: " + PlayerPrefs.GetInt("Cash") + "$";
        if (Car != null)
        {
            // Instantiated objects get "(Clone)" appended to their name. That suffix is seven
            // characters, and it is cut off here.
            CarText.text = "CAR: " + Car.name.Substring(0, Car.name.Length - 7);
            // Shown horsepower is torque raised by 1.3 per unit of TurboBar. For example, 200
            // torque with TurboBar 0.5 gives 200 × 1.65 = 330 HP. Weight is mass × 21.5, so mass
            // 50 reads 1075 kg.
            HP.text = (Car.GetComponent<Car>().MaxEngineTorque * (1 + Car.GetComponent<Car>().TurboBar * 1.3f)).ToString("F0") + " HP";
            Weight.text = (Car.rigidbody2D.mass * 21.5f).ToString("F0") + " kg";
        }
        // SetShop turns blur on for the Visual, Engine and Race tabs and off for Garage and
        // Tuning.
        if (Blur)
            Cam.GetComponent<Blur>().enabled = true;
        else
            Cam.GetComponent<Blur>().enabled = false;
        // Each panel eases toward 0 when its flag is set and toward an off-screen spot otherwise,
        // closing 10% of the gap per fixed step (1000 → 900 → 810). Visual and Race hide 1.2
        // screen heights above; Engine, Garage and Tuning hide the same distance below.
        if (Visual)
        {
            Vector2 position = VisualTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            VisualTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = VisualTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, Screen.height * 1.2f, 0.1f);
            VisualTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        if (Engine)
        {
            Vector2 position = EngineTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            EngineTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = EngineTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -Screen.height * 1.2f, 0.1f);
            EngineTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        if (Race)
        {
            Vector2 position = RaceTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            RaceTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = RaceTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, Screen.height * 1.2f, 0.1f);
            RaceTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        if (bf)
        {
            Vector2 position = GarageTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            GarageTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = GarageTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -Screen.height * 1.2f, 0.1f);
            GarageTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        if (Tuning)
        {
            Vector2 position = TuningTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            TuningTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = TuningTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -Screen.height * 1.2f, 0.1f);
            TuningTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        // The picker slides in from the left. It settles at y 125 for paint and near the top, at
        // Screen.height − 210, for decals.
        if (Paint || DecalShop)
        {
            HUE.SetActive(true);
            if (Paint)
            {
                Vector2 position = HUE.GetComponent<RectTransform>().anchoredPosition;
                position.x = Mathf.Lerp(position.x, 0f, 0.1f);
                HUE.GetComponent<RectTransform>().anchoredPosition = position;
                position = HUE.GetComponent<RectTransform>().anchoredPosition;
                position.y = Mathf.Lerp(position.y, 125f, 0.1f);
                HUE.GetComponent<RectTransform>().anchoredPosition = position;
            }
            else
            {
                Vector2 position = HUE.GetComponent<RectTransform>().anchoredPosition;
                position.x = Mathf.Lerp(position.x, 0f, 0.1f);
                HUE.GetComponent<RectTransform>().anchoredPosition = position;
                position = HUE.GetComponent<RectTransform>().anchoredPosition;
                position.y = Mathf.Lerp(position.y, Screen.height - 210, 0.1f);
                HUE.GetComponent<RectTransform>().anchoredPosition = position;
            }
        }
        else
        {
            // When neither paint nor decals is open, the picker slides left and is deactivated
            // once it is less than 100 units from its off-screen x.
            Vector2 position = HUE.GetComponent<RectTransform>().anchoredPosition;
            position.x = Mathf.Lerp(position.x, -Screen.height * 1.2f, 0.1f);
            HUE.GetComponent<RectTransform>().anchoredPosition = position;
            if (!(HUE.GetComponent<RectTransform>().anchoredPosition.x >= -Screen.height * 1.2f + 100f))
                HUE.SetActive(false);
        }
        // The engine dialog, which Start scales by screen width, hides 1.5 screen widths above.
        // The decal tab hides the same distance below.
        if (EnginePart)
        {
            Vector2 position = EngineDialog.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            EngineDialog.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = EngineDialog.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, Screen.width * 1.5f, 0.1f);
            EngineDialog.GetComponent<RectTransform>().anchoredPosition = position;
        }
        if (DecalShop)
        {
            Vector2 position = DecalsTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 0f, 0.1f);
            DecalsTab.GetComponent<RectTransform>().anchoredPosition = position;
            // The remove button appears only if decal d is saved for the shown car and copy; for
            // car 0 copy 1 and decal 3 the key is "01Decal3".
            if (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + "Decal" + d.ToString()) == 1)
                RemoveDecalButton.SetActive(true);
            else
                RemoveDecalButton.SetActive(false);
        }
        else
        {
            Vector2 position = DecalsTab.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -Screen.width * 1.5f, 0.1f);
            DecalsTab.GetComponent<RectTransform>().anchoredPosition = position;
        }
        // In menu mode the Visual and Engine buttons slide in from opposite sides, the Race and
        // Garage buttons move in vertically, and the two bars close in. Leaving menu mode sends
        // each one to the mirrored spot.
        if (Menu)
        {
            Vector2 position = VisualButton.GetComponent<RectTransform>().anchoredPosition;
            position.x = Mathf.Lerp(position.x, 120f, 0.1f);
            VisualButton.GetComponent<RectTransform>().anchoredPosition = position;
            position = EngineButton.GetComponent<RectTransform>().anchoredPosition;
            position.x = Mathf.Lerp(position.x, -120f, 0.1f);
            EngineButton.GetComponent<RectTransform>().anchoredPosition = position;
            position = RaceButton.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -50f, 0.1f);
            RaceButton.GetComponent<RectTransform>().anchoredPosition = position;
            position = BarUp.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 50f, 0.1f);
            BarUp.GetComponent<RectTransform>().anchoredPosition = position;
            position = BarDown.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -50f, 0.1f);
            BarDown.GetComponent<RectTransform>().anchoredPosition = position;
            position = GarageButton.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 65f, 0.1f);
            GarageButton.GetComponent<RectTransform>().anchoredPosition = position;
        }
        else
        {
            Vector2 position = VisualButton.GetComponent<RectTransform>().anchoredPosition;
            position.x = Mathf.Lerp(position.x, -120f, 0.1f);
            VisualButton.GetComponent<RectTransform>().anchoredPosition = position;
            position = EngineButton.GetComponent<RectTransform>().anchoredPosition;
            position.x = Mathf.Lerp(position.x, 120f, 0.1f);
            EngineButton.GetComponent<RectTransform>().anchoredPosition = position;
            position = RaceButton.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 100f, 0.1f);
            RaceButton.GetComponent<RectTransform>().anchoredPosition = position;
            position = BarUp.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -50f, 0.1f);
            BarUp.GetComponent<RectTransform>().anchoredPosition = position;
            position = BarDown.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, 50f, 0.1f);
            BarDown.GetComponent<RectTransform>().anchoredPosition = position;
            position = GarageButton.GetComponent<RectTransform>().anchoredPosition;
            position.y = Mathf.Lerp(position.y, -100f, 0.1f);
            GarageButton.GetComponent<RectTransform>().anchoredPosition = position;
        }
    }

    /// <summary>
    /// Opens the dialog for one engine part and derives everything from its saved stage under
    /// NowCar and NowSubCar. Only the part object whose name matches is shown, and markers 0 up to
    /// the stage are lit, so stage 0 lights the first marker.
    /// </summary>
    public virtual void SetEnginePart(string part)
    {
        Engine = false;
        Tuning = false;
        EnginePart = true;
        EnginePartName = part;
        EnginePartText.text = EnginePartName;
        for (int j2 = 0; j2 < EngineParts.Length; j2++)
            if (EngineParts[j2].name == EnginePartName)
                EngineParts[j2].SetActive(true);
            else
                EngineParts[j2].SetActive(false);
        for (int j2 = 0; j2 < EngineStages.Length; j2++)
            if (j2 <= PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage"))
                EngineStages[j2].SetActive(true);
            else
                EngineStages[j2].SetActive(false);
        // Price is base × (stage + 1.25) × (car index + 1) / 10, truncated. Head on car 0 at stage
        // 0 costs 120 × 1.25 × 0.1 = 15; on car 2 at stage 1 it costs 120 × 2.25 × 0.3 = 81. AddHP
        // is base × (stage + 2) × the same factor, and RemoveHP is base × (stage + 1). A name
        // matching none of the seven parts leaves the previous values.
        if (EnginePartName == "Head")
        {
            EnginePrice = ((int)(120 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 7f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 10f);
            RemoveHP = 7f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 10f);
        }
        if (EnginePartName == "Pistons")
        {
            EnginePrice = ((int)(135 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 9f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 10f);
            RemoveHP = 9f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 10f);
        }
        if (EnginePartName == "Exhaust")
        {
            EnginePrice = ((int)(105 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 5f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 10f);
            RemoveHP = 5f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 10f);
        }
        if (EnginePartName == "Intake")
        {
            EnginePrice = ((int)(120 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 4f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 10f);
            RemoveHP = 4f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 10f);
        }
        // Turbo scales its HP by (car index + 1) / 6 instead of / 10, so on car 0 its first stage
        // shows 40 × 2 / 6 ≈ 13 HP.
        if (EnginePartName == "Turbo")
        {
            EnginePrice = ((int)(220 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 40f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 6f);
            RemoveHP = 40f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 6f);
        }
        if (EnginePartName == "NOS")
        {
            EnginePrice = ((int)(200 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 30f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 10f);
            RemoveHP = 30f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 10f);
        }
        if (EnginePartName == "Intercooler")
        {
            EnginePrice = ((int)(95 * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 0.25f)) * ((NowCar + 1) / 10f)));
            AddHP = 5f * (1 + (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1)) * ((NowCar + 1) / 10f);
            RemoveHP = 5f * (1 + PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage")) * ((NowCar + 1) / 10f);
        }
        EnginePriceText.text = EnginePrice.ToString("F0") + "$";
        EngineDownGradeHP.text = RemoveHP.ToString("F0") + "HP";
        EngineUpGradeHP.text = AddHP.ToString("F0") + "HP";
        // Downgrade is offered above stage 0 and upgrade below stage 6, so through these buttons
        // stages run from 0 to 6.
        if (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") > 0)
            EngineDownGrade.SetActive(true);
        else
            EngineDownGrade.SetActive(false);
        if (PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") < 6)
            EngineUpGrade.SetActive(true);
        else
            EngineUpGrade.SetActive(false);
        // The active car from the saved "Car" key is respawned at Spawn. As in every respawn here,
        // the object named Shadow is removed with it.
        Destroy(Car);
        Destroy(GameObject.Find("Shadow"));
        Car = (GameObject)Instantiate(Cars[PlayerPrefs.GetInt("Car")], Spawn.transform.position, Spawn.transform.rotation);
    }

    /// <summary>
    /// Charges EnginePrice, raises the stage, and copies the new stage to the key without the
    /// "Stage" suffix. Calling SetEnginePart afterwards recomputes the next price and respawns the
    /// car. With too little cash nothing changes.
    /// </summary>
    public virtual void UpGrade()
    {
        if (PlayerPrefs.GetInt("Cash") >= EnginePrice)
        {
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - EnginePrice);
            PlayerPrefs.SetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage", PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") + 1);
            PlayerPrefs.SetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName, PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage"));
            SetEnginePart(EnginePartName);
        }
    }

    /// <summary>
    /// Lowers the stage by one with no refund and mirrors it the same way. It relies on
    /// SetEnginePart having hidden its button at stage 0.
    /// </summary>
    public virtual void DownGrade()
    {
        PlayerPrefs.SetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage", PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage") - 1);
        PlayerPrefs.SetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName, PlayerPrefs.GetInt(NowCar.ToString() + NowSubCar.ToString() + EnginePartName + "Stage"));
        SetEnginePart(EnginePartName);
    }

    /// <summary>
    /// Paint is previewed on the live car. If SavePaint does not store it, Back reloads the saved
    /// colours.
    /// </summary>
    public virtual void SetPaintPart(string paintpart)
    {
        Visual = false;
        Paint = true;
        Blur = false;
        HUE.GetComponent<HUE>().SetSprite(paintpart);
    }

    /// <summary>
    /// Opens the decal browser at index d, which keeps its last value between visits, and previews
    /// that decal on the car.
    /// </summary>
    public virtual void SetDecalShop()
    {
        Visual = false;
        Blur = false;
        DecalShop = true;
        Arrows.SetActive(true);
        // The picker is shown here, before Car.SetShopDecal looks it up by name.
        HUE.SetActive(true);
        Car.GetComponent<Car>().SetShopDecal(d);
    }

    /// <summary>
    /// Opens one tab by name. An unknown name changes nothing.
    /// </summary>
    public virtual void SetShop(string shopname)
    {
        if (shopname == "Visual")
        {
            Menu = false;
            Visual = true;
            Blur = true;
        }
        if (shopname == "Engine")
        {
            Menu = false;
            Engine = true;
            Blur = true;
        }
        if (shopname == "Race")
        {
            Menu = false;
            Race = true;
            Blur = true;
        }
        if (shopname == "Garage")
        {
            Menu = false;
            bf = true;
            Blur = false;
            Arrows.SetActive(true);
            // The garage button label follows whether the shown slot is the unowned one.
            // On the unowned slot the car's price is set again, as tuning may have changed Price.
            if (NowSubCar == 0)
            {
                Price = (1 + NowCar) * 1500;
                GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
                GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price + "$";
            }
            else
            {
                GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "DRIVE!";
                GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }
        // Tuning closes every other tab. For i above 0, the label reads INSTALL! when variant i of
        // tune is owned for the saved car and copy, and BUY! otherwise. After Back, i is 0, which
        // gives the free stock entry.
        if (shopname == "Tuning")
        {
            Menu = false;
            Engine = false;
            bf = false;
            Race = false;
            Visual = false;
            Tuning = true;
            Blur = false;
            Arrows.SetActive(true);
            if (i > 0)
                if (PlayerPrefs.GetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune + i.ToString()) == 1)
                    TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "INSTALL!";
                else
                    TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
            else
            {
                TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "INSTALL!";
                Price = 0;
            }
            TuningTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price.ToString() + "$";
        }
    }

    public virtual void TuningName(string str)
    {
        // Sets the part that Prev, Next, BuyNow and SetTuning work on and that their PlayerPrefs
        // keys include.
        tune = str;
    }

    public virtual void Back()
    {
        // EnginePart returns to Engine and the decal shop to Visual; only one layer closes per press.
        if (EnginePart)
        {
            EnginePart = false;
            Engine = true;
        }
        else if (DecalShop)
        {
            DecalShop = false;
            Visual = true;
            Blur = true;
            Arrows.SetActive(false);
            Car.GetComponent<Car>().ClearShopDecals();
        }
        else if (Visual || Engine || Race || bf || Tuning)
        {
            // Leaving the car browser goes back to the active car, the one Drive last saved.
            if (bf)
            {
                // NowCar returns to the saved car, and "SubCar" is rewritten because browsing
                // changed it.
                NowCar = PlayerPrefs.GetInt("Car");
                NowSubCar = ActiveSubCar;
                PlayerPrefs.SetInt("SubCar", NowSubCar);
            }
            // Tuning previews parts on the live car, and the browser other cars, so the car is
            // respawned to drop any variant or car that was not installed or driven.
            if (Tuning || bf)
            {
                Destroy(Car);
                Destroy(GameObject.Find("Shadow"));
                Car = (GameObject)Instantiate(Cars[PlayerPrefs.GetInt("Car")], Spawn.transform.position, Spawn.transform.rotation);
            }
            Visual = false;
            Engine = false;
            Race = false;
            bf = false;
            Tuning = false;
            Blur = false;
            Arrows.SetActive(false);
            tune = null;
            i = 0;
            Menu = true;
        }
        // Paint is checked after the chain, so it closes together with whatever layer the chain
        // closed. Reloading the saved colours drops an unsaved preview.
        if (Paint)
        {
            Car.GetComponent<Car>().LoadRims();
            Car.GetComponent<Car>().LoadBodyColor();
            Car.GetComponent<Car>().LoadNeon();
            Car.GetComponent<Car>().LoadGlass();
            Menu = true;
            Blur = false;
            Paint = false;
        }
    }

    /// <summary>
    /// Costs 100. The Save calls must run before Back, because the Load calls in Back would
    /// otherwise put the old colours back. Below 100 cash nothing happens.
    /// </summary>
    public virtual void SavePaint()
    {
        if (PlayerPrefs.GetInt("Cash") >= 100)
        {
            Car.GetComponent<Car>().SaveRims();
            Car.GetComponent<Car>().SaveBodyColor();
            Car.GetComponent<Car>().SaveNeon();
            Car.GetComponent<Car>().SaveGlass();
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - 100);
            Back();
        }
    }

    /// <summary>
    /// Costs 150. It stores decal d for this car through Car.SaveDecal and then leaves the decal
    /// shop; below 150 cash nothing happens.
    /// </summary>
    public virtual void BuyDecal()
    {
        if (PlayerPrefs.GetInt("Cash") >= 150)
        {
            Car.GetComponent<Car>().SaveDecal(d);
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - 150);
            Back();
        }
    }

    /// <summary>
    /// Removes decal d with no refund and leaves the shop.
    /// </summary>
    public virtual void RemoveDecal()
    {
        Car.GetComponent<Car>().RemoveDecal(d);
        Back();
    }

    /// <summary>
    /// Stores the chosen difficulty for the race scene and loads the scene named Track1.
    /// </summary>
    public virtual void GoRace(int difficult)
    {
        PlayerPrefs.SetInt("Difficult", difficult);
        Application.LoadLevel("Track1");
    }

    /// <summary>
    /// On the unowned slot it buys a new copy of NowCar for Price; on an owned copy it makes that
    /// copy active. Both paths save "Car", "SubCar" and ActiveSubCar before Back, which then
    /// respawns from them.
    /// </summary>
    public virtual void Drive()
    {
        // Limits the scan below to copy numbers 1 to 999.
        MaxMyCars = 1000;
        if (NowSubCar == 0)
        {
            if (PlayerPrefs.GetInt("Cash") >= Price)
            {
                PlayerPrefs.SetInt("Car", NowCar);
                // The loop claims the first unused copy number j, makes it the shown copy and sets
                // its colours to white. It then shrinks MaxMyCars to j, which ends the loop. For
                // example, if copies 1 and 2 are owned, copy 3 is created.
                for (int j = 1; j < MaxMyCars; j++)
                {
                    if (PlayerPrefs.GetInt(NowCar.ToString() + j.ToString()) != 1)
                    {
                        PlayerPrefs.SetInt(NowCar.ToString() + j.ToString(), 1);
                        print("Purcahsed" + j);
                        MaxMyCars = j;
                        NowSubCar = j;
                        PlayerPrefs.SetFloat(NowCar.ToString() + j.ToString() + "ColorR", 1f);
                        PlayerPrefs.SetFloat(NowCar.ToString() + j.ToString() + "ColorG", 1f);
                        PlayerPrefs.SetFloat(NowCar.ToString() + j.ToString() + "ColorB", 1f);
                        PlayerPrefs.SetFloat(NowCar.ToString() + j.ToString() + "RimsR", 1f);
                        PlayerPrefs.SetFloat(NowCar.ToString() + j.ToString() + "RimsG", 1f);
                        PlayerPrefs.SetFloat(NowCar.ToString() + j.ToString() + "RimsB", 1f);
                    }
                }
                // The bought copy becomes the active car, and Prev's scan bound is restored.
                PlayerPrefs.SetInt("SubCar", NowSubCar);
                ActiveSubCar = NowSubCar;
                MaxMyCars = int.MaxValue;
                // Cash is taken after the copy is claimed. The check above ensures it covers
                // Price.
                PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - Price);
                Back();
            }
        }
        else
        {
            PlayerPrefs.SetInt("Car", NowCar);
            PlayerPrefs.SetInt("SubCar", NowSubCar);
            ActiveSubCar = NowSubCar;
            Back();
        }
    }

    /// <summary>
    /// In the browser it steps down through copies of the shown car and, from copy 0, to the
    /// previous car. In tuning it steps i down, and in the decal shop it steps d down.
    /// </summary>
    public virtual void Prev()
    {
        if (bf)
            if (NowSubCar != 0)
            {
                if (NowSubCar > 0)
                    NowSubCar--;
                PlayerPrefs.SetInt("SubCar", NowSubCar);
                Destroy(Car);
                Destroy(GameObject.Find("Shadow"));
                Car = (GameObject)Instantiate(Cars[NowCar], Spawn.transform.position, Spawn.transform.rotation);
                // A car costs (index + 1) × 1500, so car 2 costs 4500.
                Price = (1 + NowCar) * 1500;
                if (NowSubCar == 0)
                {
                    GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
                    GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price + "$";
                }
                else
                {
                    GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "DRIVE!";
                    GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                }
            }
            else
                if (NowCar > 0)
            {
                // Counts the previous car's owned copies from 1 upward. The first gap sets
                // MaxMyCars to 0, which ends the loop, and moves NowCar back. If car 0 owns copies
                // 1 and 2, stepping back from car 1 copy 0 lands on car 0 copy 2. If it owns none,
                // NowSubCar stays 0 and BUY shows.
                for (int j = 1; j < MaxMyCars; j++)
                {
                    if (PlayerPrefs.GetInt((NowCar - 1).ToString() + j.ToString()) == 1)
                    {
                        NowSubCar++;
                        PlayerPrefs.SetInt("SubCar", NowSubCar);
                        print(j);
                    }
                    else
                    {
                        MaxMyCars = 0;
                        NowCar--;
                    }
                }
                Destroy(Car);
                Destroy(GameObject.Find("Shadow"));
                Car = (GameObject)Instantiate(Cars[NowCar], Spawn.transform.position, Spawn.transform.rotation);
                // Restores the bound that the scan just lowered.
                MaxMyCars = int.MaxValue;
                Price = (1 + NowCar) * 1500;
                if (NowSubCar == 0)
                {
                    GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
                    GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price.ToString() + "$";
                }
                else
                {
                    GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "DRIVE!";
                    GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                }
            }
        // Each part has a fixed price except the rear wing. Body parts are previewed with
        // SetPartName followed by SetTuning, and rims with SetRims alone.
        if (Tuning)
        {
            if (tune == "FrontBumper")
            {
                Price = 400;
                if (i > 0)
                {
                    i--;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "RearBumper")
            {
                Price = 400;
                if (i > 0)
                {
                    i--;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "SideSkirt")
            {
                Price = 250;
                if (i > 0)
                {
                    i--;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "RearWing")
            {
                if (i > 0)
                {
                    i--;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
                // The wing price is taken after the step so it matches the new index; index 3
                // costs 150 × 3 = 450.
                Price = 150 * i;
            }
            if (tune == "Exhaust")
            {
                Price = 200;
                if (i > 0)
                {
                    i--;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "Rims")
            {
                Price = 600;
                if (i > 0)
                {
                    i--;
                    Car.SendMessage("SetRims", i);
                }
            }
            // After the step, the label and Price are set as in SetShop("Tuning"), with stock
            // index 0 priced at 0.
            if (i > 0)
                if (PlayerPrefs.GetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune + i.ToString()) == 1)
                    TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "INSTALL!";
                else
                    TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
            else
            {
                TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "INSTALL!";
                Price = 0;
            }
            TuningTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price.ToString() + "$";
        }
        if (DecalShop)
            if (d > 0)
            {
                // The previous decal preview is cleared before the new one is set.
                d--;
                Car.GetComponent<Car>().ClearShopDecals();
                Car.GetComponent<Car>().SetShopDecal(d);
            }
    }

    /// <summary>
    /// In the browser it moves to the next owned copy of the shown car, or to copy 0 of the next
    /// car once the run of owned copies ends. On the last car with no further copy nothing happens.
    /// </summary>
    public virtual void Next()
    {
        if (bf)
            if (NowSubCar >= 0)
                if (PlayerPrefs.GetInt(NowCar.ToString() + (NowSubCar + 1).ToString()) == 1)
                {
                    NowSubCar++;
                    PlayerPrefs.SetInt("SubCar", NowSubCar);
                    Destroy(Car);
                    Destroy(GameObject.Find("Shadow"));
                    Car = (GameObject)Instantiate(Cars[NowCar], Spawn.transform.position, Spawn.transform.rotation);
                    Price = (1 + NowCar) * 1500;
                    if (NowSubCar == 0)
                    {
                        GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
                        GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price + "$";
                    }
                    else
                    {
                        GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "DRIVE!";
                        GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    }
                }
                else
                    if (NowCar < Cars.Length - 1)
                {
                    // Moving to another car always lands on its unowned slot, so the BUY label and
                    // price show.
                    NowCar++;
                    NowSubCar = 0;
                    PlayerPrefs.SetInt("SubCar", NowSubCar);
                    Destroy(Car);
                    Destroy(GameObject.Find("Shadow"));
                    Car = (GameObject)Instantiate(Cars[NowCar], Spawn.transform.position, Spawn.transform.rotation);
                    Price = (1 + NowCar) * 1500;
                    if (NowSubCar == 0)
                    {
                        GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
                        GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price + "$";
                    }
                    else
                    {
                        GarageTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "DRIVE!";
                        GarageTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    }
                }
        if (Tuning)
        {
            if (tune == "FrontBumper")
            {
                Price = 400;
                // The bumper, skirt and wing indices can reach the array length, because 0 is the
                // stock part. Exhaust and rims stop at length − 1, as their arrays hold the stock
                // entry at 0.
                if (i < Car.GetComponent<Car>().FB.Length)
                {
                    i++;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "RearBumper")
            {
                Price = 400;
                if (i < Car.GetComponent<Car>().RB.Length)
                {
                    i++;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "SideSkirt")
            {
                Price = 250;
                if (i < Car.GetComponent<Car>().SS.Length)
                {
                    i++;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "RearWing")
            {
                if (i < Car.GetComponent<Car>().RW.Length)
                {
                    i++;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
                // As in Prev, the wing price follows the index after the step.
                Price = 150 * i;
            }
            if (tune == "Exhaust")
            {
                Price = 200;
                if (i < Car.GetComponent<Car>().Exh.Length - 1)
                {
                    i++;
                    Car.SendMessage("SetPartName", tune);
                    Car.SendMessage("SetTuning", i);
                }
            }
            if (tune == "Rims")
            {
                Price = 600;
                if (i < Car.GetComponent<Car>().Rims.Length - 1)
                {
                    i++;
                    Car.SendMessage("SetRims", i);
                }
            }
            if (i > 0)
                if (PlayerPrefs.GetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune + i.ToString()) == 1)
                    TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "INSTALL!";
                else
                    TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "BUY!";
            else
            {
                TuningTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "INSTALL!";
                Price = 0;
            }
            TuningTab.transform.GetChild(0).transform.GetChild(1).GetComponent<Text>().text = Price.ToString() + "$";
        }
        // The decal index stops at the last entry of the car's Decals array.
        if (DecalShop)
            if (d < Car.GetComponent<Car>().Decals.Length - 1)
            {
                d++;
                Car.GetComponent<Car>().ClearShopDecals();
                Car.GetComponent<Car>().SetShopDecal(d);
            }
    }

    public virtual void BuyNow()
    {
        // An owned previewed variant i installs with no charge.
        if (Tuning)
            if (PlayerPrefs.GetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune + i.ToString()) == 1)
            {
                PlayerPrefs.SetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune, i);
                Back();
            }
            else
                if (PlayerPrefs.GetInt("Cash") >= Price)
            {
                // Buying marks variant i as owned for the saved car and copy, for example
                // "01FrontBumper2" = 1, and installs it as "01FrontBumper" = 2. Back then respawns
                // the active car.
                PlayerPrefs.SetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune + i, 1);
                PlayerPrefs.SetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune, i);
                PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - Price);
                Back();
            }
    }

    /// <summary>
    /// Installs variant i at once, with no ownership check and no charge. It then respawns the
    /// active car and clears tune and i before Back closes the tab.
    /// </summary>
    public virtual void SetTuning()
    {
        PlayerPrefs.SetInt(PlayerPrefs.GetInt("Car").ToString() + PlayerPrefs.GetInt("SubCar").ToString() + tune, i);
        Destroy(Car);
        Destroy(GameObject.Find("Shadow"));
        Car = (GameObject)Instantiate(Cars[PlayerPrefs.GetInt("Car")], Spawn.transform.position, Spawn.transform.rotation);
        tune = null;
        i = 0;
        Back();
    }
}
