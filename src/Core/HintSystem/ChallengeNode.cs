/*
 * A hint-graph node asset whose completion is computed live from its state bools rather than
 * stored. Children are found by scanning every node loaded from the challenges folder for a
 * prerequisite link back to this one. ForceComplete sets every non-null bool true.
 */
using System.Collections.Generic;
using UnityEngine;

// One challenge of the hint DAG: done when all its state bools are true, available once its prerequisites are done.
public class ChallengeNode : ScriptableObject
{
	[SerializeField]
	protected string m_hint;

	[SerializeField]
	protected string m_location;

	[SerializeField]
	protected List<StateBool> m_vars = new List<StateBool>();

	[SerializeField]
	protected List<ChallengeNode> m_prerequisites = new List<ChallengeNode>();

	public string Name
	{
		get { return name; }
	}

	public string Hint
	{
		get { return LocalText.Get(m_hint); }
	}

	public string Location
	{
		get { return string.IsNullOrEmpty(m_location) ? null : m_location; }
	}

	public bool Complete
	{
		// An empty var list makes TrueForAll return true, so such a node is complete from the
		// start. A null entry keeps the node incomplete.
		get { return m_vars.TrueForAll(v => v != null && v.Value); }
	}

	public List<ChallengeNode> Prerequisites
	{
		get { return m_prerequisites; }
	}

	public List<ChallengeNode> Children
	{
		get { return new List<ChallengeNode>(System.Array.FindAll(ChallengeGraph.AllNodes(), n => n.m_prerequisites.Contains(this))); }
	}

	public List<string> Vars
	{
		get { return m_vars.FindAll(v => v != null).ConvertAll(v => v.name); }
	}

	public bool PrerequisitesComplete()
	{
		// A null prerequisite counts as complete.
		return m_prerequisites.TrueForAll(p => p == null || p.Complete);
	}

	public void ForceComplete()
	{
		foreach (StateBool v in m_vars)
		{
			if (v != null)
			{
				v.Value = true;
			}
		}
	}
}
