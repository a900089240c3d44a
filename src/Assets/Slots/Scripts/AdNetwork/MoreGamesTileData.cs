/*
 * Plain data for one more-games tile: image URL, game URL, a wide flag, app id and index. The
 * constructor sets both URLs to empty strings and wide to false, while the app id starts null and
 * the index 0.
 */
namespace MelriRia
{
	public class MoreGamesTileData{

		private string imageUrl;
		private string url;
		private bool wide;
		private string _app_id;
		private int _index;

		public MoreGamesTileData ()
		{
			imageUrl = url = string.Empty;
			isWide = false;
		}

		public string ImageURL{
			get{
				return this.imageUrl;
			}
			set{
				imageUrl = value;
			}
		}

		public string GameURL{
			get{
				return this.url;
			}
			set{
				url = value;
			}
		}

		public bool isWide{
			get{
				return this.wide;
			}
			set{
				wide = value;
			}
		}

		public string app_id{
			get{
				return this._app_id;
			}
			set{
				_app_id = value;
			}
		}

		public int index {
			get{
				return _index;
			}
			set{
				_index = value;
			}
		}

	}
}
