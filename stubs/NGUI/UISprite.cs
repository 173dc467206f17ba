// Stands in for NGUI's UISprite: an atlas sprite, kept by name.
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}
