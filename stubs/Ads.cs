// Stand-in for the ad service: an ad is logged and counted, none is shown.
public class Ads : UnityEngine.MonoBehaviour
{
    public int shownCount;

    public void ShowAds()
    {
        shownCount++;
        UnityEngine.Debug.Log("ad shown");
    }
}
