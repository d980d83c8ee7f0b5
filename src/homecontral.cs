/*
 * Drives the home menu. It shows lock overlays for modes 1 and 2 while their first progress entry
 * is zero or less, and it opens a gift pack panel while UIMidlt's libaoFlag is unset. It hands
 * navigation to UIMidlt after destroying itself. libaostate picks which of three offers the pack
 * shows and which purchase method its Buy button calls. Loadthems1 and Loadthems2 reuse the pack
 * as an offer when their mode is locked.
 */
using UnityEngine;

public class homecontral : MonoBehaviour {

	public GameObject locked_c;
	public GameObject locked_t;
	public GameObject set_obj;
	public GameObject shadow;
	public GameObject quitConfirm;
	private GameObject libao;
	private GameObject payResult;
	/// <summary>
	/// Holds 0, 1 or 2 and is set before initlibao runs. It is matched against the text after each
	/// Pic, Text, Tip and Title prefix.
	/// </summary>
	private int libaostate;

	// Use this for initialization
	void Start () {
		ResetModeLock ();
		shadow.SetActive (false);

		// The flag is set before the pack opens, so later starts of this screen skip it while the
		// flag stays set.
		if(!UIMidlt.myMidlt.libaoFlag){
			UIMidlt.myMidlt.libaoFlag = true;
			libaostate = 0;
			initlibao();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Escape opens the quit confirmation under the shadow and removes the settings, pay result
		// and gift pack panels.
		if(Input.GetKeyDown(KeyCode.Escape)){
			shadow.SetActive(true);
			quitConfirm.SetActive(true);
			set_obj.SetActive(false);
			Destroy(payResult);
			Destroy(libao);
		}
	}

	void Quit(){
		Application.Quit ();
	}
	void CloseQuit(){
		shadow.SetActive (false);
		quitConfirm.SetActive (false);
		Destroy (payResult);
	}	

	/// <summary>
	/// Initlibaos this instance.
	/// </summary>
	void initlibao(){
		shadow.SetActive (true);

		// Each call instantiates a fresh pack and overwrites libao, so the Buy handler is bound to
		// libaostate at this moment.
		libao = Instantiate(Resources.Load("Libao", typeof(GameObject))) as GameObject;
		libao.transform.parent = this.gameObject.transform;
		tk2dSprite[] tksprs = libao.GetComponentsInChildren<tk2dSprite> ();
		foreach(tk2dSprite tkspr in tksprs){
			if(tkspr.name == "Close"){
				tkspr.GetComponent <tk2dUIItem>().OnClick += this.CloseLibao;
			}else if(tkspr.name == "Buy"){
				if(libaostate == 0){
					tkspr.GetComponent<tk2dUIItem>().OnClick += UIMidlt.myMidlt.getPurchaseController().BuyDaily;
				}else if(libaostate == 1){
					tkspr.GetComponent<tk2dUIItem>().OnClick += UIMidlt.myMidlt.getPurchaseController().UnlockChallenge;
				}else if(libaostate == 2){
					tkspr.GetComponent<tk2dUIItem>().OnClick += UIMidlt.myMidlt.getPurchaseController().UnlockMinute;
				}
			}else if(tkspr.name.StartsWith("Pic")){
				// The name after the prefix must start with the state digit, so for state 1 Pic1
				// stays visible and Pic0 is hidden.
				tkspr.renderer.enabled = tkspr.name.Substring(3).StartsWith(libaostate.ToString());
			}else if(tkspr.name.StartsWith("Text")){
				tkspr.renderer.enabled = tkspr.name.Substring(4).StartsWith(libaostate.ToString());
			}else if(tkspr.name.StartsWith("Tip")){
				tkspr.renderer.enabled = tkspr.name.Substring(3).StartsWith(libaostate.ToString());
			}else if(tkspr.name.StartsWith("Title")){
				tkspr.renderer.enabled = tkspr.name.Substring(5).StartsWith(libaostate.ToString());
			}
		}
	}

	/// <summary>
	/// Ons the buy result.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void OnBuyResult(bool success){
		payResult = Instantiate(Resources.Load("PayResult", typeof(GameObject))) as GameObject;
		payResult.transform.parent = this.transform;
		payResult.transform.localPosition = new Vector3(475, 292, -1);
		payResult.transform.FindChild ("Close").GetComponent<tk2dUIItem> ().OnClick += CloseResult;
		tk2dTextMesh tkmsText = payResult.transform.FindChild ("Content").GetComponent<tk2dTextMesh> ();
		tkmsText.text = success ? "购买成功！" : "购买失败";
		tkmsText.Commit ();

		// Re-reads the profile so the lock overlays match the purchase outcome. The pack is
		// removed whether or not the purchase succeeded, and unused assets are then released.
		ResetModeLock ();
		Destroy (libao);
		Resources.UnloadUnusedAssets ();
	}

	void CloseResult() {
		shadow.SetActive (false);
		Destroy (payResult);
	}

	void CloseLibao(){
		shadow.SetActive (false);

		Destroy (libao);
	}

		public void Loadthems0(){
		Destroy (this.gameObject);
		// The coroutine runs on UIMidlt by name because this object is being destroyed and would
		// stop any coroutine it started.
		UIMidlt.myMidlt.StartCoroutine ("LoadThems");
	}

	public void LoadCup(){
		Destroy (this.gameObject);
		UIMidlt.myMidlt.LoadCup ();
	}

	public void Loadthems1(){
		// A zero first progress entry marks the mode as locked, so the pack opens with state 1
		// instead of loading the mode.
		if (UIMidlt.myMidlt.getProfile ().levelProgress [1] [0] == 0) {
			libaostate = 1;
			initlibao();
		} else {
			Destroy (this.gameObject);
			UIMidlt.myMidlt.LoadChellenge ();
		}
	}
	
	public void Loadthems2(){
		if (UIMidlt.myMidlt.getProfile ().levelProgress [2] [0] == 0) {
			libaostate = 2;
			initlibao();
		} else {
			Destroy (this.gameObject);
			UIMidlt.myMidlt.LoadTime (); 
		}
	}

	public void LoadCult(){
		Destroy (this.gameObject);
		UIMidlt.myMidlt.LoadCult ();
	}

	public void LoadWeaponShop(){
		Destroy (this.gameObject);
		UIMidlt.myMidlt.LoadShop();
	}

	public void LoadHelp(){
		Destroy (this.gameObject);
		UIMidlt.myMidlt.LoadHelp ();
	}

	public void loadRankUI() {
		Destroy (this.gameObject);
		UIMidlt.myMidlt.LoadRanking ();
	}
	
	public void openSetting(){
		shadow.SetActive (true);
		set_obj.SetActive (true);
		set_obj.GetComponent<setting>().initsetting();
	}

	/// <summary>
	/// Resets the model lock.
	/// </summary>
	void ResetModeLock(){
		locked_c.SetActive (UIMidlt.myMidlt.getProfile ().levelProgress [1] [0] <= 0);
		locked_t.SetActive (UIMidlt.myMidlt.getProfile ().levelProgress [2] [0] <= 0);
	}
	
	public void closeSetting(){
		shadow.SetActive (false);
		set_obj.SetActive (false);
	}
}
