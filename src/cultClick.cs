/*
 * Turns a click on a pet item into PetClicked with the item's name, but ignores it when the pages
 * moved more than maxsoad since the press, since that counts as a drag.
 */
using UnityEngine;

public class cultClick : MonoBehaviour {
	// Use this for initialization
	void Start () {
		tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
		if (uiItem)
		{
			uiItem.OnClick += ClickChange;
		}
	}

	void ClickChange(){
		if(Mathf.Abs(cultDrag.instance.starPoint.x - cultDrag.instance.pages_transform.position.x) <= cultDrag.instance.maxsoad)
			cultcontral.culInstance.PetClicked(gameObject.name);
	}
}
