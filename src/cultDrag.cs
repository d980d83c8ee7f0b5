/*
 * Lets the player drag the cult pages sideways with the mouse; on release, a drag beyond maxsoad
 * moves one page back or forward within indices 0 to 9, and the pages tween to that page's slot.
 */
using UnityEngine;

public class cultDrag : MonoBehaviour {
	
	public static cultDrag instance;
	
	public Transform pages_transform;
	
	public Vector3 starPoint;
	
	bool pressed = false;
	float mousePosition;
	public float maxsoad = 30;
	
	// Use this for initialization
	void Start () {
		instance=this;
	}
	
	// Update is called once per frame
	void Update () {
		if (pressed==true ){
			// Adds the mouse's x movement since the last frame, so the pages follow the pointer
			// one to one.
			pages_transform.position += new Vector3(Input.mousePosition.x - mousePosition,0,0);
			mousePosition= Input.mousePosition.x;
		}
	}
	
	public void onDownChange(){
		pressed=true;
		
		starPoint=pages_transform.position;
		mousePosition=Input.mousePosition.x;
		
	}
	
	public void OnReleaseChange(){
		pressed=false;
		
		float dragDistance = pages_transform.position.x-starPoint.x;
		
		// A rightward drag (positive distance) goes to the previous page and a leftward drag to
		// the next.
		if(dragDistance > maxsoad)	Levelsminus();
		else if(dragDistance < -maxsoad)	Levelsadd();
		
		// Pages are 960 apart and page 0 sits at x 480, so index 2 tweens to 480 - 1920 = -1440
		// over 0.5 s; a short drag snaps back to the current page.
		StartCoroutine(ToolSet.coTweenTransformTo(pages_transform,0.5f,new Vector3(480-960*cultcontral.culInstance.pages_index,320,0),Vector3.one,0));
	}
	
	void Levelsadd(){
		if (cultcontral.culInstance.pages_index<9) {
			cultcontral.culInstance.pages_index++;
			cultcontral.culInstance.initPoint();
		}
	}
	void Levelsminus(){
		if (cultcontral.culInstance.pages_index>0) {
			cultcontral.culInstance.pages_index--;
			cultcontral.culInstance.initPoint();
		}
	}
}
