// Stands in for NGUI's UIBasicSprite: the flip setting of sprites and textures.
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	public Flip flip = Flip.Nothing;
}
