/// <summary>
/// Holds the game's shared constants: screen and map sizes, timings, prices and item counts, plus
/// the integer and string codes for modes, stages, grid cells, buffs, pool keys and saved profile
/// keys. Being const, each value is compiled into the code that reads it, so changing one needs a
/// rebuild of every user.
/// </summary>
public class Constant
{
	/// <summary>
	/// Equals Map_Size_X times Grid_Padding, 12 × 128.
	/// </summary>
	public const float Screen_Size_X = 1536f;

	/// <summary>
	/// Equals 8 × Grid_Padding, one 128 row more than Map_Size_Y's seven rows fill (896).
	/// </summary>
	public const float Screen_Size_Y = 1024f;

	public const float Grid_Padding = 128f;

	public const int Map_Size_X = 12;

	public const int Map_Size_Y = 7;

	public const float Max_Level = 3f;

	public const int Life_Number = 10;

	public const int Boss_Delay = 190;

	public const float Boss_Float_Speed = 0.4f;

	/// <summary>
	/// The Boss_Move_Status values 0 to 3 are separate codes, so a new status needs a number not
	/// yet taken.
	/// </summary>
	public const int Boss_Move_Status_Stay = 0;

	public const int Boss_Move_Status_Enter = 1;

	public const int Boss_Move_Status_Cycling = 2;

	public const int Boss_Move_Status_Escape = 3;

	/// <summary>
	/// Same value as Screen_Size_X.
	/// </summary>
	public const float Boss_Enter_Exit_Distance = 1536f;

	public const int Boss_Cycle = 1250;

	public const float Boss_Cycle_Distance = 100f;

	public const int Boss_Reward_Challenge_Time = 5;

	public const int Wave_Over_Delay = 300;

	public const int Bomb_Delay = 60;

	public const int Minute_Wave_Interval = 625;

	public const int Incubate_Interval = 35;

	public const int Attack_Base_Interval = 625;

	public const int Attack_Delay = 12;

	public const int Blast_Delay = 4;

	public const int Poison_Interval = 25;

	public const int Tower_Limit = 10;

	public const float Tower_Sell_Discount = 0.5f;

	/// <summary>
	/// Chances as fractions: 0.005 is one in 200, and the 0.01 values are one in 100.
	/// </summary>
	public const float Item_Probability_Golden_Rabbit = 0.005f;

	public const float Item_Probability_Golden_Rabbit_Boss = 0.01f;

	public const float Item_Probability_Milk = 0.01f;

	public const float Item_Probability_Bread = 0.01f;

	public const float Item_Margin = 30f;

	public const float Item_Move_Speed_Max = 10f;

	public const float Item_Move_Speed_Reduction = 0.1f;

	public const float Item_Move_Rotation_Max = 0.5f;

	public const int Obstacle_Base_Compensation = 50;

	/// <summary>
	/// Base_Fly_Speed is five times this value (0.32 × 5 = 1.6).
	/// </summary>
	public const float Base_Walk_Speed = 0.32f;

	public const float Base_Fly_Speed = 1.6f;

	public const float Road_Texture_Offset = -20f;

	public const float Rabbit_Texture_Offset = 30f;

	/// <summary>
	/// Head and foot offsets are equal and opposite, +50 and -50.
	/// </summary>
	public const float Buff_Position_Head_Offset = 50f;

	public const float Buff_Position_Foot_Offset = -50f;

	public const float Lair_Portal_Scale = 0.8f;

	public const float Effect_Sector_Distance = 150f;

	public const int HP_Bar_Display_Delay = 250;

	/// <summary>
	/// Bar offsets rise with enemy rank: 60 for normal, 100 for elite, 250 for boss.
	/// </summary>
	public const float HP_Bar_Offset = 60f;

	public const float Elite_HP_Bar_Offset = 100f;

	public const float Boss_HP_Bar_Offset = 250f;

	/// <summary>
	/// The Invalid, Clear and Last fade-out delays are all 40, while Pick_Up_Fade_Out_Delay is 30.
	/// </summary>
	public const int Invalid_Fade_Out_Delay = 40;

