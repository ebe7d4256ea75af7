// Stand-in for NGUI's label: only its text, printed when it changes.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	string shown;
	public string text
	{
		set
		{
			if(shown!=value)
				Debug.Log(gameObject.name+": "+value);
			shown=value;
		}
	}
}
