/// <summary>
/// A Dialog subclass that adds no members of its own.
/// </summary>
public class FBGiftingPanel : Dialog {
}
