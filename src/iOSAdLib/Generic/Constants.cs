/*
 * Holds configuration key names for the enabled flag, timeout and fallthrough on success.
 */
namespace iOSAdLib.Generic
{
    public static class Constants
    {
        public const string EnabledKey = "enabled";
        public const string TimeoutKey = "timeoutTime";
        public const string FallthroughOnSuccess = "fallthroughOnSuccess";
    }
}
