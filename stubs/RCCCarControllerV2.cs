// Stand-in for the car physics package's controller: not the package; it drives nothing. MissionFail stops the
// car's control by disabling the controller.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public void MissionFail()
	{
		enabled = false;
	}
}
