// Stand-in for the ad network that HeyZapHandler calls. No ads are served here: a fetch loads an ad at once
// while the network has fill, and showing a loaded ad plays it at once and reports it "finished".
using System;

public class HZAd {
	public static HZAd Incentivized = new HZAd("rewarded"), Interstitial = new HZAd("interstitial");
	public bool fill = true;
	public Action<string> listener;
	readonly string kind;
	bool loaded;

	public HZAd(string kind) { this.kind = kind; }

	public void Fetch() => loaded = fill;
	public bool IsAvailable() => loaded;

	public void Show() {
		if (!loaded) return;
		loaded = false;
		Console.WriteLine("Ad network: " + kind + " ad played to the end");
		listener?.Invoke("finished");
	}
}
