/*
 * Shows one or two pet entries whose sprites and number labels are set by callers, and turns a
 * click on either background into a page load. With petnub set to 1, the second entry is hidden
 * and the first is moved to the centre.
 */
using UnityEngine;

public class hidelevel : MonoBehaviour {
	
	public GameObject petbg_obj1;
	public GameObject petbg_obj2;
	
	public int petnub = 2; 
	public tk2dSprite pet1;
	public tk2dSprite pet2;
	public tk2dSprite petbg1;
	public tk2dSprite petbg2;
	public tk2dTextMesh ttext1;
	public tk2dTextMesh ttext2;
	
	
	
	// Use this for initialization
	void Start () {
		
		if(petnub==1){
			petbg_obj2.SetActive(false);
			petbg_obj1.transform.localPosition = new Vector3(0,0,-0.8f);
		}
		
		
		petbg1.GetComponent<tk2dUIItem>().OnClickUIItem += this.OnPetClicked;
		petbg2.GetComponent<tk2dUIItem>().OnClickUIItem += this.OnPetClicked;
		
	}
	public void setSpritePet1(string sprname){
		pet1.SetSprite (sprname);
	}
	public void setSpritePet2(string sprname){
		pet2.SetSprite (sprname);
	}
	public void setSpritebg1(string sprname){
		petbg1.SetSprite (sprname);
	}
	public void setSpritebg2(string sprname){
		petbg2.SetSprite (sprname);
	}
	public void SetWhichPetNUM_1(int nub){
		ttext1.text = nub.ToString();
		ttext1.Commit();
	}
	public void SetWhichPetNUM_2(int nub){
		ttext2.text = nub.ToString();
		ttext2.Commit();	
	}
	private void OnPetClicked(tk2dUIItem item)
	{
		// The clicked item's name must contain an integer after its first underscore. Indices up
		// to 42 map six per page, so 13 gives (13-1)/6 = 2. Index 43 gives 43-36 = 7.
		int index =  int.Parse(item.name.Split('_')[1]);
		int page = 0;
		if(index <= 42){
			page = (index-1)/6;
		}else{
			page = index-36;
		}
		levelcontral.instant.LoadCult(page);
	}
}
