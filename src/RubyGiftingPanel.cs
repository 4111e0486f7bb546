/// <summary>
/// A Dialog whose CloseOnBack just calls Dismiss.
/// </summary>
public class RubyGiftingPanel : Dialog {
	public void CloseOnBack() {
		Dismiss();
	}
}
