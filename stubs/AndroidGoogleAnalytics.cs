// Stand-in for the Android Google Analytics plugin: events are logged, nothing is sent.
public class AndroidGoogleAnalytics : UnityEngine.MonoBehaviour
{
    public static AndroidGoogleAnalytics instance;

    void Awake() => instance = this;

    public void SendEvent(string category, string action, string label) => UnityEngine.Debug.Log("analytics: " + category + " " + action + " " + label);
}
