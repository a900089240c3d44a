/*
 * Manages locale selection and the loading of stage content, which can come from downloaded asset
 * bundles or from the built-in Resources folder. Each frame it maps the system language to a code
 * and switches the localization manager when that code changes, raising onLanguageChange.
 * DownloadStage asks the server for a bundle URL, or uses the local cache, then runs the
 * loadAssetBundle coroutine. That coroutine reports progress, stores the bundle by stage name,
 * records its version in preferences and raises onDownloadCompleted. The Load methods look up
 * assets first in the bundle keyed by requestTag, then in Resources, so stages must be loaded
 * before their bundle assets can be found.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using MelriRia;


    public class ResourceManager : MonoBehaviour
    {
        /// <summary>
        /// Stage names listed here are skipped by DownloadStage's in-progress tracking only through
        /// currentlyDownloadingStages; this list itself is read nowhere in this class.
        /// </summary>
        public List<string> extraPrefabNames;
        
        public string debugLocal;

        /// <summary>
        /// English language names, matching the keys of languageDictionary, whose codes should be
        /// ignored so the game falls back to English.
        /// </summary>
        public List<string> unsupportedLanguages = new List<string>();
        
        /// <summary>
        /// Maps the English name reported by the system to the language code handed to the
        /// localization manager.
        /// </summary>
        Dictionary<string,string> languageDictionary = new Dictionary<string, string>() {
            { "English", "en" },
            { "Spanish", "es"},
            { "German", "de"},
            { "French", "fr"},
            { "Italian", "it"},
            { "Russian", "ru"},
            { "Turkish", "tr"},
            { "Portuguese", "pt-BR"},
            { "Chinese", "zh-CHS"},
            { "Japanese", "ja"}
        };
        
        /// <summary>
        /// Raised from Update after each successful language switch, with this manager as sender
        /// and empty event args.
        /// </summary>
        public EventHandler onLanguageChange;
        
        
        /// <summary>
        /// Receives the stage name and the current download progress, from 0 to 1, at most about
        /// once per one percent of progress.
        /// </summary>
        public event Action<string,float> onDownloadProgressChange;
        /// <summary>
        /// Raised once per attempt, from loadAssetBundle or from DownloadStage's server callbacks,
        /// for both success and failure.
        /// </summary>
        public event Action<string,DownloadCompletionInfo> onDownloadCompleted;
        
        public enum DownloadCompletionResult{
            DownloadSucceeded,
            DownloadFailed
        }
        
        public struct DownloadCompletionInfo{
            
            public string stageName;
            
            public bool localDownload;
            
            public DownloadCompletionResult result;
        }

        /// <summary>
        /// Stage names with a server request or bundle load still running; each path that ends an
        /// attempt removes the name again.
        /// </summary>
        List<string> currentlyDownloadingStages = new List<string>();

        /// <summary>
        /// Bundles keyed by stage name; the Load methods use requestTag as the key into this
        /// dictionary.
        /// </summary>
        private Dictionary<string,AssetBundle> loadedAssetBundles = new Dictionary<string, AssetBundle>();

        IEnumerator internetConnectionTestCoroutine;

        /// <summary>
        /// Set by Awake, so if several managers exist the one that woke last is returned.
        /// </summary>
        private static ResourceManager instance;

        public static ResourceManager sharedManager
        {
            get
            {
                return instance;
            }
        }
        
        void Awake()
        {
            instance = this;
        }
        
        // Update is called once per frame
        void Update ()
        {
            // Runs every frame, so a change of system language is picked up while the game is
            // running; the switch itself only happens when the code differs from the loaded one.
            string preferredLanguage = getLanguageCode(MelriRia.LocalizationManager.sharedManager.GetSystemLanguageEnglishName());
            if(MelriRia.LocalizationManager.sharedManager.IsLanguageSupported(preferredLanguage))
            {
                if(MelriRia.LocalizationManager.sharedManager.LoadedLanguage != preferredLanguage)
                {
                    MelriRia.LocalizationManager.sharedManager.ChangeLanguage(preferredLanguage);
                    Debug.Log("changed language to:" + preferredLanguage);
                    if(onLanguageChange!=null){
                        onLanguageChange(this,System.EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Any name that is missing from the dictionary or listed in unsupportedLanguages yields
        /// "en"; for example "Turkish" gives "tr" unless "Turkish" is in unsupportedLanguages.
        /// </summary>
        private string getLanguageCode(string languageName)
        {
            string languageCode = "en";
            
            if(languageDictionary.ContainsKey(languageName))
            {
                if(!unsupportedLanguages.Contains(languageName))
                {
                    languageCode = languageDictionary[languageName];
                }
            }
            
            return languageCode;        
        }

        /// <summary>
        /// A version of 0 marks a stage that needs no bundle, so it counts as loaded; otherwise it
        /// is loaded only once its bundle is in loadedAssetBundles.
        /// </summary>
        public bool isStageAssetBundleLoaded (string stageName)
        {
            StageConfiguration config = getStageConfiguration(stageName);


			if(0 < config.version){
					
				if(!loadedAssetBundles.ContainsKey(stageName))
				{
					return false;
				}
			}

			return true;
        }

        /// <summary>
        /// Linear search over the game configuration by exact name; returns null when no stage
        /// matches.
        /// </summary>
        public StageConfiguration getStageConfiguration(string stageName)
        {
            foreach(StageConfiguration stage in GameConfig.data.STAGE_CONFIGURATIONS)
            {
                if(stage.name == stageName)
                {
                    return stage;
                } 
            }
            return null;

        }

        /// <summary>
        /// A download is needed unless Unity's cache holds "&lt;stage&gt;.unity3d" at the
        /// configured version and the version saved in preferences by loadAssetBundle matches too.
        /// For example, config version 3 with a cached version 3 but a saved version 2 still
        /// returns true.
        /// </summary>
        public bool needToDownloadStage (string stageName)
        {
            StageConfiguration config = getStageConfiguration(stageName);
            
            if(config.version == 0){
                return false;
            }

			int cachedStageVersion = 0;
			
			// The saved version defaults to 0 when absent, and version 0 stages already returned
			// above, so a first run never matches.
			if (PlayerPreferencesWriter.HasKey (stageName + "Version")) {
				cachedStageVersion = PlayerPreferencesWriter.GetInt (stageName + "Version");
			}
            
			return !(Caching.IsVersionCached (stageName + ".unity3d",config.version) && cachedStageVersion == config.version);
        }

        public bool isStageDownloadInProgress (string stageName)
        {

            return currentlyDownloadingStages.Contains(stageName);
        }

        public void DownloadStage (string stageName, IPlayer player)
        {
            // Guards against starting a second load of the same stage or reloading a bundle
            // already held.
            if(isStageDownloadInProgress(stageName) || isStageAssetBundleLoaded(stageName)){

               LogManager.sharedManager.Log("Stage Already downloading or is Available");

                return;
            }

            StageConfiguration stageConfiguration = getStageConfiguration(stageName);
            
            bool needToDownload = needToDownloadStage(stageName);

            if(needToDownload)
            {
                if(stageConfiguration.name == stageName)
                {
                    if(stageConfiguration.version != 0)
                    {
                        // Marked as in progress before the server call, so repeated calls return
                        // early until the callbacks or the coroutine remove the name.
                        currentlyDownloadingStages.Add(stageName);
                        
                        Dictionary<String,string> parameters = new Dictionary<String, string>();
                        
                        parameters.Add("stage", stageName);
                        
                        ServerRequest getUpdates = Reporter.getStandardServerRequestWithParameters(player, parameters);
                        
                        // The server receives the wanted version so it can answer with a matching
                        // bundle URL.
                        getUpdates.addField("stage_version", stageConfiguration.version);
                        
                        getUpdates.sendRequest("getupdates.php",
                                               delegate(WWW completedRequest) {
                        
                            // A reply without a string "url" field counts as a failure and is
                            // reported the same way as a request error.
                            JSONObject completedData = new JSONObject(completedRequest.text);
                            
                            if(completedData.hasFieldOfType("url", JSONObject.Type.STRING))
                            {
                                
                                String downloadURL = completedData.GetField("url").str;

                                LogManager.sharedManager.Log("downloadURL=" + downloadURL);

                                // Remote bundles are loaded with localDownload false, so a failed
                                // load does not run the cache removal.
                                this.StartCoroutine(loadAssetBundle (downloadURL,stageName,stageConfiguration.version, false));
                            }
                            else{
                                // The failure event here leaves localDownload at its default of
                                // false.
                                currentlyDownloadingStages.Remove(stageName);
                                DownloadCompletionInfo info = new DownloadCompletionInfo ();
                                info.stageName = stageName;
                                info.result = DownloadCompletionResult.DownloadFailed;
                                if(onDownloadCompleted!=null)
                                {
                                    onDownloadCompleted (stageName, info);
                                }
                            }
                        },
                                               delegate(WWW completedRequest) {
                            
                            currentlyDownloadingStages.Remove(stageName);
                            
                            DownloadCompletionInfo info = new DownloadCompletionInfo ();
                            
                            info.stageName = stageName;
                            
                            info.localDownload = false;
                            
                            info.result = DownloadCompletionResult.DownloadFailed;
                            
                            if(onDownloadCompleted!=null)
                            {
                                onDownloadCompleted (stageName, info);
                            }
                            
                        });
                    }
                }
            }
            else
            {

                // Cached copies are loaded through the same coroutine using the file name as the
                // URL, with localDownload true.
                this.StartCoroutine(loadAssetBundle (stageName + ".unity3d", stageName, stageConfiguration.version, true));

            }
        }

        public void UnloadStage (string stageName)
        {
            if(loadedAssetBundles.ContainsKey(stageName))
            {
                // Unload(true) also unloads the assets that were loaded from the bundle, so
                // prefabs taken from it stop being valid.
                loadedAssetBundles[stageName].Unload(true);
                loadedAssetBundles.Remove(stageName);
            }
        }
        
        /// <summary>
        /// Loads one bundle through Unity's versioned cache, reporting progress until the request
        /// is done, then stores the result and raises onDownloadCompleted. The stage is removed
        /// from currentlyDownloadingStages on both success and failure.
        /// </summary>
        IEnumerator loadAssetBundle(string url,string name,int version,bool localDownload)
        {
            DownloadCompletionInfo info = new DownloadCompletionInfo ();
            
            info.stageName = name;
            
            info.localDownload = localDownload;
            
            float lastProgress = 0;
            
            float progressDelta = 0;
            
            
            float downloadProgress = 0f;
            float lastReportedProgress = 0f;
            const float ONE_PERCENT = 0.01f;

            bool isDownloadProgessUpdated = false;
            WWW wwwRequest = WWW.LoadFromCacheOrDownload (url, version);

            while (!wwwRequest.isDone)
            {
                downloadProgress =wwwRequest.progress; //store this off because accessing it is slow

                isDownloadProgessUpdated = false;

                
                // Progress is reported only after it has grown by more than one percent since the
                // last report; for example after a report at 0.20 the next one needs progress
                // above 0.21.
                if(onDownloadProgressChange!=null && wwwRequest.progress > lastReportedProgress+ONE_PERCENT){

                    onDownloadProgressChange(name, wwwRequest.progress);

                    lastReportedProgress = downloadProgress;
                    
                    if(downloadProgress > lastProgress)
                    {
                        progressDelta = downloadProgress - lastProgress;
                        
                        LogManager.sharedManager.Log("Download Progress = " + progressDelta);
                        // Each reported rise pauses the loop for two seconds, so progress events
                        // come at most once every two seconds or so.
                        yield return new WaitForSeconds(2f);
                    }
                    
                    lastProgress = downloadProgress;
                }

                LogManager.sharedManager.Log("progress now = " + downloadProgress);

                yield return null;
            }
            
            if(wwwRequest.isDone && wwwRequest.error == null)
            {
                
                LogManager.sharedManager.Log("assetBundle Loaded");
                
                AssetBundle bundle = wwwRequest.assetBundle;
                
                // Indexer assignment replaces any bundle already stored under this stage name
                // instead of throwing.
                loadedAssetBundles[name]=bundle;
                
                currentlyDownloadingStages.Remove(name);
                
                info.result = DownloadCompletionResult.DownloadSucceeded;
                
                LogManager.sharedManager.Log("Going to save off the version in preferences");
                
                // Saving the version is what lets needToDownloadStage treat the cached copy as
                // current on later runs.
                PlayerPreferencesWriter.SetInt(name + "Version",version);

            }
            else
            {
                LogManager.sharedManager.LogError("ERROR: could not load asset bundle , wwwError = " + wwwRequest.error);
                
                if(localDownload)
                {
                    RemoveAssetBundleFromCache(url,version);
                }
                
                currentlyDownloadingStages.Remove(name);
                
                info.result = DownloadCompletionResult.DownloadFailed;
                
            }
            // Disposed after the bundle reference has been taken from the request.
            wwwRequest.Dispose();
            Debug.Log (info.result);

            if(onDownloadCompleted!=null)
            {
                onDownloadCompleted(name,info);
            }
        }
        
        void RemoveAssetBundleFromCache (string url,int version)
        {
            uint crc = 305402420;
            WWW.LoadFromCacheOrDownload(url, version, crc); 
        }

        public GameObject LoadPrefab(string name)
        {
           // An empty tag turns the Resources lookup path into "/" plus the name before the
           // plain-name lookup is tried.
           return  LoadPrefab(name, string.Empty);
        }

        
        public void LoadPrefabAsync(string name, string requestTag, Action<GameObject> onPrefabLoad)
        {
            StartCoroutine(AsyncPrefabLoadRoutine(requestTag, name, onPrefabLoad));
        }
        
        /// <summary>
        /// Same three-step lookup as the synchronous LoadPrefab, but onPrefabLoad is called exactly
        /// once, with null when nothing is found.
        /// </summary>
        IEnumerator AsyncPrefabLoadRoutine(string requestTag, string name, Action<GameObject> onPrefabLoad)
        {
            if(loadedAssetBundles.ContainsKey (requestTag))
            {
                AssetBundle bundle = loadedAssetBundles[requestTag];
                AssetBundleRequest request = bundle.LoadAssetAsync(name, typeof(GameObject));
                yield return request;

                var prefab = (GameObject)request.asset;
                if(prefab != null)
                {
                    onPrefabLoad(prefab);
                    yield break;
                }
            }
            
            // Second step: a Resources asset under a folder named after the tag, e.g. name "Door"
            // with tag "Forest" gives "Forest/Door".
            string path = requestTag + "/" + name;
            ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>(path);
            yield return resourceRequest;

            GameObject gameObject = (GameObject)resourceRequest.asset;

            if(gameObject != null)
            {
                onPrefabLoad(gameObject);
                yield break;
            }

            ResourceRequest nameRequest = Resources.LoadAsync<GameObject>(name);
            yield return nameRequest;

            gameObject = (GameObject)nameRequest.asset;

            if(gameObject == null)
            {
                
                MelriRia.LogManager.sharedManager.LogError("could not find prefab: " + name);
            }
            onPrefabLoad(gameObject);
        }

        /// <summary>
        /// Looks in the bundle stored under requestTag, then in Resources at "requestTag/name",
        /// then in Resources at the plain name; returns null and logs an error if all three fail.
        /// </summary>
        public GameObject LoadPrefab(string name,string requestTag)
        {
            if(loadedAssetBundles.ContainsKey (requestTag))
            {
                AssetBundle bundle = loadedAssetBundles[requestTag];
                
                var prefab = (GameObject)bundle.LoadAsset(name,typeof(GameObject));
                
                if(prefab != null)
                {
                    return prefab;
                }
            }

            string path = requestTag + "/" + name;
            GameObject gameObject = Resources.Load<GameObject>(path);
            
            if(gameObject != null)
            {
                return gameObject;
            }
            
            gameObject = Resources.Load<GameObject>(name);
            
            if(gameObject == null)
            {
                
                MelriRia.LogManager.sharedManager.LogError("could not find prefab: " + name);
                return null;
            }

            return gameObject;
        }

        /// <summary>
        /// Uses the same bundle, tagged-path and plain-name order as LoadPrefab, but for audio
        /// clips, returning null after logging when none is found.
        /// </summary>
        public AudioClip LoadSound (string name, string requestTag)
        {
            if (loadedAssetBundles.ContainsKey (requestTag)) 
            {
                AssetBundle bundle = loadedAssetBundles [requestTag];
                
                var audioClip = (AudioClip)bundle.LoadAsset(name,typeof(AudioClip));

                if (audioClip != null) 
                {
                    return audioClip;
                }
            }

            string path = requestTag + "/" + name;
            AudioClip resourceClip = Resources.Load<AudioClip> (path);
            
            if(resourceClip != null)
            {
                return resourceClip;
            }

            resourceClip = Resources.Load<AudioClip> (name);

            if(resourceClip == null)
            {
                MelriRia.LogManager.sharedManager.LogError ("could not find audio clip: " + name);
            }
            
            return resourceClip;
        }

        /// <summary>
        /// Only the tagged Resources path is tried; there is no bundle or plain-name fallback, and
        /// null is returned after logging.
        /// </summary>
        public TextAsset LoadTextAsset (string name, string requestTag)
        {
            string path = requestTag + "/" + name;
            TextAsset text = Resources.Load<TextAsset> (path);
            
            if (text == null) 
            {
                MelriRia.LogManager.sharedManager.LogError ("could not find xml: " + path);
            }
            
            return text;
        }
        
        

    }
