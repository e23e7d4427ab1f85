/*
 * Holds a wedge's owning puzzle, index, position, highlight and gem type; a press passes the wedge
 * itself to the owner's SelectWedge, so Owner must be set before any input arrives.
 */
using UnityEngine;

[AddComponentMenu("Activity/Wedge Swap/Wedge")]
public class WedgeSwapWedge : MonoBehaviour
{

    public WedgeSwapPuzzle Owner { get; set; }
    public int Index { get; set; }
    public int Position { get; set; }
    [SerializeField]
    protected WedgeSwapHighlight m_highlight;
    public WedgeSwapHighlight Highlight
    {
        get { return m_highlight; }
    }
    [SerializeField]
    protected int m_gemType;
    public int GemType
    {
        get { return m_gemType; }
    }

    protected void OnInputDown(Vector2 position)
    {
        Owner.SelectWedge(this);
    }
}
