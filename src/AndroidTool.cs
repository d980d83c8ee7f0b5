/*
 * Forwards payment, quit, key-down and more-games requests from Unity to the Android side. Each
 * method reads the current activity from the Java UnityPlayer class and calls a named Java method
 * on it. Several methods pass a game object name and a function name along with the call.
 * AndroidTool is a lazily created singleton, and a separate lazily created netUntils instance is
 * exposed beside it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization; 


 //java类
public class AndroidTool {	//安卓类
	


	private static AndroidTool _instance = null;
	private static netUntils  netUntils_instance = null;
	
	/// <summary>
	/// Each method reads currentActivity again at call time, so the call reaches whichever activity
	/// is current then.
	/// </summary>
	AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	/// <summary>
	/// Sent as the sixth and last argument of pay.
	/// </summary>
	string channelId_each="daiji_adl02"; 




    string qn = "ysap2036_10118_001";


    /// <summary>
    /// Creates the instance on first access, not when the type loads.
    /// </summary>
    public static AndroidTool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AndroidTool();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Shares one netUntils across callers, independent of the AndroidTool instance.
    /// </summary>
    public static netUntils GetNetUntils
    {
	    get{
		if(netUntils_instance == null)
		{
			netUntils_instance = new netUntils();
		}
		return netUntils_instance;
	    }
    }

    /// <summary>
    /// All three ints become strings, so the Java pay method is matched with six String arguments.
    /// </summary>
    public  void pay(int paycode,int price,int payType ,String name,String function)
    {   
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("pay",paycode.ToString(),price.ToString(),payType.ToString(),name,function,channelId_each);
    }

    public  void payLeyifu(string paycode,string payname,int price,int count,String name,String function)
    {   
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Here price and count stay ints, so the Java signature mixes String and int parameters.
        currentActivity.Call("payLeyifu",paycode,payname,price,count,name,function);
    }  

      //微拍支付
    public  void payWeiPai(string paycode,string payname,int price,int count,String name,String function)
    {   
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Uses the same Java name as pay() but with three strings, which selects a different Java
        // method signature.
        currentActivity.Call("pay",paycode,name,function);
    } 



	//亿手支付
	public void PayYiShou(string ParamId,string ParamName,string gameobject,string function,int eachPoint,int eachMoney)
	{
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			currentActivity.Call ("PayStart",ParamId,ParamName,gameobject,function);
	}

	//调用计费更多游戏接口
	public void PayHotGame(string gameobject,string function,String price,String goodname)
	{
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		// Calls the same PayStart as PayYiShou, with price and goodname in the first two slots.
		currentActivity.Call ("PayStart",price,goodname,gameobject,function);
	}

	//退出游戏回调
	public void CancelGame(String gameobject,String function){
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("Quitgame",gameobject,function);
	}


	//监听游戏中的KeyDown事件
	public void SetGameHotKeyDownCallBack(String gameobject,String function){
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("SetKeyDownCallBack",gameobject,function);
	}


    //计费更多游戏接口
	public void DoMoreGame()
	{
			    MonoBehaviour.print("调用DoMoreGame");
		    AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		    currentActivity.Call ("MoreGame");
	}



}
