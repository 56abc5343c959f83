// Stand-in for the Google Play Games plugin's real-time multiplayer (PlayGamesPlatform.Instance.RealTime, GooglePlayGames.BasicApi.Multiplayer):
// written from the game's calls. Google's relay servers are not rebuilt: the Plays of this machine meet in rooms that are folders of plain files
// under one shared folder (RealTimeClient.folder, in the system's temp folder). A quick game joins a room made for the same minimum and maximum
// of opponents that has someone in it and a place left, or makes one; it connects once at least the minimum of opponents are in it. Each
// participant (its own id, its local user's name) appends to its own file in the room: its process and name, what it sends, then its leaving.
// A hidden object's Update reads the others' files on each frame (and looks for newcomers every quarter second), so the setup progress, the
// peers, their messages (in order) and their leaving reach the listener on the frames the game runs. Someone is in a room until it leaves or
// its process ends; the last one to leave removes the room, and a search removes the rooms nobody is in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class Participant
    {
        public string ParticipantId { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    // The room's hidden object: reads the other participants' files and tells the listener.
    internal class RealTimeRoom : MonoBehaviour
    {
        internal RealTimeMultiplayerListener listener;
        internal Participant self;
        internal string dir;
        internal bool connected;
        internal readonly List<Participant> others = new List<Participant>(), everyone = new List<Participant>();
        readonly Dictionary<string, long> read = new Dictionary<string, long>();
        string[] files;
        uint min;
        float progress, nextLook;

        internal void Write(string line)
        {
            File.AppendAllText(Path.Combine(dir, self.ParticipantId), line + "\n");
        }

        internal void Join(string folder, uint minOpponents, uint maxOpponents, RealTimeMultiplayerListener l)
        {
            Leave();
            listener = l;
            min = minOpponents;
            progress = nextLook = 0;
            read.Clear();
            string kind = minOpponents + "-" + maxOpponents + "-";
            var running = new HashSet<int>(Process.GetProcesses().Select(p => p.Id));
            foreach (string d in Directory.CreateDirectory(folder).GetDirectories().Select(d => d.FullName))
            {
                int n = Directory.GetFiles(d).Select(File.ReadAllLines).Count(f => f.Length > 0 && f.Last() != "L" && running.Contains(int.Parse(f[0].Split(' ')[0])));
                if (n == 0) Directory.Delete(d, true);
                else if (dir == null && Path.GetFileName(d).StartsWith(kind) && n <= maxOpponents) dir = d;
            }
            dir = dir ?? Directory.CreateDirectory(Path.Combine(folder, kind + self.ParticipantId)).FullName;
            Write(Environment.ProcessId + " " + self.DisplayName);
        }

        internal void Leave()
        {
            if (dir == null) return;
            Write("L");
            if (others.Count == 0) Directory.Delete(dir, true);
            dir = null;
            connected = false;
            others.Clear();
        }

        void Update()
        {
            if (listener != null && dir == null)
            {
                var l = listener;
                listener = null;
                l.OnLeftRoom();
            }
            if (dir == null) return;
            if (Time.unscaledTime >= nextLook)
            {
                nextLook = Time.unscaledTime + 0.25f;
                files = Directory.GetFiles(dir);
            }
            foreach (string file in files)
            {
                string id = Path.GetFileName(file);
                if (dir != null && id != self.ParticipantId) foreach (string line in Unread(file, id)) if (dir != null) Take(id, line);
            }
            if (dir != null && !connected && progress != 20 + 80 * others.Count / min)
            {
                progress = 20 + 80 * others.Count / min;
                listener.OnRoomSetupProgress(progress);
            }
        }

        // The lines a participant added since the last frame.
        string[] Unread(string file, string id)
        {
            long from;
            read.TryGetValue(id, out from);
            if (new FileInfo(file).Length == from) return new string[0];
            using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                var bytes = new byte[s.Length - from];
                s.Position = from;
                s.ReadExactly(bytes);
                int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
                read[id] = from + end;
                return Encoding.UTF8.GetString(bytes, 0, end).Split('\n', StringSplitOptions.RemoveEmptyEntries);
            }
        }

        // A participant's line: its coming in (its process and name), a message ("M", reliable or not, the data), or its leaving ("L").
        void Take(string id, string line)
        {
            string[] part = line.Split(' ', 3);
            Participant p = others.Find(x => x.ParticipantId == id);
            if (part[0] == "M")
            {
                if (p != null && connected) listener.OnRealTimeMessageReceived(part[1] == "1", id, Convert.FromBase64String(part[2]));
            }
            else if (part[0] == "L")
            {
                if (p != null) others.Remove(p);
                if (p != null && connected) listener.OnPeersDisconnected(new[] { id });
            }
            else if (p == null)
            {
                p = new Participant { ParticipantId = id, DisplayName = line.Substring(part[0].Length + 1) };
                everyone.Add(p);
                others.Add(p);
                if (connected) listener.OnPeersConnected(new[] { id });
                else if (others.Count >= min)
                {
                    connected = true;
                    listener.OnPeersConnected(others.ConvertAll(x => x.ParticipantId).ToArray());
                    listener.OnRoomConnected(true);
                }
            }
        }
    }
}

namespace GooglePlayGames
{
    public class RealTimeClient
    {
        // The folder the Plays of this machine meet in (a test points it at its own).
        public static string folder = Path.Combine(Path.GetTempPath(), "zaptiye-rooms");
        static int made;
        readonly string id = "p_" + Environment.ProcessId + "_" + ++made;
        RealTimeRoom room;

        RealTimeRoom Room
        {
            get
            {
                if (!room)
                {
                    var go = new GameObject("PlayGamesRealTime");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    room = go.AddComponent<RealTimeRoom>();
                    room.self = new Participant { ParticipantId = id, DisplayName = Social.localUser.userName };
                    room.everyone.Add(room.self);
                }
                return room;
            }
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Room.Join(folder, minOpponents, maxOpponents, listener);
        }

        public Participant GetSelf()
        {
            return Room.connected ? Room.self : null;
        }

        // Sorted by participant id, as the plugin gives them.
        public List<Participant> GetConnectedParticipants()
        {
            var all = new List<Participant>();
            if (Room.connected) { all.Add(Room.self); all.AddRange(Room.others); }
            all.Sort((a, b) => string.CompareOrdinal(a.ParticipantId, b.ParticipantId));
            return all;
        }

        public Participant GetParticipant(string participantId)
        {
            return Room.everyone.Find(p => p.ParticipantId == participantId);
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            if (Room.connected) Room.Write("M " + (reliable ? 1 : 0) + " " + Convert.ToBase64String(data));
        }

        public void LeaveRoom()
        {
            Room.Leave();
        }
    }
}
