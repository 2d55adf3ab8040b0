/*
 * Names the Android permission strings used by the project and collects them in one array.
 */
namespace RalroRo.Helpers
{
    public class PermissionHelper
    {
        public const string Internet = "android.permission.INTERNET";
        public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        public const string WakeLock = "android.permission.WAKE_LOCK";
        public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
        public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
        public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        public const string Billing = "com.android.vending.BILLING";
        public const string CheckLicense = "com.android.vending.CHECK_LICENSE";

        /// <summary>
        /// Holds each of the ten constants once, though not in declaration order: WakeLock comes
        /// after Billing.
        /// </summary>
        public static string[] Permissions = new string[]
            {
                Internet, WriteExternalStorage, AccessWifiState,
                AccessNetworkState,
                AccessFineLocation, AccessCoarseLocation, ReadPhoneState,
                Billing, WakeLock, CheckLicense
            };
    }
}
