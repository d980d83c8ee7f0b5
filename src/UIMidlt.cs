/*
 * Acts as the menu hub: a singleton that prepares shared resources, reads level counts from map
 * and enemy data, and switches screens by loading a Resources prefab and instantiating it. Screen
 * loaders record a ViewState so BackFromHelp can return to the screen that opened help, and the
 * mode screens store the current game mode in gkstate[0]. Startup has two phases: Awake sets up
 * counts and references, then the Android hot-key callback creates the network helper, props and
 * audio settings and shows the logo. Highscore upload runs as coroutines that slide a result bar
 * in and out.
 */
using System.Xml;
using System.Collections;
using UnityEngine;

public class UIMidlt : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake so the instance can be reached without searching the scene.
	/// </summary>
	public static UIMidlt myMidlt;
	
	/// <summary>
	/// Holds a prefab between loading and instantiating; every loader sets it back to null
	/// afterwards, so the next loader always fetches its own prefab.
	/// </summary>
	GameObject usingPre_obj = null;
	/// <summary>
	/// Last screen opened, read by BackFromHelp: 1 home, 2 theme, 3 minute, 4 challenge, 5 shop, 6
	/// cult, 7 level, 8 battle; BackFromHelp has no case for 8 and does nothing then.
	/// </summary>
	int ViewState=1;
	
	private Profile prf = null;
	private AudioController ac = null;
	private PurchaseController pc = null;
	private netUntils netHander = null;
	/// <summary>
	/// Only element 0 is written here, holding the Constant.Game_Mode_* value set by LoadThems,
	/// LoadTime and LoadChellenge.
	/// </summary>
	public int[] gkstate = new int[3];

	//computers count
	public int modeCount;
	public int stageCount;
	/// <summary>
	/// Indexed [mode][stage] in the order of modeStrs and stageStrs; each entry is the number of
	/// levels counted in map data.
	/// </summary>
	public int[][] levelCount;
	public int chargesTowerCount;
	public int skillCount;
	public int culPetCount;
	public int bossCount;
	/// <summary>
	/// Filled by initprops when the hot-key callback runs; until then every entry is null.
	/// </summary>
	public Props[] myProps = new Props[21];
	
	//each strs
	public string[] stageStrs;
	public string[] modeStrs;

	//leaderboard params
	public int uploadType;

	/// <summary>
	/// Startup sets this true and entering a battle clears it.
	/// </summary>
	public bool toLatestLevel = false;

	public bool libaoFlag = false;

	//loading UI
	public GameObject loadingPage;

	void Awake () {
		myMidlt = this;
		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
		Screen.sleepTimeout=-1;
		Time.timeScale = 1;
		useGUILayout=false;
		
		// Must run before the GetComponent calls below, which read ResAndObj.manager and
		// ResAndObj.audios.
		ResAndObj.Init();
		
		prf = ResAndObj.manager.GetComponent<Profile>();
		ac = ResAndObj.audios.GetComponent<AudioController>();
		pc = ResAndObj.manager.GetComponent<PurchaseController>();

		initcounts();
		initsharesdk();
	}

	// Use this for initialization
	void Start () {
		// The callback is given as an object name and a method name string, so renaming this
		// GameObject or HotGameKeyDown breaks it.
		AndroidTool.Instance.SetGameHotKeyDownCallBack(gameObject.name, "HotGameKeyDown");
	}
	
	/// <summary>
	/// Second startup phase; the result argument is not read. netHander is created here, so
	/// UploadHighscore needs this to have run first.
	/// </summary>
	void HotGameKeyDown(string result) {
        // Destroy the wait background panel in the beginning
        Destroy(GameObject.Find("WaitBg"));

		netHander = new netUntils ();
		LoadLogo ();

		initprops();
		initvoice ();

		toLatestLevel = true;

		ac.PlaySound(ResAndObj.audioLogo);
	}
	
	/// <summary>
	/// Does all its work in the first frame: no connection or a failed save both leave result
	/// false, which shows the failure bar with retry and cancel buttons.
	/// </summary>
	public IEnumerator UploadHighscore () {
		bool result = netHander.isConnect();
		if (result)
		{
			int uploadScore = 0;
			if (uploadType == Constant.Highscore_Type_Score)
			{
				uploadScore = prf.highscore;
			} 
			else if (uploadType == Constant.Highscore_Type_Time)
			{
				// Time mode uploads the sum of best results over all minute-mode levels: first
				// count them, e.g. six stages of 5 levels give minuteCount 30, then sum indices 0
				// to 29 of levelBestResult[2][0].
				int minuteCount = 0;
				for (int i = 0; i < stageCount; i++)
				{
					minuteCount += levelCount[2][i];
				}
				for (int i = 0; i < minuteCount; i++)
				{
					uploadScore += prf.levelBestResult[2][0][i];
				}
			}
			else
			{
				// An unknown type still reaches SaveScore, with a score of 0.
				Debug.LogError ("Invalid upload type: " + uploadType);
			}
			
			result = netHander.SaveScore(uploadType, uploadScore);
		}
		// Started by name so HideUploadBar's StopCoroutine("ShowUploadBar") can stop it; Unity
		// stops coroutines by name only when they were started by name.
		StartCoroutine("ShowUploadBar", result);
		yield return 0;
	}
	
	/**
	 * Show the score uploading result with color bar
	 */
	public IEnumerator ShowUploadBar (bool success)
	{
		// Cancels a retraction in progress so two coroutines never move the bar in opposite
		// directions.
		StopCoroutine ("HideUploadBar");
		
		// The bar is created once and reused; click handlers are attached only at creation, so
		// repeated uploads do not stack extra subscriptions.
		if (ResAndObj.uploadBar == null)
		{
			ResAndObj.uploadBar = (Instantiate(ResAndObj.uploadBarObj) as GameObject).transform;
			ResAndObj.uploadBar.name = "UploadBar";
			ResAndObj.uploadBarRetryButton = ResAndObj.uploadBar.FindChild("RetryUploadButton");
			ResAndObj.uploadBarCancelButton = ResAndObj.uploadBar.FindChild("CancelUploadButton");
			
			ResAndObj.uploadBarRetryButton.GetComponent<tk2dUIItem>().OnClick += RetryUploadHighscore;
			ResAndObj.uploadBarCancelButton.GetComponent<tk2dUIItem>().OnClick += CancelUploadHighscore;
		}
		
		// Each show restarts from the retracted height at x 768 before sliding down.
		ResAndObj.uploadBar.localPosition = new Vector3(768, Constant.Upload_Bar_Retract_Position, 1);
		string sprite = success ? "UploadBarSuccess" : "UploadBarFailed";
		ResAndObj.uploadBar.GetComponent<tk2dSprite>().SetSprite(sprite);
		
		float expandPosition = success ? Constant.Upload_Bar_Expand_Position_Success : Constant.Upload_Bar_Expand_Position_Failed;
		
		// Retry and cancel appear only on failure; a success bar just hides itself after the
		// delay.
		ResAndObj.uploadBarRetryButton.gameObject.SetActive(!success);
		ResAndObj.uploadBarCancelButton.gameObject.SetActive(!success);
		
		// Moves down by Upload_Bar_Expand_Speed each frame until y reaches or passes the target,
		// so it may overshoot by less than one step.
		while (ResAndObj.uploadBar.localPosition.y > expandPosition)
		{
			ResAndObj.uploadBar.Translate(0, -Constant.Upload_Bar_Expand_Speed, 0);
			yield return 0;
		}
		
		// Holds the bar for Upload_Bar_Delay frames, so the time it stays visible depends on frame
		// rate.
		for (int i = 0; i < Constant.Upload_Bar_Delay; i++) 
		{
			yield return 0;
		}
		
		StartCoroutine("HideUploadBar");
	}
	
	private IEnumerator HideUploadBar () {
		// Stops any running show, including the one that started this hide, so its remaining steps
		// cannot move the bar again.
		StopCoroutine("ShowUploadBar");
		while (ResAndObj.uploadBar.localPosition.y < Constant.Upload_Bar_Retract_Position)
		{
			ResAndObj.uploadBar.Translate(0, Constant.Upload_Bar_Expand_Speed, 0);
			yield return 0;
		}
	}
	private void RetryUploadHighscore()
	{
		// The new attempt shows its own result bar, and starting that show stops this hide.
		StartCoroutine("HideUploadBar");
		StartCoroutine("UploadHighscore");
	}
	private void CancelUploadHighscore()
	{
		StartCoroutine("HideUploadBar");
	}
	
	// init the counts
	void initcounts()
	{
		modeCount = 3;
		stageCount = 6;
		
		modeStrs = new string[3] {"Theme","Challenge","Minute"};
		stageStrs = new string[6] {"Rainforest","Snowfield","Volcano","Desert","Seabed","Swamp"};
		
		//set level count
		XmlReader mapData = XmlReader.ReadFrom("MapData");
		levelCount = new int[modeCount][];
		for(int i=0;i<modeCount;i++)
		{
			levelCount[i] = new int[stageCount];
			for(int j=0;j<stageCount;j++)
			{
				// Each entry counts children at path {stage, mode}, e.g. levelCount[1][2] counts
				// Volcano/Challenge entries.
				levelCount[i][j] = mapData.GetChildrenCount(new string[2]{stageStrs[j],modeStrs[i]});
			}
		}
		
		XmlReader enemyData = XmlReader.ReadFrom("EnemyData");

		chargesTowerCount = 6;
		skillCount = 5;
		// The cult pet count is the number of children under the Feed node in enemy data.
		culPetCount = enemyData.GetChildrenCount(new string[1]{"Feed"});
		bossCount =3;
	}
	void initprops()
	{
		// Entries are fixed here rather than read from data; the number passed first is always one
		// more than the array index.
		myProps[0] = new Props(1,40,"40金币兔","购买40金币兔\n需要花费2元");
		myProps[1] = new Props(2,85,"85金币兔","购买85金币兔\n需要花费4元");
		myProps[2] = new Props(3,180,"180金币兔","购买180金币兔\n需要花费8元");
		myProps[3] = new Props(4,360,"360金币兔","购买360金币兔\n需要花费15元");
		
		myProps[4] = new Props(5,280,"地雷","购买地雷需要\n花费250金币兔");
		myProps[5] = new Props(6,200,"地雷","升级地雷需要\n花费200金币兔");
		myProps[6] = new Props(7,200,"地雷","升级地雷需要\n花费200金币兔");

		myProps[7] = new Props(8,580,"购买猎豹阵","购买猎豹阵需要\n花费580金币兔");
		myProps[8] = new Props(9,400,"升级猎豹阵2","升级猎豹阵需要\n花费400金币兔");
		myProps[9] = new Props(10,400,"升级猎豹阵3","升级猎豹阵需要\n花费400金币兔");
		
		myProps[10] = new Props(11,200,"红牛","购买红牛需要\n花费200金币兔");
		myProps[11] = new Props(12,200,"电池","购买电池需要\n花费200金币兔");
		
		myProps[12] = new Props(13,200,"激光炮","购买激光炮需要\n花费200金币兔");
		myProps[13] = new Props(14,200,"回旋镖","购买回旋镖需要\n花费200金币兔");

		myProps[14] = new Props(15,200,"发电机","购买发电机需要\n花费200金币兔");
		myProps[15] = new Props(16,200,"摇钱树","购买摇钱树需要\n花费200金币兔");

		myProps[16] = new Props(17,50,"1*钥匙","购买钥匙需要\n花费50金币兔");
		myProps[17] = new Props(18,10,"10*面包","购买面包需要\n花费10金币兔");
		myProps[18] = new Props(19,10,"10*牛奶","购买牛奶需要\n花费10金币兔");

		myProps[19] = new Props(20,588,"促销礼包一","购买礼包一需要\n花费588金币兔");
		myProps[20] = new Props(21,1288,"促销礼包二","购买礼包二需要\n花费1288金币兔");
	}
	void initvoice()
	{
		ac.EnableBackground ();
		ac.EnableSound ();

		ac.SetBackgroundValue ();
		ac.SetSoundValue ();
	}
	void initsharesdk()
	{
		// Callbacks are routed to the object named Manager, so an object with that name must exist
		// when they arrive.
		cn.sharesdk.unity3d.ShareSDK.setCallbackObjectName("Manager");

		cn.sharesdk.unity3d.ShareSDK.open("YOUR_SHARESDK_APP_KEY");
	}

	//***Get Profile***//
	public netUntils getNetUntils(){
		return netHander;
	}
	public Profile getProfile(){
		return prf;
	}
	public AudioController getAudioController(){
		return ac;
	}
	public PurchaseController getPurchaseController(){
		return pc;
	}
	
	/*--加载成绩界面--*/
	public void LoadCup(){
		// Every screen loader repeats this load-if-null, instantiate-and-clear pattern; a missing
		// resource leaves usingPre_obj null, so nothing is instantiated, but music and unloading
		// still run.
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("cupUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGLevel);
		// Frees assets left unreferenced after the switch.
		Resources.UnloadUnusedAssets();
	}
	//// Load ranking UI ////
	public void LoadRanking() {
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("rankUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGLevel);
		Resources.UnloadUnusedAssets();
	}
	// Load help page for different list
	public void LoadHelp (){
		if (usingPre_obj == null){
			usingPre_obj = (GameObject)Resources.Load("HelpUI");
		}
		if (usingPre_obj != null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		Resources.UnloadUnusedAssets();
	}
	// Retreat for help page about ViewState
	public void BackFromHelp(){
		// Reopens the screen help was opened from; LoadThems and LoadLevel are coroutines, so they
		// must be started with StartCoroutine, because calling them directly would run nothing.
		switch(ViewState)
		{
		case 1:
			LoadHome();
			break;
		case 2:
			StartCoroutine("LoadThems");
			break;
		case 3:
			LoadTime();
			break;
		case 4:
			LoadChellenge();
			break;
		case 5:
			LoadShop();
			break;
		case 6:
			LoadCult();
			break;
		case 7:
			StartCoroutine("LoadLevel");
			break;
		}
	}
	
	/*--加载logo界面--*/
	public void LoadLogo () {
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("logonow");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/*--加载首页界面--*/
	public void LoadHome () {
		ViewState=1;
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("homeUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGLevel);
		Resources.UnloadUnusedAssets();
	}
	
	/*--加载主题界面--*/
	public IEnumerator LoadThems () {
		if( loadingPage == null ){
			// Created once and kept in the field, then only toggled by LoadThems, LoadLevel and
			// LoadBattle.
			loadingPage = (GameObject)Instantiate( Resources.Load("gameloading", typeof(GameObject)) );
		}
		loadingPage.SetActive(true);
		// Active only during this one yielded frame, so it can render before the blocking prefab
		// load below.
		yield return 0;
		loadingPage.SetActive(false);
		
		ViewState=2;
		gkstate[0]=Constant.Game_Mode_Theme;
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("themUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGMenu);
		Resources.UnloadUnusedAssets();
	}
	
	/*--加载计时界面--*/
	public void LoadTime () {
		ViewState=3;
		gkstate[0]=Constant.Game_Mode_Minute;
		if(usingPre_obj == null)
		{
			// Minute and challenge screens share this prefab and differ only in the ViewState and
			// gkstate[0] values set first.
			usingPre_obj = (GameObject)Resources.Load("themlevelUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGMenu);
		Resources.UnloadUnusedAssets();
	}
	
	/*--加载挑战界面--*/
	public void LoadChellenge () {
		ViewState=4;
		gkstate[0]=Constant.Game_Mode_Challenge;
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("themlevelUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGMenu);
		Resources.UnloadUnusedAssets();
	}
	
	/*--加载elem界面--*/
	public void LoadShop () {
		ViewState=5;
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("ShopUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGMenu);
		Resources.UnloadUnusedAssets();
	}
	/*--加载成就界面--*/
	public void LoadCult () {
		ViewState=6;
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("cultUI");
		}
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGRanking);
		Resources.UnloadUnusedAssets();
	}
	public void LoadCult (int page) {
		ViewState=6;
		if(usingPre_obj == null)
		{
			usingPre_obj = (GameObject)Resources.Load("cultUI");
		}
		if(usingPre_obj!=null){
			// Unlike the overload without a parameter, this keeps the instance so the page can be
			// passed to ToPage.
			GameObject go=(GameObject)Instantiate(usingPre_obj);
			go.GetComponent<cultcontral>().ToPage(page);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGRanking);
		Resources.UnloadUnusedAssets();
	}

	/*--加载具体关卡--*/
	public IEnumerator LoadLevel () {
		if( loadingPage == null ){
			loadingPage = (GameObject)Instantiate( Resources.Load("gameloading", typeof(GameObject)) );
		}
		loadingPage.SetActive(true);
		yield return 0;
		loadingPage.SetActive(false);

		ViewState=7;
		usingPre_obj = (GameObject)Resources.Load("themlevelUI");
		if(usingPre_obj!=null){
			Instantiate(usingPre_obj);
			usingPre_obj = null;
		}
		ac.PlayBackground(ResAndObj.audioBGMenu);
		ResAndObj.ReloadMainMenu();
		Resources.UnloadUnusedAssets();
	}
	
	/*--加载游戏界面--*/
	public IEnumerator LoadBattle () {
		if( loadingPage == null ){
			loadingPage = (GameObject)Instantiate( Resources.Load("gameloading", typeof(GameObject)) );
		}
		loadingPage.SetActive(true);
		yield return 0;
		loadingPage.SetActive(false);

		ViewState=8;
		toLatestLevel = false;
		usingPre_obj = (GameObject)Resources.Load("BattleMain");
		if(usingPre_obj!=null){
			// Named explicitly because Instantiate appends "(Clone)" to the name, so the object
			// keeps the plain name BattleMain.
			Instantiate(usingPre_obj).name="BattleMain";
			usingPre_obj = null;
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Levels below the hidden range always pass.
	/// A hidden level passes once the pets it requires have state 2.
	/// </summary>
	public bool ishidegk(int model, int them, int gk)
	{
		bool enemyReady = false;
		bool extraEnemyReady = false;
		
		int enemyId = 0;
		int extraEnemyId = 0;
		// Callers pass a zero-based index and this makes it one-based, so the thresholds below
		// compare level numbers; e.g. theme 0 with index 10 becomes 11, is not below 11, and needs
		// pet 1.
		gk++;
		
		// A mode or theme with no matching case leaves enemyId 0, so the level reports false.
		switch (model)
		{
		case Constant.Game_Mode_Theme://theme mode
			switch(them)
			{
			case 0:if(gk<11)return true;
				enemyId = gk-10;break;
			case 1:if(gk<12)return true;
				// Theme 1 level 12 needs pets 5 and 37; higher levels need pet gk-7, so level 13
				// needs pet 6.
				if(gk == 12){enemyId=5;extraEnemyId=37;}
				else if(gk>12)enemyId=gk-7;break;
			case 2:if(gk<13)return true;
				if(gk == 13){enemyId=9;extraEnemyId=38;}
				else enemyId=gk-4;break;
			case 3:if(gk<12)return true;
				if(gk == 12){enemyId=13;extraEnemyId=39;}
				else enemyId=gk+1;break;
			case 4:if(gk<12)return true;
				if(gk == 12){enemyId=17;extraEnemyId=40;}
				else enemyId=gk+5;break;
			case 5:if(gk<13)return true;
				if(gk == 13){enemyId=21;extraEnemyId=41;}
				else enemyId=gk+8;break;
			}break;
		case Constant.Game_Mode_Challenge://chellenge mode 
			if(gk<21)return true;
			// Challenge level 21 needs pets 42 and 43; level 22 needs pet 22+4 = 26.
			if(gk == 21){enemyId=42;extraEnemyId=43;}
			else			enemyId=gk+4;break;
		case Constant.Game_Mode_Minute://minute mode
			if(gk<14)		return true;
			// Minute levels 14 and 20 need pets 44 and 45; the others, e.g. 15, need pet gk+17 =
			// 32.
			if(gk == 14)	enemyId=44;
			else if(gk == 20)	enemyId=45;
			else			enemyId=gk+17;break;
		}

        // Pet ids are one-based while culPetState rows are zero-based, so id 5 reads row 4; an id
        // of 0 means no pet requirement and leaves enemyReady false.
        if (enemyId != 0 && prf.culPetState[enemyId - 1, 0] == 2)
            enemyReady = true;

        // A zero extraEnemyId means no second pet is required, so that half of the check passes by
        // default.
        if (extraEnemyId != 0 && prf.culPetState[extraEnemyId - 1, 0] == 2)
            extraEnemyReady = true;
        else if (extraEnemyId == 0)
            extraEnemyReady = true;

		return enemyReady && extraEnemyReady;
	}
}
