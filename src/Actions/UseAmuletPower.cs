using System.Collections;
using UnityEngine;

/// <summary>
/// Forces the player to use their amulet's powers.
/// </summary>
/// <seealso cref="Amulet.TryUsePower()"/>
public class UseAmuletPower : Action {
    public override string ActionName {
        get { return "Use Amulet Power"; }
    }

    protected override IEnumerator _StartAction(ActionProcessor processor) {
        Amulet.TryUsePower();
        yield return 1;
    }
}