	public const int Clear_Display_Delay = 150;

	public const int Clear_Fade_Out_Delay = 40;

	public const int Last_Display_Delay = 150;

	public const int Last_Fade_Out_Delay = 40;

	public const float Pick_Up_Speed = 1f;

	public const int Pick_Up_Destroy_Delay = 50;

	public const int Pick_Up_Fade_Out_Delay = 30;

	public const float Lock_On_Indicator_Offset = 90f;

	/// <summary>
	/// Bosses use a larger X offset (300 against 200) with the same Y offset of 200.
	/// </summary>
	public const float Speak_Offset_X = 200f;

	public const float Speak_Offset_Y = 200f;

	public const float Boss_Speak_Offset_X = 300f;

	public const float Boss_Speak_Offset_Y = 200f;

	public const float Speak_Bubble_Offset_Y = -40f;

	public const int Rabbit_Speak_Delay = 250;

	public const int Speak_Delay = 250;

	public const int Skill_Max_Number = 99;

	/// <summary>
	/// Freeze, Shackles and Super each pair a duration, a value and an effect name; Shackles lasts
	/// twice as long as Freeze (800 against 400), and Freeze's value is twice the others' (100
	/// against 50).
	/// </summary>
	public const int Freeze_Duration = 400;

	public const int Freeze_Value = 100;

	public const string Freeze_Effect = "Frost";

	public const int Shackles_Duration = 800;

	public const int Shackles_Value = 50;

	public const string Shackles_Effect = "MudSlow";

	public const int Super_Duration = 600;

	public const int Super_Value = 50;

	public const string Super_Effect = "Super";

	public const int Game_Clear_Pick_Delay = 350;

	public const int Victory_Star_Time = 30;

	public const int Victory_Star_Time_Adjustment = 20;

	public const string Underline = "_";

	public const int Tower_Unlock_Price = 300;

	public const int Skill_Unlock_Price = 4;

	public const int Thunder_Buy_Price = 20;

	public const int Landmine_Buy_Price = 10;

	public const int Freeze_Buy_Price = 15;

	public const int Shackles_Buy_Price = 15;

	public const int Super_Buy_Price = 15;

	/// <summary>
	/// Unlock numbers range from 1 for Thunder to 3 for Landmine.
	/// </summary>
	public const int Thunder_Unlock_Number = 1;

	public const int Landmine_Unlock_Number = 3;

	public const int Freeze_Unlock_Number = 2;

	public const int Shackles_Unlock_Number = 2;

	public const int Super_Unlock_Number = 2;

	/// <summary>
	/// Daily_Buy_Price pairs by name with four item quantities, from 1000 golden rabbits down to 8
	/// keys.
	/// </summary>
	public const int Daily_Buy_Price = 15;

	public const int Daily_Buy_Golden_Rabbit_Number = 1000;

	public const int Daily_Buy_Bread_Number = 100;

	public const int Daily_Buy_Milk_Number = 100;

	public const int Daily_Buy_Key_Number = 8;

	/// <summary>
	/// Skill_Buy_Price pairs by name with five quantities, from 5 for Thunder to 20 for Landmine.
	/// </summary>
	public const int Skill_Buy_Price = 6;

	public const int Skill_Buy_Thunder_Number = 5;

	public const int Skill_Buy_Landmine_Number = 20;

	public const int Skill_Buy_Freeze_Number = 10;

	public const int Skill_Buy_Shackles_Number = 10;

	public const int Skill_Buy_Super_Number = 10;

	/// <summary>
	/// Mode unlock amounts are exactly twice the stage unlock amounts for bread, milk and keys (50
	/// against 25, 50 against 25, 4 against 2).
	/// </summary>
	public const int Mode_Unlock_Golden_Rabbit = 200;

	public const int Mode_Unlock_Bread_Number = 50;

	public const int Mode_Unlock_Milk_Number = 50;

	public const int Mode_Unlock_Key_Number = 4;

