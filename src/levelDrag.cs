using UnityEngine;
/**
 * 关卡拖动
 * 
 */
public class levelDrag : MonoBehaviour {
	
	public  levelDrag main;
	private bool pressed = false;
	public Transform levels_transform;  //关卡背景
	private float levelsPosition;  //关卡背景的初始x坐标
	private float mousePosition;  //触屏时的初始x坐标
	public float maxsoad = 50;  //判定为拖动的最小取值范围
	
	void Update()
	{
		if (pressed)
		{
			Vector3 newPosition = levels_transform.position;
			newPosition.x = levelsPosition+ Input.mousePosition.x - mousePosition;
			levels_transform.position = newPosition;
		}
	}
	
	/// <summary>
	/// 触屏离开 
	/// </summary>
	public void onClickChange(){
		// A release within the drag threshold of the press x counts as a tap, so a finger that
		// drifts a pixel or two still loads the level.
		if (Mathf.Abs(Input.mousePosition.x - mousePosition) <= maxsoad) {
			levelcontral.instant.LevelClickLoad(this.name.ToString ());
		}
	}
	
	/// <summary>
	/// 触屏按下
	/// </summary>
	public void onDownChange()
	{
		levelsPosition = levels_transform.position.x;
		mousePosition = Input.mousePosition.x;
		pressed = true;
		// This stops the snap tween so that it does not fight the finger drag.
		main.StopAllCoroutines ();
	}
	
	/// <summary>
	/// 触屏离开
	/// </summary>
	public void OnReleaseChange(){
		pressed=false;
		//抬起时计算手指滑动的距离，判定是否拖动
		float dragDistance = 	Input.mousePosition.x - mousePosition;
		if(dragDistance > maxsoad){
			Levelsminus ();
		}else if(dragDistance < -maxsoad){
			Levelsadd ();
		}
		//图片移动
		main.StartCoroutine(ToolSet.coTweenTransformTo(levels_transform, 0.5f, new Vector3(-700*UIMidlt.myMidlt.gkstate[2],0f,0f), Vector3.one, 0f));
	}
	
	/// <summary>
	/// 向左滑动
	/// </summary>
	public void Levelsadd(){
		// The page index is clamped to the range 0 to getLevemax().
		if (UIMidlt.myMidlt.gkstate [2] < levelcontral.instant.getLevemax()) {
			UIMidlt.myMidlt.gkstate [2]++;
		} 
	}
	/// <summary>
	/// 向右滑动
	/// </summary>
	public void Levelsminus(){
		if (UIMidlt.myMidlt.gkstate [2] > 0) {
			UIMidlt.myMidlt.gkstate [2]--;
		} 
		
	}
	
	/*************************主题切换的拖拽方法****************************************************/
	
	
	public void onDownChange_Thems()
	{
		levelsPosition = levels_transform.position.x;
		mousePosition = Input.mousePosition.x;
		pressed = true;
		main.StopAllCoroutines ();
	}
	
	
	public void OnReleaseChange_Thems(){

		pressed=false;
		//抬起时计算手指滑动的距离，判定是否拖动
		float dragDistance = 	Input.mousePosition.x - mousePosition;
		if(dragDistance > maxsoad){
			Themsminus ();
		}else if(dragDistance < -maxsoad){
			Themsadd ();
		}
		//图片移动
		
		main.StartCoroutine(ToolSet.coTweenTransformTo(levels_transform, 0.5f, new Vector3(-1000*(themscontral.themsinstance.getWhichThems()),0f,0f), Vector3.one, 0f));
	}
	
	/// <summary>
	/// 向左滑动
	/// </summary>
	public void Themsadd(){
		// The theme index is capped at 5, which gives six themes from 0 to 5.
		if(themscontral.themsinstance.getWhichThems() < 5)
		{
			themscontral.themsinstance.Themsadd ();
		}
	}
	/// <summary>
	/// 向右滑动
	/// </summary>
	public void Themsminus(){
		if (themscontral.themsinstance.getWhichThems () > 0) {
			themscontral.themsinstance.Themsminus();
		} 
	}
	
	public void onClickChange_Thems()
	{
		if (Mathf.Abs(Input.mousePosition.x - mousePosition) <= maxsoad) {
			
			themscontral.themsinstance.ThemClick();
		}
	}
}
