// Stand-in for the Google Play Games plugin's saved games and sign-out (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): a plain stand-in written from TheGame's and GPGController's calls.
// The signed-in user's saved games are files in a folder under Application.persistentDataPath; the picker picks the first saved game, or a new one when there is none; one device, so no conflict to resolve and no played time kept. Signing out signs Social's local user out.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedRequestStatus { Success, AuthenticationError }

    public enum SelectUIStatus { SavedGameSelected, AuthenticationError }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { return this; }

            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public SavedGameClient SavedGame { get; } = new SavedGameClient();
        public RealTimeClient RealTime { get; } = new RealTimeClient();

        public void SignOut() { Social.SignOut(); }
    }

    public class SavedGameClient
    {
        class Slot : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        static string Folder() { return Path.Combine(Application.persistentDataPath, "savedgames"); }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<SavedRequestStatus, ISavedGameMetadata> callback)
        {
            if (Social.localUser.authenticated) callback(SavedRequestStatus.Success, new Slot { Filename = filename });
            else callback(SavedRequestStatus.AuthenticationError, null);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedRequestStatus, byte[]> callback)
        {
            string path = Path.Combine(Folder(), metadata.Filename);
            callback(SavedRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<SavedRequestStatus, ISavedGameMetadata> callback)
        {
            Directory.CreateDirectory(Folder());
            File.WriteAllBytes(Path.Combine(Folder(), metadata.Filename), data);
            callback(SavedRequestStatus.Success, metadata);
        }

        public void ShowSelectSavedGameUI(string title, uint maxDisplayed, bool showCreate, bool showDelete, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (!Social.localUser.authenticated)
            {
                callback(SelectUIStatus.AuthenticationError, null);
                return;
            }
            string[] saved = Directory.Exists(Folder()) ? Directory.GetFiles(Folder()) : new string[0];
            Array.Sort(saved, StringComparer.Ordinal);
            callback(SelectUIStatus.SavedGameSelected, saved.Length > 0 ? new Slot { Filename = Path.GetFileName(saved[0]) } : null);
        }
    }
}
