/*
 * Holds the Chartboost provider class name and its app id and signature keys.
 */
using iOSAdLib.Generic;

namespace iOSAdLib.Chartboost
{
    public static class Constants
    {
        public const string Class = "ChartboostProvider";

        public const string AppIdKey = "appId";
        public const string AppSignatureKey = "appSignature";
    }
}
