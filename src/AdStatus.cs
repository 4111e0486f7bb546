/// <summary>
/// Three states: still running, succeeded or failed.
/// </summary>
public enum AdStatus { Running, Success, Failed }
