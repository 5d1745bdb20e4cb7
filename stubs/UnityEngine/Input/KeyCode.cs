// Stand-in for UnityEngine.KeyCode: the keys the game and the default input axes use (Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		Space = 32,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}
}
