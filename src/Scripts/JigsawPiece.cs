/*
 * A puzzle piece stays hidden until it is placed, is dragged through its parent JigsawPuzzle, and
 * snaps either to matching neighbours, merging into a cluster, or to its own goal point. Clusters
 * are chains of LockedTo links. ClusterRoot follows those links and reparents the piece under the
 * root, so moving a root moves its whole cluster. A piece locked to itself sits at its goal.
 * ParentPuzzle must be set before Placed is set or GoalPoint is read.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Jigsaw/Puzzle Piece")]
public class JigsawPiece : MonoBehaviour {

	[SerializeField] protected GameObject m_lockEffect;
	
	public InventoryItem m_item;
	public StateInt m_itemConsumedCountVar;

	public JigsawPiece[] m_joinsWith;

	[SerializeField] protected Vector2 m_goalPoint;

	[SerializeField] protected float m_threshold = 24;

	protected bool m_placed = false;
	public bool Placed {
		get { return m_placed; }
		// Placing puts the piece at the loose depth, shows it, and marks it as the most recently
		// touched. Unplacing moves it to the ignore layer and hides every renderer.
		set {
			m_placed = value;
			if (m_placed) {
				transform.position = new Vector3(transform.position.x, transform.position.y, ParentPuzzle.m_loosePieceZ);
				Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
				foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
					r.enabled = true;
				}
				Timestamp = Time.time;
				ParentPuzzle.SortPieces();
			}
			else {
				Debug.Log("setting ignore layer: " + name);
				Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
				foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
					r.enabled = false;
				}
			}
		}
	}

	public bool AbsoluteInPlace { get { return ClusterRoot.LockedTo == ClusterRoot; } }

	public JigsawPiece LockedTo { get; protected set; }
	public JigsawPuzzle ParentPuzzle { get; set; }
	public float Timestamp { get; set; }
	public bool FloatingAssembly { get; set; }
	public bool AbsoluteAssembly { get; set; }
	public int Index { get; set; }

	protected bool m_locked = false;

	protected int m_clusterSize = 1;

	public JigsawPiece ClusterRoot {
		get {
			JigsawPiece cur = this;
			// For example, with A locked to B, B locked to C and C unlocked, A's root is C, and
			// both A and B end up parented directly to C.
			if (cur.LockedTo != this && cur.LockedTo != null) {
				cur = cur.LockedTo.ClusterRoot;
			}
			if (cur != this && transform.parent != cur.transform) {
				transform.parent = cur.transform;
			}
			return cur;
		}
	}

	public int ClusterSize {
		get { return m_clusterSize; }
		set { m_clusterSize = value; }
	}

	public Vector2 GoalPoint {
		get {
			if (ParentPuzzle.m_finalPieceParent != null) {
				Transform goal = ParentPuzzle.m_finalPieceParent.transform;
				// m_goalPoint is taken as local to the final parent, with that parent's rotation
				// and scale applied but its position removed.
				return goal.transform.TransformPoint(m_goalPoint) - goal.position;
			} else {
				return m_goalPoint;
			}
		}
		protected set {
			m_goalPoint = value;
		}
	}

	public void OnInputDown(Vector2 position) {
		if (!AbsoluteInPlace) {
			ParentPuzzle.Drag(this, position);
		}
	}

	public void OnDragEnded() {
		CheckProximity();
		ParentPuzzle.SortPieces();
	}

	[ContextMenu("Anchor Goal Here")]
	public void SetGoalAtCurrent() {
		if (transform.parent == null) {
			m_goalPoint = new Vector2(transform.position.x, transform.position.y);
		} else {
			m_goalPoint = (Vector2) (transform.parent.InverseTransformPoint(transform.position) + transform.parent.position);
		}
	}

	public void CheckProximity() {
		if (FloatingAssembly) {
			bool mergedClusters = false;

			for (int i = 0; i < m_joinsWith.Length; i++) {
				// This is the expected offset to the partner minus the actual offset. A goal gap
				// of (100, 0) and an actual gap of (110, 5) leave an error of about 11.2, within
				// the default threshold of 24, so the clusters merge.
				Vector2 targetWithin = GoalPoint - m_joinsWith[i].GoalPoint;
				Vector2 actualWithin = transform.position - m_joinsWith[i].transform.position;

				if ((targetWithin - actualWithin).magnitude < m_threshold) {
					JigsawPiece mateCluster = m_joinsWith[i].ClusterRoot;
					JigsawPiece myCluster = ClusterRoot;
					if (mateCluster != myCluster) {
						myCluster.LockTo(mateCluster);
						mergedClusters = true;
					}
				}
			}

			// The sound and the completion check run once, however many merges happened.
			if (mergedClusters) {
				ParentPuzzle.CorrectPlacementSFX();
				ParentPuzzle.CheckCompleted();
			}
		}

		// Only a cluster root can snap to its goal, and the rest of the cluster follows as its
		// children.
		if (AbsoluteAssembly && ClusterRoot == this) {
			if ((GoalPoint - new Vector2(transform.position.x, transform.position.y)).magnitude < m_threshold) {
				ParentPuzzle.CorrectPlacementSFX();
				LockTo(this);
				ParentPuzzle.CheckCompleted();
			}
		}
	}

	public void MoveToGoalPoint() {
		if (m_lockEffect) {
			Instantiate(m_lockEffect, transform.position, transform.rotation);
		}
		transform.position = new Vector3(GoalPoint.x, GoalPoint.y, transform.position.z);
	}

	public void LockTo(JigsawPiece jp) {
		if (jp == this) {
			MoveToGoalPoint();
		} else if (jp != null) {
			// Attaches to the other cluster's root, adds this cluster's size to it, keeps the
			// later timestamp, and places this piece so its offset from the root matches their
			// goal offset.
			jp = jp.ClusterRoot;
			jp.ClusterSize += ClusterSize;
			jp.Timestamp = Mathf.Max(Timestamp, jp.Timestamp);
			transform.parent = jp.transform;
			transform.position = jp.transform.position + (Vector3) (GoalPoint - jp.GoalPoint);
		}
		
		LockedTo = jp;
	}

	public Coroutine FlyToGoalPoint() {
		return StartCoroutine(FlyToGoalPointCoroutine());
	}

	protected IEnumerator FlyToGoalPointCoroutine() {
		Vector3 start = transform.position;
		Vector3 end = new Vector3(GoalPoint.x, GoalPoint.y, transform.position.z);
		
		// t grows by deltaTime, so the flight takes about one second, and LockTo then snaps the
		// piece to its exact goal.
		for (float t = 0; t < 1; t += Time.deltaTime) {
			transform.position = Vector3.Lerp(start, end, t);
			yield return 0;
		}

		LockTo(this);
		ParentPuzzle.SaveState();
	}
}
