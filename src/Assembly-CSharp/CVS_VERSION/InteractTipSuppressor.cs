/// <summary>
/// Adds its Enabled check to InteractTip's suppressors on Awake and removes an equal delegate, with
/// the same target and method, on destroy.
/// </summary>
public class InteractTipSuppressor : OptionControlled
{
	public bool IsInteractTipSuppressed()
	{
		return Enabled;
	}

	private void Awake()
	{
		InteractTip.Suppressors.Add(new InteractTip.SuppressorDelegate(IsInteractTipSuppressed));
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        InteractTip.Suppressors.Remove(new InteractTip.SuppressorDelegate(IsInteractTipSuppressed));
    }
}