	public const int Stage_Unlock_Bread_Number = 25;

	public const int Stage_Unlock_Milk_Number = 25;

	public const int Stage_Unlock_Key_Number = 2;

	/// <summary>
	/// Bread and milk both come 10 for a price of 10; a key costs 50 for one.
	/// </summary>
	public const int Bread_Buy_Price = 10;

	public const int Bread_Buy_Number = 10;

	public const int Milk_Buy_Price = 10;

	public const int Milk_Buy_Number = 10;

	public const int Key_Buy_Price = 50;

	public const int Key_Buy_Number = 1;

	/// <summary>
	/// Package1 costs about 2.2 times Package0 (1288 against 588) yet gives 2.5 times the bread and
	/// milk and twice the keys.
	/// </summary>
	public const int Package0_Buy_Price = 588;

	public const int Package0_Buy_Bread_Number = 200;

	public const int Package0_Buy_Milk_Number = 200;

	public const int Package0_Buy_Key_Number = 5;

	public const int Package1_Buy_Price = 1288;

	public const int Package1_Buy_Bread_Number = 500;

	public const int Package1_Buy_Milk_Number = 500;

	public const int Package1_Buy_Key_Number = 10;

	/// <summary>
	/// Golden rabbit amounts roughly double from tier to tier; Extra is exactly twice Large (360
	/// against 180).
	/// </summary>
	public const int Golden_Rabbit_Small_Number = 40;

	public const int Golden_Rabbit_Middle_Number = 85;

	public const int Golden_Rabbit_Large_Number = 180;

	public const int Golden_Rabbit_Extra_Number = 360;

	/// <summary>
	/// Rabbit speak types are codes 0 to 4.
	/// </summary>
	public const int Rabbit_Speak_Type_Incubate = 0;

	public const int Rabbit_Speak_Type_Escape = 1;

	public const int Rabbit_Speak_Type_Escape_Skill = 2;

	public const int Rabbit_Speak_Type_Wave_Over = 3;

	public const int Rabbit_Speak_Type_Skill = 4;

	/// <summary>
	/// Both expanded positions are smaller than the retracted 1200, and the failed one is 20 less
	/// than the successful one (950 against 970).
	/// </summary>
	public const float Upload_Bar_Retract_Position = 1200f;

	public const float Upload_Bar_Expand_Position_Success = 970f;

	public const float Upload_Bar_Expand_Position_Failed = 950f;

	public const int Upload_Bar_Delay = 300;

	public const float Upload_Bar_Expand_Speed = 2f;

	public const int Required_Full_Star_Challange = 40;

	public const int Required_Full_Star_Minute = 70;

	/// <summary>
	/// Mode codes 0 to 2 pair by name with the Game_Mode_String_* keys and the Game_Mode_Text_*
	/// Chinese labels, so a new mode needs an entry in all three sets.
	/// </summary>
	public const int Game_Mode_Theme = 0;

	public const int Game_Mode_Challenge = 1;

	public const int Game_Mode_Minute = 2;

	public const string Game_Mode_String_Theme = "Theme";

	public const string Game_Mode_String_Challenge = "Challenge";

	public const string Game_Mode_String_Minute = "Minute";

	/// <summary>
	/// Stage keys pair by name with the Stage_Text_* Chinese labels below.
	/// </summary>
	public const string Stage_Rainforest = "Rainforest";

	public const string Stage_Snowfield = "Snowfield";

	public const string Stage_Volcano = "Volcano";

	public const string Stage_Desert = "Desert";

	public const string Stage_Seabed = "Seabed";

	public const string Stage_Swamp = "Swamp";

	public const string Game_Mode_Text_Theme = "主题模式";

	public const string Game_Mode_Text_Challenge = "挑战模式";

	public const string Game_Mode_Text_Minute = "时间模式";

	public const string Stage_Text_Rainforest = "雨林";

	public const string Stage_Text_Snowfield = "雪原";

	public const string Stage_Text_Volcano = "火山";

	public const string Stage_Text_Desert = "沙漠";

