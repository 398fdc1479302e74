// Stand-in for the Google Play Games plug-in: the platform, its configuration builder and the
// saved-game client. Sign-in goes through Social.localUser, which fails unless the host signs a
// user in. The saved games are kept in memory, a commit replacing a file; the host can put a cloud save there.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            private readonly PlayGamesClientConfiguration _configuration = new PlayGamesClientConfiguration();

            public Builder EnableSavedGames()
            {
                _configuration.SavedGamesEnabled = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return _configuration;
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        InternalError
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface ISavedGameClient
    {
        void OpenWithManualConflictResolution(string filename, BasicApi.DataSource source, bool resolveConflictsWithMetadata,
            ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>What a commit changes in a save's metadata: nothing is kept here.</summary>
    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    /// <summary>The saved games, by file name; a file never written reads as empty.</summary>
    public class SavedGameClient : ISavedGameClient
    {
        private class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

        public void OpenWithManualConflictResolution(string filename, BasicApi.DataSource source, bool resolveConflictsWithMetadata,
            ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            // Reports success at once with metadata for the name, ignoring the data source and
            // never calling the conflict callback, where the plug-in asks the Play Games service
            // and can hand a conflict to that callback.
            completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            byte[] data;
            completedCallback(SavedGameRequestStatus.Success, Files.TryGetValue(metadata.Filename, out data) ? data : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The metadata update is dropped here, while the plug-in writes it along with the
            // data.
            Files[metadata.Filename] = updatedBinaryData;
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public BasicApi.PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Instance.Configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            // Only returns the instance; the plug-in's Activate also makes it the active Social
            // platform.
            return Instance;
        }

        public BasicApi.SavedGame.ISavedGameClient SavedGame { get; } = new BasicApi.SavedGame.SavedGameClient();

        public void SignOut()
        {
            UnityEngine.Social.SignOut();
        }
    }
}
