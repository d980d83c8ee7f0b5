/*
 * Checks the rank screen against the rank service: the player's rank and value, paging, the score
 * and time tabs, closing, an empty server and a missing connection. Scores go in through
 * netUntils.SaveScore before the screen opens. Setting DataHandle.instance to null before a Game
 * is built gives empty boards. The static DataHandle.connected flag is switched off only inside
 * try blocks whose finally restores it.
 */
using com.httpservices.service;
using UnityEngine;
using Xunit;

public class RankTests {
    const string Rank = "rankUI(Clone)/";

    static string Text(string path) {
        return Game.Text(Rank + path);
    }

    [Fact]
    public void RankingShowsThePlayersScoreThenTimeFromTheServerAndClosesHome() {
        using (Game game = new Game()) {
            netUntils net = UIMidlt.myMidlt.getNetUntils();
            net.SaveScore(1, 500);
            net.SaveScore(2, 30);
            // The server is shared by the whole run and keeps the best; this player is its only row.
            string score = net.GetRankAndScore(1)[1];
            string time = net.GetRankAndScore(2)[1];
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Rank");
            Assert.Equal("我的排名：1", Text("MyRank"));
            Assert.Equal("积分：" + score, Text("MyValue"));
            // The first row's value text must match the server's value. The error text must be
            // blank, and Loading must be scaled to zero once the data has arrived.
            Assert.Equal(score, Text("Page/TextMesh_11"));
            Assert.Equal("", Text("Page/TextMesh_2"));
            Assert.Equal("", Text("Error"));
            Assert.Equal(Vector3.zero, Game.Find(Rank + "Loading").transform.localScale);

            // One row is one page: PageDown stays on page 1.
            game.host.Tap(Rank + "PageDown");
            Assert.Equal("1", Text("Page/TextMesh_0"));
            Assert.Equal("1", Text("Page/TextMesh_1"));

            // The time tab adds a trailing quote mark to the player's value and switches the
            // header sprite to time_3.
            game.host.Tap(Rank + "TimeTab");
            Assert.Equal("剩余时间：" + time + "\"", Text("MyValue"));
            Assert.Equal(time, Text("Page/TextMesh_11"));
            Assert.Equal("time_3", Game.Find(Rank + "ValueHeader").GetComponent<tk2dSprite>().spriteName);

            game.host.Tap(Rank + "Close");
            Assert.Null(Game.Find("rankUI(Clone)"));
            Assert.NotNull(Game.Find("homeUI(Clone)/Rank"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void ANewServerWithEmptyBoardsShowsAnEmptyListAndNoRank() {
        // Cleared before the Game is built, so the screen sees no rows: the rank shows "--" and
        // the list is empty.
        DataHandle.instance = null;
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Rank");
            Assert.Equal("", Text("Error"));
            Assert.Equal("我的排名：--", Text("MyRank"));
            Assert.Equal("", Text("Page/TextMesh_11"));
            Assert.Equal(Vector3.zero, Game.Find(Rank + "Loading").transform.localScale);
        }
    }

    [Fact]
    public void WithoutAConnectionTheErrorShowsUntilBackReturnsHome() {
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            // Turned off after the pack dialog closes but before the rank screen opens, so only
            // the rank request fails. Loading stays at scale one while the error shows.
            DataHandle.connected = false;
            try {
                game.host.Tap("homeUI(Clone)/Rank");
                Assert.Equal("网络不可用...", Text("Error"));
                Assert.Equal("我的排名：--", Text("MyRank"));
                Assert.Equal(Vector3.one, Game.Find(Rank + "Loading").transform.localScale);
                // Escape leaves the rank screen for home without raising the quit confirm.
                game.host.Key("Escape");
            } finally {
                DataHandle.connected = true;
            }
            Assert.Null(Game.Find("rankUI(Clone)"));
            Assert.NotNull(Game.Find("homeUI(Clone)/Rank"));
            Assert.Null(Game.Find("homeUI(Clone)/QuitConfirm"));
            Assert.Empty(Debug.errors);
        }
    }
}
