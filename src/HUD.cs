/*
 * Drives a car dashboard each physics step by finding the object tagged Player and reading its
 * audio pitch and Car component. Pitch rotates this element's RectTransform like a tachometer
 * needle and lights ShiftLED near MaxRpm, while speed and gear go into the text fields. Rounded
 * speed hitting 100 starts a coroutine that raises Time100Showed for three seconds, sliding the
 * Time100 panel in to show the car's timing; otherwise it slides back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HUD : MonoBehaviour
{
	public GameObject Car;

	public GameObject ShiftLED;

	public Text Speed;

	public Text Gear;

	public GameObject Time100;

	public bool Time100Showed;

	public virtual void Start()
	{
		Vector2 sizeDelta = GetComponent<RectTransform>().sizeDelta;
		// Sizes scale with Screen.height to keep proportions across resolutions; at 1080 px this
		// gives about 470.
		sizeDelta.y = Screen.height / 2.3f;
		GetComponent<RectTransform>().sizeDelta = sizeDelta;
		Vector2 time100Size = Time100.GetComponent<RectTransform>().sizeDelta;
		time100Size.y = Screen.height / 5f;
		Time100.GetComponent<RectTransform>().sizeDelta = time100Size;
		Vector2 anchoredPosition = Time100.GetComponent<RectTransform>().anchoredPosition;
		// Resting x that FixedUpdate eases back to whenever no time is shown.
		anchoredPosition.x = Screen.height / 6.2f;
		Time100.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		Time100.transform.GetChild(0).GetComponent<Text>().fontSize = (int)(Screen.height / 11f);
	}

	public virtual IEnumerator ShowTime()
	{
		Time100Showed = true;
		yield return new WaitForSeconds(3f);
		Time100Showed = false;
	}

	public virtual void FixedUpdate()
	{
		if (GameObject.FindGameObjectWithTag("Player") != null)
		{
			Car = GameObject.FindGameObjectWithTag("Player");
		}
		if (Car != null)
		{
			Vector3 localEulerAngles = GetComponent<RectTransform>().localEulerAngles;
			// Pitch 0 gives 180 degrees and pitch 1 gives -40.
			localEulerAngles.z = 180f - Car.audio.pitch * 220f;
			GetComponent<RectTransform>().localEulerAngles = localEulerAngles;
			// Pitch times 9000 is treated as rpm; with MaxRpm 7000 the LED lights strictly between
			// 6500 and 6800.
			if (Car.audio.pitch * 9000f > Car.GetComponent<Car>().MaxRpm - 500f && Car.audio.pitch * 9000f < Car.GetComponent<Car>().MaxRpm - 200f)
			{
				ShiftLED.SetActive(true);
			}
			else
			{
				ShiftLED.SetActive(false);
			}
			// The flag blocks a second coroutine while one runs.
			if (Mathf.Round(Car.GetComponent<Car>().Speed) == 100f && !Time100Showed)
			{
				StartCoroutine(ShowTime());
			}
			Speed.text = Car.GetComponent<Car>().Speed.ToString("F0") + "KM";
			if (!Car.GetComponent<Car>().Clutch)
			{
				Gear.text = Car.GetComponent<Car>().g.ToString();
			}
			else
			{
				Gear.text = "N";
			}
		}
		if (Time100Showed)
		{
			Vector2 anchoredPosition = Time100.GetComponent<RectTransform>().anchoredPosition;
			// Each step covers 10% of the remaining distance.
			anchoredPosition.x = Mathf.Lerp(anchoredPosition.x, -Screen.height / 6.2f, 0.1f);
			Time100.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
			Time100.transform.GetChild(0).GetComponent<Text>().text = Car.GetComponent<Car>().Time100.ToString("F2");
		}
		else
		{
			Vector2 anchoredPosition = Time100.GetComponent<RectTransform>().anchoredPosition;
			anchoredPosition.x = Mathf.Lerp(anchoredPosition.x, Screen.height / 6.2f, 0.1f);
			Time100.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		}
	}
}
