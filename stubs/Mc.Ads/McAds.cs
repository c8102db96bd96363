// Stand-in for the Mc.Ads ad-mediation SDK (Configurator, RewardedVideos, Interstitials, placements, listeners): a
// local mediation with nothing to download. Setup reports both networks ready; a placement loads when asked, and
// showing it plays the whole ad at once, calling the listener on a later frame as the SDK would: shown, rewarded
// (rewarded videos) and dismissed.
using UnityEngine;

namespace Mc.Ads
{
	public interface ConfiguratorListener
	{
		void OnMoPubInitialized();
		void OnTapJoyInitialized(bool success);
	}

	public interface RewardedVideosListener
	{
		void OnRewardedVideoLoaded(RewardedVideosPlacement placement, string providerName, bool success);
		void OnRewardedVideoShown(RewardedVideosPlacement placement, string providerName, bool success);
		void OnRewardedVideoRewarded(RewardedVideosPlacement placement, string providerName, string currency, int amount);
		void OnRewardedVideoDismissed(RewardedVideosPlacement placement, string providerName);
	}

	public interface InterstitialsListener
	{
		void OnInterstitialLoaded(InterstitialsPlacement placement, string providerName, bool success);
		void OnInterstitialShown(InterstitialsPlacement placement, string providerName, bool success);
		void OnInterstitialClicked(InterstitialsPlacement placement, string providerName);
		void OnInterstitialDismissed(InterstitialsPlacement placement, string providerName);
	}

	public static class Configurator
	{
		static ConfiguratorListener listener;

		public static void SetListener(ConfiguratorListener configuratorListener)
		{
			listener = configuratorListener;
		}

		/// <summary>
		/// The stub drops consent, logging and the user id, so no ad network receives them, whereas
		/// the SDK passes them on to its networks.
		/// </summary>
		public static void SetUserConsentGDPR(bool consent)
		{
		}

		public static void SetLoggingEnabled(bool enabled)
		{
		}

		public static void SetUserId(string id)
		{
		}

		public static void SetupMoPub(string adUnitId)
		{
			Engine.Later(() => listener?.OnMoPubInitialized());
		}

		public static void SetupTapjoy(string sdkKey)
		{
			// The stub always reports Tapjoy as set up one frame later, while the SDK's success
			// flag can be false when setup fails.
			Engine.Later(() => listener?.OnTapJoyInitialized(true));
		}
	}

	public abstract class Placement
	{
		internal const string MoPub = "MoPub";
		bool loading;
		bool ready;

		public bool IsLoading()
		{
			return loading;
		}

		public bool IsReady()
		{
			return ready;
		}

		public void Preload()
		{
			if (loading || ready)
				return;
			loading = true;
			// The stub's loading always succeeds on the next frame, while the SDK can report a
			// failed load through the success flag of OnRewardedVideoLoaded or
			// OnInterstitialLoaded.
			Engine.Later(() =>
			{
				loading = false;
				ready = true;
				Loaded();
			});
		}

		public void Show()
		{
			bool wasReady = ready;
			ready = false;
			Engine.Later(() => Played(wasReady));
		}

		internal abstract void Loaded();
		internal abstract void Played(bool success);
	}

	public class RewardedVideosPlacement : Placement
	{
		internal override void Loaded()
		{
			RewardedVideos.listener?.OnRewardedVideoLoaded(this, MoPub, true);
		}

		internal override void Played(bool success)
		{
			var listener = RewardedVideos.listener;
			if (listener == null)
				return;
			listener.OnRewardedVideoShown(this, MoPub, success);
			if (!success)
				return;
			listener.OnRewardedVideoRewarded(this, MoPub, string.Empty, 0);
			listener.OnRewardedVideoDismissed(this, MoPub);
		}
	}

	public class InterstitialsPlacement : Placement
	{
		internal override void Loaded()
		{
			Interstitials.listener?.OnInterstitialLoaded(this, MoPub, true);
		}

		internal override void Played(bool success)
		{
			var listener = Interstitials.listener;
			if (listener == null)
				return;
			listener.OnInterstitialShown(this, MoPub, success);
			if (success)
				listener.OnInterstitialDismissed(this, MoPub);
		}
	}

	public static class RewardedVideos
	{
		internal static RewardedVideosListener listener;

		public static void SetListener(RewardedVideosListener rewardedVideosListener)
		{
			listener = rewardedVideosListener;
		}

		public static RewardedVideosPlacement CreteMoPubPlacement(string adUnitId)
		{
			// The stub ignores the ad unit id, so every placement behaves alike, while the SDK
			// loads the ads of that unit.
			return new RewardedVideosPlacement();
		}
	}

	public static class Interstitials
	{
		internal static InterstitialsListener listener;

		public static void SetListener(InterstitialsListener interstitialsListener)
		{
			listener = interstitialsListener;
		}

		public static InterstitialsPlacement CreateMoPubPlacement(string adUnitId)
		{
			return new InterstitialsPlacement();
		}
	}
}
