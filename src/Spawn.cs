/*
 * Instantiates the car prefab at the index stored under the Car preference, at this object's pose;
 * when Bot is set, the spawned car becomes a bot with the stored difficulty.
 */
using System;
using UnityEngine;

[Serializable]
public class Spawn : MonoBehaviour
{
	public GameObject[] Cars;

	public GameObject car;

	public bool Bot;

	public virtual void Start()
	{
		if (Bot)
		{
			car = (GameObject)Instantiate(Cars[PlayerPrefs.GetInt("Car")], transform.position, transform.rotation);
			car.GetComponent<Car>().Bot = true;
			car.GetComponent<Car>().Difficult = PlayerPrefs.GetInt("Difficult");
		}
		else
		{
			car = (GameObject)Instantiate(Cars[PlayerPrefs.GetInt("Car")], transform.position, transform.rotation);
		}
	}

	public virtual void Update()
	{
	}
}
