using UnityEngine;

public class Memento : MonoBehaviour 
{
  //used to tell if we have gotten the memento
  [SerializeField]
  public StateBool m_gotMementoVar;
  
  //used to tell if we have played the animation
  [SerializeField]
  public StateBool m_playedAnimationVar;
  
  protected Sprite m_sprite;
  protected SpriteAnimation m_spriteAnimation;
  
  //setup the sprites before opening
  public bool PreOpening()
  {
    if (m_gotMementoVar.Value && m_playedAnimationVar.Value)
    {
      m_sprite.SetSpriteUV(m_spriteAnimation.m_sequence.sprites[m_spriteAnimation.m_sequence.sprites.Length-1]);
    }
    else
    {
      m_sprite.SetSpriteUV(m_spriteAnimation.m_sequence.sprites[0]);
    }
    return m_playedAnimationVar.Value;
  }
  
  //called meant to set off the aniamtion and record the fact that it has been played
  public bool PostOpening()
  {
    if (m_gotMementoVar.Value && !m_playedAnimationVar.Value)
    {
      m_spriteAnimation.Play();
      m_playedAnimationVar.Value = true;
      return true;
    }
    return false;
  }
  
  protected void Awake()
  {
    m_sprite = GetComponent<Sprite>();
    m_spriteAnimation = GetComponent<SpriteAnimation>();
    if (m_gotMementoVar == null)
    {
      Debug.LogError(name + " is missing Got Memento Var", this);
    }
    if (m_playedAnimationVar == null)
    {
      Debug.LogError(name + " is missing Played Animation Var", this);
    }
    if (m_sprite == null)
    {
      Debug.LogError(name + " is missing Sprite component", this);
    }
    if (m_spriteAnimation == null)
    {
      Debug.LogError(name + " is missing SpriteAnimation component", this);
    }
    else if (m_spriteAnimation.m_sequence == null)
    {
      Debug.LogError(name + " is missing Sprite Sequence", this);
    }
  }
}
