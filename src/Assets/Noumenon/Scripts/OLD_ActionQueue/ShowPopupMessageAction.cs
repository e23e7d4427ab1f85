/*
 * Shows a popup message and by default does not wait. When set to wait, it suppresses the lockout
 * indicator, passes OnMessageCleared as the clear callback, and polls m_waiting each frame until
 * that callback fires.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
public class ShowPopupMessageAction : Action {
	public PopupMessage m_popupMessage;
	public PopupMessageStyle m_style;
	protected bool m_waiting;
	
	public ShowPopupMessageAction() : base() {
		m_wait = false;
	}
	#region ActionQueueElement
	public override string ActionName { get { return "Show Popup Message"; } }
	protected override IEnumerator _StartAction(ActionProcessor processor) {
		if (Waits) {
			LockoutIndicator.AddSuppressor(this);
			
			m_waiting = true;
			PopupMessageDisplay.ShowMessage(m_popupMessage, m_style,
				new PopupMessageDisplay.OnMessageCleared(OnMessageCleared));
			while (m_waiting) {
				yield return 0;
			}
			
			LockoutIndicator.RemoveSuppressor(this);
		}
		else {
			PopupMessageDisplay.ShowMessage(m_popupMessage, m_style);
		}
	}
	#endregion ActionQueueElement
	
	#region Action
	/// <summary>
	/// A waiting popup ends the processor's skip, so the message and the steps after it play
	/// normally; in both cases the message is still shown.
	/// </summary>
	public override Coroutine Skip(ActionProcessor processor) {
		if (Waits) {
			processor.StopSkipping();
		}
		return StartAction(processor);
	}
	/// <summary>
	/// Clear callback from the popup display; it ends the wait loop in _StartAction.
	/// </summary>
	public void OnMessageCleared() {
		m_waiting = false;
	}
	#endregion Action
}
