/*
 * Shows a material's localized name and icon in the children named Label and MaterialIcon; if the
 * type is not found, only a log line is written.
 */
using UnityEngine;

public class UnlockedTechnologyWidget : MonoBehaviour {

	public void Setup(BaseMaterialType materialType)
	{
		BaseMaterial baseMaterial = MaterialsController.get.GetMaterial(materialType);
		
		if(baseMaterial!=null)
		{
			GameObject labelGO = this.gameObject.transform.FindChild("Label").gameObject;
			labelGO.GetComponent<UILabel>().text = baseMaterial.localizedName;
			
			GameObject materialIconGO = this.gameObject.transform.FindChild("MaterialIcon").gameObject;
			materialIconGO.GetComponent<UISprite>().spriteName = baseMaterial.iconName;
		}
		else
		{
			Debug.Log(materialType + " doesn't exist in the MaterialsController..");
		}
	}
}
