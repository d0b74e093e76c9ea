/*
 * Pans, rolls and zooms an orthographic camera from touches. One finger drags the view. Two
 * fingers pinch to zoom and twist to roll, with the world point under the fingers' midpoint held
 * in place. oldTouchPositions keeps last frame's touches, and null slots mark a new gesture, so
 * its first frame only records positions.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
	Vector2 oldTouchVector;
	float oldTouchDistance;
	/// <summary>
	/// A non-null slot 1 means the last frame had two fingers, so a single touch starts over
	/// instead of jumping.
	/// </summary>
	Vector2?[] oldTouchPositions = { null, null };

	void Update()
	{
		if (Input.touchCount == 0)
		{
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
		}
		else if (Input.touchCount == 1)
		{
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
			{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
			}
			else
			{
				Vector2 newTouchPosition = Input.GetTouch(0).position;
				// Multiplies the pixel delta by 2·orthographicSize/pixelHeight to get world units,
				// since the view is 2·size units tall. With size 5 on a 1000 px screen, a 100 px
				// drag moves 1 unit.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight*2f));

				oldTouchPositions[0] = newTouchPosition;
			}
		}
		else
		{
			if (oldTouchPositions[1] == null)
			{
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = Input.GetTouch(1).position;
				oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
				oldTouchDistance = oldTouchVector.magnitude;
			}
			else
			{
				Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

				Vector2[] newTouchPositions = {
												Input.GetTouch(0).position,
												Input.GetTouch(1).position
											  };
				Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
				float newTouchDistance = newTouchVector.magnitude;

				// Adding the old midpoint's offset from the screen centre, then rescaling and
				// subtracting the new one, keeps the world point under the fingers fixed.
				transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
				// The asin of the normalised cross product is the signed angle between the old and
				// new finger vectors, converted to degrees.
				transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f))/ Mathf.PI * 180));
				// Fingers spreading from 200 to 400 px halve the size, zooming in twofold.
				GetComponent<Camera>().orthographicSize *= oldTouchDistance / newTouchDistance;
				transform.position -= transform.TransformDirection((newTouchPositions[0] + newTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y);

				oldTouchPositions[0] = newTouchPositions[0];
				oldTouchPositions[1] = newTouchPositions[1];
				oldTouchVector = newTouchVector;
				oldTouchDistance = newTouchDistance;
			}
		}
	}
}
