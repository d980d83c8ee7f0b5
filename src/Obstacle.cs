/*
 * Obstacle is a blocker that occupies one or more map cells and has hit points and an optional
 * drop. The public constructor takes its type, hit points and footprint from the obstacle XML by
 * classification letter, then marks its cells as OBSTACLE and registers it in the game's obstacle
 * list. Before it dies, SetBomb, SetCompensateTime, SetCompensation and AddCompensateTower say
 * what it leaves behind. Die clears the cells through Destroy and then produces those drops.
 */
using UnityEngine;

public class Obstacle : DamageableEntity {
	/// <summary>
	/// Shared by all obstacles, Lair included, to give each game object a unique name suffix.
	/// </summary>
	public static int count = 0;
	protected Integer2 grid;
	protected Integer2 across;
	
	// Drop
	protected bool bomb = false;
	protected int compensateTime = 0;
	/// <summary>
	/// Indexed by the cell offset within the footprint; slots whose type stays null spawn nothing.
	/// </summary>
	protected CompensateTower[,] compensateTowers = null;

	public Obstacle(Integer2 grid, char classification) : base("Obstacle", Vector2.zero){
		// The type name depends on the current stage, while hit points depend only on the
		// classification letter.
		this.type = GameManager.GetInstance().obstacleXml.ReadString(new string[]{GameManager.GetInstance().GetStage(), "Types", ""+classification});
		this.maxHitPoint = GameManager.GetInstance().obstacleXml.ReadInt(new string[]{"HitPoint", ""+classification});
		this.hitPoint = this.maxHitPoint;
		this.grid = grid;
		// Letters A, B and C cover 2×2 cells, D covers 2×1, and any other letter covers one cell.
		switch(classification){
		case 'A': case 'B': case 'C':
			this.across = new Integer2(2,2);
			break;
		case 'D':
			this.across = new Integer2(2,1);
			break;
		default:
			this.across = new Integer2(1,1);
			break;	
		}

		// create obj
		this.gameObject.name = this.type + count++;
		this.gameObject.transform.parent = ResAndObj.backMapLayer;


		Vector3 position = Map.GetPositionByGrid(grid);
		// Each doubled axis is shifted by half of two 128 cells so the object sits centred on its
		// footprint.
		if(across.x == 2){ position.x += 64; }
		if(across.y == 2){ position.y += 64; }
		
		this.gameObject.transform.localPosition = position;

		// change texture
		Transform textureT = this.gameObject.transform.FindChild("Texture");
		textureT.GetComponent<tk2dSprite>().SetSprite(ResAndObj.obstacleCollection, this.type);

		// HitPoint bar
		this.hitPointBar.name = "HPBar (" + this.gameObject.name + ")";
		this.hitPointBar.transform.localPosition = this.gameObject.transform.localPosition + new Vector3(0,Constant.HP_Bar_Offset,0);

		// lock on button
		this.lockOnButton.name = "LockOnButton (" + this.gameObject.name + ")";
		// change position
		this.lockOnButton.transform.localPosition = this.gameObject.transform.localPosition;
		// change size
		BoxCollider btnCollider = this.lockOnButton.GetComponent<BoxCollider>();
		btnCollider.size = new Vector3(across.x * 128, across.y * 128,1);

		// A quarter of the footprint in integer maths: 1 cell gives 32, 2 cells give 64.
		float width = (across.x * 128 / 4);
		float height = (across.y * 128 / 4);
		this.collider = new RectangleImpactor(this.gameObject.transform.localPosition, width, height);
		
		// set grids
		for(int x = 0; x < across.x; x++){
			for(int y = 0; y < across.y; y++){
				Integer2 subGrid = new Integer2(grid.x + x, grid.y + y);
				
				// A cell that is already taken is logged and left as it is rather than
				// overwritten.
				if(!GameManager.GetInstance().map.IsEmpty(subGrid)){
					Debug.LogError("Grid(" + subGrid.x + ", " + subGrid.y + ") is not empty");
					continue;
				}
				GameManager.GetInstance().map.SetGridType(subGrid, Map.GridType.OBSTACLE);
			}
		}

		GameManager.GetInstance().obstacles.Add(this);
	}

