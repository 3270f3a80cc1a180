using System;
using System.Collections.Generic;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// Called during OpenWithManualConflictResolution when a conflict is returned. The byte arrays
    /// are meant to carry data when prefetchDataOnConflict was set; otherwise only the metadata is
    /// there to decide on. The choice goes back through resolver.ChooseMetadata, and the open
    /// call's completed callback follows once no conflict remains. On iOS the resolver must be
    /// called from within this callback.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver,
        ISavedGameMetadata original, byte[] originalData,
        ISavedGameMetadata unmerged, byte[] unmergedData);

    /// <summary>
    /// Conflict resolution strategies. Used in automatic conflict resolution to
    /// decide which metadata and data the library reports.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Strategy to resolve conflicts using the iOS default policy Use the
        /// values (data and metadata) for the conflict with a longest
        /// PlayedTime. (Only relevant to iOS, Android does not use this strategy).
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// Strategy to fetch the original (a.k.a server) copy of the (meta)data
        /// and pass these on to the reporting method.
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// Strategy to fetch the unmodified (a.k.a local) copy of the (meta)data
        /// and pass these on to the reporting method.
        /// </summary>
        UseUnmerged = 2
    }

    /// <summary>
    /// Handle for resolving conflicts, to let the user decide which metadata
    /// value should be used.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Resolve a conflict by selecting one of the conflicting SaveGame
        /// versions. Only applies to metadata for now.
        /// </summary>
        /// <param name="chosenMetadata">Chosen (and resolved) metadata. This
        /// should be the original or merged metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    /// <summary>
    /// Saved game client. This is the object through which all data fetch calls
    /// are made.
    /// </summary>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Opens the saved game with automatic conflict resolution using the
        /// specified resolution strategy. If the app creates an unmerged
        /// instance of the saved game, the system picks the one to return based
        /// upon consistency-resolution strategy supplied by the app.
        /// </summary>
        /// <param name="filename">Saved Game name/file name.</param>
        /// <param name="source">Data source to fetch from.</param>
        /// <param name="resolutionStrategy">Automated conflict resolution
        /// strategy. This parameter is ignored on Android, and always uses
        /// ConflictResolutionStrategy.UseLongestPlaytime</param>
        /// <param name="callback">Callback to invoke when data is available.</param>
        void OpenWithAutomaticConflictResolution(string filename,
            DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Opens the saved game with manual conflict resolution. The first
        /// invocation of the callback may contain a conflict, which an
        /// application is required to resolve. If the app has set the
        /// prefetchDataOnConflict flag, the call on the IConflictCallback
        /// object, passed as an argument to the method, can include the data on
        /// both sides of the conflict. The system makes an unmerged version of
        /// the saved game available (replacing the original). To merge the
        /// conflict the application should use the IConflictCallback object to
        /// determine the best course of action.
        /// </summary>
        /// <remarks>When using IOS, the IConflictResolver must be called from
        /// within the continuation of it's own call to the callback This is not
        /// the case on Android, but is required to be compatible with the ios
        /// implementation (which is also the cloud implementation).
        /// </remarks>
        /// <example>
        /// The following example starts a resolution of a conflict when one is
        /// returned in a call to OpenWithManualConflictResolution() 
        /// <code>
        ///  IConflictResolver myImplementation;
        ///  OpenWithManualConflictResolution("filename", DataSource source,
        ///      true,
        ///      delegate(IConflictResolver resolver,
        ///         ISavedGameMetadata original, byte[] originalData,
        ///         ISavedGameMetadata unmerged, byte[] unmergedData)
        ///      {
        ///         myImplementation.Resolve(resolver,
        ///             original, originalData, unmerged, unmergedData);
        ///      },
        ///      delegate(SavedGameRequestStatus status, ISavedGameMetadata metadata)
        ///      {
        ///         // handle the result
        ///      }
        ///  );
        /// </code>
        /// </example>
        /// <param name="filename">Saved Game name/file name.</param>
        /// <param name="source">Data source to fetch from.</param>
        /// <param name="prefetchDataOnConflict">True if the data version (in
        /// addition to metadata) should be prefetched and included in the
        /// conflict callback.</param>
        /// <param name="conflictCallback">Conflict callback to call in case a
        /// conflict needs to be resolved.</param>
        /// <param name="completedCallback">Completed callback called when the
        /// result is available (there is no longer a conflict).</param>
        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the binary contents of the game data from an ISavedGameMetadata.
        /// Typically this method is called after the SavedGame has been
        /// retrieved from OpenWithAutomaticConflictResolution/Call or
        /// OpenWithManualConflictResolution/Call.
        /// </summary>
        /// <param name="metadata">Saved Game metadata.</param>
        /// <param name="completedCallback">Callback to invoke when data is fetched
        /// and available.</param>
        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Shows the select saved game UI.  On Android there is a maximum number of saved
        /// games that can be shown via this UI.  If there are more games than
        /// maxDisplayedSavedGames the remaining data can be accessed via the
        /// programmatic APIs such as FetchAllSavedGames.
        /// </summary>
        /// <param name="uiTitle">Title to display on the UI intent.</param>
        /// <param name="maxDisplayedSavedGames">Max displayed saved games (must
        /// be less than 100 on Android).</param>
        /// <param name="showCreateSaveUI">If set to <c>true</c> show create save UI.</param>
        /// <param name="showDeleteSaveUI">If set to <c>true</c> show delete save UI.</param>
        /// <param name="callback">Callback to invoke once the user makes a selection.</param>
        void ShowSelectSavedGameUI(string uiTitle,
            uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Writes the provided data and metadata to the saved game. It is expected that
        /// metadata was opened with OpenWithAutomaticConflictResolution or OpenWithManualConflictResolution.
        /// </summary>
        /// <param name="metadata">Saved Game metadata returned from the Open call.</param>
        /// <param name="updateForMetadata">Metadata update containing game updates.</param>
        /// <param name="updatedBinaryData">Updated binary data.</param>
        /// <param name="callback">Callback to invoke on completion.</param>
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all saved games.
        /// </summary>
        /// <param name="source">Source to fetch data from.</param>
        /// <param name="callback">Callback to call with the game metadata.</param>
        void FetchAllSavedGames(DataSource source,
            Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Deletes the saved game described in the ISavedGameMetadata.
        /// </summary>
        /// <param name="metadata">Saved Game metadata.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}
