using UnityEngine;

namespace ChartboostSDK
{
	/// <summary>
	/// Values count up from 0 by position; inserting a member shifts every later value.
	/// </summary>
	public enum CBImpressionError
	{
			Internal, // An error occurred internally in the Chartboost framework.
			InternetUnavailable, // Internet connection is not available.
			TooManyConnections, // The instance has too many connections.
			WrongOrientation, // Orientation was wrong for the ad displayed.
			FirstSessionInterstitialsDisabled, //First impression (install) is not allowed.
			NetworkFailure, // There was a problem with the network connection.
			NoAdFound, // There is no ad available to show.
			/// <summary>
			/// The explicit 8 skips 7, after NoAdFound's 6; later members continue at 9, ending
			/// with ErrorDisplayingView at 18.
			/// </summary>
			ImpressionAlreadyVisible = 8, // An impression is already visible on the screen.
			NoHostActivity, // There is no way to load or display the ad.
			UserCancellation, // The user canceled while the ad was loading.
			InvalidLocation,
			VideoUnAvailable, // getFileAsBytes returned false because video file not available.
			VideoIdMissing, // getVideoUrl returned an empty/null videoId.
			ErrorPlayingVideo,
			InvalidResponse, // The ad from the server was invalid.
			AssetsDownloadFailure, // Unable to download required additional assets.
			ErrorCreatingView, // There was a problem creating the ad view.
			ErrorDisplayingView, // There was a problem displaying the ad view.
	}
}
