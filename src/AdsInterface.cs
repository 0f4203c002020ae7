namespace AssemblyCSharp
{
	/// <summary>
	/// An ad network on the Plugins object; Plugins asks each in turn for a video or an interstitial.
	/// </summary>
	public interface AdsInterface
	{
		bool isVideoAvilable { get; }
		bool isInterstitialAvilable { get; }
		void PlayVideo();
		void PlayInterstitial();
	}
}
