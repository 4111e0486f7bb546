/// <summary>
/// Lists three user categories: regular, cheating and paying.
/// </summary>
public enum FLIPUserType
{
    Regular,
    Cheating,
    Paying,
}
