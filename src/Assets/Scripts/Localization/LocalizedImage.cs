/*
 * On Awake, loads the first image file found in the streaming assets Localization folder and sets
 * it as the renderer's main texture. It can then rescale the transform to the image's pixel size
 * or aspect.
 */
using System.IO;

using UnityEngine;

[AddComponentMenu( "Scripts/LocalizedImage" )]
public class LocalizedImage : MonoBehaviour {

    public enum LocalizedImageScaleMode {
        None,
        MatchImageAspect,
        MatchImageSize
    }

    [SerializeField]
    protected LocalizedImageScaleMode m_scaleMode;
    [SerializeField]
    protected string m_imageName = "Example";
	
	protected void Awake()
	{
		// Candidates are tried in this order, so a file for the current language wins over the
		// generic one, and PNG wins over JPG.
		string[] imagePaths = new string[]{
			m_imageName + LocalText.CurrentLanguage + ".png",
			m_imageName + LocalText.CurrentLanguage + ".jpg",
			m_imageName + ".png",
			m_imageName + ".jpg"
		};

		for(int i = 0; i < imagePaths.Length; i++)
		{
			string path = Path.Combine(Path.Combine(Paths.StreamingAssetsPath, "Localization"), imagePaths[i]);

			if(File.Exists(path))
			{
				Debug.Log("Found localized image: " + path);

				Texture2D tex = new Texture2D(2,2,TextureFormat.ARGB32,false);
                tex.LoadImage(File.ReadAllBytes(path));
				tex.wrapMode = TextureWrapMode.Clamp;

				renderer.material.mainTexture = tex;

				if(m_scaleMode == LocalizedImageScaleMode.MatchImageSize) {
					transform.localScale = new Vector3(
						tex.width,
						tex.height,
						1f
					);
				}
                else if( m_scaleMode == LocalizedImageScaleMode.MatchImageAspect ) {
                    // Keeps y and sets x to y times width/height: scale (2,1) with a 400x200
                    // texture gives 2*2/(2/1)=2.
                    transform.localScale = new Vector3(
                        transform.localScale.x * ((float)tex.width / (float)tex.height) / (transform.localScale.x / transform.localScale.y),
                        transform.localScale.y,
                        1f
                    );
                }
				// Only the first match is used; if no file exists, the material and scale are left
				// unchanged.
				break;
			}
		}
	}
}
