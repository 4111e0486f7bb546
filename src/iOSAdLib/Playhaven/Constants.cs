/*
 * Holds the Playhaven provider class name and its app, secret and placement configuration keys.
 */
namespace iOSAdLib.Playhaven
{
    public static class Constants
    {
        public const string Class = "PlayhavenProvider";

        public const string AppKey = "app";
        public const string SecretKey = "secret";
        public const string PlacementKey = "placement";
    }
}
