/*
 * Toggles the book on press and hides the new-entry glow while the book is open or the game GUI is
 * hidden. The static CollectJournalItem relies on s_instance, which is set by the most recent
 * Awake, so it needs a live button. It plays the pickup sound, then runs a coroutine that builds a
 * temporary sprite copying the source transform. The coroutine moves and shrinks the sprite toward
 * the button, destroys it and plays the button's animation.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GUI/Book Button")]
public class BookButton : MonoBehaviour
{
    public Sprite m_newEntryGlow;

    public AudioClip m_journalItemAdded;

    public float m_attractRate;

    protected static BookButton s_instance;

    protected void Awake()
    {        
        s_instance = this;
    }

    private void OnButtonPressed()
    {
        Book.Open = !Book.Open;
    }

    private void Update()
    {
        if (m_newEntryGlow)
        {
            m_newEntryGlow.renderer.enabled = GameGUIManager.Visible && !Book.Open;
        }
    }

    public static Coroutine CollectJournalItem(Transform trans, SpriteUV spriteUV, SpriteMaterial material)
    {
        AudioManager.PlaySFX(s_instance.m_journalItemAdded);
        return s_instance.StartCoroutine( s_instance._CollectJournalItem(trans, spriteUV, material) );
    }

    private IEnumerator _CollectJournalItem(Transform trans, SpriteUV spriteUV, SpriteMaterial material)
    {
        if (trans == null)
        {
            Debug.LogWarning("Can't animate acquisition without transform.");
            yield break;
        }
        GameObject o = new GameObject("Journal Pickup Actor", typeof(Sprite));
        Sprite s = o.GetComponent<Sprite>();
        s.SpriteMaterial = material;
        s.SetSpriteUV(spriteUV);
        s.transform.position = trans.position;
        s.transform.localScale = trans.localScale;
        s.transform.eulerAngles = trans.eulerAngles;

        Vector3 startScale = o.transform.localScale;
        Vector3 endScale = startScale * 0.25f;

        Vector3 start = o.transform.position;
        start.z = transform.position.z - 20;
        float distance = (start - transform.position).magnitude;
        // Duration grows with distance at a fixed speed: 200 units at a rate of 100 takes 2
        // seconds.
        float duration = distance / m_attractRate;
        float t = 0f;
        while (t < duration)
        {
            // Stops early if the sprite was destroyed elsewhere.
            if (!o)
            {
                break;
            }
            float u = t / duration;

            o.transform.position = Vector3.Lerp(start, transform.position, Mathf.SmoothStep(0f, 1f, u));
            o.transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.SmoothStep(0f, 1f, u));
            yield return 1;
            t += Time.deltaTime;
        }
        if (o)
        {
            Destroy(o);
        }

        animation.Play();
    }
}
