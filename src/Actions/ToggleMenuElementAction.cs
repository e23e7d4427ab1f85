using System.Collections;
using UnityEngine;

/// <summary>
/// Toggles a particular menu element in the Library.
/// </summary>
/// <seealso cref="MenuElementManager.Open(string,Vector3,bool)"/>
/// <seealso cref="MenuElementManager.Close()"/>
public class ToggleMenuElementAction : Action {
    /// <summary>
    /// The name of the menu element to toggle.
    /// </summary>
    public string ElementName = string.Empty;

    private bool m_bWaiting;

    public ToggleMenuElementAction() {
        // Set this action to not wait by default
        m_wait = false;
    }

    public override string ActionName {
        get { return "Toggle Menu Element"; }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor) {
        MenuElementManager.ToggleElement(ElementName);

        if (Waits) {
            // Add a suppressor if this element toggle will desire one
            LockoutIndicator.AddSuppressor(this);

            m_bWaiting = true;
            MenuElementManager.OverrideLockout = true;
            MenuElementManager.OnMenuElementsClosed += StopWaiting;
            while (m_bWaiting && !m_skipping)
                yield return 1;
            MenuElementManager.OverrideLockout = false;
            MenuElementManager.OnMenuElementsClosed -= StopWaiting;

            // Remove the suppressor added above
            LockoutIndicator.RemoveSuppressor(this);
        }
        m_skipping = false;
    }

    public override Coroutine Skip(ActionProcessor processor) {
        // If waiting, stop waiting
        if (Waits)
            processor.StopSkipping();

        return StartAction(processor);
    }

    private void StopWaiting() {
        m_bWaiting = false;
    }
}
