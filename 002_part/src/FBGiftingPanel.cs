/// <summary>
/// Being a subclass, it doesn't take over Dialog.Instance in Awake.
/// </summary>
public class FBGiftingPanel : Dialog {
}
