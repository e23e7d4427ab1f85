/*
 * Shared base for nodes in an action queue tree, plus a branch node that picks one of two child
 * lists from an option value. Each element reports a lock requirement of None, Requires or
 * Consumes. The validation pass, CheckProfileLockRequirement, threads an incoming requirement
 * through sibling elements, each returning the strongest requirement seen so far, and error text
 * is collected upward from children into their parent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("")]
public abstract class ActionQueueElement : MonoBehaviour {
	public string m_description = string.Empty;
	public bool m_isExpanded = true;
	public bool m_isEditingDescription = false;
	public bool m_errorDetected = false;
	public virtual string ActionName { get { return "AQ Element"; } }

	public virtual ProfileLockRequirement LockRequirement { get { return ProfileLockRequirement.None; } }
	/// <summary>
	/// Any value above None counts, so a consuming element also reports that it requires the lock.
	/// </summary>
	public bool RequiresProfileLock { get { return LockRequirement > ProfileLockRequirement.None; } }
	public bool ConsumesProfileLock { get { return LockRequirement == ProfileLockRequirement.Consumes; } }

	/// <summary>
	/// Plain actions return an empty array; a branch returns the list chosen by its option.
	/// </summary>
	public abstract ActionQueueElement[] Children { get; }
	public virtual bool ErrorDetected {
		get { return m_errorDetected; }
		set { m_errorDetected = value; }
	}
	/// <summary>
	/// Filled by CheckProfileLockRequirement; a branch concatenates its children's text into its
	/// own.
	/// </summary>
	public string ErrorText { get; set; }
	public abstract ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited);
}

#region ActionBranch
public class ActionBranch : ActionQueueElement {
	public OptionBool m_option;
	public List<ActionQueueElement> m_trueList = new List<ActionQueueElement>(); // if true
	public List<ActionQueueElement> m_falseList = new List<ActionQueueElement>(); // if false
	/// <summary>
	/// Result of the last CheckProfileLockRequirement run; LockRequirement returns it, so it stays
	/// at its default until a check has run.
	/// </summary>
	protected ProfileLockRequirement m_maxRequirement;

	#region ActionQueueElement
	public override string ActionName { get { return "Action Branch"; } }
	public override ProfileLockRequirement LockRequirement { get { return m_maxRequirement; } }
	/// <summary>
	/// A null option counts as false, so only the false list is returned then.
	/// </summary>
	public override ActionQueueElement[] Children {
		get {
			if (m_option != null && m_option.Value) {
				return m_trueList.ToArray();
			}
			else {
				return m_falseList.ToArray();
			}
		}
	}
	/// <summary>
	/// Each list is checked on its own, starting from the same incoming value, and each child
	/// receives the highest requirement seen so far in its list. The branch keeps the higher of the
	/// two results. Example: true list [Save], empty false list, incoming None gives Consumes
	/// against None, so the branch reports Consumes and the mismatch error below is added.
	/// </summary>
	public override ProfileLockRequirement CheckProfileLockRequirement(ProfileLockRequirement incoming, HashSet<ActionQueue> visited) {
		ProfileLockRequirement maxTrueRequirement = incoming;
		ProfileLockRequirement maxFalseRequirement = incoming;
		foreach (ActionQueueElement element in m_trueList) {
			ProfileLockRequirement requirement = element.CheckProfileLockRequirement(maxTrueRequirement, visited);
			if (requirement > maxTrueRequirement) {
				maxTrueRequirement = requirement;
			}
		}
		foreach (ActionQueueElement element in m_falseList) {
			ProfileLockRequirement requirement = element.CheckProfileLockRequirement(maxFalseRequirement, visited);
			if (requirement > maxFalseRequirement) {
				maxFalseRequirement = requirement;
			}
		}
		
		if (maxTrueRequirement > maxFalseRequirement) {
			m_maxRequirement = maxTrueRequirement;
		}
		else {
			m_maxRequirement = maxFalseRequirement;
		}
		
		ErrorText = string.Empty;
		foreach (ActionQueueElement element in m_trueList) {
			ErrorText += element.ErrorText;
		}
		foreach (ActionQueueElement element in m_falseList) {
			ErrorText += element.ErrorText;
		}
		if (m_trueList.Count > 0 && m_option == null) {
			ErrorText += ActionName + " has if-true actions and an empty option slot\n";
		}
		// Later steps are checked against the single value this branch returns, so both paths must
		// agree whenever either one consumes the lock.
		if (maxTrueRequirement != maxFalseRequirement && m_maxRequirement == ProfileLockRequirement.Consumes) {
			ErrorText += "Both branches of Action Branch must consume profile lock if either branch does\n";
		}
		
		// Error state comes only from the gathered text, so any child's error also marks the
		// branch.
		ErrorDetected = ErrorText != string.Empty;
		return m_maxRequirement;
	}
	#endregion ActionQueueElement
}
#endregion ActionBranch
