using UnityEngine;

namespace ChartboostSDK
{
    public enum CBClickError
    {
        UriInvalid, // The URL was malformed and could not be handled
        UriUnrecognized, // The URL did not match a case the Chartboost SDK knows about
        AgeGateFailure, // The user did not correctly answer the age-gate challenge
        Internal // A native internal error in the Android SDK
    }

    public enum CBStatusBarBehavior
    {
        /// <summary>
        /// Ignore is 0, so it is the default behaviour.
        /// </summary>
        Ignore,
        RespectButtons,
        Respect
    }

    public enum CBLevelType
    {
        /// <summary>
        /// Explicit values start at 1, so 0 is not a level type.
        /// </summary>
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5,
    }
}
