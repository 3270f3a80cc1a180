/*
 * Declares internal contracts for a platform client: IClientImpl builds the platform configuration
 * and a per-player token client and fetches player stats through a raw API client pointer,
 * TokenClient gives email and tokens either as return values or through callbacks, and
 * ReportProgress is the signature for reporting progress on an id.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {

		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(string playerId, bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes,PlayerStats> callback);
    }
    internal interface TokenClient
    {

        string GetEmail();

        /// <summary>
        /// Overload that hands the email to a callback together with a status code instead of
        /// returning it.
        /// </summary>
        void GetEmail(Action<CommonStatusCodes,string> callback);

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
			

		void SetRationale(string rationale);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
