using UnityEngine;

/// <summary>
/// A single digit on the column sum puzzle board.
/// </summary>
[AddComponentMenu("Activity/Column Sum/Digit")]
[RequireComponent(typeof(PixelCorrectSpriteText))]
public class ColumnSumDigit : MonoBehaviour
{

	/// <summary>
	/// Number being displayed.
	/// </summary>
    public int Value
    {
        get
        {
            return m_nValue;
        }
        set
        {
            m_nValue = value;
            m_CText.Text = (m_nValue == -1 ? string.Empty : m_nValue.ToString());
        }
    }

	/// <summary>
	/// Board row to which this digit belongs.
	/// </summary>
	public int Row;
	
	/// <summary>
	/// Board column to which this digit belongs.
	/// </summary>
	public int Column;

	/// <summary>
	/// Highlight particle emitter.
	/// </summary>
    public ParticleEmitter SelectedEmitter;

	/// <summary>
	/// Text of this digit.
	/// </summary>
	private PixelCorrectSpriteText m_CText;

	/// <summary>
	/// Value of this digit.
	/// </summary>
	private int m_nValue;

	/// <summary>
	/// My text.
	/// </summary>
    private void Awake()
    {
        m_CText = GetComponent<PixelCorrectSpriteText>();
    }

	/// <summary>
	/// Initializes me to be deselected.
	/// </summary>
    private void Start()
    {
        Deselect();
    }

	/// <summary>
	/// Show an emitter.
	/// </summary>
    public void Select()
    {
        SelectedEmitter.emit = true;
    }

	/// <summary>
	/// Clear the emitter.
	/// </summary>
    public void Deselect()
    {
        SelectedEmitter.emit = false;
    }

	/// <summary>
	/// Tell the puzzle we got taps.
	/// </summary>
    public void OnInputDown()
    {
        ColumnSumPuzzle.SelectedDigit(Value);
    }
	
}
