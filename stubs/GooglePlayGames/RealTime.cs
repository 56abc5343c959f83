// Stand-in for the Google Play Games plugin's real-time multiplayer (PlayGamesPlatform.Instance.RealTime, GooglePlayGames.BasicApi.Multiplayer):
// written from the game's calls. Google's real-time servers are not rebuilt; it only lets the game's own code run. A quick game puts the local
// player in a room with the participants a test's own call added (AddParticipant), none by default; the room's setup progress and "connected"
// reach its listener on later frames, driven by a hidden object's Update. What the local player sends to all lands in each other participant's
// `received`; what a test's participant sends, and its leaving, reach the listener on the next frame. A test's own call may make a room fail.
using System;
using System.Collections.Generic;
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
        internal RealTimeRoom room;
        public string ParticipantId { get; internal set; }
        public string DisplayName { get; internal set; }

        // A test's participant: what the local player sent it, and its own sends and leaving.
        public readonly List<byte[]> received = new List<byte[]>();

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            room.Later(0f, l => { if (room.connected && room.others.Contains(this)) l.OnRealTimeMessageReceived(reliable, ParticipantId, data); });
        }

        public void Leave()
        {
            room.others.Remove(this);
            room.Later(0f, l => { if (room.connected) l.OnPeersDisconnected(new[] { ParticipantId }); });
        }
    }

    // The room's hidden object: runs the listener's calls when they are due.
    internal class RealTimeRoom : MonoBehaviour
    {
        internal RealTimeMultiplayerListener listener;
        internal bool connected, failNext;
        internal Participant self;
        internal readonly List<Participant> others = new List<Participant>(), everyone = new List<Participant>();
        readonly List<KeyValuePair<float, Action<RealTimeMultiplayerListener>>> due = new List<KeyValuePair<float, Action<RealTimeMultiplayerListener>>>();

        internal void Later(float seconds, Action<RealTimeMultiplayerListener> call)
        {
            due.Add(new KeyValuePair<float, Action<RealTimeMultiplayerListener>>(Time.unscaledTime + seconds, call));
        }

        void Update()
        {
            foreach (var d in due.FindAll(d => d.Key <= Time.unscaledTime))
            {
                due.Remove(d);
                if (listener != null) d.Value(listener);
            }
        }

        internal void Create(RealTimeMultiplayerListener l)
        {
            due.Clear();
            listener = l;
            connected = false;
            Later(0.5f, x => x.OnRoomSetupProgress(20f));
            Later(1f, x => x.OnRoomSetupProgress(60f));
            Later(1.5f, x =>
            {
                connected = !failNext;
                if (failNext) listener = null;
                failNext = false;
                if (connected && others.Count > 0) x.OnPeersConnected(others.ConvertAll(p => p.ParticipantId).ToArray());
                x.OnRoomConnected(connected);
            });
        }

        internal void Leave()
        {
            if (listener == null) return;
            due.Clear();
            connected = false;
            Later(0f, l => { listener = null; l.OnLeftRoom(); });
        }
    }
}

namespace GooglePlayGames
{
    public class RealTimeClient
    {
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
                    room.self = new Participant { room = room, ParticipantId = "p_local", DisplayName = Social.localUser.userName };
                    room.everyone.Add(room.self);
                }
                return room;
            }
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            Room.Create(listener);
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
            if (Room.connected) foreach (var p in Room.others) p.received.Add(data);
        }

        public void LeaveRoom()
        {
            Room.Leave();
        }

        // A test's own call: an opponent who is in the local player's room (the one it is in, or the next one it joins).
        public Participant AddParticipant(string participantId, string displayName)
        {
            var p = new Participant { room = Room, ParticipantId = participantId, DisplayName = displayName };
            Room.others.Add(p);
            Room.everyone.Add(p);
            Room.Later(0f, l => { if (Room.connected) l.OnPeersConnected(new[] { participantId }); });
            return p;
        }

        // A test's own call: the next room made fails to connect.
        public void FailNextRoom()
        {
            Room.failNext = true;
        }
    }
}
