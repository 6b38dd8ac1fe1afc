// Stand-in for the ad service's AdsManager: shows no ad, only counts the requests.
public class AdsManager
{
    public static AdsManager Instance = new AdsManager();
    internal int interstitialsAsked;
    public void ShowInterestial()
    {
        interstitialsAsked++;
    }
}
