/*
 * Settings panel that reads and writes the shared profile through UIMidlt. initsetting copies the
 * stored volumes into the two scrollbars and shows each indicator object when its flag is false.
 * Each handler changes one profile field, asks the audio controller to apply it, then saves.
 * Sound-effect changes play a random enemy clip.
 */
using UnityEngine;
//游戏设置界面控制脚本
public class setting : MonoBehaviour {

	//声音
	public GameObject music_obj;
	//背景声音提示
	public GameObject bgmusic_obj;
	public tk2dUIScrollbar musicsp;
	public tk2dUIScrollbar bgmusicsp;
	public Transform musicThand_transform;
	public Transform bgmusicThand_transform;
	//初始化设置栏
	
	public void initsetting()
	{
		
		bgmusicsp.Value = UIMidlt.myMidlt.getProfile().bgvalue;
		musicsp.Value = UIMidlt.myMidlt.getProfile().musicvalue;
		music_obj.SetActive(!UIMidlt.myMidlt.getProfile().musicflag);
		bgmusic_obj.SetActive(!UIMidlt.myMidlt.getProfile().bgmusicflag);
	}
	//控制游戏声音函数调用
	public void lookmusic()
	{
		//声音打开
		UIMidlt.myMidlt.getProfile().musicflag = !UIMidlt.myMidlt.getProfile().musicflag;
		UIMidlt.myMidlt.getAudioController().EnableSound();
		UIMidlt.myMidlt.getProfile().SaveSetting();
		//设置显示提示
		music_obj.SetActive(!UIMidlt.myMidlt.getProfile().musicflag);
		// Random.Range with int bounds excludes the upper bound, so the index stays below Count.
		UIMidlt.myMidlt.getAudioController().PlaySound(ResAndObj.audioEnemys[Random.Range(0,ResAndObj.audioEnemys.Count)]);
	}
	
	//控制背景声音函数调用
	public void lookbgmusic()
	{
		//声音打开
		UIMidlt.myMidlt.getProfile().bgmusicflag = !UIMidlt.myMidlt.getProfile().bgmusicflag;
		UIMidlt.myMidlt.getAudioController().EnableBackground();
		UIMidlt.myMidlt.getProfile().SaveSetting();
		//设置显示提示
		bgmusic_obj.SetActive(!UIMidlt.myMidlt.getProfile().bgmusicflag);
	}
	
	//更新游戏声音大小
	public void updateMusicValue()
	{
		UIMidlt.myMidlt.getProfile().musicvalue = musicsp.Value;
		UIMidlt.myMidlt.getAudioController().SetSoundValue();
		UIMidlt.myMidlt.getProfile().SaveSetting();
		UIMidlt.myMidlt.getAudioController().PlaySound(ResAndObj.audioEnemys[Random.Range(0,ResAndObj.audioEnemys.Count)]);
	}
	//更新背景大小
	public void updateBgMusicValue()
	{
		// The background slider plays no preview clip, unlike updateMusicValue.
		UIMidlt.myMidlt.getProfile().bgvalue = bgmusicsp.Value;
		UIMidlt.myMidlt.getAudioController().SetBackgroundValue();
		UIMidlt.myMidlt.getProfile().SaveSetting();
	}
}
