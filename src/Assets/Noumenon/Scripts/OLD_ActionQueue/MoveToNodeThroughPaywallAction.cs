/*
 * Moves to a node like the plain move action, but the target depends on a full-version option.
 * When it is set, the success node loads; otherwise the upsell screen is configured with both node
 * names and the option, the paywall is logged, and that screen loads instead. PerformMove returns
 * the fade time, which playing waits out and skipping ignores.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class MoveToNodeThroughPaywallAction : Action {
	public OptionBool m_fullVersionOption;
	public bool m_whiteOut;
	public bool m_useStandardSFX;
	public TransitionType m_soundSet;
	public string m_successNodeName = string.Empty;
	public string m_failureNodeName = string.Empty;

	#region ActionQueueElement
	public override string ActionName { get { return "Move to Node through Paywall"; } }
	public override ProfileLockRequirement LockRequirement { get { return ProfileLockRequirement.Consumes; } }
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		processor.TransferProfileLock().Clear();
		if (m_useStandardSFX) {
			TransitionSounds.Play(m_soundSet);
		}
		float fadeTime = PerformMove();
		
		// Waits for the fade unless SkipWhilePlaying sets the flag first.
		float endTime = Time.time + fadeTime;
		while (Time.time < endTime && !m_skipping) {
			yield return 1;
		}
		m_skipping = false;
		yield break;
	}
	#endregion ActionQueueElement
	
	#region Action
	public override Coroutine Skip(ActionProcessor processor) {
		processor.TransferProfileLock().Clear();
		PerformMove();
		return null;
	}
	#endregion Action
	
	/// <summary>
	/// Requires m_fullVersionOption to be assigned, since its Value is read directly. Returns the
	/// loader's fade time for whichever scene was chosen.
	/// </summary>
	protected float PerformMove() {
		if (m_fullVersionOption.Value) {
			if (m_whiteOut) {
				return SceneLoader.LoadSceneThroughWhite(m_successNodeName);
			}
			else {
				return SceneLoader.LoadSceneThroughBlack(m_successNodeName);
			}
		}
		else {
			// Both names and the option are passed so the upsell screen holds the success and
			// failure targets.
			UpsellScreen.Configure(m_successNodeName, m_failureNodeName, new OptionBool[] { m_fullVersionOption });
			BFGLib.LogPurchasePayWallShown("Freemium Content Finished");
			if (m_whiteOut) {
				return SceneLoader.LoadSceneThroughWhite(UpsellScreen.SceneName);
			}
			else {
				return SceneLoader.LoadSceneThroughBlack(UpsellScreen.SceneName);
			}
		}
	}
}
