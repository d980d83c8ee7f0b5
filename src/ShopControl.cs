/*
 * Runs a four-tab shop screen (towers, skills, gifts, materials) whose list buttons, tab buttons
 * and one shared confirm dialog all read and write the same few state fields. Start fills a text
 * table, hooks every list button to its tab's selection handler, hides the overlays and opens the
 * tower tab. A selection handler stores the clicked entry's name in selected, lights it, fills the
 * preview panel and price, and shows the right action buttons. An action button only opens the
 * dialog and sets a flag; OnConfirmClicked then either spends golden rabbits in the profile and
 * saves, or calls the purchase controller, whose outcome arrives later through one of the public
 * result methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopControl : MonoBehaviour {

	private enum TabIndex {
		Tower = 0,
		Skill = 1,
		Gift = 2,
		Material = 3,
	}

	// UI节点
	public Transform tabs;
	/// <summary>
	/// Containers and widgets found by child name at run time, so every path passed to FindChild
	/// below must exist in the scene under these nodes.
	/// </summary>
	public Transform list;
	public Transform board;
	public Transform goldenRabbitBar;
	public Transform display;
	public Transform dividing;
	public Transform text;
	public Transform items;
	public Transform unlockTowerButton;
	public Transform unlockTowerRMBButton;
	public Transform towerUnlocked;
	public Transform unlockSkillRMBButton;
	public Transform unlockAllSkillRMBButton;
	public Transform buySkillButton;
	public Transform buyGiftRMBButton;
	public Transform buyMaterialButton;
	public Transform mask;
	public Transform dialog;
	public Transform goldenRabbitPage;
	public Transform maskGoldenRabbit;

	// 文字
	private Dictionary<string, string[]> texts;
	private string textBuyComfirm = "你确定要购买吗？";
	private string textUnlockComfirm = "你确定要解锁吗？";
	private string textBuySuccess = "购买成功！";
	private string textBuyFailed = "购买失败";
	private string textGoldNotEnough = "金币兔不足";
	private string textUnlockSuccess = "解锁成功！";
	private string textUnlockFailed = "解锁失败";

	// 状态
	private TabIndex tabIndex;
	/// <summary>
	/// Name of the highlighted list entry, such as "Laser"; it is also a sprite name and a texts
	/// key, and OnConfirmClicked turns it back into a position index.
	/// </summary>
	private string selected;
	/// <summary>
	/// Which golden rabbit pack is pending, 0 to 3 for small, middle, large and extra; read by
	/// OnConfirmClicked only while the golden rabbit page is open.
	/// </summary>
	private int goldenRabbitIndex;
	/// <summary>
	/// True when the pending tower unlock should go through the purchase controller, false when it
	/// should cost 300 golden rabbits.
	/// </summary>
	private bool RMBTowerFlag;
	/// <summary>
	/// Set only by the unlock-all button; it makes the next skill-tab confirm unlock every skill
	/// instead of acting on the selected one, and is cleared on cancel or when consumed.
	/// </summary>
	private bool allSkillFlag;

	void Start() {
		
		// 加载文字
		texts = new Dictionary<string, string[]>();
		// The Number field is empty except for Bread and Milk, which are sold ten at a time in
		// OnConfirmClicked.
		texts.Add("RedBull", new string[] { "红牛", string.Empty, "增加附近炮塔攻击力", "养成1~6号宠物可解锁" });
		texts.Add("Battery", new string[] { "电池", string.Empty, "增加附近炮塔攻击速度", "养成7~12号宠物可解锁" });
		texts.Add("Laser", new string[] { "激光炮	", string.Empty, "超大范围直线攻击", "养成13~18号宠物可解锁" });
		texts.Add("Boomerang", new string[] { "回旋镖", string.Empty, "清障神器，只对障碍造成伤害", "养成19~24号宠物可解锁" });
		texts.Add("Generator", new string[] { "发电机", string.Empty, "超大范围单体攻击", "养成25~30号宠物可解锁" });
		texts.Add("CoinTree", new string[] { "摇钱树", string.Empty, "少量伤害，攻击会带来金钱收入", "养成31~36号宠物可解锁" });
		texts.Add("Thunder", new string[] { "雷电", string.Empty, "全屏雷电攻击，秒杀一切小怪", string.Empty });
		texts.Add("Landmine", new string[] { "地雷", string.Empty, "预先埋下一颗地雷，对经过的怪物造成伤害", string.Empty });
		texts.Add("Freeze", new string[] { "冰冻", string.Empty, "全体怪物冰冻", string.Empty });
		texts.Add("Shackles", new string[] { "减速", string.Empty, "全体怪物减速", string.Empty });
		texts.Add("Super", new string[] { "极限攻击", string.Empty,"场上所有炮塔增加攻击力和攻击速度", string.Empty });
		texts.Add("Bread", new string[] { "面包", "x10", "面包可以养成解救的宠物", string.Empty });
		texts.Add("Milk", new string[] { "牛奶", "x10", "牛奶可以养成解救的宠物", string.Empty });
		texts.Add("Key", new string[] { "钥匙", string.Empty, "钥匙可以解锁一个宠物", string.Empty });
		
		// 添加按钮监听
		list.FindChild("Tower/RedBull/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerListSelected;
		list.FindChild("Tower/Battery/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerListSelected;
		list.FindChild("Tower/Laser/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerListSelected;
		list.FindChild("Tower/Boomerang/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerListSelected;
		list.FindChild("Tower/Generator/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerListSelected;
		list.FindChild("Tower/CoinTree/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnTowerListSelected;
		list.FindChild("Skill/Thunder/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnSkillListSelected;
		list.FindChild("Skill/Landmine/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnSkillListSelected;
		list.FindChild("Skill/Freeze/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnSkillListSelected;
		list.FindChild("Skill/Shackles/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnSkillListSelected;
		list.FindChild("Skill/Super/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnSkillListSelected;
		list.FindChild("Gift/Daily/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnGiftListSelected;
		list.FindChild("Gift/Skill/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnGiftListSelected;
		list.FindChild("Material/Bread/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnMaterialListSelected;
		list.FindChild("Material/Milk/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnMaterialListSelected;
		list.FindChild("Material/Key/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnMaterialListSelected;
		list.FindChild("Material/Package0/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnMaterialListSelected;
		list.FindChild("Material/Package1/Button").GetComponent<tk2dUIItem>().OnClickUIItem += OnMaterialListSelected;
		
		// The purchase dialog and the golden rabbit page start hidden along with their masks;
		// OnConfirmClicked decides what to buy by whether the golden rabbit page is active.
		mask.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		goldenRabbitPage.gameObject.SetActive(false);
		maskGoldenRabbit.gameObject.SetActive(false);
		
		// 刷新界面
		ResetGoldenRabbitBar();
		ShiftTab(TabIndex.Tower);
	}

	/*********下面是一些方法函数*********/
	void Update() {
		// GetKeyDown is true only on the frame the key goes down, so a held key leaves this screen
		// and nothing on the next.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			BackHome();
		}
	}

	// 切换tab
	private void ShiftTab(TabIndex index) {
		
		// Stored first because the button-refresh methods reached from the selection handlers
		// below return early unless tabIndex already names their tab.
		tabIndex = index;

		// 全部调暗
		tabs.FindChild("Tower").GetComponent<tk2dSprite>().SetSprite("TabShortDark");
		tabs.FindChild("Skill").GetComponent<tk2dSprite>().SetSprite("TabShortDark");
		tabs.FindChild("Gift").GetComponent<tk2dSprite>().SetSprite("TabShortDark");
		tabs.FindChild("Material").GetComponent<tk2dSprite>().SetSprite("TabLongDark");

		// 关掉所有区域
		list.FindChild("Tower").gameObject.SetActive(false);
		list.FindChild("Skill").gameObject.SetActive(false);
		list.FindChild("Gift").gameObject.SetActive(false);
		list.FindChild("Material").gameObject.SetActive(false);
		items.FindChild("Daily").gameObject.SetActive(false);
		items.FindChild("Skill").gameObject.SetActive(false);
		items.FindChild("Package0").gameObject.SetActive(false);
		items.FindChild("Package1").gameObject.SetActive(false);
		unlockTowerButton.gameObject.SetActive(false);
		unlockTowerRMBButton.gameObject.SetActive(false);
		buySkillButton.gameObject.SetActive(false);
		unlockSkillRMBButton.gameObject.SetActive(false);
		unlockAllSkillRMBButton.gameObject.SetActive(false);
		buyGiftRMBButton.gameObject.SetActive(false);
		buyMaterialButton.gameObject.SetActive(false);
		towerUnlocked.gameObject.SetActive(false);
		board.gameObject.SetActive(false);
		display.gameObject.SetActive(false);
		dividing.gameObject.SetActive(false);
		text.gameObject.SetActive(false);
		// Clears the highlight on every entry of every category, so each grandchild of list needs
		// a SelectLight child or FindChild returns null and this line throws.
		foreach (Transform t in list) {
			foreach (Transform l in t) {
				l.FindChild("SelectLight").gameObject.SetActive(false);
			}
		}

		// 展出选中的区域
		if (index == TabIndex.Tower) {
			tabs.FindChild("Tower").GetComponent<tk2dSprite>().SetSprite("TabShortLight");
			list.FindChild("Tower").gameObject.SetActive(true);
			// Selects the first entry as if it were clicked, then repaints the icons; the gift tab
			// has no list refresh because its entries show no owned counts or locked state.
			OnTowerListSelected(list.FindChild("Tower/RedBull/Button").GetComponent<tk2dUIItem>());
			ResetTowerList();
		} else if (index == TabIndex.Skill) {
			tabs.FindChild("Skill").GetComponent<tk2dSprite>().SetSprite("TabShortLight");
			list.FindChild("Skill").gameObject.SetActive(true);
			OnSkillListSelected(list.FindChild("Skill/Thunder/Button").GetComponent<tk2dUIItem>());
			ResetSkillList();
		} else if (index == TabIndex.Gift) {
			tabs.FindChild("Gift").GetComponent<tk2dSprite>().SetSprite("TabShortLight");
			list.FindChild("Gift").gameObject.SetActive(true);
			OnGiftListSelected(list.FindChild("Gift/Daily/Button").GetComponent<tk2dUIItem>());
		} else if (index == TabIndex.Material) {
			tabs.FindChild("Material").GetComponent<tk2dSprite>().SetSprite("TabLongLight");
			list.FindChild("Material").gameObject.SetActive(true);
			OnMaterialListSelected(list.FindChild("Material/Bread/Button").GetComponent<tk2dUIItem>());
			ResetMaterialList();
		}
	}

	// 选中了种类列表中的一个内容
	private void OnTowerListSelected(tk2dUIItem item) {
		
		// 重置状态
		selected = item.transform.parent.name;

		// 关掉所有选中高亮
		foreach (Transform t in list.FindChild("Tower")) {
			t.FindChild("SelectLight").gameObject.SetActive(false);
		}
		item.transform.parent.FindChild("SelectLight").gameObject.SetActive(true);

		// 绘制展示窗口
		dividing.gameObject.SetActive(true);
		display.gameObject.SetActive(true);
		// The entry name doubles as the preview sprite name, so a tower sprite must exist for each
		// name in texts.
		display.FindChild("Image").GetComponent<tk2dSprite>().SetSprite(selected);
		text.gameObject.SetActive(true);
		tk2dTextMesh title = text.FindChild("Title").GetComponent<tk2dTextMesh>();
		title.text = texts[selected][0];
		title.Commit();
		tk2dTextMesh number = text.FindChild("Number").GetComponent<tk2dTextMesh>();
		number.text = texts[selected][1];
		number.Commit();
		tk2dTextMesh content = text.FindChild("Content").GetComponent<tk2dTextMesh>();
		content.text = texts[selected][2];
		content.Commit();
		tk2dTextMesh supplement = text.FindChild("Supplement").GetComponent<tk2dTextMesh>();
		supplement.text = texts[selected][3];
		supplement.Commit();
		// Shows either the two unlock buttons or the unlocked marker for the selected tower.
		ResetTowerButtons();
	}
	
	// 选中了魔法列表中的一个内容
	private void OnSkillListSelected(tk2dUIItem item) {
		
		// 重置状态
		selected = item.transform.parent.name;

		// 关掉所有选中高亮
		foreach (Transform t in list.FindChild("Skill")) {
			t.FindChild("SelectLight").gameObject.SetActive(false);
		}
		item.transform.parent.FindChild("SelectLight").gameObject.SetActive(true);

		// 绘制展示窗口
		dividing.gameObject.SetActive(true);
		display.gameObject.SetActive(true);
		display.FindChild("Image").GetComponent<tk2dSprite>().SetSprite(selected);
		text.gameObject.SetActive(true);
		tk2dTextMesh title = text.FindChild("Title").GetComponent<tk2dTextMesh>();
		title.text = texts[selected][0];
		title.Commit();
		tk2dTextMesh number = text.FindChild("Number").GetComponent<tk2dTextMesh>();
		number.text = texts[selected][1];
		number.Commit();
		tk2dTextMesh content = text.FindChild("Content").GetComponent<tk2dTextMesh>();
		content.text = texts[selected][2];
		content.Commit();
		tk2dTextMesh supplement = text.FindChild("Supplement").GetComponent<tk2dTextMesh>();
		supplement.text = texts[selected][3];
		supplement.Commit();
		// Both skill buttons are hidden first and ResetSkillButtons re-enables exactly one group
		// based on the unlock state.
		buySkillButton.gameObject.SetActive(false);
		unlockSkillRMBButton.gameObject.SetActive(false);
		ResetSkillButtons();
		tk2dTextMesh price = buySkillButton.FindChild("Price").GetComponent<tk2dTextMesh>();
		// These prices must match the costs charged in OnConfirmClicked's skill branch; selecting
		// Thunder shows 20 and confirming deducts 20.
		if (selected == "Thunder") {
			price.text = 20.ToString();
		} else if (selected == "Landmine") {
			price.text = 10.ToString();
		} else if (selected == "Freeze") {
			price.text = 15.ToString();
		} else if (selected == "Shackles") {
			price.text = 15.ToString();
		} else if (selected == "Super") {
			price.text = 15.ToString();
		}
		price.Commit();
	}
	
	// 选中了资源列表中的一个内容
	private void OnGiftListSelected(tk2dUIItem item) {
		
		// 重置状态
		selected = item.transform.parent.name;
		
		// 关掉所有选中高亮
		foreach (Transform t in list.FindChild("Gift")) {
			t.FindChild("SelectLight").gameObject.SetActive(false);
		}
		item.transform.parent.FindChild("SelectLight").gameObject.SetActive(true);

		// 绘制展示窗口
		board.gameObject.SetActive(true);
		// The title sprite is built from the entry name, so selecting "Daily" needs a sprite named
		// "GiftTextDaily", and items needs a child named after each gift entry.
		board.FindChild("Title").GetComponent<tk2dSprite>().SetSprite("GiftText" + selected);
		items.FindChild("Daily").gameObject.SetActive(false);
		items.FindChild("Skill").gameObject.SetActive(false);
		items.FindChild(selected).gameObject.SetActive(true);
		buyGiftRMBButton.gameObject.SetActive(true);
		tk2dTextMesh price = buyGiftRMBButton.FindChild("Price").GetComponent<tk2dTextMesh>();
		if (selected == "Daily") {
			// Gift prices are shown with a currency suffix rather than as golden rabbits because
			// buying goes through the purchase controller, not the profile balance.
			price.text = 15 + " 元";
		} else if (selected == "Skill") {
			price.text = 6 + " 元";
		}
		price.Commit();
	}
	
	// 选中了素材列表中的一个内容
	private void OnMaterialListSelected(tk2dUIItem item) {
		
		// 重置状态
		selected = item.transform.parent.name;
		
		// 关掉所有选中高亮
		foreach (Transform t in list.FindChild("Material")) {
			t.FindChild("SelectLight").gameObject.SetActive(false);
		}
		item.transform.parent.FindChild("SelectLight").gameObject.SetActive(true);

		// 绘制展示窗口
		dividing.gameObject.SetActive(false);
		display.gameObject.SetActive(false);
		text.gameObject.SetActive(false);
		items.FindChild("Package0").gameObject.SetActive(false);
		items.FindChild("Package1").gameObject.SetActive(false);
		buyMaterialButton.gameObject.SetActive(true);
		// Single items use the shared image and text panel; the two packages show their own
		// prepared panel under items instead.
		if (selected == "Bread" || selected == "Milk" || selected == "Key") {
			dividing.gameObject.SetActive(true);
			display.gameObject.SetActive(true);
			display.FindChild("Image").GetComponent<tk2dSprite>().SetSprite(selected);
			text.gameObject.SetActive(true);
			tk2dTextMesh title = text.FindChild("Title").GetComponent<tk2dTextMesh>();
			title.text = texts[selected][0];
			title.Commit();
			tk2dTextMesh number = text.FindChild("Number").GetComponent<tk2dTextMesh>();
			number.text = texts[selected][1];
			number.Commit();
			tk2dTextMesh content = text.FindChild("Content").GetComponent<tk2dTextMesh>();
			content.text = texts[selected][2];
			content.Commit();
			tk2dTextMesh supplement = text.FindChild("Supplement").GetComponent<tk2dTextMesh>();
			supplement.text = texts[selected][3];
			supplement.Commit();
		} else if (selected == "Package0" || selected == "Package1") {
			items.FindChild(selected).gameObject.SetActive(true);
		}
		tk2dTextMesh price = buyMaterialButton.FindChild("Price").GetComponent<tk2dTextMesh>();
		// Shown prices must match the costs in OnConfirmClicked's material branch, for example 588
		// for Package0.
		if (selected == "Bread") {
			price.text = 10.ToString();
		} else if (selected == "Milk") {
			price.text = 10.ToString();
		} else if (selected == "Key") {
			price.text = 50.ToString();
		} else if (selected == "Package0") {
			price.text = 588.ToString();
		} else if (selected == "Package1") {
			price.text = 1288.ToString();
		}
		price.Commit();
	}
	
	// 按钮事件
	private void OnTowerTabClicked() {
		// Re-clicking the open tab does nothing, so the current selection is not reset back to the
		// first entry.
		if (tabIndex != TabIndex.Tower) {
			ShiftTab(TabIndex.Tower);
		}
	}
	
	private void OnSkillTabClicked() {
		if (tabIndex != TabIndex.Skill) {
			ShiftTab(TabIndex.Skill);
		}
	}
	
	private void OnGiftTabClicked() {
		if (tabIndex != TabIndex.Gift) {
			ShiftTab(TabIndex.Gift);
		}
	}
	
	private void OnMaterialTabClicked() {
		if (tabIndex != TabIndex.Material) {
			ShiftTab(TabIndex.Material);
		}
	}

	// 刷新金币兔区
	private void ResetGoldenRabbitBar() {
		// Reads the live profile balance each time; called after every change to goldenRabbit so
		// the bar never lags the profile.
		goldenRabbitBar.FindChild("Number").GetComponent<tk2dTextMesh>().text = UIMidlt.myMidlt.getProfile().goldenRabbit.ToString();
		goldenRabbitBar.FindChild("Number").GetComponent<tk2dTextMesh>().Commit();
	}

	// 刷新种类列表
	private void ResetTowerList() {
		// Position i here must name the tower stored at chargeTowerUnlocked[i], so reordering this
		// array changes which icon shows as locked.
		string[] towerNames = new string[] {
			"RedBull", "Battery", "Laser", "Boomerang", "Generator", "CoinTree"
		};
		// An unlocked tower gets its plain sprite and a locked one gets the same name plus "Gray",
		// for example "LaserGray".
		for (int i = 0; i < UIMidlt.myMidlt.chargesTowerCount; i++) {
			if (UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[i] == true) {
				list.FindChild("Tower/" + towerNames[i] + "/Button").GetComponent<tk2dSprite>().SetSprite(towerNames[i]);
			} else {
				list.FindChild("Tower/" + towerNames[i] + "/Button").GetComponent<tk2dSprite>().SetSprite(towerNames[i] + "Gray");
			}
		}
	}

	// 刷新魔法列表
	private void ResetSkillList() {
		// Same ordering rule as the tower list, against skillUnlocked.
		string[] skillNames = new string[] {
			"Thunder", "Landmine", "Freeze", "Shackles", "Super"
		};
		for (int i = 0; i < UIMidlt.myMidlt.skillCount; i++) {
			if (UIMidlt.myMidlt.getProfile().skillUnlocked[i] == true) {
				list.FindChild("Skill/" + skillNames[i] + "/Button").GetComponent<tk2dSprite>().SetSprite(skillNames[i]);
			} else {
				list.FindChild("Skill/" + skillNames[i] + "/Button").GetComponent<tk2dSprite>().SetSprite(skillNames[i] + "Gray");
			}
		}
		// Writes the owned count of each skill under its icon, read from the matching profile
		// field.
		tk2dTextMesh t;
		t = list.FindChild("Skill/Thunder/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().thunder.ToString();
		t.Commit();
		t = list.FindChild("Skill/Landmine/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().landmine.ToString();
		t.Commit();
		t = list.FindChild("Skill/Freeze/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().freeze.ToString();
		t.Commit();
		t = list.FindChild("Skill/Shackles/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().shackles.ToString();
		t.Commit();
		t = list.FindChild("Skill/Super/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().super.ToString();
		t.Commit();
	}
	
	// 刷新素材列表
	private void ResetMaterialList() {
		// Only Bread, Milk and Key show counts; the packages add to these same three counters.
		tk2dTextMesh t;
		t = list.FindChild("Material/Bread/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().bread.ToString();
		t.Commit();
		t = list.FindChild("Material/Milk/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().milk.ToString();
		t.Commit();
		t = list.FindChild("Material/Key/NumberBar/Number").GetComponent<tk2dTextMesh>();
		t.text = UIMidlt.myMidlt.getProfile().key.ToString();
		t.Commit();
	}

	// 刷新种类区按钮
	private void ResetTowerButtons() {
		// The order must match chargeTowerUnlocked and the unlock calls in OnConfirmClicked. This
		// runs only on the tower tab, because an unlock result can arrive after the tab has changed,
		// when selected would name a different kind of item.
		if (tabIndex != TabIndex.Tower) {
			return;
		}
		// The names map to the same positions used by ResetTowerList and OnConfirmClicked, 0 for
		// RedBull through 5 for CoinTree.
		int index = -1;
		if (selected == "RedBull") {
			index = 0;
		} else if (selected == "Battery") {
			index = 1;
		} else if (selected == "Laser") {
			index = 2;
		} else if (selected == "Boomerang") {
			index = 3;
		} else if (selected == "Generator") {
			index = 4;
		} else if (selected == "CoinTree") {
			index = 5;
		}
		// A locked tower offers both the golden rabbit unlock and the purchase-controller unlock;
		// an unlocked one shows only the unlocked marker.
		if (UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[index] == false) {			// 没有解锁
			unlockTowerButton.gameObject.SetActive(true);
			unlockTowerRMBButton.gameObject.SetActive(true);
			towerUnlocked.gameObject.SetActive(false);
		} else {																		// 已经解锁
			unlockTowerButton.gameObject.SetActive(false);
			unlockTowerRMBButton.gameObject.SetActive(false);
			towerUnlocked.gameObject.SetActive(true);
		}
	}

	// 刷新魔法区按钮
	private void ResetSkillButtons() {
		// Like ResetTowerButtons it acts only on the skill tab, so a skill result arriving after
		// the player has switched tabs leaves the visible buttons alone.
		if (tabIndex == TabIndex.Skill) {
			int index = -1;
			if (selected == "Thunder") {
				index = 0;
			} else if (selected == "Landmine") {
				index = 1;
			} else if (selected == "Freeze") {
				index = 2;
			} else if (selected == "Shackles") {
				index = 3;
			} else if (selected == "Super") {
				index = 4;
			}
			// Locked skills can only be unlocked through the purchase controller, singly or all at
			// once; once unlocked, further copies are bought with golden rabbits.
			if (UIMidlt.myMidlt.getProfile().skillUnlocked[index] == false) {				// 没有解锁
				unlockSkillRMBButton.gameObject.SetActive(true);
				unlockAllSkillRMBButton.gameObject.SetActive(true);
				buySkillButton.gameObject.SetActive(false);
			} else {																		// 已经解锁
				unlockSkillRMBButton.gameObject.SetActive(false);
				unlockAllSkillRMBButton.gameObject.SetActive(false);
				buySkillButton.gameObject.SetActive(true);
			}
		}
	}

	// 添加金币兔按钮响应
	private void OnAddGoldClicked() {
		// The mask is shown with the page so input below is blocked while the page is open.
		goldenRabbitPage.gameObject.SetActive(true);
		maskGoldenRabbit.gameObject.SetActive(true);
	}
	
	// 添加金币兔关闭按钮响应
	private void OnGoldPageCloseClicked() {
		goldenRabbitPage.gameObject.SetActive(false);
		maskGoldenRabbit.gameObject.SetActive(false);
	}

	// 种类解锁按钮
	public void OnUnlockTowerClicked() {
		// Clearing the flag routes the confirm to the 300 golden rabbit unlock instead of the
		// purchase controller.
		RMBTowerFlag = false;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textUnlockComfirm;
		text.Commit();
		// Every action button opens the dialog in question mode with Cancel and Confirm; the
		// result steps later switch it to the single OK button.
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}

	public void OnUnlockTowerRMBClicked() {
		RMBTowerFlag = true;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textUnlockComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}

	// 魔法解锁钻石按钮
	public void OnUnlockSkillRMBClicked() {
		// Leaves allSkillFlag untouched; it is already false here because cancel and confirm both
		// clear it, so the confirm unlocks only the selected skill.
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textUnlockComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}
	
	public void OnUnlockAllSkillRMBClicked() {
		// Consumed and cleared by OnConfirmClicked, or cleared by OnCancelClicked, so it affects
		// only one dialog.
		allSkillFlag = true;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textUnlockComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}

	// 魔法购买钻石按钮
	public void OnBuySkillClicked() {
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}
	
	// 资源购买钻石按钮
	public void OnBuyGiftRMBClicked() {
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}
	
	// 素材购买按钮
	public void OnBuyMaterialClicked() {
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}

	private void OnBuyGoldenRabbitSmallRMBClicked() {
		// The index only records the choice; nothing is bought until the confirm button is pressed
		// while the golden rabbit page is still open.
		goldenRabbitIndex = 0;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}
	
	private void OnBuyGoldenRabbitMiddleRMBClicked() {
		goldenRabbitIndex = 1;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}
	
	private void OnBuyGoldenRabbitLargeRMBClicked() {
		goldenRabbitIndex = 2;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}
	
	private void OnBuyGoldenRabbitExtraRMBClicked() {
		goldenRabbitIndex = 3;
		mask.gameObject.SetActive(true);
		dialog.gameObject.SetActive(true);
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyComfirm;
		text.Commit();
		dialog.FindChild("CancelButton").gameObject.SetActive(true);
		dialog.FindChild("ConfirmButton").gameObject.SetActive(true);
		dialog.FindChild("OKButton").gameObject.SetActive(false);
	}

	// 按钮事件
	private void OnCancelClicked() {
		// RMBTowerFlag needs no reset here because both tower unlock buttons assign it before
		// opening the dialog.
		allSkillFlag = false;
		dialog.gameObject.SetActive(false);
		mask.gameObject.SetActive(false);
	}

	// 按钮事件
	private void OnConfirmClicked() {
		// The golden rabbit page takes priority: while it is open, a confirm always buys a golden
		// rabbit pack regardless of the selected entry or tab.
		if (goldenRabbitPage.gameObject.activeSelf == true) {			// 购买金币兔
			if (goldenRabbitIndex == 0) {
				UIMidlt.myMidlt.getPurchaseController().BuyGoldenRabbitSmall();
			} else if (goldenRabbitIndex == 1) {
				UIMidlt.myMidlt.getPurchaseController().BuyGoldenRabbitMiddle();
			} else if (goldenRabbitIndex == 2) {
				UIMidlt.myMidlt.getPurchaseController().BuyGoldenRabbitLarge();
			} else if (goldenRabbitIndex == 3) {
				UIMidlt.myMidlt.getPurchaseController().BuyGoldenRabbitExtra();
			}
		} else {																		// 购买道具
			
			// Entries in the same list position share an index across tabs, so Laser, Freeze and
			// Key all give 2, and tabIndex below decides which meaning applies.
			int index = -1;
			if (selected == "RedBull" || selected == "Thunder" || selected == "Daily" || selected == "Bread") {
				index = 0;
			} else if (selected == "Battery" || selected == "Landmine" || selected == "Skill" || selected == "Milk") {
				index = 1;
			} else if (selected == "Laser" || selected == "Freeze" || selected == "Key") {
				index = 2;
			} else if (selected == "Boomerang" || selected == "Shackles" || selected == "Package0") {
				index = 3;
			} else if (selected == "Generator" || selected == "Super" || selected == "Package1") {
				index = 4;
			} else if (selected == "CoinTree") {
				index = 5;
			}
			
			if (tabIndex == TabIndex.Tower) {				// 种类
				// An already unlocked tower skips both payment paths and only refreshes the view.
				if (UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[index] == false) {
					// The flag is cleared before the controller call, and the dialog keeps its
					// Confirm and Cancel buttons until OnTowerUnlockResult switches it to OK.
					if (RMBTowerFlag == true) {
						RMBTowerFlag = false;
						if (index == 0) {
							UIMidlt.myMidlt.getPurchaseController().UnlockRedBull();
						} else if (index == 1) {
							UIMidlt.myMidlt.getPurchaseController().UnlockBattery();
						} else if (index == 2) {
							UIMidlt.myMidlt.getPurchaseController().UnlockLaser();
						} else if (index == 3) {
							UIMidlt.myMidlt.getPurchaseController().UnlockBoomerangLauncher();
						} else if (index == 4) {
							UIMidlt.myMidlt.getPurchaseController().UnlockGenerator();
						} else if (index == 5) {
							UIMidlt.myMidlt.getPurchaseController().UnlockCoinTree();
						}
					} else {
						// The failure text is written first and replaced only if the payment
						// succeeds; for example a balance of 350 becomes 50, the tower is marked
						// unlocked and the profile is saved.
						tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
						text.text = textGoldNotEnough;
						if (UIMidlt.myMidlt.getProfile().goldenRabbit >= 300) {
							UIMidlt.myMidlt.getProfile().goldenRabbit -= 300;
							UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[index] = true;
							UIMidlt.myMidlt.getProfile().SaveItem();
							text.text = textBuySuccess;
							ResetGoldenRabbitBar();
						}
						text.Commit();
						dialog.FindChild("CancelButton").gameObject.SetActive(false);
						dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
						dialog.FindChild("OKButton").gameObject.SetActive(true);
					}
				}
				// Runs after both paths so the icon and buttons match the profile; on the
				// controller path they change again once the result arrives.
				ResetTowerList();
				ResetTowerButtons();
				
			} else if (tabIndex == TabIndex.Skill) {		// 魔法
				// Checked before the selected skill's state, so unlock-all runs even when the
				// highlighted skill is already unlocked.
				if (allSkillFlag == true) {
					allSkillFlag = false;
					UIMidlt.myMidlt.getPurchaseController().UnlockAllSkill();
				} else if (UIMidlt.myMidlt.getProfile().skillUnlocked[index] == false) {
					if (index == 0) {
						UIMidlt.myMidlt.getPurchaseController().UnlockThunder();
					} else if (index == 1) {
						UIMidlt.myMidlt.getPurchaseController().UnlockLandmine();
					} else if (index == 2) {
						UIMidlt.myMidlt.getPurchaseController().UnlockFreeze();
					} else if (index == 3) {
						UIMidlt.myMidlt.getPurchaseController().UnlockShackles();
					} else if (index == 4) {
						UIMidlt.myMidlt.getPurchaseController().UnlockSuper();
					}
				} else {
					// Buying a copy of an unlocked skill: with Landmine selected and 25 golden
					// rabbits, cost is 10, the balance drops to 15 and landmine rises by one.
					int cost = 0;
					if (index == 0) {
						cost = 20;
					} else if (index == 1) {
						cost = 10;
					} else if (index == 2) {
						cost = 15;
					} else if (index == 3) {
						cost = 15;
					} else if (index == 4) {
						cost = 15;
					}
					tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
					text.text = textGoldNotEnough;
					if (UIMidlt.myMidlt.getProfile().goldenRabbit >= cost) {
						UIMidlt.myMidlt.getProfile().goldenRabbit -= cost;
						if (index == 0) {
							UIMidlt.myMidlt.getProfile().thunder++;
						} else if (index == 1) {
							UIMidlt.myMidlt.getProfile().landmine++;
						} else if (index == 2) {
							UIMidlt.myMidlt.getProfile().freeze++;
						} else if (index == 3) {
							UIMidlt.myMidlt.getProfile().shackles++;
						} else if (index == 4) {
							UIMidlt.myMidlt.getProfile().super++;
						}
						// Saved before the views refresh so the counts shown are the stored ones.
						UIMidlt.myMidlt.getProfile().SaveItem();
						text.text = textBuySuccess;
						ResetSkillList();
						ResetGoldenRabbitBar();
					}
					text.Commit();
					dialog.FindChild("CancelButton").gameObject.SetActive(false);
					dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
					dialog.FindChild("OKButton").gameObject.SetActive(true);
				}
				
			} else if (tabIndex == TabIndex.Gift) {			// 资源
				// Gifts are always bought through the purchase controller; no golden rabbits are
				// checked or spent here.
				if (index == 0) {
					UIMidlt.myMidlt.getPurchaseController().BuyDaily();
				} else if (index == 1) {
					UIMidlt.myMidlt.getPurchaseController().BuySkill();
				}
				
			} else if (tabIndex == TabIndex.Material) {		// 素材
				// Bread and Milk cost 10 and add ten each, Key costs 50 and adds one, and the
				// packages add bulk amounts; with 600 golden rabbits, Package0 leaves 12 and adds
				// 200 bread, 200 milk and 5 keys.
				int cost = 0;
				if (index == 0) {
					cost = 10;
				} else if (index == 1) {
					cost = 10;
				} else if (index == 2) {
					cost = 50;
				} else if (index == 3) {
					cost = 588;
				} else if (index == 4) {
					cost = 1288;
				}
				tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
				text.text = textGoldNotEnough;
				if (UIMidlt.myMidlt.getProfile().goldenRabbit >= cost) {
					UIMidlt.myMidlt.getProfile().goldenRabbit -= cost;
					if (index == 0) {
						UIMidlt.myMidlt.getProfile().bread += 10;
					} else if (index == 1) {
						UIMidlt.myMidlt.getProfile().milk += 10;
					} else if (index == 2) {
						UIMidlt.myMidlt.getProfile().key++;
					} else if (index == 3) {
						UIMidlt.myMidlt.getProfile().bread += 200;
						UIMidlt.myMidlt.getProfile().milk += 200;
						UIMidlt.myMidlt.getProfile().key += 5;
					} else if (index == 4) {
						UIMidlt.myMidlt.getProfile().bread += 500;
						UIMidlt.myMidlt.getProfile().milk += 500;
						UIMidlt.myMidlt.getProfile().key += 10;
					}
					UIMidlt.myMidlt.getProfile().SaveItem();
					text.text = textBuySuccess;
					ResetMaterialList();
					ResetGoldenRabbitBar();
				}
				text.Commit();
				dialog.FindChild("CancelButton").gameObject.SetActive(false);
				dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
				dialog.FindChild("OKButton").gameObject.SetActive(true);
			}
		}
	}

	// 钻石购买宠物技能结果
	public void OnSkillUnlockResult(bool success) {
		// Every result method follows one pattern: set the failure text, replace it and refresh
		// only on success, then switch the dialog to OK alone.
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textUnlockFailed;
		if (success == true) {
			text.text = textUnlockSuccess;
			// Refreshes both icons and buttons, so a newly unlocked skill turns from gray to
			// colored and now offers the golden rabbit buy button.
			ResetSkillList();
			ResetSkillButtons();
		}
		text.Commit();
		dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
		dialog.FindChild("CancelButton").gameObject.SetActive(false);
		dialog.FindChild("OKButton").gameObject.SetActive(true);
	}
	
	// 钻石购买炮弹结果
	public void OnTowerUnlockResult(bool success) {
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textUnlockFailed;
		if (success == true) {
			text.text = textUnlockSuccess;
			// ResetTowerButtons leaves the buttons alone if the player has left the tower tab, but
			// the list icons are still repainted.
			ResetTowerList();
			ResetTowerButtons();
		}
		text.Commit();
		dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
		dialog.FindChild("CancelButton").gameObject.SetActive(false);
		dialog.FindChild("OKButton").gameObject.SetActive(true);
	}
	
	// 钻石每日购买结果
	public void OnDailyBuyResult(bool success) {
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyFailed;
		if (success == true) {
			text.text = textBuySuccess;
			// Refreshes the balance and material counts, the values this purchase is expected to
			// change.
			ResetGoldenRabbitBar();
			ResetMaterialList();
		}
		text.Commit();
		dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
		dialog.FindChild("CancelButton").gameObject.SetActive(false);
		dialog.FindChild("OKButton").gameObject.SetActive(true);
	}

	// 钻石购买宠物技能结果
	public void OnSkillBuyResult(bool success) {
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyFailed;
		if (success == true) {
			text.text = textBuySuccess;
			// Repaints the skill counts and buttons after a successful purchase.
			ResetSkillList();
			ResetSkillButtons();
		}
		text.Commit();
		dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
		dialog.FindChild("CancelButton").gameObject.SetActive(false);
		dialog.FindChild("OKButton").gameObject.SetActive(true);
	}

	// 钻石买钻石结果
	public void OnGoldenRabbitBuyResult(bool success) {
		tk2dTextMesh text = dialog.FindChild("Content").GetComponent<tk2dTextMesh>();
		text.text = textBuyFailed;
		if (success == true) {
			text.text = textBuySuccess;
			// Only the balance display changes on this path; the golden rabbit page stays open
			// behind the dialog.
			ResetGoldenRabbitBar();
		}
		text.Commit();
		dialog.FindChild("ConfirmButton").gameObject.SetActive(false);
		dialog.FindChild("CancelButton").gameObject.SetActive(false);
		dialog.FindChild("OKButton").gameObject.SetActive(true);
	}

	// 返回
	private void BackHome() {
		// Unity defers Destroy until the end of the current frame, so this object still exists
		// while LoadHome runs.
		Destroy(gameObject);
		UIMidlt.myMidlt.LoadHome();
	}
}
