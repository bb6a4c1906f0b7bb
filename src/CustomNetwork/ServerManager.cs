using System;
using UnityEngine;
using ElsarixFramework;

namespace CustomNetwork
{
    /// <summary>
    /// Holds the game's server client (Network), runs its requests' coroutines, and keeps this
    /// device's client id and the sequence number that login hands out.
    /// </summary>
    public class ServerManager : MonoSingleton<ServerManager>
    {
        public static HttpNetwork Network = new HttpNetwork();

        public string clientId;
        public int seqNum;

        /// <summary>
        /// The client id is made once and kept in PlayerPrefs, so it stays the same across runs.
        /// </summary>
        public override void Init()
        {
            clientId = PlayerPrefs.GetString("ClientId");
            if (string.IsNullOrEmpty(clientId))
            {
                clientId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("ClientId", clientId);
            }
        }
    }
}
