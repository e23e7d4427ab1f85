using UnityEngine;

/// <summary>
/// Driver for the clock puzzle.
/// </summary>
public class ClockPuzzle : Puzzle {
	/// <summary>
	/// The number of hours that will be displayed when the puzzle is completed if GoalHour is 0,
	/// the player should set the hands to point directly at the 12 on the clock.
	/// </summary>
    public int GoalHour;

	/// <summary>
	/// The number of minutes that will be displayed when the puzzle is completed.
	/// If GoalMinute is 0, the player should set the hands to point directly at the 12 on the clock.
	/// </summary>
    public int GoalMinute;

	/// <summary>
	/// The 2 handed analogue clock hand representing hours.
	/// </summary>
    public Transform HourHand;

	/// <summary>
	/// The 2 handed analogue clock hand representing minutes.
	/// </summary>
    public Transform MinuteHand;

	/// <summary>
	/// The sound that is played when the clock hands are moved.
	/// </summary>
    public AudioClip MoveSound;

	/// <summary>
	/// The number of degrees the minutes hand will rotate per pixel of input in a drag operation.
	/// </summary>
    public float MinutesPerPixel;

	/// <summary>
	/// it is possible to quickly rotate the clock hand through the 'solved' position through one drag operation. To avoid this
	/// problem, the puzzle will ignore goal states for a short time after the user last touched it. This is the amount of time
	/// (in seconds) before the user's touches cease affecting the puzzle completion.
	/// </summary>
    public float GoalDelay;
	
	/// <summary>
	/// The completion state to set when the puzzle is completed.
	/// </summary>
    public StateBool CompleteVar;

	/// <summary>
	/// X position up to which the invidudal drag operation has moved the hands. Used to find delta in OnInputDrag.
	/// A move of less than a minute is kept for the next frame.
	/// </summary>
    private float m_fLastDragPosition;

	/// <summary>
	/// the time since the puzzle was last interacted with.
	/// </summary>
    private float m_fLastMoveTime;

	/// <summary>
	/// If the hands are moving, play the movement noise.
	/// </summary>
    private AudioRequest m_CSound;

	/// <summary>
	/// Current hours value in 12 hour format (i.e., 0 is still 12 o clock)
	/// </summary>
    private int m_nHours;

	/// <summary>
	/// current minutes value (0-59)
	/// </summary>
    private int m_nMinutes;
	
	/// <summary>
	/// Initialise the puzzle, place the clock hands in a random position.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		
		// randomise the cloock hands.
		m_nHours = Random.Range(0, 12);
		// The upper bounds are exclusive, so hours are 0-11 and minutes 0-59. m_fLastMoveTime
		// starts at 0, so a random time equal to the goal completes once Time.time passes
		// GoalDelay.
		m_nMinutes = Random.Range(0, 60);

