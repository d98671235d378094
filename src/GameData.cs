using UnityEngine;

public class GameData {

	public const string PREFS_GAME_CONTROL = "PREFS_GAME_CONTROL";
	public const string PREFS_MUSIC_STATE = "PREFS_MUSIC_STATE";
	public const string PREFS_VEH_COLOR = "PREFS_VEH_COLOR";
	public const string PREFS_VEH_UNLOCKEDSTATUS = "PREFS_VEH_UNLOCKEDSTATUS";

	//control modes: 1 keyboard, 2 touch buttons, 3 tilt (accelerometer), 4 steering wheel
	public const int CTRL_TILT = 3;
}
