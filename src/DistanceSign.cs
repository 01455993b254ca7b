/*
 * Shows a distance marker each time the run passes another multiple of distanceCheck. The marker
 * starts just past the screen's right side and slides until it leaves at the camera's x position.
 * Reset hides it and restarts the count at the first multiple.
 */
using UnityEngine;

public class DistanceSign : MonoBehaviour
{
	public tk2dSprite citySign;
	public tk2dSprite woodSign;
	public tk2dTextMesh distanceCounter;
	public Gameplay gameplay;
	public GameCamera gameCamera;

	public float distanceCheck = 100;
	public float speedPercentaje = -0.5f;

	bool isActive = false;
	
	void Start ()
	{
		Reset ();
	}
	
	public void Reset()
	{
		distanceIndex = 1;
		isActive = false;
		citySign.gameObject.SetActive(false);
		woodSign.gameObject.SetActive(false);
		distanceCounter.gameObject.SetActive(false);
	}

	int distanceIndex = 1;
	void Update ()
	{
		if (gameplay.IsPaused)
			return;

		// With distanceCheck 100 and index 1, the marker shows "100 Mts" once Distance exceeds
		// 100, then waits for 200.
		if (gameplay.Distance > distanceIndex * distanceCheck)
		{
			isActive = true;
			transform.position = new Vector3(gameCamera.transform.position.x + gameCamera.GetScreenSize().width + citySign.GetBounds ().extents.x, 
			                                         transform.position.y, 
			                                         transform.position.z);
			
			// Location types outside both lists show neither sign, only the counter.
			citySign.gameObject.SetActive(gameplay.CurrentLocationType == Location.Type.City || 
			                              gameplay.CurrentLocationType == Location.Type.Woods ||
			                              gameplay.CurrentLocationType == Location.Type.Transition);
			
			woodSign.gameObject.SetActive(gameplay.CurrentLocationType == Location.Type.Cave || 
			                              gameplay.CurrentLocationType == Location.Type.Island);
			
			distanceCounter.gameObject.SetActive(true);
			distanceCounter.text = (distanceIndex * distanceCheck) + " Mts";
			distanceCounter.Commit();

			distanceIndex++;
		}

		if (isActive)
		{
			// The negative factor moves the marker against the camera's velocity, at half its
			// speed.
			transform.Translate(gameCamera.VelocityX * speedPercentaje * Time.deltaTime, 0,0);
				
			if (transform.position.x + citySign.GetBounds ().extents.x < gameCamera.transform.position.x)
			{
				isActive = false;
				citySign.gameObject.SetActive(false);
				woodSign.gameObject.SetActive(false);
				distanceCounter.gameObject.SetActive(false);
			}
		}
	}
}
