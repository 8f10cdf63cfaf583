// Stand-in for the EasyTouch input library: reports a touch start when the mouse button goes down.
using UnityEngine;

public class Gesture
{
	public Vector2 position;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchStartHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;

	public void Update()
	{
		if (Input.GetMouseButtonDown(0) && On_TouchStart != null)
		{
			Gesture gesture = new Gesture();
			gesture.position = Input.mousePosition;
			On_TouchStart(gesture);
		}
	}
}
