// Stand-in for the Unibill billing SDK: a purchase is never paid unless a test's own call pays it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.StandIn;

public enum UnibillState
{
	SUCCESS,
	FAILED_INIITIALISE,
	UNINITIALISED
}

public enum UnibillError
{
	NONE,
	PERMISSION_DENIED,
	CANT_CONNECT_TO_PLATFORM,
	UNABLE_TO_LOAD_STORE,
	PURCHASE_CANCELLD_MALICIOUS_PLAYER,
	UNITY_PURCHASING_UNEXPECTED_FAIL,
	PURCHASING_NOT_SUPPORTED,
	NO_RESPONSE_FROM_IAB_SERVER,
	UNABLE_TO_VERIFY_KEYS,
	ERROR_VERIFYING_TRANSACTION
}

public class PurchasableItem
{
	internal PurchasableItem(string id, string name)
	{
		Id = id;
		this.name = name;
	}

	public string Id { get; private set; }
	public string name { get; private set; }
}

public class PurchaseEvent
{
	internal PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}

	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}

public static class Unibiller
{
	static Dictionary<string, PurchasableItem> _items;
	static readonly UnityEngine.Object _clock = new UnityEngine.Object();
	static UnibillState _state = UnibillState.UNINITIALISED;
	static string _paidReceipt;

	static Unibiller()
	{
		Engine.OnReset += () => _paidReceipt = null;
	}

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	// The platform reports no errors.
	public static UnibillError[] Errors { get { return new UnibillError[0]; } }

	public static PurchasableItem[] AllPurchasableItems { get { return Items.Values.ToArray(); } }

	// The inventory, as Unibill reads it from Resources: the game's product ids (src/Resources/unibillInventory.json).
	static Dictionary<string, PurchasableItem> Items
	{
		get
		{
			if (_items == null)
				_items = JsonSerializer.Deserialize<string[]>(Resources.Load<TextAsset>("unibillInventory").text).ToDictionary(id => id, id => new PurchasableItem(id, id.Substring(id.LastIndexOf('.') + 1)));
			return _items;
		}
	}

	// Test only: the next purchase is paid and completes with this receipt. Nothing else pays a purchase.
	public static void PayNextPurchaseForTest(string receipt)
	{
		_paidReceipt = receipt;
	}

	// Connects to the store on the next timer tick and reports ready.
	public static void Initialise()
	{
		Timers.Add(_clock, 0, () =>
		{
			_state = UnibillState.SUCCESS;
			if (onBillerReady != null)
				onBillerReady(_state);
		});
	}

	public static bool NeedsRefresh()
	{
		return _state != UnibillState.SUCCESS;
	}

	public static void Refreash()
	{
		Initialise();
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item;
		return id != null && Items.TryGetValue(id, out item) ? item : null;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return PlayerPrefs.GetInt(CountKey(item), 0);
	}

	// Answers on the next timer tick: completed if a test paid it, failed otherwise.
	public static void initiatePurchase(PurchasableItem item)
	{
		if (item == null)
		{
			Debug.LogError("Unibill: cannot purchase a null item");
			return;
		}
		string receipt = _paidReceipt;
		_paidReceipt = null;
		Timers.Add(_clock, 0, () =>
		{
			if (receipt == null)
			{
				if (onPurchaseFailed != null)
					onPurchaseFailed(item);
				return;
			}
			PlayerPrefs.SetInt(CountKey(item), GetPurchaseCount(item) + 1);
			if (onPurchaseCompleteEvent != null)
				onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
		});
	}

	static string CountKey(PurchasableItem item)
	{
		return "Unibill.purchases." + item.Id;
	}
}
