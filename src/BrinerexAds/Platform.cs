/*
 * Declares the three target platforms IOS, GOOGLE and AMAZON in BrinerexAds.
 */
namespace BrinerexAds
{
	public enum Platform { IOS, GOOGLE, AMAZON }
}
