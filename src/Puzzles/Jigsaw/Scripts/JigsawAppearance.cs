/*
 * Shows or hides a jigsaw piece's sprite using one space-separated token of a shared state string.
 */
using UnityEngine;

public class JigsawAppearance : MonoBehaviour, IStateListener
{
	[SerializeField] private StateString m_stateString;
	[SerializeField] private int m_index;
	private Sprite m_sprite;
	private SpriteUV m_spriteUV;

	private void Awake()
	{
		m_sprite = GetComponent<Sprite>();
		// The UV is kept from Awake so a hidden sprite can be restored.
		m_spriteUV = m_sprite.GetSpriteUV();
	}

	private void Start()
	{
		StateManager.Subscribe(m_stateString, this);
		OnStateChange();
	}

	protected void OnDestroy()
	{
		StateManager.Unsubscribe(m_stateString, this);
	}

	public void OnStateChange()
	{
		var states = m_stateString.Value.Split(' ');
		if (m_index >= states.Length)
		{
			m_sprite.SetSpriteUV(null);
			return;
		}
		string state = states[m_index];
		// "x", "p" and empty tokens hide the piece. Empty tokens come from doubled spaces. With "a
		// x b", index 1 hides.
		if (state == "x" || state == "p" || state == string.Empty)
		{
			m_sprite.SetSpriteUV(null);
		}
		else
		{
			m_sprite.SetSpriteUV(m_spriteUV);
		}
	}
}
