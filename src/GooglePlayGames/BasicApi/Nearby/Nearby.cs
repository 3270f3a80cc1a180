namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// The status of initializing the Nearby API.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Initialization was successful.
        /// </summary>
        Success = 0,
        /// <summary>
        /// Unable to initialize, because the user hasn't update Google Play Services.
        /// </summary>
        VersionUpdateRequired = 1,
        /// <summary>
        /// Unable to initialize due to some unknown class not being in the library.
        /// </summary>
        InternalError = 2
    }

    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Only the id is passed, so the endpoint must be matched by id to an earlier
        /// OnEndpointFound.
        /// </summary>
        void OnEndpointLost(string lostEndpointId);
    }

    public interface IMessageListener
    {
        /// <summary>
        /// Data arrives as raw bytes, and the flag tells whether it came by reliable delivery.
        /// </summary>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
