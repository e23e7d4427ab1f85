using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for an in-museum video player. This runs the screen, and serves as the manager for all the video functions that take
/// in-level objects- such as the player controls.
/// </summary>
public class VideoPlayer : MenuElement, IStateListener
{
	public SpriteAnimation[] VideoScreen;	/// The two SpriteAnimations that play the video
	public Sprite OffVideoScreen;			/// The Sprite that displays behind/while the video isn't being played

	public GameObject Effects;				/// The Effects are a graphical low-polygon mesh with flashing lights, played while the video player is running
	public Animation OnOffAnimation;		/// Opening and closing the ocbject takes in animation- actually, object scaling animation
	public AnimationClip OnAnimation;		/// The clip to play when activating the video player
	public AnimationClip OffAnimation;		/// The clip to play when deactivating the video player

	public float VideoStartDelay;			/// How long to wait from when the video starts till when the video animation is played
	public float VideoStopDelay;			/// How long to wait from when the video stopps till when the animation to stop is played

	public AudioClip StandardOnSFX;			/// WWhat sound to play when the video turns on
	public AudioClip StandardOffSFX;		/// What sound to play when the video turns off

	public Video[] Videos;					/// The array o fvideos that this player can play
	public Vector2 FirstEntry;				/// The position of the top-left-hand corner of the first video entry in the video list
	public float EntryHeight;				/// The height of an entry in the video list
	public GUISkin Skin;					/// The skin to use to draw the video list
	public string Style;					/// The style in the skin to use to draw the video list

	public GameObject Indicator;			/// Object that indicates the current video
	public float IndicatorHeight;			/// How quickly the indicator moves

	public StateBoolArray WatchedVar;		/// If this is not null, make sure to go to a video that hasn't been watched, and set which videos have ben watched with this function.  State index = Video index
    public AnimationClip DefaultArrangement;// Play this once to make sure the tape, disc, and cover are in the standard state, after which the video selection list is shown.
    public AnimationClip DiscInsertionClip; // The clip played when inserting the disc and cover - should end with the video player open.  Played after the DefaultArrangement 
                                             // the first time the player is opened, if the Watched Var is not all set to true yet
    public AnimationClip NormalOpeningClip; // The clip played when first opening the player.  Played before the list is shown.
    /// <summary>
    /// Tutorial Animation will be showed only once at first time playing the current section of player.
    /// Remeber, every thing before animation must be invisible. Visibiliyt will be true on the animation.
    /// </summary>
    public Animation   TutorialAnimation;

    private bool m_bListVisible;            // If true, the list of videos will be visible, along with the open animation.
	/// <summary>
	/// Together with m_bPlaying this gives three states: stop set and playing clear means idle,
	/// stop clear means playing, and both set means stopping.
	/// </summary>
	private bool m_bStop;					// Indicates that the player should stop video playing.
	private bool m_bPlaying;				// A video is playing or stopping.
	private SpriteUV m_CScreenOffUV;		// The UV to provide to the video screen when we stop playing.
	private int m_nCurrentVideo;			// Index of the current video being played.

	private Vector3 m_vIndicatorStartPosition;// Starting position for the indicator

	private AudioSource m_CSource;			// Audio source for current audio

	// Basic singleton enforcement for the video player
	protected static VideoPlayer s_CInstance = null;

	// Behavior methods
	override protected void Awake()
	{
		// Superclass wake
		base.Awake();

		// Singleton enforcement
		if(s_CInstance != null)
		{
			// A second instance only logs the error. It skips all of the setup below and is not
			// removed.
			Debug.LogError("An instance of VideoPlayer already exists");
		}
		else
		{
			s_CInstance = this;

			// Make sure the video player is stopped
			m_bStop = true;

			// Grab the off UV for the video screen
			m_CScreenOffUV = OffVideoScreen.m_spriteUV;

			// Make sure we're not displaying effects
			Effects.SetActive(false);

			// Init the indicator
			m_vIndicatorStartPosition = Indicator.transform.localPosition;
			m_nCurrentVideo = 0;
			// IndicatorHeight is the step per list row. At index 2 with IndicatorHeight 0.5, the
			// indicator sits 1 unit below its start.
			UpdateIndicator();

			// Initialize which display state we're in- no displays at the begining
			m_bListVisible = false;

			// Clear our the audio
			m_CSource = null;
		}
	}

