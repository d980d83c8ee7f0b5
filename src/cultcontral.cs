/*
 * Runs the pet-raising screen for 45 pets: rows 0 to 41 of the profile's culPetState are ordinary
 * pets and rows 42 to 44 use the boss prefabs. Column 0 of a row holds the pet's state (0 locked,
 * 1 being fed, 2 fully fed), and columns 1 and 2 hold the milk and bread the pet still needs.
 * Start builds every pet's view from the saved state, and PetClicked sends a click, by state, to
 * the unlock tip, the feed popup or a speech bubble. openlock_Now, FeedBread and FeedMilk change
 * the shared profile, redraw the pet and counters, and save. A pet that becomes fully fed can show
 * the new-land popup or a partner tip, and can unlock a tower.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class cultcontral : MonoBehaviour {
    
    /// <summary>
    /// Set in Start to the most recently started instance.
    /// </summary>
    public static cultcontral culInstance;
	/// <summary>
	/// Page currently shown, 0 to 9 as ToPage allows; it sets the speech bubble and feed popup
	/// placement and which page dot is lit.
	/// </summary>
	public int pages_index;													//宠物所在页数

 	public GameObject pre_opentip;											//开启宠物提示（弹框）
	public GameObject bigbtn;												//（遮罩）
	public GameObject cancelbtn;											//取消（弹框）
	public GameObject feed;													//喂食（弹框）
	public GameObject newLand;												//解锁新领地
	public GameObject helpPage;												//帮助页
	public GameObject Pages_obj;												//每页宠物
	
	//******************以下为变量******************
	private int index;														//实际index（第几页第几个）
    private GameObject pet_obj;

	/// <summary>
	/// Partner tip built by FeedBread or FeedMilk; CloseOtherTip destroys it.
	/// </summary>
	private GameObject needAnotherTip;										//未解锁宠物食物提示
	private GameObject talk_obj;											//说话动画
	/// <summary>
	/// Frames left before the speech bubble is destroyed; Update counts it down and stops at -1.
	/// </summary>
	private int talkCount;													//说话时间
	
 	/// <summary>
 	/// Row of the clicked pet in culPetState; scene objects for that pet use index1 + 1 in their
 	/// names.
 	/// </summary>
 	private int index1;														//索引（整个版面索引）
    private int them_model;													//主题
	private int thems_nub;													//主题内第几个	
	
	/// <summary>
	/// 45 lines, one per pet, picked in talkingStart.
	/// </summary>
	private string[] talkingString =new string[]{"我是谁？我从哪里来？",	//说话内容
												"这儿是哪里？这个世界好漂亮啊！",
												"你是妈妈吗？那个姐姐是爸爸呀？",
												"我现在的样子是不是很挫啊？",
												"如果有来生的话，我想变得漂亮一点...",
												"世界就是海洋，生死都在其中。",
												"长大就可以谈恋爱啦...",
												"隔壁那家伙肯定喜欢我，一直在偷偷看我。",
												"妈妈说喜欢男孩子就没办法生宝宝了，我该怎么办呢？",

												"你摸我干嘛？我他妈得罪你啦？！",
												"死流氓，臭不要脸，滚开啦！",
												"他好我也好，鸡腿加汉堡。",
												"你是不是想非礼我？不快点我就叫啦！",
												"我的男朋友喜当爹了，要不要告诉他们呢？",
												"真羡慕隔壁的死胖子，怎么吃都不胖。",
												"再戳我我就生气啦！",
												"走开啦，烦人！",
												"我一定会回来的！",

												"不要这样看着人家啦，好多人哎。",
												"别碰我，我头晕。",
												"你要是再摸我，我就不让你看我的容颜了。",
												"谁帮我把它再打死一次，老是来骚扰我。",
												"你可以侮辱我的身体，但不能侮辱我的智商。",
												"动物也是有尊严的，施主请自重...",
												"走开，我是要拯救世界的，没空搭理你。",
												"后悔不听老婆劝，落入贼手啊！",
												"我会煮面，怎么说也有一技之长，可以放过我吗？",

												"光屁股就可以出名，是真的吗？",
												"21世纪什么最珍贵？人才呀！",
												"我的忧伤积劳成疾...",
												"别扶我，谁扶谁是肇事者。",
												"是不是我的奸情被发现了？",
												"以后别叫我校长，我肾不好。",
												"大家都是女人，女人何必为难女人...",
												"放开隔壁那妹子，想劫色冲我来。",
												"你摇我干嘛，我又不是微信。",

												"不是所有的动物都可以像我这么潇洒的。",
												"不好意思，请把你贱贱的小手手拿开。",
												"别天真啦，打败我的不是你。",
												"嗯~~，别搞啦，烦死了啦~~",
												"惆怅如水，多得像海洋。",
												"曾经有一个机会摆在我面前，可是我没有珍惜...",
												"狡猾的不是我，我是狐狸。",
												"不怕神一样的对手，就怕猪一样的队友！",
												"王者的世界注定是孤独的，但我却是注定的王者。"
												};

	private static Dictionary<string, int> newLandSlots;		//newLand识别
	private static Dictionary<string, int> cc;
	
	/// <summary>
	/// Sprite names indexed by pet row, used for the partner picture in the tip that FeedBread and
	/// FeedMilk build.
	/// </summary>
	private string[] petname=new string[]{								//剪影
												"Pumpkin00","Knife00","Snake00",
												"Worf00","Fox00","Brachiosaurus00",
												"Penguin00","IceLamp00","Snowman00",
												"Leopard00","SnowWolf00","Bear00",
												"Bull00","Boar00","FireMushroom00",
												"ClamWorm00","FieryDragon00","Magma00",
												"Hedgehog00","SandTurtle00","Cobra00",
												"Ostrich00","EvilCactus00","EvilHylocereus00",
												"AngelFish00","ClownFish00","ParadiseFish00",
												"SeaBream00","TropicalFish00","Swordfish00",
												"Lion00","Boa00","WildLotus00",
												"Catchfly00","CorpseFlower00","CrocodileCub00",
												"TyrannosaurusWalk00","IcemanWalk00","GolemWalk00",
												"GiantCactusWalk00","SharkWalk00","CrocodileWalk00",
												"boss1","boss2","boss3"
												};
	

	// Use this for initialization
	void Start () {
        // Order matters: the counters, the pet views and the page dots all read the profile before
        // Resources.UnloadUnusedAssets frees assets that nothing references any more.
        culInstance = this;
		
		lookText();
		initpet();
		initPoint();
		
		Resources.UnloadUnusedAssets();
	}
	
	// Update is called once per frame
	void Update () {
		//******************说话动画的显示和隔开时间******************
		if(talkCount>=0){
			if(talkCount==0){
				Destroy(talk_obj);
			}
			talkCount--;
		}
		
		//******************操作*************************************************************************
        if (Input.GetKeyDown(KeyCode.Escape)) LoadHome();
	}
	
	//******************初始化宠物动画******************
	void initpet(){
		// Prefabs are loaded once here and instanced for each slot in the loop below.
		GameObject prefab_lock=(GameObject)Resources.Load("petlocked");			//加载预制
		GameObject prefab_unlock=(GameObject)Resources.Load("petunlocked");
		GameObject prefab_boss_lock=(GameObject)Resources.Load("bosslocked");
		GameObject prefab_boss_unlock=(GameObject)Resources.Load("bossunlocked");
		
		// i is the 1-based pet number, so row i - 1 is read; i 43 to 45 take the boss branch.
		for(int i=1;i<=45;i++){
			pet_obj=GameObject.Find("pet_"+i);
			if(i<43){
				if(UIMidlt.myMidlt.getProfile().culPetState[(i-1),0]==0){			//未解锁
					GameObject go_lock=(GameObject)Instantiate(prefab_lock);
					tk2dTextMesh words_lock=go_lock.GetComponentInChildren<tk2dTextMesh>();
					// The locked placeholder shows the pet number, e.g. slot 7 shows "7".
					words_lock.text=i.ToString();
					words_lock.Commit();
					// openlock_Now finds and destroys the placeholder by this name when the pet is
					// unlocked.
					go_lock.name="petlocked_"+i;
					go_lock.transform.parent=pet_obj.transform;
					go_lock.transform.localPosition=new Vector3(0,0,0);
                    if (i >= 37) go_lock.transform.localScale = Vector3.one;
				}else{																//解锁
					GameObject go_unlock=(GameObject)Instantiate(prefab_unlock);
					go_unlock.transform.parent=pet_obj.transform;
                    // Slots 37 to 42 sit 20 units lower, the same offset openlock_Now uses for
                    // index1 36 and up.
                    go_unlock.transform.localPosition = (i >= 37) ? new Vector3(0, -20, 0) : Vector3.zero;

                    // pet_obj now refers to the animated pet under the unlocked prefab, which is
                    // what the growth steps below move and scale.
                    pet_obj = GameObject.Find("PetAnimate_" + i);

					tk2dSprite petSprite=pet_obj.GetComponent<tk2dSprite>();
					// Growth is replayed from the saved state: +2 sprite scale and +5 height per
					// stage. State 1 with one food finished gets one step and state 2 gets two, the
					// same steps FeedBread and FeedMilk add when a food is finished.
					if(UIMidlt.myMidlt.getProfile().culPetState[(i-1),0]==1&&(UIMidlt.myMidlt.getProfile().culPetState[(i-1),1]==0||UIMidlt.myMidlt.getProfile().culPetState[(i-1),2]==0)){
						petSprite.scale=new Vector3(petSprite.scale.x+2f,petSprite.scale.y+2f,1f);
						pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+5f,pet_obj.transform.localPosition.z);
					}else if(UIMidlt.myMidlt.getProfile().culPetState[(i-1),0]==2){
						petSprite.scale=new Vector3(petSprite.scale.x+4f,petSprite.scale.y+4f,1f);
						pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+10f,pet_obj.transform.localPosition.z);
					}
				}
			}else{
				// Bosses grow through the transform's localScale (+0.05 per step) and +20 height
				// instead of the sprite scale used for ordinary pets.
				if(UIMidlt.myMidlt.getProfile().culPetState[(i-1),0]==0){												//未解锁
					GameObject go=(GameObject)Instantiate(prefab_boss_lock);
					go.name="petlocked_"+i;
					go.transform.parent=pet_obj.transform;
					go.transform.localPosition=new Vector3(0,0,0);
				}else{																	//解锁
					GameObject go=(GameObject)Instantiate(prefab_boss_unlock);
					// Assigning transform.parent keeps the world position, so the prefab's own
					// local position is read first and put back after parenting.
					Vector3 bossposition = go.transform.localPosition;
					
					go.transform.parent=pet_obj.transform;
					go.transform.localPosition = bossposition;
					
					pet_obj = GameObject.Find("PetAnimate_" + i);
									
					// Same replay rule as for ordinary pets: one step for state 1 with one food
					// finished and two steps for state 2.
					if(UIMidlt.myMidlt.getProfile().culPetState[(i-1),0]==1&&(UIMidlt.myMidlt.getProfile().culPetState[(i-1),1]==0||UIMidlt.myMidlt.getProfile().culPetState[(i-1),2]==0)){
						pet_obj.transform.localScale=new Vector3(pet_obj.transform.localScale.x+0.05f,pet_obj.transform.localScale.y+0.05f,1f);
						pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+20f,pet_obj.transform.localPosition.z);
					}else if(UIMidlt.myMidlt.getProfile().culPetState[(i-1),0]==2){
						pet_obj.transform.localScale=new Vector3(pet_obj.transform.localScale.x+0.1f,pet_obj.transform.localScale.y+0.1f,1f);
						pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+40f,pet_obj.transform.localPosition.z);
					}
				}
			}
		}
		
	}
	
	//******************解锁新领地******************
	void shownew_land(){
		if(!newLand.activeSelf){
			newLand.SetActive(true);
		}
		bigbtn.SetActive(true);
		
		look_ThemsandModel();
		
		// Only the children named in newLandSlots are changed. newLandSlots is a static dictionary
		// built on first use and shared by all instances.
		tk2dSprite[] sprites=newLand.GetComponentsInChildren<tk2dSprite>();			//新领地页面
		foreach(tk2dSprite sprite in sprites){
			string name=sprite.name;
            int which;
            if (name != null)
            {
                if (newLandSlots == null)
                {
                    newLandSlots = new Dictionary<string, int>(2);
                    newLandSlots.Add("which_model", 0);
                    newLandSlots.Add("them_pic", 1);
                }
                if (newLandSlots.TryGetValue(name, out which))
                {
                    // Case 0 picks the word sprite from them_model and case 1 picks the theme
                    // picture from thems_nub; a value with no match leaves the sprite as it was.
                    switch (which)
                    {
                        case 0:
                            {
                                if (them_model == 0)
                                {
                                    sprite.SetSprite("themword");
                                }
                                else if (them_model == 1)
                                {
                                    sprite.SetSprite("challengeword");
                                }
                                else if (them_model == 2)
                                {
                                    sprite.SetSprite("timeword");
                                }
                            }
                            break;
                        case 1:
                            switch (thems_nub)
                            {
                                case 0: sprite.SetSprite("them_tree"); break;
                                case 1: sprite.SetSprite("them_snow"); break;
                                case 2: sprite.SetSprite("them_fire"); break;
                                case 3: sprite.SetSprite("them_desert"); break;
                                case 4: sprite.SetSprite("them_sea"); break;
                                case 5: sprite.SetSprite("them_marsh"); break;
                            }
                            break;
                    }
                    continue;
                }
            }
			
		}
		
		// Each pet row maps to a fixed number string, e.g. index1 25 gives "22"; an index1 outside
		// 0 to 44 matches no case, so numbers keeps its initial value.
		string numbers=string.Empty;
		switch(index1){
		case 0:;
			numbers="11";break;
		case 1:;
			numbers="12";break;
		case 2:;
			numbers="13";break;
		case 3:;
			numbers="14";break;
		case 4:;
			numbers="12";break;
		case 5:;
			numbers="13";break;
		case 6:;
			numbers="14";break;
		case 7:;
			numbers="15";break;
		case 8:;
			numbers="13";break;
		case 9:;
			numbers="14";break;
		case 10:;
			numbers="15";break;
		case 11:;
			numbers="16";break;
		case 12:;
			numbers="12";break;
		case 13:;
			numbers="13";break;
		case 14:;
			numbers="14";break;
		case 15:;
			numbers="15";break;
		case 16:;
			numbers="12";break;
		case 17:;
			numbers="13";break;
		case 18:;
			numbers="14";break;
		case 19:;
			numbers="15";break;
		case 20:;
			numbers="13";break;
		case 21:;
			numbers="14";break;
		case 22:;
			numbers="15";break;
		case 23:;
			numbers="16";break;
		case 24:;
			numbers="17";break;
		case 25:;
			numbers="22";break;
		case 26:;
			numbers="23";break;
		case 27:;
			numbers="24";break;
		case 28:;
			numbers="25";break;
		case 29:;
			numbers="26";break;
		case 30:;
			numbers="27";break;
		case 31:;
			numbers="15";break;
		case 32:;
			numbers="16";break;
		case 33:;
			numbers="17";break;
		case 34:;
			numbers="18";break;
		case 35:;
			numbers="19";break;
		case 36:;
			numbers="12";break;
		case 37:;
			numbers="13";break;
		case 38:;
			numbers="12";break;
		case 39:;
			numbers="12";break;
		case 40:;
			numbers="13";break;
		case 41:;
			numbers="21";break;
		case 42:;
			numbers="21";break;
		case 43:;
			numbers="14";break;
		case 44:;
			numbers="20";break;
		}
		// Only the first text mesh found under newLand gets the number.
		tk2dTextMesh number_text=newLand.GetComponentInChildren<tk2dTextMesh>();
		number_text.text=numbers;
		number_text.Commit();
	}
	
	//******************开始说话动画******************
	void talkingStart(){
		if(talkCount>0){
			Destroy(talk_obj);
		}
		// 200 frames until Update removes the bubble.
		talkCount=200;
		talk_obj=Instantiate(Resources.Load("CultTalk",typeof(GameObject))) as GameObject;
		
		// The bubble is parented to the animated pet so it follows the pet's position and scale.
		Transform petAnimate=GameObject.Find("PetAnimate_"+(index1+1)).transform;					//说话动画
		talk_obj.transform.parent=petAnimate;
		// Pages 0 to 5 use one offset and page 6 a higher one, with index1 40 moved further left;
		// other pages triple the size and offset.
		if(pages_index<6){
			talk_obj.transform.localScale=Vector3.one;
			talk_obj.transform.localPosition=new Vector3(-90,90,-0.1f);
		}else if(pages_index==6){
			talk_obj.transform.localScale=Vector3.one;
			if(index1==40){
				talk_obj.transform.localPosition=new Vector3(-120,150,-0.1f);
			}else{
				talk_obj.transform.localPosition=new Vector3(-90,150,-0.1f);
			}
		}else{
			talk_obj.transform.localScale=Vector3.one*3f;
			talk_obj.transform.localPosition=new Vector3(-270,270,-0.1f);
		}
		
		tk2dTextMesh words=talk_obj.GetComponentInChildren<tk2dTextMesh>();				//语音文字
		int sum=0;
		if(pages_index<7){
			// Pages below 7 index the lines by page and slot, e.g. page 2, slot 3 gives 2*6+3-1 =
			// 14; boss slots 0 to 2 give 42 to 44.
			sum=pages_index*6+index-1;
		}else{
			sum=42+index;
		}
		string word=talkingString[sum];
		word=ToolSet.WarptalkWord(word,9);
		words.text=word;
		words.Commit();
	}
	
	//******************判断主题和模式******************
	void look_ThemsandModel(){
		// Rows 0 to 24 and 36 to 40 give model 0, 25 to 30 and 41 to 42 give model 1, and the rest
		// below 45 (31 to 35, 43, 44) give model 2.
		if(index1<25||index1==36||index1==37||index1==38||index1==39||index1==40){		//主题
			them_model=0;
		}else if(index1<31||index1==41||index1==42){
			them_model=1;
		}else if(index1<45){
			them_model=2;
		}
		// Rows come in blocks of four per theme, with rows from 31 up added by hand; e.g. index1
		// 41 gives thems_nub 4, so shownew_land shows "challengeword" and "them_sea".
		if(index1>=0&&index1<4){
			thems_nub=0;
		}else if((index1>=4&&index1<8)||index1==36){
			thems_nub=1;
		}else if((index1>=8&&index1<12)||index1==37){
			thems_nub=2;
		}else if((index1>=12&&index1<16)||index1==38){
			thems_nub=3;
		}else if((index1>=16&&index1<20)||index1==39||index1==41||index1==42||index1==43||index1==31||index1==32){
			thems_nub=4;
		}else if((index1>=20&&index1<31)||index1==40||index1==33||index1==34||index1==35||index1==44){
			thems_nub=5;
		}
	}
	
	//******************文字提示******************
	void lookfeedtext(){												//弹出食物选择
		// A food button is hidden by scaling it to zero when the pet needs none of that food;
		// otherwise it shows the amount still needed, with bread_1 or bread_2 chosen by whether
		// the player has any bread.
		Transform tf_bread = feed.transform.FindChild("BreadButton");
		
		if(UIMidlt.myMidlt.getProfile().culPetState[index1,2]>0){
			tf_bread.localScale=Vector3.one;
			
			if(UIMidlt.myMidlt.getProfile().bread>0){
				tf_bread.GetComponent<tk2dSprite>().SetSprite("bread_1");
			}else{
				tf_bread.GetComponent<tk2dSprite>().SetSprite("bread_2");
			}
			
			tk2dTextMesh text_bread = tf_bread.FindChild("Number").GetComponent<tk2dTextMesh>();
			text_bread.text = UIMidlt.myMidlt.getProfile().culPetState[index1,2].ToString();
			text_bread.Commit();
		}else{
			tf_bread.localScale=Vector3.zero;
		}
		
		Transform tf_milk = feed.transform.FindChild("MilkButton");
		
		
		
		// Column 1 is the milk still needed, handled the same way as bread.
		if(UIMidlt.myMidlt.getProfile().culPetState[index1,1]>0){
			tf_milk.localScale=Vector3.one;

			if(UIMidlt.myMidlt.getProfile().milk>0){
				tf_milk.GetComponent<tk2dSprite>().SetSprite("milk_1");
			}else{
				tf_milk.GetComponent<tk2dSprite>().SetSprite("milk_2");
			}

			tk2dTextMesh text_milk = tf_milk.FindChild("Number").GetComponent<tk2dTextMesh>();
			text_milk.text = UIMidlt.myMidlt.getProfile().culPetState[index1,1].ToString();
			text_milk.Commit();
		}else{
			tf_milk.localScale=Vector3.zero;
		}
		
	}

	/// <summary>
	/// Refreshes the four stock counters (bread, milk, key, goldenRabbit) from the profile; each
	/// method that spends stock calls it again.
	/// </summary>
	void lookText(){
		tk2dTextMesh[] texts=transform.FindChild("Text").GetComponentsInChildren<tk2dTextMesh>();
		foreach(tk2dTextMesh tx in texts){
			switch(tx.name){
			case "TextMesh_1":tx.text=UIMidlt.myMidlt.getProfile().bread.ToString();tx.Commit();break;
			case "TextMesh_2":tx.text=UIMidlt.myMidlt.getProfile().milk.ToString();tx.Commit();break;
			case "TextMesh_3":tx.text=UIMidlt.myMidlt.getProfile().key.ToString();tx.Commit();break;
            case "TextMesh_4":tx.text=UIMidlt.myMidlt.getProfile().goldenRabbit.ToString();tx.Commit();break;
			}
		}
	}
	
    /// <summary>
    /// 点击按钮时响应
    /// </summary>
	public void ShowShop()
	{
		// This screen object is destroyed before the shop is loaded, so nothing here runs once the
		// shop is open.
		Destroy(gameObject);
		UIMidlt.myMidlt.LoadShop();
	}
	void ShowHelp()
	{
		helpPage.SetActive(true);
	}
	void CloseHelp()
	{
		helpPage.SetActive(false);
	}
    public void LoadHome()
    {
        Destroy(gameObject);
        UIMidlt.myMidlt.LoadHome();
    }
	/// <summary>
	/// Hides every popup and the mask; the feed handlers and openlock_Now call it before acting.
	/// </summary>
	public void CloseTip(){
		bigbtn.SetActive(false);
		cancelbtn.SetActive(false);
		pre_opentip.SetActive(false);
		feed.SetActive(false);
		newLand.SetActive(false);
	}
	/// <summary>
	/// Spends one key to move the pet in index1 up one state, swaps its locked placeholder for the
	/// unlocked prefab and saves; with no keys it opens the shop.
	/// </summary>
	public void openlock_Now(){
		CloseTip();
		
		if(UIMidlt.myMidlt.getProfile().key>0){
			UIMidlt.myMidlt.getProfile().key--;
			lookText();
			
			UIMidlt.myMidlt.getProfile().culPetState[index1,0]++;
			
			GameObject pet_lock=GameObject.Find("petlocked_"+(index1+1));
			if(pet_lock!=null){
				Destroy(pet_lock);
			}
			
            pet_obj = GameObject.Find("pet_" + (index1 + 1));
			// Ordinary pets get the 20-unit lower offset from index1 36 on, matching initpet;
			// bosses keep the prefab's own local position.
			if(index1<42){
				GameObject pre_Unlock=Resources.Load("petunlocked") as GameObject;
				GameObject go_Unlock=Instantiate(pre_Unlock) as GameObject;
				go_Unlock.transform.parent=pet_obj.transform;
                go_Unlock.transform.localPosition = (index1 >= 36) ? new Vector3(0, -20, 0) : Vector3.zero;
			}else{
				GameObject prefab_boss_unlock=Resources.Load("bossunlocked") as GameObject;
				GameObject go_Unlock=Instantiate(prefab_boss_unlock) as GameObject;
				Vector3 bossposition = go_Unlock.transform.localPosition;
				go_Unlock.transform.parent=pet_obj.transform;
				go_Unlock.transform.localPosition = bossposition;
			}
			pet_obj=null;
			
			UIMidlt.myMidlt.getProfile().SaveAll();
		}else{
			ShowShop();
		}
	}
	/// <summary>
	/// Spends bread toward the bread the pet in index1 still needs; only a pet in state 1 with
	/// bread in stock is fed, any other case just closes the popups.
	/// </summary>
	void FeedBread(){
		if(UIMidlt.myMidlt.getProfile().bread>0&&UIMidlt.myMidlt.getProfile().culPetState[index1,0]==1){
			// Enough bread finishes this food and adds one growth step, e.g. need 3 with 5 in
			// stock leaves 2 bread and need 0; less only lowers the need, e.g. need 5 with 3 in
			// stock leaves need 2, bread 0 and no growth.
			if(UIMidlt.myMidlt.getProfile().bread>=UIMidlt.myMidlt.getProfile().culPetState[index1,2]){
				UIMidlt.myMidlt.getProfile().bread-=UIMidlt.myMidlt.getProfile().culPetState[index1,2];
				UIMidlt.myMidlt.getProfile().culPetState[index1,2]=0;
				
				pet_obj = GameObject.Find("PetAnimate_" + (index1 + 1));
				if(index1<42){
					tk2dSprite petSprite=pet_obj.GetComponent<tk2dSprite>();
					petSprite.scale=new Vector3(petSprite.scale.x+2f,petSprite.scale.y+2f,1f);
					pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+5f,pet_obj.transform.localPosition.z);
				}else{
					pet_obj.transform.localScale=new Vector3(pet_obj.transform.localScale.x+0.05f,pet_obj.transform.localScale.y+0.05f,1f);
					pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+20f,pet_obj.transform.localPosition.z);
				}
				
			}else{
				UIMidlt.myMidlt.getProfile().culPetState[index1,2]-=UIMidlt.myMidlt.getProfile().bread;
				UIMidlt.myMidlt.getProfile().bread=0;
				
			}
			lookText();
			CloseTip();
			// When both foods are finished the pet reaches state 2; isNewLand returning 0 shows
			// the new-land popup, and any other value is a partner row that is not yet fully fed,
			// which the tip shows by sprite and 1-based number.
			if(UIMidlt.myMidlt.getProfile().culPetState[index1,1]==0&&UIMidlt.myMidlt.getProfile().culPetState[index1,2]==0){
				UIMidlt.myMidlt.getProfile().culPetState[index1,0]=2;
				
				
				int otherPet = isNewLand(index1);
				if(otherPet==0){
					shownew_land();
				}else{
					needAnotherTip=(GameObject)Instantiate(Resources.Load("NeedAnotherTip",typeof(GameObject)));
					needAnotherTip.transform.FindChild("Pet/Image").GetComponent<tk2dSprite>().SetSprite(petname[otherPet]);
					tk2dTextMesh otherNumber=needAnotherTip.transform.FindChild("Pet/Number").GetComponent<tk2dTextMesh>();
					otherNumber.text=(otherPet+1).ToString();
					otherNumber.Commit();
					// Clicking the tip runs CloseOtherTip, which destroys it and hides the mask.
					needAnotherTip.GetComponentInChildren<tk2dUIItem>().OnClick+=CloseOtherTip;
					needAnotherTip.transform.parent=transform;
					needAnotherTip.transform.localPosition=new Vector3(480,320,-1);
					bigbtn.SetActive(true);
				}
				IsNewWeaponUnlock(index1);
			}
			// Saved whether the food was finished or only partly paid.
			UIMidlt.myMidlt.getProfile().SaveAll();
		}else{
			CloseTip();
		}
	}
	
	/// <summary>
	/// Same flow as FeedBread, spending milk against column 1.
	/// </summary>
	void FeedMilk(){
		if(UIMidlt.myMidlt.getProfile().milk>0&&UIMidlt.myMidlt.getProfile().culPetState[index1,0]==1){
			// Enough milk finishes this food and adds the same growth step as bread; less milk
			// only lowers the need and empties the stock.
			if(UIMidlt.myMidlt.getProfile().milk>=UIMidlt.myMidlt.getProfile().culPetState[index1,1]){
				UIMidlt.myMidlt.getProfile().milk-=UIMidlt.myMidlt.getProfile().culPetState[index1,1];
				UIMidlt.myMidlt.getProfile().culPetState[index1,1]=0;
				
				pet_obj = GameObject.Find("PetAnimate_" + (index1 + 1));
				if(index1<42){
					tk2dSprite petSprite=pet_obj.GetComponent<tk2dSprite>();
					petSprite.scale=new Vector3(petSprite.scale.x+2f,petSprite.scale.y+2f,1f);
					pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+5f,pet_obj.transform.localPosition.z);
				}else{
					pet_obj.transform.localScale=new Vector3(pet_obj.transform.localScale.x+0.05f,pet_obj.transform.localScale.y+0.05f,1f);
					pet_obj.transform.localPosition=new Vector3(pet_obj.transform.localPosition.x,pet_obj.transform.localPosition.y+20f,pet_obj.transform.localPosition.z);
				}
				
			}else{
				UIMidlt.myMidlt.getProfile().culPetState[index1,1]-=UIMidlt.myMidlt.getProfile().milk;
				UIMidlt.myMidlt.getProfile().milk=0;
				
			}
			lookText();
			CloseTip();
			// Finishing milk can complete the pet just as bread can, with the same new-land,
			// partner tip and tower checks.
			if(UIMidlt.myMidlt.getProfile().culPetState[index1,1]==0&&UIMidlt.myMidlt.getProfile().culPetState[index1,2]==0){
				UIMidlt.myMidlt.getProfile().culPetState[index1,0]=2;
				
				int otherPet = isNewLand(index1);
				if(otherPet==0){
					shownew_land();
				}else{
					needAnotherTip=(GameObject)Instantiate(Resources.Load("NeedAnotherTip",typeof(GameObject)));
					needAnotherTip.transform.FindChild("Pet/Image").GetComponent<tk2dSprite>().SetSprite(petname[otherPet]);
					tk2dTextMesh otherNumber=needAnotherTip.transform.FindChild("Pet/Number").GetComponent<tk2dTextMesh>();
					otherNumber.text=(otherPet+1).ToString();
					otherNumber.Commit();
					needAnotherTip.GetComponentInChildren<tk2dUIItem>().OnClick+=CloseOtherTip;
					needAnotherTip.transform.parent=transform;
					needAnotherTip.transform.localPosition=new Vector3(480,320,-1);
					bigbtn.SetActive(true);
				}
				IsNewWeaponUnlock(index1);
			}
			UIMidlt.myMidlt.getProfile().SaveAll();
		}else{
			CloseTip();
		}
	}
	
	void CloseOtherTip(){
		Destroy(needAnotherTip);
		bigbtn.SetActive(false);
	}
	
	public void PetClicked(string objName){
		// The pet number is taken after the last underscore, e.g. "pet_12" gives petNumber 12 and
		// index1 11. A name without digits after the underscore makes Convert throw.
		int petNumber = Convert.ToInt32(objName.Substring(objName.LastIndexOf("_")+1));
		// index1 is the 0-based row used everywhere else; index is the slot on the page, e.g.
		// index1 13 gives 1 + 13 % 6 = 2.
		index1 =petNumber-1;

		if(index1<42){
			index=1+index1%6;
		}else{
			index=index1-42;
		}
		
		// Dispatch by saved state: 0 asks to unlock, 1 opens feeding, 2 makes the pet talk; any
		// other value does nothing.
		if(UIMidlt.myMidlt.getProfile().culPetState[index1,0]==0){
			showtip_open();
		}else if(UIMidlt.myMidlt.getProfile().culPetState[index1,0]==1){
			showfeed();
		}else if(UIMidlt.myMidlt.getProfile().culPetState[index1,0]==2){
			talkingStart();
		}
	}
	
	public void showtip_open(){
		pre_opentip.SetActive(true);
		bigbtn.SetActive(true);
	}
	/// <summary>
	/// Places the feed popup over the clicked slot in a three-by-two grid (x 210, 480 or 750; y 380
	/// for the top row, 160 for the bottom) on pages below 7, and centres it on other pages.
	/// </summary>
	public void showfeed(){
		if(pages_index<7){
		switch(index){
			case 1:feed.transform.localPosition=new Vector3(210,380,-0.7f);break;
			case 2:feed.transform.localPosition=new Vector3(480,380,-0.7f);break;
			case 3:feed.transform.localPosition=new Vector3(750,380,-0.7f);break;
			case 4:feed.transform.localPosition=new Vector3(210,160,-0.7f);break;
			case 5:feed.transform.localPosition=new Vector3(480,160,-0.7f);break;
			case 6:feed.transform.localPosition=new Vector3(750,160,-0.7f);break;
		}
		}else{
			feed.transform.localPosition=new Vector3(477,280,-0.7f);
		}
		feed.SetActive(true);
		cancelbtn.SetActive(true);
		lookfeedtext();
	}
	
	/// <summary>
	/// Pairs rows (4,36), (8,37), (12,38), (16,39), (20,40) and (41,42); if either pet of petn's
	/// pair is not in state 2 it returns the other row, otherwise 0, and a row in no pair also
	/// returns 0. Row 0 is in no pair, so 0 never names a partner. Example: petn 36 with row 4
	/// still in state 1 returns 4, so the tip shows "Fox00" and number 5.
	/// </summary>
	public int isNewLand(int petn){
		int partner=0;
		if(petn==4||petn==36){														//领地1
			if(UIMidlt.myMidlt.getProfile().culPetState[4,0]!=2||UIMidlt.myMidlt.getProfile().culPetState[36,0]!=2){
				if(petn==4){
					partner=36;
				}else{
					partner=4;
				}
			}
		}else if(petn==8||petn==37){												//领地2
			if(UIMidlt.myMidlt.getProfile().culPetState[8,0]!=2||UIMidlt.myMidlt.getProfile().culPetState[37,0]!=2){
				if(petn==8){
					partner=37;
				}else{
					partner=8;
				}
			}
		}else if(petn==12||petn==38){												//领地3
			if(UIMidlt.myMidlt.getProfile().culPetState[12,0]!=2||UIMidlt.myMidlt.getProfile().culPetState[38,0]!=2){
				if(petn==12){
					partner=38;
				}else{
					partner=12;
				}
			}
		}else if(petn==16||petn==39){												//领地4
			if(UIMidlt.myMidlt.getProfile().culPetState[16,0]!=2||UIMidlt.myMidlt.getProfile().culPetState[39,0]!=2){
				if(petn==16){
					partner=39;
				}else{
					partner=16;
				}
			}
		}else if(petn==20||petn==40){												//领地5
			if(UIMidlt.myMidlt.getProfile().culPetState[20,0]!=2||UIMidlt.myMidlt.getProfile().culPetState[40,0]!=2){
				if(petn==20){
					partner=40;
				}else{
					partner=20;
				}
			}
		}else if(petn==41||petn==42){												//领地6
			if(UIMidlt.myMidlt.getProfile().culPetState[41,0]!=2||UIMidlt.myMidlt.getProfile().culPetState[42,0]!=2){
				if(petn==41){
					partner=42;
				}else{
					partner=41;
				}
			}
		}
		
		return partner;
	}

    public void IsNewWeaponUnlock(int petIndex)
    {
        // Only rows 0 to 35 belong to towers, six rows each, e.g. petIndex 14 gives tower 2 and
        // checks rows 12 to 17.
        if (petIndex < 0 || petIndex >= 36) return;
        int tower = petIndex / 6;
        //检查这个塔是否解锁
        for (int i = 6 * tower; i < 6 * (tower + 1); i++)
        {
            int state = UIMidlt.myMidlt.getProfile().culPetState[i, 0];
            // Any pet in the group below state 2 leaves the tower locked.
            if (state != 2) return;
        }
        // A tower already unlocked is neither set nor saved again.
        if (UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[tower] == true) return;
        UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[tower] = true;
        UIMidlt.myMidlt.getProfile().SaveItem();
    }
	
	/// <summary>
	/// Greys every page dot, then lights the one at pages_index; this needs at least pages_index +
	/// 1 sprites under "points", in the order GetComponentsInChildren returns them.
	/// </summary>
	public void initPoint(){
		GameObject points_obj = GameObject.Find("points");								//底部页数显示（背景）
		tk2dSprite[] points=points_obj.GetComponentsInChildren<tk2dSprite>();
		foreach(tk2dSprite point in points){
			point.SetSprite("level_close");
		}
		
		points[pages_index].SetSprite("level_open");
	}
	
	public void ToPage(int page){													//底部页数显示（按钮）
		// Pages outside 0 to 9 are ignored.
		if(page>=0&&page<=9){
			pages_index=page;
            initPoint();
			// Each page is 960 units wide, e.g. page 3 moves the strip to x = 480 - 2880 = -2400.
			Pages_obj.transform.localPosition=new Vector3(480-960*pages_index,320,0);
		}
	}

}
