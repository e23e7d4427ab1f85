/*
 * Animated button that, depending on m_opens, forces the inventory tab shown or hidden; the two
 * flags are always set to opposite values.
 */
using UnityEngine;

public class AnimatedInventoryButton : AnimatedButton
{
    [SerializeField]
    private bool m_opens = false;

    protected override void OnPressed()
    {
        if (m_opens)
        {
            InventoryTab.ForceShow = true;
            InventoryTab.ForceHide = false;
        }
        else
        {
            InventoryTab.ForceShow = false;
            InventoryTab.ForceHide = true;
        }
    }
}
