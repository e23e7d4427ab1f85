/*
 * Lays out a ring of wedges, lets the player swap pairs of them, and completes when the gem type
 * at every ring position matches the goal list. Start gives each wedge a generated root object
 * placed on the circle and turned to its slot; wedges are animated only through these roots. A
 * swap animates both roots along the curves, then exchanges Position values and the root array
 * entries so that index always maps a slot to the root now in it. After a swap, the wedge half a
 * ring away from the source's new slot becomes the next selection.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Wedge Swap/Puzzle")]
public class WedgeSwapPuzzle : Puzzle
{
    protected WedgeSwapWedge m_selectedWedge;
    public WedgeSwapWedge SelectedWedge
    {
        get { return m_selectedWedge; }
        // The previous wedge's highlight is hidden only when the value is cleared to null;
        // assigning a wedge always shows its highlight.
        protected set
        {
            if (m_selectedWedge != null && value == null)
            {
                m_selectedWedge.Highlight.Hide();
            }

            m_selectedWedge = value;

            if (m_selectedWedge != null)
            {
                m_selectedWedge.Highlight.Show();
            }
        }
    }

    [SerializeField]
    protected ActionQueue m_activationActionQueue;

    [SerializeField]
    protected WedgeSwapWedge[] m_wedges;

    [SerializeField]
    protected int[] m_goalGemTypes;

    [SerializeField]
    protected float m_swapTime;

    [SerializeField]
    protected AudioClip m_swapSfx;

    [SerializeField]
    protected float m_radius;

    [SerializeField]
    protected float m_offset;

    [SerializeField]
    protected AnimationCurve m_swapCurve;

    [SerializeField]
    protected AnimationCurve m_scaleCurve;

    [SerializeField]
    protected AnimationCurve m_rotationCurve;

    [SerializeField]
    protected int[] m_startSwaps;

    protected GameObject[] m_wedgeRoots;
    protected Vector3[] m_startPositions;

    public override bool CanBeActive
    {
        get { return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn; }
    }

    /// <summary>
    /// Picking the already selected wedge does nothing, and the selection stays set while the swap
    /// runs; Swap replaces it at the end.
    /// </summary>
    public void SelectWedge(WedgeSwapWedge wedge)
    {
        if (SelectedWedge == null)
            SelectedWedge = wedge;
        else if (SelectedWedge != wedge)
            StartCoroutine(Swap(SelectedWedge, wedge));
    }

    public GameObject GetWedgeRoot(int index)
    {
        return m_wedgeRoots[index];
    }

    protected override void Start()
    {
        base.Start();

        m_wedgeRoots = new GameObject[m_wedges.Length];
        m_startPositions = new Vector3[m_wedges.Length];
        for (int i = 0; i < m_wedges.Length; i++)
        {
            m_wedges[i].Owner = this;
            m_wedges[i].Index = i;
            m_wedges[i].Position = i;
            m_wedges[i].Highlight.Hide();

            m_wedgeRoots[i] = new GameObject("Wedge Root " + i);
            m_wedgeRoots[i].transform.parent = m_wedges[i].transform.parent;
            m_wedgeRoots[i].transform.localPosition = RadialVector(i) * m_radius;
            m_wedgeRoots[i].transform.localRotation = RootRotation(i);
            m_startPositions[i] = m_wedgeRoots[i].transform.localPosition;

            m_wedges[i].transform.parent =  m_wedgeRoots[i].transform;
        }

        // The field is written directly, so no highlight is shown. Each fast swap runs to its end
        // inside StartCoroutine because it never yields, and it leaves the opposite wedge selected
        // as the source of the next listed swap. m_startSwaps must have at least one entry.
        m_selectedWedge = m_wedges[m_startSwaps[0]];
        for (int i = 1; i < m_startSwaps.Length; i++)
        {
            StartCoroutine(Swap(SelectedWedge, m_wedges[m_startSwaps[i]], true));
        }
        m_selectedWedge = null;
    }

    protected IEnumerator Swap(WedgeSwapWedge source, WedgeSwapWedge target, bool fast = false)
    {
        if (!fast)
        {
            AudioManager.PlaySFX(m_swapSfx);
            SkippableLockout.Add();
            source.Highlight.Hide();

            // Duration grows with the square root of the angle between the slots. With 8 wedges,
            // neighbours (45°) take half of m_swapTime, and opposite slots (180°) take all of it.
            float swapTime = m_swapTime * Mathf.Sqrt(Quaternion.Angle(RootRotation(source.Position), RootRotation(target.Position)) / 180);
            // One wedge starts up to 10% of swapTime later. For offset -0.05 with swapTime 1, the
            // source runs from 0 to 1 while the target's u stays below zero until 0.05 and ends at
            // 1.05.
            float offset = Random.Range(-0.1f, 0.1f);
            float offsetSource = offset < 0 ? -offset * swapTime : 0;
            float offsetTarget = offset > 0 ? offset * swapTime : 0;
            float offsetMax = Mathf.Max(offsetSource, offsetTarget);

            float time = 0;
            while (time < swapTime + offsetMax)
            {
                Animate(source, target, (time + offsetSource - offsetMax) / swapTime);
                Animate(target, source, (time + offsetTarget - offsetMax) / swapTime);
                yield return 0;
                time += Time.deltaTime;
            }

            SkippableLockout.Subtract();
        }

        Animate(source, target, 1);
        Animate(target, source, 1);

        int temp = source.Position;
        source.Position = target.Position;
        target.Position = temp;

        // The source's root moves to the source's new index, so m_wedgeRoots[w.Position] stays
        // each wedge's own root.
        GameObject tempRoot = m_wedgeRoots[source.Position];
        m_wedgeRoots[source.Position] = m_wedgeRoots[target.Position];
        m_wedgeRoots[target.Position] = tempRoot;

        // With the wedges detached, the roots are reset to the rest pose of their new slot while
        // each wedge keeps its world pose, and then the wedges are reparented.
        source.transform.parent = target.transform.parent = null;

        Animate(source, target, 0);
        Animate(target, source, 0);

        source.transform.parent = m_wedgeRoots[source.Position].transform;
        target.transform.parent = m_wedgeRoots[target.Position].transform;

        if (fast)
        {
            m_selectedWedge = System.Array.Find(m_wedges, x => x.Position == (source.Position + m_wedges.Length / 2) % m_wedges.Length);
        }
        else if (!CheckCompleted())
        {
            SelectedWedge = System.Array.Find(m_wedges, x => x.Position == (source.Position + m_wedges.Length / 2) % m_wedges.Length);
        }
    }

    protected bool CheckCompleted()
    {
        if (System.Array.TrueForAll(m_wedges, x => m_goalGemTypes[x.Position] == x.GemType))
        {
            SelectedWedge = null;
            StartCoroutine(OnCompleted());
            return true;
        }
        return false;
    }

    protected void Animate(WedgeSwapWedge source, WedgeSwapWedge target, float u)
    {
        Transform sourceRoot = m_wedgeRoots[source.Position].transform;

        float scale = m_scaleCurve.Evaluate(u);
        sourceRoot.localScale = new Vector3(scale, scale, 1);

        float swapU = m_swapCurve.Evaluate(u);
        // ClamplessLerp lets curve values outside 0..1 overshoot the slots. The one-unit z shift
        // applies only mid-move, so the end poses are exact.
        sourceRoot.localPosition = Mathfx.ClamplessLerp(m_startPositions[source.Position], m_startPositions[target.Position], swapU);
        if (u > 0 && u < 1)
            sourceRoot.localPosition -= Vector3.forward;

        float rotationU = m_rotationCurve.Evaluate(u);
        sourceRoot.localRotation = Quaternion.Slerp(RootRotation(source.Position), RootRotation(target.Position), rotationU);
    }

    protected override void Update()
    {
        base.Update();

        // The activation queue starts only on the frame the puzzle goes from inactive to able to
        // be active.
        if (!Active && CanBeActive)
        {
            m_activationActionQueue.StartActionQueue();
        }

        Active = CanBeActive;
    }

    public Vector3 RadialVector(int index)
    {
        // The angle is index/count·360 plus m_offset degrees; for 8 wedges, index 2 and no offset
        // it is 90°, giving (0, 1, 0).
        return new Vector3(Mathf.Cos((float)index / m_wedges.Length * 360 * Mathf.Deg2Rad + m_offset * Mathf.Deg2Rad), Mathf.Sin((float)index / m_wedges.Length * 360 * Mathf.Deg2Rad + m_offset * Mathf.Deg2Rad), 0);
    }

    public Quaternion RootRotation(int index)
    {
        return Quaternion.Euler(0, 0, 360f * index / m_wedges.Length);
    }
}