	protected Obstacle(Integer2 grid) : base("Obstacle", Vector2.zero) {
		this.grid = grid;

		// set grids
		for(int x = 0; x < 2; x++){
			for(int y = 0; y < 2; y++){
				Integer2 subGrid = new Integer2(grid.x + x, grid.y + y);
				
				if(!GameManager.GetInstance().map.IsEmpty(subGrid)){
					Debug.LogError("Grid(" + subGrid.x + ", " + subGrid.y + ") is not empty");
					continue;
				}
				
				GameManager.GetInstance().map.SetGridType(subGrid, Map.GridType.OBSTACLE);
			}
		}
		
		GameManager.GetInstance().obstacles.Add(this);
		return;
	}

	public override void Update(){
		this.DoBuffs();

		// Buffs keep running after death, but the hit point bar is only refreshed while hit points
		// remain.
		if(this.hitPoint <= 0){
			return;
		}
		// Update hitpoint bar
		this.hitPointBar.GetComponent<ValueBarController>().Count();
		return;
	}

	public override void Die(){
		
		// Explode
		GameObject effect = GenerateEffect("AppearSmoke", this.gameObject.transform.position, this.size, true);
		effect.name += " (" + this.gameObject.name + ")";


		// Captured before Destroy so the drops below can still use the position.
		Vector3 position = gameObject.transform.localPosition;

		// Frees the footprint cells before bomb or compensation towers are placed on them.
		this.Destroy();
		
		if(bomb){ // 地雷
			GenerateEffect("BombExplosion", position, this.size, true);
			GenerateEffect("Bomb", position, this.size, false);
			GameManager.GetInstance().AddBomb(this.grid, this.across);
		}
		
		if(compensateTime > 0){
			effect = GenerateEffect("Clock", position, this.size, true);
			// The time pick-up waits until the clock animation finishes.
			effect.GetComponent<tk2dSpriteAnimator>().AnimationCompleted += (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) => GameManager.GetInstance().PickUpItem(position, this.compensateTime, "Clock");
		}

		if(compensateTowers != null){
			for(int x = 0; x < compensateTowers.GetLength(0); x++){
				for(int y = 0; y < compensateTowers.GetLength(1); y++){
					// Each slot with a type becomes a Tower at grid plus the slot offset.
					if(compensateTowers[x,y].type != null){
						Integer2 tmpGrid = new Integer2(grid.x + x, grid.y + y);
						new Tower(compensateTowers[x,y].type, compensateTowers[x,y].level, tmpGrid);
					}
				}
			}
		}
		
		GameManager.GetInstance().buic.UpdateBuildIndicatorByObstacle(this);
		
		GameManager.GetInstance().PickUpItem(position, this.compensation, "PickUpGold");
		
		GameManager.GetInstance().ac.PlaySound(ResAndObj.audioObstacleDie);
	}

	/// <summary>
	/// Resets every footprint cell to EMPTY, including cells the constructor logged as taken by
	/// something else.
	/// </summary>
	public override void Destroy(){
		for(int x = 0; x < this.across.x; x++){
			for(int y = 0; y < this.across.y; y++){
				GameManager.GetInstance().map.SetGridType(new Integer2(grid.x+x, grid.y+y), Map.GridType.EMPTY);
			}	
		}
		base.Destroy ();
	}

	//----- Get-Set -----//
	
	public Integer2 GetGrid(){
		return grid;
	}
	
	/// <summary>
	/// Returns a clone, so callers cannot change the stored footprint.
	/// </summary>
	public Integer2 GetAcross(){
		return across.Clone();
	}
	
	
	//------- Drop --------//
	
	public void SetCompensation(int compensationFactor){
		// Gold is a multiple of Obstacle_Base_Compensation, paid in Die.
		this.compensation = Constant.Obstacle_Base_Compensation*compensationFactor;
	}
	
	public void SetCompensateTime(int time){
		this.compensateTime = time;
	}
	
	public void SetBomb(bool bomb){
		this.bomb = bomb;
	}

	/// <summary>
	/// The grid argument is an offset inside the footprint. A 2×1 obstacle accepts x 0 to 1 and y
	/// 0, and anything beyond that throws IndexOutOfRangeException. The array is created on first
	/// use.
	/// </summary>
	public void AddCompensateTower(string towerType, int towerLevel, Integer2 grid){
		if(this.compensateTowers == null){
			this.compensateTowers = new CompensateTower[this.across.x, this.across.y];
		}
		this.compensateTowers[grid.x, grid.y] = new CompensateTower{type = towerType, level = towerLevel};
	}

	protected struct CompensateTower{
		public string type;
		public int level;
	}
}
