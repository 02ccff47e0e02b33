/*
 * A coroutine started in Start toggles the attached Light on or off each time the timer runs out.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{

	public float time = 0.05f;

	private float timer;

	void Start()
	{
		timer = time;

		StartCoroutine("Flicker");
	}

	IEnumerator Flicker()
	{
		while (true)
		{
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;

			// The do-while yields at least one frame per toggle, so a time shorter than a frame
			// makes the light flip every frame.
			do
			{
				timer -= Time.deltaTime;
				yield return null;
			}
			while (timer > 0);

			timer = time;
		}
	}
}
