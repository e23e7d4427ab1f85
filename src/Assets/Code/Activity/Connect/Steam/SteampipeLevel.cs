/*
 * Traces steam through one level of pipe pieces and reports the outcome to its SteampipePuzzle.
 * CheckPipes saves every rotation, clears steam and leaks, then spreads steam depth-first from the
 * sources to neighbours that open back toward them, while open sides without such a neighbour leak
 * unless they face off the grid. Steaming goals drive the spinners and the output gauge, and
 * completion needs every goal steaming with no leak.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Activity/Steam Pipes/Level")]
public class SteampipeLevel : MonoBehaviour
{
    [SerializeField]
    protected SteampipePiece[] m_allPieces;
    [SerializeField]
    protected SteampipePiece[] m_sourcePieces;
    [SerializeField]
    protected SteampipePiece[] m_goalPieces;
    [SerializeField]
    protected SpinZ[] m_outputSpinners;
    
    [SerializeField]
    protected Transform m_oppositeCorner;
    [SerializeField]
    protected Vector2 m_gridSize;

    public SteampipePuzzle Owner
    {
        get;
        set;
    }

    public Vector2 GridSize
    {
        get
        {
            return m_gridSize;
        }
        set
        {
            m_gridSize = value;
        }
    }

    /// <summary>
    /// With loadState the saved rotations are applied before the check, and CheckPipes then writes
    /// the current rotations back. Activating without it therefore replaces the stored string with
    /// this level's present layout.
    /// </summary>
    public void Activate(bool loadState)
    {
        gameObject.SetActive(true);
        if (loadState)
        {
            LoadLevelState();
        }
        CheckPipes(false);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
    
    public void CheckPipes(bool talkIfNoSteam)
    {
        // The state string is shared by all levels through the puzzle, so each check overwrites
        // whatever another level stored.
        SaveLevelState();
        
        foreach (SteampipePiece piece in m_allPieces)
        {
            piece.Steaming = false;
            piece.ClearLeaks();
        }

        bool allConnected = true;
        
        if (!Owner.SteamOn)
        {
            if (talkIfNoSteam)
            {
                Owner.SayNoSteam();
            }
        }
        else
        {
            List<SteampipePiece> explore = new List<SteampipePiece>();
            explore.AddRange(m_sourcePieces);
            foreach (SteampipePiece piece in explore)
            {
                piece.Steaming = true;
            }

            while (explore.Count > 0)
            {
                SteampipePiece piece = explore[explore.Count - 1];
                explore.RemoveAt(explore.Count - 1);

                // Connections holds null for sides this piece does not open, so those sides go to
                // the else branch, where ConnectsTo(i) is false and nothing leaks.
                SteampipePiece[] neighbours = piece.Connections;
                for (int i = 0; i < neighbours.Length; i++)
                {
                    // The neighbour must open on the facing side, i + 2 wrapped by Mathfx.Repeat
                    // over 4, so side 0 pairs with 2 and side 3 with 1; missing pieces never carry
                    // steam.
                    if (neighbours[i] != null && !neighbours[i].Missing && neighbours[i].ConnectsTo(Mathfx.Repeat(i + 2, 4)))
                    {
                        // Checking Steaming before queueing keeps a piece from being explored
                        // twice, so loops in the pipe network cannot cycle.
                        if (!neighbours[i].Steaming)
                        {
                            neighbours[i].Steaming = true;
                            explore.Add(neighbours[i]);
                        }
                    }
                    else
                    {
                        //not connected or missing
                        if (piece.ConnectsTo(i) && !piece.LeadsOffBoard(i))
                        {
                            piece.Leak(i);
                            allConnected = false;
                        }
                    }
                }
            }
        }

        int steamingGoalPieces = 0;
        for (int i = 0; i < m_goalPieces.Length; i++)
        {
            if (m_goalPieces[i].Steaming)
            {
                steamingGoalPieces++;
                m_outputSpinners[i].m_spinRate = 300f;
                AudioSource source = m_outputSpinners[i].GetComponent<AudioSource>();
                if (!source.isPlaying)
                {
                   source.Play();
                }
            }
            else
            {
                m_outputSpinners[i].m_spinRate = 0f; 
                AudioSource source = m_outputSpinners[i].GetComponent<AudioSource>();
                if (source.isPlaying)
                {
                    source.Stop();
                }
            }
        }
        if (allConnected && steamingGoalPieces == m_goalPieces.Length)
        {
            Owner.LevelComplete();
        }

        if (steamingGoalPieces == 0)
        {
            Owner.OutGauge.Value = 0f;
            Owner.OutGauge.Waver = false;
        }
        else
        {
            // A leak adds one to the divisor so the gauge cannot read full: two of two goals
            // steaming with a leak gives 2 / 3, about 0.67.
            Owner.OutGauge.Value = (float)steamingGoalPieces / (m_goalPieces.Length + (allConnected ? 0 : 1));
            Owner.OutGauge.Waver = true;
        }
    }

    protected void LoadLevelState()
    {
        string levelState = Owner.LevelState.Value;
        // Each piece takes one character, its rotation 0 to 3, and a string shorter than
        // m_allPieces leaves the remaining pieces as they are.
        for (int p = 0; p < m_allPieces.Length && p < levelState.Length; p++)
        {
            m_allPieces[p].Rotation = int.Parse(levelState.Substring(p, 1));
        }
    }

    protected void Awake()
    {
        foreach (SteampipePiece piece in m_allPieces)
        {
            piece.Owner = this;
        }
    }

    protected void SaveLevelState()
    {
        string levelState = string.Empty;
        foreach (SteampipePiece piece in m_allPieces)
        {
            levelState += piece.Rotation;
        }

        Owner.LevelState.Value = levelState;
    }
}
