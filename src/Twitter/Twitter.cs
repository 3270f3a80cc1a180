/*
 * Plain holders for the two token stages of Twitter OAuth: the request token pair, and the access
 * token pair with the user id and screen name. Only the access-token type is marked serializable.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Security.Cryptography;

namespace Twitter
{
    public class RequestTokenResponse
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }

    [System.Serializable]
    public class AccessTokenResponse
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
        public string UserId { get; set; }
        public string ScreenName { get; set; }
    }

}
