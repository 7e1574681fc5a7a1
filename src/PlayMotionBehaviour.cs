/// <summary>
/// The other name of TorriMexBehaviour, used by the screens and the fight classes; it adds
/// nothing.
/// </summary>
public class PlayMotionBehaviour : TorriMexBehaviour
{
}
