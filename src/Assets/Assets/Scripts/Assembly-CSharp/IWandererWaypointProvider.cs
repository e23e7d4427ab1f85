/// <summary>
/// Declares one void method taking a Wanderer, so implementers return no value to the caller.
/// </summary>
public interface IWandererWaypointProvider
{
    void GetWaypoints(Wanderer wanderer);
}
