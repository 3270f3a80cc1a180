namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The state of a quest.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Quest will become available in the future.
        /// </summary>
        Upcoming = 1,

        /// <summary>
        /// Quest is available to be accepted.
        /// </summary>
        Open = 2,

        /// <summary>
        /// Quest has been accepted and is in progress.
        /// </summary>
        Accepted = 3,

        /// <summary>
        /// Quest has been completed (and not claimed)
        /// </summary>
        Completed = 4,

        /// <summary>
        /// Quest is no longer available.
        /// </summary>
        Expired = 5,

        /// <summary>
        /// Quest has been failed.
        /// </summary>
        Failed = 6
    }

    /// <summary>
    /// The state of a quest <see cref="IMilestone"/>.
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// Milestone has not started.
        /// </summary>
        NotStarted = 1,

        /// <summary>
        /// Milestone has not been completed.
        /// </summary>
        NotCompleted = 2,

        /// <summary>
        /// Milestone has been completed, but not claimed.
        /// </summary>
        CompletedNotClaimed = 3,

        /// <summary>
        /// Milestone has been completed and claimed.
        /// </summary>
        Claimed = 4
    }

    /// <summary>
    /// The status of an attempt to accept an <see cref="IQuest"/>.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// The accept attempted succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The accept attempt failed due to bad input.
        /// </summary>
        BadInput = 1,

        /// <summary>
        /// The accept attempt failed due to an internal error.
        /// </summary>
        InternalError = 2,

        /// <summary>
        /// The accept attempt failed because the player is not authorized.
        /// </summary>
        NotAuthorized = 3,

        /// <summary>
        /// The accept attempt failed due to a timeout.
        /// </summary>
        Timeout = 4,

        /// <summary>
        /// The accept attempt failed because the <see cref="IQuest"/> is 
        /// no longer available.
        /// </summary>
        QuestNoLongerAvailable = 5,

        /// <summary>
        /// The accept attempt failed because the <see cref="IQuest"/> is not
        /// yet started.
        /// </summary>
        QuestNotStarted = 6
    }

    /// <summary>
    /// The status of an attempt to claim an <see cref="IMilestone"/> for an 
    /// <see cref="IQuest"/>.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {     
        /// <summary>
        /// The claim attempted succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The claim attempt failed due to bad input.
        /// </summary>
        BadInput = 1,

        /// <summary>
        /// The claim attempt failed due to an internal error.
        /// </summary>
        InternalError = 2,

        /// <summary>
        /// The claim attempt failed because the player is not authorized.
        /// </summary>
        NotAuthorized = 3,

        /// <summary>
        /// The claim attempt failed because of a timeout.
        /// </summary>
        Timeout = 4,

        /// <summary>
        /// The claim attempt failed because the milestone is already claimed.
        /// </summary>
        MilestoneAlreadyClaimed = 5,

        /// <summary>
        /// The claim attempt failed because the milestone is not completed.
        /// </summary>
        MilestoneClaimFailed = 6
    }
}
