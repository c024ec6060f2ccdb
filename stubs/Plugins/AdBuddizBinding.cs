// Stand-in for the AdBuddiz ad service binding. No ad is ever ready and none is shown.
public class AdBuddizBinding {
	public static bool IsReadyToShowAd(){
		return false;
	}

	public static void ShowAd(){
	}
}
