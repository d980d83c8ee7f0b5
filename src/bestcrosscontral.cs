/*
 * Shows a star rating: with one star, star1 is moved and enlarged and the others are hidden; with
 * two, star3 is hidden; any other value leaves all three shown.
 */
using UnityEngine;

public class bestcrosscontral : MonoBehaviour {
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	
	public int star_nub=1;//1~3

	// Use this for initialization
	void Start () {
		switch(star_nub){
		case 1:
			star1.transform.localPosition = new Vector3(110,-22,-0.2f);
			star1.transform.localScale = new Vector3(1.2f,1.2f,1);
			star2.SetActive(false);
			star3.SetActive(false);
			break;
		case 2:
			star3.SetActive(false);
			break;
		}
	}
}
