// A plain stand-in for NGUI's label widget (NGUI cannot be had here): only the text the scripts set.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}
