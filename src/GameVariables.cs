/// <summary>
/// The world and level picked, kept across scenes.
/// </summary>
public class GameVariables {
    public static int nCurrentWorld = 0;
    public static int nCurrentLevel = 0;
}
