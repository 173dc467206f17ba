/*
 * Spawns floating money labels under a UI panel. AddMoneyFeedback picks a positive or negative
 * prefab by the sign of the amount and parents an instance to the panel named GfxFeedbackPanel. It
 * then places the instance at a world position, writes the amount into its label and attaches
 * MoneyFeedbackFx. The component is loaded from Resources on first access, and the panel is looked
 * up lazily and cached.
 */
using UnityEngine;

public class GfxFeedback : MonoBehaviour
{
    private GameObject _myPanel;

    #region Singleton: GfxFeedback
    private static GfxFeedback instance = null;
    public static GfxFeedback get
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("Stimulate/Instantiated/GfxFeedback", typeof(GfxFeedback)) as GfxFeedback;
            }

            return instance;
        }
    }
    #endregion

    private GameObject myPanel
    {
        get
        {
            if (_myPanel == null)
            {
                // A destroyed Unity object compares equal to null, so the cached panel is searched
                // for again after it is destroyed, for example after a scene change.
                _myPanel = GameObject.Find("GfxFeedbackPanel");
            }

            return _myPanel;
        }
        set
        {
            _myPanel = value;
        }
    }

    public void AddMoneyFeedback(int value, Vector3 worldPos)
    {
        if (value == 0) return;

        GameObject prefab;

        if (value>0)
        {
            prefab = Resources.Load("Stimulate/Prefabs/GfxFeedback/MoneyInteraction_Position", typeof (GameObject)) as GameObject;
        }
        else
        {
            prefab = Resources.Load("Stimulate/Prefabs/GfxFeedback/MoneyInteraction_Negative", typeof (GameObject)) as GameObject;
        }
        

        // The prefab is loaded before this check, but nothing is spawned and only a warning is
        // logged when the scene has no such panel.
        if (myPanel == null)
        {
            Debug.LogWarning("Setup a panel for gfx feedback!");
            return;
        }

        var instantiatedGo = NGUITools.AddChild(myPanel, prefab);
        instantiatedGo.transform.position = worldPos;
        // The prefab must carry a UILabel. Negative amounts keep their minus sign, so -50 shows as
        // "-50".
        instantiatedGo.GetComponent<UILabel>().text = value.ToString();

        instantiatedGo.AddComponent<MoneyFeedbackFx>();
    }
}
