/// <summary>
/// Two shop kinds, with Materials at zero and Tools at one.
/// </summary>
public enum ShopType {
	Materials,
	Tools
}
