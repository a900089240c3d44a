/*
 * Holds one promoted coin pack and its image. loadData reads a server JSON reply, builds the
 * CoinPackData from its "pack" object, stores the "image" URL and starts the image load through
 * CachingManager. When that load completes, the texture is kept and onSuccess receives this
 * instance. isReadyToDisplay and loadSinglePackTexture depend on loadData having run first,
 * because imageURL is set only there; until then they report not ready and log an error.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class SinglePackDealData
	{
		public Texture2D singlePackTexture;

		public CoinPackData coinPack;

		string imageURL;

		public SinglePackDealData ()
		{

		}
		
		/// <summary>
		/// True only once loadData has stored an image URL whose image is either in the cache or
		/// already kept in singlePackTexture, and a coin pack has been built.
		/// </summary>
		public bool isReadyToDisplay
		{
			get
			{
				bool imageTextureHasLoaded = ( imageURL!=null && (CachingManager.instance.hasImageInCache(imageURL) || singlePackTexture != null));
				bool coinPackIsValid = (coinPack!=null);
				return ( imageTextureHasLoaded && coinPackIsValid );
			}
		}
		
		public void loadSinglePackTexture(Action<Texture2D> onLoad,Action onLoadFailed)
		{
			// When ready, a texture already held in memory is handed back at once; otherwise the
			// image is fetched again by URL through the cache.
			if(isReadyToDisplay)
			{

				if(singlePackTexture!=null)
				{
					onLoad(singlePackTexture);
				}
				else
				{
					CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,this,loadImageSucceded,loadImageFailed);
				}
			}
			else
			{
				LogManager.sharedManager.LogError("SinglePack is not ready to display!!");
			}
			
			
			void loadImageSucceded(Texture2D texture,object sender)
			{
				onLoad(texture);
			}
			
			void loadImageFailed(object sender)
			{
				onLoadFailed();
			}
		}

		/// <summary>
		/// The reply must hold a true "success" bool, a "pack" object and an "image" string before
		/// a new coin pack is built.
		/// </summary>
		public void loadData(JSONObject data,Action<SinglePackDealData> onSuccess, Action onFailure)
		{
			bool singlePackIsValid = true;

			if(data)
			{
				bool isSuccess = false;
				
				if(data.hasFieldOfType("success",JSONObject.Type.BOOL))
				{
					
					JSONObject singlePackDataSuccessField = data.GetField("success");
					isSuccess = singlePackDataSuccessField.b;
					
				}
				
				if(isSuccess)
				{
					
					if(data.hasFieldOfType("pack",JSONObject.Type.OBJECT)){
						if(data.hasFieldOfType("image",JSONObject.Type.STRING))
						{
							JSONObject packJSON = data.GetField("pack");
							
							string coinPackTag = string.Empty;
							if(packJSON.hasFieldOfType("coinPackTag",JSONObject.Type.STRING))
							{
								coinPackTag = packJSON.GetField("coinPackTag").str;
								// The tag must name an item BillingManager already knows; an
								// unknown tag marks the pack invalid but is still used.
								if (!BillingManager.sharedManager ().hasItem (coinPackTag)) {
									singlePackIsValid = false;
								}
								
							}
							else{
								LogManager.instance.LogError("SinglePack: coinPackTag does not exist");
								singlePackIsValid = false;
							}
							
							// Each missing numeric field keeps its zero default and logs an error,
							// yet the pack is still built. For example, a pack with only
							// coinPackTag and coins 500 becomes 0 dollars, 500 coins and 0 free
							// coins.
							double dollars = 0;
							if(packJSON.hasFieldOfType("dollars",JSONObject.Type.NUMBER))
							{
								dollars = packJSON.GetField("dollars").f;
							}
							else{
								LogManager.instance.LogError("SinglePack: dollars does not exist");
								singlePackIsValid = false;
							}
							
							int coins = 0;
							if(packJSON.hasFieldOfType("coins",JSONObject.Type.NUMBER))
							{
								
								coins = (int)(packJSON.GetField("coins").n);
							}
							else{
								LogManager.instance.LogError("SinglePack: coins does not exist");
								singlePackIsValid = false;
							}
							
							int freeCoins = 0;
							if(packJSON.hasFieldOfType("freeCoins",JSONObject.Type.NUMBER))
							{
								freeCoins = (int)(packJSON.GetField("freeCoins").n);
							}
							else{
								LogManager.instance.LogError("SinglePack: freeCoins does not exist");
								singlePackIsValid = false;
							}
							
							coinPack = new CoinPackData(coinPackTag,dollars,coins,freeCoins);
						}
					}
						
					// The image load starts only after a coin pack exists, and its outcome reaches
					// the caller through the local functions below, not through this method's
					// return.
					if(coinPack!=null){
						JSONObject imageField = data.GetField("image");
						imageURL = imageField.str;
						singlePackIsValid = true;
						CachingManager.instance.LoadImageFromCacheOrWeb(imageURL,this,loadImageSucceded,loadImageFailed);
					}
				}
			}
			
			if(!singlePackIsValid)
			{
				LogManager.instance.LogError("SinglePack failed to pass validation");
			}
			else
			{
				LogManager.instance.Log("Succesfully got single pack promotion");
			}
			
			void loadImageSucceded(Texture2D texture,object sender)
			{
				// A callback is acted on only when its sender is this instance, so callbacks
				// carrying any other sender are ignored.
				if(sender == this)
				{
					
					singlePackTexture = texture;
					
					if(onSuccess!=null)
					{
						
						onSuccess(sender as SinglePackDealData);
					}
				}
			}
			
			void loadImageFailed(object sender)
			{
				if(sender == this)
				{
					
					LogManager.sharedManager.LogError("Could not load single pack image");
					
					if(onFailure!=null)
					{
						
						onFailure();
					}
				}
			}
		}

	}

}
