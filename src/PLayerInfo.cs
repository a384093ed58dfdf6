/// <summary>
/// What the play scene starts with: the mode and the level picked.
/// </summary>
public class PLayerInfo {
    public static int MODE = 0;
    public static Player MapPlayer;
}
