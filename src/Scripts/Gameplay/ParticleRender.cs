/*
 * Assigns SortingOrder to the referenced ParticleRenderer at start. pr must be set in the
 * inspector.
 */
using UnityEngine;

public class ParticleRender : MonoBehaviour
{
    public ParticleRenderer pr;
    public int SortingOrder = 5;

    void Start()
    {
        pr.sortingOrder = SortingOrder;
    }
}
