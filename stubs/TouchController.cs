// Stand-in for the touch-input asset's controller: its buttons are the host's, each pressed for one frame.
using UnityEngine;

public class TouchController : MonoBehaviour
{
	public bool GetButtonDown(string buttonName)
	{
		return Input.down.Contains(buttonName);
	}
}
