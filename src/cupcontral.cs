/*
 * Builds a trophy screen from saved profile data. Start copies the level progress, star and
 * obstacle arrays from the profile, computeCup scores each of the eight cups from 0 to 4, and
 * initCup then either removes each cup sprite or switches it to the sprite for its score. The
 * screen also opens a ShareSDK share menu whose callback shows a result panel over a mask, which
 * CloseShareResult hides again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;

public class cupcontral : MonoBehaviour {

		public GameObject cups;
		public GameObject cupshow;
		public GameObject cuphelp;
		private Transform mask;
		private Transform shareResult;
		private Transform shareResultContent;

		private int[][] levelProgress;
		private int[][][] levelStars;
		private bool[][][] levelObstacleClear;
		/// <summary>
		/// Score per cup, indexed 0 to 7, with one point for each condition met in computeCup. A
		/// score of 0 makes initCup destroy that cup's sprite.
		/// </summary>
		int[] cuplevel = new int[8];
		/// <summary>
		/// Number of levels checked for each cup. Entries 0 to 5 pair with the six themes of mode
		/// 0, entry 6 with theme 0 of mode 1, and entry 7 with theme 0 of mode 2.
		/// </summary>
		int[] them_length = {14,15,16,15,15,17,27,20};
		string textShareSuccess = "分享成功！";
		string textShareFail = "分享失败";

		static Dictionary<string,int> cd;

		// Use this for initialization
		void Start () {
			Profile profile = UIMidlt.myMidlt.getProfile ();
			levelProgress = profile.levelProgress;
			levelStars = profile.levelStars;
			levelObstacleClear = profile.levelObstacleClear;


			// computeCup fills cuplevel and initCup reads it, so these calls must stay in this
			// order and after the profile arrays are assigned.
			computeCup ();
			initCup ();

			mask = transform.FindChild ("Mask");
			shareResult = transform.FindChild ("ShareResult");
			shareResultContent = shareResult.transform.FindChild ("Content");

			// Both start hidden; ShareResultHandler shows them.
			mask.gameObject.SetActive (false);
			shareResult.gameObject.SetActive (false);
		}

		// Update is called once per frame
		void Update () {
			// GetKeyDown fires only on the frame the key goes down, so a held key does not reach
			// the home screen that this loads.
			if(Input.GetKeyDown(KeyCode.Escape)){
				BackHome();
			}
		}
		
	void showcup(){
		cupshow.SetActive(true);
		cuphelp.SetActive(false);
	}
	void showhelp(){
		cupshow.SetActive(false);
		cuphelp.SetActive(true);
	}
	public void BackHome(){
		// Destroy takes effect at the end of the frame, so the LoadHome call below still runs.
		Destroy (this.gameObject);
		UIMidlt.myMidlt.LoadHome();
	}

	/// <summary>
	/// Inits the cup.
	/// </summary>
	void initCup(){
		// Children named cup_1 to cup_8 map to cuplevel indices 0 to 7. For example, a score of 3
		// selects sprite cuplevel_3. Children with other names are left alone, and nothing happens
		// if cups is unassigned.
		if(null != cups){
			tk2dSprite[] tksprs = cups.GetComponentsInChildren<tk2dSprite>();
			foreach(tk2dSprite tkspr in tksprs){
				string sprname = string.Empty;
				switch(tkspr.name){
				case "cup_1":
					if (cuplevel[0] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[0];
						tkspr.SetSprite(sprname);
					}
					break;
				case "cup_2":
					if (cuplevel[1] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[1];
						tkspr.SetSprite(sprname);
					}
					break;
				case "cup_3":
					if (cuplevel[2] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[2];
						tkspr.SetSprite(sprname);
					}
					break;
				case "cup_4":
					if (cuplevel[3] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[3];
						tkspr.SetSprite(sprname);
					}
					break;					
				case "cup_5":
					if (cuplevel[4] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[4];
						tkspr.SetSprite(sprname);
					}
					break;
				case "cup_6":
					if (cuplevel[5] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[5];
						tkspr.SetSprite(sprname);
					}
					break;
				case "cup_7":
					if (cuplevel[6] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[6];
						tkspr.SetSprite(sprname);
					}
					break;
				case "cup_8":
					if (cuplevel[7] == 0) {
						Destroy(tkspr.gameObject);
					}
					else{
						sprname = "cuplevel_"+cuplevel[7];
						tkspr.SetSprite(sprname);
					}
					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Computes the cup.
	/// </summary>
	void computeCup(){
		// i is shared across the mode loop. Mode 0 advances it through cups 0 to 5, and modes 1
		// and 2 set it to 6 and 7.
		int i = 0;
		for (int mode = 0; mode < 3; mode++) {
			switch(mode){
			case 0:
				// For theme 2, whose length is 16, the cup gains a point for any starred level,
				// one more if progress reached 16, one if all 16 levels have 3 stars, and one if
				// all 16 have obstacles cleared, for at most 4.
				for(;i<6;i++){
					
					if(ishadStar(mode,i,them_length[i])){
						cuplevel [i] += 1;
					}
					if(levelProgress[mode][i] >= them_length[i]){
						cuplevel [i] += 1;
					}
					if(isallStarsThree(mode,i,them_length[i])){
						cuplevel [i] += 1;
					}
					if(isallClear(mode,i,them_length[i])){
						cuplevel [i] += 1;
					}
				}
				break;
			case 1:
				i=6;
				// These modes always read theme 0 of their mode, while the level count comes from
				// the cup index.
				if(ishadStar(mode,0,them_length[i])){
					cuplevel [i] += 1;
				}
				if(levelProgress[mode][0] >= them_length[i]){
					cuplevel [i] += 1;
				}
				if(isallStarsThree(mode,0,them_length[i])){
					cuplevel [i] += 1;
				}
				if(isallClear(mode,0,them_length[i])){
					cuplevel [i] += 1;
				}
				break;
			case 2:
				i=7;
				if(ishadStar(mode,0,them_length[i])){
					cuplevel [i] += 1;
				}
				if(levelProgress[mode][0] >= them_length[i]){
					cuplevel [i] += 1;
				}
				if(isallStarsThree(mode,0,them_length[i])){
					cuplevel [i] += 1;
				}
				if(isallClear(mode,0,them_length[i])){
					cuplevel [i] += 1;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Ishads the star.
	/// </summary>
	/// <returns><c>true</c>, if ishaded star was ishadd, <c>false</c> otherwise.</returns>
	/// <param name="model">Model.</param>
	/// <param name="them">Them.</param>
	/// <param name="levels_length">Levels_length.</param>
	bool ishadStar(int model,int them,int levels_length){
		bool hasStar = false;
		// levelStars[model][them] must hold at least levels_length entries or the loop throws. The
		// method returns true at the first positive star count, and false when levels_length is 0.
		for (int i = 0; i < levels_length; i++) {
			if(levelStars[model][them][i] > 0){
				hasStar = true;
				break;
			}
		}
		return hasStar;
	}
	/// <summary>
	/// Isalls the stars three.
	/// </summary>
	/// <returns><c>true</c>, if alls stars three was alld, <c>false</c> otherwise.</returns>
	/// <param name="model">Model.</param>
	/// <param name="them">Them.</param>
	/// <param name="levels_length">Levels_length.</param>
	bool isallStarsThree(int model,int them,int levels_length){
		// Starts true and stops at the first entry that is not exactly 3, so with levels_length 0
		// it stays true.
		bool allThree = true;
		for (int i = 0; i < levels_length; i++) {
			if(levelStars[model][them][i] != 3){
				allThree = false;
				break;
			}
		}
		return allThree;
	}

	/// <summary>
	/// Isalls the clear.
	/// </summary>
	/// <returns><c>true</c>, if alls clear was alld, <c>false</c> otherwise.</returns>
	/// <param name="model">Model.</param>
	/// <param name="them">Them.</param>
	/// <param name="levels_length">Levels_length.</param>
	bool isallClear(int model,int them,int levels_length){
		// Starts true and stops at the first uncleared entry; the same length precondition as the
		// star checks applies.
		bool allClear = true;
		for (int i = 0; i < levels_length; i++) {
			if(!levelObstacleClear[model][them][i]){
				allClear = false;
				break;
			}
		}
		return allClear;
	}

// share result
	void OnShareClicked() {
		// Builds the share payload as a Hashtable with string keys, which is passed to
		// showShareMenu below.
		Hashtable content = new Hashtable ();
		content["content"] = "我在可爱塔防游戏《守卫贱小兔》，一起来瞻仰我的奖杯吧，求超越！下载网址~~~";
		content["title"]= "守卫贱小兔";
		content["description"]= "守卫贱小兔游戏分享";
		content["url"]= "http://www.game-studio.example";
		content["type"] = "2";
	
		// Wraps ShareResultHandler as the callback that receives the share outcome.
		ShareResultEvent e = new ShareResultEvent (ShareResultHandler);
		ShareSDK.showShareMenu (null, content, 100, 100, MenuArrowDirection.Up,e);
	}

	void ShareResultHandler (ResponseState state,PlatformType type , Hashtable shareInfo,Hashtable error,bool end){

		// States other than Success or Fail leave the previous text in place.
		mask.gameObject.SetActive (true);
		shareResult.gameObject.SetActive (true);

		if (state == ResponseState.Success) {
			shareResultContent.GetComponent<tk2dTextMesh>().text = textShareSuccess;
		} else if (state == ResponseState.Fail) {
			shareResultContent.GetComponent<tk2dTextMesh>().text = textShareFail;
		}
		// Commit applies the text to the tk2d mesh. It runs even when neither branch changed the
		// text.
		shareResultContent.GetComponent<tk2dTextMesh> ().Commit ();
	}

	/// <summary>
	/// Hides the mask and panel that ShareResultHandler showed.
	/// </summary>
	void CloseShareResult () {
		mask.gameObject.SetActive (false);
		shareResult.gameObject.SetActive (false);
	}
}
