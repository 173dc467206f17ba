/*
 * Looks up a material by type and fills this widget's children from it: the TechName label is
 * blanked, TechImage shows the material's icon and StarCount shows the given count.
 */
using UnityEngine;

public class CraftedTechnologyWidget : MonoBehaviour {

	public void Setup(BaseMaterialType materialType, int count)
	{
		BaseMaterial baseMaterial = MaterialsController.get.GetMaterial(materialType);
		
		// If the lookup yields null, no child is touched and only a log line is written, so the
		// widget keeps its earlier content.
		if(baseMaterial!=null)
		{
			GameObject techNameGO = transform.FindChild("TechName").gameObject;
			techNameGO.GetComponent<UILabel>().text = "";
			
			GameObject techImageGO = transform.FindChild("TechImage").gameObject;
			techImageGO.GetComponent<UISprite>().spriteName = baseMaterial.iconName;

			GameObject starCountGO = transform.FindChild("StarCount").gameObject;
			starCountGO.GetComponent<UILabel>().text = count.ToString();
		}
		else
		{
			Debug.Log(materialType + " doesn't exist in the MaterialsController..");
		}
	}
}