	public const string Stage_Text_Seabed = "海底";

	public const string Stage_Text_Swamp = "沼泽";

	/// <summary>
	/// Object name strings; Landmine and PickUp reappear with the same text as Profile_Key_Landmine
	/// and Game_Object_Pool_Key_Pick_Up.
	/// </summary>
	public const string Tower = "Tower";

	public const string Start_Point = "StartPoint";

	public const string Background = "Background";

	public const string Portal = "Portal";

	public const string Rabbit = "Rabbit";

	public const string Landmine = "Landmine";

	public const string Road = "Road";

	public const string Road_End = "RoadEnd";

	public const string Road_straight = "RoadStraight";

	public const string Road_Corner = "RoadCorner";

	public const string Road_Fork = "RoadFork";

	public const string Road_Cross = "RoadCross";

	public const string Pick_Up = "PickUp";

	public const string Level_Mark = "LevelMark";

	public const string Thumbnail = "Thumbnail";

	/// <summary>
	/// Direction codes 0 to 3 run left, right, down, up, which is not a clockwise order.
	/// </summary>
	public const int Direction_Left = 0;

	public const int Direction_Right = 1;

	public const int Direction_Down = 2;

	public const int Direction_Up = 3;

	/// <summary>
	/// Grid cell type codes 0 to 6, with 0 meaning an empty cell.
	/// </summary>
	public const int Grid_Type_Empty = 0;

	public const int Grid_Type_Tower = 1;

	public const int Grid_Type_Obstacle = 2;

	public const int Grid_Type_Rabbit = 3;

	public const int Grid_Type_Start_Point = 4;

	public const int Grid_Type_Portal = 5;

	public const int Grid_Type_Landmine = 6;

	/// <summary>
	/// Buff codes 3, 4, 6 and 7 carry the same numbers as Buff.BuffType's ATTACK, HASTE, SPEED and
	/// SHOCK, so changing either set means checking the other.
	/// </summary>
	public const int Buff_Type_None = 0;

	public const int Buff_Type_Speed = 1;

	public const int Buff_Type_Poison = 2;

	public const int Buff_Type_Attack_Damage = 3;

	public const int Buff_Type_Attack_Speed = 4;

	public const int Buff_Type_Add_Gold = 5;

	public const int Buff_Type_Speed_Extend = 6;

	public const int Buff_Type_Attack_Damage_Extend = 7;

	public const int Buff_Type_Attack_Speed_Extend = 8;

	/// <summary>
	/// Buff position codes 0 to 3 for body, head and two foot spots.
	/// </summary>
	public const int Buff_Position_Body = 0;

	public const int Buff_Position_Head = 1;

	public const int Buff_Position_Foot_Front = 2;

	public const int Buff_Position_Foot_Back = 3;

	/// <summary>
	/// Item_Type_Time shares "Clock" with Effect_Name_Clock, and the golden rabbit, bread, milk and
	/// key strings match their Profile_Key_* twins.
	/// </summary>
	public const string Item_Type_Gold = "PickUpGold";

	public const string Item_Type_Time = "Clock";

	public const string Item_Type_Golden_Rabbit = "GoldenRabbit";

	public const string Item_Type_Bread = "Bread";

	public const string Item_Type_Milk = "Milk";

	public const string Item_Type_Key = "Key";

	/// <summary>
	/// Area names match the words in the Round, Sector, Cross, Elongated and Segment Trigger
	/// classes.
	/// </summary>
	public const string Attack_Area_Type_Round = "Round";

	public const string Attack_Area_Type_Sector = "Sector";

	public const string Attack_Area_Type_Cross = "Cross";

	public const string Attack_Area_Type_Elongated = "Elongated";

	public const string Attack_Area_Type_Segment = "Segment";

	/// <summary>
	/// Data names given without a file extension.
	/// </summary>
	public const string Xml_File_Tower = "TowerData";

	public const string Xml_File_Bullet = "BulletData";

	public const string Xml_File_Enemy = "EnemyData";

	public const string Xml_File_Enemy_Combo = "EnemyComboData";