	// Init
	override protected void Start()
	{
		// Superclass start
		base.Start();

        // This runs before the loop so that WatchedVar is sized to Videos before the loop indexes
        // it by video.
        OnStateChange();

        // Initialize active video variables
        for(int i = 0;i < Videos.Length;i++)
		{
			// Listen to it's state
			if(Videos[i].ActiveVar != null)
                StateManager.Subscribe(Videos[i].ActiveVar,this);

            // If we need to make sure each video is played, set the appropriate Watched Var to true if it's not enabled.
            if(WatchedVar != null)
                WatchedVar.Value[i] |= Videos[i].ActiveVar == null;
		}
	}

    protected void OnDestroy()
    {
        // Stop listening to the video states
        foreach(Video l_cVideo in Videos)
        {
            // Unlisten to it's state
            if(l_cVideo.ActiveVar != null)
                StateManager.Unsubscribe(l_cVideo.ActiveVar, this);
        }
    }

    // Closing the player ends its play and stop routines, so nothing is left playing or stopping
    protected void OnDisable()
    {
        m_bPlaying = false;
    }

    // When video state changes, unlock videos
    public void OnStateChange()
    {
        // Check for valid length of WatchedVar, if exists
        if(WatchedVar != null && WatchedVar.Value.Length != Videos.Length)
            WatchedVar.Value = new bool[Videos.Length];

        // Reload active videos, if exists
        for(int i = 0; i < Videos.Length; i++)
        {
            // This picks the first active, unwatched video as the current one. A length mismatch
            // above first resets every entry to unwatched.
            if(Videos[i].ActiveVar != null && Videos[i].ActiveVar.Value && WatchedVar  != null)
            {
                if(!WatchedVar.Value[i])
                {
                    m_nCurrentVideo = i;
                    UpdateIndicator();
                    break;
                }
            }
        }
    }

	// Start playing video
	static public void Play(Video a_CVideo = null)
	{
		// Make sure we can play on our singleton
		if(s_CInstance == null)
		{
			Debug.LogError("No video player to play video");
			return;
		}

		// Start playing
		s_CInstance.StartCoroutine(s_CInstance.PlayInternal(a_CVideo == null ? s_CInstance.Videos[s_CInstance.m_nCurrentVideo] : a_CVideo));
	}

    private void CloseTutorial()
    {
        if(TutorialAnimation != null)
        {
            // Only the direct children of the tutorial object are hidden.
            foreach(Transform child in TutorialAnimation.transform)
            {
                if(child.renderer != null)
                    child.renderer.enabled = false;
            }
        }
    }

	IEnumerator PlayInternal(Video a_CVideo)
	{
		// Wait for a stopping video to finish stopping
		while(m_bPlaying && m_bStop)
			yield return 1;
		// Don't play if we're already playing a video
		if(!m_bStop)
			yield break;
		// The wait above lets Next and Prev queue a video behind one that is still stopping. A
		// call made while a video plays simply exits. The player is claimed before the first
		// yield, so any later call sees it as busy.
		m_bStop = false;
		m_bPlaying = true;

        // Close the tutorial animation
        CloseTutorial();

		// Play appropriate start sfx
		AudioManager.PlaySFX(StandardOnSFX);

		// Play the start animation
		OnOffAnimation.clip = OnAnimation;
		OnOffAnimation.Play();

		// Wait the appropriate delay
		yield return new WaitForSeconds(VideoStartDelay);

		// Set to play the correct images
		for(int i = 0;i < VideoScreen.Length;i++)
		{
			VideoScreen[i].m_sequence = a_CVideo.Images;
			VideoScreen[i].Play();
		}
		
		// Play the audio
		if(a_CVideo.Sound != null)
			m_CSource = AudioManager.PlaySFX(a_CVideo.Sound);

		// Play effects
		Effects.SetActive(true);

		// Play the subtitle
		Subtitles.PlaySubtitle(a_CVideo.Subtitle);

		// While we're playing and the video isn't done
		float l_fWaitCounter = 0.0f;
		// The video's length is the subtitle's duration, counted in scaled frame time. Stop only
		// sets m_bStop, which ends this loop on the next frame.
		while(!m_bStop && l_fWaitCounter < a_CVideo.Subtitle.Duration())
        {
            // Wait for the next frame
            yield return 1;

			// Increment the wait counter
			l_fWaitCounter += Time.deltaTime; 
		}

        // If the tutorial is present
        if(!SkippableLockout.Active && TutorialAnimation != null)
        {
            // Make them visible
            TutorialAnimation.Play();
        }

		// Stop
		yield return StartCoroutine(StopInternal());
	}