		MinuteHand.eulerAngles = new Vector3(0, 0, this.MinutesAngle);
		HourHand.eulerAngles = new Vector3(0, 0, this.HoursAngle);
        m_CSound = null;
    }

	/// <summary>
	/// Given the current value of m_nMinutes, determine the correct rotation angle about the z axis
	/// for the minutes hand to be pointing in the right direction.
	/// </summary>
    private float MinutesAngle
    {
        get
        {
            // Six degrees per minute, negated: 15 minutes gives -90.
            return -6 * m_nMinutes;
        }
    }
	
	/// <summary>
	/// Given the current m_nHours and m_nMinutes values, determine the correct
	/// for the hours hand to be pointing at the right direction.
	/// It's a little trickier than Minutes, as the hour hand slowly ticks up between
	/// hour divisions.
	/// </summary>
    private float HoursAngle
    {
        get
        {
            // Thirty degrees per hour plus half a degree per minute: 3:30 gives -90 - 15 = -105.
            return -30 * m_nHours - m_nMinutes * 0.5f;
        }
    }

	/// <summary>
	/// Detect when the clock hands are exactly on the goal time. When they are exactly on the goal time,
	/// if it has been GoalDelay seconds since the player last touched the clock hands, set the completion
	/// state and mark the puzzle as completed.
	/// </summary>
	protected override void Update()
	{
        if (CanBeActive)
        {
            if (!Active)
            {
                Active = true;
            }
        }
        else
        {
            Active = false;
        }
        base.Update();
        // GoalHour must be 0-11 and GoalMinute 0-59 to ever match. Once CompleteVar is set,
        // CanBeActive turns false, so Active drops on the next frame and this block stops
        // repeating.
        if (Active && m_nHours == GoalHour && m_nMinutes == GoalMinute && Time.time > m_fLastMoveTime + GoalDelay)
		{
			if (CompleteVar != null)
			{
				CompleteVar.Value = true;
			}
			StartCoroutine(OnCompleted());
		}
	}
	
	/// <summary>
	/// Record the beginning of an input drag.
	/// </summary>
	/// <param name="a_vPosition">
	/// A <see cref="Vector2"/> indicating the position of the input in screen space.
	/// </param>
	public void OnInputDown(Vector2 a_vPosition)
	{
        if (Active)
        {
            // Anchors the drag. The deltas in OnInputDrag are measured from here.
            m_fLastDragPosition = a_vPosition.x;
        }
    }

	/// <summary>
	/// Work out which angles the clock hands should be at. If the puzzle has just been altered, play the movement noise.
	/// </summary>
	private void UpdateTime()
	{
		// Carries minutes into hours and wraps hours within 0-11. Eleven hours and 75 minutes
		// becomes 0 hours and 15 minutes; 0 hours and -5 minutes becomes 11 hours and 55 minutes.
		while (m_nMinutes >= 60)
		{
			m_nMinutes -= 60;
			m_nHours++;
			if (m_nHours >= 12)
			{
				m_nHours -= 12;
			}
		}
		while (m_nMinutes < 0)
		{
			m_nMinutes += 60;
			m_nHours--;
			if (m_nHours < 0)
			{
				m_nHours += 12;
			}
		}

        // Read before the hands are set, so any movement this call can be detected.
        float origAngle = MinuteHand.transform.eulerAngles.z;

		MinuteHand.eulerAngles = new Vector3(0, 0, this.MinutesAngle);
		HourHand.eulerAngles = new Vector3(0, 0, this.HoursAngle);

        if (MoveSound != null)
        {
            // Both angles are read back from the transform, so they are compared on the same
            // scale. A minute step is 6 degrees, so a change under 1 degree means the minutes did
            // not change. Only one ambient request is held at a time.
            if ( Mathf.Abs(MinuteHand.transform.eulerAngles.z - origAngle) < 1)
            {
                StopSound();
            }else if (m_CSound == null)
			{
                m_CSound = AudioManager.PlayAmb(MoveSound, 1);
			}
		}
    }

	/// <summary>
	/// record the current position and time, calculate the corresponding change in X position,
	/// and update the current minutes value.
	/// </summary>
	/// <param name="a_vPosition"></param>
	public void OnInputDrag(Vector2 a_vPosition)
	{
        if (Active)
        {
            // The cast truncates toward zero. With 0.5 minutes per pixel, a 5 pixel move gives 2
            // minutes, and the anchor moves 4 pixels so the remaining pixel carries over.
            int l_nMinutes = (int)((a_vPosition.x - m_fLastDragPosition) * this.MinutesPerPixel);
            m_nMinutes += l_nMinutes;
            // Dividing only when whole minutes were applied avoids a division when MinutesPerPixel
            // is zero.
            m_fLastDragPosition += l_nMinutes != 0 ? l_nMinutes / this.MinutesPerPixel : 0;
            // Every drag event restarts the goal delay, even one that moves no whole minute.
            m_fLastMoveTime = Time.time;
            this.UpdateTime();
        }
    }
	
	/// <summary>
	/// Stop the sound when the player stops dragging the hands.
	/// </summary>
	public void OnInputUp()
	{
		StopSound();
	}

    public void OnDestroy()
    {
        // Cancels any running move sound so it does not outlive the puzzle.
        StopSound();
    }

    private void StopSound()
    {
        if (m_CSound != null)
        {
            AudioManager.CancelAmb(m_CSound);
            m_CSound = null;
        }
    }

    /// <summary>
    /// Puzzle should only be active when the state variable that completes it isn't
    /// set, and it has been revealed in the maze.
    /// </summary>
    public override bool CanBeActive
    {
        get
        {
            // A null CompleteVar never deactivates the puzzle by itself.
            return base.CanBeActive && (CompleteVar == null || !CompleteVar.Value) && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }
}