	public const string Xml_File_Obstacle = "ObstacleData";

	public const string Xml_File_Map = "MapData";

	public const string Effect_Name_Appear_Smoke = "AppearSmoke";

	public const string Effect_Name_Escape_Smoke = "EscapeSmoke";

	public const string Effect_Name_Bomb = "Bomb";

	public const string Effect_Name_Clock = "Clock";

	public const string Effect_Name_Bomb_Explosion = "BombExplosion";

	public const string Effect_Name_Landmine_Explosion = "LandmineExplosion";

	/// <summary>
	/// UI action codes 0 to 2, with 0 meaning no action.
	/// </summary>
	public const int UI_Action_Status_None = 0;

	public const int UI_Action_Status_Build = 1;

	public const int UI_Action_Status_Upgrade = 2;

	public const string Profile_Key_Level_Progress = "LevelProgress";

	public const string Profile_Key_Level_Star = "LevelStar";

	public const string Profile_Key_Level_Obstacle_Clear = "LevelObstacleClear";

	public const string Profile_Key_Level_Best_Result = "LevelBestResult";

	public const string Profile_Key_Highscore = "Highscore";

	public const string Profile_Key_Boss_Conquer = "BossConquer";

	public const string Profile_Key_Boss_Challenge_Counter = "BossChallengeCounter";

	public const string Profile_Key_Golden_Rabbit = "GoldenRabbit";

	public const string Profile_Key_Key = "Key";

	public const string Profile_Key_Bread = "Bread";

	public const string Profile_Key_Milk = "Milk";

	/// <summary>
	/// The skill keys reuse the skill names Landmine, Thunder, Freeze, Shackles and Super.
	/// </summary>
	public const string Profile_Key_Landmine = "Landmine";

	public const string Profile_Key_Thunder = "Thunder";

	public const string Profile_Key_Freeze = "Freeze";

	public const string Profile_Key_Shackles = "Shackles";

	public const string Profile_Key_Super = "Super";

	public const string Profile_Key_Tower_Lock = "TowerLock";

	public const string Profile_Key_Skill_Lock = "SkillLock";

	public const string Profile_Key_Feed_Data = "FeedData";

	/// <summary>
	/// The music flags and values come in pairs, one for background music and one for other music.
	/// </summary>
	public const string Profile_Key_BG_Music_Flag = "BGMusicFlag";

	public const string Profile_Key_Music_Flag = "MusicFlag";

	public const string Profile_Key_BG_Music_Value = "BGMusicValue";

	public const string Profile_Key_Music_Value = "MusicValue";

	/// <summary>
	/// Highscore type codes 0 to 2, with 0 meaning none.
	/// </summary>
	public const int Highscore_Type_None = 0;

	public const int Highscore_Type_Score = 1;

	public const int Highscore_Type_Time = 2;

	/// <summary>
	/// Game_Object_Pool_Key_Effect holds the same "Effect" text that Buff passes to GameObjectPool
	/// as a literal, so changing it here alone makes the two differ.
	/// </summary>
	public const string Game_Object_Pool_Key_Game_Entity = "GameEntity";

	public const string Game_Object_Pool_Key_HP_Bar = "HPBar";

	public const string Game_Object_Pool_Key_Lock_On_Button = "LockOnButton";

	public const string Game_Object_Pool_Key_Item = "Item";

	public const string Game_Object_Pool_Key_Pick_Up = "PickUp";

	public const string Game_Object_Pool_Key_Effect = "Effect";

	public const string Game_Object_Pool_Key_Number_Shower_Number = "NumberShowerNumber";

	/// <summary>
	/// Angles in degrees: ElongatedTrigger and SectorTrigger use One_Round to wrap headings, and
	/// ElongatedTrigger uses the other three to pick a quadrant.
	/// </summary>
	public const float Quarter_Round = 90f;

	public const float Half_Round = 180f;

	public const float Three_Quarters_Round = 270f;

	public const float One_Round = 360f;

	public const float One_Percent = 0.01f;
}
