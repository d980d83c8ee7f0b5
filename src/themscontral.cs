/*
 * Runs the theme-selection screen: six theme pages sit side by side, 1000 units apart, on a strip
 * that is shifted to show the selected one. The selected index is restored from
 * UIMidlt.myMidlt.gkstate[1] in Start and written back before leaving. Paging changes the index,
 * updates the arrow buttons and the page dots, and the click handlers also tween the strip.
 * Entering a theme needs progress in that theme; otherwise a purchase dialog opens, and a purchase
 * result rebuilds every page so its lock state is refreshed. Every exit destroys this screen's
 * object before asking UIMidlt to load the next screen.
 */
using System;
using UnityEngine;

public class themscontral : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start so other scripts can reach this screen; it is not cleared when the screen
	/// is destroyed.
	/// </summary>
	public	static	themscontral	themsinstance;
	public	Transform		thems_tansform;
	/// <summary>
	/// Selected page, kept between 0 and 5 by Themsadd and Themsminus; it also indexes
	/// spritepoints, levelProgress and the strip offset.
	/// </summary>
	private int			whichthems;

	public	Transform		Leftbtn_transform;
	public	Transform		Reftbtn_transform;
	private	GameObject		home_obj;
	private	GameObject		points;
	private tk2dSprite[]		spritepoints;
	public	GameObject		shadow;
	private GameObject		libao;
	private GameObject		payResult;

	public int getWhichThems(){

		return whichthems;
	}

	//===================================================================================
	void Start(){

		themsinstance = this;

		// GameObject.Find only finds active objects, so the dot container must be active when the
		// screen starts.
		points = GameObject.Find("points");
		shadow.SetActive(false);
		spritepoints = points.GetComponentsInChildren<tk2dSprite>();
		// Must be read before theminit and lookpoint, which both place the strip and the dots by
		// this index.
		whichthems = UIMidlt.myMidlt.gkstate[1];	//读取选关进度

		theminit();
		lookpoint();
	}
	//===================================================================================
	void Update(){

		if(Input.GetKeyDown(KeyCode.Escape)){
		    
			// Escape, which is also Android's back button, leaves for home with the current page
			// saved.
			LoadHome();
		}
	}
	//===================================================================================
	public void LoadHome(){
		
		UIMidlt.myMidlt.gkstate[1]	= whichthems;
		UIMidlt.myMidlt.gkstate[2]	= 0;			//是否处于选关界面

		// Destroy takes effect at the end of the frame, so the LoadHome call below still runs.
		Destroy(gameObject);

		UIMidlt.myMidlt.LoadHome();
	}
	//===================================================================================
	public void LoadHelp(){

		Destroy(gameObject);
		UIMidlt.myMidlt.LoadHelp();
	}
	//===================================================================================
	//翻页往左//
	public void Themsadd(){

		// The upper bound 5 is the last of the six pages built in theminit.
		if(whichthems < 5){

			whichthems++;
			lookWhichthems();
		}
	}
	//===================================================================================
	//===================================================================================
	//往右翻页//
	public void Themsminus(){

		if(whichthems > 0){

			whichthems--;
			lookWhichthems();
		}
	}
	//===================================================================================

	//===================================================================================
	//右滑翻页//
	private void OnAddClicked(){

		Themsadd();

		// The offset uses the index after Themsadd: moving from page 2 to page 3 tweens the strip
		// to x = -3000 over 0.5 seconds; on page 5 it tweens to where it already is.
		StartCoroutine(ToolSet.coTweenTransformTo(thems_tansform,0.5f,new Vector3(-1000*whichthems,0,0),Vector3.one,0));
	}
	//===================================================================================
	//===================================================================================
	//左滑翻页//
	private void OnMinusClicked(){

		Themsminus();

		StartCoroutine(ToolSet.coTweenTransformTo(thems_tansform,0.5f,new Vector3(-1000*whichthems,0,0),Vector3.one,0));
	}
	//===================================================================================

	//===================================================================================
	//初始化点亮点//
	private void lookpoint(){
		
		// Every dot is reset first so only the one at whichthems ends up open; this needs at least
		// six dot sprites.
		foreach( tk2dSprite item in spritepoints){

			item.SetSprite("level_close");
		}
		spritepoints[whichthems].SetSprite("level_open");
	}
	//===================================================================================

	//===================================================================================
	//初始化专场//
	private void theminit(){

		// Snaps the strip into place without a tween, so the screen opens on the saved page.
		thems_tansform.localPosition = new Vector3(-1000 * whichthems,0,0);
		for(int i=0;i<6;i++){

			// Page objects are found by the name "thems/Stage" plus the matching entry of
			// stageStrs.
			Transform stage = this.transform.FindChild("thems/" + "Stage" + UIMidlt.myMidlt.stageStrs[i]);
		
			//专场解锁//
			bool isOpen			= UIMidlt.myMidlt.getProfile().levelProgress[0][i] > 0;	
			// A theme counts as unlocked when its progress is above zero, and that same progress
			// is shown as the completed count; the star maximum is three per level, so 10 levels
			// give 30 stars and 10 possible three-star levels.
			int maxLevel		= UIMidlt.myMidlt.levelCount[0][i];
			int currentLevel 	= UIMidlt.myMidlt.getProfile().levelProgress[0][i];
			int maxStar			= UIMidlt.myMidlt.levelCount[0][i] * 3;
			int currentStar		= 0;
			int maxThreeStars	= UIMidlt.myMidlt.levelCount[0][i];
			int currentThreeStars	= 0;

			if(isOpen){

				// Stars are summed only for unlocked themes, so locked pages show 0 for both star
				// counts.
				for(int j=0;j<UIMidlt.myMidlt.levelCount[0][i];j++){

					currentStar+= UIMidlt.myMidlt.getProfile().levelStars[0][i][j];
					// Any level with three or more stars counts toward the three-star total.
					if(UIMidlt.myMidlt.getProfile().levelStars[0][i][j] >= 3){

						currentThreeStars++;
					}
				}
			}	

			//添加点击事件//
			levelDrag themClick = stage.GetComponent<levelDrag>();
			// Removing the handler before adding it keeps a second theminit run, as after a
			// purchase, from attaching it twice; removing a handler that was never added does
			// nothing.
			stage.GetComponent<tk2dUIItem>().OnClick -= themClick.onClickChange_Thems;
			stage.GetComponent<tk2dUIItem>().OnClick += themClick.onClickChange_Thems;

			//添加是否解锁样式//
			if(isOpen){

				stage.FindChild("Lock").renderer.enabled = false;
				stage.FindChild("Texture").GetComponent<tk2dSprite>().color = Color.white;
			}
			else{

				stage.FindChild("Lock").renderer.enabled = true;
				// Locked pages show the lock and tint the picture to half brightness.
				stage.FindChild("Texture").GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f);
			}

			stage.FindChild("CompleteBar/Max").GetComponent<NumberShower>().Show(maxLevel);
			stage.FindChild("CompleteBar/Current").GetComponent<NumberShower>().Show(currentLevel);

			stage.FindChild("StarBar/Max").GetComponent<NumberShower>().Show(maxStar);
			stage.FindChild("StarBar/Current").GetComponent<NumberShower>().Show(currentStar);

			stage.FindChild("ThreeStarsBar/Max").GetComponent<NumberShower>().Show(maxThreeStars);
			stage.FindChild("ThreeStarsBar/Current").GetComponent<NumberShower>().Show(currentThreeStars);

			// Only pages 1, 4 and 5 have a boss badge, shown from bossConquer entries 0, 1 and 2.
			switch(i){

				case 1:
					stage.FindChild("BadgeFoxKing").renderer.enabled = UIMidlt.myMidlt.getProfile().bossConquer[0];
					break;
				case 4:
					stage.FindChild("BadgeWhale").renderer.enabled = UIMidlt.myMidlt.getProfile().bossConquer[1];
					break;
				case 5:
					stage.FindChild("BadgeWorfKing").renderer.enabled = UIMidlt.myMidlt.getProfile().bossConquer[2];
					break;
				default:
					break;
			}
		}

		//判断进度是否滑动到最后//
		switch(whichthems){

			// The first page hides the left arrow and the last page hides the right arrow.
			case 0:

				hidLeftbtn();
				showRightbtn();
				break;
			case 1:
				showLeftbtn();
				showLeftbtn();
				break;
			case 2:

				showRightbtn();
				showLeftbtn();
				break;
			case 3:

				showRightbtn();
				showLeftbtn();
				break;
			case 4:

				showRightbtn();
				showLeftbtn();
				break;
			case 5:

				hidRightbtn();
				showLeftbtn();
				break;
		}
	}

	//===================================================================================

	//===================================================================================
	//改变专场样式//
	private void lookWhichthems(){
		
		//判断进度是否滑动到最后//
		switch(whichthems){
			
			// Repeats theminit's arrow choice after a page change, then moves the highlighted dot.
			case 0:
				
				hidLeftbtn();
				showRightbtn();
				break;
			case 1:
				
				showLeftbtn();
				showLeftbtn();
				break;
			case 2:
				
				showRightbtn();
				showLeftbtn();
				break;
			case 3:
				
				showRightbtn();
				showLeftbtn();
				break;
			case 4:
				
				showRightbtn();
				showLeftbtn();
				break;
			case 5:
				
				hidRightbtn();
				showLeftbtn();
				break;
		}
		lookpoint();
	}

	//===================================================================================
	
	//===================================================================================
	//显示左侧按钮//
	private void showLeftbtn(){
		Leftbtn_transform.localScale = new Vector3(1,1,1);
	}
	//===================================================================================
	//===================================================================================
	//隐藏左侧按钮//
	private void hidLeftbtn(){
		// Buttons are hidden by scaling them to zero, so the object stays active.
		Leftbtn_transform.localScale = new Vector3(0,0,0);
	}
	//===================================================================================
	
	//===================================================================================
	//显示右侧按钮//
	private void showRightbtn(){
		Reftbtn_transform.localScale = new Vector3(1,1,1);
	}
	//===================================================================================
	//===================================================================================
	//隐藏右侧按钮//
	private void hidRightbtn(){
		Reftbtn_transform.localScale = new Vector3(0,0,0);
	}


	//===================================================================================
	//进入专场//
	public void ThemClick(){

		// A theme is entered only when it has progress; any other click opens the purchase dialog.
		if(  UIMidlt.myMidlt.getProfile().levelProgress[0][whichthems] > 0 ){

			UIMidlt.myMidlt.gkstate [1] = whichthems;
			Destroy(gameObject);
			// The coroutine runs on UIMidlt, so destroying this screen just above does not stop
			// it.
			UIMidlt.myMidlt.StartCoroutine("LoadLevel");
		}else{

			InitLibao();
		}

	}
	//===================================================================================

	//===================================================================================
	//显示礼包所有关卡
	private void InitLibao(){

		shadow.SetActive(true);
		// Parented to this screen, so the dialog is destroyed along with it.
		libao = Instantiate(Resources.Load("Libao",typeof(GameObject))) as GameObject;
		libao.transform.parent = gameObject.transform;

		tk2dSprite[] sprites = libao.GetComponentsInChildren<tk2dSprite>();
		foreach( tk2dSprite item in sprites){

			if(item.name == "Close"){
				
				item.GetComponent<tk2dUIItem>().OnClick += CloseLibao;
			}else if(item.name == "Buy"){
				
				item.GetComponent<tk2dUIItem>().OnClick += BuyStage;
			}else if(item.name.StartsWith("Pic")){
				// For Pic, Text, Tip and Title sprites, only those whose suffix starts with "3"
				// stay visible: "Pic3" is shown, "Pic1" is hidden.
				item.renderer.enabled = item.name.Substring(3).StartsWith("3");
				
			}else if(item.name.StartsWith("Text")){
				item.renderer.enabled = item.name.Substring(4).StartsWith("3");
				
			}else if(item.name.StartsWith("Tip")){
				item.renderer.enabled = item.name.Substring(3).StartsWith("3");
				
			}else if(item.name.StartsWith("Title")){
				item.renderer.enabled = item.name.Substring(5).StartsWith("3");
				
			}else if(item.name == "Star2"){
				item.renderer.enabled = false;
			}
		}
		
	}
	//===================================================================================
	//购买章节
	private void BuyStage(){
		// Pages 1 to 5 each map to one unlock call; page 0 has none.
		if(whichthems == 1){

			UIMidlt.myMidlt.getPurchaseController().UnlockSnowfield();
		}else if(whichthems == 2){
			
			UIMidlt.myMidlt.getPurchaseController().UnlockVolcano();
		}else if(whichthems == 3){
			
			UIMidlt.myMidlt.getPurchaseController().UnlockDesert();
		}else if(whichthems == 4){
			
			UIMidlt.myMidlt.getPurchaseController().UnlockSeabed();
		}else if(whichthems == 5){
			
			UIMidlt.myMidlt.getPurchaseController().UnlockSwamp();
		}
	}
	//===================================================================================

	public void OnBuyResult(bool success){
		
		payResult = Instantiate(Resources.Load("PayResult",typeof(GameObject))) as GameObject;
		payResult.transform.parent = transform;
		// Placed at a fixed local position above the screen, with z = -1.
		payResult.transform.localPosition = new Vector3(475,292,-1);
		payResult.transform.FindChild("Close").GetComponent<tk2dUIItem>().OnClick += CloseResult;
		tk2dTextMesh text = payResult.transform.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = success ? "购买成功！" : "购买失败";
		text.Commit();

		// Rebuilds every page so a theme bought just now shows as unlocked with its counts.
		theminit();

		// The purchase dialog is removed, but the shadow stays on until CloseResult.
		Destroy(libao);
		// Frees assets no longer referenced, such as the dialog's loaded prefab.
		Resources.UnloadUnusedAssets();
	}
	
	//===================================================================================
	
	private void CloseResult(){
		
		shadow.SetActive(false);
		Destroy(payResult);
	}
	
	//===================================================================================
	
	private void CloseLibao(){

		shadow.SetActive(false);
		Destroy(libao);
	}
	//===================================================================================

	public void showshop(){
		
		// Like the other exits, this destroys the screen before the shop is loaded.
		Destroy(gameObject);
		UIMidlt.myMidlt.LoadShop();
	}
	//===================================================================================
}
