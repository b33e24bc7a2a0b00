/*
 * Runs one 2D race car as a Unity component, either the player's or, when Bot is set, an AI
 * opponent. Start builds the car. The player car reads upgrades and cosmetics from PlayerPrefs
 * under keys made of CarID, the SubCar setting and a suffix. A bot rolls random parts and then
 * derives its power, nitrous, turbo, gears and mass from the Player-tagged car. FixedUpdate runs
 * the drivetrain, with the engine AudioSource pitch standing in for engine speed: pitch times 9000
 * is compared against MaxRpm, torque grows with pitch, and wheel torque is applied only while
 * Clutch is false. Keys, UI buttons and the bot logic drive it through the GearUp, GearDown and
 * NOS coroutines, while shop code calls the Save, Load and Set methods.
 */
using System.Collections;

using System;

/// <summary>
/// One instance per car. Bot selects the player or AI path throughout, and many Inspector values
/// are overwritten in Start.
/// </summary>
[System.Serializable]
public class Car : UnityEngine.MonoBehaviour
{
	public bool Bot;
	/// <summary>
	/// Torque ceiling that EngineTorque is scaled from. Start adds upgrades to it, and NOS raises
	/// it by NitrousPower for the length of a burn.
	/// </summary>
	public float MaxEngineTorque = 0;
	public float EngineTorque = 0;
	public float MaxRpm = 0;
	/// <summary>
	/// Scales the turbo and Boost sound volumes. Through the Boost volume it also scales the torque
	/// multiplier in FixedUpdate. At zero, no blow-off sound plays on upshifts.
	/// </summary>
	public float TurboBar = 0;
	public int RPM = 0;
	/// <summary>
	/// Body velocity magnitude times 2.5, refreshed every FixedUpdate. Update compares it with 100.
	/// </summary>
	public float Speed = 0;
	public float Time100;
	public bool StartTime100;
	public float RaceTime;
	/// <summary>
	/// One value per gear, read as Gear[g - 1]. A larger value lowers both the speed-derived target
	/// pitch and the torque reaching the wheels.
	/// </summary>
	public float[] Gear;
	/// <summary>
	/// Current gear, 1-based. GearUp stops at Gear.Length and every downshift check stops at 1, so
	/// Gear[g - 1] stays in range.
	/// </summary>
	public int g;
	/// <summary>
	/// Target pitch derived from speed and the current gear while the clutch is released.
	/// </summary>
	public float EngineSound;
	/// <summary>
	/// Seconds that Clutch stays true during an upshift, cutting drive torque for that time.
	/// </summary>
	public float ShiftTime;
	public UnityEngine.Rigidbody2D F;
	public UnityEngine.Rigidbody2D R;
	public UnityEngine.WheelJoint2D FSpring;
	public UnityEngine.WheelJoint2D RSpring;
	/// <summary>
	/// Start sets the wheel joint anchor y to minus this value before any random or saved offset is
	/// added.
	/// </summary>
	public float FSpringDist;
	public float RSpringDist;
	public UnityEngine.Sprite FNormWheel;
	public UnityEngine.Sprite FSpinWheel;
	public UnityEngine.Sprite RNormWheel;
	public UnityEngine.Sprite RSpinWheel;
	/// <summary>
	/// Share of drive torque sent to R, with F taking the rest: 0 drives only F, 1 only R, and 0.5
	/// splits evenly.
	/// </summary>
	public float DriveWheels = 0;
	/// <summary>
	/// While true, FixedUpdate applies no engine torque and pitch follows the gas button or bot
	/// revving instead. StartRace and each finished GearUp clear it.
	/// </summary>
	public bool Clutch = true;
	public UnityEngine.GameObject GearSound;
	public UnityEngine.GameObject FRadialSmoke;
	public UnityEngine.ParticleSystem FSmoke;
	public UnityEngine.GameObject RRadialSmoke;
	public UnityEngine.ParticleSystem RSmoke;
	public UnityEngine.ParticleSystem BackFire;
	/// <summary>
	/// True while a BackFireF coroutine is pending, so the main backfire check in FixedUpdate does
	/// not queue another.
	/// </summary>
	public bool Fired;
	public UnityEngine.GameObject Shadow;
	public float ShadowOffsetX;
	public float ShadowOffsetY;
	public UnityEngine.GameObject BOV;
	public UnityEngine.GameObject Turbo;
	public UnityEngine.GameObject Boost;
	/// <summary>
	/// A decal's category comes from a substring of its GameObject name. Its array index is also
	/// the number in its PlayerPrefs keys.
	/// </summary>
	public UnityEngine.GameObject[] Decals;
	public bool DecalDoor;
	public bool DecalMid;
	public bool DecalFront;
	public bool DecalBack;
	public bool DecalMidBack;
	public bool DecalMidFront;
	public bool DecalBottom;
	/// <summary>
	/// Parallel arrays indexed by Rim: Rims holds the still sprite and RimsSpin the sprite shown
	/// when spinning or above speed 20.
	/// </summary>
	public UnityEngine.Sprite[] Rims;
	public UnityEngine.Sprite[] RimsSpin;
	public int Rim;
	public UnityEngine.GameObject Windows;
	/// <summary>
	/// For the FrontBumper, RearBumper, SideSkirt and RearWing indices, 0 means no part and a value
	/// k shows element k - 1 of its array.
	/// </summary>
	public UnityEngine.GameObject[] FB;
	public UnityEngine.GameObject[] RB;
	public UnityEngine.GameObject[] SS;
	public UnityEngine.GameObject[] RW;
	public int FrontBumper;
	public int RearBumper;
	public int SideSkirt;
	public int RearWing;
	/// <summary>
	/// Exhaust indexes this array directly from 0, so there is no empty slot as with the other body
	/// parts.
	/// </summary>
	public UnityEngine.GameObject[] Exh;
	public int Exhaust;
	/// <summary>
	/// Burn length: a burn lasts NitrousLbs / 3 seconds, so 9 gives 3 s. NOS zeroes it after the
	/// burn.
	/// </summary>
	public int NitrousLbs;
	public int NitrousPower;
	/// <summary>
	/// Set when a burn starts and never cleared in this class, so each car burns nitrous at most
	/// once.
	/// </summary>
	public bool NitrousUsed;
	/// <summary>
	/// True only during a burn. FixedUpdate emits a cyan backfire particle every step while it
	/// holds.
	/// </summary>
	public bool NitrousNow;
	public UnityEngine.GameObject NOSSound;
	public bool Neon;
	/// <summary>
	/// Read from PlayerPrefs for bots only. It shifts and widens the random ranges used to derive a
	/// bot from the player.
	/// </summary>
	public int Difficult;
	/// <summary>
	/// Set by SetPartName and read by SetTuning to choose which part index partid replaces.
	/// </summary>
	public string partname;
	public int CarID;
	/// <summary>
	/// Finish is set once the car reaches x 1000. Win is set if at that moment it is at or ahead of
	/// the Bot-tagged object.
	/// </summary>
	public bool Finish;
	public bool Win;
	/// <summary>
	/// Starts at 3 in Start and drops by one for each upshift taken outside the pitch window
	/// checked in GearUp. It has no lower bound.
	/// </summary>
	public int RaceRating;
	public UnityEngine.GameObject GearUpButton;
	public UnityEngine.GameObject GearDownButton;
	public UnityEngine.GameObject GasButton;
	public UnityEngine.GameObject NOSButton;

