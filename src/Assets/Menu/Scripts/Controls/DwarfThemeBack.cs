/*
 * Empty MonoBehaviour that holds no state or behaviour of its own.
 */
using UnityEngine;

public class DwarfThemeBack : MonoBehaviour
{
    public DwarfThemeBack()
	{
	}
}
