/*
 * SendAnalytics sends a GameAnalytics design event named by header, with the loaded scene's name
 * appended when appendHeaderWithSceneName is set.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GeneralAnalyticsScript : MonoBehaviour {
	
	public string header;
	public bool appendHeaderWithSceneName;
	// Use this for initialization
	void Start () {
		
	}
	
	public void SendAnalytics(){
		if(appendHeaderWithSceneName){
			GameAnalytics.NewDesignEvent(header + Application.loadedLevelName);	
		}else{
			GameAnalytics.NewDesignEvent(header);	
		}
	}
}