    // Internal function to stop playing
    public IEnumerator StopInternal()
    {
        // Play appropriate stop sfx
        AudioManager.PlaySFX(StandardOffSFX);

        // Stop current audio
        if(m_CSource != null)
            m_CSource.Stop();

        // Stop the subtitle
        Subtitles.HaltSubtitle();

        // Stop displaying effects
        Effects.SetActive(false);

        // Play the off animation
        OnOffAnimation.clip = OffAnimation;
        OnOffAnimation.Play();

        // Wait the appropriate delay
        yield return new WaitForSeconds(VideoStopDelay);

        // Force all screens to stop
        for(int i = 0; i < VideoScreen.Length; i++)
        {
            VideoScreen[i].Stop();                                              // Stop the animation
            VideoScreen[i].GetComponent<Sprite>().SetSpriteUV(null);  // Remove any change from the animation as well
        }

        // Go to the off sprite as well
        OffVideoScreen.SetSpriteUV(m_CScreenOffUV);

        // No more stopping
        m_bStop = true;
        // This is cleared last, because a PlayInternal waiting for this stop starts only once
        // m_bPlaying is false.
        m_bPlaying = false;
    }

	// Stop playing video
	static public void Stop()
	{
		// Just set the stop flag
		if(s_CInstance == null)
		{
			Debug.LogError("No video player to stop video");
			return;
		}

		// Just change the stop boolean
		s_CInstance.m_bStop = true;
	}

	// Move to the next video
	static public void Next()
	{
		// Make sure the current singleton isn't empty, and stop
		if(s_CInstance == null)
		{
			Debug.LogError("No video player to change to next video");
			return;
		}

		// Go forward till the next intended array
		for(int i = s_CInstance.m_nCurrentVideo + 1; i < s_CInstance.Videos.Length; i++)
			if(s_CInstance.Videos[i].ActiveVar == null || s_CInstance.Videos[i].ActiveVar.Value)
			{
				// A video with no ActiveVar always counts as active. If no later video is active,
				// nothing changes, because there is no wrap-around.
				s_CInstance.m_nCurrentVideo = i;
				// Go to new indicator position
				s_CInstance.UpdateIndicator();

				// Stop the current video and play the new one
				Stop();
				// Stop only flags the running video, and the new PlayInternal waits until that
				// video's StopInternal clears m_bPlaying. If the player is idle, the new video
				// plays at once.
				s_CInstance.StartCoroutine(s_CInstance.PlayInternal(s_CInstance.Videos[s_CInstance.m_nCurrentVideo]));

				// Gtfo
				break;
			}
	}

