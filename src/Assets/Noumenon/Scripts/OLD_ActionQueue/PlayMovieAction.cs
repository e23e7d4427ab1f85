/*
 * Plays a movie resource on a screen-sized quad built at runtime, with its audio played through
 * AudioManager. It loads the texture and builds a mesh, material and object carrying a skip
 * button. It then polls each frame until the movie stops or m_skipping is set. Finally it stops
 * the video and sound and destroys everything it created.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PlayMovieAction : Action {
	public Color m_mobileBgColor;
	public string m_path = @"Movies/example.mp4";

	public override string ActionName {
		get { return "Play Movie"; }
	}
	
	public override bool AlwaysWaits { get { return true; } }
	
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		Debug.Log("Movie playing");
		// Resources.Load takes paths without extensions, so "Movies/example.mp4" becomes "Movies"
		// and "example" joined by the platform's separator.
		string moviePath = Path.Combine(Path.GetDirectoryName(m_path),
			Path.GetFileNameWithoutExtension(m_path));
		Debug.Log(moviePath);
		MovieTexture movieTexture = Resources.Load(moviePath) as MovieTexture;
		GameObject movieObject = new GameObject("Movie Object");
		Mesh movieMesh = GenerateMesh();
		Material movieMaterial = new Material(Shader.Find("Sprite/Alpha Blended"));
		movieMaterial.mainTexture = movieTexture;
		movieObject.AddComponent<MeshFilter>().sharedMesh = movieMesh;
		movieObject.AddComponent<MeshRenderer>().material = movieMaterial;
		movieObject.AddComponent<BoxCollider>();
		movieObject.AddComponent<SimpleSkipButton>();
		
		movieObject.transform.position = new Vector3(0, 0, -2995);
		
		movieTexture.Play();
		AudioSource src = AudioManager.PlaySFX(movieTexture.audioClip);

		// Ends on a skip or natural finish; the flag is then cleared so the next run starts
		// unskipped.
		while (!m_skipping && movieTexture.isPlaying) {
			yield return 0;
		}
		m_skipping = false;

		movieTexture.Stop();
		src.Stop();
		
		// The material and mesh were made in code, not loaded as assets, so each is destroyed here
		// along with the object.
		Destroy(movieMaterial);
		Destroy(movieMesh);
		Destroy(movieObject);
		
		Debug.Log("Movie finished");
	}
	
	/// <summary>
	/// Builds a quad spanning Screenx.NormalWorld at z 0, with normals facing -Z and UV corners
	/// matching rectangle corners.
	/// </summary>
	protected Mesh GenerateMesh() {
		Vector3[] verticies = new Vector3[] {
			new Vector3(Screenx.NormalWorld.x, Screenx.NormalWorld.y, 0),
			new Vector3(Screenx.NormalWorld.xMax, Screenx.NormalWorld.y, 0),
			new Vector3(Screenx.NormalWorld.x, Screenx.NormalWorld.yMax, 0),
			new Vector3(Screenx.NormalWorld.xMax, Screenx.NormalWorld.yMax, 0)
		};
 
		Vector3[] normals = new Vector3[4];
		for (int i = 0; i < 4; ++i) {
			normals[i] = -Vector3.forward;
		}
 
		Vector2[] uv = new Vector2[] {
			new Vector2(0, 0),
			new Vector2(1, 0),
			new Vector2(0, 1),
			new Vector2(1, 1)
		};
		
		int[] indices = new int[] { 0, 2, 1, 3, 1, 2 }; // reverse tris
 
		Mesh mesh = new Mesh();
		mesh.name = "Movie Mesh";
		mesh.vertices = verticies;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.triangles = indices;
		mesh.RecalculateBounds();
		return mesh;
	}
}
