/*
 * Builds and runs the level-select screen. On Start it collects the 27 scene cards named level0 to
 * level26 and the strip that holds them. It then reads the mode in UIMidlt.myMidlt.gkstate[0],
 * loads a thumbnail sprite collection and dresses each card from the saved profile. Cards past the
 * last index for the mode or theme are destroyed. Kept cards get a lock, a star mark, a clear-all
 * mark and a hidden-level pet overlay as the profile and ishidegk decide, plus a background and a
 * thumbnail, and the strip is then slid to the card in gkstate[2]. A click on that card starts a
 * battle once it is unlocked, while Escape and the other public methods destroy this screen and
 * hand control back to UIMidlt, whose gkstate, profile arrays and toLatestLevel flag this class
 * both reads and writes.
 */
using System;
using System.Linq;

/// <summary>
/// One instance drives one level-select screen: Start publishes it through instant, and each exit
/// method destroys its own GameObject before asking UIMidlt for the next screen.
/// </summary>
public class levelcontral : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Start assigns it, which gives other scripts a handle on the current screen.
    /// </summary>
    public static levelcontral instant;
    /// <summary>
    /// Highest card index kept for the current mode or theme, not a count: 13 keeps cards 0 to 13,
    /// fourteen in all. It stays 0 until levelinit sets it.
    /// </summary>
    private int levelmax=0;
    /// <summary>
    /// Card slots filled by name in Start, with index i holding the object named "level"+i. Slots
    /// above levelmax are destroyed during setup, so after that only indices 0..levelmax refer to
    /// live cards.
    /// </summary>
    private UnityEngine.GameObject[] levels=new UnityEngine.GameObject[27];
	/// <summary>
	/// Pet sprite names, indexed 0..44. Every call site passes the index plus one to SetWhichPetNUM
	/// and builds the petbg name from that same number, so a sprite entry and its pet number must
	/// change together.
	/// </summary>
	private string[] petname=new string[45]{"Pumpkin00","Caterpillar00","Snake00","Worf00","Fox00","Brachiosaurus00","Penguin00","IceLamp00",
                                                 "Snowman00","Leopard00","SnowWolf00","Bear00","Bull00","Boar00","FireMushroom00","ClamWorm00","FieryDragon00","Magma00",
                                                 "Hedgehog00","SandTurtle00","Cobra00","Ostrich00","EvilCactus00","EvilHylocereus00","AngelFish00","ClownFish00","ParadiseFish00",
                                                 "SeaBream00","TropicalFish00","Swordfish00","Lion00","Boa00","WildLotus00","Catchfly00","CorpseFlower00","CrocodileCub00","TyrannosaurusWalk00",
                                                 "IcemanWalk00","GolemWalk00","GiantCactusWalk00","SharkWalk00","CrocodileWalk00","boss1","boss2","boss3"};
    /// <summary>
    /// levelinit shifts the local x of this strip by -700 for each step of gkstate[2], which
    /// scrolls every card at once.
    /// </summary>
    private UnityEngine.GameObject levesobj;
	/// <summary>
	/// Written only by lookthemandgk and read right after it to pick a background name: 0..5 map to
	/// Rainforest, Snowfield, Volcano, Desert, Seabed and Swamp.
	/// </summary>
	private int logthem=0;//level是哪里的，森林，雪地。。
	
    /// <summary>
    /// Prefabs that are cloned onto cards. The lock goes on every card at or past the saved
    /// progress, and the best-cross and clear-all marks share one offset. The hidden-level overlay
    /// is configured on the prefab itself before each clone. release nulls all four.
    /// </summary>
    public UnityEngine.GameObject Pre_lock;
    public UnityEngine.GameObject Pre_clearall;
    public UnityEngine.GameObject Pre_bestcross;
    public UnityEngine.GameObject Pre_hidelevel;
    /// <summary>
    /// Loaded in levelinit before any card is built, because every thumbnail SetSprite call looks
    /// its sprite up here. It stays null if gkstate[0] is not 0, 1 or 2.
    /// </summary>
    private tk2dSpriteCollectionData thumbnailCollection;
    /// <summary>
    /// Order matters here: the cards and the strip must be found before levelinit, which destroys,
    /// decorates and moves them.
    /// </summary>
    void Start () {
       instant=this;
       for(int i=0;i<27;i++)
       {
           // GameObject.Find returns only active objects, so an inactive or renamed card leaves a
           // null in this slot.
           levels[i]=UnityEngine.GameObject.Find("level"+i);
       }
       
       // Only the position of this object is changed by this class.
       levesobj=UnityEngine.GameObject.Find("levels");
       levelinit();
	}
	
	// Update is called once per frame
	void Update () {
        // GetKeyDown is true only on the frame the key goes down, not on every frame it is held.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
            { 
                // Escape acts like the back button and leaves through BackThems.
                BackThems();
            } 
	}
    /// <summary>
    /// Returns the last kept card index, not the number of cards, and returns 0 before levelinit
    /// has run.
    /// </summary>
    public int getLevemax()
    {
        return levelmax;
    }
    /// <summary>
    /// Chooses the build by the mode in gkstate[0]. Mode 0 loads the collection for the theme in
    /// gkstate[1] and lets initthem_model set levelmax. Modes 1 and 2 each have one fixed set, so
    /// they pin gkstate[1] to 0.
    /// </summary>
    private void levelinit()
    {
        switch (UIMidlt.myMidlt.gkstate[0])
        {
            case 0:
                
                // For theme 3 this loads "Thumbnail0_3Collection"; a missing asset gives null
                // through the as cast.
                thumbnailCollection = UnityEngine.Resources.Load("Thumbnail0_" + UIMidlt.myMidlt.gkstate[1] + "Collection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                // Frees any earlier collection that nothing refers to any more. The new one is
                // held by thumbnailCollection, so it stays loaded.
                UnityEngine.Resources.UnloadUnusedAssets();
                initthem_model();
                if (UIMidlt.myMidlt.toLatestLevel)
                {
                    // With toLatestLevel set, gkstate[2] becomes the last unlocked index: progress
                    // 5 gives 4, and progress 0 stays at 0 through Mathf.Max. This reads the same
                    // [0][theme] slot that the lock test uses.
                    UIMidlt.myMidlt.gkstate[2] = UnityEngine.Mathf.Max(UIMidlt.myMidlt.getProfile().levelProgress[0][UIMidlt.myMidlt.gkstate[1]] - 1, 0);
                }
                break;
            case 1:
                // Modes 1 and 2 each use a single fixed collection, because their profile data
                // uses only theme slot 0.
                thumbnailCollection = UnityEngine.Resources.Load("Thumbnail1_0Collection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                UnityEngine.Resources.UnloadUnusedAssets();
                // Keeps all 27 cards, indices 0..26.
                levelmax = 26;
                // The challenge data sits in theme slot 0, and LevelClickLoad indexes
                // levelProgress with gkstate[1], so it must be 0 here.
                UIMidlt.myMidlt.gkstate[1] = 0;
                initChallenge();
                if (UIMidlt.myMidlt.toLatestLevel)
                {
                    UIMidlt.myMidlt.gkstate[2] = UnityEngine.Mathf.Max(UIMidlt.myMidlt.getProfile().levelProgress[1][0] - 1, 0);
                }
                break;
            case 2:
                thumbnailCollection = UnityEngine.Resources.Load("Thumbnail2_0Collection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
                UnityEngine.Resources.UnloadUnusedAssets();
                // Keeps 20 cards, 0..19, so cards 20 to 26 are destroyed.
                levelmax = 19;
                // Same reason as in mode 1: progress and click checks read theme slot 0.
                UIMidlt.myMidlt.gkstate[1] = 0;
                initTimeModel();
                if (UIMidlt.myMidlt.toLatestLevel)
                {
                    UIMidlt.myMidlt.gkstate[2] = UnityEngine.Mathf.Max(UIMidlt.myMidlt.getProfile().levelProgress[2][0] - 1, 0);
                }
                break; 
        }
        // A gkstate[2] of 3 puts the strip at x = -2100. This line runs for every mode, including
        // an unknown one that built nothing.
        levesobj.transform.localPosition = new UnityEngine.Vector3(-700*UIMidlt.myMidlt.gkstate[2],0,0);
        UIMidlt.myMidlt.toLatestLevel = true; //需要确保每次回到选关界面，满足成就后自动跳到下一关
    }
    //限时模式没有首个hideLevel的
    private void initTimeModel()
    {

        // Dresses the time-mode cards from profile slot [2][0]. Each card gets, in order, the
        // hidden overlay or an enabled collider, then the lock, the star mark, the clear-all mark,
        // and finally its background and thumbnail.
        for (int i = 0; i < 27; i++)
        {
            // levelmax is an inclusive index, so with 19 the first card destroyed is 20. Destroy
            // is deferred to the end of the frame, but the loop does not touch the card again.
            if (i > levelmax)
            {
               UnityEngine.Object.Destroy(levels[i]);
                continue;
            }
            // When ishidegk returns false, the card gets the hidden-level overlay and its collider
            // is turned off, so it cannot be clicked. Otherwise the collider is switched back on.
            if (!UIMidlt.myMidlt.ishidegk(2, 0, i))
            {
                // This is the prefab's own component, not a clone's. The values set below are
                // written onto the prefab before the Instantiate call that follows, and they stay
                // on the prefab for the next card.
                hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                // Cards 13 and 19 show fixed pets 44 and 45 with set backgrounds instead of using
                // the index formula.
                if (i == 13)
                {
                    phl.petnub = 1; 
                    phl.setSpritePet1(petname[43]);
                    phl.SetWhichPetNUM_1(44);
                    phl.setSpritebg1("pet4");
                    phl.petbg1.name = "petbg_44";
                }
                else if (i == 19)
                {
                    phl.petnub = 1; 
                    phl.setSpritePet1(petname[44]);
                    phl.SetWhichPetNUM_1(45);
                    phl.setSpritebg1("pet3");
                    phl.petbg1.name = "petbg_45";
                }
                else
                {
                    // Default mapping: card i shows petname[i+17] as pet number i+18. Card 2 gives
                    // petname[19], pet 20 and background "pet3" from 2%6+1.
                    phl.petnub = 1;
                    phl.setSpritePet1(petname[i + 17]);
                    phl.SetWhichPetNUM_1(i + 18);
                    phl.setSpritebg1("pet" + (i % 6 + 1));                     
                    phl.petbg1.name = "petbg_" + (i + 18);//给petbg改名字了
                }
                // The clone is parented to the card and placed at its origin, so it moves with the
                // card when the strip slides.
                UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                go.transform.parent = levels[i].transform;
                go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                levels[i].collider.enabled = false;
            }
            else levels[i].collider.enabled = true;
            // Progress counts unlocked cards. With levelProgress[2][0] = 4, cards 0..3 stay open
            // and cards 4 onward get a lock.
            if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[2][0])
            {
                UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                golock.transform.parent = levels[i].transform;
                golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            }
            // Only cards with a star count above zero get a best-cross mark. As with the hidden
            // overlay, star_nub is set on the prefab before cloning.
            if (UIMidlt.myMidlt.getProfile().levelStars[2][0][i] > 0)
            { 
                Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[2][0][i];
                UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                gocross.transform.parent = levels[i].transform;
                gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
            }
            // The clear-all mark uses the same card-local offset as the star mark, so when both
            // are present they sit in one spot.
            if (UIMidlt.myMidlt.getProfile().levelObstacleClear[2][0][i])
            {
                UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                goclearall.transform.parent = levels[i].transform;
                goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
            }
            // Sets logthem for this card so the switch below can name the background. In time
            // mode, cards 0..2 are Rainforest and cards 16..19 are Swamp.
            lookthemandgk(2,i);
            string strname = string.Empty;
            switch (logthem)
            {
                case 0:
                    strname = "Rainforest"; break;
                case 1:
                    strname = "Snowfield"; break;
                case 2:
                    strname = "Volcano"; break;
                case 3:
                    strname = "Desert"; break;
                case 4:
                    strname = "Seabed"; break;
                case 5:
                    strname = "Swamp"; break;
                default:
                    break;
            }
            // FindChild looks for direct children named Background and Thumbnail. The thumbnail
            // name must exist in thumbnailCollection; card 7, for example, asks for
            // "Thumbnail2_0_7".
            levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite(strname + "Background");
            levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail2_0_" + i);
        }
        
    }
    //用来区分level所占的pice属于什么类型的id
    private void lookthemandgk(int model,int gk)
    {
        // Sorts a card index into a theme by upper bounds, checked in order, with different bounds
        // per mode. In mode 1, card 10 fails gk<4 and gk<8 and matches gk<13, giving 2. An index
        // past the last bound, or any other model, leaves logthem unchanged.
        if (model == 1)
        {
            // Mode 1 bands cover all 27 cards: 0-3, 4-7, 8-12, 13-16, 17-20, 21-26.
            if (gk < 4)
            {
                logthem = 0;
            }
            else if (gk < 8)
            {
                logthem = 1;
            }
            else if (gk < 13)
            {
                logthem = 2;
            }
            else if (gk < 17)
            {
                logthem = 3;
            }
            else if (gk < 21)
            {
                logthem = 4;
            }
            else if (gk < 27)
            {
                logthem = 5;
            }
        }
        else if (model == 2)
        {
            // Mode 2 bands are narrower and cover cards 0..19: 0-2, 3-5, 6-9, 10-11, 12-15, 16-19.
            if (gk < 3)
            {
                logthem = 0;
            }
            else if (gk < 6)
            {
                logthem = 1;
            }
            else if (gk < 10)
            {
                logthem = 2;
            }
            else if (gk < 12)
            {
                logthem = 3;
            }
            else if (gk < 16)
            {
                logthem = 4;
            }
            else if (gk < 20)
            {
                logthem = 5;
            }
        }
    }
    /// <summary>
    /// Follows the same per-card steps as initTimeModel, but reads profile slot [1][0], keeps all
    /// 27 cards and names thumbnails Thumbnail1_0_ plus the index.
    /// </summary>
    private void initChallenge()
    {
        for (int i = 0; i < 27; i++)
        {
            if (i > levelmax)
            {
                UnityEngine.Object.Destroy(levels[i]);
                continue;
            }
            if (!UIMidlt.myMidlt.ishidegk(1, 0, i))
            {
                hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                // Card 20 is the only challenge card with two pets. Every other card i shows
                // petname[i+4] as pet i+5, so card 0 shows pet 5 with background "pet1".
                if (i != 20)
                {
                    phl.petnub = 1;
                    phl.setSpritePet1(petname[i + 4]);
				    phl.SetWhichPetNUM_1(i+5);
                    phl.setSpritebg1("pet"+(i%6+1));  
                    phl.petbg1.name ="petbg_"+(i+5);//给petbg改名字了
                }
                else
                {
                    // petnub is set to 2 here, alongside a second pet, pet number and background
                    // set through the 2 variants of the setters.
                    phl.petnub = 2;
                    phl.setSpritePet1(petname[41]);
                    phl.SetWhichPetNUM_1(42);
                    phl.setSpritebg1("pet5");   
                    phl.petbg1.name ="petbg_42";//给petbg改名字了
                    phl.setSpritePet2(petname[42]);
                    phl.SetWhichPetNUM_2(43);
                    phl.setSpritebg2("pet6");
                    phl.petbg2.name = "petbg_43";//给petbg改名字了
                }
                UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                go.transform.parent = levels[i].transform;
                go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                levels[i].collider.enabled = false;
            }
            else levels[i].collider.enabled = true;
            // Same unlock rule as in time mode, checked against levelProgress[1][0].
            if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[1][0])
            {
                UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                golock.transform.parent = levels[i].transform;
                golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            }
            if (UIMidlt.myMidlt.getProfile().levelStars[1][0][i] > 0)
            { 
                Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[1][0][i];
                UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                gocross.transform.parent = levels[i].transform;
                gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
            }
            if (UIMidlt.myMidlt.getProfile().levelObstacleClear[1][0][i])
            {
                 UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                 goclearall.transform.parent = levels[i].transform;
                 goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
            }
            // Uses the mode 1 bands, so card 26, the last one kept, falls in the Swamp band.
            lookthemandgk(1,i);
            string strname=string.Empty;
            switch (logthem)
            {
                case 0:
                    strname = "Rainforest"; break;
                case 1:
                    strname = "Snowfield"; break;
                case 2:
                    strname = "Volcano"; break;
                case 3:
                    strname = "Desert"; break;
                case 4:
                    strname = "Seabed"; break;
                case 5:
                    strname = "Swamp"; break;
                default:
                    break;
            }
            levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite(strname + "Background");
            // Sprite names must match the entries of the collection loaded for mode 1.
            levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail1_0_" + i);
             }
    }
    //看看有几个宠物没有得到，剩下的就选关
    private void initthem_model()
    {
        // One block per theme in gkstate[1]. Each block sets its own levelmax, a fixed background,
        // the thumbnail prefix Thumbnail0_<theme>_ and the offset from card index to pet index. A
        // theme outside 0..5 builds nothing and leaves levelmax at 0.
        switch (UIMidlt.myMidlt.gkstate[1])
        {
            case 0:
                // Theme 0 keeps cards 0..13 and destroys 14..26.
                levelmax = 13;
                for (int i = 0; i < 27; i++)
                {
                    if (i > levelmax)
                    {
                        UnityEngine.Object.Destroy(levels[i]);
                        continue;
                    }
                    if (!UIMidlt.myMidlt.ishidegk(0, 0, i))
                    {
                        hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                        phl.petnub = 1;
                        // Pet index is i-10 and pet number i-9, so card 12 gives petname[2] and
                        // pet 3. Its background is "pet"+(12%5+1) = "pet3", because this theme
                        // cycles five backgrounds, not six.
                        phl.setSpritePet1(petname[i - 10]);
					    phl.SetWhichPetNUM_1(i-9);
                        phl.setSpritebg1("pet"+(i%5+1));
                        phl.petbg1.name = "petbg_" + (i - 9);//给petbg改名字了
                        UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                        go.transform.parent = levels[i].transform;
                        go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        levels[i].collider.enabled = false;
                    }
                    else levels[i].collider.enabled = true;
                    // Theme 0 reads unlock progress from levelProgress[0][0]. Each theme reads its
                    // own [0][theme] slot here, as LevelClickLoad does.
                    if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[0][0])
                    {
                        UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                        golock.transform.parent = levels[i].transform;
                        golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelStars[0][0][i] > 0)
                    { 
                        Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[0][0][i];
                        UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                        gocross.transform.parent = levels[i].transform;
                        gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelObstacleClear[0][0][i])
                    {
                        UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                        goclearall.transform.parent = levels[i].transform;
                        goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
                    }
                    // Mode 0 themes use one background for every card, so lookthemandgk is not
                    // called.
                    levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite("RainforestBackground");
                    levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail0_0_" + i);
                }
                break;
            case 1:
                // Theme 1 keeps cards 0..14.
                levelmax = 14;
                for (int i = 0; i < 27; i++)
                {
                    if (i > levelmax)
                    {
                        UnityEngine.Object.Destroy(levels[i]);
                        continue;
                    }
                    if (!UIMidlt.myMidlt.ishidegk(0, 1, i))
                    {
                        hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                        // Card 11 adds a second pet, 37. Its first pet still follows the i-7 rule:
                        // petname[4] and pet 5.
                        if (i != 11)
                        {
                            phl.petnub = 1;
                            phl.setSpritePet1(petname[i - 7]);
                            phl.SetWhichPetNUM_1(i - 6);
                            phl.setSpritebg1("pet"+(i%6+1)); 
                            phl.petbg1.name ="petbg_"+(i-6);//给petbg改名字了
                        }
                        else
                        {
                            phl.petnub = 2;
                            phl.setSpritePet1(petname[i - 7]);
                            phl.SetWhichPetNUM_1(i - 6);
                            phl.setSpritebg1("pet1");
                            phl.petbg1.name ="petbg_"+(i-6);//给petbg改名字了
                            phl.setSpritePet2(petname[36]);
                            phl.SetWhichPetNUM_2(37);
                            phl.setSpritebg2("pet3");
                            phl.petbg2.name = "petbg_37";//给petbg改名字了
                        }
                        UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                        go.transform.parent = levels[i].transform;
                        go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        levels[i].collider.enabled = false;
                    }
                    else levels[i].collider.enabled = true;
                    if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[0][1])
                    {
                        UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                        golock.transform.parent = levels[i].transform;
                        golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelStars[0][1][i] > 0)
                    {
                        Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[0][1][i];
                       UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                        gocross.transform.parent = levels[i].transform;
                        gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelObstacleClear[0][1][i])
                    {
                           UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                           goclearall.transform.parent = levels[i].transform;
                           goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
                    }
                    levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite("SnowfieldBackground");
                    levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail0_1_" + i);
                }
                break;
            case 2:
                // Theme 2 keeps cards 0..15.
                levelmax = 15;
                for (int i = 0; i < 27; i++)
                {
                    if (i > levelmax)
                    {
                        UnityEngine.Object.Destroy(levels[i]);
                        continue;
                    }
                    if (!UIMidlt.myMidlt.ishidegk(0, 2, i))
                    {
                        hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                        
                            // Card 12 adds pet 38. Its first pet, petname[8] with number 9, is
                            // what the i-4 rule would give anyway.
                            if (i != 12)
                            {
                                phl.petnub = 1;
                                phl.setSpritePet1(petname[i-4]);
                                phl.SetWhichPetNUM_1(i-3);
                                // Card 5 gives petname[1], pet 2, and background "pet1" since
                                // 5%5+1 = 1.
                                phl.setSpritebg1("pet"+(i%5+1));
                                phl.petbg1.name ="petbg_"+(i-3);//给petbg改名字了
                            }
                            else
                            {
                                phl.petnub = 2;
                                phl.setSpritePet1(petname[8]);
                                phl.SetWhichPetNUM_1(9);
                                phl.setSpritebg1("pet1");
                                phl.petbg1.name ="petbg_9";//给petbg改名字了
                                phl.setSpritePet2(petname[37]);
                                phl.SetWhichPetNUM_2(38);
                                phl.setSpritebg2("pet3");
                                phl.petbg2.name = "petbg_38";//给petbg改名字了
                            }
                       
                        UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                        go.transform.parent = levels[i].transform;
                        go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        levels[i].collider.enabled = false;
                    }
                    else levels[i].collider.enabled = true;
                    if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[0][2])
                    {
                        UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                        golock.transform.parent = levels[i].transform;
                        golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelStars[0][2][i] > 0)
                    {
                        Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[0][2][i];
                      UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                        gocross.transform.parent = levels[i].transform;
                        gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelObstacleClear[0][2][i])
                    {
                         UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                           goclearall.transform.parent = levels[i].transform;
                           goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
                    }
                    levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite("VolcanoBackground");
                    levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail0_2_" + i);
                }
                break;

            case 3:
                // Theme 3 keeps cards 0..14, and its pet index is i+1.
                levelmax = 14;
                for (int i = 0; i < 27; i++)
                {
                    if (i > levelmax)
                    {
                        UnityEngine.Object.Destroy(levels[i]);
                        continue;
                    }
                    if (!UIMidlt.myMidlt.ishidegk(0, 3, i))
                    {
                        hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                       
                            // Card 11 pairs petname[12], which i+1 also gives, with pet 39.
                            if (i != 11)
                            {
                                phl.petnub = 1;
                                phl.setSpritePet1(petname[i+1]);
                                phl.SetWhichPetNUM_1(i + 2);
                                phl.setSpritebg1("pet"+(i%6+1));
                                phl.petbg1.name = "petbg_" + (i + 2);//给petbg改名字了
                            }
                            else
                            {
                                phl.petnub = 2;
                                phl.setSpritePet1(petname[12]);
                                phl.SetWhichPetNUM_1(13);
                                phl.setSpritebg1("pet4");
                                phl.petbg1.name ="petbg_13";//给petbg改名字了
                                phl.setSpritePet2(petname[38]);
                                phl.SetWhichPetNUM_2(39);
                                phl.setSpritebg2("pet5");
                                phl.petbg2.name = "petbg_39";//给petbg改名字了
                            }
                       
                        UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                        go.transform.parent = levels[i].transform;
                        go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        levels[i].collider.enabled = false;
                    }
                    else levels[i].collider.enabled = true;
                    if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[0][3])
                    {
                        UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                        golock.transform.parent = levels[i].transform;
                        golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelStars[0][3][i] > 0)
                    {
                        Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[0][3][i];
                       UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                        gocross.transform.parent = levels[i].transform;
                        gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelObstacleClear[0][3][i])
                    {
                         UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                           goclearall.transform.parent = levels[i].transform;
                           goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
                    }
                    levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite("DesertBackground");
                    levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail0_3_" + i);
                }
                break;
            case 4:
                
                // Theme 4 keeps cards 0..14, uses pet index i+5, and puts a second pet, 40, on
                // card 11.
                levelmax = 14;
                for (int i = 0; i < 27; i++)
                {
                    if (i > levelmax)
                    {
                        UnityEngine.Object.Destroy(levels[i]);
                        continue;
                    }
                    if (!UIMidlt.myMidlt.ishidegk(0, 4, i))
                    {
                        hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                        if (i != 11)
                        {
                            phl.petnub = 1;
                            phl.setSpritePet1(petname[i + 5]);
                            phl.SetWhichPetNUM_1(i + 6);
                            phl.setSpritebg1("pet"+(i%6+1));
                            phl.petbg1.name ="petbg_"+(i+6);//给petbg改名字了
                        }
                        else
                        {
                            phl.petnub = 2;
                            phl.setSpritePet1(petname[16]);
                            phl.SetWhichPetNUM_1(17);
                            phl.setSpritebg1("pet4");
                            phl.petbg1.name = "petbg_17";//给petbg改名字了
                            phl.setSpritePet2(petname[39]);
                            phl.SetWhichPetNUM_2(40);
                            phl.setSpritebg2("pet3");
                            phl.petbg2.name = "petbg_40";//给petbg改名字了
                        }
                        UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                        go.transform.parent = levels[i].transform;
                        go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        levels[i].collider.enabled = false;
                    }
                    else levels[i].collider.enabled = true;
                    if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[0][4])
                    {
                        UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                        golock.transform.parent = levels[i].transform;
                        golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelStars[0][4][i] > 0)
                    {
                        Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[0][4][i];
                        UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                        gocross.transform.parent = levels[i].transform;
                        gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelObstacleClear[0][4][i])
                    {
                        UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                        goclearall.transform.parent = levels[i].transform;
                        goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
                    }
                    levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite("SeabedBackground");
                    levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail0_4_" + i);
                }
                break;
            case 5:
                // Theme 5 keeps cards 0..16, the most of any mode 0 theme.
                levelmax = 16;
                for (int i = 0; i < 27; i++)
                {
                    if (i > levelmax)
                    {
                        UnityEngine.Object.Destroy(levels[i]);
                        continue;
                    }
                    if (!UIMidlt.myMidlt.ishidegk(0, 5, i))
                    {
                        hidelevel phl = Pre_hidelevel.GetComponent<hidelevel>();
                        if (i != 12)
                        {
                            phl.petnub = 1;
                            phl.setSpritePet1(petname[i + 8]);
                            phl.SetWhichPetNUM_1(i + 9);
                            // The background cycle is shifted by one: card 0 uses "pet2" and card
                            // 5 wraps to "pet1".
                            phl.setSpritebg1("pet"+((i+1)%6+1));
                            phl.petbg1.name = "petbg_" + (i + 9);//给petbg改名字了
                        }
                        else
                        {
                            // Card 12 pairs petname[20], the i+8 value, with pet 41.
                            phl.petnub = 2;
                            phl.setSpritePet1(petname[20]);
                            phl.SetWhichPetNUM_1(21);
                            phl.setSpritebg1("pet3");
                            phl.petbg1.name = "petbg_21";//给petbg改名字了
                            phl.setSpritePet2(petname[40]);
                            phl.SetWhichPetNUM_2(41);
                            phl.setSpritebg2("pet4");
                            phl.petbg2.name = "petbg_41";//给petbg改名字了
                        }
                        UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_hidelevel);
                        go.transform.parent = levels[i].transform;
                        go.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                        levels[i].collider.enabled = false;
                    }
                    else levels[i].collider.enabled = true;
                    if (i + 1 > UIMidlt.myMidlt.getProfile().levelProgress[0][5])
                    {
                        UnityEngine.GameObject golock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_lock);
                        golock.transform.parent = levels[i].transform;
                        golock.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelStars[0][5][i] > 0)
                    {
                        Pre_bestcross.GetComponent<bestcrosscontral>().star_nub = UIMidlt.myMidlt.getProfile().levelStars[0][5][i];
                        UnityEngine.GameObject gocross = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_bestcross);
                        gocross.transform.parent = levels[i].transform;
                        gocross.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f);
                    }
                    if (UIMidlt.myMidlt.getProfile().levelObstacleClear[0][5][i])
                    {
                         UnityEngine.GameObject goclearall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Pre_clearall);
                           goclearall.transform.parent = levels[i].transform;
                           goclearall.transform.localPosition = new UnityEngine.Vector3(40, -150, -0.6f); 
                    }
                    levels[i].transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite("SwampBackground");
                    levels[i].transform.FindChild("Thumbnail").GetComponent<tk2dSprite>().SetSprite(thumbnailCollection, "Thumbnail0_5_" + i);
                }
                break;
            default:
                break;
         }

    }
    /// <summary>
    /// Resets the scroll index so the next visit starts at card 0 unless toLatestLevel moves it,
    /// then leaves the screen. Mode 0 goes back through the LoadThems coroutine, modes 1 and 2 go
    /// home, and any other mode only destroys this screen.
    /// </summary>
    public void BackThems()
    {
        UIMidlt.myMidlt.gkstate[2] = 0;
        // Destroy takes effect at the end of the frame, so the switch below still runs.
        UnityEngine.Object.Destroy(gameObject);
        switch (UIMidlt.myMidlt.gkstate[0])
        {

            case 0:

                // The coroutine is started by name on UIMidlt, so it belongs to that object and
                // not to this one, which is being destroyed.
                UIMidlt.myMidlt.StartCoroutine("LoadThems");
                break;
            case 1:

                UIMidlt.myMidlt.LoadHome();
                break;
            case 2:

                UIMidlt.myMidlt.LoadHome();
                break;
            default:
                break;
        }
        
    }
    public void LoadBattle()
    {
        // Same pattern as BackThems: the battle coroutine is started on UIMidlt after this screen
        // is marked for destruction.
        UnityEngine.Object.Destroy(gameObject);
        UIMidlt.myMidlt.StartCoroutine("LoadBattle");
    }
    public void LoadHelp()
    {
        // Destroys this screen and asks UIMidlt for the help screen.
        UnityEngine.Object.Destroy(gameObject);
        UIMidlt.myMidlt.LoadHelp();
    }
    public void LoadCult(int page)
    {
        // page is passed on to UIMidlt.LoadCult unchanged.
        UnityEngine.Object.Destroy(gameObject);
        UIMidlt.myMidlt.LoadCult(page);
    }
    public void LevelClickLoad(string cardName)
    {
        // Takes the text after the last 'l' in the card name, so "level12" gives 12. A name with
        // no 'l' gives -1 plus 1, so the whole name is parsed, and a non-numeric result makes
        // Convert.ToInt32 throw.
        int cardIndex = System.Convert.ToInt32(cardName.Substring(cardName.LastIndexOf("l") + 1));
        // Only a click on the card already at gkstate[2] counts; clicks on any other card do
        // nothing here.
        if (cardIndex == UIMidlt.myMidlt.gkstate[2])
        {
            // The card is unlocked when its index is below the progress for the current mode and
            // theme: with progress 3, card 2 loads and card 3 does not. This depends on gkstate[1]
            // being 0 in modes 1 and 2, as levelinit sets it.
            if (UIMidlt.myMidlt.gkstate[2] < UIMidlt.myMidlt.getProfile().levelProgress[UIMidlt.myMidlt.gkstate[0]][UIMidlt.myMidlt.gkstate[1]])
            {
                LoadBattle();
            }
        }
    }
    public void release()
    {
        // Drops all four prefab references. Any card setup that runs afterwards would pass null to
        // Instantiate, which throws.
        Pre_lock = null;
        Pre_clearall = null;
        Pre_bestcross = null;
        Pre_hidelevel = null;
    }
    //加载商店
    public void showshop()
    {
        // Like the other exits, destroys this screen first and then asks UIMidlt to load the shop.
        UnityEngine.Object.Destroy(gameObject);
        UIMidlt.myMidlt.LoadShop();
    }
}
