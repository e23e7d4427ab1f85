/*
 * Runs a jigsaw activity. Caught inventory items place hidden pieces at the last input position,
 * clusters are dragged through the dragger and their depths re-sorted, and changes are saved to a
 * space-separated StateString that Start reads back. Floating assembly completes when all pieces
 * form one cluster, and absolute assembly when every root sits at its goal. Start assigns each
 * piece's ParentPuzzle and mode flags, and the pieces depend on those values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Activity/Jigsaw/Puzzle")]
[RequireComponent(typeof(ItemCatcher))]
public class JigsawPuzzle : Puzzle, ICaughtItemUser {

	public JigsawPiece[] m_pieces;
	public JigsawPieceDragger m_dragger;
	public StateString m_serializedState;
	public AudioClip[] m_correctPlacementSFX;

	public bool m_absoluteAssembly;
	public bool m_floatingAssembly;
	public bool m_moveToAbsoluteOnComplete;

	public GameObject m_finalPieceParent;

	public float m_lockedPieceZ = -10;
	public float m_loosePieceZ = -50;
	public float m_activePieceZ = -100;

	public override bool CanBeActive { get {
		if (Layer.IsActiveLayer(gameObject) == false) {
			return false;
		}
		// Counts unplaced pieces per item. If three pieces need an item the inventory holds 2 of,
		// the third raises the count to 3 and the puzzle cannot be active.
		Dictionary<InventoryItem, int> counts = new Dictionary<InventoryItem, int>();
		for (int i = 0; i < m_pieces.Length; i++) {
			JigsawPiece piece = m_pieces[i];
			if (!piece.Placed) {
				if (counts.ContainsKey(piece.m_item)) {
					counts[piece.m_item]++;
				} else {
					counts[piece.m_item] = 1;
				}
				if (counts[piece.m_item] > piece.m_item.Quantity) {
					return false;
				}
			}
		}
		return true;
	}}

	public bool ItemUsed(InventoryItem item) {
		int i = 0;
		for (; i < m_pieces.Length; i++) {
			if (m_pieces[i].m_item == null) {
				continue;
			}
			// Only the first unplaced piece using this item is taken, so one item places one
			// piece.
			if (m_pieces[i].m_item == item && m_pieces[i].Placed == false) {
				m_pieces[i].Placed = true;
				m_pieces[i].transform.position = new Vector3(HybridInput.LastInputPosition.x,
					HybridInput.LastInputPosition.y, m_pieces[i].transform.position.z);
				m_pieces[i].m_itemConsumedCountVar.Value++;
				// The proximity check may merge clusters or complete the puzzle before the state
				// is saved.
				m_pieces[i].CheckProximity();
				SaveState();
				return true;			
			}
		}
		return false;
	}

	public void CheckCompleted() {
		if (m_floatingAssembly) {
			// Comparing neighbours is enough, because if every adjacent pair shares a root, then
			// all pieces share one. With neither mode set, the puzzle completes at once.
			for (int i = 0; i < m_pieces.Length - 1; i++) {
				if (m_pieces[i].ClusterRoot != m_pieces[i + 1].ClusterRoot) {
					return;
				}
			}
		}
		if (m_absoluteAssembly) {
			for (int i = 0; i < m_pieces.Length; i++) {
				if (!m_pieces[i].ClusterRoot.AbsoluteInPlace) {
					return;
				}
			}
		}
		StartCoroutine(OnCompleted());
	}

	protected void Awake() {
		// This is set in Awake so that the catcher has its user before any Start runs.
		GetComponent<ItemCatcher>().User = this;
	}

	protected override void Start() {
		m_dragger.ParentPuzzle = this;

		//serialized data format: pieces delimited by whitespace
		//for each piece:
		//  index of the piece it is locked to (its own index if in place)
		//  "p" if placed loose cluster root
		//  "x" if to-be-placed piece
		if (m_serializedState.Value == string.Empty) {
			// On a fresh start, pieces without an item begin placed and the rest wait for their
			// item.
			for (int i = 0; i < m_pieces.Length; i++) {
				m_pieces[i].ParentPuzzle = this;

				m_pieces[i].FloatingAssembly = m_floatingAssembly;
				m_pieces[i].AbsoluteAssembly = m_absoluteAssembly;
				m_pieces[i].Index = i;

				if (m_pieces[i].m_item == null) {
					m_pieces[i].Placed = true;
				} else {
					m_pieces[i].Placed = false;
				}
			}
		} else {
			// There is one token per piece, in m_pieces order. A number n locks the piece to piece
			// n, and a number equal to the piece's own index snaps it to its goal.
			string[] serializedInfo = m_serializedState.Value.Split(new char[] { ' ' });
			for (int i = 0; i < m_pieces.Length; i++) {
				m_pieces[i].ParentPuzzle = this;

				m_pieces[i].FloatingAssembly = m_floatingAssembly;
				m_pieces[i].AbsoluteAssembly = m_absoluteAssembly;
				m_pieces[i].Index = i;

				if (serializedInfo[i] == "x") {
					m_pieces[i].Placed = false;
				} else if (serializedInfo[i] == "p") {
					m_pieces[i].Placed = true;
				} else {
					m_pieces[i].Placed = true;
					int myIndex = int.Parse(serializedInfo[i]);
					// The target may not be set up yet, and LockTo reads its GoalPoint, which
					// needs ParentPuzzle.
					m_pieces[myIndex].ParentPuzzle = this;
					m_pieces[i].LockTo(m_pieces[myIndex]);
				}
			}
		}

		base.Start();
	}

	protected override IEnumerator OnCompleted() {
		SkippableLockout.Add();
		if (m_floatingAssembly && !m_absoluteAssembly && m_moveToAbsoluteOnComplete) {
			// Flying the root carries the whole cluster with it. Each piece then locks to itself
			// and moves under m_finalPieceParent, which must be set in this case.
			yield return m_pieces[0].ClusterRoot.FlyToGoalPoint();
			foreach (JigsawPiece jp in m_pieces) {
				jp.LockTo(jp);
				jp.transform.parent = m_finalPieceParent.transform;
			}
		}
		yield return CompletionFanfare.Go();
		Active = false;
		SkippableLockout.Subtract();
		if (m_actionQueueOnCompleted) { m_actionQueueOnCompleted.StartActionQueue(); }
	}

	public void SortPieces() {
		JigsawPiece[] order = new JigsawPiece[m_pieces.Length];
		// Sorts a copy so that m_pieces keeps the index order used by Index and by the saved
		// state.
		System.Array.Copy(m_pieces, order, m_pieces.Length);
		// Cluster roots come first, then older timestamps before newer ones. Reading ClusterRoot
		// also reparents pieces.
		System.Array.Sort(order, (x, y) => {
			if (x.ClusterRoot != x && y.ClusterRoot == y) {
				return 1;
			} else if (y.ClusterRoot != y && x.ClusterRoot == x) {
				return -1;
			}
			if (x.Timestamp > y.Timestamp) {
				return 1;
			} else if (x.Timestamp < y.Timestamp) {
				return -1;
			}
			return 0;
		});
		for (int i = 0; i < order.Length; i++) {
			JigsawPiece jp = order[i];
			if (jp.ClusterRoot != jp) {
				break; //because we sorted by cluster roots
			}
			if (jp.Placed) {
				if (m_finalPieceParent != null) {
					jp.transform.parent = m_finalPieceParent.transform;
				}
				if (jp.AbsoluteInPlace) {
					jp.transform.position = new Vector3(jp.transform.position.x, jp.transform.position.y, m_lockedPieceZ);
				} else {
					// Each rank steps loose roots 2 further along negative Z, so with
					// m_loosePieceZ -50 the root at rank 3 gets -56.
					jp.transform.position = new Vector3(jp.transform.position.x, jp.transform.position.y, m_loosePieceZ - i * 2);
				}
			}
		}
	}

	public List<InventoryItem> DesiredItems() {
		List<InventoryItem> s = new List<InventoryItem>();
		foreach (JigsawPiece piece in m_pieces) {
			if (piece.m_item != null) {
				s.Add(piece.m_item);
			}
		}
		return s;
	}

  [ContextMenu("Make Joins Symmetric")]
  public void SymmetricJoins() {
    for (int i = 0; i < m_pieces.Length; i++) {
      for (int joinIdx = 0; joinIdx < m_pieces[i].m_joinsWith.Length; joinIdx++) {
        if (m_pieces[i].m_joinsWith[joinIdx].m_joinsWith == null) {
          Debug.LogError(m_pieces[i].name + " joins with " + m_pieces[i].m_joinsWith[joinIdx].name + " but the latter has a null joins array");
        }

        if (!System.Array.Exists(m_pieces[i].m_joinsWith[joinIdx].m_joinsWith, jp => jp == m_pieces[i])) {
          // Prepends this piece to a partner's list when it is missing, so every join is listed
          // from both sides.
          m_pieces[i].m_joinsWith[joinIdx].m_joinsWith = m_pieces[i].m_joinsWith[joinIdx].m_joinsWith.InsertAt(m_pieces[i], 0);
        }
      }
    }
  }

  [ContextMenu("Anchor all pieces")]
  public void AnchorAll() {
    for (int i = 0; i < m_pieces.Length; i++) {
      m_pieces[i].SetGoalAtCurrent();
    }
  }

  public override void Skip() {
    for (int i = 0; i < m_pieces.Length; i++) {
      if (!m_pieces[i].Placed) {
        m_pieces[i].m_itemConsumedCountVar.Value++;
        m_pieces[i].Placed = true;
      }
    }
    // Each piece is snapped to its goal and locked to itself, so SaveState records it as in place.
    for (int i = 0; i < m_pieces.Length; i++) {
      m_pieces[i].MoveToGoalPoint();
      m_pieces[i].LockTo(m_pieces[i]);
    }
    SaveState();
    base.Skip();
  }

  [ContextMenu("Move all pieces to goal")]
  protected void MovePiecesToGoal() {
    foreach (JigsawPiece jp in m_pieces) {
      jp.transform.position = new Vector3(jp.GoalPoint.x, jp.GoalPoint.y, m_lockedPieceZ);
    }
  }

	public void SaveState() {
		string str = string.Empty;
		// For example, pieces 0 and 1 merged under root 1, piece 2 unplaced and piece 3 alone give
		// "1 p x p".
		for (int i = 0; i < m_pieces.Length; i++) {
			if (!m_pieces[i].Placed) {
				str += "x";
			} else if (m_pieces[i].AbsoluteInPlace) {
				str += i;
			} else if (m_pieces[i].ClusterRoot != m_pieces[i]) {
				str += m_pieces[i].ClusterRoot.Index;
			} else {
				str += "p";
			}
			if (i < m_pieces.Length - 1) {
				str += " ";
			}
		}
		m_serializedState.Value = str;
	}

	public void Drag(JigsawPiece jp, Vector2 position) {
		m_dragger.transform.position = jp.transform.position;
		JigsawPiece clusterRoot = jp.ClusterRoot;
		// Parenting the root under the dragger makes the whole cluster follow it. SortPieces later
		// moves roots back under m_finalPieceParent when that is set.
		clusterRoot.transform.parent = m_dragger.transform;
		clusterRoot.transform.position = new Vector3(clusterRoot.transform.position.x, clusterRoot.transform.position.y, m_activePieceZ);
		clusterRoot.Timestamp = Time.time;
		m_dragger.GetComponent<Draggable>().OnInputDown(position);
	}

	public void CorrectPlacementSFX() {
		if (m_correctPlacementSFX != null) {
			AudioManager.PlaySFX(m_correctPlacementSFX);
		}
	}
}
