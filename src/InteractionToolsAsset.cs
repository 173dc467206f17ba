/*
 * Serializable settings for rules and interaction tools. The tool's display name, description and
 * icon names are derived from its name and type instead of being stored.
 */
using UnityEngine;

[System.Serializable]
public class Rule {
    public string name = string.Empty;
}

[System.Serializable]
public class InteractionTool {
	public string name = string.Empty;
	public InteractionToolType type;
	public InteractionToolCategory category;
	public int cost;
	public int useCost;
	public AudioClip oneShotSound;
	public AudioClip loopSound;
	public GameObject oneShotParticles;
	public string localizedName {
		get {
			return Local.STR [name];
		}
	}
	public string iconName {
		get {
			// The icon key is "TOOLS_" followed by the lowercased enum member name.
			return "TOOLS_"+type.ToString().ToLower();
		}
	}
	public string silhouetteIconName {
		get {
			return iconName;
		}
	}
	public string description {
		get {
			// The description key is the fixed prefix joined directly to name, with no separator.
			return Local.STR ["InteractionToolDescription"+name];
		}
	}
}
