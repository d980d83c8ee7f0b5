/*
 * Lair is a 2×2 obstacle linked to a Route. It takes hit points from the "L" entry, its sprite and
 * draw layer from its direction, and tells the route when it dies.
 */
using UnityEngine;

public class Lair : Obstacle {
	protected Route lairRoute;
	protected int lairDirection;

	public Lair (Integer2 grid, Route route, int direction) : base (grid) {
		this.type = "Lair";
		// The protected base constructor has already marked the 2×2 grid cells, so across is set
		// to 2×2 here to make Destroy clear the same cells.
		this.maxHitPoint = GameManager.GetInstance().obstacleXml.ReadInt(new string[]{"HitPoint", "L"});
		this.hitPoint = this.maxHitPoint;
		this.across = new Integer2(2,2);
		this.lairRoute = route;
		this.lairDirection = direction;

		// create obj
		this.gameObject.name = this.type + count++;
		// Directions 2 and 3 draw above the front map layer; all others go behind it.
		if(direction == 2 || direction == 3){ // put it on top
			this.gameObject.transform.parent = ResAndObj.frontMapLayer;
		}else{ // put it under frontMapLayer
			this.gameObject.transform.parent = ResAndObj.backMapLayer;
		}
		// A 64 offset on both axes centres the object over its 2×2 cells, matching Obstacle's
		// shift for doubled axes.
		Vector3 position = Map.GetPositionByGrid(grid);
		position.x += 64;
		position.y += 64;
		this.gameObject.transform.localPosition = position;

		// decrease scale
		gameObject.transform.localScale = new Vector3(0.8f, 0.8f,1);

		// change texture
		Transform textureT = this.gameObject.transform.FindChild("Texture");
		// The sprite name joins type, "0" and direction, so direction 2 selects "Lair02".
		textureT.GetComponent<tk2dSprite>().SetSprite(ResAndObj.mapCollection, this.type + "0" + direction);

		// HitPoint bar
		this.hitPointBar.name = "HPBar (" + this.gameObject.name + ")";
		this.hitPointBar.transform.localPosition = this.gameObject.transform.localPosition + new Vector3(0,Constant.HP_Bar_Offset,0);

		// lock on button
		this.lockOnButton.name = "LockOnButton (" + this.gameObject.name + ")";
		// change position
		this.lockOnButton.transform.localPosition = this.gameObject.transform.localPosition;
		// change size
		BoxCollider btnCollider = this.lockOnButton.GetComponent<BoxCollider>();
		// 256 covers two 128 cells on each side, as Obstacle's across × 128 would give.
		btnCollider.size = new Vector3(256,256,1);

		// impactor
		this.collider = new RectangleImpactor(this.gameObject.transform.localPosition, 64, 64);
	}
	
	public override void Die(){
		base.Die ();
		// The route is notified after base Die, and only when one was given.
		if(this.lairRoute != null){
			this.lairRoute.OnLairDestroyed();
		}
	}
}
