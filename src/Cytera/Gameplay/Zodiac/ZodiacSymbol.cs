/*
 * Each frame the symbol eases a tenth of the remaining distance toward Target.
 */
using UnityEngine;

public class ZodiacSymbol : MonoBehaviour
{
    public int m_index;

    public Vector3 Target { get; set; }

    private void Update()
    {
        transform.position = transform.position + (Target - transform.position) * 0.1f;
    }
}
