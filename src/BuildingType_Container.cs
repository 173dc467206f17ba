using UnityEngine;

public class BuildingType_Container : MonoBehaviour {
	public BuildingType type;

	
	[HideInInspector]
	public bool didUseContainer;
	
	protected SpriteRenderer _spriteRenderer;
	
	public TechnologyEra era = TechnologyEra.Primitive;
	public int positionId = -1;
	
	/// <summary>
	/// The renderer is fetched once and then cached.
	/// </summary>
	public SpriteRenderer spriteRenderer {
		get {
			if (_spriteRenderer == null) {
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			return _spriteRenderer;
		}
	}
	
	void Awake() {
		// The slot sprite is hidden at start.
		spriteRenderer.enabled = false;
	}
	
	public bool CanPlace(BuildingType type) {
		// Each slot holds at most one building.
		if (didUseContainer) { // RETURN BECAUSE ALREADY USED
			return false;
		}
		
		// House1 and House2 can go in each other's slots. Every other type needs an exact match.
		if (type == BuildingType.House1 || type == BuildingType.House2) {
			if (this.type == BuildingType.House1 ||
			    this.type == BuildingType.House2) {
				return true;
			}
		} else { // not 2 houses
			if (this.type == type) { // ISNT A HOUSE, type and container type must match
				return true;
			}
		}


		return false;
	}
}
