/*
 * Runs the battle screen's interface: the tower picker shown before a level, the build and
 * upgrade/sell menus over map cells, the skill bar with its unlock and purchase dialogs, the top
 * bar, guide overlays, swipe input in flash mode, and the victory or failure summary. Game state
 * lives in the GameManager fetched in Awake, and scene objects come from the static ResAndObj
 * references, so most methods read gm, toggle those objects and pass the player's choice back to
 * gm. A tap on the map, a tower or a damageable entity first passes the flash-mode and guide-mode
 * gates, then either closes the open menu or opens one; actionStatus records which menu is up.
 * Every dialog reuses one confirm box whose action button is rewired before each use. Coroutines,
 * mostly started by name, animate banners, stars and the skill menu one frame per step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleUIController : MonoBehaviour {

	/// <summary>
	/// Set in Awake and read by nearly every method, including Start, so nothing here works before
	/// Awake has run.
	/// </summary>
	GameManager gm;
	
	/// <summary>
	/// ShowBuildMenu sets Build, ShowTowerMenu sets Upgrade, and HideActionMenu puts it back to
	/// None. The click handlers use a non-None value to mean "close the menu instead of opening
	/// another".
	/// </summary>
	int actionStatus;		// 0: none, 1: build, 2: upgrade/sell
	
	/// <summary>
	/// Written by OnSceneClicked before the bounds check, so it can hold an off-map cell.
	/// OnBuildButtonClicked later uses it as the cell to build on, so it has to keep the value from
	/// the moment the build menu opens until a button is pressed.
	/// </summary>
	Integer2 currentGrid;	// empty grid clicked
	
	/// <summary>
	/// Tower whose upgrade/sell menu is open, or null once HideActionMenu runs. ResetTowerMenu,
	/// ShowTowerMenu and the upgrade and sell handlers dereference it without a check.
	/// </summary>
	Tower actionTower;
	
	/// <summary>
	/// True while the landmine shadow is tinted green. Update compares against it so the sprite
	/// colour is only rewritten when the cell under the finger changes between valid and invalid.
	/// </summary>
	bool landmineFlag;
	
	/// <summary>
	/// True when the next Moved touch starts a new swipe segment. It is set on touch-down and after
	/// a direction reversal.
	/// </summary>
	bool slideFlag;
	/// <summary>
	/// World-space point where the current swipe segment began. It moves to the reversal point each
	/// time a new segment starts.
	/// </summary>
	Vector2 slideStart;
	/// <summary>
	/// Touch position of the previous Moved sample. Used to find the direction of the latest step.
	/// </summary>
	Vector2 slidePrevious;
	/// <summary>
	/// Latest touch position in world space. It is also what EndFlash receives when the touch ends.
	/// </summary>
	Vector2 slideEnd;
	/// <summary>
	/// Angle in radians, from Atan2, of the first step of the current segment. Later steps are
	/// compared with it to detect a reversal.
	/// </summary>
	float slideDirection;
	
	/// <summary>
	/// Instantiated by the first ShowTowerSelectDialog and then reused by hiding and showing it.
	/// The Escape handling in Update reads it without a null check.
	/// </summary>
	Transform towerSelectDialog;
	
	/// <summary>
	/// Loaded on demand by ShowVictory or ShowFailed and destroyed by the back key, restart, level
	/// and next. After Destroy, Unity's overloaded null check reports it as null, so the next
	/// summary call loads a fresh copy.
	/// </summary>
	Transform summary;
	/// <summary>
	/// Cached children of the summary that form the share-result overlay. The summary methods
	/// refill them whenever a new summary is loaded.
	/// </summary>
	Transform summaryMask;
	Transform summaryShareResult;
	Transform summaryShareResultContent;
	
	/// <summary>
	/// Set by a successful revive purchase in OnReviveBuyResult. OnCancelClicked consumes and
	/// clears it to choose between reviving and ending the game.
	/// </summary>
	bool reviveFlag;

	/// <summary>
	/// Dialog strings shown in the confirm box. Each buy prompt states the same gold-rabbit price
	/// that its Buy*Confirm handler checks and deducts (20, 10, 15, 15, 15), so a change to a price
	/// must be made in both places.
	/// </summary>
	string textBuyThunder = "数量不足，是否\n花费20金币兔购买雷电？";
	string textBuyLandmine = "数量不足，是否\n花费10金币兔购买地雷？";
	string textBuyFreeze = "数量不足，是否\n花费15金币兔购买冰冻？";
	string textBuyShackles = "数量不足，是否\n花费15金币兔购买减速？";
	string textBuySuper = "数量不足，是否\n花费15金币兔购买极限攻击？";
	string textBuyRevive = "继续游戏将继续\n当前进度，恢复兔子全部生命\n并全屏秒杀当前怪";
	string textUnlockThunder = "是否花费4元解锁雷电？";
	string textUnlockLandmine = "是否花费4元解锁地雷？";
	string textUnlockFreeze = "是否花费4元解锁冰冻？";
	string textUnlockShackles = "是否花费4元解锁减速？";
	string textUnlockSuper = "是否花费4元解锁极限攻击？";
	string textBuy = "购买";
	string textUnlock = "解锁";
	string textCancel = "取消";
	string textReviveYes = "2元继续";
	string textReviveNo = "哎，算了";
	string textBuySuccess = "购买成功！";
	string textBuyFailed = "购买失败！";
	string textBuyNotEnough = "金币兔不足";
	string textUnlockSuccess = "解锁成功！";
	string textUnlockFailure = "解锁失败";
	string textTowerLimit = "达到建造上限";
	string textShareSuccess = "分享成功！";
	string textShareFail = "分享失败";

	/// <summary>
	/// Caches the singleton early so that Start and later handlers can use gm.
	/// </summary>
	private void Awake() {
		gm = GameManager.GetInstance();
	}

	/// <summary>
	/// Runs every frame in this order: flash-mode swipe input, then the landmine drag preview, then
	/// the system back key.
	/// </summary>
	private void Update() {
		ReadFlashInput();
		
		// landmine drag handle
		if (ResAndObj.landmineShadow.gameObject.activeSelf) {
			// The shadow follows the pointer only while the pointer is over a map cell. Off the
			// map it stays where it was last drawn and keeps its colour.
			Integer2 grid = GetMouseGrid();
			if (grid.x >= 0 && grid.x < Constant.Map_Size_X && grid.y >= 0 && grid.y < Constant.Map_Size_Y) {
				ResAndObj.landmineShadow.localPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Green means a drop here would succeed. This is the same road-and-empty rule that
				// OnLandmineRelease uses before burying the mine.
				if (gm.map.IsRoad(grid) && gm.map.IsEmpty(grid)) {
					if (!landmineFlag) {
						ResAndObj.landmineShadow.GetComponent<tk2dSprite>().color = new Color(0f, 1f, 0f, 0.6f);
						landmineFlag = true;
					}
				} else {
					if (landmineFlag) {
						ResAndObj.landmineShadow.GetComponent<tk2dSprite>().color = new Color(1f, 0.2f, 0.2f, 0.6f);
						landmineFlag = false;
					}
				}
			}
		}
		
		// system back key: back, tower select dialog, summary, pause dialog
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// The back key acts on the top-most layer first. An open tower picker quits the
			// battle; otherwise a visible summary quits; otherwise the pause dialog opens if it is
			// closed; a second press while it is open quits.
			if (towerSelectDialog.gameObject.activeSelf) {
				Destroy((towerSelectDialog.gameObject));
				gm.Quit();
			} else {
				// summary is checked for null because it only exists after a victory or failure.
				if (summary != null && summary.gameObject.activeSelf) {
					Destroy(summary.gameObject);
					gm.Quit();
				} else {
					if (!ResAndObj.pauseDialog.gameObject.activeSelf) {
						OnMenuButtonClicked();
					} else {
						Destroy((towerSelectDialog.gameObject));
						gm.Quit();
					}
				}
			}
		}
	}
	
	private void Start() {
		actionStatus = Constant.UI_Action_Status_None;
		
		for (int x = 0; x < Constant.Map_Size_X; x++) {
			for (int y = 0; y < Constant.Map_Size_Y; y++) {
				ResAndObj.buildIndicators[x, y].gameObject.SetActive(false);
			}
		}
		ResAndObj.rangeIndicator.gameObject.SetActive(false);
		ResAndObj.landmineShadow.gameObject.SetActive(false);
		ResAndObj.lockOnIndicator.gameObject.SetActive(false);
		ResAndObj.invalidIndicator.gameObject.SetActive(false);
		
		ResAndObj.centerObstacleClear.gameObject.SetActive(false);
		ResAndObj.centerFoxKingClear.gameObject.SetActive(false);
		ResAndObj.centerWhaleClear.gameObject.SetActive(false);
		ResAndObj.centerWorfKingClear.gameObject.SetActive(false);
		ResAndObj.centerLast.gameObject.SetActive(false);
		
		ResAndObj.pauseDialog.gameObject.SetActive(false);
		ResAndObj.confirmDialog.gameObject.SetActive(false);
		
		// The thunder button is shown in theme and challenge modes and hidden in minute mode. Any
		// other mode value leaves it as the scene had it.
		if (gm.GetMode() == Constant.Game_Mode_Theme || gm.GetMode() == Constant.Game_Mode_Challenge) {
			ResAndObj.skillBarThunder.gameObject.SetActive(true);
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			ResAndObj.skillBarThunder.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// When this runs during play, it opens the pause menu so the battle does not keep going in the
	/// background. When the game is already paused it does nothing.
	/// </summary>
	private void OnApplicationPause() {
		if (gm.IsGamePlaying()) {
			OnMenuButtonClicked();
		}
	}
	
	/// <summary>
	/// Fills the pause dialog's mode, stage and level labels from gm. An unmatched mode or stage
	/// keeps the label's previous text, though the text is still committed.
	/// </summary>
	public void InitDialog() {
		// mode
		// 0: theme
		// 1: challenge
		// 2: time
		tk2dTextMesh t = ResAndObj.pauseDialogMode.GetComponent<tk2dTextMesh>();
		if (gm.GetMode() == Constant.Game_Mode_Theme) {
			t.text = "主题模式";
		} else if (gm.GetMode() == Constant.Game_Mode_Challenge) {
			t.text = "挑战模式";
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			t.text = "时间模式";
		}
		t.Commit();
		
		// stage
		t = ResAndObj.pauseDialogStage.GetComponent<tk2dTextMesh>();
		// Stage identifiers are compared exactly, including case, so a new stage needs its own
		// branch here, in ShowVictory and in ShowFailed.
		if (gm.GetStage() == "Rainforest") {
			t.text = "雨林";
		} else if (gm.GetStage() == "Snowfield") {
			t.text = "雪原";
		} else if (gm.GetStage() == "Volcano") {
			t.text = "火山";
		} else if (gm.GetStage() == "Desert") {
			t.text = "沙漠";
		} else if (gm.GetStage() == "Seabed") {
			t.text = "海底";
		} else if (gm.GetStage() == "Swamp") {
			t.text = "沼泽";
		}
		t.Commit();
		
		// level
		t = ResAndObj.pauseDialogLevel.GetComponent<tk2dTextMesh>();
		// GetLevel is zero-based, so level index 0 shows as 1.
		t.text = (gm.GetLevel() + 1).ToString();
		t.Commit();
	}
	
	/// <summary>
	/// Pauses the game and rebuilds the picker of towers the player may take into battle. The Start
	/// button stays disabled until OnTowerSelectListItemClicked fills a slot.
	/// </summary>
	public void ShowTowerSelectDialog() {
		gm.GamePause(true);
		
		// The dialog is created once and afterwards only reactivated. That is why the handler
		// wiring below removes each handler before adding it.
		if (towerSelectDialog == null) {
			towerSelectDialog = (Instantiate(ResAndObj.towerSelectDialog) as GameObject).transform;
			towerSelectDialog.name = ResAndObj.towerSelectDialog.name;
		} else {
			towerSelectDialog.gameObject.SetActive(true);
		}
		ResAndObj.mask.gameObject.SetActive(true);
		
		Transform startButton = towerSelectDialog.FindChild("StartButton");
		startButton.GetComponent<tk2dSprite>().SetSprite("TowerSelectStartGray");
		startButton.GetComponent<tk2dUIItem>().enabled = false;
		// Removing before adding keeps exactly one OnStartClicked subscription however many times
		// the dialog is shown.
		startButton.GetComponent<tk2dUIItem>().OnClick -= OnStartClicked;
		startButton.GetComponent<tk2dUIItem>().OnClick += OnStartClicked;
		
		Transform selected = towerSelectDialog.FindChild("Selected");
		// Only the first GetTowerNumber slots are shown. Each slot's inner item, the picked tower,
		// starts hidden until a tower is chosen.
		for (int i = 0; i < selected.childCount; i++) {
			Transform selectedItem = selected.GetChild(i).GetChild(0);
			selectedItem.gameObject.SetActive(false);
			selected.GetChild(i).gameObject.SetActive(i < gm.GetTowerNumber());
		}
		
		Transform towerList = towerSelectDialog.FindChild("TowerList");
		// Items are detached before Destroy because Destroy only takes effect at the end of the
		// frame. Detaching empties towerList right away, so only the newly built items are there
		// when SlideController.Init runs below.
		for (int i = towerList.childCount - 1; i >= 0; i--) {
			Transform towerListItem = towerList.GetChild(i);
			towerListItem.parent = null;
			Destroy(towerListItem.gameObject);
		}
		// Numbers the items in the order they are created. The number becomes part of each item's
		// name and later serves as the item's position in the SlideController.
		int towerIndex = 0;
		// Counts towers that have a Charges node, locked ones included. This keeps
		// chargeTowerUnlocked indexed by each charge tower's order in the tower list.
		int chargeIndex = 0;
		DataDictionary dataDictionary = DataDictionary.GetInstance();
		List<string> towerTypes = dataDictionary.GetList(gm.towerXml);
		foreach (string tower in towerTypes) {
			// A tower with both stage nodes for the current stage is always offered. Any other
			// tower is offered only if it is a charge tower the profile has unlocked.
			if (dataDictionary.IsNodeExist(gm.towerXml, new string[]{"Stages", tower}) && dataDictionary.IsNodeExist(gm.towerXml, new string[]{gm.GetStage(), "Stages", tower})) {
				string temp = tower;
				GameObject go = (Instantiate(ResAndObj.towerSelectItem) as GameObject);
				// Names look like "Tower3_Cannon". OnTowerSelectListItemClicked takes the number
				// from position 5 up to the first underscore, and the type from after that
				// underscore.
				go.name = "Tower" + (towerIndex++) + "_" + temp;
				go.transform.parent = towerList;
				go.GetComponent<tk2dClippedSprite>().SetSprite(temp);
				tk2dUIItem tui = go.GetComponent<tk2dUIItem>();
				// Press and release go as messages to the list object so it can handle dragging. A
				// click goes straight to OnTowerSelectListItemClicked.
				tui.sendMessageTarget = towerList.gameObject;
				tui.SendMessageOnDownMethodName = "OnDragDown";
				tui.SendMessageOnReleaseMethodName = "OnDragRelease";
				tui.OnClickUIItem += new System.Action<tk2dUIItem>(OnTowerSelectListItemClicked);
			} else {
				if (dataDictionary.IsNodeExist(gm.towerXml, new string[]{"Charges", tower})) {
					// The post-increment advances chargeIndex even when the test fails. For
					// example, if the first charge tower is locked and the second unlocked, the
					// second reads slot 1 and is listed.
					if (gm.profile.chargeTowerUnlocked[chargeIndex++]) {
						string temp = tower;
						GameObject go = (Instantiate(ResAndObj.towerSelectItem) as GameObject);
						go.name = "Tower" + (towerIndex++) + "_" + temp;
						go.transform.parent = towerList;
						go.GetComponent<tk2dClippedSprite>().SetSprite(temp);
						tk2dUIItem tui = go.GetComponent<tk2dUIItem>();
						tui.sendMessageTarget = towerList.gameObject;
						tui.SendMessageOnDownMethodName = "OnDragDown";
						tui.SendMessageOnReleaseMethodName = "OnDragRelease";
						tui.OnClickUIItem += new System.Action<tk2dUIItem>(OnTowerSelectListItemClicked);
					}
				}
			}
		}
		// Init runs after every item has been attached, so it sees the complete new list.
		towerList.GetComponent<SlideController>().Init();
		towerList.GetComponent<SlideController>().enableSlide = true;
		
		// Shows any guide step that applies when no tower has been chosen yet.
		SetTowerSelectGuide();
	}
	
	/// <summary>
	/// Applies the first scripted guide event for this level, stage and mode whose TowerSelect
	/// value equals the number of towers already picked. It is called again after every pick or
	/// removal, so the guide can react to the player's selection.
	/// </summary>
	private void SetTowerSelectGuide() {
		if (gm.mapXml.IsNodeExist("Events", new string[]{gm.GetLevelStr(), gm.GetStage(), gm.GetModeStr()})) {
			List<XmlReader> eventList = gm.mapXml.ReadList(new string[]{"Events", gm.GetLevelStr(), gm.GetStage(), gm.GetModeStr()});
			foreach (XmlReader reader in eventList) {
				// Events without a TowerSelect node keep -1, and the count is never negative, so
				// such events never match here.
				int towerSelect = -1;
				if (reader.IsNodeExist("TowerSelect")) {
					towerSelect = reader.ReadInt("TowerSelect");
				}
				// Counts the filled slots, skipping null and empty entries. For example, {"A",
				// null, ""} counts 1.
				int towers = 0;
				for (int i = 0; i < gm.GetSelectedTowers().Length; i++) {
					if (gm.GetSelectedTowers()[i] != null && gm.GetSelectedTowers()[i] != string.Empty) {
						towers++;
					}
				}
				if (towerSelect == towers) {
				
					// At the start of a guide, sliding is locked so the list cannot move the items
					// that the masks and arrow point at.
					if (reader.IsNodeExist("GuideStart")) {
						gm.SetGuideMode(true);
						towerSelectDialog.FindChild("TowerList").GetComponent<SlideController>().enableSlide = false;
					} else if (reader.IsNodeExist("GuideEnd")) {
						gm.SetGuideMode(false);
					}
					
					if (reader.IsNodeExist("HollowMask")) {
						GameObject hollowMask = (Instantiate(ResAndObj.guideHollowMask) as GameObject);
						float size = reader.ReadFloat(new string[]{"Size", "HollowMask"});
						float posX = reader.ReadFloat(new string[]{"x", "Position", "HollowMask"});
						float posY = reader.ReadFloat(new string[]{"y", "Position", "HollowMask"});
						hollowMask.name = "HollowMask";
						hollowMask.transform.parent = ResAndObj.guide;
						hollowMask.transform.localPosition = new Vector3(posX, posY, 0f);
						hollowMask.transform.localScale = new Vector3(size, size, 1f);
					}
					
					// The full mask covers the screen, and a tap on it calls GuideContinue, which
					// resumes the game and removes every guide object.
					if (reader.IsNodeExist("FullMask")) {
						GameObject fullMask = (Instantiate(ResAndObj.guideFullMask) as GameObject);
						fullMask.name = "FullMask";
						fullMask.transform.parent = ResAndObj.guide;
						fullMask.transform.localPosition = Vector3.zero;
						fullMask.GetComponent<tk2dUIItem>().OnClick += GuideContinue;
					}
					
					if (reader.IsNodeExist("Text")) {
						GameObject text = (Instantiate(ResAndObj.guideText) as GameObject);
						string content = reader.ReadString(new string[]{"Content", "Text"});
						float posX = reader.ReadFloat(new string[]{"x", "Position", "Text"});
						float posY = reader.ReadFloat(new string[]{"y", "Position", "Text"});
						text.name = "Text";
						text.transform.parent = ResAndObj.guide;
						// The text and arrow sit at z -0.1 so they draw in front of the masks,
						// which are placed at z 0.
						text.transform.localPosition = new Vector3(posX, posY, -0.1f);
						text.GetComponent<tk2dTextMesh>().text = content;
						text.GetComponent<tk2dTextMesh>().Commit();
					}
					
					if (reader.IsNodeExist("Arraw")) {
						GameObject arraw = (Instantiate(ResAndObj.guideArraw) as GameObject);
						float posX = reader.ReadFloat(new string[]{"x", "Position", "Arraw"});
						float posY = reader.ReadFloat(new string[]{"y", "Position", "Arraw"});
						arraw.name = "Arraw";
						arraw.transform.parent = ResAndObj.guide;
						arraw.transform.localPosition = new Vector3(posX, posY, -0.1f);
					}
					
					// Stops at the first matching event, so at most one guide step is built per
					// call.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Fills and shows the victory summary: labels, score or remaining time, a new-record flag, the
	/// buttons, and whether a next level is available. It then animates the earned stars.
	/// </summary>
	public void ShowVictory() {
		HideActionMenu();
		// The prefab is loaded and its share-result children are cached only when no live summary
		// exists.
		if (summary == null) {
			summary = (Instantiate(Resources.Load("Summary", typeof(GameObject))) as GameObject).transform;
			summaryMask = summary.FindChild("Mask");
			summaryShareResult = summary.FindChild("ShareResult");
			summaryShareResultContent = summaryShareResult.FindChild("Content");
			summaryShareResult.FindChild("OKButton").GetComponent<tk2dUIItem>().OnClick += CloseShareResult;
			
			summaryMask.gameObject.SetActive(false);
			summaryShareResult.gameObject.SetActive(false);
		} else {
			summary.gameObject.SetActive(true);
		}
		
		// These are hidden again on every show, because a summary that was only reactivated may
		// still have the overlay from an earlier share.
		summaryMask.gameObject.SetActive(false);
		summaryShareResult.gameObject.SetActive(false);
		
		// victory
		summary.FindChild("Title").GetComponent<tk2dSprite>().SetSprite("SummarySuccess");
		summary.FindChild("BackgroundSky").GetComponent<tk2dSprite>().SetSprite("SummaryBackgroundSkySuccess");
		
		// failed
		summary.FindChild("FailedContent").gameObject.SetActive(false);
		
		// mode
		tk2dTextMesh t = summary.FindChild("ModeBar/Content").GetComponent<tk2dTextMesh>();
		if (gm.GetMode() == Constant.Game_Mode_Theme) {
			t.text = "主题模式";
		} else if (gm.GetMode() == Constant.Game_Mode_Challenge) {
			t.text = "挑战模式";
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			t.text = "时间模式";
		}
		t.Commit();
		
		// stage
		t = summary.FindChild("StageBar/Content").GetComponent<tk2dTextMesh>();
		if (gm.GetStage() == "Rainforest") {
			t.text = "雨林";
		} else if (gm.GetStage() == "Snowfield") {
			t.text = "雪原";
		} else if (gm.GetStage() == "Volcano") {
			t.text = "火山";
		} else if (gm.GetStage() == "Desert") {
			t.text = "沙漠";
		} else if (gm.GetStage() == "Seabed") {
			t.text = "海底";
		} else if (gm.GetStage() == "Swamp") {
			t.text = "沼泽";
		}
		t.Commit();
		
		// level
		summary.FindChild("LevelBar/Content").GetComponent<NumberShower>().Show(gm.GetLevel() + 1);
		
		// result
		summary.FindChild("StarFrames").gameObject.SetActive(true);
		summary.FindChild("ScoreTimeBar").gameObject.SetActive(true);
		summary.FindChild("WaveBar").gameObject.SetActive(false);
		
		// mode : 0: theme, 1: challenge, 2: time
		if (gm.GetMode() == Constant.Game_Mode_Theme || gm.GetMode() == Constant.Game_Mode_Challenge) {
			tk2dTextMesh scoreTitle = summary.FindChild("ScoreTimeBar/Title").GetComponent<tk2dTextMesh>();
			scoreTitle.text = "得分：";
			scoreTitle.Commit();
			tk2dTextMesh scoreShadow = summary.FindChild("ScoreTimeBar/Title/Shadow").GetComponent<tk2dTextMesh>();
			scoreShadow.text = "得分：";
			scoreShadow.Commit();
			summary.FindChild("ScoreTimeBar/Content").GetComponent<NumberShower>().Show(gm.GetScore());
			// The score is only compared with the stored highscore to light the badge; nothing is
			// written to the profile here.
			summary.FindChild("NewHighscore").gameObject.SetActive(gm.GetScore() > gm.profile.highscore);
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			// Time left is counted in fixed steps, and multiplying by fixedDeltaTime turns it into
			// seconds, rounded up. For example, 1501 steps at 0.02 gives 30.02, which shows as 31.
			int realTime = Mathf.CeilToInt(gm.GetTimeLeft() * Time.fixedDeltaTime);
			tk2dTextMesh timeTitle = summary.FindChild("ScoreTimeBar/Title").GetComponent<tk2dTextMesh>();
			timeTitle.text = "剩余时间：";
			timeTitle.Commit();
			tk2dTextMesh timeShadow = summary.FindChild("ScoreTimeBar/Title/Shadow").GetComponent<tk2dTextMesh>();
			timeShadow.text = "剩余时间：";
			timeShadow.Commit();
			summary.FindChild("ScoreTimeBar/Content").GetComponent<NumberShower>().Show(realTime);
			// Turns (stage, level) into one index across all stages by adding the level counts of
			// earlier stages. For example, with 10 levels per stage, stage 1 level 3 gives 13.
			int currentLevel = 0;
			for (int index = 0; index < UIMidlt.myMidlt.stageCount; index++) {
				if (gm.GetStageNumber() > index) {
					currentLevel += UIMidlt.myMidlt.levelCount[gm.GetMode()][index];
				} else if (gm.GetStageNumber() == index) {
					currentLevel += gm.GetLevel();
				}
			}
			summary.FindChild("NewHighscore").gameObject.SetActive(realTime > gm.profile.levelBestResult[2][0][currentLevel]);
		} else {
			// An unknown mode stops here, before any of the summary buttons are wired.
			Debug.LogError("Invalid game mode: " + gm.GetMode());
			return;
		}
		
		// level button
		Transform levelButton = summary.FindChild("LevelButton");
		// Removing before adding avoids duplicate handlers when the summary object is reused.
		levelButton.GetComponent<tk2dUIItem>().OnClick -= OnLevelClicked;
		levelButton.GetComponent<tk2dUIItem>().OnClick += OnLevelClicked;
		
		// restart button
		summary.FindChild("RestartButton").gameObject.SetActive(false);
		
		// next button
		Transform nextButton = summary.FindChild("NextButton");
		nextButton.GetComponent<tk2dUIItem>().OnClick -= OnNextClicked;
		nextButton.GetComponent<tk2dUIItem>().OnClick += OnNextClicked;
		
		// share button
		Transform shareButton = summary.FindChild("ShareButton");
		shareButton.GetComponent<tk2dUIItem>().OnClick += OnShareClicked;
		
		// next button
		bool show = false;
		if (gm.GetMode() == Constant.Game_Mode_Theme) {
			// In theme mode the next button needs another level in the same stage, and ishidegk
			// must be true for it. Theme mode never continues into the next stage.
			if (gm.GetLevel() < UIMidlt.myMidlt.levelCount[gm.GetMode()][gm.GetStageNumber()] - 1 && UIMidlt.myMidlt.ishidegk(0, gm.GetStageNumber(), gm.GetLevel() + 1)) {
				show = true;
			}
		} else if (gm.GetMode() == Constant.Game_Mode_Challenge || gm.GetMode() == Constant.Game_Mode_Minute) {
			// In challenge and minute modes play can carry on into the next stage. Only the last
			// level of the last stage has no next level.
			if (gm.GetStageNumber() < UIMidlt.myMidlt.stageCount - 1 || gm.GetLevel() < UIMidlt.myMidlt.levelCount[gm.GetMode()][gm.GetStageNumber()] - 1) {
				int newStageNumber = 0;
				int newLevel = 0;
				// When the current level is the last of its stage, play moves to level 0 of the
				// next stage. For example, with 10 levels per stage, stage 0 level 9 becomes stage
				// 1 level 0.
				if (gm.GetLevel() < UIMidlt.myMidlt.levelCount[gm.GetMode()][gm.GetStageNumber()] - 1) {
					newStageNumber = gm.GetStageNumber();
					newLevel = gm.GetLevel() + 1;
				} else {
					newStageNumber = gm.GetStageNumber() + 1;
					newLevel = 0;
				}
				// Same flattening as currentLevel above, applied to the next position and passed
				// to ishidegk.
				int nextLevel = 0;
				for (int index = 0; index < UIMidlt.myMidlt.stageCount; index++) {
					if (newStageNumber > index) {
						nextLevel += UIMidlt.myMidlt.levelCount[gm.GetMode()][index];
					} else if (newStageNumber == index) {
						nextLevel += newLevel;
					}
				}
				if (UIMidlt.myMidlt.ishidegk(gm.GetMode(), 0, nextLevel)) {
					show = true;
				}
			}
		} else {
			Debug.LogError("Invalid game mode: " + gm.GetMode());
			return;
		}
		nextButton.gameObject.SetActive(show);
		
		// Started by name so that StopAllCoroutines in OnLevelClicked or OnNextClicked can stop
		// it.
		StartCoroutine("ShowVictoryStar", gm.GetStarNumber());
	}
	
	/// <summary>
	/// Fills and shows the failure summary: no score or highscore, the wave reached (theme and
	/// challenge) or failure content (minute), and the level, restart and share buttons. The next
	/// button is hidden.
	/// </summary>
	public void ShowFailed() {
		HideActionMenu();
		if (summary == null) {
			summary = (Instantiate(Resources.Load("Summary", typeof(GameObject))) as GameObject).transform;
			summaryMask = summary.FindChild("Mask");
			summaryShareResult = summary.FindChild("ShareResult");
			summaryShareResultContent = summaryShareResult.FindChild("Content");
			summaryShareResult.FindChild("OKButton").GetComponent<tk2dUIItem>().OnClick += CloseShareResult;
			
			summaryMask.gameObject.SetActive(false);
			summaryShareResult.gameObject.SetActive(false);
		} else {
			summary.gameObject.SetActive(true);
		}
		
		summaryMask.gameObject.SetActive(false);
		summaryShareResult.gameObject.SetActive(false);
		
		// failed
		summary.FindChild("Title").GetComponent<tk2dSprite>().SetSprite("SummaryFailed");
		summary.FindChild("BackgroundSky").GetComponent<tk2dSprite>().SetSprite("SummaryBackgroundSkyFailed");
		
		// newHighscore
		summary.FindChild("NewHighscore").gameObject.SetActive(false);
		
		// mode
		tk2dTextMesh t = summary.FindChild("ModeBar/Content").GetComponent<tk2dTextMesh>();
		if (gm.GetMode() == Constant.Game_Mode_Theme) {
			t.text = "主题模式";
		} else if (gm.GetMode() == Constant.Game_Mode_Challenge) {
			t.text = "挑战模式";
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			t.text = "时间模式";
		}
		t.Commit();
		
		// stage
		t = summary.FindChild("StageBar/Content").GetComponent<tk2dTextMesh>();
		if (gm.GetStage() == "Rainforest") {
			t.text = "雨林";
		} else if (gm.GetStage() == "Snowfield") {
			t.text = "雪原";
		} else if (gm.GetStage() == "Volcano") {
			t.text = "火山";
		} else if (gm.GetStage() == "Desert") {
			t.text = "沙漠";
		} else if (gm.GetStage() == "Seabed") {
			t.text = "海底";
		} else if (gm.GetStage() == "Swamp") {
			t.text = "沼泽";
		}
		t.Commit();
		
		// level
		summary.FindChild("LevelBar/Content").GetComponent<NumberShower>().Show(gm.GetLevel() + 1);
		
		// result
		summary.FindChild("ScoreTimeBar").gameObject.SetActive(false);
		// mode : 0: theme, 1: challenge, 2: time
		if (gm.GetMode() == Constant.Game_Mode_Theme || gm.GetMode() == Constant.Game_Mode_Challenge) {
			summary.FindChild("Stars").gameObject.SetActive(true);
			summary.FindChild("StarFrames").gameObject.SetActive(true);
			// All three stars are hidden so the empty frames show that none were earned.
			for (int index = 0; index < 3; index++) {
				summary.FindChild("Stars/Star" + index).gameObject.SetActive(false);
			}
			
			summary.FindChild("FailedContent").gameObject.SetActive(false);
			
			summary.FindChild("WaveBar").gameObject.SetActive(true);
			// Shows the raw GetWave value against the total wave count. The top bar shows
			// GetWave() + 1 instead.
			summary.FindChild("WaveBar/Content").GetComponent<NumberShower>().Show(gm.GetWave());
			summary.FindChild("WaveBar/ContentMax").GetComponent<NumberShower>().Show(gm.GetWaveNumber());
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			summary.FindChild("Stars").gameObject.SetActive(false);
			summary.FindChild("StarFrames").gameObject.SetActive(false);
			
			summary.FindChild("FailedContent").gameObject.SetActive(true);
			
			summary.FindChild("WaveBar").gameObject.SetActive(false);
		} else {
			Debug.LogError("Invalid game mode:" + gm.GetMode());
			return;
		}
		
		// level button
		Transform levelButton = summary.FindChild("LevelButton");
		levelButton.GetComponent<tk2dUIItem>().OnClick -= OnLevelClicked;
		levelButton.GetComponent<tk2dUIItem>().OnClick += OnLevelClicked;
		
		// restart button
		Transform restartButton = summary.FindChild("RestartButton");
		restartButton.GetComponent<tk2dUIItem>().OnClick -= OnRestartClicked;
		restartButton.GetComponent<tk2dUIItem>().OnClick += OnRestartClicked;
		// The restart button is shown only here; ShowVictory hides it.
		restartButton.gameObject.SetActive(true);
		
		// next button
		summary.FindChild("NextButton").gameObject.SetActive(false);
		
		// share button
		Transform shareButton = summary.FindChild("ShareButton");
		shareButton.GetComponent<tk2dUIItem>().OnClick += OnShareClicked;
	}
	
	/// <summary>
	/// Drops up to number stars into their slots one after another. Each drop takes 30 frames and
	/// then plays a sound and a particle burst; the third star also waits 20 frames before
	/// starting.
	/// </summary>
	private IEnumerator ShowVictoryStar(int number) {
		Transform star0 = summary.FindChild("Stars/Star0");
		Transform star1 = summary.FindChild("Stars/Star1");
		Transform star2 = summary.FindChild("Stars/Star2");
		star0.gameObject.SetActive(false);
		star1.gameObject.SetActive(false);
		star2.gameObject.SetActive(false);
		if (number > 0) {
			star0.gameObject.SetActive(true);
			// t counts down from 29 to 0, so the star moves from near its start point to its slot.
			// For star 0, x goes from Lerp(-180, 120, 29/30) = 110 to -180, and y goes from about
			// 773 to 0.
			for (int t = 29; t >= 0; t--) {
				star0.localPosition = new Vector3(Mathf.Lerp(-180, 120, t / 30f), Mathf.Lerp(0, 800, t / 30f), 0);
				yield return 0;
			}
			StartCoroutine ("GenerateStarPartical", star0);
			gm.ac.PlaySound(ResAndObj.audioStar);
		}
		if (number > 1) {
			star1.gameObject.SetActive(true);
			for (int t = 29; t >= 0; t--) {
				star1.localPosition = new Vector3(Mathf.Lerp(0, 300, t / 30f), Mathf.Lerp(0, 800, t / 30f), 0);
				yield return 0;
			}
			StartCoroutine ("GenerateStarPartical", star1);
			gm.ac.PlaySound(ResAndObj.audioStar);
		}
		if (number > 2) {
			// This 20-frame pause comes before the third star only.
			for (int t = 0; t < 20; t++) {
				yield return 0;
			}
			star2.gameObject.SetActive(true);
			for (int t = 29; t >= 0; t--) {
				star2.localPosition = new Vector3(Mathf.Lerp(180, 400, t / 30f), Mathf.Lerp(0, 800, t / 30f), 0);
				yield return 0;
			}
			StartCoroutine ("GenerateStarPartical", star2);
			gm.ac.PlaySound(ResAndObj.audioStar);
		}
	}
	
	/// <summary>
	/// Spawns a burst of 7 to 19 sparkle sprites under the given star. Each one flies in a random
	/// direction while fading out, and is destroyed once its own lifetime of 10 to 99 frames has
	/// passed.
	/// </summary>
	private IEnumerator GenerateStarPartical(Transform parent) {
		//number
		int nMin = 7;
		int nMax = 20;
		
		//duration
		int dMin = 10;
		int dMax = 100;
		
		//create
		int number = Random.Range(nMin, nMax);
		// The arrays are sized for the maximum count. Slots at or beyond number stay null and are
		// skipped in the animation loop.
		Transform[] stars = new Transform[nMax];
		tk2dSprite[] sprite = new tk2dSprite[nMax];
		int[] durations = new int[nMax];
		Vector3[] speed = new Vector3[nMax];
		Vector3[] rotation = new Vector3[nMax];
		for (int i = 0; i < number; i++) {
			stars[i] = ((GameObject)Instantiate(ResAndObj.starPartical)).transform;
			stars[i].parent = parent;
			stars[i].localPosition = new Vector3(0, 0, -0.1f);
			sprite[i] = stars[i].GetComponent<tk2dSprite>();
			
			// One random factor drives size, speed and spin together. Factor 0 gives size 1, speed
			// 5 and spin 10; factor 1 gives size 3, speed 1 and spin 1, so larger sparkles move
			// and turn more slowly.
			float factor = Random.value;
			float size = 1f + factor * 2f;
			stars[i].localScale = new Vector3(size, size, 1f);
			
			durations[i] = Random.Range(dMin, dMax);
			
			float direction = Random.value * 2f * Mathf.PI;
			float speedSize = 5f - factor * 4f;
			// Sin feeds x and Cos feeds y, so a direction of 0 moves straight up and PI/2 moves
			// right.
			speed[i] = new Vector3(Mathf.Sin(direction) * speedSize, Mathf.Cos(direction) * speedSize, 0);
			
			rotation[i] = new Vector3(0, 0, 10f - factor * 9f);
		}
		
		//animate
		for (int t = 0; t < dMax; t++) {
			for (int i = 0; i < nMax; i++) {
				if (stars[i] != null) {
					// After Destroy takes effect, the entry compares equal to null, so each
					// sparkle is destroyed only once.
					if (t >= durations[i]) {
						Destroy(stars[i].gameObject);
					} else {
						stars[i].Translate(speed[i]);
						stars[i].Rotate(rotation[i]);
						// Alpha falls linearly over the sparkle's lifetime. For example, with a
						// lifetime of 40 the alpha is 0.5 at frame 20.
						sprite[i].color = new Color(1, 1, 1, 1f - (float)t / (float)durations[i]);
					}
				}
			}
			
			yield return 0;
		}
	}
	
	// battle menu
	
	public void SetLockOnIndicator(DamageableEntity target) {
		// FollowEntity keeps the indicator above the target, raised by Lock_On_Indicator_Offset on
		// y.
		FollowEntity follow = ResAndObj.lockOnIndicator.GetComponent<FollowEntity>();
		follow.target = target;
		follow.offset = new Vector3(0, Constant.Lock_On_Indicator_Offset, 0);
		ResAndObj.lockOnIndicator.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows the centre banner fully opaque for Last_Display_Delay frames, then fades it out over
	/// Last_Fade_Out_Delay frames and hides it.
	/// </summary>
	public IEnumerator ShowCenterLast() {
		ResAndObj.centerLast.gameObject.SetActive(true);
		Color color = ResAndObj.centerLast.GetComponent<tk2dSprite>().color;
		color.a = 1f;
		ResAndObj.centerLast.GetComponent<tk2dSprite>().color = color;
		
		for (int t = 0; t < Constant.Last_Display_Delay; t++) {
			yield return 0;
		}
		
		for (int t = 0; t < Constant.Last_Fade_Out_Delay; t++) {
			color = ResAndObj.centerLast.GetComponent<tk2dSprite>().color;
			// With a fade length of 10, frame 5 has alpha 0.5 and the last frame 0.1. Hiding the
			// banner afterwards replaces the final step to zero.
			color.a = Mathf.Lerp(1f, 0f, (float)t / Constant.Last_Fade_Out_Delay);
			ResAndObj.centerLast.GetComponent<tk2dSprite>().color = color;
			yield return 0;
		}
		
		ResAndObj.centerLast.gameObject.SetActive(false);
	}
	
	public IEnumerator ShowCenterObstacleClear() {
		// Waits one frame before the sound and banner, then follows the same show-then-fade timing
		// as ShowCenterLast, using the Clear_* delays.
		yield return 0;
		gm.ac.PlaySound(ResAndObj.audioObstacleClear);
		ResAndObj.centerObstacleClear.gameObject.SetActive(true);
		Color color = ResAndObj.centerObstacleClear.GetComponent<tk2dSprite>().color;
		color.a = 1f;
		ResAndObj.centerObstacleClear.GetComponent<tk2dSprite>().color = color;
		
		for (int t = 0; t < Constant.Clear_Display_Delay; t++) {
			yield return 0;
		}
		
		for (int t = 0; t < Constant.Clear_Fade_Out_Delay; t++) {
			color = ResAndObj.centerObstacleClear.GetComponent<tk2dSprite>().color;
			color.a = Mathf.Lerp(1f, 0f, (float)t / Constant.Clear_Fade_Out_Delay);
			ResAndObj.centerObstacleClear.GetComponent<tk2dSprite>().color = color;
			yield return 0;
		}
		
		ResAndObj.centerObstacleClear.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Maps boss index 0, 1 and 2 to their clear banners. Any other index leaves bossClear null.
	/// </summary>
	public IEnumerator ShowBossClear(int bossIndex) {
		Transform bossClear = null;
		if (bossIndex == 0) {
			bossClear = ResAndObj.centerFoxKingClear;
		} else if (bossIndex == 1) {
			bossClear = ResAndObj.centerWhaleClear;
		} else if (bossIndex == 2) {
			bossClear = ResAndObj.centerWorfKingClear;
		}
		bossClear.gameObject.SetActive(true);
		Color color = bossClear.GetComponent<tk2dSprite>().color;
		color.a = 1f;
		bossClear.GetComponent<tk2dSprite>().color = color;
		
		for (int t = 0; t < Constant.Clear_Display_Delay; t++) {
			yield return 0;
		}
		
		for (int t = 0; t < Constant.Clear_Fade_Out_Delay; t++) {
			color = bossClear.GetComponent<tk2dSprite>().color;
			color.a = Mathf.Lerp(1f, 0f, (float)t / Constant.Clear_Fade_Out_Delay);
			bossClear.GetComponent<tk2dSprite>().color = color;
			yield return 0;
		}
		
		bossClear.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides every centre banner at once. Banner coroutines that are still running are not stopped
	/// here.
	/// </summary>
	public void ClearCenterBar() {
		ResAndObj.centerLast.gameObject.SetActive(false);
		ResAndObj.centerObstacleClear.gameObject.SetActive(false);
		ResAndObj.centerFoxKingClear.gameObject.SetActive(false);
		ResAndObj.centerWhaleClear.gameObject.SetActive(false);
		ResAndObj.centerWorfKingClear.gameObject.SetActive(false);
	}
	
	public void HideLockOnIndicator() {
		// The indicator is moved off the board and loses its target as well as being hidden, so
		// stale follow data is not kept.
		ResAndObj.lockOnIndicator.localPosition = new Vector3(-128f, -128f, ResAndObj.lockOnIndicator.localPosition.z);
		ResAndObj.lockOnIndicator.GetComponent<FollowEntity>().target = null;
		ResAndObj.lockOnIndicator.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Closes the build and tower menus, hides every build indicator and the range circle, and
	/// clears actionTower and actionStatus. Every handler that finishes a menu action goes through
	/// here.
	/// </summary>
	public void HideActionMenu() {
		for (int x = 0; x < Constant.Map_Size_X; x++) {
			for (int y = 0; y < Constant.Map_Size_Y; y++) {
				ResAndObj.buildIndicators[x, y].gameObject.SetActive(false);
			}
		}
		ResAndObj.rangeIndicator.gameObject.SetActive(false);
		ResAndObj.towerMenu.gameObject.SetActive(false);
		ResAndObj.buildMenu.gameObject.SetActive(false);
		
		actionTower = null;
		
		actionStatus = Constant.UI_Action_Status_None;
	}
	
	/// <summary>
	/// Destroys the menu buttons so that ShowBuildMenu and ShowTowerMenu build them again, for
	/// example after the picked towers change. HideActionMenu then resets the state.
	/// </summary>
	public void ClearActionMenu() {
		// clear build menu
		foreach (Transform t in ResAndObj.buildMenu) {
			Destroy(t.gameObject);
		}
		
		// clear tower menu
		foreach (Transform t in ResAndObj.towerMenu) {
			// The range indicator is a child of towerMenu and must survive. ShowTowerMenu treats
			// one remaining child as "no buttons yet".
			if (t != ResAndObj.rangeIndicator)
				Destroy(t.gameObject);
		}
		
		HideActionMenu();
	}
	
	/// <summary>
	/// Shows wave and lives in theme and challenge modes, or the time bar in minute mode. Gold,
	/// speed and pause state are refreshed in every mode.
	/// </summary>
	public void ResetTopBar() {
		ResetTopGold();
		
		if (gm.GetMode() == Constant.Game_Mode_Theme || gm.GetMode() == Constant.Game_Mode_Challenge) {
			ResAndObj.topBarWaveBar.gameObject.SetActive(true);
			ResAndObj.topBarLifeBar.gameObject.SetActive(true);
			ResAndObj.topBarTimeBar.gameObject.SetActive(false);
			
			ResetTopWave();
			ResetTopLife();
		} else if (gm.GetMode() == Constant.Game_Mode_Minute) {
			ResAndObj.topBarWaveBar.gameObject.SetActive(false);
			ResAndObj.topBarLifeBar.gameObject.SetActive(false);
			ResAndObj.topBarTimeBar.gameObject.SetActive(true);
			
			ResetTopTime();
		}
		
		ResetTopGameSpeed();
		
		ResetTopPause();
	}
	
	/// <summary>
	/// For each of the five skills, removes all three possible click handlers and then adds the one
	/// that fits the profile. A locked skill opens the unlock dialog, an unlocked skill with none
	/// left opens the buy dialog, and otherwise the skill is used.
	/// </summary>
	public void ResetSkillBar() {
		tk2dUIItem tui;
		
		tui = ResAndObj.skillBarThunder.GetComponent<tk2dUIItem>();
		// Removing a handler that was never added does nothing, so this method can be called any
		// number of times without stacking handlers.
		tui.OnClick -= OnThunderClicked;
		tui.OnClick -= OnThunderBuyClicked;
		tui.OnClick -= OnThunderUnlockClicked;
		// skillUnlocked is indexed 0 thunder, 1 landmine, 2 freeze, 3 shackles, 4 super, matching
		// the order of the blocks below.
		if (!gm.profile.skillUnlocked[0]) {
			ResAndObj.skillBarThunder.GetComponent<tk2dSprite>().SetSprite("ThunderGray");
			ResAndObj.skillBarThunder.FindChild("NumberBar").gameObject.SetActive(false);
			tui.OnClick += OnThunderUnlockClicked;
		} else {
			ResAndObj.skillBarThunder.GetComponent<tk2dSprite>().SetSprite("Thunder");
			ResAndObj.skillBarThunder.FindChild("NumberBar").gameObject.SetActive(true);
			ResAndObj.skillBarThunder.FindChild("NumberBar").GetComponent<NumberShower>().Show(gm.profile.thunder);
			if (gm.profile.thunder <= 0) {
				tui.OnClick += OnThunderBuyClicked;
			} else {
				tui.OnClick += OnThunderClicked;
			}
		}

		tui = ResAndObj.skillBarLandmine.GetComponent<tk2dUIItem>();
		tui.OnDown -= OnLandmineDown;
		tui.OnRelease -= OnLandmineRelease;
		tui.OnClick -= OnLandmineBuyClicked;
		tui.OnClick -= OnLandmineUnlockClicked;
		// The tween is turned back on by default and switched off only when the landmine can be
		// dragged, so the press animation does not play during a drag.
		tui.GetComponent<tk2dUITweenItem>().enabled = true;
		if (!gm.profile.skillUnlocked[1]) {
			ResAndObj.skillBarLandmine.GetComponent<tk2dSprite>().SetSprite("LandmineGray");
			ResAndObj.skillBarLandmine.FindChild("NumberBar").gameObject.SetActive(false);
			tui.OnClick += OnLandmineUnlockClicked;
		} else {
			ResAndObj.skillBarLandmine.GetComponent<tk2dSprite>().SetSprite("Landmine");
			ResAndObj.skillBarLandmine.FindChild("NumberBar").gameObject.SetActive(true);
			ResAndObj.skillBarLandmine.FindChild("NumberBar").GetComponent<NumberShower>().Show(gm.profile.landmine);
			if (gm.profile.landmine <= 0) {
				tui.OnClick += OnLandmineBuyClicked;
			} else {
				tui.GetComponent<tk2dUITweenItem>().enabled = false;
				// A usable landmine is placed by pressing and dragging rather than by clicking, so
				// it wires down and release handlers instead of OnClick.
				tui.OnDown += OnLandmineDown;
				tui.OnRelease += OnLandmineRelease;
			}
		}
		
		tui = ResAndObj.skillBarFreeze.GetComponent<tk2dUIItem>();
		tui.OnClick -= OnFreezeClicked;
		tui.OnClick -= OnFreezeBuyClicked;
		tui.OnClick -= OnFreezeUnlockClicked;
		if (!gm.profile.skillUnlocked[2]) {
			ResAndObj.skillBarFreeze.GetComponent<tk2dSprite>().SetSprite("FreezeGray");
			ResAndObj.skillBarFreeze.FindChild("NumberBar").gameObject.SetActive(false);
			tui.OnClick += OnFreezeUnlockClicked;
		} else {
			ResAndObj.skillBarFreeze.GetComponent<tk2dSprite>().SetSprite("Freeze");
			ResAndObj.skillBarFreeze.FindChild("NumberBar").gameObject.SetActive(true);
			ResAndObj.skillBarFreeze.FindChild("NumberBar").GetComponent<NumberShower>().Show(gm.profile.freeze);
			if (gm.profile.freeze <= 0) {
				tui.OnClick += OnFreezeBuyClicked;
			} else {
				tui.OnClick += OnFreezeClicked;
			}
		}

		tui = ResAndObj.skillBarShackles.GetComponent<tk2dUIItem>();
		tui.OnClick -= OnShacklesClicked;
		tui.OnClick -= OnShacklesBuyClicked;
		tui.OnClick -= OnShacklesUnlockClicked;
		if (!gm.profile.skillUnlocked[3]) {
			ResAndObj.skillBarShackles.GetComponent<tk2dSprite>().SetSprite("ShacklesGray");
			ResAndObj.skillBarShackles.FindChild("NumberBar").gameObject.SetActive(false);
			tui.OnClick += OnShacklesUnlockClicked;
		} else {
			ResAndObj.skillBarShackles.GetComponent<tk2dSprite>().SetSprite("Shackles");
			ResAndObj.skillBarShackles.FindChild("NumberBar").gameObject.SetActive(true);
			ResAndObj.skillBarShackles.FindChild("NumberBar").GetComponent<NumberShower>().Show(gm.profile.shackles);
			if(gm.profile.shackles <= 0) {
				tui.OnClick += OnShacklesBuyClicked;
			} else {
				tui.OnClick += OnShacklesClicked;
			}
		}

		tui = ResAndObj.skillBarSuper.GetComponent<tk2dUIItem>();
		tui.OnClick -= OnSuperClicked;
		tui.OnClick -= OnSuperBuyClicked;
		tui.OnClick -= OnSuperUnlockClicked;
		if (!gm.profile.skillUnlocked[4]) {
			ResAndObj.skillBarSuper.GetComponent<tk2dSprite>().SetSprite("SuperGray");
			ResAndObj.skillBarSuper.FindChild("NumberBar").gameObject.SetActive(false);
			tui.OnClick += OnSuperUnlockClicked;
		} else {
			ResAndObj.skillBarSuper.GetComponent<tk2dSprite>().SetSprite("Super");
			ResAndObj.skillBarSuper.FindChild("NumberBar").gameObject.SetActive(true);
			ResAndObj.skillBarSuper.FindChild("NumberBar").GetComponent<NumberShower>().Show(gm.profile.super);
			if (gm.profile.super <= 0) {
				tui.OnClick += OnSuperBuyClicked;
			} else {
				tui.OnClick += OnSuperClicked;
			}
		}
	}
	
	/// <summary>
	/// True while the build menu or the upgrade/sell menu is open.
	/// </summary>
	public bool IsInAction() {
		return (actionStatus != Constant.UI_Action_Status_None);
	}
	
	// reset button's status when sth change
	public void ResetTowerMenu() {
		// if tower menu is opened
		foreach (Transform t in ResAndObj.towerMenu) {
			// button to unpgrade
			if (t.name == "Upgrade" && actionTower.GetLevel() < 3) {
				// Level 3 is treated as the maximum, so a maxed tower's button keeps the LevelMax
				// look that ShowTowerMenu gave it.
				UpdateUpgradeButton(t.gameObject, actionTower.GetEntityType(), actionTower.GetLevel() + 1);
			}
		}
	}
	
	public void ResetBuildMenu() {
		// if build menu is opened
		foreach (Transform t in ResAndObj.buildMenu) {
			// Build button names are "Build_<type>", so the text after the first underscore is the
			// tower type used for the price lookup.
			UpdateBuildButton(t.gameObject, t.name.Substring(t.name.IndexOf("_") + 1));
		}
	}
	
	public void ResetTopGold() {
		ResAndObj.topBarGoldBar.GetComponent<NumberShower>().Show(gm.GetGold());
	}
	
	public void ResetTopWave() {
		// The wave index is zero-based, so the first wave shows as 1.
		ResAndObj.topBarWave.GetComponent<NumberShower>().Show(gm.GetWave() + 1);
		ResAndObj.topBarWaveNumber.GetComponent<NumberShower>().Show(gm.GetWaveNumber());
	}

	public void ResetTopLife() {
		ResAndObj.topBarLifeBar.GetComponent<NumberShower>().Show(gm.GetLives());
	}
	
	public void ResetTopTime() {
		// Both values are converted to float before dividing so the fill is a fraction. For
		// example, 300 left of 1200 gives 0.25.
		float value = (float)gm.GetTimeLeft() / (float)gm.GetTimeLimit();
		ResAndObj.topBarTimeBar.GetComponent<ValueBarController>().Show(value, -1);
	}
	
	/// <summary>
	/// Sets the speed button's look from the current game speed. At speed 2 the button sits at
	/// negative x while its collider centre and label sit at positive x; at speed 1 this is
	/// reversed. The mirroring matches OnSpeedButtonClicked and must be kept in step with it.
	/// </summary>
	public void ResetTopGameSpeed() {
		Vector3 topBarSpeedButtonPosition = ResAndObj.topBarSpeedButton.localPosition;
		Vector3 topBarSpeedButtonColliderCenter = ResAndObj.topBarSpeedButton.GetComponent<BoxCollider>().center;
		Vector3 topBarSpeedTextPosition = ResAndObj.topBarSpeedText.localPosition;
		if (gm.GetGameSpeed() == 2.0f) {
			ResAndObj.topBarSpeedNumber.GetComponent<tk2dSprite>().SetSprite("Speed2");
			topBarSpeedButtonPosition.x = - Mathf.Abs(topBarSpeedButtonPosition.x);
			ResAndObj.topBarSpeedButton.localPosition = topBarSpeedButtonPosition;
			topBarSpeedButtonColliderCenter.x = Mathf.Abs(topBarSpeedButtonColliderCenter.x);
			ResAndObj.topBarSpeedButton.GetComponent<BoxCollider>().center = topBarSpeedButtonColliderCenter;
			topBarSpeedTextPosition.x = Mathf.Abs(topBarSpeedTextPosition.x);
			ResAndObj.topBarSpeedText.localPosition = topBarSpeedTextPosition;
		} else {
			ResAndObj.topBarSpeedNumber.GetComponent<tk2dSprite>().SetSprite("Speed1");
			topBarSpeedButtonPosition.x = Mathf.Abs(topBarSpeedButtonPosition.x);
			ResAndObj.topBarSpeedButton.localPosition = topBarSpeedButtonPosition;
			topBarSpeedButtonColliderCenter.x = - Mathf.Abs(topBarSpeedButtonColliderCenter.x);
			ResAndObj.topBarSpeedButton.GetComponent<BoxCollider>().center = topBarSpeedButtonColliderCenter;
			topBarSpeedTextPosition.x = - Mathf.Abs(topBarSpeedTextPosition.x);
			ResAndObj.topBarSpeedText.localPosition = topBarSpeedTextPosition;
		}
	}

	/// <summary>
	/// Shows the pause icon while the game runs and the start icon while it is paused.
	/// </summary>
	public void ResetTopPause() {
		if (gm.IsGamePlaying()) {
			ResAndObj.topBarPauseButton.GetComponent<tk2dSprite>().SetSprite("PauseButton");
		} else {
			ResAndObj.topBarPauseButton.GetComponent<tk2dSprite>().SetSprite("StartButton");
		}
	}
	
	// button action
	public void OnGoldChanged() {
		if (actionStatus == Constant.UI_Action_Status_Build)
			ResetBuildMenu();
		else if (actionStatus == Constant.UI_Action_Status_Upgrade)
			ResetTowerMenu();
		
		ResetTopGold();
	}
	
	public void OnSkillPopUpClicked() {
		if (gm.IsGuideMode()) {
			return;
		}
		// Started by name so that a pop-up and a retract can be told apart when stopping them. The
		// pop-up is blocked during a guide, but retracting is not.
		StartCoroutine("SkillMenuPopUp", true);
	}
	
	public void OnSkillRetractClicked() {
		StartCoroutine("SkillMenuPopUp", false);
	}
	
	/// <summary>
	/// Animates the skill menu over 20 frames. Popping up grows the background and buttons out of
	/// the point (80, 0); retracting shrinks them back into it.
	/// </summary>
	public IEnumerator SkillMenuPopUp(bool popUp) {
		int time = 20;
		
		if (popUp) {
			ResAndObj.skillBarMenu.gameObject.SetActive(true);
			// Colliders are switched off while the menu moves, so taps during the animation are
			// ignored. They are switched back on after the last frame.
			ResAndObj.skillBarPopUp.collider.enabled = false;
		} else {
			ResAndObj.skillBarRetract.collider.enabled = false;
			ResAndObj.skillBarThunder.collider.enabled = false;
			ResAndObj.skillBarLandmine.collider.enabled = false;
			ResAndObj.skillBarFreeze.collider.enabled = false;
			ResAndObj.skillBarShackles.collider.enabled = false;
			ResAndObj.skillBarSuper.collider.enabled = false;
		}
		
		for (int i = 1; i <= time; i++) {
			// Progress runs 1/20 to 1 when popping up and 19/20 to 0 when retracting. For example,
			// at frame 10 of a pop-up, t is 0.5 and the thunder button is at (-457.5, 17.5).
			float t = popUp ? (float)i / (float)time : 1f - (float)i / (float)time;
			
			Vector3 scale = Vector3.Lerp(new Vector3(0f, 1f, 1f), Vector3.one, t);
			ResAndObj.skillBarMenuBackground.localScale = scale;
			ResAndObj.skillBarMenuBackground.localPosition = Vector3.Lerp(new Vector3(80f, 0f, 0f), new Vector3(-610f, 0f, 0f), t);
			
			ResAndObj.skillBarRetract.localScale = scale;
			ResAndObj.skillBarRetract.localPosition = Vector3.Lerp(new Vector3(80f, 0f, -0.001f), new Vector3(-95f, 0f, -0.001f), t);
			
			scale = Vector3.Lerp(new Vector3(0f, 0f, 1f), Vector3.one, t);
			ResAndObj.skillBarThunder.localScale = scale;
			ResAndObj.skillBarLandmine.localScale = scale;
			ResAndObj.skillBarFreeze.localScale = scale;
			ResAndObj.skillBarShackles.localScale = scale;
			ResAndObj.skillBarSuper.localScale = scale;
			
			ResAndObj.skillBarThunder.localPosition = Vector3.Lerp(new Vector3(80f, 0f, -0.001f), new Vector3(-995f, 35f, -0.001f), t);
			ResAndObj.skillBarLandmine.localPosition = Vector3.Lerp(new Vector3(80f, 0f, -0.001f), new Vector3(-810f, 35f, -0.001f), t);
			ResAndObj.skillBarFreeze.localPosition = Vector3.Lerp(new Vector3(80f, 0f, -0.001f), new Vector3(-625f, 35f, -0.001f), t);
			ResAndObj.skillBarShackles.localPosition = Vector3.Lerp(new Vector3(80f, 0f, -0.001f), new Vector3(-440f, 35f, -0.001f), t);
			ResAndObj.skillBarSuper.localPosition = Vector3.Lerp(new Vector3(80f, 0f, -0.001f), new Vector3(-255f, 35f, -0.001f), t);
			
			yield return 0;
		}
		
		// The retract ends with the menu hidden and the pop-up button clickable again; the pop-up
		// ends with the menu's buttons clickable.
		if (popUp) {
			ResAndObj.skillBarRetract.collider.enabled = true;
			ResAndObj.skillBarThunder.collider.enabled = true;
			ResAndObj.skillBarLandmine.collider.enabled = true;
			ResAndObj.skillBarFreeze.collider.enabled = true;
			ResAndObj.skillBarShackles.collider.enabled = true;
			ResAndObj.skillBarSuper.collider.enabled = true;
		} else {
			ResAndObj.skillBarMenu.gameObject.SetActive(false);
			ResAndObj.skillBarPopUp.collider.enabled = true;
		}
	}
	
	/// <summary>
	/// Closes the menu instantly with no animation, leaving the collider state the same as a
	/// finished retract.
	/// </summary>
	public void SkillMenuClose() {
		ResAndObj.skillBarMenu.gameObject.SetActive(false);
		ResAndObj.skillBarPopUp.collider.enabled = true;
		ResAndObj.skillBarRetract.collider.enabled = false;
		ResAndObj.skillBarThunder.collider.enabled = false;
		ResAndObj.skillBarLandmine.collider.enabled = false;
		ResAndObj.skillBarFreeze.collider.enabled = false;
		ResAndObj.skillBarShackles.collider.enabled = false;
		ResAndObj.skillBarSuper.collider.enabled = false;
	}
	
	/// <summary>
	/// Taps are ignored in flash mode. During a guide, taps are ignored while the game runs; while
	/// it is paused, a tap advances the guide and is then handled normally.
	/// </summary>
	public void OnTowerClicked(Tower tower) {
		if (gm.IsFlashMode()) {
			return;
		}
		
		if (gm.IsGuideMode()) {
			if (gm.IsGamePlaying()) {
				return;
			} else {
				GuideContinue();
			}
		}
		
		// Any open menu is closed instead of opening the tower menu, so a tap only switches
		// between closed and open.
		if (actionStatus != Constant.UI_Action_Status_None) {
			HideActionMenu();
		} else {
			actionTower = tower;
			ShowTowerMenu(tower.GetGrid());
		}
	}
	
	public void OnDamageableClicked(DamageableEntity damageable) {
		// looking at status
		if (gm.IsFlashMode()) {
			return;
		}
		
		if (gm.IsGuideMode()) {
			if (gm.IsGamePlaying()) {
				return;
			} else {
				GuideContinue();
			}
		}

		if (actionStatus != Constant.UI_Action_Status_None) {
			HideActionMenu();
		} else {
			// With no menu open, tapping a damageable entity hands it to gm as the lock-on target.
			gm.SetLockOn(damageable);
		}
	}
	
	/// <summary>
	/// Item names look like "&lt;type&gt;_&lt;number&gt;". The part before the first underscore is
	/// the type, and the rest is parsed as an int, which throws if it is not numeric.
	/// </summary>
	public void OnItemClicked(tk2dUIItem obj) {
		string itemType = obj.name.Substring(0, obj.name.IndexOf("_"));
		int itemNumber = int.Parse(obj.name.Substring(obj.name.IndexOf("_") + 1));
		gm.PickUpItem((Vector2)obj.transform.localPosition, itemNumber, itemType);

		gm.RemoveItemObject(obj.gameObject);
		// The handler is removed before the object goes back to the "Item" pool, so a reused
		// object cannot fire this pickup twice.
		obj.OnClickUIItem -= OnItemClicked;
		GameObjectPool.GetInstance().Return("Item", obj.gameObject);
	}
	
	/// <summary>
	/// Opens the build menu on an empty non-road cell, flashes the invalid marker on a road, and
	/// does nothing on occupied cells or outside the map.
	/// </summary>
	private void OnSceneClicked() {
		if (gm.IsFlashMode()) {
			return;
		}
		
		if (gm.IsGuideMode()) {
			if (gm.IsGamePlaying()) {
				return;
			} else {
				GuideContinue();
			}
		}
		if (actionStatus != Constant.UI_Action_Status_None) {
			HideActionMenu();
		} else {
			currentGrid = GetMouseGrid();
			// GetMouseGrid returns negative or too-large values off the map, and those are dropped
			// here.
			if (currentGrid.x < 0 || currentGrid.x >= Constant.Map_Size_X || currentGrid.y < 0 || currentGrid.y >= Constant.Map_Size_Y) {
				return;
			}
			if (gm.map.IsRoad(currentGrid)) {
				// Stopping by name first lets a repeated tap restart the fade instead of running
				// two fades at once. This works only because the coroutine is started by name.
				StopCoroutine("ShowInvalid");
				StartCoroutine("ShowInvalid", currentGrid);
				gm.ac.PlaySound(ResAndObj.audioInvalid);
				return;
			}
			if (gm.map.IsEmpty(currentGrid)) {
				ShowBuildMenu(currentGrid);
			}
		}
	}
	
	private void OnBuildButtonClicked(tk2dUIItem obj) {
		if (gm.IsGuideMode()) {
			if (gm.IsGamePlaying()) {
				return;
			} else {
				GuideContinue();
			}
		}
		
		HideActionMenu();
		// check 10 towers limit
		if (gm.towers.Count >= Constant.Tower_Limit) {
			// At the tower limit the game pauses and the confirm box shows only its OK button with
			// the limit message. No gold is spent.
			gm.GamePause(true);
			ResAndObj.mask.gameObject.SetActive(true);
			ResAndObj.confirmDialog.gameObject.SetActive(true);
			ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
			ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
			ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
			tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
			t.text = textTowerLimit;
			t.Commit();
		} else {
			// Build button names are "Build_<type>", so the type follows the first underscore.
			string tower = obj.name.Substring(obj.name.IndexOf("_") + 1);
			int price = DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level0", tower});
			// Cost returns whether the gold was taken. A tower is built on currentGrid only when
			// it succeeds.
			if (gm.Cost(price)) {
				new Tower(tower, 0, currentGrid);
				gm.ac.PlaySound(ResAndObj.audioBuild);
			}
		}
	}
	
	private void OnUpgradeButtonClicked() {
		if (gm.IsGuideMode()) {
			if (gm.IsGamePlaying()) {
				return;
			} else {
				GuideContinue();
			}
		}
		
		// Level 3 is the cap. The price read is for the next level, and the menu closes whether or
		// not the upgrade went through.
		if (actionTower.GetLevel() < 3) {
			int price = DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level" + (actionTower.GetLevel() + 1), actionTower.GetEntityType()});
			if (gm.Cost(price)) {
				actionTower.Upgrade();
				gm.ac.PlaySound(ResAndObj.audioUpgrade);
			}
		}
		HideActionMenu();
	}
	
	private void OnSellButtonClicked() {
		// sell price = 0.5 * overall price
		actionTower.Destroy();
		// Adds up the price of every level the tower has reached, from Level0 to its current
		// level, then applies Tower_Sell_Discount rounded down. For example, prices 100 and 150 at
		// level 1 with a discount of 0.5 give floor(125) = 125.
		int price = 0;
		for (int i = 0; i < actionTower.GetLevel() + 1; i++) {
			price += DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level" + i, actionTower.GetEntityType()});
		}
		price = Mathf.FloorToInt(price * Constant.Tower_Sell_Discount);
		gm.AddGold(price);
		gm.ac.PlaySound(ResAndObj.audioSell);
		HideActionMenu();
	}
	
	// thunder
	
	private void OnThunderClicked() {
		// Uses the skill, then ResetSkillBar rewires the button in case this used the last charge.
		gm.ThunderAttack();
		ResetSkillBar();
		SkillMenuClose();
	}
	
	/// <summary>
	/// Every unlock and buy prompt follows the same pattern. It pauses, shows the mask and the box
	/// with action and cancel buttons but no OK, strips any earlier confirm handler from the shared
	/// action button, adds this skill's handler, sets the texts, and closes the skill menu.
	/// </summary>
	private void OnThunderUnlockClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		// Without this, a handler added for an earlier prompt would also run when this prompt is
		// confirmed.
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnThunderUnlockConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textUnlockThunder;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textUnlock;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, offering to buy thunder with gold rabbits.
	/// </summary>
	private void OnThunderBuyClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnThunderBuyConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textBuyThunder;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textBuy;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	// landmine
	
	private void OnLandmineDown() {
		// Pressing a usable landmine starts the drag. The shadow appears red and landmineFlag
		// matches that, so the first valid cell in Update turns it green.
		SkillMenuClose();
		HideActionMenu();
		ResAndObj.landmineShadow.gameObject.SetActive(true);
		ResAndObj.landmineShadow.GetComponent<tk2dSprite>().color = new Color(1f, 0.2f, 0.2f, 0.6f);
		landmineFlag = false;
	}
	
	/// <summary>
	/// Buries the mine only if the finger is released over an empty road cell; anywhere else the
	/// drag is cancelled. The shadow is hidden in both cases.
	/// </summary>
	private void OnLandmineRelease() {
		Integer2 grid = GetMouseGrid();
		if (grid.x >= 0 && grid.x < Constant.Map_Size_X && grid.y >= 0 && grid.y < Constant.Map_Size_Y && gm.map.IsRoad(grid) && gm.map.IsEmpty(grid)) {
			gm.BuriedLandmine(grid);
			ResetSkillBar();
		}
		ResAndObj.landmineShadow.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same dialog pattern, for unlocking the landmine.
	/// </summary>
	private void OnLandmineUnlockClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnLandmineUnlockConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textUnlockLandmine;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textUnlock;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for buying a landmine.
	/// </summary>
	private void OnLandmineBuyClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnLandmineBuyConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textBuyLandmine;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textBuy;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	// freeze
	
	private void OnFreezeClicked() {
		// Uses freeze and rewires the bar for the new count.
		gm.FreezeAttack();
		ResetSkillBar();
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for unlocking freeze.
	/// </summary>
	private void OnFreezeUnlockClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnFreezeUnlockConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textUnlockFreeze;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textUnlock;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for buying freeze.
	/// </summary>
	private void OnFreezeBuyClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnFreezeBuyConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textBuyFreeze;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textBuy;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	// shackles
	
	private void OnShacklesClicked() {
		// Uses shackles and rewires the bar for the new count.
		gm.ShacklesAttack();
		ResetSkillBar();
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for unlocking shackles.
	/// </summary>
	private void OnShacklesUnlockClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnShacklesUnlockConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textUnlockShackles;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textUnlock;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for buying shackles.
	/// </summary>
	private void OnShacklesBuyClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnShacklesBuyConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textBuyShackles;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textBuy;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	// super
	
	private void OnSuperClicked() {
		// Uses super and rewires the bar for the new count.
		gm.SuperAttack();
		ResetSkillBar();
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for unlocking super.
	/// </summary>
	private void OnSuperUnlockClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnSuperUnlockConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textUnlockSuper;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textUnlock;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}
	
	/// <summary>
	/// Same dialog pattern, for buying super.
	/// </summary>
	private void OnSuperBuyClicked() {
		gm.GamePause(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnSuperBuyConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textBuySuper;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textBuy;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textCancel;
		t3.Commit();
		
		SkillMenuClose();
	}

	// revive

	public void ShowReviveDialog() {
		// Unlike the skill prompts, this does not pause the game or close the skill menu.
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.confirmDialog.gameObject.SetActive(true);
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(true);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(false);
		UnregisterConfirmEvent(ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>());
		ResAndObj.confirmDialogUnlockButton.gameObject.GetComponent<tk2dUIItem>().OnClick += OnReviveBuyConfirm;
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		t.text = textBuyRevive;
		t.Commit();
		tk2dTextMesh t2 = ResAndObj.confirmDialogUnlockButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t2.text = textReviveYes;
		t2.Commit();
		tk2dTextMesh t3 = ResAndObj.confirmDialogCancelButton.FindChild("Text").GetComponent<tk2dTextMesh>();
		t3.text = textReviveNo;
		t3.Commit();
	}

	/// <summary>
	/// Clears every confirm handler this class can attach to the shared action button, so the next
	/// prompt starts from none.
	/// </summary>
	private void UnregisterConfirmEvent(tk2dUIItem item) {
		item.OnClick -= OnThunderBuyConfirm;
		item.OnClick -= OnThunderUnlockConfirm;
		item.OnClick -= OnLandmineBuyConfirm;
		item.OnClick -= OnLandmineUnlockConfirm;
		item.OnClick -= OnFreezeBuyConfirm;
		item.OnClick -= OnFreezeUnlockConfirm;
		item.OnClick -= OnShacklesBuyConfirm;
		item.OnClick -= OnShacklesUnlockConfirm;
		item.OnClick -= OnSuperBuyConfirm;
		item.OnClick -= OnSuperUnlockConfirm;
		item.OnClick -= OnReviveBuyConfirm;
	}
	
	// game
	
	private void OnPauseButtonClicked() {
		// Passing the current playing state toggles it: a running game pauses and a paused one
		// resumes.
		gm.GamePause(gm.IsGamePlaying());
		ResetTopPause();
	}
	
	private void OnSpeedButtonClicked() {
		if (gm.IsFlashMode()) {
			return;
		}
		
		Vector3 topBarSpeedButtonPosition = ResAndObj.topBarSpeedButton.localPosition;
		Vector3 topBarSpeedButtonColliderCenter = ResAndObj.topBarSpeedButton.GetComponent<BoxCollider>().center;
		Vector3 topBarSpeedTextPosition = ResAndObj.topBarSpeedText.localPosition;
		// The speed is compared exactly with 1.0: at 1 it switches to 2, and any other value goes
		// back to 1. The layout mirroring matches ResetTopGameSpeed.
		if (gm.GetGameSpeed() == 1.0f) {
			gm.SetGameSpeed(2.0f);
			ResAndObj.topBarSpeedNumber.GetComponent<tk2dSprite>().SetSprite("Speed2");
			topBarSpeedButtonPosition.x = - Mathf.Abs(topBarSpeedButtonPosition.x);
			ResAndObj.topBarSpeedButton.localPosition = topBarSpeedButtonPosition;
			topBarSpeedButtonColliderCenter.x = Mathf.Abs(topBarSpeedButtonColliderCenter.x);
			ResAndObj.topBarSpeedButton.GetComponent<BoxCollider>().center = topBarSpeedButtonColliderCenter;
			topBarSpeedTextPosition.x = Mathf.Abs(topBarSpeedTextPosition.x);
			ResAndObj.topBarSpeedText.localPosition = topBarSpeedTextPosition;
		} else {
			gm.SetGameSpeed(1.0f);
			ResAndObj.topBarSpeedNumber.GetComponent<tk2dSprite>().SetSprite("Speed1");
			topBarSpeedButtonPosition.x = Mathf.Abs(topBarSpeedButtonPosition.x);
			ResAndObj.topBarSpeedButton.localPosition = topBarSpeedButtonPosition;
			topBarSpeedButtonColliderCenter.x = - Mathf.Abs(topBarSpeedButtonColliderCenter.x);
			ResAndObj.topBarSpeedButton.GetComponent<BoxCollider>().center = topBarSpeedButtonColliderCenter;
			topBarSpeedTextPosition.x = - Mathf.Abs(topBarSpeedTextPosition.x);
			ResAndObj.topBarSpeedText.localPosition = topBarSpeedTextPosition;
		}
	}
	
	/// <summary>
	/// Pauses and opens the pause dialog over the mask. The back key and OnApplicationPause also
	/// route here.
	/// </summary>
	private void OnMenuButtonClicked() {
		gm.GamePause(true);
		ResAndObj.pauseDialog.gameObject.SetActive(true);
		ResAndObj.mask.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Leaves the tower picker: removes guide objects, resumes play, and hides the dialog and mask.
	/// The picked towers stay in gm.
	/// </summary>
	private void OnStartClicked() {
		GuideClear();
		gm.GamePause(false);
		towerSelectDialog.gameObject.SetActive(false);
		ResAndObj.mask.gameObject.SetActive(false);
		
		ResetTopPause();
		gm.ac.PlaySound(ResAndObj.audioEnter);
	}
	
	private void OnContinueClicked() {
		gm.GamePause(false);
		ResAndObj.pauseDialog.gameObject.SetActive(false);
		ResAndObj.mask.gameObject.SetActive(false);
		
		ResetTopPause();
	}
	
	/// <summary>
	/// The restart coroutine runs on the GameManager, so this object's StopAllCoroutines does not
	/// affect it. The tower picker is reopened for the new attempt.
	/// </summary>
	private void OnRestartClicked() {
		gm.StartCoroutine("GameRestart");
		towerSelectDialog.gameObject.SetActive(true);
		ResAndObj.mask.gameObject.SetActive(true);
		ResAndObj.pauseDialog.gameObject.SetActive(false);
		if (summary != null) {
			Destroy(summary.gameObject);
		}
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Stops this object's coroutines first so that no star animation runs on a summary being
	/// destroyed, then quits the battle.
	/// </summary>
	private void OnLevelClicked() {
		StopAllCoroutines();
		
		Destroy(towerSelectDialog.gameObject);
		if (summary != null) {
			Destroy(summary.gameObject);
		}
		gm.Quit();
	}
	
	/// <summary>
	/// Stops the star animations, starts the next level on the GameManager, and destroys the
	/// summary. Unused assets are then released.
	/// </summary>
	private void OnNextClicked() {
		StopAllCoroutines();
		
		gm.StartCoroutine("GameNext");
		if (summary != null) {
			Destroy(summary.gameObject);
		}
		Resources.UnloadUnusedAssets();
	}
	
	private void OnCancelClicked() {
		// With no lives left in theme or challenge mode, this box was the revive offer. A bought
		// revive restores play; otherwise the game ends. In every other case the box simply closes
		// and play resumes.
		if ((gm.GetMode() == Constant.Game_Mode_Theme || gm.GetMode() == Constant.Game_Mode_Challenge) && gm.GetLives() <= 0) {
			if (reviveFlag) {
				reviveFlag = false;
				gm.Revive();
				gm.GamePause(false);
			} else {
				gm.GameOver();
			}
		} else {
			gm.GamePause(false);
		}
		ResAndObj.mask.gameObject.SetActive(false);
		ResAndObj.confirmDialog.gameObject.SetActive(false);
		
		SkillMenuClose();
		ResetTopPause();
	}
	
	/// <summary>
	/// Passes the unlock to gm.pc. OnSkillUnlockResult then turns the box into an OK-only message.
	/// </summary>
	private void OnThunderUnlockConfirm() {
		gm.pc.UnlockThunder();
	}
	
	private void OnLandmineUnlockConfirm() {
		gm.pc.UnlockLandmine();
	}
	
	private void OnFreezeUnlockConfirm() {
		gm.pc.UnlockFreeze();
	}
	
	private void OnShacklesUnlockConfirm() {
		gm.pc.UnlockShackles();
	}
	
	private void OnSuperUnlockConfirm() {
		gm.pc.UnlockSuper();
	}
	
	private void OnReviveBuyConfirm() {
		gm.pc.BuyRevive();
	}

	/// <summary>
	/// Replaces the action and cancel buttons with OK and shows the outcome. On success the skill
	/// bar is rewired so the skill becomes usable or buyable.
	/// </summary>
	public void OnSkillUnlockResult(bool success) {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		if (success) {
			ResetSkillBar();
			t.text = textUnlockSuccess;
		} else {
			t.text = textUnlockFailure;
		}
		t.Commit();
	}

	/// <summary>
	/// On success reviveFlag is set, so closing the box through OnCancelClicked revives instead of
	/// ending the game.
	/// </summary>
	public void OnReviveBuyResult(bool success) {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		if (success) {
			reviveFlag = true;
			t.text = textBuySuccess;
		} else {
			t.text = textBuyFailed;
		}
		t.Commit();
	}
	
	private void OnThunderBuyConfirm() {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		// Thunder costs 20 gold rabbits. For example, 25 leaves 5 and one more charge, and the
		// profile is saved immediately.
		if (gm.profile.goldenRabbit >= 20) {
			gm.profile.goldenRabbit -= 20;
			gm.profile.thunder++;
			gm.profile.SaveItem();
			ResetSkillBar();
			t.text = textBuySuccess;
		} else {
			t.text = textBuyNotEnough;
		}
		t.Commit();
	}
	
	private void OnLandmineBuyConfirm() {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		// Landmine costs 10 gold rabbits; the flow is the same as thunder.
		if (gm.profile.goldenRabbit >= 10) {
			gm.profile.goldenRabbit -= 10;
			gm.profile.landmine++;
			gm.profile.SaveItem();
			ResetSkillBar();
			t.text = textBuySuccess;
		} else {
			t.text = textBuyNotEnough;
		}
		t.Commit();
	}
	
	private void OnFreezeBuyConfirm() {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		// Freeze costs 15 gold rabbits.
		if (gm.profile.goldenRabbit >= 15) {
			gm.profile.goldenRabbit -= 15;
			gm.profile.freeze++;
			gm.profile.SaveItem();
			ResetSkillBar();
			t.text = textBuySuccess;
		} else {
			t.text = textBuyNotEnough;
		}
		t.Commit();
	}
	
	private void OnShacklesBuyConfirm() {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		// Shackles costs 15 gold rabbits.
		if (gm.profile.goldenRabbit >= 15) {
			gm.profile.goldenRabbit -= 15;
			gm.profile.shackles++;
			gm.profile.SaveItem();
			ResetSkillBar();
			t.text = textBuySuccess;
		} else {
			t.text = textBuyNotEnough;
		}
		t.Commit();
	}
	
	private void OnSuperBuyConfirm() {
		ResAndObj.confirmDialogUnlockButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogCancelButton.gameObject.SetActive(false);
		ResAndObj.confirmDialogOkButton.gameObject.SetActive(true);
		tk2dTextMesh t = ResAndObj.confirmDialogContent.GetComponent<tk2dTextMesh>();
		// Super costs 15 gold rabbits.
		if (gm.profile.goldenRabbit >= 15) {
			gm.profile.goldenRabbit -= 15;
			gm.profile.super++;
			gm.profile.SaveItem();
			ResetSkillBar();
			t.text = textBuySuccess;
		} else {
			t.text = textBuyNotEnough;
		}
		t.Commit();
	}
	
	/// <summary>
	/// Builds the share payload as a Hashtable of content, title, description, link and type, then
	/// opens the ShareSDK menu. ShareResultHandler receives the result.
	/// </summary>
	private void OnShareClicked() {
		Hashtable content = new Hashtable();
		content["content"] = "朋友收到的分享消息：我在可爱塔防游戏《守卫贱小兔》，打扁了大群的小怪兽，再次轻松拿下3星。求孽待啊！下载网址~~~";
		content["title"] = "守卫贱小兔";
		content["description"] = "守卫贱小兔游戏分享";
		content["url"] = "http://www.rabbitgame.example";
		// The content type is passed as the enum's integer value written as a string.
		content["type"] = ((int)cn.sharesdk.unity3d.ContentType.News).ToString();

		cn.sharesdk.unity3d.ShareResultEvent resultHandler = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);

		cn.sharesdk.unity3d.ShareSDK
			.showShareMenu(null, content, 100, 100, cn.sharesdk.unity3d.MenuArrowDirection.Up, 
				resultHandler);
	}
	
	/// <summary>
	/// Puts the tapped tower into the first empty slot, hides it in the list, and counts the filled
	/// slots. The Start button is enabled and list taps stay allowed only while a slot is free.
	/// </summary>
	private void OnTowerSelectListItemClicked(tk2dUIItem obj) {
		bool processFlag = false;
		int towerSelectCount = 0;
		string towerName = obj.name.Substring(obj.name.IndexOf("_") + 1);
		// Item names look like "Tower3_Cannon": the text from position 5 up to the underscore is
		// the list index, here 3.
		int towerNumber = int.Parse(obj.name.Substring(5, obj.name.IndexOf("_") - 5));
		SlideController slide = towerSelectDialog.FindChild("TowerList").GetComponent<SlideController>();
		for (int i = 0; i < gm.GetTowerNumber(); i++) {
			if (gm.GetSelectedTowers()[i] == null || gm.GetSelectedTowers()[i] == string.Empty) {
				if (!processFlag) {
					gm.GetSelectedTowers()[i] = towerName;
					
					Transform selectSlot = towerSelectDialog.FindChild("Selected").GetChild(i).GetChild(0);
					// The slot is renamed to "3_Cannon" so that OnTowerSelectSelectedClicked can
					// recover both the list index and the type.
					selectSlot.name = obj.name.Substring(5);
					selectSlot.gameObject.SetActive(true);
					selectSlot.GetComponent<tk2dUIItem>().OnClickUIItem -= OnTowerSelectSelectedClicked;
					selectSlot.GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerSelectSelectedClicked;
					selectSlot.GetComponent<tk2dSprite>().SetSprite(towerName);
					
					// processFlag stops later empty slots from taking the same tower, but the loop
					// keeps going so that every filled slot is counted.
					slide.SetItemVisible(towerNumber, false);
					
					towerSelectCount++;

					processFlag = true;
				}
			} else {
				towerSelectCount++;
			}
		}
		
		towerSelectDialog.FindChild("StartButton").GetComponent<tk2dSprite>().SetSprite("TowerSelectStart");
		towerSelectDialog.FindChild("StartButton").GetComponent<tk2dUIItem>().enabled = true;
		
		// When every slot is full, list items are disabled so nothing more can be picked.
		slide.EnableItems(towerSelectCount < gm.GetTowerNumber());
		
		GuideClear();
		SetTowerSelectGuide();
	}
	
	/// <summary>
	/// Removes a picked tower: hides its slot, clears every selection entry with the same type, and
	/// shows the tower in the list again. The Start button stays enabled only while some tower is
	/// still picked.
	/// </summary>
	private void OnTowerSelectSelectedClicked(tk2dUIItem obj) {
		obj.gameObject.SetActive(false);

		int towerSelectCount = 0;
		string towerName = obj.name.Substring(obj.name.IndexOf("_") + 1);
		// Slot names look like "3_Cannon", so the text before the underscore is the list index.
		int towerNumber = int.Parse(obj.name.Substring(0, obj.name.IndexOf("_")));
		for (int i = 0; i < gm.GetSelectedTowers().Length; i++) {
			if (towerName == gm.GetSelectedTowers()[i]) {
				gm.GetSelectedTowers()[i] = null;
			} else {
				if (gm.GetSelectedTowers()[i] != null && gm.GetSelectedTowers()[i] != string.Empty) {
					towerSelectCount++;
				}
			}
		}
		
		if (towerSelectCount > 0) {
			towerSelectDialog.FindChild("StartButton").GetComponent<tk2dSprite>().SetSprite("TowerSelectStart");
			towerSelectDialog.FindChild("StartButton").GetComponent<tk2dUIItem>().enabled = true;
		} else {
			towerSelectDialog.FindChild("StartButton").GetComponent<tk2dSprite>().SetSprite("TowerSelectStartGray");
			towerSelectDialog.FindChild("StartButton").GetComponent<tk2dUIItem>().enabled = false;
		}
		
		SlideController slide = towerSelectDialog.FindChild("TowerList").GetComponent<SlideController>();
		slide.SetItemVisible(towerNumber, true);
		slide.EnableItems(true);
		
		GuideClear();
		SetTowerSelectGuide();
	}
	
	/// <summary>
	/// Lights every empty non-road cell as buildable and tints the tapped cell differently. It then
	/// places one build button per picked tower around that cell, priced and greyed according to
	/// gold.
	/// </summary>
	private void ShowBuildMenu(Integer2 grid) {
		Vector2 basePosition = Map.GetPositionByGrid(grid);
		
		// show build indicators
		Integer2 pos = new Integer2(0, 0);
		// Snowfield uses its own buildable tint; every other stage uses white.
		UnityEngine.Color selectedColor = new UnityEngine.Color(0.12f, 0.45f, 0.45f);
		UnityEngine.Color buildableColor = UnityEngine.Color.white;
		if (gm.GetStage() == "Snowfield") {
			buildableColor = new UnityEngine.Color(0.56f, 0.72f, 0.72f);
		}
		while (pos.x < Constant.Map_Size_X) {
			pos.y = 0;
			while (pos.y < Constant.Map_Size_Y) {
				if (!gm.map.IsRoad(pos) && gm.map.IsEmpty(pos)) {
					ResAndObj.buildIndicators[pos.x, pos.y].gameObject.SetActive(true);
					if (pos.Equals(grid)) {
						ResAndObj.buildIndicators[pos.x, pos.y].GetComponent<tk2dSprite>().color = selectedColor;
					} else {
						ResAndObj.buildIndicators[pos.x, pos.y].GetComponent<tk2dSprite>().color = buildableColor;
					}
				} else {
					ResAndObj.buildIndicators[pos.x, pos.y].gameObject.SetActive(false);
				}
				pos.y++;
			}
			pos.x++;
		}

		// show build menu (selected each time)
		List<GameObject> buttons = new List<GameObject>();
		// Buttons are created once from the picked towers and reused until ClearActionMenu
		// destroys them.
		if (ResAndObj.buildMenu.childCount <= 0) {
			// generate buttons
			List<string> towers = new List<string>();
			foreach (string t in gm.GetSelectedTowers()) {
				if (t != null && t != string.Empty) {
					towers.Add(t);
				}
			}
			for (int index = 0; index < towers.Count;index++) {
				GameObject go = (Instantiate(ResAndObj.actionButton) as GameObject);
				go.name = "Build_" + towers[index];
				go.transform.parent = ResAndObj.buildMenu;
				go.GetComponent<tk2dUIItem>().OnClickUIItem += OnBuildButtonClicked;
				go.transform.FindChild("NumberBar").gameObject.SetActive(false);
				go.transform.FindChild("Lock").gameObject.SetActive(false);
				buttons.Add(go);
			}
		} else {
			foreach (Transform t in ResAndObj.buildMenu) {
				buttons.Add(t.gameObject);
			}
		}
		ResAndObj.buildMenu.gameObject.SetActive(true);
		
		// More than four buttons are split into two rows, with the first row taking the larger
		// half. For example, 5 buttons give rows of 3 and 2.
		bool doubleRow = (buttons.Count > 4);
		int rowFirst = buttons.Count;
		if (doubleRow) {
			rowFirst = Mathf.CeilToInt(buttons.Count * 0.5f);
		}
		
		// only for y = 0/6
		float buttonXPosBias = 0f;
		// the first length: left limit, the second length: right limit
		buttonXPosBias += Mathf.Max(-0.5f + rowFirst * 0.5f - grid.x, 0f) * Constant.Grid_Padding;
		// Moves the row sideways by whole Grid_Padding steps when the tapped cell is near an edge.
		// With 3 buttons, grid.x 0 gives max(1, 0) = 1, one step right, and grid.x 11 gives
		// min(-1, 0) = -1, one step left.
		buttonXPosBias += Mathf.Min(11.5f - rowFirst * 0.5f - grid.x, 0f) * Constant.Grid_Padding;
		
		
		for (int i = 0; i < buttons.Count; i++) {
			float x = 0f;
			float y = 0f;
			int rowLength;
			int rowIndex;
			// In two-row layouts, buttons from rowFirst onwards go in the second row and are
			// numbered from 0 within it.
			if (doubleRow && i >= rowFirst) {
				rowLength = buttons.Count - rowFirst;
				rowIndex = i - rowFirst;
			} else {
				rowLength = rowFirst;
				rowIndex = i;
			}

			// x position
			x = ToolSet.PointInPointSequence1D(rowIndex, rowLength, basePosition.x + buttonXPosBias, 128f);

			// y position
			y = basePosition.y;
			// Near the bottom (grid.y below 2) both rows go above the cell at +256 and +128.
			// Elsewhere they go below at -128 and -256, with the first row always the one nearer
			// the cell.
			if (doubleRow) {
				if (grid.y < 2) {
					if (i < rowFirst) {
						y += 256f;
					} else {
						y += 128f;
					}
				} else {
					if (i < rowFirst) {
						y -= 128f;
					} else {
						y -= 256f;
					}
				}
			} else {
				// A single row sits above the cell only on row 0, and below it otherwise.
				if (grid.y < 1) {
					y += 128f;
				} else {
					y -= 128f;
				}
			}
			
			buttons[i].transform.localPosition = new Vector3(x, y, 0f);
			// get price
			string tower = buttons[i].name.Substring(buttons[i].name.IndexOf("_") + 1);
			int price = DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level0", tower});
			buttons[i].GetComponentInChildren<NumberShower>().Show(price);
			// set color
			if (gm.GetGold() >= price) {
				// A button the player cannot afford is disabled and given the type's "Gray"
				// sprite. OnGoldChanged later updates it through UpdateBuildButton.
				buttons[i].GetComponent<tk2dUIItem>().enabled = true;
				buttons[i].GetComponent<tk2dSprite>().SetSprite(tower);
			} else {
				buttons[i].GetComponent<tk2dUIItem>().enabled = false;
				buttons[i].GetComponent<tk2dSprite>().SetSprite(tower + "Gray");
			}
		}
		
		// Setting Build makes the next tap outside a button close this menu.
		actionStatus = Constant.UI_Action_Status_Build;
	}
	
	/// <summary>
	/// When an obstacle is cleared while the build menu is open, this lights its whole footprint
	/// (from GetGrid, size GetAcross) wherever the cells are now buildable, so the newly freed
	/// cells appear without reopening the menu.
	/// </summary>
	public void UpdateBuildIndicatorByObstacle(Obstacle obstacle) {
		if (actionStatus == Constant.UI_Action_Status_Build) {
			Integer2 basePos = obstacle.GetGrid();
			Integer2 size = obstacle.GetAcross();
			Integer2 pos = new Integer2(0, 0);
			UnityEngine.Color buildableColor = UnityEngine.Color.white;
			if (gm.GetStage() == "Snowfield") {
				buildableColor = new UnityEngine.Color(0.56f, 0.72f, 0.72f);
			}
			for (int x = basePos.x; x < basePos.x + size.x; x++) {
				pos.x = x;
				for (int y = basePos.y; y < basePos.y + size.y; y++) {
					pos.y = y;
					if (!gm.map.IsRoad(pos) && gm.map.IsEmpty(pos)) {
						ResAndObj.buildIndicators[x, y].gameObject.SetActive(true);
						ResAndObj.buildIndicators[x, y].GetComponent<tk2dSprite>().color = buildableColor;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resumes play and removes the current guide objects. This is the step taken when a guide tap
	/// is accepted.
	/// </summary>
	public void GuideContinue() {
		gm.GamePause(false);
		GuideClear();
	}
	
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the children can be destroyed while
	/// iterating over them here.
	/// </summary>
	public void GuideClear() {
		foreach (Transform t in ResAndObj.guide) {
			Destroy(t.gameObject);
		}
	}
	
	/// <summary>
	/// Shows the tower's range circle and places the upgrade and sell buttons around the tower. It
	/// fills in the upgrade price or LevelMax and the sell refund.
	/// </summary>
	private void ShowTowerMenu(Integer2 grid) {
		Vector2 basePosition = Map.GetPositionByGrid(grid);
		
		// show range indicator
		ResAndObj.rangeIndicator.localPosition = new Vector3(basePosition.x, basePosition.y, ResAndObj.rangeIndicator.localPosition.z);
		// The circle is scaled directly by the tower's range value.
		ResAndObj.rangeIndicator.localScale = new Vector3(actionTower.GetRange(), actionTower.GetRange(), 0f);
		ResAndObj.rangeIndicator.gameObject.SetActive(true);
		if (gm.GetStage() == "Snowfield") {
			ResAndObj.rangeIndicator.GetComponent<tk2dSprite>().color = new UnityEngine.Color(0.6f, 0.6f, 0.6f, 1.0f);
		} else {
			ResAndObj.rangeIndicator.GetComponent<tk2dSprite>().color = UnityEngine.Color.white;
		}
		
		// get buttons
		GameObject upgrade = null;
		GameObject sell = null;
		// One child means only the range indicator is there, so the two buttons still have to be
		// created.
		if (ResAndObj.towerMenu.childCount <= 1) {	// 0: range indicator
			// create buttons
			// upgrade
			upgrade = (Instantiate(ResAndObj.actionButton) as GameObject);
			upgrade.name = "Upgrade";
			upgrade.transform.parent = ResAndObj.towerMenu;
			upgrade.GetComponent<tk2dUIItem>().OnClick += OnUpgradeButtonClicked;
			upgrade.transform.FindChild("NumberBar").gameObject.SetActive(false);
			upgrade.transform.FindChild("Lock").gameObject.SetActive(false);
			// sell
			sell = (Instantiate(ResAndObj.actionButton) as GameObject);
			sell.name = "Sell";
			sell.transform.parent = ResAndObj.towerMenu;
			sell.GetComponent<tk2dUIItem>().OnClick += OnSellButtonClicked;
			sell.GetComponent<tk2dSprite>().SetSprite("Sell");
			sell.transform.FindChild("NumberBar").gameObject.SetActive(false);
			sell.transform.FindChild("Lock").gameObject.SetActive(false);
		} else {
			upgrade = ResAndObj.towerMenu.FindChild("Upgrade").gameObject;
			sell = ResAndObj.towerMenu.FindChild("Sell").gameObject;
		}
		ResAndObj.towerMenu.gameObject.SetActive(true);
		
		// cal position
		float x = 0f;
		float y = 0f;
		// Upgrade normally sits above the tower. On rows above 5 it moves beside it instead: to
		// the right for columns below 6, to the left otherwise.
		if (grid.y > 5) {
			if (grid.x < 6) {
				x = basePosition.x + 128f;
			} else {
				x = basePosition.x - 128f;
			}
			y = basePosition.y;
		} else {
			x = basePosition.x;
			y = basePosition.y + 128f;
		}
		// set positions and states
		upgrade.transform.localPosition = new Vector3(x, y, 0f);
		// Below the level 3 cap, the next level's price is shown and the button is greyed if gold
		// is short. At the cap the button shows LevelMax, is disabled, and its price child is
		// hidden.
		if (actionTower.GetLevel() < 3) {
			int price = DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level" + (actionTower.GetLevel() + 1), actionTower.GetEntityType()});
			if (gm.GetGold() >= price) {
				upgrade.GetComponent<tk2dUIItem>().enabled = true;
				upgrade.GetComponent<tk2dSprite>().SetSprite("Upgrade");
			} else {
				upgrade.GetComponent<tk2dUIItem>().enabled = false;
				upgrade.GetComponent<tk2dSprite>().SetSprite("UpgradeGray");
			}
			upgrade.transform.GetChild(0).gameObject.SetActive(true);
			upgrade.GetComponentInChildren<NumberShower>().Show(price);
		} else {
			upgrade.GetComponent<tk2dSprite>().SetSprite("LevelMax");
			upgrade.GetComponent<tk2dUIItem>().enabled = false;
			upgrade.transform.GetChild(0).gameObject.SetActive(false);
		}
		
		// Sell normally sits below the tower. On row 0 it moves beside it, using the same
		// left/right rule as upgrade.
		if (grid.y < 1) {
			if (grid.x < 6) {
				x = basePosition.x + 128f;
			} else {
				x = basePosition.x - 128f;
			}
			y = basePosition.y;
		} else {
			x = basePosition.x;
			y = basePosition.y - 128f;
		}
		sell.transform.localPosition = new Vector3(x, y, 0f);
		// Same refund formula as OnSellButtonClicked, so the number shown matches the gold
		// received.
		int sellPrice = 0;
		for (int i = 0; i < actionTower.GetLevel() + 1; i++) {
			sellPrice += DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level" + i, actionTower.GetEntityType()});
		}
		sellPrice = Mathf.FloorToInt(sellPrice * Constant.Tower_Sell_Discount);
		sell.GetComponentInChildren<NumberShower>().Show(sellPrice);
		
		actionStatus = Constant.UI_Action_Status_Upgrade;
	}
	
	/// <summary>
	/// Shows the invalid marker on a cell and fades its alpha from 1 towards 0 over
	/// Invalid_Fade_Out_Delay frames, then hides it.
	/// </summary>
	private IEnumerator ShowInvalid(Integer2 grid) {
		Vector2 basePosition = Map.GetPositionByGrid(grid);
		
		ResAndObj.invalidIndicator.localPosition = (Vector3)basePosition;
		ResAndObj.invalidIndicator.gameObject.SetActive(true);
		for (int t = 0; t < Constant.Invalid_Fade_Out_Delay; t++) {
			UnityEngine.Color color = ResAndObj.invalidIndicator.GetComponent<tk2dSprite>().color;
			color.a = Mathf.Lerp(1f, 0f, (float)t / Constant.Invalid_Fade_Out_Delay);
			ResAndObj.invalidIndicator.GetComponent<tk2dSprite>().color = color;
			yield return 0;
		}
		ResAndObj.invalidIndicator.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Enables or greys an upgrade button for the given target level based on current gold.
	/// </summary>
	private void UpdateUpgradeButton(GameObject button, string tower, int level) {
		int price = DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level" + level, tower});
		
		if (gm.GetGold() >= price) {
			button.GetComponent<tk2dUIItem>().enabled = true;
			button.GetComponent<tk2dSprite>().SetSprite("Upgrade");
		} else {
			button.GetComponent<tk2dUIItem>().enabled = false;
			button.GetComponent<tk2dSprite>().SetSprite("UpgradeGray");
		}
	}
	
	/// <summary>
	/// Enables or greys a build button for the tower's Level0 price based on current gold.
	/// </summary>
	private void UpdateBuildButton(GameObject button, string tower) {
		int price = DataDictionary.GetInstance().GetInt(gm.towerXml, new string[] {"Price", "Level0", tower});
		
		if (gm.GetGold() >= price) {
			button.GetComponent<tk2dUIItem>().enabled = true;
			button.GetComponent<tk2dSprite>().SetSprite(tower);
		} else {
			button.GetComponent<tk2dUIItem>().enabled = false;
			button.GetComponent<tk2dSprite>().SetSprite(tower + "Gray");
		}
	}

	/// <summary>
	/// Closes the share-result overlay and its mask on the summary.
	/// </summary>
	private void CloseShareResult() {
		summaryMask.gameObject.SetActive(false);
		summaryShareResult.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the overlay for every callback. Only Success and Fail change the text; any other state
	/// keeps the previous message.
	/// </summary>
	private void ShareResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end) {
		summaryMask.gameObject.SetActive(true);
		summaryShareResult.gameObject.SetActive(true);
		if (state == cn.sharesdk.unity3d.ResponseState.Success) {
			summaryShareResultContent.GetComponent<tk2dTextMesh>().text = textShareSuccess;
		} else if (state == cn.sharesdk.unity3d.ResponseState.Fail) {
			summaryShareResultContent.GetComponent<tk2dTextMesh>().text = textShareFail;
		}
		summaryShareResultContent.GetComponent<tk2dTextMesh>().Commit();
	}
	
	/// <summary>
	/// In flash mode, turns the first touch into swipe segments for gm. Touching down starts a
	/// segment, moving extends it, a direction reversal ends it and starts a new one, and lifting
	/// the finger ends it.
	/// </summary>
	private void ReadFlashInput() {
		if (gm.IsFlashMode()) {
			if (Input.touchCount > 0) {
				Touch t = Input.GetTouch(0);
				switch (t.phase) {
				case TouchPhase.Began:
					slideStart = Camera.main.ScreenToWorldPoint(t.position);
					slideFlag = true;
					break;
				// A touch that ends without any Moved event passes the previous slideEnd to
				// EndFlash.
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					gm.EndFlash(slideStart, slideEnd);
					break;
				case TouchPhase.Moved:
					slideEnd = Camera.main.ScreenToWorldPoint(t.position);
					// The first move of a segment only records its direction; later moves are
					// compared with that direction.
					if (slideFlag) {
						gm.SetFlash(slideStart, slideEnd);
						slideDirection = Mathf.Atan2(slideEnd.y - slideStart.y, slideEnd.x - slideStart.x);
						slideFlag = false;
					} else {
						float moveDirection = Mathf.Atan2(slideEnd.y - slidePrevious.y, slideEnd.x - slidePrevious.x);
						// A step counts as a reversal when its angle differs by 90 to 270 degrees.
						// The upper bound stops wrap-around from counting: -3.1 and 3.1 radians
						// differ by 6.2, above 1.5*PI, so they are treated as the same direction.
						if (Mathf.Abs(moveDirection - slideDirection) >= Mathf.PI * 0.5f && Mathf.Abs(moveDirection - slideDirection) <= Mathf.PI * 1.5f) {
							gm.EndFlash(slideStart, slideEnd);
							// The reversal point starts the next segment, and slideFlag makes the
							// next move set its direction.
							slideStart = slideEnd;
							slideFlag = true;
						} else {
							gm.SetFlash(slideStart, slideEnd);
						}
					}
					// The previous sample is updated on every Moved event, so reversals are judged
					// step by step rather than from the segment start.
					slidePrevious = slideEnd;
					break;
				case TouchPhase.Stationary:
					break;
				default:
					Debug.LogError("Invalid touch phase: " + t.phase);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Converts the pointer's world position to a cell by flooring by Grid_Padding. Points left of
	/// or below the origin give negative cells, which callers reject.
	/// </summary>
	private static Integer2 GetMouseGrid() {
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// For example, with a padding of 128, x = 300 gives cell 2 and x = -5 gives cell -1.
		int x = Mathf.FloorToInt(worldPoint.x / Constant.Grid_Padding);
		int y = Mathf.FloorToInt(worldPoint.y / Constant.Grid_Padding);
		return new Integer2(x, y);
	}

}
