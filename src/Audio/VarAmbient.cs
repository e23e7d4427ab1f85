using UnityEngine;

/// <summary>
/// Maintains its own ambiance within the state system.
/// </summary>
[AddComponentMenu("Game Building/Varying Ambient")]
public class VarAmbient : MonoBehaviour, IMetaStateControlled {
    /// <summary>
    /// The ambient sound to be played.
    /// </summary>
    public AudioClip m_ambient;

    /// <summary>
    /// Determines whether the ambient sound will be played as SFX even though normally an ambient noise.
    /// </summary>
    [SerializeField]
    protected bool m_playAsSFX;

    /// <summary>
    /// Priority for this ambiance.
    /// </summary>
    /// <remarks>
    /// When multiple audio sources are active, the higher priority one is played.
    /// </remarks>
    public int m_priority = 10;
    
    /// <summary>
    /// The conditions under which this ambiance should play.
    /// </summary>
    [HideInInspector]
    public LinkedBool[] m_info = new LinkedBool[0];

    // The currently playing request (we cache this in case priorities change)
    protected AudioRequest m_outstandingRequest;
    
    // This object's controller
    protected MetaState m_controller;

    // This object's audio source if being played as SFX
    protected AudioSource m_outstandingSource;

    public MetaState Controller {
        get {
            if ((Application.isEditor && !Application.isPlaying) || !m_controller)
                m_controller = MetaState.FindController(transform);
            
            return m_controller;
        }
        set { m_controller = value; }
    }

    public void OnMetaStateChange() {
        // Check to see if we really have to do anything
        if (ShouldBePlaying()){
            // Check to see if we haven't already added this track
            if (m_outstandingRequest == null && m_outstandingSource == null)
                Play();
        }
        else
            Cancel();
    }

    /// <summary>
    /// Gets a value indicating whether this instance should be playing.
    /// </summary>
    /// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
    public bool ShouldBePlaying(){
        return m_info[Controller.State].val && Layer.IsInputLayer(gameObject.layer);
    }

    protected void Play() {
        if (m_playAsSFX) {
            // Play on the SFX manager (allows for alternate volume controls)
            m_outstandingSource = AudioManager.PlaySFX(m_ambient);
            
            // Since we wanted it to be ambient, set that
            m_outstandingSource.loop = true;
        }
        else
            // Play on the ambient manager
            m_outstandingRequest = AudioManager.PlayAmb(m_ambient, m_priority);
    }

    protected void Cancel() {
        // Cancel ambient manager sounds
        if (m_outstandingRequest != null) {
            AudioManager.CancelAmb(m_outstandingRequest);
            m_outstandingRequest = null;
        }

        // Cancel SFX manager sounds
        if (m_outstandingSource != null) {
            m_outstandingSource.Stop();
            m_outstandingSource = null;
        }
    }

    protected void OnDestroy() {
        Cancel();
    }

    protected void OnZoomupBeganOpening() {
        // If we're supposed to be playing, but the audio track got cancelled for some reason, start it up again
        if (m_outstandingRequest == null && m_outstandingSource == null && ShouldBePlaying())
            Play();
    }

    protected void OnZoomupFinishedClosing() {
        Cancel();
    }

    public void SyncToMetaState() {
        if (Controller != null)
            Controller.StandardSync<LinkedBool>(this, ref m_info);
    }

    protected void Reset() {
        m_info = new LinkedBool[0];
        SyncToMetaState();
    }
}
