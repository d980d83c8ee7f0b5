/*
 * Checks that a fresh game passes the WaitBg and logo screens and reaches the home theme with the
 * gift pack open on its first title, logging no errors.
 */
using UnityEngine;
using Xunit;

public class BootTests {
    [Fact]
    public void BootsThroughWaitBgAndLogoToHomeWithTheGiftPack() {
        using (Game game = new Game()) {
            Assert.Null(Game.Find("WaitBg"));
            Assert.Null(Game.Find("logonow(Clone)"));
            string screen = game.Screen;
            Assert.Contains(": sprite HomeTheme", screen);
            Assert.Contains("homeUI(Clone)/Libao(Clone)/Title0 ", screen);
            Assert.DoesNotContain("Libao(Clone)/Title1", screen);
            Assert.Empty(Debug.errors);
        }
    }
}