	/// <summary>
	/// A coroutine so the bot path can wait before copying values from the player car.
	/// </summary>
	public virtual IEnumerator Start()
	{
		RaceRating = 3;
		UnityEngine.Application.targetFrameRate = 60;
		// On Track1, the player wires up its UI buttons and every car starts StartRace. In other
		// scenes StartRace never runs, so Clutch is cleared only when a GearUp finishes.
		if (UnityEngine.Application.loadedLevelName == "Track1")
		{
			if (!(Bot))
			{
				GearUpButton = UnityEngine.GameObject.Find("GearUp");
				GearDownButton = UnityEngine.GameObject.Find("GearDown");
				NOSButton = UnityEngine.GameObject.Find("NOS");
				GearUpButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GearUpCall);
				GearDownButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GearDown);
				NOSButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(NOSCall);
				GasButton = UnityEngine.GameObject.Find("Gas");
				// Rect is a struct, so the inset is copied, edited and written back. This places
				// the gas texture 200 px from the right screen edge.
				UnityEngine.Rect gasInset = GasButton.GetComponent<UnityEngine.GUITexture>().pixelInset;
				gasInset.x = (UnityEngine.Screen.width - 200);
				GasButton.GetComponent<UnityEngine.GUITexture>().pixelInset = gasInset;
			}
			// Bots run StartRace too, because it is what releases their clutch after the
			// countdown.
			StartCoroutine(StartRace());
		}
		if (!(Bot))
		{
			// Each upgrade stage is weighted (head 7, pistons 9, exhaust 5, intake 4, intercooler
			// 5), and the weighted sum is multiplied by (CarID + 1) / 10. For example, CarID 1
			// with HeadStage 2 and PistonsStage 1 gives (14 + 9) × 0.2 = 4.6 extra torque. Missing
			// keys read as 0.
			MaxEngineTorque = (MaxEngineTorque + (7f * UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "HeadStage"))) + 9f * UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "PistonsStage"))) + 5f * UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ExhaustStage"))) + 4f * UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "IntakeStage"))) + 5f * UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "IntercoolerStage")))) * ((CarID + 1) / 10f));
			// Fixed at 9 for the player, giving a 3 s burn in NOS.
			NitrousLbs = 9;
			// With no NOS stage, NitrousPower keeps its Inspector value. With one, it is 30 ×
			// stage × (CarID + 1) / 3, truncated: CarID 0 at stage 1 gives 10, and CarID 2 at
			// stage 1 gives 30.
			if (UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NOSStage"))) > 0)
			{
				NitrousPower = (int)(30 * UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NOSStage"))) * ((CarID + 1) / 3f));
			}
			// The turbo stage times 0.3 × (CarID + 1) / 20. For example, CarID 1 at stage 2 gives
			// 2 × 0.3 × 0.1 = 0.06.
			TurboBar = (UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "TurboStage"))) * (0.3f * ((CarID + 1) / 20f)));
		}
		Clutch = true;
		// Every car starts in first gear with the clutch held.
		g = 1;
		// Detached so FixedUpdate can place the shadow in world space, following the car's x on a
		// separate ground object.
		Shadow.transform.parent = null;
		// Anchors are structs, so each is copied, changed and reassigned. Both are reset from the
		// spring distances before the bot or player offset is added.
		UnityEngine.Vector2 frontAnchor = FSpring.anchor;
		frontAnchor.y = (-FSpringDist);
		FSpring.anchor = frontAnchor;
		UnityEngine.Vector2 rearAnchor = RSpring.anchor;
		rearAnchor.y = (-RSpringDist);
		RSpring.anchor = rearAnchor;
		UnityEngine.Vector3 carPosition;
		if (Bot)
		{
			// The tag is what the player's FixedUpdate looks up to decide Win. Bots get layer 9
			// and z 5, and the player gets layer 8 and z -1.
			gameObject.tag = "Bot";
			carPosition = transform.position;
			carPosition.z = 5;
			transform.position = carPosition;
			gameObject.layer = 9;
			F.gameObject.layer = 9;
			R.gameObject.layer = 9;
			// Gives the bot's engine and turbo sounds a smaller minimum distance than their other
			// settings.
			GetComponent<UnityEngine.AudioSource>().minDistance = 2;
			Boost.GetComponent<UnityEngine.AudioSource>().minDistance = 2;
			Turbo.GetComponent<UnityEngine.AudioSource>().minDistance = 2;
			BOV.GetComponent<UnityEngine.AudioSource>().minDistance = 3;
			Difficult = UnityEngine.PlayerPrefs.GetInt("Difficult");
			frontAnchor = FSpring.anchor;
			// The float overload of Random.Range includes both ends, so each bot's suspension sits
			// 0 to 0.1 higher.
			frontAnchor.y = (frontAnchor.y + UnityEngine.Random.Range(0, 0.1f));
			FSpring.anchor = frontAnchor;
			rearAnchor = RSpring.anchor;
			rearAnchor.y = (rearAnchor.y + UnityEngine.Random.Range(0, 0.1f));
			RSpring.anchor = rearAnchor;
			// The int overload excludes its maximum, so this is a 1-in-2 chance of a neon glow in
			// a random opaque colour.
			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				Neon = true;
				Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
			}
			// Rim and Exhaust fall in 0..Length - 1. The body part indices fall in 0..Length,
			// where 0 means that part is left off.
			Rim = UnityEngine.Random.Range(0, Rims.Length);
			FrontBumper = UnityEngine.Random.Range(0, (FB.Length + 1));
			RearBumper = UnityEngine.Random.Range(0, (RB.Length + 1));
			SideSkirt = UnityEngine.Random.Range(0, (SS.Length + 1));
			RearWing = UnityEngine.Random.Range(0, (RW.Length + 1));
			Exhaust = UnityEngine.Random.Range(0, Exh.Length);
			int decalIndex = 0;
			// Each decal whose name matches a category gets a 1-in-5 chance, and the flags allow
			// at most one decal per category. Names with MBack or MFront also contain Back or
			// Front, so such a decal can fill either category. If Decals is empty, this loop never
			// runs and none of the colours or parts inside it are applied.
			while(decalIndex < Decals.Length)
			{
				if (((Decals[decalIndex]).name).Contains("Door") && !DecalDoor && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalDoor = true;
				}
				if (((Decals[decalIndex]).name).Contains("Mid") && !DecalMid && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalMid = true;
				}
				if (((Decals[decalIndex]).name).Contains("Front") && !DecalFront && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalFront = true;
				}
				if (((Decals[decalIndex]).name).Contains("Back") && !DecalBack && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalBack = true;
				}
				if (((Decals[decalIndex]).name).Contains("Bottom") && !DecalBottom && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalBottom = true;
				}
				if (((Decals[decalIndex]).name).Contains("MBack") && !DecalMidBack && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalMidBack = true;
				}
				if (((Decals[decalIndex]).name).Contains("MFront") && !DecalMidFront && UnityEngine.Random.Range(0, 5) == 1)
				{
					Decals[decalIndex].SetActive(true);
					Decals[decalIndex].GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
					DecalMidFront = true;
				}
				// These colours are re-rolled on every pass, so the body, wheels and windows keep
				// the colours from the last pass.
				GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
				F.GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
				R.GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
				Windows.GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
				// Body parts take the current body colour. The rear wing and exhaust are only
				// switched on, not tinted.
				if (FrontBumper - 1 >= 0 && FB[FrontBumper - 1] != null)
				{
					FB[FrontBumper - 1].SetActive(true);
					FB[FrontBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
				}
				if (RearBumper - 1 >= 0 && RB[RearBumper - 1] != null)
				{
					RB[RearBumper - 1].SetActive(true);
					RB[RearBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
				}
				if (SideSkirt - 1 >= 0 && SS[SideSkirt - 1] != null)
				{
					SS[SideSkirt - 1].SetActive(true);
					SS[SideSkirt - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
				}
				if (RearWing - 1 >= 0 && RW[RearWing - 1] != null)
				{
					RW[RearWing - 1].SetActive(true);
				}
				if (Exh[Exhaust] != null)
				{
					Exh[Exhaust].SetActive(true);
				}
				
				decalIndex++;
			}
			
			// After 0.1 s the player car's Start has already run past its upgrade step, so the
			// values copied below include its upgrades.
			yield return new UnityEngine.WaitForSeconds(0.1f);
			// The int overload of Random.Range excludes its maximum and the bounds use integer
			// division. With Difficult 0 the bot gets 20 to 50 less torque than the player, and
			// with Difficult 1 it gets 10 to 25 less.
			MaxEngineTorque = (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().MaxEngineTorque + UnityEngine.Random.Range((-50 / (1 + Difficult)), (-20 / (1 + Difficult))));
			if (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().NitrousLbs < 10)
			{
				// The offset lies in [-5, 5 × (1 + Difficult / 2)) using integer division. For
				// example, Difficult 2 gives -5..9. The result is clamped so it never drops below
				// 0.
				NitrousLbs = ((int)UnityEngine.Mathf.Clamp((UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().NitrousLbs + UnityEngine.Random.Range(-5, (5 * (1 + (Difficult / 2))))), 0, UnityEngine.Mathf.Infinity));
			}
			else
			{
				NitrousLbs = ((int)UnityEngine.Mathf.Clamp((UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().NitrousLbs + UnityEngine.Random.Range(-5, (5 * (1 + (Difficult / 2))))), 0, UnityEngine.Mathf.Infinity));
			}
			// Nitrous power is derived only when the bot has nitrous to burn. With Difficult 0 and
			// a player power below 20, Range(0, 0) returns 0 and the bot copies the player's
			// power.
			if (NitrousLbs > 0)
			{
				if (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().NitrousPower < 20)
				{
					NitrousPower = ((int)UnityEngine.Mathf.Clamp((UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().NitrousPower + UnityEngine.Random.Range((-20 * Difficult), (10 * Difficult))), 0, UnityEngine.Mathf.Infinity));
				}
				else
				{
					NitrousPower = ((int)UnityEngine.Mathf.Clamp((UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().NitrousPower + UnityEngine.Random.Range(-30, (10 * Difficult))), 0, UnityEngine.Mathf.Infinity));
				}
			}
			// Stats for a bot that is not stronger than the player: its turbo may rise slightly,
			// each gear value moves by -10..9, and its mass moves by a Difficult-scaled range. For
			// example, Difficult 1 gives -6..1 kg.
			if (!(MaxEngineTorque > UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().MaxEngineTorque))
			{
				if (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().TurboBar > 0)
				{
					TurboBar = (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().TurboBar + UnityEngine.Random.Range(-0.02f, (0.01f * Difficult)));
				}
				for(int i = 0; i < Gear.Length; i++)
				{
					// Because g indexes this array, shifting Gear values changes both the bot's
					// target pitch and its wheel torque in every gear.
					Gear[i] = (Gear[i] + UnityEngine.Random.Range(-10, 10));
				}
				
				GetComponent<UnityEngine.Rigidbody2D>().mass = (UnityEngine.GameObject.FindGameObjectWithTag("Player").rigidbody2D.mass + UnityEngine.Random.Range((-2 * (1 + Difficult * 2)), (1 * (1 + Difficult))));
			}
			else
			{
				if (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().TurboBar > 0)
				{
					// Stats for a bot stronger than the player: its turbo is lowered, its gear
					// values only grow, and it is made heavier than the player.
					TurboBar = (UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().TurboBar + UnityEngine.Random.Range(-0.05f, (-0.04f / (1 + Difficult))));
				}
				for(int i = 0; i < Gear.Length; i++)
				{
					Gear[i] = (Gear[i] + UnityEngine.Random.Range(0, 10));
				}
				GetComponent<UnityEngine.Rigidbody2D>().mass = (UnityEngine.GameObject.FindGameObjectWithTag("Player").rigidbody2D.mass + UnityEngine.Random.Range(5, (10 / (1 + Difficult))));
			}
		}
		else
		{
			// The player car keeps z -1 and layer 8, then restores its saved colours and decals
			// before reading part indices.
			carPosition = transform.position;
			carPosition.z = (-1);
			transform.position = carPosition;
			gameObject.layer = 8;
			F.gameObject.layer = 8;
			R.gameObject.layer = 8;
			LoadRims();
			LoadBodyColor();
			LoadNeon();
			LoadGlass();
			LoadDecals();
			// Saved part indices default to 0 when no key exists, which means no bumpers, skirt or
			// wing and the first rim and exhaust.
			Rim = UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Rims")));
			FrontBumper = UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "FrontBumper")));
			RearBumper = UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RearBumper")));
			SideSkirt = UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "SideSkirt")));
			RearWing = UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RearWing")));
			Exhaust = UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Exhaust")));
			frontAnchor = FSpring.anchor;
			// GetInt returns whole numbers, so saved spring offsets move the anchor in whole
			// units.
			frontAnchor.y = (frontAnchor.y + UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "FSpring"))));
			FSpring.anchor = frontAnchor;
			rearAnchor = RSpring.anchor;
			rearAnchor.y = (rearAnchor.y + UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RSpring"))));
			RSpring.anchor = rearAnchor;
			if (FrontBumper - 1 >= 0 && FB[FrontBumper - 1] != null)
			{
				FB[FrontBumper - 1].SetActive(true);
				FB[FrontBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
			}
			if (RearBumper - 1 >= 0 && RB[RearBumper - 1] != null)
			{
				RB[RearBumper - 1].SetActive(true);
				RB[RearBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
			}
			if (SideSkirt - 1 >= 0 && SS[SideSkirt - 1] != null)
			{
				SS[SideSkirt - 1].SetActive(true);
				SS[SideSkirt - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
			}
			if (RearWing - 1 >= 0 && RW[RearWing - 1] != null)
			{
				RW[RearWing - 1].SetActive(true);
			}
			if (Exh[Exhaust] != null)
			{
				Exh[Exhaust].SetActive(true);
			}
		}
		// Each fitted part lowers drag by (index + 1) / 1000, and this runs for bots and players
		// alike. For example, RearWing 2 with the other three at 0 lowers drag by 0.003 + 3 ×
		// 0.001 = 0.006.
		GetComponent<UnityEngine.Rigidbody2D>().drag = (GetComponent<UnityEngine.Rigidbody2D>().drag - ((RearWing + 1) / 1000f));
		GetComponent<UnityEngine.Rigidbody2D>().drag = (GetComponent<UnityEngine.Rigidbody2D>().drag - ((FrontBumper + 1) / 1000f));
		GetComponent<UnityEngine.Rigidbody2D>().drag = (GetComponent<UnityEngine.Rigidbody2D>().drag - ((RearBumper + 1) / 1000f));
		GetComponent<UnityEngine.Rigidbody2D>().drag = (GetComponent<UnityEngine.Rigidbody2D>().drag - ((SideSkirt + 1) / 1000f));
		// Player cars show neon only if Neon was already set in the Inspector, while bots may have
		// set it above.
		if (Neon)
		{
			Shadow.transform.GetChild(0).gameObject.SetActive(true);
		}
		yield break;
	}

	public virtual void SetShopDecal(int decal)
	{
		// Shows the decal and assigns its SpriteRenderer to the OutputSpriteRender field of the
		// HUE component on the object named HUE. Nothing is saved until SaveDecal.
		Decals[decal].SetActive(true);
		(UnityEngine.GameObject.Find("HUE").GetComponent<HUE>()).OutputSpriteRender = Decals[decal].GetComponent<UnityEngine.SpriteRenderer>();
	}

	public virtual void SaveDecal(int decal)
	{
		// Stores a flag of 1 plus the decal's RGB under keys ending in Decal, the index, and
		// ColorR, ColorG or ColorB. Alpha is not stored.
		UnityEngine.PlayerPrefs.SetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()), 1);
		UnityEngine.PlayerPrefs.SetFloat(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()) + "ColorR")), Decals[decal].GetComponent<UnityEngine.SpriteRenderer>().color.r);
		UnityEngine.PlayerPrefs.SetFloat(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()) + "ColorG")), Decals[decal].GetComponent<UnityEngine.SpriteRenderer>().color.g);
		UnityEngine.PlayerPrefs.SetFloat(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()) + "ColorB")), Decals[decal].GetComponent<UnityEngine.SpriteRenderer>().color.b);
	}

	public virtual void RemoveDecal(int decal)
	{
		// Deletes the same four keys SaveDecal writes, so LoadDecals and ClearShopDecals then
		// treat the decal as absent.
		UnityEngine.PlayerPrefs.DeleteKey(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()));
		UnityEngine.PlayerPrefs.DeleteKey(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()) + "ColorR")));
		UnityEngine.PlayerPrefs.DeleteKey(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()) + "ColorG")));
		UnityEngine.PlayerPrefs.DeleteKey(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (decal).ToString()) + "ColorB")));
	}

	public virtual void ClearShopDecals()
	{
		// Hides every decal without a saved flag, so previewed but unsaved decals disappear while
		// saved ones stay visible.
		for(int i = 0; i < Decals.Length; i++)
		{
			if (UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (i).ToString())) != 1)
			{
				Decals[i].SetActive(false);
			}
		}
	}

	public virtual void LoadDecals()
	{
		// Shows each flagged decal with its saved RGB and hides every other decal. The colour
		// struct is rewritten one channel at a time, so the sprite's alpha is kept.
		for(int i = 0; i < Decals.Length; i++)
		{
			if (UnityEngine.PlayerPrefs.GetInt(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (i).ToString())) == 1)
			{
				Decals[i].SetActive(true);
				UnityEngine.Color decalColor = Decals[i].GetComponent<UnityEngine.SpriteRenderer>().color;
				decalColor.r = UnityEngine.PlayerPrefs.GetFloat(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (i).ToString()) + "ColorR")));
				Decals[i].GetComponent<UnityEngine.SpriteRenderer>().color = decalColor;
				decalColor = Decals[i].GetComponent<UnityEngine.SpriteRenderer>().color;
				decalColor.g = UnityEngine.PlayerPrefs.GetFloat(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (i).ToString()) + "ColorG")));
				Decals[i].GetComponent<UnityEngine.SpriteRenderer>().color = decalColor;
				decalColor = Decals[i].GetComponent<UnityEngine.SpriteRenderer>().color;
				decalColor.b = UnityEngine.PlayerPrefs.GetFloat(((((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "Decal") + (i).ToString()) + "ColorB")));
				Decals[i].GetComponent<UnityEngine.SpriteRenderer>().color = decalColor;
			}
			else
			{
				Decals[i].SetActive(false);
			}
			
		}
	}

	public virtual IEnumerator StartRace()
	{
		// During the 3 s countdown the player's gas texture is moved to x 0 and both gear buttons
		// are hidden.
		if (!(Bot))
		{
			UnityEngine.Vector3 gasPosition = GasButton.transform.position;
			gasPosition.x = 0;
			GasButton.transform.position = gasPosition;
			GearUpButton.SetActive(false);
			GearDownButton.SetActive(false);
		}
		yield return new UnityEngine.WaitForSeconds(3);
		// Releasing the clutch here lets FixedUpdate apply engine torque for the first time, and
		// it starts both race timers.
		Clutch = false;
		StartTime100 = true;
		if (!(Bot))
		{
			UnityEngine.Vector3 gasPosition = GasButton.transform.position;
			gasPosition.x = 100;
			GasButton.transform.position = gasPosition;
			// The gear buttons come back one second after the start.
			yield return new UnityEngine.WaitForSeconds(1);
			GearUpButton.SetActive(true);
			GearDownButton.SetActive(true);
		}
		yield break;
	}

	public virtual void NOSCall()
	{
		// Wrapper with a void signature so the UI Button listener can start the coroutine.
		StartCoroutine(NOS());
	}

	public virtual IEnumerator NOS()
	{
		// NitrousUsed is set as the burn starts, so a second call during a burn does nothing.
		if (NitrousPower > 0 && !NitrousUsed)
		{
			NitrousNow = true;
			NitrousUsed = true;
			NOSSound.GetComponent<UnityEngine.AudioSource>().Play();
			// Torque is raised for NitrousLbs / 3 seconds and then lowered by the same amount. Any
			// other change to MaxEngineTorque during the burn therefore carries through.
			MaxEngineTorque = (MaxEngineTorque + NitrousPower);
			yield return new UnityEngine.WaitForSeconds((NitrousLbs / 3f));
			MaxEngineTorque = (MaxEngineTorque - NitrousPower);
			// Zeroing NitrousLbs ends the burn. The NitrousUsed check above stops any further
			// burns.
			NitrousLbs = 0;
			NOSSound.GetComponent<UnityEngine.AudioSource>().Stop();
			NitrousNow = false;
		}
		yield break;
	}

	public virtual void GearDown()
	{
		// Downshifts stop at first gear and happen instantly, without the clutch delay an upshift
		// has.
		if (g > 1)
		{
			GearSound.GetComponent<UnityEngine.AudioSource>().Play();
			g--;
		}
	}

	public virtual void GearUpCall()
	{
		// Void wrapper for the UI Button listener, as with NOSCall.
		StartCoroutine(GearUp());
	}

	public virtual IEnumerator GearUp()
	{
		// In top gear the call does nothing.
		if (g < Gear.Length)
		{
			Clutch = true;
			g++;
			// A shift costs one RaceRating point unless pitch × 9000 lies in [MaxRpm - 300, MaxRpm
			// - 50]. For example, with MaxRpm 7000 only 6700 to 6950 is free of penalty.
			if ((GetComponent<UnityEngine.AudioSource>().pitch * 9000) < (MaxRpm - 300) || !((GetComponent<UnityEngine.AudioSource>().pitch * 9000) <= (MaxRpm - 50)))
			{
				RaceRating--;
			}
			GearSound.GetComponent<UnityEngine.AudioSource>().Play();
			// The blow-off sound plays only on a turbo car shifting above MaxRpm / 9000 - 0.7
			// pitch, with volume rising with pitch.
			if (GetComponent<UnityEngine.AudioSource>().pitch > (MaxRpm / 9000 - 0.7f) && TurboBar > 0)
			{
				BOV.GetComponent<UnityEngine.AudioSource>().volume = (GetComponent<UnityEngine.AudioSource>().pitch - 0.1f);
				BOV.GetComponent<UnityEngine.AudioSource>().Play();
			}
			// Lerping 10% toward pitch - 0.3 lowers pitch by exactly 0.03 at the moment of the
			// shift.
			GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,(GetComponent<UnityEngine.AudioSource>().pitch - 0.3f),0.1f);
			yield return new UnityEngine.WaitForSeconds(ShiftTime);
			// Drive torque resumes after ShiftTime seconds, because FixedUpdate checks Clutch.
			Clutch = false;
		}
		yield break;
	}

	public virtual void Update()
	{
		// All input and timing here apply to the player car only. The bot shifts from FixedUpdate
		// instead.
		if (!(Bot))
		{
			// Time100 keeps counting while Speed is 100 or less, so it measures the time to pass
			// 100; braking after the finish does not restart it.
			if (StartTime100 && Speed <= 100 && !(Finish))
			{
				Time100 += UnityEngine.Time.deltaTime;
			}
			if (StartTime100 && !(Finish))
			{
				// RaceTime starts when StartRace releases the clutch and stops when FixedUpdate
				// sets Finish.
				RaceTime += UnityEngine.Time.deltaTime;
			}
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.N))
			{
				StartCoroutine(NOS());
			}
			if (!(Finish))
			{
				// Keyboard shifting stops after the finish, where FixedUpdate takes over
				// downshifting.
				if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.A))
				{
					StartCoroutine(GearUp());
				}
				if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Z) && g > 1)
				{
					GearSound.GetComponent<UnityEngine.AudioSource>().Play();
					g--;
				}
			}
			if (!(GasButton == null))
			{
				// The gas texture's colour acts as the throttle. A stationary touch over it drifts
				// the colour 10% per frame toward white, and any other touch drifts it toward
				// grey. FixedUpdate reads its red channel as the throttle amount.
				foreach(UnityEngine.Touch touch in UnityEngine.Input.touches)
				{
					if (touch.phase == UnityEngine.TouchPhase.Stationary && GasButton.GetComponent<UnityEngine.GUITexture>().HitTest(touch.position))
					{
						GasButton.GetComponent<UnityEngine.GUITexture>().color = UnityEngine.Color.Lerp(GasButton.GetComponent<UnityEngine.GUITexture>().color, UnityEngine.Color.white, 0.1f);
					}
					else
					{
						GasButton.GetComponent<UnityEngine.GUITexture>().color = UnityEngine.Color.Lerp(GasButton.GetComponent<UnityEngine.GUITexture>().color, UnityEngine.Color.gray, 0.1f);
					}
				}
				// With no touches, the throttle colour also drifts back toward grey.
				if (UnityEngine.Input.touchCount < 1)
				{
					GasButton.GetComponent<UnityEngine.GUITexture>().color = UnityEngine.Color.Lerp(GasButton.GetComponent<UnityEngine.GUITexture>().color, UnityEngine.Color.gray, 0.1f);
				}
			}
		}
	}

	public virtual IEnumerator BackFireF()
	{
		// Fired stays true for a random 0.01 to 1 s before the single white particle and sound,
		// limiting how often the main backfire check fires.
		Fired = true;
		yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(0.01f, 1f));
		BackFire.startColor = UnityEngine.Color.white;
		BackFire.Emit(1);
		BackFire.GetComponent<UnityEngine.AudioSource>().Play();
		Fired = false;
		yield break;
	}

	public virtual void SetPartName(string partName)
	{
		// Stored for the next SetTuning call, which compares it against five exact part names.
		partname = partName;
	}

	public virtual void SaveNeon()
	{
		// Neon RGB is read from the shadow's first child, the same renderer LoadNeon and Start
		// colour.
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NeonR")), Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color.r);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NeonG")), Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color.g);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NeonB")), Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color.b);
	}

	public virtual void SaveGlass()
	{
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "GlassR")), Windows.GetComponent<UnityEngine.SpriteRenderer>().color.r);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "GlassG")), Windows.GetComponent<UnityEngine.SpriteRenderer>().color.g);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "GlassB")), Windows.GetComponent<UnityEngine.SpriteRenderer>().color.b);
	}

	public virtual void SaveRims()
	{
		// Rim colour is saved from F only. LoadRims applies it to both wheels.
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsR")), F.GetComponent<UnityEngine.SpriteRenderer>().color.r);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsG")), F.GetComponent<UnityEngine.SpriteRenderer>().color.g);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsB")), F.GetComponent<UnityEngine.SpriteRenderer>().color.b);
	}

	public virtual void LoadRims()
	{
		// Both wheels get the saved RGB with alpha 1. With no saved keys, GetFloat returns 0 and
		// the wheels turn black.
		F.GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsR"))), UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsG"))), UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsB"))), 1);
		R.GetComponent<UnityEngine.SpriteRenderer>().color = new UnityEngine.Color(UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsR"))), UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsG"))), UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "RimsB"))), 1);
	}

	public virtual void LoadBodyColor()
	{
		// Each channel is written back separately into a copy of the current colour, keeping the
		// sprite's alpha. Missing keys give 0 for that channel.
		UnityEngine.Color bodyColor = GetComponent<UnityEngine.SpriteRenderer>().color;
		bodyColor.r = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ColorR")));
		GetComponent<UnityEngine.SpriteRenderer>().color = bodyColor;
		bodyColor = GetComponent<UnityEngine.SpriteRenderer>().color;
		bodyColor.g = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ColorG")));
		GetComponent<UnityEngine.SpriteRenderer>().color = bodyColor;
		bodyColor = GetComponent<UnityEngine.SpriteRenderer>().color;
		bodyColor.b = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ColorB")));
		GetComponent<UnityEngine.SpriteRenderer>().color = bodyColor;
	}

	public virtual void LoadNeon()
	{
		// Restores the colour even when the neon child stays hidden. Start shows it only if Neon
		// is set.
		UnityEngine.Color neonColor = Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color;
		neonColor.r = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NeonR")));
		Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color = neonColor;
		neonColor = Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color;
		neonColor.g = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NeonG")));
		Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color = neonColor;
		neonColor = Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color;
		neonColor.b = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "NeonB")));
		Shadow.transform.GetChild(0).GetComponent<UnityEngine.SpriteRenderer>().color = neonColor;
	}

	public virtual void LoadGlass()
	{
		// Same channel-by-channel restore as the body colour, applied to the window renderer.
		UnityEngine.Color glassColor = Windows.GetComponent<UnityEngine.SpriteRenderer>().color;
		glassColor.r = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "GlassR")));
		Windows.GetComponent<UnityEngine.SpriteRenderer>().color = glassColor;
		glassColor = Windows.GetComponent<UnityEngine.SpriteRenderer>().color;
		glassColor.g = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "GlassG")));
		Windows.GetComponent<UnityEngine.SpriteRenderer>().color = glassColor;
		glassColor = Windows.GetComponent<UnityEngine.SpriteRenderer>().color;
		glassColor.b = UnityEngine.PlayerPrefs.GetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "GlassB")));
		Windows.GetComponent<UnityEngine.SpriteRenderer>().color = glassColor;
	}

	public virtual void SaveBodyColor()
	{
		// Only RGB is stored. LoadBodyColor keeps whatever alpha the sprite already has.
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ColorR")), GetComponent<UnityEngine.SpriteRenderer>().color.r);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ColorG")), GetComponent<UnityEngine.SpriteRenderer>().color.g);
		UnityEngine.PlayerPrefs.SetFloat(((((CarID).ToString() + (UnityEngine.PlayerPrefs.GetInt("SubCar")).ToString()) + "ColorB")), GetComponent<UnityEngine.SpriteRenderer>().color.b);
	}

	public virtual void SetColor()
	{
		// Copies the current body colour onto the fitted bumpers and side skirt so they match
		// after a repaint. The wing and exhaust are left untouched.
		if (FrontBumper - 1 >= 0 && FB[FrontBumper - 1] != null)
		{
			FB[FrontBumper - 1].SetActive(true);
			FB[FrontBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
		}
		if (RearBumper - 1 >= 0 && RB[RearBumper - 1] != null)
		{
			RB[RearBumper - 1].SetActive(true);
			RB[RearBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
		}
		if (SideSkirt - 1 >= 0 && SS[SideSkirt - 1] != null)
		{
			SS[SideSkirt - 1].SetActive(true);
			SS[SideSkirt - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
		}
	}

	public virtual void SetTuning(int partid)
	{
		// Every part is hidden first, so switching a slot never leaves the previous choice
		// visible.
		int frontIndex = 0;
		while(frontIndex < FB.Length)
		{
			FB[frontIndex].SetActive(false);
			frontIndex++;
		}
		int rearIndex = 0;
		while(rearIndex < RB.Length)
		{
			RB[rearIndex].SetActive(false);
			rearIndex++;
		}
		int skirtIndex = 0;
		while(skirtIndex < SS.Length)
		{
			SS[skirtIndex].SetActive(false);
			skirtIndex++;
		}
		int wingIndex = 0;
		while(wingIndex < RW.Length)
		{
			RW[wingIndex].SetActive(false);
			wingIndex++;
		}
		int exhaustIndex = 0;
		while(exhaustIndex < Exh.Length)
		{
			Exh[exhaustIndex].SetActive(false);
			exhaustIndex++;
		}
		// An unrecognised partname changes no index and simply re-shows the current parts.
		if (partname == "FrontBumper")
		{
			FrontBumper = partid;
		}
		if (partname == "RearBumper")
		{
			RearBumper = partid;
		}
		if (partname == "SideSkirt")
		{
			SideSkirt = partid;
		}
		if (partname == "RearWing")
		{
			RearWing = partid;
		}
		if (partname == "Exhaust")
		{
			Exhaust = partid;
		}
		// Same display rule as Start: index 0 means none, and k shows element k - 1 tinted with
		// the body colour.
		if (FrontBumper - 1 >= 0 && FB[FrontBumper - 1] != null)
		{
			FB[FrontBumper - 1].SetActive(true);
			FB[FrontBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
		}
		if (RearBumper - 1 >= 0 && RB[RearBumper - 1] != null)
		{
			RB[RearBumper - 1].SetActive(true);
			RB[RearBumper - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
		}
		if (SideSkirt - 1 >= 0 && SS[SideSkirt - 1] != null)
		{
			SS[SideSkirt - 1].SetActive(true);
			SS[SideSkirt - 1].GetComponent<UnityEngine.SpriteRenderer>().color = GetComponent<UnityEngine.SpriteRenderer>().color;
		}
		if (RearWing - 1 >= 0 && RW[RearWing - 1] != null)
		{
			RW[RearWing - 1].SetActive(true);
		}
		if (Exh[Exhaust] != null)
		{
			Exh[Exhaust].SetActive(true);
		}
	}

	public virtual void SetRims(int rim)
	{
		// Only stores the index. FixedUpdate swaps the wheel sprites from Rims or RimsSpin every
		// step.
		Rim = rim;
	}

	public virtual void FixedUpdate()
	{
		if (!(Finish))
		{
			// The finish line is at x 1000. Win is decided once, by comparing against the
			// Bot-tagged object at the moment of crossing.
			if ((transform.position).x >= 1000)
			{
				if ((transform.position).x >= UnityEngine.GameObject.FindGameObjectWithTag("Bot").transform.position.x)
				{
					Win = true;
				}
				Finish = true;
			}
		}
		if (NitrousNow)
		{
			BackFire.startColor = UnityEngine.Color.cyan;
			BackFire.Emit(1);
		}
		// A wheel counts as spinning when -angularVelocity divided by body speed exceeds 400 and
		// the clutch is released. At a standstill, any forward wheel turn divides by zero and also
		// counts. Smoke, screech volume and the spin sprite follow.
		if (!((-F.angularVelocity / GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude) <= 400) && !Clutch)
		{
			UnityEngine.Vector3 frontSmokePosition = FRadialSmoke.transform.position;
			frontSmokePosition.y = F.transform.position.y;
			FRadialSmoke.transform.position = frontSmokePosition;
			frontSmokePosition = FRadialSmoke.transform.position;
			frontSmokePosition.x = F.transform.position.x;
			FRadialSmoke.transform.position = frontSmokePosition;
			FRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color = UnityEngine.Color.Lerp(FRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color, UnityEngine.Color.white, 0.1f);
			FRadialSmoke.transform.Rotate(0, 0, -100);
			FSmoke.Emit(1);
			FSmoke.GetComponent<UnityEngine.AudioSource>().volume = UnityEngine.Mathf.Lerp(FSmoke.GetComponent<UnityEngine.AudioSource>().volume,1,0.1f);
			F.GetComponent<UnityEngine.SpriteRenderer>().sprite = RimsSpin[Rim];
		}
		else
		{
			// When not spinning, the screech fades and the smoke clears 10% per step. The spin
			// sprite still shows above speed 20.
			FSmoke.GetComponent<UnityEngine.AudioSource>().volume = UnityEngine.Mathf.Lerp(FSmoke.GetComponent<UnityEngine.AudioSource>().volume,0,0.1f);
			FRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color = UnityEngine.Color.Lerp(FRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color, UnityEngine.Color.clear, 0.1f);
			if (!(GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude > 20))
			{
				F.GetComponent<UnityEngine.SpriteRenderer>().sprite = Rims[Rim];
			}
			else
			{
				F.GetComponent<UnityEngine.SpriteRenderer>().sprite = RimsSpin[Rim];
			}
		}
		if (!((-R.angularVelocity / GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude) <= 400) && !Clutch)
		{
			UnityEngine.Vector3 rearSmokePosition = RRadialSmoke.transform.position;
			rearSmokePosition.y = R.transform.position.y;
			RRadialSmoke.transform.position = rearSmokePosition;
			rearSmokePosition = RRadialSmoke.transform.position;
			rearSmokePosition.x = R.transform.position.x;
			RRadialSmoke.transform.position = rearSmokePosition;
			RRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color = UnityEngine.Color.Lerp(RRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color, UnityEngine.Color.white, 0.1f);
			RRadialSmoke.transform.Rotate(0, 0, -100);
			RSmoke.Emit(1);
			RSmoke.GetComponent<UnityEngine.AudioSource>().volume = UnityEngine.Mathf.Lerp(RSmoke.GetComponent<UnityEngine.AudioSource>().volume,1,0.1f);
			R.GetComponent<UnityEngine.SpriteRenderer>().sprite = RimsSpin[Rim];
		}
		else
		{
			RSmoke.GetComponent<UnityEngine.AudioSource>().volume = UnityEngine.Mathf.Lerp(RSmoke.GetComponent<UnityEngine.AudioSource>().volume,0,0.1f);
			RRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color = UnityEngine.Color.Lerp(RRadialSmoke.GetComponent<UnityEngine.SpriteRenderer>().color, UnityEngine.Color.clear, 0.1f);
			if (!(GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude > 20))
			{
				R.GetComponent<UnityEngine.SpriteRenderer>().sprite = Rims[Rim];
			}
			else
			{
				R.GetComponent<UnityEngine.SpriteRenderer>().sprite = RimsSpin[Rim];
			}
		}
		Speed = GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude * 2.5f;
		if (!(Bot))
		{
			// The player's shadow leads the car by Speed / 150 on x and sits 0.5 above the
			// PlayerGround object.
			Shadow.transform.position = new UnityEngine.Vector3(transform.position.x + ShadowOffsetX + Speed / 150, UnityEngine.GameObject.Find("PlayerGround").transform.position.y + 0.5f, 3);
		}
		// Near the rev limit (within 0.1 pitch of MaxRpm / 9000) backfire is triggered. While
		// Boost is audible, there is also a 1-in-2 chance each step of an extra backfire that
		// ignores Fired.
		if ((GetComponent<UnityEngine.AudioSource>().pitch > (MaxRpm / 9000 - 0.1f)))
		{
			if (!(Fired))
			{
				StartCoroutine(BackFireF());
			}
			if ((Boost.GetComponent<UnityEngine.AudioSource>().volume > 0) && UnityEngine.Random.Range(0, 2) > 0)
			{
				StartCoroutine(BackFireF());
			}
		}
		if (!(Finish))
		{
			// Torque scales with pitch and is multiplied by 1 + 4 × Boost volume, then clamped to
			// 0..MaxEngineTorque × that multiplier. For example, pitch 0.5 with MaxEngineTorque
			// 100 and no boost gives 51.
			EngineTorque = UnityEngine.Mathf.Clamp(((0.01f + GetComponent<UnityEngine.AudioSource>().pitch) * MaxEngineTorque * (1 + Boost.GetComponent<UnityEngine.AudioSource>().volume * 4)), 0, (MaxEngineTorque * (1 + Boost.GetComponent<UnityEngine.AudioSource>().volume * 4)));
		}
		else
		{
			if (Bot)
			{
				GetComponent<UnityEngine.AudioSource>().volume = 0.6f;
				if (GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude >= 2)
				{
					// After the finish, -400 torque is applied down to speed 2, and then torque
					// stops.
					EngineTorque = -400;
				}
				else
				{
					EngineTorque = 0;
				}
			}
			else
			{
				GetComponent<UnityEngine.AudioSource>().volume = 0.6f;
				// After the finish the player car downshifts itself each step while pitch × 9000
				// is at or below half of MaxRpm.
				if (!((GetComponent<UnityEngine.AudioSource>().pitch * 9000) > (MaxRpm / 2)) && g > 1)
				{
					GearSound.GetComponent<UnityEngine.AudioSource>().Play();
					g--;
				}
				if (GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude >= 2)
				{
					EngineTorque = -400;
				}
				else
				{
					EngineTorque = 0;
				}
			}
		}
		// The turbo whine scales with pitch above 0.2 times TurboBar, so it can turn negative at
		// low pitch.
		Turbo.GetComponent<UnityEngine.AudioSource>().volume = ((GetComponent<UnityEngine.AudioSource>().pitch - 0.2f) * TurboBar);
		Turbo.GetComponent<UnityEngine.AudioSource>().pitch = (GetComponent<UnityEngine.AudioSource>().pitch * 3);
		if (!(Clutch))
		{
			// Target pitch is speed divided by Gear[g - 1] / 2.5. A higher gear value means a
			// lower pitch at the same speed, which lets the car go faster before reaching the
			// limiter.
			EngineSound = GetComponent<UnityEngine.Rigidbody2D>().velocity.magnitude / (Gear[g - 1] / 2.5f);
			GetComponent<UnityEngine.AudioSource>().volume = 1;
			if ((GetComponent<UnityEngine.AudioSource>().pitch * 9000) < (MaxRpm - 100))
			{
				// The torque sign is negative because wheels roll forward with negative angular
				// velocity. Dividing by Gear / 70 means a gear value of 70 passes 3 × EngineTorque
				// to the driven wheels, and larger values pass less.
				F.AddTorque(-EngineTorque * (1 - DriveWheels) * 3 / (Gear[g - 1] / 70));
				R.AddTorque(-EngineTorque * DriveWheels * 3 / (Gear[g - 1] / 70));
			}
			else
			{
				// Within 100 of MaxRpm, drive torque is replaced by +1000 on both wheels, opposite
				// to the drive direction, and pitch is cut by 0.1 per step.
				F.AddTorque(1000);
				R.AddTorque(1000);
				GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,(GetComponent<UnityEngine.AudioSource>().pitch - 0.2f),0.5f);
			}
			// Pitch moves 10% toward the speed-derived target each step and is clamped to
			// 0.1..MaxRpm / 9000, which also caps the torque formula above.
			GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,EngineSound,0.1f), 0.1f, MaxRpm / 9000);
			// Boost volume rises from 0 at 30% of MaxRpm to 0.35 × TurboBar at the limiter, and
			// through the torque multiplier it adds power.
			Boost.GetComponent<UnityEngine.AudioSource>().volume = ((GetComponent<UnityEngine.AudioSource>().pitch * 9000 / MaxRpm - 0.3f) * TurboBar / 2);
		}
		else
		{
			if (!(GasButton == null))
			{
				// Gas button present with the clutch held: at the limiter, pitch is pulled down
				// 90% of the way toward pitch - 0.1.
				if (!((GetComponent<UnityEngine.AudioSource>().pitch * 9000) < (MaxRpm - 100)))
				{
					GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,(GetComponent<UnityEngine.AudioSource>().pitch - 0.1f),0.9f);
				}
				if (!(Bot))
				{
					// Red above 0.6 counts as throttle. The target is (r - 0.5) × 2 of maximum
					// pitch, so white (r 1) revs to MaxRpm and r 0.8 to 60% of it. Otherwise pitch
					// idles down toward 0.1.
					if (!(GasButton.GetComponent<UnityEngine.GUITexture>().color.r <= 0.6f))
					{
						GetComponent<UnityEngine.AudioSource>().volume = 1;
						GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,(GasButton.GetComponent<UnityEngine.GUITexture>().color.r - 0.5f) * 2 * MaxRpm / 9000,0.08f), 0.1f, MaxRpm / 9000);
						Boost.GetComponent<UnityEngine.AudioSource>().volume = ((GetComponent<UnityEngine.AudioSource>().pitch * 9000 / MaxRpm - 0.3f) * TurboBar / 2);
					}
					else
					{
						Boost.GetComponent<UnityEngine.AudioSource>().volume = ((GetComponent<UnityEngine.AudioSource>().pitch * 9000 / MaxRpm - 0.3f) * TurboBar / 10);
						GetComponent<UnityEngine.AudioSource>().volume = 0.3f;
						GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,0.1f,0.02f);
					}
				}
			}
			if (Bot)
			{
				GetComponent<UnityEngine.AudioSource>().volume = 0.6f;
				// A bot holding its clutch revs toward MaxRpm, ready for the launch.
				GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,MaxRpm / 9000,0.1f), 0.1f, MaxRpm / 9000);
				Boost.GetComponent<UnityEngine.AudioSource>().volume = ((GetComponent<UnityEngine.AudioSource>().pitch * 9000 / MaxRpm - 0.3f) * TurboBar / 2);
			}
		}
		if (Bot)
		{
			// The bot's shadow follows on the BotGround object at its own depth, leading the car
			// by Speed / 100.
			Shadow.transform.position = new UnityEngine.Vector3(transform.position.x + ShadowOffsetX + Speed / 100, UnityEngine.GameObject.Find("BotGround").transform.position.y + 0.5f, transform.position.z + 3);
			if (!(Clutch))
			{
				// Each step the bot upshifts once pitch × 9000 comes within a random 300 to 399 of
				// MaxRpm. Range(0, 3) > 1 gives a 1-in-3 chance of firing NOS with the shift.
				if ((GetComponent<UnityEngine.AudioSource>().pitch * 9000) >= (MaxRpm - UnityEngine.Random.Range(300, 400)) && g < Gear.Length)
				{
					if (UnityEngine.Random.Range(0, 3) > 1)
					{
						StartCoroutine(NOS());
					}
					StartCoroutine(GearUp());
					GearSound.GetComponent<UnityEngine.AudioSource>().Play();
					if (GetComponent<UnityEngine.AudioSource>().pitch > (MaxRpm / 9000 - 0.7f) && TurboBar > 0)
					{
						BOV.GetComponent<UnityEngine.AudioSource>().volume = (GetComponent<UnityEngine.AudioSource>().pitch - 0.1f);
						BOV.GetComponent<UnityEngine.AudioSource>().Play();
					}
					GetComponent<UnityEngine.AudioSource>().pitch = UnityEngine.Mathf.Lerp(GetComponent<UnityEngine.AudioSource>().pitch,(GetComponent<UnityEngine.AudioSource>().pitch - 0.3f),0.1f);
				}
				// The bot downshifts once pitch × 9000 falls to a third of MaxRpm or below.
				if (!((GetComponent<UnityEngine.AudioSource>().pitch * 9000) > (MaxRpm / 3)) && g > 1)
				{
					GearSound.GetComponent<UnityEngine.AudioSource>().Play();
					g--;
				}
			}
		}
	}

}
