/*
 * Spins a set of transforms about the up axis when this object is pressed, and shows a hint icon
 * for the hovered side. A press on the local positive-x side pushes the shared velocity negative
 * and a press on the other side pushes it positive. Update turns every body by that velocity each
 * frame and decays it toward zero. Hint icons are spawned on first hover and then reused by
 * showing or hiding them.
 */
using UnityEngine;

/// <summary>
/// Rotates a set of bodies when clicked.  The direction of the
/// impulse depends on which side of the object the user clicks.
/// </summary>
public class ClickRotate : MonoBehaviour {
    [SerializeField]
    private Transform[] m_bodyToRotate;

    [SerializeField]
    private float m_maxRotationVeloctiy;

    [SerializeField]
    private float m_impulseMagnitude;
    
    [SerializeField]
    private float m_deceleration;

    [SerializeField]
    private float m_iconXOffset;

    [SerializeField]
    private float m_iconZOffset;

    /// <summary>
    /// Serialized, so the starting spin comes from the inspector; it is in degrees per second
    /// because Update scales it by Time.deltaTime.
    /// </summary>
    [SerializeField]
    private float m_rotationVelocity;
    /// <summary>
    /// Slot 0 holds the MoveRight icon and slot 1 the MoveLeft icon; each stays null until its side
    /// is first hovered.
    /// </summary>
    protected InteractIcon[] m_activeIcons = new InteractIcon[2];
    private void OnInputDown() {
        
        Vector2 pos = HybridInput.LastInputPosition;
        Vector3 inputPosition = new Vector3(pos.x,pos.y,0);
        if(this.transform.InverseTransformPoint(inputPosition).x > 0) {
            // The clamp also cancels an opposite spin: with velocity 5, impulse 3 and max 10, 5 -
            // 3 = 2 clamps to 0, so the spin stops instead of reversing.
            m_rotationVelocity = Mathf.Clamp(m_rotationVelocity - m_impulseMagnitude,
                            -m_maxRotationVeloctiy, 
                            0);            
        }else {
            m_rotationVelocity = Mathf.Clamp(m_rotationVelocity + m_impulseMagnitude , 
                            0, 
                            m_maxRotationVeloctiy);
        
        }
    }

    private void Update() {
        for(int i = 0; i < m_bodyToRotate.Length; i++) {
            m_bodyToRotate[i].Rotate(Vector3.up * m_rotationVelocity * Time.deltaTime);
        }
        // MoveTowards never passes zero, so the spin settles rather than flipping direction.
        m_rotationVelocity = Mathf.MoveTowards(m_rotationVelocity, 0, m_deceleration * Time.deltaTime);
        // Icons only show while this object is hovered with no inventory item selected; otherwise
        // both are hidden.
        if(HybridInput.LastHovered == this.gameObject && 
           InventoryDisplay.CurrentlySelectedItem == null) {
            Vector3 inputPosition = this.transform.InverseTransformPoint(HybridInput.LastInputPosition);
            if(inputPosition.x > 0) {
                if(m_activeIcons[0] != null) {
                    m_activeIcons[0].Show();
                }else {
                    GameObject spawned = InteractTipManager.SpawnIcon( InteractionType.MoveRight );
                    m_activeIcons[0] = spawned.GetComponentInChildren<InteractIcon>();
                    spawned.transform.parent = transform;
                    spawned.transform.localPosition = 
                        new Vector3( m_iconXOffset, 0, m_iconZOffset);
                    spawned.transform.localRotation = Quaternion.identity;
                    
                }
                if(m_activeIcons[1] != null) {
                    m_activeIcons[1].Hide();
                }
            }else {
                if(m_activeIcons[1] != null) {
                    m_activeIcons[1].Show();
                }else {
                    GameObject spawned = InteractTipManager.SpawnIcon( InteractionType.MoveLeft );
                    m_activeIcons[1] = spawned.GetComponentInChildren<InteractIcon>();
                    spawned.transform.parent = transform;
                    // The negated x offset mirrors this icon across the object from the MoveRight
                    // icon.
                    spawned.transform.localPosition = 
                        new Vector3( -m_iconXOffset, 0, m_iconZOffset);
                    spawned.transform.localRotation = Quaternion.identity;
                }
                if(m_activeIcons[0] != null) {
                    m_activeIcons[0].Hide();
                }
            }
        }else {
            if(m_activeIcons[0] != null) {
                m_activeIcons[0].Hide();
            }
            if(m_activeIcons[1] != null) {
                m_activeIcons[1].Hide();
            }
        }
    }
}
