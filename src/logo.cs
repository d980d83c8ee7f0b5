/*
 * Destroys this object once its animation stops, then loads the home screen.
 */
using UnityEngine;

public class logo : MonoBehaviour {

	private int updateCount;
	void Update () {
	updateCount ++;
	if(updateCount>1 && !animation.isPlaying)
	{
	//播放结束后销毁游戏对象
	Destroy(this.gameObject);
	//载入首页，主程序
		UIMidlt.myMidlt.LoadHome();
	}
	}
}
