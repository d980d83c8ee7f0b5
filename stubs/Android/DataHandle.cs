// Stand-in for the game's leaderboard server, reached through its Java client
// com.httpservices.service.DataHandle. It keeps, per type, the best score that SaveScore sent for
// this player, and answers the rankings from them (an empty board has no list and a player with no
// score has no rank: both throw with EMPTYDATA). A test may cut the connection or start a new server.
using System;
using System.Collections.Generic;

namespace com.httpservices.service {
    public class DataHandle {
        public static int EMPTYDATA = 204;
        internal static DataHandle instance;
        internal static bool connected = true;
        const string PlayerId = "Player";
        readonly Dictionary<int, Dictionary<string, int>> scores = new Dictionary<int, Dictionary<string, int>>();
        int receiveCode;
        string receiveString = "";

        public static DataHandle getInstance(object activity) {
            if (instance == null) {
                instance = new DataHandle();
            }
            return instance;
        }

        /// <summary>A leaderboard row, as the Java client hands it over.</summary>
        public class ScoreRow {
            readonly string[] row;
            public ScoreRow(string id, int score) { row = new string[] { id, score.ToString() }; }
            public string[] getArray() { return row; }
        }

        public bool AppStart() {
            return true;
        }

        public bool isConnect() {
            return connected;
        }

        void Request() {
            if (!connected) {
                receiveCode = 503;
                receiveString = "no connection";
                throw new Exception("Network is unreachable");
            }
            receiveCode = 200;
            receiveString = "";
        }

        List<KeyValuePair<string, int>> Ranking(int type) {
            List<KeyValuePair<string, int>> rows = new List<KeyValuePair<string, int>>();
            Dictionary<string, int> board;
            if (scores.TryGetValue(type, out board)) {
                rows.AddRange(board);
            }
            rows.Sort((a, b) => b.Value.CompareTo(a.Value));
            return rows;
        }

        public object[] GetScoreListForUnity(int type, int number) {
            Request();
            List<KeyValuePair<string, int>> rows = Ranking(type);
            if (rows.Count == 0) {
                receiveCode = EMPTYDATA;
                throw new Exception("Empty Data");
            }
            List<object> list = new List<object>();
            for (int i = 0; i < rows.Count && i < number; i++) {
                list.Add(new ScoreRow(rows[i].Key, rows[i].Value));
            }
            return list.ToArray();
        }

        public string[] GetRankAndScore(int type) {
            Request();
            List<KeyValuePair<string, int>> rows = Ranking(type);
            for (int i = 0; i < rows.Count; i++) {
                if (rows[i].Key == PlayerId) {
                    return new string[] { (i + 1).ToString(), rows[i].Value.ToString() };
                }
            }
            receiveCode = EMPTYDATA;
            throw new Exception("Empty Data");
        }

        public bool SaveScore(int type, int score, bool local) {
            Request();
            if (!scores.ContainsKey(type)) {
                scores[type] = new Dictionary<string, int>();
            }
            int best;
            if (!scores[type].TryGetValue(PlayerId, out best) || score > best) {
                scores[type][PlayerId] = score;
            }
            return true;
        }

        public bool RecordPayInfo(int fee) {
            Request();
            return true;
        }

        public int getReceiveCode() {
            return receiveCode;
        }

        public string getReceiveString() {
            return receiveString;
        }
    }
}
