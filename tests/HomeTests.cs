/*
 * Tests the home screen: sound settings and their saved values, the back-key quit dialog, the gift
 * pack purchase both unpaid and paid, and the button sound. Purchases go through
 * UnityPlayerActivity. Each Game sets answerPaidForTest to false, and a test sets it to true to
 * get a paid answer. Restart checks what was saved. The Audio helper finds a child of Audios and
 * returns its AudioSource.
 */
using UnityEngine;
using Xunit;

public class HomeTests {
    const string Home = "homeUI(Clone)/";

    static Profile Profile { get { return UIMidlt.myMidlt.getProfile(); } }

    static AudioSource Audio(string child) {
        return GameObject.Find("Audios/" + child).GetComponent<AudioSource>();
    }

    [Fact]
    public void SettingsSwitchAndSliderApplyAndComeBackOnTheNextStart() {
        using (Game game = new Game()) {
            game.host.Tap(Home + "Libao(Clone)/Close");
            game.host.Tap(Home + "Settings");
            Assert.NotNull(Game.Find(Home + "Setting/Panel"));
            // Turning Music off mutes Sound and clears musicflag. BGMusic mutes Background.
            game.host.Tap(Home + "Setting/Music");
            game.host.Tap(Home + "Setting/BGMusic");
            // The thumb starts at 690, full volume. Moving it −150 puts it at 540, and (540 − 390)
            // / 300 gives 0.5.
            game.host.Drag(Home + "Setting/BGMusicVolume/Thumb", -150, 0);
            Assert.Contains(Home + "Setting/BGMusicVolume/Thumb (540,280)", game.Screen);
            Assert.False(Profile.musicflag);
            Assert.True(Audio("Sound").mute);
            Assert.True(Audio("Background").mute);
            Assert.Equal(0.5f, Audio("Background").volume, 3);
            Assert.NotNull(Game.Find(Home + "Setting/Music/Off"));
            game.host.Tap(Home + "Setting/Close");
            Assert.Null(Game.Find(Home + "Setting"));

            // After the restart both flags, the mute and the 0.5 volume come back. The untouched
            // music thumb still stands at 690.
            game.Restart();
            Assert.False(Profile.musicflag);
            Assert.False(Profile.bgmusicflag);
            Assert.True(Audio("Background").mute);
            Assert.Equal(0.5f, Audio("Background").volume, 3);
            game.host.Tap(Home + "Libao(Clone)/Close");
            game.host.Tap(Home + "Settings");
            Assert.NotNull(Game.Find(Home + "Setting/BGMusic/Off"));
            // The bar runs from x 390 (0) to 690 (1): each thumb stands at its saved volume.
            Assert.Contains(Home + "Setting/BGMusicVolume/Thumb (540,280)", game.Screen);
            Assert.Contains(Home + "Setting/MusicVolume/Thumb (690,400)", game.Screen);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void BackKeyOpensTheQuitDialogWhichCancelsOrQuits() {
        using (Game game = new Game()) {
            // On a fresh start the back key closes the gift pack and opens the quit confirmation.
            game.host.Key("Escape");
            Assert.Null(Game.Find(Home + "Libao(Clone)"));
            game.host.Tap(Home + "QuitConfirm/Cancel");
            Assert.Null(Game.Find(Home + "QuitConfirm"));
            // Cancel only closes the dialog. Quit sets Application.hasQuit.
            Assert.False(Application.hasQuit);
            game.host.Key("Escape");
            game.host.Tap(Home + "QuitConfirm/Quit");
            Assert.True(Application.hasQuit);
        }
    }

    [Fact]
    public void GiftPackUnpaidGrantsNothing() {
        using (Game game = new Game()) {
            int rabbits = Profile.goldenRabbit;
            // An unpaid Buy adds no golden rabbits. The last pay request recorded has price "15".
            game.host.Tap(Home + "Libao(Clone)/Buy");
            Assert.Contains("text \"购买失败\"", game.Screen);
            Assert.Equal(rabbits, Profile.goldenRabbit);
            Assert.Equal("15", com.unity3d.player.UnityPlayerActivity.payRequests[com.unity3d.player.UnityPlayerActivity.payRequests.Count - 1].price);
            game.host.Tap(Home + "PayResult(Clone)/Close");
            Assert.Null(Game.Find(Home + "PayResult(Clone)"));
        }
    }

    [Fact]
    public void PaidGiftPackGrantsAreSavedAndABoughtModeLosesItsLock() {
        using (Game game = new Game()) {
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            game.host.Tap(Home + "Libao(Clone)/Buy");
            Assert.Contains("text \"购买成功！\"", game.Screen);
            // A paid gift pack gives 1000 golden rabbits. Minute mode is still locked after it.
            Assert.Equal(1000, Profile.goldenRabbit);
            game.host.Tap(Home + "PayResult(Clone)/Close");

            Assert.NotNull(Game.Find(Home + "Minute/Lock"));
            // Tapping the locked Minute button opens the gift pack on Title2, and buying that
            // removes only Minute's lock.
            game.host.Tap(Home + "Minute");
            Assert.Contains(Home + "Libao(Clone)/Title2 ", game.Screen);
            game.host.Tap(Home + "Libao(Clone)/Buy");
            Assert.Null(Game.Find(Home + "Minute/Lock"));
            Assert.NotNull(Game.Find(Home + "Challenge/Lock"));

            game.Restart();
            // After the restart, 1000 + 200 = 1200 rabbits were saved, and Minute (mode 2)
            // progress starts at 1.
            Assert.Equal(1200, Profile.goldenRabbit);
            Assert.Equal(1, Profile.levelProgress[2][0]);
        }
    }

    [Fact]
    public void ButtonsPlayTheButtonSound() {
        using (Game game = new Game()) {
            game.host.Tap(Home + "Libao(Clone)/Close");
            // Closing the gift pack starts the button sound playing.
            Assert.True(Audio("Sound_Button").isPlaying);
        }
    }
}
