/// <summary>
/// Holds the target URL, image URL, placement and target app id for one interstitial; the
/// constructor sets both URLs to empty strings, while placement and app id start null until
/// assigned.
/// </summary>
public class InterstitialData{

	private string url;
	private string imageUrl;

	private string _placement;
	private string _app_id;

	public InterstitialData ()
	{
		imageUrl = string.Empty;
		url = string.Empty;
	}

	public string ImageURL{
		get{
			return this.imageUrl;
		}
		set{
			imageUrl = value;
		}
	}
	
	public string AdURL{
		get{
			return this.url;
		}
		set{
			url = value;
		}
	}

	public string placement{
		get{
			return this._placement;
		}
		set{
			_placement = value;
		}
	}

	public string to_app_id{
		get{
			return this._app_id;
		}
		set{
			_app_id = value;
		}
	}



}
