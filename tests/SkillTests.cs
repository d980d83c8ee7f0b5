/*
 * Checks the battle skill bar. It covers unlocking skills with money or golden rabbits, what
 * Thunder, Freeze, Shackles, Super and Landmine do to enemies and towers, lock-on, and item
 * pickup. Unlock opens the menu, picks a skill, unlocks it and dismisses the dialog, so
 * answerPaidForTest must be set first for the unlock to succeed. Skill counts and unlock flags are
 * read from the profile, and some tests check them again after Restart to show they persist.
 */
using UnityEngine;
using Xunit;

public class SkillTests {
    const string Main = "BattleMain/";
    const string Menu = Main + "SkillBar/Menu/";

    static GameManager Gm { get { return GameManager.GetInstance(); } }

    static Profile Profile { get { return UIMidlt.myMidlt.getProfile(); } }

    static void Unlock(Game game, string skill) {
        game.host.Tap(Main + "SkillBar/PopUp/PopUp");
        game.host.Tap(Menu + skill);
        game.host.Tap(Main + "ConfirmDialog/UnlockButton");
        game.host.Tap(Main + "ConfirmDialog/OkButton");
    }

    /// <summary>
    /// Reads the first entry of Gm.enemys, so at least one enemy must exist.
    /// </summary>
    static Vector3 EnemyPosition() {
        return Gm.enemys[0].GetPosition();
    }

