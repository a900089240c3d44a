/*
 * Declares an empty screen component that requires a Screen component, and a gift that holds
 * coins, levels and a message, where only the message can change after construction.
 */
using MelriRia;
using UnityEngine;

namespace MelriRia
{
[RequireComponent(typeof(Screen))]
public class SpecialGiftScreen : MonoBehaviour
{
}
public class SpecialGift
{
	private int _coins;

	private int _levels;

	private string _message;

	public int Coins
	{
		get
		{
			return _coins;
		}
	}

	public int Levels
	{
		get
		{
			return _levels;
		}
	}

	public string Message
	{
		get
		{
			return _message;
		}
		set
		{
			_message = value;
		}
	}

	public SpecialGift(int coins, int levels, string message)
	{
		_coins = coins;
		_levels = levels;
		_message = message;
	}
}
}
