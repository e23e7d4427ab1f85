/*
 * Steps through a serialized list of image and text pairs, wrapping at both ends. Each change
 * plays an optional sound, sets the description text, plays the transition animation and fades the
 * sprite over that animation clip's length. Start shows the first pair.
 */
using UnityEngine;

[System.Serializable]
public class ImageTextPair {
	public SpriteUV m_image;
	public TaggedText m_text;
}
public class ImageGallery : MonoBehaviour
{
	[SerializeField]
	Sprite m_imageHolder;
	[SerializeField]
	ImageTextPair[] m_galleryImages;
	[SerializeField]
	Animation m_transitionAnimation;
	[SerializeField]
	Local3dText m_description;
	[SerializeField]
	AudioClip m_audioClip;

	int currentIndex = 0;

	public void ChangeImage (int i)
	{
		currentIndex += i;
		// Wraps the index at both ends for steps no smaller than minus the length. With 3 images,
		// at 0, a step of -1 gives (-1 + 3) % 3 = 2.
		currentIndex = (currentIndex + m_galleryImages.Length) % m_galleryImages.Length;

		if(m_audioClip){
			AudioManager.PlaySFX(m_audioClip);
		}

		m_description.Text = m_galleryImages[currentIndex].m_text;
		m_transitionAnimation.Play();
		m_imageHolder.FadeToSpriteUV(m_galleryImages[currentIndex].m_image, m_transitionAnimation.clip.length);
	}

	void Start ()
	{
		ChangeImage(0);
	}
}
