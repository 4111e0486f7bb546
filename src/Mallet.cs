/// <summary>
/// The mallet's kinds: the normal one, and the big power-up (Thor's hammer).
/// </summary>
public static class Mallet {
	public enum MalletType { Normal, Big }
}
