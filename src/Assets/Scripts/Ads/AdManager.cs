/*
 * Central ad service: a lazily created singleton MonoBehaviour that adds one component per ad
 * network to its own GameObject and keeps a per-placement priority order of those networks. To
 * show an interstitial, a coroutine walks that order until one network reports that it displayed.
 * Player and resource-tag settings are pushed into every registered network, and network show and
 * close events are raised again as the manager's own callbacks. Server requests fill in the ad
 * URL, the more-games action and app id, whether ads display at all, the more-games tiles, sliding
 * ads and placement promotions; each arrives asynchronously in a request callback and overwrites
 * stored state. The more-games screen needs preFetchMoreGames to have filled the tiles and
 * background first; otherwise showMoreGames goes straight to onCantOpenMoreGamesScreen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using MelriRia;

namespace MelriRia {
public class AdManager : MonoBehaviour {

    /// <summary>
    /// Identifiers of the ad networks; the priority response must use these exact names, since
    /// getAdNetworksPriority parses them with Enum.Parse.
    /// </summary>
    public enum AdNetworkId {
        Chartboost,
        MelriRia,
        AppLovin,
        UnityAds,
        AdMob,
    };

    /// <summary>
    /// What the more-games fallback does; OPEN_URL_ACTION is value 0, so it is the action until
    /// LoadAdUrl sets another.
    /// </summary>
    public enum MoreGamesAction {
        OPEN_URL_ACTION,
        OPEN_CHARTBOOST_MORE_APPS
    };
    
    public const string DEFAULT_AD_URL = "";
    public const bool DEFAULT_SD_DISPLAY_ADS = true;
    
    /// <summary>
    /// Strings LoadAdUrl compares the server's action against, exactly and case-sensitively, to
    /// pick moreGamesAction.
    /// </summary>
    public const string OPEN_URL_ACTION_STRING = "openurl";
    public const string OPEN_CHARTBOOST_MORE_APPS_STRING = "openchartboostmoreapps";
    /// <summary>
    /// Promotion type that showPromotionByPromotionType routes to the single pack deal.
    /// </summary>
    public const string SINGLE_PACK_PROMOTION = "single_pack_promotion";
    
    private IPlayer player;
    /// <summary>
    /// Receives the sale promo texture; LoadPromoImageFromURL calls it only while Time.timeScale is
    /// above zero.
    /// </summary>
    public Action<Texture2D> onSalePromoDisplay;
    public Action onInterstitialShow;
    public Action onInterstitialClosed;
    /// <summary>
    /// One shared instance; each single pack promotion reloads data into it rather than creating a
    /// new one.
    /// </summary>
    public SinglePackDealData singlePackData = new SinglePackDealData();
    
    /// <summary>
    /// Starts at MinValue so the first openSalePromo call always passes the one-day check.
    /// </summary>
    private DateTime lastSalePromoDisplayTime = DateTime.MinValue;
    private string salePromoImageURL = null;
    
    /// <summary>
    /// Kept so setResourceRequestTag can push it into every network.
    /// </summary>
    private string resourceRequestTag = string.Empty;  
    
    /// <summary>
    /// Filled by preFetchMoreGames; stays null until that request returns, which keeps
    /// hasMoreGamesData false.
    /// </summary>
    private List<MoreGamesTileData> moreGamesTilesList;
    private string moreGamesBackgroundURL;
    
    public string AdAppID { get; private set; }
    /// <summary>
    /// Once-only guard for onCantOpenMoreGamesScreen; reset at the start of each showMoreGames
    /// call.
    /// </summary>
    private bool _hasOpenedArchmera = false;
    
    /// <summary>
    /// Default network order per placement, tried first to last by ShowInterstitialCoroutine.
    /// getAdNetworksPriority replaces a placement's list, or adds a new placement, from the server
    /// response. ShowInterstitial with refreshPriorityList false reads the list by key directly, so
    /// the placement must already be a key here or have been fetched before.
    /// </summary>
    private Dictionary<string, List<AdNetworkId>> adNetworksPriorities = new Dictionary<string, List<AdNetworkId>>()
    {
        {
            "Level Up",
            new List<AdNetworkId>()
            {
                AdNetworkId.Chartboost,
                AdNetworkId.MelriRia,
                AdNetworkId.AppLovin,
                AdNetworkId.UnityAds,
                AdNetworkId.AdMob,
            }
        },
        {
            "NoMoreCoins",
            new List<AdNetworkId>()
            {
                AdNetworkId.Chartboost,
                AdNetworkId.MelriRia,
                AdNetworkId.AppLovin,
                AdNetworkId.UnityAds,
                AdNetworkId.AdMob,
            }
        },
        {
            "Application UnPause",
            new List<AdNetworkId>()
            {
                AdNetworkId.Chartboost,
                AdNetworkId.MelriRia,
                AdNetworkId.AppLovin,
                AdNetworkId.UnityAds,
                AdNetworkId.AdMob,
            }
        },
        {
            "pressed back with score '0'",
            new List<AdNetworkId>()
            {
                AdNetworkId.Chartboost,
                AdNetworkId.MelriRia,
                AdNetworkId.AppLovin,
                AdNetworkId.UnityAds,
                AdNetworkId.AdMob,
            }
        },
    };

    /// <summary>
    /// Filled once in Awake with one component per network; Dictionary.Add throws on a repeated id.
    /// </summary>
    private Dictionary<AdNetworkId, AdNetwork> adNetworksDictionary = new Dictionary<AdNetworkId, AdNetwork>();

    private const string AD_SERVICE_NAME = "AdService";
    /// <summary>
    /// Backing field of the singleton.
    /// </summary>
    private static AdManager _adManager;
    
    /// <summary>
    /// Raised when the MelriRia network asks for its own interstitial to be drawn; the texture and
    /// data pass through unchanged.
    /// </summary>
    public event Action<Texture2D, InterstitialData> onShowNetworkInterstital;
    public event Action<SinglePackDealData> onShowSinglePack;

    // ------------
    public static AdManager instance
    {
        // Creates the service on first access. Unity's overloaded null comparison also treats a
        // destroyed component as null, so a destroyed manager is replaced by a new GameObject
        // here.
        get
        {
            if (_adManager == null)
            {
                _adManager = Create();
            }

            return _adManager;
        }
    }

    public static bool wasDestroyed
    {
        // True before the first instance access and, through Unity's null comparison, after the
        // manager has been destroyed. Unlike instance, reading it never creates the manager.
        get { return _adManager == null ? true : false; }
    }

    public int getNumberOfSubscribers()
    {
        // Counts the delegates on onSalePromoDisplay, or 0 when no one is subscribed.
        return onSalePromoDisplay == null ? 0 : onSalePromoDisplay.GetInvocationList().Length;
    }

    /// <summary>
    /// Stores the tag and pushes it to every network registered in Awake.
    /// </summary>
    public void setResourceRequestTag(string resourceRequestTag)
    {
        this.resourceRequestTag = resourceRequestTag;
        foreach (AdNetwork item in adNetworksDictionary.Values)
        {
            item.SetResourceRequestTag (this.resourceRequestTag );
        }
        
    }

    private static AdManager Create()
    {
        // AddComponent runs Awake at once on this new active GameObject, so the networks are
        // registered before instance returns.
        GameObject adManagerGameObject = new GameObject(AD_SERVICE_NAME);
        AdManager adManager = adManagerGameObject.AddComponent<AdManager>();

        return adManager;
    }

    /// <summary>
    /// The stored player is also used by the server requests and analytics reports built below;
    /// showPromotion returns early while it is null.
    /// </summary>
    public void setPlayer(IPlayer player)
    {
        this.player = player;
        foreach (AdNetwork item in adNetworksDictionary.Values)
        {
            item.SetPlayer(player);
        }
        
    }

    public void setSalePromoImageURL(string salePromoImageURL)
    {
        this.salePromoImageURL = salePromoImageURL;
    }

    public string adUrl
    {
        get;
        private set;
    }

    public bool shouldDisplayAds
    {
        get;
        private set;
    }

    public MoreGamesAction moreGamesAction
    {
        get;
        private set;
    }

    void Awake()
    {
        // Defaults until the LoadAdUrl and LoadShouldDisplayAds responses arrive: no URL, and ads
        // allowed.
        adUrl = string.Empty;
        shouldDisplayAds = true;

        RegisterAdNetworks();
    }

    /// <summary>
    /// Each network becomes a component on this GameObject. Only MelriRia gets the extra hookup for
    /// drawing its own interstitial, and the cast expects the MelriRia entry to hold a
    /// MelriRiaAdNetwork.
    /// </summary>
    private void RegisterAdNetworks()
    {
        RegisterAdNetwork<ChartboostAdNetwork>(AdNetworkId.Chartboost);
        RegisterAdNetwork<MelriRiaAdNetwork>(AdNetworkId.MelriRia);
        RegisterAdNetwork<AppLovinAdNetwork>(AdNetworkId.AppLovin);
        RegisterAdNetwork<UnityAdsAdNetwork>(AdNetworkId.UnityAds);
        RegisterAdNetwork<AdMobAdNetwork>(AdNetworkId.AdMob);

        MelriRiaAdNetwork melriRiaAdNetwork = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
        melriRiaAdNetwork.onShowNetworkInterstitial += OnShowNetworkInterstitial;
    }

    /// <summary>
    /// Adds the component, stores it under its id, and routes its show, close and load-failed
    /// events to this manager.
    /// </summary>
    private void RegisterAdNetwork<T>(AdNetworkId adNetworkId) where T:AdNetwork
    {
        AdNetwork adNetwork = gameObject.AddComponent<T>();
        adNetworksDictionary.Add(adNetworkId, adNetwork);
        adNetwork.onInterstitialShow += OnInterstitialShow;
        adNetwork.onInterstitialClosed += OnInterstitialClosed;
        adNetwork.onInterstitialLoadFailed += OnInterstitialLoadFailed;
    }

    private void OnShowNetworkInterstitial(Texture2D texture, InterstitialData interstitialData)
    {
        if (onShowNetworkInterstital != null)
        {
            onShowNetworkInterstital(texture, interstitialData);
        }
    }
    
    /// <summary>
    /// Forwards to the parameterless onInterstitialShow; the network id and placement are dropped,
    /// as in OnInterstitialClosed.
    /// </summary>
    private void OnInterstitialShow(AdNetworkId adNetworkId, string placement)
    {
        if (onInterstitialShow != null)
        {
            onInterstitialShow();
        }
    }

    private void OnInterstitialClosed(AdNetworkId adNetworkId, string placement)
    {
        if (onInterstitialClosed != null)
        {
            onInterstitialClosed();
        }
    }

    /// <summary>
    /// Left empty; ShowInterstitialCoroutine polls each network instead and moves on when nothing
    /// is displayed.
    /// </summary>
    private void OnInterstitialLoadFailed(AdNetworkId adNetworkId, string placement)
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Asks the server for one placement's network order. The response list replaces the stored
    /// one, and names that are not AdNetworkId members are logged and skipped:
    /// ["UnityAds","Foo","AdMob"] becomes UnityAds then AdMob. Without an adNetworks field the old
    /// list stays. onCompletion runs only when the response parses, so a failed request means
    /// ShowInterstitial starts no coroutine.
    /// </summary>
    public void getAdNetworksPriority(string placement, Action onCompletion)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>() {
            {"placement",placement},
        };

        ServerRequest serverRequest = Reporter.getStandardServerRequestWithParameters(player,parameters);
        serverRequest.sendRequest("getAdNetworksPriority.php", delegate(WWW www)
        {
            LogManager.sharedManager.Log("getAdNetworksPriority:" + www.text);
            JSONObject response = new JSONObject(www.text);

            if (response)
            {
                if (!adNetworksPriorities.ContainsKey(placement))
                {
                    // A placement missing from the defaults gets an empty list first; if the
                    // response has no adNetworks it stays empty, and the coroutine tries nothing.
                    adNetworksPriorities.Add(placement,new List<AdNetworkId>());
                }
                JSONObject adNetworksJson = response.GetField("adNetworks");
                if (adNetworksJson)
                {
                    adNetworksPriorities[placement].Clear();
                    foreach (JSONObject adNetorkJson in adNetworksJson.list)
                    {
                        try
                        {
                            AdNetworkId adNetworkId = (AdNetworkId)Enum.Parse(typeof(AdNetworkId), adNetorkJson.str);
                            adNetworksPriorities[placement].Add(adNetworkId);
                        }
                        catch (ArgumentException)
                        {
                            LogManager.sharedManager.LogError(String.Format("Failed converting the '{0}' string to AdNetworkId enum",adNetorkJson.str));
                        }
                    }
                }

                if (onCompletion != null)
                {
                    onCompletion();
                }
                
            }
        });
    }

    public List<MoreGamesTileData> getMoreGamesTilesList()
    {
        return moreGamesTilesList;
    }

    /// <summary>
    /// Needs a non-empty tile list and a background URL. The background failure handler nulls the
    /// URL, so later presses skip straight to the fallback.
    /// </summary>
    private bool hasMoreGamesData()
    {
        return (moreGamesTilesList != null && moreGamesTilesList.Count > 0 && moreGamesBackgroundURL != null);
    }

    /// <summary>
    /// Fallback for when the more-games screen can't be shown. The background and each tile
    /// download can fail, and every failure calls this, so the flag limits it to one run per
    /// showMoreGames call. It reports a "link" press with AdAppID, then opens the ad URL or
    /// Chartboost's more-apps page.
    /// </summary>
    public void onCantOpenMoreGamesScreen()
    {
        if (_hasOpenedArchmera == false)
        {
            _hasOpenedArchmera = true;
            reportMoreGamesPress("link", AdAppID);
            switch (instance.moreGamesAction)
            {
                case MoreGamesAction.OPEN_URL_ACTION:
                    Tools.openUrl(instance.adUrl);
                    break;
                case MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS:
                    // Shows Chartboost's page only if it is already cached, otherwise opens the ad
                    // URL. Caching is requested afterwards either way, so the next press may find
                    // the page ready.
                    if (ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default))
                    {
                        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
                        LogManager.sharedManager.Log("Chartboost show more apps called");
                        AnalyticsManager.sharedManager().logEvent("Chartboost show more apps called");
                    }
                    else
                    {
                        Tools.openUrl(instance.adUrl);
                    }

                    ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
                    break;
                default:
                    Tools.openUrl(instance.adUrl);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the background and every tile texture, then hands them to onMoreGamesLoaded once all
    /// are in. Downloads finish in any order, so the background callback and each tile callback
    /// both test whether everything is done; whichever completes last makes the call.
    /// </summary>
    public void showMoreGames(Action<Texture2D, List<Texture2D>> onMoreGamesLoaded)
    {
        _hasOpenedArchmera = false;
        AnalyticsManager.sharedManager().logEvent("More Games Pressed");
        AnalyticsManager.sharedManager().reportEvent("MORE_GAMES_OPENED",
            Reporter.makeStandardReport(player));

        if (hasMoreGamesData()) 
        {
            LoadingManager.sharedManager().startLoading(35, "loading...");
            Texture2D background = null;
            // Pre-filled with nulls so each tile callback can write into its own index, whatever
            // the arrival order.
            List<Texture2D> tileTextures = new List<Texture2D>(getMoreGamesTilesList().Count);

            for (int i = 0; i < getMoreGamesTilesList().Count; i++)
            {
                tileTextures.Add(null);
            }

            // Counts successful tile downloads only. A failed tile never increments it, so the
            // screen is not shown and the fallback runs instead.
            int texturesFinishedDownloading = 0;

            CachingManager.instance.LoadImageFromCacheOrWeb(moreGamesBackgroundURL, this,
            delegate(Texture2D texture, object sender)
            {
                background = texture;
                // Example with 3 tiles: if all three tiles finished first, the counter is already
                // 3 and this background callback makes the call; otherwise the last tile callback
                // does.
                if ((texturesFinishedDownloading == AdManager.instance.getMoreGamesTilesList().Count) && (background != null))
                {
                    LoadingManager.instance.stopLoading();
                    onMoreGamesLoaded(background, tileTextures);
                }

            },
            delegate(object sender)
            {
                LogManager.sharedManager.LogError("Could Not Download Background for More Games");
                LoadingManager.instance.stopLoading();
                moreGamesBackgroundURL = null;  // Force regular ad screen in this case
                onCantOpenMoreGamesScreen();
            });

            // The boxed id is passed as the sender and cast back to the tile's list index in the
            // callback.
            int id = 0;

            foreach (MoreGamesTileData data in instance.getMoreGamesTilesList())
            {

                CachingManager.instance.LoadImageFromCacheOrWeb(data.ImageURL, id,
              
                delegate(Texture2D texture, object sender)
                {
                    int index = (int)sender;
                    tileTextures[index] = texture;
                    texturesFinishedDownloading++;
                    if (texturesFinishedDownloading == AdManager.instance.getMoreGamesTilesList().Count)
                    {
                        if (background != null)
                        {
                            LoadingManager.instance.stopLoading();
                            onMoreGamesLoaded(background, tileTextures);
                        }
                    }
                },
                delegate(object sender)
                {
                    // A failed tile stops the loading indicator while the other downloads keep
                    // running; the guard flag keeps the fallback to a single run.
                    LogManager.sharedManager.LogError("Could Not Download tile for More Games");
                    LoadingManager.instance.stopLoading();
                    onCantOpenMoreGamesScreen();
                });
                id++;
            }
        }
        else
        {
            onCantOpenMoreGamesScreen();
        }
    }

    /// <summary>
    /// Sends a MORE_GAMES event with the source and target app id; tile width and index are added
    /// only when a tile is given.
    /// </summary>
    public void reportMoreGamesPress(string source, string app_id, MoreGamesTileData tileData = null)
    {
        LogManager.sharedManager.Log("More Games app_id:" + app_id);
        Dictionary<string, string> additional_params = new Dictionary<string, string>() {
            { "source", source },
            {"to_app_id", app_id }
        };
        if (tileData != null)
        {
            additional_params.Add("isWide", tileData.isWide.ToString());
            additional_params.Add("tileIndex", tileData.index.ToString());
        }

        AnalyticsManager.sharedManager().reportEvent("MORE_GAMES", Reporter.makeStandardReportWithParameters(player, additional_params));
    }

    /// <summary>
    /// Fetches tile and background data and starts loading each image into the cache with no
    /// callbacks, so showMoreGames later finds them ready. The stored tile list is replaced as a
    /// whole only after every entry has been read.
    /// </summary>
    public void preFetchMoreGames (Player player)
    {
        List<MoreGamesTileData> moreGamesDataList = new List<MoreGamesTileData>();

        ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
        serverRequest.sendRequest("getmoregames.php", delegate(WWW www)
        {
            LogManager.sharedManager.Log("getmoregames:" + www.text);
            
            JSONObject fullResponse = new JSONObject(www.text);
            if (fullResponse !=null)
            {
                JSONObject moreGamesDataJSON = fullResponse.GetField("more_games_data");

                for (int i = 0; i < moreGamesDataJSON.Count; i++)
                {
                    JSONObject currentMoreGamesData = moreGamesDataJSON[i];
                    JSONObject gameImageURLJSON = currentMoreGamesData.GetField("game_image_url");
                    JSONObject gameURLJSON = currentMoreGamesData.GetField("game_url");
                    JSONObject isWideJSON = currentMoreGamesData.GetField("isWide");
                    JSONObject appIdJSON = currentMoreGamesData.GetField("app_id");

                    CachingManager.instance.LoadImageFromCacheOrWeb(gameImageURLJSON.str, null, null, null);

                    MoreGamesTileData imageData = new MoreGamesTileData();
                    imageData.GameURL = gameURLJSON.str;
                    imageData.ImageURL = gameImageURLJSON.str;
                    imageData.app_id = appIdJSON.str;
                    // Only the exact string "1" marks a tile wide; any other value leaves isWide
                    // at its default.
                    if (isWideJSON.str.Equals("1"))
                    {
                        imageData.isWide = true;
                    }

                    moreGamesDataList.Add(imageData);
                }

                JSONObject moreGamesBackground = fullResponse.GetField("more_games_background");
                if (moreGamesBackground != null && moreGamesBackground[0] != null)
                {
                    // This local shadows the field of the same name; the field is set further
                    // down, after the tile list, from the same first element.
                    string moreGamesBackgroundURL = moreGamesBackground[0].str;

                    if (moreGamesBackgroundURL != null)
                    {
                        //load moregames background by backgrounds url while we are waiting for the tiles.

                        CachingManager.instance.LoadImageFromCacheOrWeb(moreGamesBackgroundURL, this, null, null);
                    }
                }


                moreGamesTilesList = moreGamesDataList;
                if (moreGamesBackground != null && moreGamesBackground[0] != null)
                {
                    moreGamesBackgroundURL = moreGamesBackground[0].str;
                }
            }
        });
    }

    /// <summary>
    /// Requests a sliding ad and always calls onCompletion, with an empty AdData when the response
    /// has no ads. Only the first ad in the list is used.
    /// </summary>
    public void fetchSlidingAd(IPlayer player, Action<AdData> onCompletion)
    {
        AdData sliderData = new AdData();
        ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
        serverRequest.sendRequest("getSlidingAd.php", delegate(WWW www)
        {
            LogManager.sharedManager.Log("getSlidingAd:" + www.text);
            JSONObject fullResponse = new JSONObject(www.text);
            if (fullResponse != null)
            {
                JSONObject adsJson = fullResponse.GetField("ads");
                if (adsJson && adsJson.Count > 0)
                {
                    JSONObject adJson = adsJson[0];
                    JSONObject adImageUrlJson = adJson.GetField("ad_image_url");
                    JSONObject adUrlJson = adJson.GetField("ad_url");
                    JSONObject adDurationJson = adJson.GetField("ad_duration");
                    sliderData.ImageURL = adImageUrlJson.str;
                    sliderData.AdURL = adUrlJson.str;
                    // The duration overrides the AdData default only when it parses to a positive
                    // integer: "15" gives 15 seconds, while "0" or "abc" leave the default.
                    int duration = 0;
                    int.TryParse(adDurationJson.str, out duration);
                    if (duration > 0)
                    {
                        sliderData.Duration_Sec = duration;
                    }
                }
            }
            if (onCompletion != null)
            {
                onCompletion(sliderData);
            }
        });
    }
    

    /// <summary>
    /// Stores the ad URL, more-games action and app id from the response. Each is updated only when
    /// its field is present, and an action string matching neither constant keeps the previous
    /// action.
    /// </summary>
    public void LoadAdUrl(IPlayer player)
    {
        ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
        serverRequest.sendRequest("getAdUrl.php", delegate(WWW www)
        {
            LogManager.sharedManager.Log("getAdUrl:" + www.text);
            JSONObject response = new JSONObject(www.text);
            if (response)
            {
                JSONObject adUrlJson = response.GetField("adUrl");
                if (adUrlJson)
                {
                    adUrl = adUrlJson.str;
                }
                JSONObject actionJson = response.GetField("action");
                if (actionJson)
                {
                    if (actionJson.str.Equals(OPEN_URL_ACTION_STRING))
                    {
                        moreGamesAction = MoreGamesAction.OPEN_URL_ACTION;
                    }
                    else if (actionJson.str.Equals(OPEN_CHARTBOOST_MORE_APPS_STRING))
                    {
                        moreGamesAction = MoreGamesAction.OPEN_CHARTBOOST_MORE_APPS;
                    }
                }
                JSONObject app_id_json = response.GetField("app_id");
                if (app_id_json)
                {
                    AdAppID = app_id_json.str;
                }

            }
        });
    }

    /// <summary>
    /// Until this response arrives shouldDisplayAds keeps its Awake value of true, so interstitials
    /// requested earlier are still attempted.
    /// </summary>
    public void LoadShouldDisplayAds(IPlayer player)
    {
        ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
        serverRequest.sendRequest("getShouldDisplayAds.php", delegate(WWW www)
        {
            LogManager.sharedManager.Log("getShouldDisplayAds:" + www.text);
            JSONObject response = new JSONObject(www.text);
            if (response)
            {
                JSONObject shouldDisplayAdsJson = response.GetField("shouldDisplayAds");
                if (shouldDisplayAdsJson)
                {
                    shouldDisplayAds = shouldDisplayAdsJson.b;
                }
            }
        });
    }

    /// <summary>
    /// Does nothing while no player has been set. A response with success true, a string promotion
    /// and an object promotion_data goes to showPromotionByPromotionType; a success false response
    /// is dropped without a log.
    /// </summary>
    public void showPromotion(string placement)
    {
        if (player != null)
        {
            ServerRequest serverRequest = Reporter.getStandardServerRequest(player);
            serverRequest.addField("placement", placement);
            serverRequest.sendRequest("getpromotionbyplacement.php", delegate(WWW www)
            {
                LogManager.instance.Log(string.Format("the promotion for placement {0} is {1}",placement, www.text));
                JSONObject response = new JSONObject(www.text);
                if (response)
                {
                    if (response.hasFieldOfType("success", JSONObject.Type.BOOL))
                    {
                        bool success = response.GetField("success").b;
                        if (success)
                        {
                            if (response.hasFieldOfType("promotion", JSONObject.Type.STRING) && response.hasFieldOfType("promotion_data", JSONObject.Type.OBJECT))
                            {
                                string promotion = response.GetField("promotion").str;
                                showPromotionByPromotionType(promotion, response.GetField("promotion_data"));

                            }
                            else
                            {
                                LogManager.sharedManager.LogWarnning("did not find promotion field in response");
                            }
                        }
                    }
                }
                else
                {
                    LogManager.sharedManager.LogWarnning("failed to parse getpromotionbyplacement response");
                }

            });

        }
    }


    /// <summary>
    /// Only single_pack_promotion is handled; any other promotion type is ignored.
    /// </summary>
    private void showPromotionByPromotionType(string promotion,JSONObject data)
    {
        if (promotion.Equals(SINGLE_PACK_PROMOTION)){
            singlePackData.loadData(data,OnShowSinglePack,null);
        }
    }

    /// <summary>
    /// Raises onShowSinglePack only when the loaded deal reports it is ready to display.
    /// </summary>
    private void OnShowSinglePack(SinglePackDealData dealData)
    {
        if (dealData.isReadyToDisplay)
        {
            if (onShowSinglePack != null)
            {
                onShowSinglePack(dealData);
            }
        }
        else
        {
            LogManager.sharedManager.Log("SinglePack promotion is not ready");
        }
    }

    /// <summary>
    /// Does nothing while the server has turned ads off. With refreshPriorityList, the order is
    /// fetched first and the coroutine starts from that callback; otherwise the stored list for the
    /// placement is used as is.
    /// </summary>
    public void ShowInterstitial(string placement, bool refreshPriorityList = true)
    {
        if (!shouldDisplayAds)
        {
            return;
        }
        if (refreshPriorityList)
        {
            getAdNetworksPriority(placement, delegate()
            {
                // A copy is passed because a later getAdNetworksPriority call clears and refills
                // the stored list, which would break enumeration inside a running coroutine.
                StartCoroutine(ShowInterstitialCoroutine(placement,new List<AdNetworkId>(adNetworksPriorities[placement])));
            });
            
        }
        else
        {
            StartCoroutine(ShowInterstitialCoroutine(placement,new List<AdNetworkId>(adNetworksPriorities[placement])));
        }
    }

    /// <summary>
    /// Tries networks in priority order: asks each to show, waits frame by frame while it is still
    /// processing, and stops at the first one reporting the interstitial displayed. Ids with no
    /// registered network are skipped. After every id that doesn't end the loop, it waits 2 seconds
    /// before the next. index follows the loop position, so it names the same network as
    /// adNetworkId.
    /// </summary>
    private IEnumerator ShowInterstitialCoroutine(string placement, List<AdNetworkId> adNeworksPriortyByPlacement)
    {
        int index = 0;

        foreach (AdNetworkId adNetworkId in adNeworksPriortyByPlacement)
        {
            if (adNetworksDictionary.ContainsKey(adNetworkId))
            {
                AdNetwork adNetwork = adNetworksDictionary[adNetworkId];
                adNetwork.ShowInterstitial(placement);
                while (adNetwork.IsInterstitialBeingProcessed(placement))
                {
                    yield return null;
                }
                if (adNetwork.IsInterstitialDisplayed(placement))
                {
                    LogManager.sharedManager.Log("Interstial Ad Show Start: " + adNeworksPriortyByPlacement[index].ToString() + "---Placement: " + placement);
                    AnalyticsManager.sharedManager().logEvent("Interstial Ad Show Start: " + adNeworksPriortyByPlacement[index].ToString() + "---Placement: " + placement);
                    break;
                }
            }
        index++;
        yield return new WaitForSeconds(2f);
    }
        LogManager.sharedManager.Log("Couldnt create Interstial for Placement: " + placement);
    }




    /// <summary>
    /// Shows the sale promo at most once a day. Days counts whole days, so if the last display was
    /// at 10:00, a call at 09:59 the next day (23h59m) is skipped and one at 10:00 proceeds. It
    /// also skips when a SalePromoScreen is already in the scene.
    /// </summary>
    public void openSalePromo()
    {
        DateTime now = DateTime.Now;
        TimeSpan duration = (now.Subtract(lastSalePromoDisplayTime));
        if (duration.Days >= 1)
        {
            SalePromoScreen salePromoScreenInstance = (SalePromoScreen)FindObjectOfType(typeof(SalePromoScreen));
            if (salePromoScreenInstance)
            {
                LogManager.sharedManager.LogWarnning("Trying to open sale promo: sale promo already open");
            }
            else
            {
                LoadPromoImageFromURL(salePromoImageURL);
            }

        }
    }

    /// <summary>
    /// On a loaded texture, subscribers get it only while the game isn't paused (timeScale above
    /// zero). The display time is recorded either way, so a paused or unsubscribed load still
    /// restarts the one-day wait. A failed load records nothing, so the next call tries again.
    /// </summary>
    void LoadPromoImageFromURL(string imageUrl)
    {
        LogManager.sharedManager.Log("Start loading image: " + imageUrl);
        CachingManager.instance.LoadImageFromCacheOrWeb(imageUrl, this, delegate(Texture2D texture, object sender)
        {
            if (onSalePromoDisplay != null)
            {
                if (Time.timeScale > 0f)
                {
                    onSalePromoDisplay(texture);
                }
                

            }
            lastSalePromoDisplayTime = DateTime.Now;

        },
            delegate(object sender)
            {
                LogManager.sharedManager.LogError("Could not load Promo Image, Not Displaying");
            });
    }

    /// <summary>
    /// Both pause and continue go straight to the MelriRia network registered in Awake, relying on
    /// the same cast as RegisterAdNetworks.
    /// </summary>
    public void PauseShowingSlidingOffers()
    {
        MelriRiaAdNetwork melriRiaAdNetwork = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
        melriRiaAdNetwork.PauseShowingSlidingOffers();
    }

    public void ContinueShowingSlidingOffers()
    {
        MelriRiaAdNetwork melriRiaAdNetwork = adNetworksDictionary[AdNetworkId.MelriRia] as MelriRiaAdNetwork;
        melriRiaAdNetwork.ContinueShowingSlidingOffers();
    }

    void OnDisable()
    {
    }
}

}
