/*
 * On input down, plays this object's own animation if it has one, then moves the linked gallery by
 * m_pageStep, which is added to the gallery's index.
 */
using UnityEngine;

public class ImageGalleryButton :MonoBehaviour
{
	[SerializeField]
	ImageGallery m_imageGallery;
	[SerializeField]
	int m_pageStep = 1;

	public void OnInputDown ()
	{
		if(animation){
			animation.Play();
		}
		if(m_imageGallery){
			m_imageGallery.ChangeImage(m_pageStep);
		}
	}
}
