/*
 * Maps ad placement names to analytics event ids and reports video-ad and level progress through
 * TjManager. The static constructor fills the placement table once. Each VideoAD_ method looks up
 * the id and sends custom events. Level_Enter stores a level name that Level_Fail and Level_Succ
 * reuse, so Level_Enter must run first for those calls to report the right level.
 */
using System.Collections.Generic;
using UnityEngine;
using Wb;
using Wb.Extend;

public class GameTJ{

	static Dictionary<string,string> videoAdEvents = new Dictionary<string,string>();
	
	static GameTJ(){
		initVideoAdEvents();
	}
	
	static void initVideoAdEvents(){
        videoAdEvents.Clear();
        videoAdEvents.Add("dj_mfzs","hcdj_AD_dj");
		videoAdEvents.Add("box_mfzs","hcdj_AD_box");
		videoAdEvents.Add("buff_mfzs","hcdj_AD_buff");
		videoAdEvents.Add("gold_mfzs","hcdj_AD_gold");
		videoAdEvents.Add("level_win_mfzs","hcdj_AD_level_win");
		videoAdEvents.Add("level_fail_mfzs","hcdj_AD_level_fail");
		videoAdEvents.Add("double_mfzs","hcdj_AD_double");
		videoAdEvents.Add("gift_mfzs","hcdj_AD_gift");
		videoAdEvents.Add("home_mfzs","hcdj_AD_home");
	}
	
	/// <summary>
	/// An unknown placement name gives an empty id rather than failing, and the events are still
	/// sent with that empty id.
	/// </summary>
	static string videoAdEventId(string adName){
		Debug.Log ("2020----GameTJ----videoAdEventId-----" + adName);
		string name = "";
		if (videoAdEvents.TryGetValue (adName, out name)) {
			return name;	
		}
		return "";
    }
	
	public static void VideoAD_Show(string adName){
		Debug.Log ("2020-----GameTJ--VideoAD_Show------" + adName);
		TjManager.Instance.TJCustomEvent ("onVideoShow", videoAdEventId (adName));//有效的视频广告展现数
    }
    
	public static void VideoAD_Play(string adName){
		Debug.Log ("2020-----GameTJ--VideoAD_Play------" + adName);
		// Reaches the running Android activity through the Unity player class and calls its
		// showReward method with the argument 0, which works only on an Android player.
		AndroidJavaObject currentActivity= new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call<string>("showReward",new object[]{0});

        // The success events are sent as soon as the call returns, with no result taken from the
        // activity.
        VideoAD_Success(adName);
    }
	
	public static void VideoAD_Success(string adName){
        TjManager.Instance.TJCustomEvent("onVideoCompleted", videoAdEventId(adName));//有效的视频广告播放数
        // A successful view sends both the completed event and the finish event, while
        // VideoAD_Fail sends only the finish event.
        TjManager.Instance.TJCustomEvent("onVideoFinish", videoAdEventId(adName));//有效的视频广告完成数
    }
    
	public static void VideoAD_Fail(string adName){
        TjManager.Instance.TJCustomEvent("onVideoFinish", videoAdEventId(adName));//视频播放终止统计
    }

    static string currLevelName;
	
	static void setLevelName(int id){
		// For example, id 7 gives "level_7".
		currLevelName = "level_"+id;
	}
	
	public static void Level_Enter(int id){
		setLevelName (id);
		TjManager.Instance.StartLevel (currLevelName);
    }
	
	public static void Level_Fail(){
        TjManager.Instance.FailLevel(currLevelName, "");
    }
    
	public static void Level_Succ(){
        TjManager.Instance.FinishLevel(currLevelName, "");
    }
}
