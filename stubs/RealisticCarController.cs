// Stand-in for Realistic Car Controller, a Unity vehicle simulation add-on, which is not rebuilt: the
// settings that the scripts set and read, with no driving.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public enum MobileGUIType { NGUIController }

	public static bool isReady;

	public bool canControl;
	public bool engineRunning;
	public bool mobileController;
	public bool useAccelerometerForSteer;
	public bool steeringWheelControl;
	public MobileGUIType _mobileControllerType;
	public float speed;
}

public class RCCCarCamera : MonoBehaviour
{
	public Transform playerCar;
}
