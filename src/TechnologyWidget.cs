/*
 * Shows one technology as a button with its name, icon and price, and keeps the technology it was
 * set up with. SetupTechnologyWidget must run before SetPriceLabel or GaveTechnology, since both
 * read that stored technology. SetWidgetState switches the background, button, labels and sprites
 * together.
 */
using UnityEngine;

public class TechnologyWidget : MonoBehaviour
{
	public TechnologyButton technologyButton;
	public UILabel priceLabel;
	public UISprite priceBackground;
	public UILabel nameLabel;
	public UISprite technologyUISprite;
	protected UISprite _technologyBackground;
	public UISprite technologyBackground
	{ 
		get
		{
			if(_technologyBackground == null)
			{ 
				// The background is the UISprite on this same GameObject, cached on first read.
				_technologyBackground = this.GetComponent<UISprite>();
			}
			return _technologyBackground; 
		}
	}
	
	public Color positiveColor;
	public Color positiveColorOutline;
	public Color negativeColor;
	public Color negativeColorOutline;
	
	protected BaseTechnology _baseTechnology;
	public BaseTechnology baseTechnology
	{
		get{ return this._baseTechnology; }
		protected set{ _baseTechnology = value; }
	}

	public void SetupTechnologyWidget(BaseTechnology baseTechnology)
	{
		// The technology is stored before anything else so that the button and labels below all
		// read the same value.
		this.baseTechnology = baseTechnology;
		
		technologyButton.SetTechnology(this.baseTechnology);
		priceLabel.text = _baseTechnology.totalCost.ToString();
		nameLabel.text = _baseTechnology.localizedName;
		this.SetPriceLabel(baseTechnology.totalCost);
		technologyUISprite.spriteName = _baseTechnology.iconName;
	}
	
	protected void SetPriceLabel(int price)
	{
		priceLabel.text = _baseTechnology.totalCost.ToString();
	}
	
	
	public void SetWidgetState(bool isEnabled)
	{
		this.technologyBackground.enabled = isEnabled;
		this.technologyButton.enabled = isEnabled;
		this.priceLabel.enabled = isEnabled;
		this.priceBackground.enabled = isEnabled;
		this.nameLabel.enabled = isEnabled;
		this.technologyUISprite.enabled = isEnabled;
	}
	
	
	protected void GaveTechnology()
	{
		// Removes the stored technology from the save data; it is null if setup never ran.
		SaveController.instance.RemoveBaseTechnology(this.baseTechnology);
	}
}
