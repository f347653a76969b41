using UnityEngine;

public class Init : MonoBehaviour {
    public static string appkey = "YOUR_APP_KEY";
    private string HZ_ID = "YOUR_HZ_ID";

    void Awake () {
	}

    // Use this for initialization
    void Start () {
        // Runs after all Awake calls; the store channel is hardcoded here.
        NativeSDK.InitSDK(HZ_ID, Init.appkey, "taptap");

    }

    // Update is called once per frame
    void Update () {
		
	}
}
