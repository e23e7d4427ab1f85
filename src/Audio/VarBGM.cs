using UnityEngine;

/// <summary>
/// Maintains its own BGM within the state system.
/// </summary>
[AddComponentMenu("Game Building/Varying BGM")]
public class VarBGM : MonoBehaviour, IMetaStateControlled {
    /// <summary>
    /// The BGM clip to be played.
    /// </summary>
    public AudioClip m_bgm;
    
    /// <summary>
    /// Priority for this BGM.
    /// </summary>
    /// <remarks>
    /// When multiple audio sources are active, the higher priority one is played.
    /// </remarks>
    public int m_priority = 10;
    
    /// <summary>
    /// The conditions under which this BGM should play.
    /// </summary>
    [HideInInspector]
    public LinkedBool[] m_info = new LinkedBool[0];

    // The currently playing request (we cache this in case priorities change)
    protected AudioRequest m_outstandingRequest;
    
    // This object's controller
    protected MetaState m_controller;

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
            if (m_outstandingRequest == null)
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
        // Play at my priority
        m_outstandingRequest = AudioManager.PlayBGM(m_bgm, m_priority);
    }

    protected void Cancel() {
        if (m_outstandingRequest != null) {
            // Cancel music manager sounds
            AudioManager.CancelBGM(m_outstandingRequest);
            
            m_outstandingRequest = null;
        }
    }

    protected void OnDestroy() {
        Cancel();
    }

    protected void OnZoomupBeganOpening() {
        // If we're supposed to be playing, but the audio track got cancelled for some reason, start it up again
        if (m_outstandingRequest == null && ShouldBePlaying())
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