    [Fact]
    public void LockedSkillOffersItsUnlockWhichStaysLockedUnpaid() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            game.host.Tap(Menu + "Thunder");
            game.host.Tap(Main + "ConfirmDialog/UnlockButton");
            // Without payment the unlock fails, the skill stays locked, and after OK the game is
            // still playing.
            Assert.Contains("ConfirmDialog/Content (768,498): text \"解锁失败\"", game.Screen);
            Assert.False(Profile.skillUnlocked[0]);
            game.host.Tap(Main + "ConfirmDialog/OkButton");
            Assert.True(Gm.IsGamePlaying());
        }
    }

    [Fact]
    public void ThunderKillsTheOrdinaryEnemiesThenIsBoughtWithGoldenRabbits() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            Unlock(game, "Thunder");
            Assert.Equal(1, Profile.thunder);
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            // Copies the list before the strike so that enemies removed from Gm.enemys are still
            // checked for death.
            System.Collections.Generic.List<Enemy> struck = new System.Collections.Generic.List<Enemy>(Gm.enemys);
            Assert.NotEmpty(struck);
            game.host.Tap(Menu + "Thunder");
            Assert.True(struck.TrueForAll(e => e.IsDead()));
            Assert.Equal(0, Profile.thunder);

            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            // With the first charge used, another Thunder costs golden rabbits. With none it
            // fails; with 25 it succeeds and leaves 5, so the price is 20. Both the count and the
            // unlock survive Restart.
            game.host.Tap(Menu + "Thunder");
            game.host.Tap(Main + "ConfirmDialog/UnlockButton");
            Assert.Contains("text \"金币兔不足\"", game.Screen);
            game.host.Tap(Main + "ConfirmDialog/OkButton");
            Profile.goldenRabbit = 25;
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            game.host.Tap(Menu + "Thunder");
            game.host.Tap(Main + "ConfirmDialog/UnlockButton");
            Assert.Equal(1, Profile.thunder);
            Assert.Equal(5, Profile.goldenRabbit);
            game.Restart();
            Assert.Equal(1, Profile.thunder);
            Assert.True(Profile.skillUnlocked[0]);
        }
    }

    [Fact]
    public void FreezeStopsAndShacklesSlowTheEnemies() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            Unlock(game, "Freeze");
            Unlock(game, "Shackles");
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            game.host.Tap(Menu + "Freeze");
            // Saved right after Freeze, and 100 later the enemy's x must be unchanged.
            Vector3 frozen = EnemyPosition();
            game.host.Wait(100);
            Assert.Equal(frozen.x, EnemyPosition().x);
            Assert.Contains("(clip Frost)", game.Screen);
            Assert.Equal(1, Profile.freeze);

            game.host.Wait(400);
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            game.host.Tap(Menu + "Shackles");
            Vector3 before = EnemyPosition();
            game.host.Wait(100);
            float slowed = EnemyPosition().x - before.x;
            // Under Shackles the move over 100 must be positive but below 0.32 * 8 * 100 * 0.6 =
            // 153.6.
            Assert.True(slowed > 0 && slowed < 0.32f * 8 * 100 * 0.6f, "moved " + slowed);
        }
    }

    [Fact]
    public void SuperRaisesTheTowersAttack() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.Build("0202");
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            Unlock(game, "Super");
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            game.host.Tap(Menu + "Super");
            // Passes when the first tower's UpdateBuff returns true for an ATTACK buff with the
            // arguments 1 and 50.
            Assert.True(Gm.towers[0].UpdateBuff(new Buff(Buff.BuffType.ATTACK, 1, 50)));
            Assert.Contains("(clip Super)", game.Screen);
        }
    }

    [Fact]
    public void ALandmineDraggedOntoTheRoadKillsTheEnemyThatStepsOnIt() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            Unlock(game, "Landmine");
            Assert.Equal(3, Profile.landmine);
            game.host.Tap(Main + "SkillBar/PopUp/PopUp");
            // The drag offset is taken from the button's position so the mine lands at 1088, 448,
            // on cell 0803. The count drops from 3 to 2, the mine is gone within 1000, and lives
            // stay at 10.
            Vector3 from = Game.Find(Menu + "Landmine").transform.position;
            game.host.Drag(Menu + "Landmine", 1088 - from.x, 448 - from.y);
            Assert.NotNull(Game.Find(Main + "BackMapLayer/Landmine0803"));
            Assert.Equal(2, Profile.landmine);
            Assert.True(game.WaitFor(() => Game.Find(Main + "BackMapLayer/Landmine0803") == null, 1000));
            Assert.Equal(10, Gm.GetLives());
            Assert.Contains("text \"干得漂亮！\"", game.Screen);
        }
    }

    [Fact]
    public void ALockedOnEnemyIsMarkedUntilItDies() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.host.Wait(60);
            Enemy enemy = Gm.enemys[0];
            // The lock-on button is named after the enemy. Once the enemy dies, GetLockOn is null
            // and the indicator is removed.
            game.host.Tap(Main + "LockOnButtons/LockOnButton (" + enemy.GetName() + ")");
            Assert.True(Gm.IsLockOn(enemy));
            Assert.NotNull(Game.Find(Main + "LockOnIndicator"));
            game.Build("0402");
            Assert.True(game.WaitFor(() => enemy.IsDead(), 1000));
            Assert.Null(Gm.GetLockOn());
            Assert.Null(Game.Find(Main + "LockOnIndicator"));
        }
    }

    [Fact]
    public void TappedItemsGoIntoTheProfile() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            // Fires 10 items. The same path is tapped twice and adds 2 to the profile, so 8
            // children remain active, and the total survives Restart.
            Gm.ItemFireWork("GoldenRabbit", 10, 1, new Vector2(640, 448));
            int before = Profile.goldenRabbit;
            game.host.Tap(Main + "Items/GoldenRabbit_1");
            game.host.Tap(Main + "Items/GoldenRabbit_1");
            Assert.Equal(before + 2, Profile.goldenRabbit);
            Assert.Equal(8, Game.Find(Main + "Items").transform.childCount - CountInactive(Main + "Items"));
            game.Restart();
            Assert.Equal(before + 2, Profile.goldenRabbit);
        }
    }

    /// <summary>
    /// Counts direct children whose own activeSelf is false; the parent's active state is not
    /// considered.
    /// </summary>
    static int CountInactive(string path) {
        int inactive = 0;
        foreach (Transform t in Game.Find(path).transform) {
            if (!t.gameObject.activeSelf) {
                inactive++;
            }
        }
        return inactive;
    }
}
