/*
 * Three ways to handle the status bar: ignore it, respect buttons, or respect it.
 */
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	}
}
