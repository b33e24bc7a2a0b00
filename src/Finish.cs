/*
 * Runs the end-of-race panel. Each physics step it finds the Player-tagged car; once that car
 * reports Finish, it eases the panel into view, lights one star per rating point, credits the
 * prize to the saved Cash once and fills in the result texts. Otherwise it eases the panel above
 * the screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Finish : MonoBehaviour
{
	public GameObject Car;

	public GameObject[] Stars;

	public bool GotMoney;

	public int Bonus;

	public Text BonusText;

	public Text PrizeText;

	public Text WinText;

	public virtual void Start()
	{
		// Scales against a 1100-pixel-wide layout, so a 2200-pixel screen gives scale 2.
		this.GetComponent<RectTransform>().localScale = new Vector3(Screen.width / 1100f, Screen.width / 1100f, 1);
	}

	public virtual void FixedUpdate()
	{
		if (GameObject.FindGameObjectWithTag("Player") != null)
		{
			Car = GameObject.FindGameObjectWithTag("Player");
		}
		if (Car != null)
		{
			if (Car.GetComponent<Car>().Finish)
			{
				Vector2 position = GetComponent<RectTransform>().anchoredPosition;
				// Each step covers a tenth of the remaining distance to y = 50.
				position.y = Mathf.Lerp(position.y, 50, 0.1f);
				GetComponent<RectTransform>().anchoredPosition = position;
				for (int i = 0; i < Stars.Length; i++)
				{
					if (i < Car.GetComponent<Car>().RaceRating)
					{
						Stars[i].SetActive(true);
					}
					else
					{
						Stars[i].SetActive(false);
					}
				}
				if (Car.GetComponent<Car>().RaceRating > 0)
				{
					// Ten per rating point, so a rating of 3 gives 30. A rating of 0 leaves the
					// earlier Bonus value.
					Bonus = Car.GetComponent<Car>().RaceRating * 10;
				}
				// GotMoney stops the prize being credited again on later steps while the panel
				// stays shown. A loss is credited its bonus.
				if (!GotMoney)
				{
					Prize();
				}
				if (Car.GetComponent<Car>().Win)
				{
					WinText.text = "You Win!";
					// With Difficult 1 and Bonus 30 this shows +230$, the same sum Prize adds.
					PrizeText.text = "+" + ((1 + PlayerPrefs.GetInt("Difficult")) * 100 + Bonus).ToString("F0") + "$";
					BonusText.text = "Bonus: " + Bonus.ToString("F0") + "$";
				}
				else
				{
					WinText.text = "You Lose!";
					PrizeText.text = "+" + Bonus.ToString("F0") + "$";
					BonusText.text = "Bonus: " + Bonus.ToString("F0") + "$";
				}
			}
			else
			{
				Vector2 position = GetComponent<RectTransform>().anchoredPosition;
				position.y = Mathf.Lerp(position.y, Screen.height * 1.2f, 0.1f);
				GetComponent<RectTransform>().anchoredPosition = position;
			}
		}
	}

	public virtual void Prize()
	{
		GotMoney = true;
		PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + (Car.GetComponent<Car>().Win ? (1 + PlayerPrefs.GetInt("Difficult")) * 100 : 0) + Bonus);
	}

	public virtual void Back()
	{
		Application.LoadLevel(0);
	}
}
