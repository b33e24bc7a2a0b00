/*
 * Each physics step finds the object tagged Player and moves this object so its x stays three
 * units ahead, leaving y and z unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class CarCamera : MonoBehaviour
{
	public GameObject Car;

	public virtual void Start()
	{
	}

	public virtual void FixedUpdate()
	{
		if (GameObject.FindGameObjectWithTag("Player") != null)
		{
			Car = GameObject.FindGameObjectWithTag("Player");
		}
		if (Car != null)
		{
			Vector3 position = this.transform.position;
			position.x = Car.transform.position.x + 3;
			this.transform.position = position;
		}
	}
}
