/*
 * Moves one spawned particle. Each frame it shifts by its current x and y speeds and spins in
 * proportion to x, while x dies out and y is pulled toward -fallingSpeed, so the particle flies
 * out and then falls. Set starts a timer for the lifetime; after it, scale and alpha shrink toward
 * zero until the object destroys itself, and disabling the particle destroys it at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NewParticalSystemItem : MonoBehaviour 
{
	float x;
	float y;
	float life;

	bool startHideChanges;

	Image image;

	float rotationSpeed = 0.5f;
	float xSpeed = 1f;
	float ySpeed = 2f;
	float scaleSpeed = 3f;
	float transparentSpeed = 2f;
	int fallingSpeed = 25;
	float scaleSize = 1f;
	float transparentAmount = 1f;

	//-------------------------------------------------------------------------------

	void Start()
	{
		// Set runs right after Instantiate, before Start, so the speeds are already in place when
		// the position is reset to the parent's center.
		transform.localPosition = Vector3.zero;

		image = gameObject.GetComponent<Image>();
	}

	//-------------------------------------------------------------------------------

	void OnDisable()
	{
		StopCoroutine(Hide());
		Destroy(gameObject);
	}

	//-------------------------------------------------------------------------------

	void Update()
	{
		// Steps are per frame and not scaled by Time.deltaTime, so the distance covered depends on
		// the frame rate.
		transform.localPosition += Vector3.right * x;
		transform.localPosition += Vector3.up * y;
		transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z - x * rotationSpeed);

		x = Mathf.Lerp(x, 0, Time.deltaTime * xSpeed);
		y = Mathf.Lerp(y, -1 * fallingSpeed, Time.deltaTime * ySpeed);

		if(startHideChanges)
		{
			// With scaleSpeed 3 at 60 frames per second, each frame keeps 95% of the scale, so it
			// drops below 0.05 after about 59 frames.
			scaleSize = Mathf.Lerp(scaleSize, 0f, Time.deltaTime * scaleSpeed);
			transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);

			if(scaleSize < 0.05)
				Destroy(gameObject);

			transparentAmount = Mathf.Lerp(transparentAmount, 0f, Time.deltaTime * transparentSpeed);
			image.color = new Color(image.color.r, image.color.g, image.color.b, transparentAmount);

			if(transparentAmount < 0.05)
				Destroy(gameObject);
		}
	}

	//-------------------------------------------------------------------------------

	public void Set(int _x, int _y, float _life, float _rotationSpeed, float _xSpeed, float _ySpeed, float _scaleSpeed, float _transparentSpeed, int _fallingSpeed)
	{
		x = (float)_x;
		y = (float)_y;
		life = _life;
		rotationSpeed = _rotationSpeed;
		xSpeed = _xSpeed;
		ySpeed = _ySpeed;
		scaleSpeed = _scaleSpeed;
		transparentSpeed = _transparentSpeed;
		fallingSpeed = _fallingSpeed;

		StartCoroutine(Hide());
	}

	//-------------------------------------------------------------------------------

	IEnumerator Hide()
	{
		yield return new WaitForSeconds(life);

		startHideChanges = true;
	}
}
