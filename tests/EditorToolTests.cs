// Job M2 in JOBS.md: the editor's context-menu authoring tools, called on objects a level holds as the inspector calls them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EditorToolTests
{
	static JigsawPiece Piece(string name, float x, float y)
	{
		JigsawPiece piece = new GameObject(name, typeof(MeshRenderer), typeof(BoxCollider)).AddComponent<JigsawPiece>();
		piece.transform.position = new Vector3(x, y, 0);
		piece.m_joinsWith = new JigsawPiece[0];
		return piece;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void M2_JigsawTools_JoinsMadeSymmetricGoalsAnchoredWherePiecesLieAndPiecesMovedToTheirGoals()
	{
		// Declared outside the delegate so the asserts can reach objects built while the start
		// scene loads.
		JigsawPuzzle puzzle = null;
		JigsawPiece a = null, b = null, c = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// The HUD's HintStatus gets an option before the puzzle is built.
			TitleScene.Set(new GameObject("HUD").AddComponent<HintStatus>(), "m_longHintOption", ScriptableObject.CreateInstance<OptionBool>());
			puzzle = new GameObject("Board", typeof(MeshRenderer), typeof(BoxCollider)).AddComponent<JigsawPuzzle>();
			puzzle.m_dragger = new GameObject("Dragger", typeof(Draggable)).AddComponent<JigsawPieceDragger>();
			puzzle.m_serializedState = ScriptableObject.CreateInstance<StateString>();
			a = Piece("A", -100, 0);
			b = Piece("B", 0, 0);
			// c is placed at world (140, 70) before it is parented.
			c = Piece("C", 140, 70);
			GameObject tray = new GameObject("Tray");
			tray.transform.position = new Vector3(100, 50, 0);
			tray.transform.localScale = new Vector3(2, 2, 1);
			// Parenting keeps c's world position, so its local position becomes ((140-100)/2,
			// (70-50)/2) = (20, 10).
			c.transform.parent = tray.transform;
			a.m_joinsWith = new[] { b, c };
			b.m_joinsWith = new[] { c };
			c.m_joinsWith = new[] { a };
			puzzle.m_pieces = new[] { a, b, c };
		});
		// Make Joins Symmetric: each missing back-link is inserted first; existing ones are kept.
		puzzle.SymmetricJoins();
		// b gains a and c gains b, each put in front of the links they already had; a already has
		// both and is unchanged.
		Assert.Equal(new[] { b, c }, a.m_joinsWith);
		Assert.Equal(new[] { a, c }, b.m_joinsWith);
		Assert.Equal(new[] { b, a }, c.m_joinsWith);
		// Anchor all pieces: each goal is where the piece lies, a parented piece's taken through its parent's local space.
		puzzle.AnchorAll();
		Assert.Equal(new Vector2(-100, 0), a.GoalPoint);
		// This is the tray's (100, 50) plus c's local (20, 10), with the tray's scale of 2 left
		// out.
		Assert.Equal(new Vector2(120, 60), c.GoalPoint);
		// Anchor Goal Here on one piece moved by hand.
		b.transform.position = new Vector3(30, -40, -50);
		b.SetGoalAtCurrent();
		Assert.Equal(new Vector2(30, -40), b.GoalPoint);
		// Move all pieces to goal: each to its goal at the locked depth.
		foreach (JigsawPiece piece in puzzle.m_pieces)
		{
			// Every piece starts from the same spot at z -50, so the final z can only come from
			// the move.
			piece.transform.position = new Vector3(400, 300, -50);
		}
		// MovePiecesToGoal is non-public, so reflection calls it the way the inspector's menu
		// would.
		typeof(JigsawPuzzle).GetMethod("MovePiecesToGoal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(puzzle, null);
		Near(new Vector3(-100, 0, -10), a.transform.position);
		Near(new Vector3(30, -40, -10), b.transform.position);
		// c is still under the tray, yet its world position lands on its goal.
		Near(new Vector3(120, 60, -10), c.transform.position);
	}

	[Fact]
	public void M2_TelescopeMeshCreator_BuildsTheMaskWithAHalfCircleHoleAndRefusesAHoleWiderThanTheBacking()
	{
		TelescopeMeshCreator creator = null, tooWide = null;
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			creator = new GameObject("Telescope Mask", typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<TelescopeMeshCreator>();
			creator.m_numPoints = 8;
			creator.m_holeRadius = 10;
			creator.m_backingWidth = 40;
			creator.m_backingHeight = 30;
			// This object has no MeshRenderer, and its hole radius of 15 is the case the creator
			// must refuse.
			tooWide = new GameObject("Bad Mask", typeof(MeshFilter)).AddComponent<TelescopeMeshCreator>();
			tooWide.m_numPoints = 8;
			tooWide.m_holeRadius = 15;
			tooWide.m_backingWidth = 40;
			tooWide.m_backingHeight = 30;
		});
		creator.CreateMesh();
		tooWide.CreateMesh();
		Mesh mesh = creator.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] v = mesh.vertices;
		// The 13 vertices are 4 backing corners plus 9 hole points: 8 steps of 22.5 degrees, with
		// both ends included.
		Assert.Equal(13, v.Length);
		Near(new Vector3(-40, 15, 0), v[3]);
		// The hole: a half circle of radius 10 from top to bottom, bulging to the left into the backing.
		Assert.All(v.Skip(4), p => Assert.Equal(10f, p.magnitude, 3));
		Near(new Vector3(0, 10, 0), v[4]);
		// The middle hole point, v[8], sits at the hole's leftmost point.
		Near(new Vector3(-10, 0, 0), v[8]);
		Near(new Vector3(0, -10, 0), v[12]);
		int[] tris = mesh.triangles;
		// 33 indices make 11 triangles.
		Assert.Equal(33, tris.Length);
		Assert.All(tris, t => Assert.InRange(t, 0, 12));
		Assert.Equal(new[] { 0, 4, 3, 3, 8, 2, 1, 2, 12 }, tris.Take(9).ToArray());
		// Normals face -z, toward the camera that Play puts at z -1000.
		Assert.All(mesh.normals, n => Assert.Equal(-Vector3.forward, n));
		Assert.Null(tooWide.GetComponent<MeshFilter>().sharedMesh);
	}
}
