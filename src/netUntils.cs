/*
 * Wraps a Java data object reached through Unity's Android bridge. The constructor gets the
 * current Activity, passes it to a static getInstance, and keeps the returned object in a static
 * field that every other method calls into. When a guarded call throws, the method logs the
 * object's receive code or receive string and returns a default: false, null, or an empty 50x2
 * array. Until that handle is set, the guarded methods return their defaults, and RecordPayInfo
 * throws.
 */
using UnityEngine;
using System;

public class netUntils {
	
	/// <summary>
	/// Static, so every netUntils shares one handle, and each constructor call replaces it; it
	/// stays null until getInstance returns.
	/// </summary>
	public static AndroidJavaObject dataHandle;
	public netUntils(){
		try
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			Debug.Log("jc获取完成");
		AndroidJavaObject currentActivity =  unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			Debug.Log("jo:获取完成");
			dataHandle = new AndroidJavaClass ("com.httpservices.service.DataHandle").CallStatic<AndroidJavaObject>("getInstance",currentActivity);
			Debug.Log("dataHandle是否为空"+(dataHandle==null));
			// The AppStart result is only logged; a false return does not stop construction or
			// clear the handle.
			bool ret = dataHandle.Call<bool>("AppStart");
		    Debug.Log("dataHandle信息初始完成"+ret);
			}
			catch (Exception e)
			{
				Debug.Log("初始化异常:");
				// If the failure came before the handle was assigned, there is no Java object to
				// ask for details, so the constructor just ends.
				if(dataHandle == null) return;
				int rcode = dataHandle.Call<int>("getReceiveCode");
				Debug.Log("ReceiveCode: "+rcode);
				// The receive code is compared with the Java class's EMPTYDATA constant; a match
				// is logged as empty data, and anything else logs the exception and the raw
				// receive string.
				if(rcode == dataHandle.GetStatic<int>("EMPTYDATA"))
				{
					Debug.Log("Empty Data");
				}
				else
				{
					Debug.Log("Exception:"+e.Message);
					string receive_string = dataHandle.Call<string>("getReceiveString");
					Debug.Log("Receive String: "+receive_string);
				}
			}
	}
	
	/*
	 * 获取网络状态
	 */
	public bool isConnect(){
		// Stays false when the call throws, so a missing handle reads as no network.
		bool connected = false;
		try{
			 connected = dataHandle.Call<bool>("isConnect");
			
			Debug.Log("网络可用！"+connected);
		}catch(Exception e)
		{
			Debug.Log("获取网络是否可用失败！");
			if(dataHandle == null) return connected;
			int rcode = dataHandle.Call<int>("getReceiveCode");
			Debug.Log("ReceiveCode: "+rcode);
			if(rcode == dataHandle.GetStatic<int>("EMPTYDATA"))
			{
				Debug.Log("Empty Data");
			}
			else
			{
				Debug.Log("Exception:"+e.Message);
				string receive_string = dataHandle.Call<string>("getReceiveString");
				Debug.Log("Receive String: "+receive_string);
			}
		}
		return connected;
	}
	/*
	 * 用于获取针对指定用户的排名信息
	 * parameter type 类型
	 * return 放的是用户排名信息   数组长度为 2  [0]排名 [1]成绩
	 */
	public string[,] GetScoreListForUnity(int type,int number)
	{
		// The result always has 50 rows, also when the call throws. Rows past the returned entries
		// stay null, and callers count the non-null score column to find how many entries came back.
		string[,] ret=new string[50,2];
		try
		{
			// More than 50 returned entries would index past the array; the
			// IndexOutOfRangeException lands in the catch with the first 50 rows kept.
			AndroidJavaObject[] retObj = dataHandle.Call<AndroidJavaObject[]> ("GetScoreListForUnity",type,number);	
			int i =0;
			foreach(AndroidJavaObject score in retObj){
				// Columns 0 and 1 take the first two elements of each entry's array; a shorter
				// array throws the same way and keeps the rows already filled.
				string[] entry = score.Call<string[]>("getArray");
				ret[i,0] = entry[0];
				ret[i,1] = entry[1];
				Debug.Log("ID: "+ret[i,0]+", score: "+ret[i,1]);
				i ++;
			}
			Debug.Log("i: "+i);
		}catch(Exception e)
		{
			if(dataHandle == null) return ret;
			int rcode = dataHandle.Call<int>("getReceiveCode");
			Debug.Log("ReceiveCode: "+rcode);
			if(rcode == dataHandle.GetStatic<int>("EMPTYDATA"))
			{
				Debug.Log("Empty Data");
			}
			else
			{
				Debug.Log("Exception:"+e.Message);
				string receive_string = dataHandle.Call<string>("getReceiveString");
				Debug.Log("Receive String: "+receive_string);
			}
		}
		return ret;
	}
	
	/*
	 * 获取针对指定用户的排名和成绩
	 * parameter type 类型 
	 */
	public string[] GetRankAndScore(int type)
	{
		// Null on any failure, so callers must null-check both the array and its elements.
		string[] ret=null;
		try
		{
			ret = dataHandle.Call<string[]> ("GetRankAndScore",type);	
		}catch(Exception e)
		{
			if(dataHandle == null) return ret;
			int rcode = dataHandle.Call<int>("getReceiveCode");
			Debug.Log("ReceiveCode: "+rcode);
			if(rcode == dataHandle.GetStatic<int>("EMPTYDATA"))
			{
				Debug.Log("Empty Data");
			}
			else
			{
				Debug.Log("Exception:"+e.Message);
				string receive_string = dataHandle.Call<string>("getReceiveString");
				Debug.Log("Receive String: "+receive_string);
			}
		}
		return ret;
	}
	
	/*
	 * 设置玩家成绩 记录排行到本地 同时上传到服务器
	 * parameter type 类型 
	 * parameter score 成绩
	 * return 成功设置返回true
	 */
	public bool SaveScore(int type,int score)
	{
		bool ret = false;
		try
		{
			ret = dataHandle.Call<bool>("SaveScore",type,score,false);
		}catch(Exception e)
		{
			// Unlike the other catches, this one logs without comparing the receive code with
			// EMPTYDATA.
			if(dataHandle == null) return ret;
			Debug.Log("Exception:"+e.Message);
			string receive_string = dataHandle.Call<string>("getReceiveString");
			Debug.Log("Receive String: "+receive_string);
		}
		return ret;
	}

	/*
	 * 接收游戏充值数 进行统计
	 * parameter fee 数额
	 * return 成功设置返回true
	 */
	public bool RecordPayInfo(int fee)
	{
		bool ret = false;
		// There is no catch here, so a null handle or a Java exception reaches the caller.
		ret = dataHandle.Call<bool>("RecordPayInfo",fee);
		return ret;
	}
}
