/*
 * Kinds of button; unnumbered, so Normal is 0, Drop 1 and Over 2.
 */
namespace NJM.Model{
	public enum ButtonTypes{
		Normal,
		Drop,
		Over
	}
}