	// Move to the previous video
	static public void Prev()
	{
		// Make sure the current singleton isn't empty, and stop
		if(s_CInstance == null)
		{
			Debug.LogError("No video player to change to previous video");
			return;
		}

		// Go backward till the next intended array
		for(int i = s_CInstance.m_nCurrentVideo - 1; i >= 0 ; i--)
			if(s_CInstance.Videos[i].ActiveVar == null || s_CInstance.Videos[i].ActiveVar.Value)
			{
				// Goto new position
				s_CInstance.m_nCurrentVideo = i;
				// Update indicator position
				s_CInstance.UpdateIndicator();

				// Stop the current video and play the new one
				Stop();
				// This uses the same hand-off as Next: the queued video starts only after the
				// current one finishes stopping.
				s_CInstance.StartCoroutine(s_CInstance.PlayInternal(s_CInstance.Videos[s_CInstance.m_nCurrentVideo]));

				// Gtfo
				break;
			}
	}

	// Update the position of the indicator
	private void UpdateIndicator()
	{
		// Move the indicator down one step per video
		Indicator.transform.localPosition = m_vIndicatorStartPosition + Vector3.down * m_nCurrentVideo * IndicatorHeight;
	}

    /// <summary>
    /// Need a special open routine to deal withe the open arrangements
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator PlayOpen()
    {
        // Reset list visibility
        m_bListVisible = false;

        // Base animation to make sure all is correct
        animation.clip = DefaultArrangement;
        // This resets the tape, disc and cover first. base.PlayOpen is not awaited; the wait below
        // assumes it takes OpenTime.
        animation.Play();

        // Superclass open
        StartCoroutine(base.PlayOpen());

        // Hide the effects
        Effects.SetActive(false);

        // Make sure to close the tutorial
        CloseTutorial();

        // Wait for the superclass open to finish
        yield return new WaitForSeconds(OpenTime);

        // If we should be playing a non-played video
        if(WatchedVar != null && WatchedVar.Value[m_nCurrentVideo] == false)
        {
            // Lock out skip
            SkippableLockout.Add();  
            
            // Play disc and cover into place
            animation.clip = DiscInsertionClip;
            // Skipping is locked out for the length of this clip. The video is marked watched
            // before Play, so the insertion runs only while that entry is still false. Play does
            // not wait for the video, so the list appears while it runs.
            animation.Play();

            // Wait for them to finish
            yield return new WaitForSeconds(animation.clip.length);

            // Allow skip
            SkippableLockout.Subtract();

            // Mark as watched
            WatchedVar.Value[m_nCurrentVideo] = true;

            // Play the correct movie
            Play(Videos[m_nCurrentVideo]);
        }
        else            
        {
            // Normal opening
            animation.clip = NormalOpeningClip;
            animation.Play();

            // Wait till done
            yield return new WaitForSeconds(animation.clip.length);
        }

        // We're good to show the list of videos now
        m_bListVisible = true;
    }

	// Wrap playopen and playclose with the abilitty to draw the video states
	override protected IEnumerator PlayClose()
	{
        // Remove state variable
        m_bListVisible = false;

		// Stop the video
		Stop();

		// Superclass close
		yield return StartCoroutine(base.PlayClose());
	}

	// Draw the video player GUI
	public void OnGUI()
	{	
        // Setup the matrix to fit our resolution
        GUI.matrix = Screenx.AdjustedMatrix;

		// If we're opened
		if(m_bListVisible)
		{
			// Setup skin
			GUI.skin = Skin;

			// Start a rect at the first entry
			Rect l_cRect = new Rect(FirstEntry.x,FirstEntry.y,300,EntryHeight);

			// For each video that's active
			for(int i = 0;i < Videos.Length;i++)
			{
                // If that video's playable
                if(Videos[i].ActiveVar == null || Videos[i].ActiveVar.Value)
                {
                    // Select the video when its entry is pressed
                    if(GUI.Button(l_cRect, LocalText.Get(Videos[i].Title.text), Style))
                    {
                        // Change indicator position
                        m_nCurrentVideo = i;
                        // Selecting an entry only moves the indicator; playback goes through Play.
                        // Hidden entries still take up a row, so row i sits at FirstEntry.y + i *
                        // EntryHeight and lines up with the indicator step.
                        UpdateIndicator();
                    }
                }

				// Increment the rect on the y
				l_cRect.y += EntryHeight;
			}
		}
	}
};
