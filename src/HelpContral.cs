/*
 * Runs a four-tab help screen whose selected tab, about_state, decides which panels are active and
 * which title sprites are highlighted. On tab 1, show_pt (or lookptinfo, when HelpSpriteClick
 * reports a clicked tower icon) reads the tower's stats from the TowerData and BulletData readers
 * opened in Start. It then sets up bullets or an attack effect and fills four stat bars, and
 * FixedUpdate replays the attack through UpdateDemo. Tab 2 prepares the objects that
 * OnLandmineClicked loops. Update turns single-touch swipes into page tweens on tabs 0 and 1, and
 * Escape leaves through OutHelp.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
public class HelpContral : MonoBehaviour
{
	/// <summary>
	/// Set in Start so HelpSpriteClick can reach the live screen; OutHelp does not clear it.
	/// </summary>
	public static HelpContral helpinstance;
	public GameObject gl_obj;
	public GameObject rabit_obj;
	public GameObject weapon_obj;
	public GameObject us_obj;
	public GameObject bluebg_obj;
	public GameObject left_obj;
	public GameObject right_obj;
	/// <summary>
	/// Selected tab, 0 to 3. It starts at 0, so show_gl changes nothing until another tab has been
	/// chosen.
	/// </summary>
	private int about_state = 0;
	/// <summary>
	/// Page strips moved sideways by swipe and button paging; page n sits at x = 960 - 960 * n, so
	/// page 1 is at 0 and page 3 at -1920.
	/// </summary>
	public Transform tramform_glpage;
	public Transform tramform_ptpage;
	/// <summary>
	/// Page counter for tab 0, written as "n/4" whenever gl_page changes.
	/// </summary>
	public tk2dTextMesh textmesh_gl;
	public GameObject TextTitle;
	private GameObject demoEnemy;
	private GameObject demoExplosion;
	private GameObject demoLandmine;
	private GameObject demoSmoke;
	/// <summary>
	/// Enemy start position, captured on the first show_rabit and restored at the start of every
	/// landmine cycle.
	/// </summary>
	private Vector3 demoEnemyOffset;
	/// <summary>
	/// Tower key used as the XML section name and as the prefix of its animation clips, e.g.
	/// "EggplantAttack".
	/// </summary>
	private string towerType;
	private string bulletType;
	private GameObject demoTower;
	/// <summary>
	/// Eight bullet slots, Bullet0 to Bullet7, looked up once in show_pt; slot i flies at 45 * i
	/// degrees.
	/// </summary>
	private GameObject[] demoBullets;
	private GameObject demoAttackEffect;
	/// <summary>
	/// Exactly one demo path runs: bullet if the tower has a Bullet node, else assist if it has an
	/// Assist node, else an attack effect, with Generator as a looping special case.
	/// </summary>
	private bool demoIsBullet, demoIsAssist;
	/// <summary>
	/// Stats at Level0 that feed the stat bars; demoRange holds the XML Range divided by 100.
	/// </summary>
	private int demoAttackSpeed;
	private float demoRange;
	private int demoDamage;
	private int demoPrice;
	private int demoBulletSpeed;
	private float demoBulletRotation;
	private bool demoBulletAnimation;
	/// <summary>
	/// Fixed steps left before UpdateDemo fires the next attack.
	/// </summary>
	private int demoCooldown;
	/// <summary>
	/// Full-bar values: each bar fills stat / max, so a stat above its max gives a fill above 1.
	/// </summary>
	private float maxAttackSpeed;
	private float maxRange;
	private float maxDamage;
	private float maxPrice;

	/// <summary>
	/// Opened in Start; show_pt and lookptinfo read the tower's values and then its bullet's values
	/// from them.
	/// </summary>
	private XmlReader towerData, bulletData;

	//	============系统事件==========
	private int gl_page = 1;
	/// <summary>
	/// Page of tab 1, kept within 1 to 5; left_obj is hidden on page 1 and right_obj on page 5.
	/// </summary>
	private int pt_page = 1;
	/// <summary>
	/// Screen position where the current single touch began, compared with its end position to find
	/// the swipe direction.
	/// </summary>
	private Vector2 m_screenpos = default(Vector2);
	void Start ()
	{
		helpinstance = this;
	
		// The readers, towerType and the max values must be set before show_pt or lookptinfo runs,
		// since both use them at once.
		towerData = XmlReader.ReadFrom("TowerData");
		bulletData = XmlReader.ReadFrom("BulletData");

		// The tower shown when tab 1 is first opened.
		towerType = "Eggplant";
		maxAttackSpeed = 40f;
		maxRange = 2.5f;
		maxDamage = 60f;
		maxPrice = 220;


	}

	void Update ()
	{
		// Swipe handling runs before the Escape check, so a swipe ending in the same frame still
		// pages before the screen closes.
		MobileInput ();
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OutHelp ();		
		}

	}

	void FixedUpdate ()
	{
		// The demo advances only while tab 1 is selected; running in FixedUpdate makes cooldowns
		// and bullet speeds count physics steps, not rendered frames.
		if (about_state == 1) {
			UpdateDemo ();
		}
	}

	void UpdateDemo ()
	{
		// Either fires, when the cooldown has reached zero, or counts down while moving bullets;
		// firing resets the cooldown, so the cycle repeats.
		if (demoCooldown <= 0) {
			if (demoIsBullet) {
				// Bullet towers replay the attack clip and send each visible bullet back to the
				// tower's origin for a new flight.
				demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
				for (int i = 0; i < demoBullets.Length; i++) {
					if (demoBullets [i].activeSelf) {
						demoBullets [i].transform.localPosition = Vector3.zero;
					}
				}
			} else if (demoIsAssist) {
				demoAttackEffect.SetActive (true);
				demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (0);
				// Assist effects hide again when their clip finishes, so each firing flashes once.
				demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
					demoAttackEffect.SetActive (false);
				};
			} else {
				demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
				demoAttackEffect.SetActive (true);
				demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (0);
				// Generator's effect replays itself on completion and so stays visible; every
				// other effect hides when done.
				if (towerType != "Generator") {
					demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
						demoAttackEffect.SetActive (false);
					};
				} else {
					demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
							demoAttackEffect.GetComponent<tk2dSpriteAnimator>().Play();
				};
				}
			}
			// Integer division: an interval of 400 with AttackSpeed 40 would give 10 steps between
			// shots, and AttackSpeed 0 would throw.
			demoCooldown = Constant.Attack_Base_Interval / demoAttackSpeed;
		} else {
			if (demoIsBullet) {
				for (int i = 0; i < demoBullets.Length; i++) {
					if (demoBullets [i].activeSelf) {
						// Slot i moves demoBulletSpeed units per step along 45 * i degrees: slot 0
						// along +x, slot 2 along +y, slot 4 along -x. Translate uses the bullet's
						// own axes, so a nonzero Rotation also bends the path.
						demoBullets [i].transform.Translate (demoBulletSpeed * Mathf.Cos (45f * i * Mathf.Deg2Rad), demoBulletSpeed * Mathf.Sin (45f * i * Mathf.Deg2Rad), 0f);
						demoBullets [i].transform.Rotate (0f, 0f, demoBulletRotation);
					}
				}
			}
			demoCooldown--;
		}
	}

		/// <summary>
		/// Stops the landmine loop and itself when they were started by name, then ends after one
		/// frame.
		/// </summary>
		IEnumerator OnThunderClicked ()
		{
				StopCoroutine ("OnThunderClicked");
				StopCoroutine ("OnLandmineClicked");
				yield return 0;
		}


		/// <summary>
		/// Loops in 150-frame cycles. For 100 frames the enemy walks 2.1 units right per frame (210
		/// in total). On frame 100 enemy and mine vanish while smoke and explosion play and hide
		/// themselves. The last 49 frames wait before the reset. It runs until stopped by name, as
		/// show_rabit does.
		/// </summary>
		IEnumerator OnLandmineClicked ()
		{
		StopCoroutine ("OnThunderClicked");
		StopCoroutine ("OnLandmineClicked");

				while (true) {
						// Depends on show_rabit having found all four demo objects; if any is null
						// this throws.
						demoEnemy.SetActive (true);
						demoEnemy.GetComponent<tk2dSpriteAnimator> ().Play ();
						demoEnemy.transform.localPosition = demoEnemyOffset;
						demoExplosion.SetActive (false);
						demoLandmine.SetActive (true);
						demoSmoke.SetActive (false);
						// Each pass yields once, so one iteration is one rendered frame.
						for (int i = 0; i < 150; i++) {
								if (i < 100) {
										demoEnemy.transform.Translate (2.1f, 0f, 0f);
								} else if (i == 100) {
										demoEnemy.SetActive (false);
										demoLandmine.SetActive (false);
										demoSmoke.SetActive (true);
										demoSmoke.GetComponent<tk2dSpriteAnimator> ().Play ();
										demoSmoke.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
												demoSmoke.SetActive (false);
										};
										demoExplosion.SetActive (true);
										demoExplosion.GetComponent<tk2dSpriteAnimator> ().Play ();
										demoExplosion.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
												demoExplosion.SetActive (false);
										};
								}
								yield return 0;
						}
				}
		}

	/// <summary>
	/// Tab n is highlighted when about_state is n - 1: its title gets blue_3 and its name sprite
	/// the variant ending in 1, while every other tab gets blue_4 and the variant ending in 2.
	/// </summary>
	private void looktitle ()
	{
		tk2dSprite[] titleSprites = TextTitle.GetComponentsInChildren<tk2dSprite> ();
		foreach (tk2dSprite obj in titleSprites)
			switch (obj.name) {
			case "title1":
				if (about_state == 0) {
					obj.SetSprite ("blue_3");
				} else {
					obj.SetSprite ("blue_4");
				}
				break;
			case "title2":

				if (about_state == 1) {
					obj.SetSprite ("blue_3");
				} else {
					obj.SetSprite ("blue_4");
				}
				break;
			case "title3":

				if (about_state == 2) {
					obj.SetSprite ("blue_3");
				} else {
					obj.SetSprite ("blue_4");
				}
				break;
			case "title4":

				if (about_state == 3) {
					obj.SetSprite ("blue_3");
				} else {
					obj.SetSprite ("blue_4");
				}
				break;
			case "titlename1":
				if (about_state == 0) {
					obj.SetSprite ("aboutgl1");
				} else {
					obj.SetSprite ("aboutgl2");
				}
				break;
			case "titlename2":

				if (about_state == 1) {
					obj.SetSprite ("aboutpt1");
				} else {
					obj.SetSprite ("aboutpt2");
				}
				break;
			case "titlename3":

				if (about_state == 2) {
					obj.SetSprite ("aboutrabit1");
				} else {
					obj.SetSprite ("aboutrabit2");
				}
				break;
			case "titlename4":

				if (about_state == 3) {
					obj.SetSprite ("aboutus1");
				} else {
					obj.SetSprite ("aboutus2");
				}
				break;
			}
	}

	/// <summary>
	/// Switches to tab 0 with the shared blue background; calling it again on tab 0 does nothing.
	/// </summary>
	public void show_gl ()
	{
		if (about_state != 0) {
			about_state = 0;
			looktitle ();
			bluebg_obj.SetActive (true);
			rabit_obj.SetActive (false);
			weapon_obj.SetActive (false);
			us_obj.SetActive (false);
			gl_obj.SetActive (true);
		}
	}

	/// <summary>
	/// Switches to tab 1, then rebuilds the demo for the current towerType even if tab 1 was
	/// already showing, which restarts the demo.
	/// </summary>
	public void show_pt ()
	{ 
		if (about_state != 1) {
			about_state = 1;
			looktitle ();
			bluebg_obj.SetActive (false);
			rabit_obj.SetActive (false);
			gl_obj.SetActive (false);
			us_obj.SetActive (false);
			weapon_obj.SetActive (true);
		}

		// GameObject.Find returns only active objects, so the Demos objects must be active the
		// first time this runs; the results are cached for later calls and for lookptinfo.
		if (demoTower == null) {
			demoTower = GameObject.Find ("Demos/Tower");
		}
		if (demoBullets == null) {
			demoBullets = new GameObject[8];
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i] = GameObject.Find ("Demos/Bullets/Bullet" + i);
			}
		}
		if (demoAttackEffect == null) {
			demoAttackEffect = GameObject.Find ("Demos/AttackEffect");
		}
		// Each value below is reread, so switching towers leaves no stale stats apart from the
		// bullet fields, which only bullet towers use.
		demoIsBullet = towerData.IsNodeExist ("Bullet", towerType);
		demoIsAssist = towerData.IsNodeExist ("Assist", towerType);
		demoAttackSpeed = towerData.ReadInt ("AttackSpeed", "Level0", towerType);
		demoRange = towerData.ReadFloat ("Range", "Level0", towerType) / 100;
		demoPrice = towerData.ReadInt ("Price", "Level0", towerType);
		// Drops the previous tower's completion handler so a Generator loop or a hide does not
		// carry over to the new tower.
		demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

		if (demoIsBullet) {
			if (towerType == "Octopus") {
				// Only the Octopus uses all eight slots.
				for (int i = 0; i < 8; i++) {
					demoBullets [i].SetActive (true);
				}
			} else if (towerType == "BoomerangLauncher") {
				// BoomerangLauncher uses slots 0 and 4, which fly in opposite directions, 0 and
				// 180 degrees.
				for (int i = 0; i < 8; i++) {
					demoBullets [i].SetActive (i % 4 == 0);
				}
			} else {
				// Other bullet towers fire one bullet along +x from slot 0.
				demoBullets [0].SetActive (true);
				for (int i = 1; i < 8; i++) {
					demoBullets [i].SetActive (false);
				}
			}
			demoAttackEffect.SetActive (false);
			// The tower's Bullet Type names the BulletData section, the still sprite and the
			// animation clip.
			bulletType = towerData.ReadString ("Type", "Bullet", towerType);
			demoDamage = bulletData.ReadInt ("Damage", "Level0", bulletType);
			demoBulletSpeed = bulletData.ReadInt ("Speed", "Level0", bulletType);
			demoBulletRotation = 0f;
			// Rotation is optional; without it the bullet flies straight without spinning.
			if (bulletData.IsNodeExist ("Rotation", bulletType)) {
				demoBulletRotation = bulletData.ReadFloat ("Rotation", bulletType);
			}
			demoBulletAnimation = bulletData.IsNodeExist ("Animation", bulletType);
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
			for (int i = 0; i < demoBullets.Length; i++) {
				if (demoBullets [i].activeSelf) {
					// Bullets with an Animation node play the clip named after the bullet type;
					// others stop animating and show a still sprite of that name.
					if (demoBulletAnimation) {
						demoBullets [i].GetComponent<tk2dSpriteAnimator> ().Play (bulletType);
					} else {
						demoBullets [i].GetComponent<tk2dSpriteAnimator> ().Stop ();
						demoBullets [i].GetComponent<tk2dSprite> ().SetSprite (bulletType);
					}
					demoBullets [i].transform.localPosition = Vector3.zero;
					demoBullets [i].transform.localRotation = Quaternion.identity;
				}
			}
		} else if (demoIsAssist) {
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i].SetActive (false);
			}
			demoAttackEffect.SetActive (true);
			// Assist towers show their effect centred at 1.5x scale, play their Common clip
			// instead of Attack, and report zero damage, so the damage bar is empty.
			demoAttackEffect.transform.localScale = Vector3.one * 1.5f;
			demoAttackEffect.transform.localPosition = Vector3.zero;
			demoDamage = 0;
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Common", 0);
			string attackEffectName = towerData.ReadString ("Effect", "AttackArea", "Level0", towerType);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (attackEffectName, 0);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
				demoAttackEffect.SetActive (false);
			};
		} else if (towerType == "Generator") {
			// Generator stretches the effect to double width, 64 units to the right, and plays
			// Lightning; its replay handler is only attached by UpdateDemo at the next firing.
			demoAttackEffect.transform.localScale = new Vector3 (2f, 1f, 1f);
			demoAttackEffect.transform.localPosition = new Vector3 (64f, 0f, 0f);
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i].SetActive (false);
			}
			demoAttackEffect.SetActive (true);
			demoDamage = towerData.ReadInt ("Damage", "Level0", towerType);
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame ("Lightning", 0);
		}else {
			string attackAreaType = towerData.ReadString ("Type", "AttackArea", "Level0", towerType);
			// Sector areas get a 2x effect shifted 64 units right, Elongated ones a double-width
			// effect at that offset, and any other type a 1.5x effect centred on the tower.
			if (attackAreaType == "Sector") {
				demoAttackEffect.transform.localScale = Vector3.one * 2f;
				demoAttackEffect.transform.localPosition = new Vector3 (64f, 0f, 0f);
			} else if (attackAreaType == "Elongated") {
				demoAttackEffect.transform.localScale = new Vector3 (2f, 1f, 1f);
				demoAttackEffect.transform.localPosition = new Vector3 (64f, 0f, 0f);
			} else {
				demoAttackEffect.transform.localScale = Vector3.one * 1.5f;
				demoAttackEffect.transform.localPosition = Vector3.zero;
			}
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i].SetActive (false);
			}
			demoAttackEffect.SetActive (true);
			demoDamage = towerData.ReadInt ("Damage", "Level0", towerType);
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
			string attackEffectName = towerData.ReadString ("Effect", "AttackArea", "Level0", towerType);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (attackEffectName, 0);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
				demoAttackEffect.SetActive (false);
			};
		}
			// Starts from a full cooldown, so UpdateDemo waits a whole interval before the next
			// shot.
			demoCooldown = Constant.Attack_Base_Interval / demoAttackSpeed;
			//更新数据UI
			GameObject.Find ("Textword/sd").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoAttackSpeed / maxAttackSpeed, 1f);
			// Each bar's visible width is stat / max: Range 200 is stored as 2 and fills 2 / 2.5 =
			// 0.8, and integer stats become fractions because the maxima are floats.
			GameObject.Find ("Textword/fw").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoRange / maxRange, 1f);
			GameObject.Find ("Textword/gj").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoDamage / maxDamage, 1f);
			GameObject.Find ("Textword/jz").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoPrice / maxPrice, 1f);
	
	}

		 
			/// <summary>
			/// Switches to tab 2 after stopping the landmine loop, finds the demo objects once and
			/// hides them all; only OnLandmineClicked shows them again.
			/// </summary>
			public void show_rabit ()
			{ 
				StopCoroutine ("OnThunderClicked");
				StopCoroutine ("OnLandmineClicked");
				if (about_state != 2) {
						about_state = 2;
						looktitle ();
						bluebg_obj.SetActive (false);
						weapon_obj.SetActive (false);
						gl_obj.SetActive (false);
						us_obj.SetActive (false);
						rabit_obj.SetActive (true);
						 
						 
				}
				if (demoEnemy == null) {
						demoEnemy = GameObject.Find ("Demos/Enemy");
						// Captured only on the first lookup, before the demo has moved the enemy.
						demoEnemyOffset = demoEnemy.transform.localPosition;
				}
				if (demoExplosion == null) {
						demoExplosion = GameObject.Find ("Demos/Explosion");
				}
				if (demoLandmine == null) {
						demoLandmine = GameObject.Find ("Demos/Landmine");
				}
				if (demoSmoke == null) {
						demoSmoke = GameObject.Find ("Demos/Smoke");
				}
				demoEnemy.SetActive (false);
				demoExplosion.SetActive (false);
				demoLandmine.SetActive (false);
				demoSmoke.SetActive (false);
		 
		}

	 

		/// <summary>
		/// Switches to tab 3 with the shared blue background.
		/// </summary>
		public void show_us ()
		{
		if (about_state != 3) {
				about_state = 3;
				looktitle ();
				weapon_obj.SetActive (false);
				gl_obj.SetActive (false);
				rabit_obj.SetActive (false);
				bluebg_obj.SetActive (true);
				us_obj.SetActive (true);
				 
		}
	}

	/***显示武器信息**/
	public void lookptinfo (string spname)
	{
		// spname has the form Tower_index: "Eggplant_3" gives index 3 and towerType Eggplant, and
		// the index selects describle_3 and weanponname_3 below. IndexOf finds the first
		// underscore; a name without one is parsed whole, which throws unless it is all digits.
		int index = Convert.ToInt32 (spname.Substring (spname.IndexOf ("_") + 1)); 
		towerType = spname.Substring (0, spname.IndexOf ("_"));
		// Needs show_pt to have run first, since demoTower, demoBullets and demoAttackEffect are
		// only looked up there; otherwise the first use below throws.
		demoIsBullet = towerData.IsNodeExist ("Bullet", towerType);
		demoIsAssist = towerData.IsNodeExist ("Assist", towerType);
		demoAttackSpeed = towerData.ReadInt ("AttackSpeed", "Level0", towerType);
		demoRange = towerData.ReadFloat ("Range", "Level0", towerType) / 100;
		demoPrice = towerData.ReadInt ("Price", "Level0", towerType);
		// The setup from here to the stat bars matches show_pt step for step, so both must change
		// together to keep the two entry points in step.
		demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = null;

		if (demoIsBullet) {
			if (towerType == "Octopus") {
				for (int i = 0; i < 8; i++) {
					demoBullets [i].SetActive (true);
				}
			} else if (towerType == "BoomerangLauncher") {
				for (int i = 0; i < 8; i++) {
					demoBullets [i].SetActive (i % 4 == 0);
				}
			} else {
				demoBullets [0].SetActive (true);
				for (int i = 1; i < 8; i++) {
					demoBullets [i].SetActive (false);
				}
			}
			demoAttackEffect.SetActive (false);
			bulletType = towerData.ReadString ("Type", "Bullet", towerType);
			demoDamage = bulletData.ReadInt ("Damage", "Level0", bulletType);
			demoBulletSpeed = bulletData.ReadInt ("Speed", "Level0", bulletType);
			demoBulletRotation = 0f;
			if (bulletData.IsNodeExist ("Rotation", bulletType)) {
				demoBulletRotation = bulletData.ReadFloat ("Rotation", bulletType);
			}
			demoBulletAnimation = bulletData.IsNodeExist ("Animation", bulletType);
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
			for (int i = 0; i < demoBullets.Length; i++) {
				if (demoBullets [i].activeSelf) {
					if (demoBulletAnimation) {
						demoBullets [i].GetComponent<tk2dSpriteAnimator> ().Play (bulletType);
					} else {
						demoBullets [i].GetComponent<tk2dSpriteAnimator> ().Stop ();
						demoBullets [i].GetComponent<tk2dSprite> ().SetSprite (bulletType);
					}
					demoBullets [i].transform.localPosition = Vector3.zero;
					demoBullets [i].transform.localRotation = Quaternion.identity;
				}
			}
		} else if (demoIsAssist) {
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i].SetActive (false);
			}
			demoAttackEffect.SetActive (true);
			demoAttackEffect.transform.localScale = Vector3.one * 1.5f;
			demoAttackEffect.transform.localPosition = Vector3.zero;
			demoDamage = 0;
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Common", 0);
			string attackEffectName = towerData.ReadString ("Effect", "AttackArea", "Level0", towerType);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (attackEffectName, 0);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
				demoAttackEffect.SetActive (false);
			};
		} else if (towerType == "Generator") {
			demoAttackEffect.transform.localScale = new Vector3 (2f, 1f, 1f);
			demoAttackEffect.transform.localPosition = new Vector3 (64f, 0f, 0f);
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i].SetActive (false);
			}
			demoAttackEffect.SetActive (true);
			demoDamage = towerData.ReadInt ("Damage", "Level0", towerType);
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame ("Lightning", 0);
		} else {
			string attackAreaType = towerData.ReadString ("Type", "AttackArea", "Level0", towerType);
			if (attackAreaType == "Sector") {
				demoAttackEffect.transform.localScale = Vector3.one * 2f;
				demoAttackEffect.transform.localPosition = new Vector3 (64f, 0f, 0f);
			} else if (attackAreaType == "Elongated") {
				demoAttackEffect.transform.localScale = new Vector3 (2f, 1f, 1f);
				demoAttackEffect.transform.localPosition = new Vector3 (64f, 0f, 0f);
			} else {
				demoAttackEffect.transform.localScale = Vector3.one * 1.5f;
				demoAttackEffect.transform.localPosition = Vector3.zero;
			}
			for (int i = 0; i < demoBullets.Length; i++) {
				demoBullets [i].SetActive (false);
			}
			demoAttackEffect.SetActive (true);
			demoDamage = towerData.ReadInt ("Damage", "Level0", towerType);
			demoTower.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (towerType + "Attack", 0);
			string attackEffectName = towerData.ReadString ("Effect", "AttackArea", "Level0", towerType);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().PlayFromFrame (attackEffectName, 0);
			demoAttackEffect.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
				demoAttackEffect.SetActive (false);
			};
		}
		demoCooldown = Constant.Attack_Base_Interval / demoAttackSpeed;


		// Only the describle and whichTowerName children of Textword are changed; other children
		// keep their sprites.
		tk2dSprite[] textSprites = GameObject.Find ("Textword").GetComponentsInChildren<tk2dSprite> ();
		foreach (tk2dSprite sprite in textSprites) 
		{
	          switch (sprite.name) {
			      case "describle" : 
			             
						 sprite.SetSprite ("describle_" + index);
						 break;
			      case "whichTowerName":
						 sprite.SetSprite ("weanponname_" + index);
						 break;
						
				
		      }
		 
	    }
		//更新数据UI
		GameObject.Find ("Textword/sd").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoAttackSpeed / maxAttackSpeed, 1f);
		// Same stat-bar fill as in show_pt, now for the clicked tower.
		GameObject.Find ("Textword/fw").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoRange / maxRange, 1f);
		GameObject.Find ("Textword/gj").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoDamage / maxDamage, 1f);
		GameObject.Find ("Textword/jz").GetComponent<tk2dClippedSprite> ().clipTopRight = new Vector2 (demoPrice / maxPrice, 1f);
		 

	}

	public void OutHelp ()
	{
		// Destroy takes effect at the end of the frame, so BackFromHelp still runs here.
		GameObject.Destroy (gameObject);
		UIMidlt.myMidlt.BackFromHelp ();
	}
		
	private void MobileInput ()
	{
		// Only single-touch gestures count; the start is stored on Began and compared on Ended.
		if (Input.touchCount > 0) {
			if (Input.touchCount == 1) {
				if (Input.touches [0].phase == TouchPhase.Began) {
					m_screenpos = Input.touches [0].position;
				}
				if (Input.touches [0].phase == TouchPhase.Ended && Input.touches [0].phase != TouchPhase.Canceled) {
					Vector2 endpos = Input.touches [0].position;
					// Only swipes more horizontal than vertical change the page; equal or mostly
					// vertical movement is ignored.
					if (Mathf.Abs (m_screenpos.x - endpos.x) > Mathf.Abs (m_screenpos.y - endpos.y)) {
						// A finger moving right goes back a page and one moving left goes forward;
						// the first and last pages stop further movement.
						if (m_screenpos.x - endpos.x < 0) {
							if (about_state == 0) {
								if (gl_page > 1) {
									gl_page -= 1;
									textmesh_gl.text = gl_page + "/4";
									textmesh_gl.Commit ();
									StartCoroutine (
												ToolSet.coTweenTransformTo (
														tramform_glpage,
														0.5f,
														new Vector3 ((960 - 960 * gl_page), 0, 0),
														Vector3.one,
														0));
								}
							} else if (about_state == 1) {
								if (pt_page > 1) {
									pt_page -= 1;
									// Reaching page 1 hides the left arrow; any other backward
									// step shows the right arrow again, which this class hides
									// only on page 5.
									if (pt_page == 1) {
										left_obj.SetActive (false);
									} else {
										right_obj.SetActive (true);
									}
									StartCoroutine (
								    ToolSet.coTweenTransformTo (
										tramform_ptpage,
										0.5f,
										new Vector3 ((960 - 960 * pt_page), 0, 0),
										Vector3.one,
										0));
								}
							}
						} else if (m_screenpos.x - endpos.x > 0) {
							if (about_state == 0) {
								if (gl_page < 4) {
									gl_page += 1;
									textmesh_gl.text = gl_page + "/4";
									textmesh_gl.Commit ();
									StartCoroutine (
										    ToolSet.coTweenTransformTo (
												tramform_glpage,
												0.5f,
												new Vector3 ((960 - 960 * gl_page), 0, 0),
												Vector3.one,
												0));
								}
							}else if(about_state==1){
								if (pt_page < 5) {
								
									pt_page += 1;
									// Reaching page 5 hides the right arrow; any other forward
									// step shows the left arrow again, which this class hides only
									// on page 1.
									if (pt_page == 5) {
										right_obj.SetActive (false);
									} else {
										left_obj.SetActive (true);
									}
									StartCoroutine (
								    ToolSet.coTweenTransformTo (
										tramform_ptpage,
										0.5f,
										new Vector3 ((960 - 960 * pt_page), 0, 0),
										Vector3.one,
										0));
								}
							}
						}
					}
				}
			}
		}
	}
		/// <summary>
		/// Button form of the forward swipe on tab 1, with the same arrow handling; it pages
		/// whatever about_state is.
		/// </summary>
		public void Pt_pageadd(){
			if (pt_page < 5) {
								
								pt_page += 1;
								if (pt_page == 5) {
										right_obj.SetActive (false);
								} else {
										left_obj.SetActive (true);
								}
								StartCoroutine (
								    ToolSet.coTweenTransformTo (
										tramform_ptpage,
										0.5f,
										new Vector3 ((960 - 960 * pt_page), 0, 0),
										Vector3.one,
										0));
						}
		} 

