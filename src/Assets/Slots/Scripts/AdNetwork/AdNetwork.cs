/*
 * Tracks, per placement string, whether an interstitial request ended in a display or a load
 * failure. ShowInterstitial records the placement as the latest one and creates or resets its
 * status, so that placement reads as being processed until something sets one of the two flags.
 * The query methods read that dictionary and return false for a placement with no entry or a null
 * entry. SetPlayer and SetResourceRequestTag only store values for use by other code, and the
 * three public actions are hooks that receive the network id and a string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{

	public class AdNetwork : MonoBehaviour
	{
		public Action<AdManager.AdNetworkId, string> onInterstitialShow;
		public Action<AdManager.AdNetworkId, string> onInterstitialClosed;
		public Action<AdManager.AdNetworkId, string> onInterstitialLoadFailed;

		/// <summary>
		/// Per-placement outcome; both flags start false, meaning the request has not yet ended.
		/// </summary>
		protected class InterstitialDisplayStatus {
			public bool interstitialDisplayed = false;
			public bool interstitialLoadFailed = false;

			/// <summary>
			/// True only while neither outcome is recorded, e.g. a fresh status gives true, and
			/// setting interstitialDisplayed to true makes it false.
			/// </summary>
			public bool isBeingProcessed {
				get {
					return !interstitialDisplayed && !interstitialLoadFailed;
				}
			}
		}

		protected AdManager.AdNetworkId adNetworkId;
		protected IPlayer player;
		protected string resourceRequestTag;

		protected Dictionary<string, InterstitialDisplayStatus> interstitialsStatusDictionary = new Dictionary<string, InterstitialDisplayStatus>();

		protected string lastInterstitialPlacement;

		public AdManager.AdNetworkId AdNetworkId {
			get {
				return adNetworkId;
			}
		}

		/// <summary>
		/// ShowInterstitial creates the entries, so a placement never shown reports false here.
		/// </summary>
		public bool IsInterstitialDisplayed(string placement) {
			if(interstitialsStatusDictionary.ContainsKey(placement)) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if(status != null) {
					return status.interstitialDisplayed;
				}
			}

			return false;
		}

		public bool IsInterstitialLoadFailed(string placement) {
			if(interstitialsStatusDictionary.ContainsKey(placement)) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if(status != null) {
					return status.interstitialLoadFailed;
				}
			}
			
			return false;
		}

		/// <summary>
		/// An unknown placement gives false, while a freshly reset one gives true, so this cannot
		/// tell "never requested" apart from "finished".
		/// </summary>
		public bool IsInterstitialBeingProcessed(string placement) {
			if(interstitialsStatusDictionary.ContainsKey(placement)) {
				InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
				if(status != null) {
					return status.isBeingProcessed;
				}
			}
			
			return false;
		}

		public virtual void SetPlayer(IPlayer player) {
			this.player = player;
		}

		public void SetResourceRequestTag(string resourceRequestTag) {
			this.resourceRequestTag = resourceRequestTag;
		}

		/// <summary>
		/// Clears both flags even if an earlier request set them, so repeat requests for the same
		/// placement start again as being processed.
		/// </summary>
		public virtual void ShowInterstitial(string placement) {
			lastInterstitialPlacement = placement;
			if(!interstitialsStatusDictionary.ContainsKey(placement)) {
				interstitialsStatusDictionary.Add(placement, new InterstitialDisplayStatus());
			}

			InterstitialDisplayStatus status = interstitialsStatusDictionary[placement];
			if(status != null) {
				status.interstitialDisplayed = false;
				status.interstitialLoadFailed = false;
			}
		}
	}
}
