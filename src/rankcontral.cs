/*
 * Drives a leaderboard panel with a score mode (show_whichone 0) and a time mode (1). Start calls
 * initrankdata, which resets paging, draws the player's line and starts loadnow. loadnow asks the
 * shared netUntils for connectivity and then, for types 1 and 2, the player's own entry and a
 * 50-row list; it computes page counts and redraws. Mode and page buttons only change
 * show_whichone or pageindex and redraw from these cached arrays. Update spins a loading icon
 * while loadingstate is 0, and Escape or closeRank destroys the panel and returns home.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
//游戏排名界面控制脚本
public class rankcontral : MonoBehaviour {

	public GameObject pageText;
	public GameObject loading_obj;
	public GameObject bluebtn_1;
	public GameObject bluebtn_2;
	public tk2dTextMesh errotext;
	public tk2dTextMesh myranktext1;
	public tk2dTextMesh myranktext2;
	public tk2dSprite scoretext1;
	public tk2dSprite scoretext2;
	public Transform load_transform;
	
	/// <summary>
	/// 0 while loading, 1 once the lists are shown, 2 when loading threw, 3 when there is no
	/// network; closeRank switches on these values.
	/// </summary>
	private int loadingstate = 0;
	/// <summary>
	/// Degrees the loading icon turns per frame about the z axis; Update makes it 1 more negative
	/// every 1200 spinning frames and wraps it to 0 at -360.
	/// </summary>
	private float countload = -4;
	private bool loading = false;
	/// <summary>
	/// Player's own score-mode entry, [0] rank and [1] value; null until loaded or when the query
	/// failed.
	/// </summary>
	private string [] myrank_place;
	private string [] mytime_place;
	/// <summary>
	/// 50x2 score-mode list; only column 1 is drawn, and its non-null cells mark real entries.
	/// </summary>
	private string [,] RankingScorePlace;
	private string [,] RankingTimePlace;
	/// <summary>
	/// One-based page of ten rows, kept between 1 and the current mode's page count (at most 5), so
	/// row indices stay within 0..49.
	/// </summary>
	private int pageindex = 1;
	private int maxpage_score = 1;
	private int maxpage_time = 1;
	private int show_whichone  =0;//决定显示哪一个  0 积分排行 1时间排行
	private tk2dTextMesh[] textValue;
	void Start () {
		initrankdata();
	}
	
	//初始化排名数据
	public void initrankdata()
	{	
		loading_obj.transform.localScale = new Vector3(1,1,1);
		RankingScorePlace = null ;
		RankingTimePlace  = null ;
		pageindex =1;
		maxpage_score=1;
		maxpage_time =1;
		show_whichone = 0;
		loadingstate = 0;
		errotext.text = string.Empty;
		errotext.Commit();
		// Runs before loading, so it shows values left from an earlier load, or '--' while the
		// arrays are still null.
		lookMyRanking();
		loading = true;
		// Started by name so StopCoroutine("loadnow") in closeRank can stop it; the body runs up
		// to its single yield inside this call, so the network queries block the current frame.
		StartCoroutine("loadnow");
	}
	
	
	// Update is called once per frame
	void Update () {
		if(loading && loadingstate==0)
		{
			// Example: for the first 1200 spinning frames the icon turns 4 degrees per frame, then
			// 5, and so on until the step reaches -360 and resets to 0.
			load_transform.Rotate(new Vector3(0,0,countload));
			spinFrames++;
			if(spinFrames == 1200)
			{
				spinFrames = 0;
				countload --;
				if(countload == -360)
				{
					countload = 0;
				}
			}
		}
		// GetKeyDown is true only on the frame the key goes down, so a held key closes this panel
		// and nothing on the screen that follows.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			closeRank();
		}
	}
	
	//关闭排名界面
	public void closeRank()
	{
		// Every case hides the loading icon and resets the state; cases 0, 2 and 3 also stop the
		// coroutine, and any other value goes straight to destruction.
		switch(loadingstate)
		{
			case 0:
			StopCoroutine("loadnow");
			loadingstate = 0;
			loading_obj.transform.localScale = Vector3.zero;
			break;
			case 1:
			loadingstate =0;
			loading_obj.transform.localScale = Vector3.zero;
			break;
			case 2:
			StopCoroutine("loadnow");
			loadingstate = 0;
			loading_obj.transform.localScale = Vector3.zero;
			break;
			case 3:
			StopCoroutine("loadnow");
			loadingstate = 0;
			loading_obj.transform.localScale = Vector3.zero;
			break;
		}
		// Destroy takes effect at the end of the frame, so LoadHome still runs from this script.
		Destroy(this.gameObject);
		UIMidlt.myMidlt.LoadHome();
	}
	
	//切换排名模式  积分模式
	public void changeShow_Score()
	{
		// Does nothing when score mode is already shown; otherwise it returns to page 1 and
		// redraws both the player's line and the list.
		if(show_whichone!=0)
		{
			show_whichone = 0;
			pageindex =1;
			lookMyRanking();
			lookRankingScorePlaceing();
		}
	}
	
	
	//切换排名模式  时间模式
	public void changeShow_Time()
	{
		if(show_whichone != 1)
		{
			show_whichone = 1;
			pageindex =1;
			lookMyRanking();
			lookRankingScorePlaceing();
		}
	}
	
	
	//排行上一页  显示10个记录一页
	public void PageUp()
	{
		pageindex = pageindex -1;
		if(pageindex<1)
		{
			pageindex = 1;
		}
		lookMyRanking();
		lookRankingScorePlaceing();
	}
	
	
	//排行下一页  显示10个记录一页
	public void PageDown()
	{
		// Example: with 23 score entries maxpage_score is 3, so PageDown on page 3 stays on page 3
		// but still redraws.
		pageindex = pageindex+1;
		if(show_whichone==0)
		{
			if(pageindex >maxpage_score)
			{
				pageindex = maxpage_score;
			}
		}
		else{
			if(pageindex >maxpage_time)
			{
				pageindex = maxpage_time;
			}
		}
		lookMyRanking();
		lookRankingScorePlaceing();
	}
	
	//加载协程
	IEnumerator loadnow()
	{
		// yield return is not allowed in a try block that has a catch clause, so the whole load
		// sits in the try and the single yield follows it.
		try
		{
			bool connected = UIMidlt.myMidlt.getNetUntils().isConnect();
			
			if(connected)
			{
				
				//获取获取针对指定用户的排名信息
				int type = 1;
				// Type 1 fills the score-mode data and type 2 the time-mode data; both drawing
				// methods choose between them by show_whichone.
				myrank_place = UIMidlt.myMidlt.getNetUntils().GetRankAndScore(type);
				
				//用于获取针对指定用户 Unity排名信息  50个足够
				RankingScorePlace = UIMidlt.myMidlt.getNetUntils().GetScoreListForUnity(type,50);
				type = 2;
				mytime_place = UIMidlt.myMidlt.getNetUntils().GetRankAndScore(type);
				
				//用于获取针对指定用户 Unity排名信息  50个足够
				RankingTimePlace = UIMidlt.myMidlt.getNetUntils().GetScoreListForUnity(type,50);
				//确定最大的页数
				maxpage_score = maxpage(RankingScorePlace);
				// Page counts are set before drawing, so PageDown clamps against the freshly
				// loaded lists.
				maxpage_time = maxpage(RankingTimePlace);

				//显示记录
				lookRankingScorePlaceing();
				
				//显示自己的成绩和名词
				lookMyRanking();
				loading_obj.transform.localScale = Vector3.zero;
				loading = false;
				//0标志加载没显示 1标志已经显示
				loadingstate = 1;
			}
			else
			{
				loadingstate = 3;
				errotext.text = "网络不可用...";
				errotext.Commit();
			}
		}
		catch(Exception e)
		{
			// Any exception from the queries or the drawing lands here; arrays assigned before the
			// throw keep their values.
			loadingstate = 2;
			errotext.text = "失败!";
			errotext.Commit();
			Debug.Log(e.Message);
		}
		
		yield return 0;
	}
	
	
	//获取最大页数
	int  maxpage(string [,] place)
	{
		// Counts non-null cells in column 1 across all 50 rows, not only the leading ones.
		int entryCount = 0;
		for(int i=0; i<50;i++)
		{
			if(place[i,1]!= null){
				entryCount = entryCount+1;
			}
		}
		// Rounds up to whole pages of ten, with at least one page and at most five: 9 entries give
		// 1, 23 give 2 with remainder 3 and so 3, and 50 give 5.
		int pageCount = entryCount/10;
		int remainder = entryCount%10;
		//确定最大的页数
		if(pageCount==0){
			pageCount = 1;
		}
		else if(pageCount != 0 && remainder>0){
			pageCount = pageCount+1;
		}
		if(pageCount>5){
			pageCount = 5;
		}
		return pageCount;
	}
	
	//显示自己的排名
	public void lookMyRanking()
	{
		
		string [] temp_string = new string[2];
		//或取 蓝色按钮 模式控制
		tk2dSprite [] _sprite1 = bluebtn_1.GetComponentsInChildren<tk2dSprite>();
		tk2dSprite [] _sprite2 = bluebtn_2.GetComponentsInChildren<tk2dSprite>();
		
		// Both mode buttons are restyled on each call: in score mode button 1 gets blue_1 and
		// button 2 gets blue_2, and time mode swaps them; child sprites are matched by GameObject
		// name.
		if(show_whichone == 0)
		{
			scoretext1.SetSprite("score_3");
			scoretext2.SetSprite("score_3");
			foreach(tk2dSprite sp in _sprite1){
				switch (sp.name) {
					case "blue_btn1":
						sp.SetSprite("blue_1");
						break;
					case "rank_blue1":
						sp.SetSprite("score_2");
						break;
					default:
						break;
			}
			}
			foreach(tk2dSprite sp in _sprite2){
				switch (sp.name) {
					case "blue_btn2":
						sp.SetSprite("blue_2");
						break;
					case "rank_blue2":
						sp.SetSprite("time_2");
						break;
					default:
						break;
			}
			}
			temp_string = myrank_place;
			// Shows '--' on both lines when the entry or either of its elements is null, for
			// example before loading or after a failed query.
			if(temp_string!= null && temp_string[0]!=null && temp_string[1]!=null)
			{
				myranktext1.text = "我的排名："+temp_string[0];
				myranktext2.text = "积分："+temp_string[1];
				myranktext1.Commit();
				myranktext2.Commit();
			}
			else{
				myranktext1.text = "我的排名："+"--";
				myranktext2.text = "积分："+"--";
				myranktext1.Commit();
				myranktext2.Commit();
			}
		}
		else
		{
			scoretext1.SetSprite("time_3");
			scoretext2.SetSprite("time_3");
			foreach(tk2dSprite sp in _sprite1){
				switch (sp.name) {
					case "blue_btn1":
						sp.SetSprite("blue_2");
						break;
					case "rank_blue1":
						sp.SetSprite("score_1");
						break;
					default:
						break;
			}
			}
			foreach(tk2dSprite sp in _sprite2){
				switch (sp.name) {
					case "blue_btn2":
						sp.SetSprite("blue_1");
						break;
					case "rank_blue2":
						sp.SetSprite("time_1");
						break;
					default:
						break;
			}
			}
			temp_string = mytime_place;
			if(temp_string!= null && temp_string[0]!=null && temp_string[1]!=null)
			{
				myranktext1.text = "我的排名："+temp_string[0];
				myranktext1.Commit();
				// In time mode the value gets a literal double-quote character appended.
				myranktext2.text = "剩余时间："+temp_string[1]+"\"";
				myranktext2.Commit();
			}
			else{
				myranktext1.text = "我的排名："+"--";
				myranktext1.Commit();
				myranktext2.text = "剩余时间："+"--";
				myranktext2.Commit();
			}
		}
	}
	
	//显示排行
	public void lookRankingScorePlaceing()
	{
		//防止崩溃
		if(pageText!=null)
		{
			// When pageText is null, textValue keeps whatever it held from an earlier call.
			textValue = pageText.GetComponentsInChildren<tk2dTextMesh>();
		}
		else
		{
			Debug.Log("pageText为null");
		}
		// This new array is always replaced by the current mode's cached list, which is null until
		// loading succeeds.
		string [,] _RankingScorePlace = new string[50,2];
		if(show_whichone == 0)
		{
			_RankingScorePlace = RankingScorePlace;
		}
		else
		{
			_RankingScorePlace = RankingTimePlace;
		}
		// Each mesh has its own try, so with a null list every row mesh throws and is logged,
		// while TextMesh_0, which reads no array, still shows the page number.
		foreach(tk2dTextMesh _text in textValue){
			try
			{
				switch (_text.name) {
				case "TextMesh_0":
						_text.text = pageindex.ToString();
						_text.Commit();
						break;
				case "TextMesh_1":
					// TextMesh_1 to TextMesh_10 show rank labels and TextMesh_11 to TextMesh_20
					// the matching column-1 values: row k on page p reads index p*10-11+k, so on
					// page 3 TextMesh_1 reads index 20 and shows 21; a null cell blanks the line.
					if(_RankingScorePlace[pageindex*10-10,1]!=null){
						_text.text = (pageindex*10-9).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_2":
					if(_RankingScorePlace[pageindex*10-9,1]!=null){
						_text.text = (pageindex*10-8).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_3":
					if(_RankingScorePlace[pageindex*10-8,1]!=null){
						_text.text = (pageindex*10-7).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_4":
					if(_RankingScorePlace[pageindex*10-7,1]!=null){
						_text.text = (pageindex*10-6).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_5":
					if(_RankingScorePlace[pageindex*10-6,1]!=null){
						_text.text = (pageindex*10-5).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_6":
					if(_RankingScorePlace[pageindex*10-5,1]!=null){
						_text.text = (pageindex*10-4).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_7":
					if(_RankingScorePlace[pageindex*10-4,1]!=null){
						_text.text = (pageindex*10-3).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_8":
					if(_RankingScorePlace[pageindex*10-3,1]!=null){
						_text.text = (pageindex*10-2).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_9":
					if(_RankingScorePlace[pageindex*10-2,1]!=null){
						_text.text = (pageindex*10-1).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_10":
					if(_RankingScorePlace[pageindex*10-1,1]!=null){
						_text.text = (pageindex*10).ToString();
					}
					else{
						_text.text = string.Empty;
					}
						_text.Commit();
						break;
				case "TextMesh_11":
						if(_RankingScorePlace[pageindex*10-10,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-10,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_12":
						if(_RankingScorePlace[pageindex*10-9,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-9,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_13":
						if(_RankingScorePlace[pageindex*10-8,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-8,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_14":
						if(_RankingScorePlace[pageindex*10-7,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-7,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_15":
						if(_RankingScorePlace[pageindex*10-6,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-6,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_16":
						if(_RankingScorePlace[pageindex*10-5,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-5,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_17":
						if(_RankingScorePlace[pageindex*10-4,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-4,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_18":
						if(_RankingScorePlace[pageindex*10-3,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-3,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_19":
						if(_RankingScorePlace[pageindex*10-2,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-2,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				case "TextMesh_20":
						if(_RankingScorePlace[pageindex*10-1,1]!=null){
							_text.text =_RankingScorePlace[pageindex*10-1,1];
						}
						else{
							_text.text = string.Empty;
						}
						_text.Commit();
						break;
				default:
						break;
			}
			}
			catch(Exception ee)
			{
				Debug.Log("异常name："+_text.name);
				Debug.Log("异常："+ee.Message);
			}
			}
		}
	
	//处理
	int spinFrames = 0;
}
