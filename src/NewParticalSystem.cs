/*
 * Spawns a burst of UI particles each time the object is enabled. Each particle is a random prefab
 * from particals, parented here, and it gets random starting speeds and a random lifetime along
 * with the shared motion settings through NewParticalSystemItem.Set.
 */
using UnityEngine;
using System;

public class NewParticalSystem : MonoBehaviour 
{
	public GameObject[] particals;

	[Range(0f, 50f)]
	public int amountOfParticles = 20;
	[Range(-100f, 100f)]
	public int xStartingSpeed = 20;
	[Range(-100f, 100f)]
	public int yStartingSpeed = 20;
	[Range(0f, 3f)]
	public float rotationSpeed = 0.5f;
	[Range(0f, 10f)]
	public float xSpeed = 1;
	[Range(0f, 10f)]
	public float ySpeed = 2;
	[Range(0f, 10f)]
	public float scaleSpeed = 3f;
	[Range(0f, 10f)]
	public float transparentSpeed = 2f;
	[Range(-100f, 100f)]
	public int fallingSpeed = 25;
	[Range(0f, 5f)]
	public float lifeSecondsMin = 0.1f;
	[Range(0f, 5f)]
	public float lifeSecondsMax = 1f;

	//-------------------------------------------------------------------------------

	void OnEnable()
	{
		GameObject go;
		NewParticalSystemItem pi;

		System.Random r = new System.Random();
		for (int i = 0; i < amountOfParticles; i++)
		{
			int x, y;
			float life;
			int partical = r.Next(particals.Length);

			// Each prefab must carry a NewParticalSystemItem component, because Set is called on
			// it directly.
			go = Instantiate(particals[partical]);
			go.transform.SetParent(transform);
			go.transform.localScale = Vector3.one;

			pi = go.GetComponent<NewParticalSystemItem>();

			// Next's upper bound is exclusive, so x falls in [-|xStartingSpeed|, |xStartingSpeed| -
			// 1]; a speed of 0 gives 0.
			x = r.Next(-1 * Mathf.Abs(xStartingSpeed), Mathf.Abs(xStartingSpeed));
			y = r.Next(-1 * Mathf.Abs(yStartingSpeed), Mathf.Abs(yStartingSpeed));
			// The lifetime is a whole number of hundredths added to the minimum: with 0.1 and 1
			// this is Next(0, 90), giving 0.10 to 0.99 seconds.
			life = r.Next(0, (int)(lifeSecondsMax * 100 - lifeSecondsMin * 100)) * 0.01f + lifeSecondsMin;
			pi.Set(x, y, life, rotationSpeed, xSpeed, ySpeed, scaleSpeed, transparentSpeed, fallingSpeed);
		}
	}
}
