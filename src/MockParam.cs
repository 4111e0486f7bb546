/// <summary>
/// Two-state switch; Off is 0, so it is the default value.
/// </summary>
public enum MockParam { Off, On }
