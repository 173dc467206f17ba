/*
 * On start, puts this object's particle renderer on the Default sorting layer at sortingOrder,
 * which is 10 unless changed in the inspector.
 */
using UnityEngine;

public class SetParticlesRenderLayer : MonoBehaviour
{
    public int sortingOrder = 10;

    // Use this for initialization
    void Start()
    {
        particleSystem.renderer.sortingLayerName = "Default";
        particleSystem.renderer.sortingOrder = sortingOrder;
    }

}
