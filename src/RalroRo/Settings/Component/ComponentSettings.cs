using System.Collections.Generic;
using RalroRo.Settings.Servers;
using UnityEngine;

namespace RalroRo.Settings.Component
{
    /// <summary>
    /// Which of the game's services run, the server they talk to and the key of the save and network
    /// cipher. Loaded from Resources on first access and then cached.
    /// </summary>
    public partial class ComponentSettings : ScriptableObject
    {
        static ComponentSettings instance;
        public static ComponentSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ScriptableObjectHelper.CreateOrLoadInstance<ComponentSettings>();
                }
                return instance;
            }
        }

        public bool Analytics_Google;
        public bool Analytics_Unity;
        public bool Billing;
        public bool CloudSaveAllowed;
        public bool Facebook;
        public bool FacebookGetNameAfterLogin;
        public bool FacebookGetEmailAfterLogin;
        public bool FacebookGetFriendsAfterLogin;
        public bool GameSettingsManager;
        public bool LeaderBoard;
        public bool LogManager;
        public bool Roles;
        public bool Session;

        /// <summary>
        /// Key of the cipher of the saves and the server traffic (CryptoHelper): its values are added
        /// to the characters or bytes in turn.
        /// </summary>
        public int[] CryptoBaseKey = new int[0];

        /// <summary>
        /// The game's bundle identifier, under which the server keeps the game's data.
        /// </summary>
        public string SharedBundleIdentifier;

        /// <summary>
        /// The servers the game can talk to; URLNamespaceSelected indexes the one in use, 0 being the
        /// live one.
        /// </summary>
        public List<URLNamespace> URLNamespaces = new List<URLNamespace>();
        public int URLNamespaceSelected;
    }
}
