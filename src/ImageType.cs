/// <summary>
/// Five image display modes, with None as the default zero value.
/// </summary>
public enum ImageType 
{
	None,
	Revealed,
	Silhouette,
	Generic,
	Unknown,
}
