/*
 * Sets up one era choice button: SetupButton stores the era, fetches its info from EraController,
 * and fills the child label and preview texture. Pressed then passes the stored era to the scene's
 * EraSelectGUI.
 */
using UnityEngine;

public class EraSelectButton : MonoBehaviour {

    public EraInfo eraInfo;
    private EraSelectGUI _gui;

    //set this in the scene
    public TechnologyEra myEra = TechnologyEra.Primitive;
    EraSelectGUI gui
    {
        get
        {
            if (_gui == null)
            {
                // Found by object name on first use and cached after that.
                _gui = GameObject.Find("EraSelectGUI").GetComponent<EraSelectGUI>();
            }
            return _gui;
        }
        set { _gui = value; }
    }

    public void SetupButton(TechnologyEra era)
    {
        myEra = era;
        eraInfo = EraController.get.GetEraInfo(myEra);

        // set the title name
	    GameObject eraLabel = gameObject.transform.FindChild("PreviewLayer/LabelLayer/Label").gameObject;
	    // The key comes from the enum name, so Primitive reads "Era_Primitive_Header".
	    eraLabel.GetComponent<UILabel>().text = Local.STR["Era_"+era.ToString()+"_Header"];
		
		GameObject eraPreview = gameObject.transform.FindChild("PreviewLayer/EraPreview").gameObject;
		eraPreview.GetComponent<UITexture>().mainTexture = eraInfo.previewImage;
    }

    public void Pressed()
    {
        gui.ShowEraInfoPopup(myEra);
    }
}
