/*
 * Shows an on-screen log of analytics events in debug builds only. SendData appends each message
 * under a dashed separator, Clear empties the log and Toggle shows or hides the panel. In other
 * builds the object deactivates itself in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnalyticDebug : MonoBehaviour {
    [SerializeField]
    private Text Data;

    [SerializeField]
    private GameObject panel;

    public static AnalyticDebug instance;

	void Awake () {
        if(!Debug.isDebugBuild){
            gameObject.SetActive(false);
            return;
        }
        DontDestroyOnLoad(gameObject);
        if (instance == null)
            instance = this;
        else if (instance != this)
            DestroyImmediate(gameObject);
	}

    public void Clear(){
        Data.text = string.Empty;
    }

    public void SendData(string msg){
        Data.text += "\n ---------- \n";
        Data.text += msg;
    }

    public void Toggle(){
        panel.SetActive(!panel.activeSelf);
    }
}