/// <summary>
/// Button form of the backward swipe on tab 1, again without checking about_state.
/// </summary>
public void Pt_pagemult(){
		if (pt_page > 1) {
								pt_page -= 1;
								if (pt_page == 1) {
										left_obj.SetActive (false);
								} else {
										right_obj.SetActive (true);
								}
								StartCoroutine (
								    ToolSet.coTweenTransformTo (
										tramform_ptpage,
										0.5f,
										new Vector3 ((960 - 960 * pt_page), 0, 0),
										Vector3.one,
										0));
						}
}
	 

	private void DesktopInput ()
	{
		float dx = Input.GetAxis ("Mouse X");
		// While the left button is held, every frame with horizontal mouse movement steps one
		// page, so a long drag can cross several pages; dragging right goes back.
		if (dx != 0 && Input.GetMouseButton (0)) {
			if (dx > 0) {
				if (about_state == 0) {
					if (gl_page > 1) {
						gl_page -= 1;
						textmesh_gl.text = gl_page + "/4";
						textmesh_gl.Commit ();
						StartCoroutine (
										    ToolSet.coTweenTransformTo (
												tramform_glpage,
												0.5f,
												new Vector3 ((960 - 960 * gl_page), 0, 0),
												Vector3.one,
												0));
					}
				} else if (about_state == 1) {
					if (pt_page > 1) {
						pt_page -= 1;
						if (pt_page == 1) {
							left_obj.SetActive (false);
						} else {
							right_obj.SetActive (true);
						}
						StartCoroutine (
											ToolSet.coTweenTransformTo (
													tramform_ptpage,
													0.5f,
													new Vector3 ((960 - 960 * pt_page), 0, 0),
													Vector3.one,
													0));
					}
				}
			} else if (dx < 0) {
				if (about_state == 0) {
					if (gl_page < 4) {
						gl_page += 1;
						textmesh_gl.text = gl_page + "/4";
						textmesh_gl.Commit ();
						StartCoroutine (
										    ToolSet.coTweenTransformTo (
												tramform_glpage,
												0.5f,
												new Vector3 ((960 - 960 * gl_page), 0, 0),
												Vector3.one,
												0));
					}
				} else if (about_state == 1) {
					if (pt_page < 5) {
						pt_page += 1;
						if (pt_page == 5) {
							right_obj.SetActive (false);
						} else {
							left_obj.SetActive (true);
						}
						StartCoroutine (
											ToolSet.coTweenTransformTo (
													tramform_ptpage,
													0.5f,
													new Vector3 ((960 - 960 * pt_page), 0, 0),
													Vector3.one,
													0));
					}
				}
			}
		}
	}
}
