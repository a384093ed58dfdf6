/// <summary>
/// Progress of one level. Level counts over all worlds from 1: world w holds w*100+1 and on.
/// </summary>
public class Player {
    public int Level;
    public bool Locked;
    public int Stars;
    public int HightScore;
}
