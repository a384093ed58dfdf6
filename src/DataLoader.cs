using System.Text;

/// <summary>
/// Level progress stored under DATA on the first launch: 297 levels of four fields (locked flag,
/// stars, best score, a fourth field), each followed by a comma. Only level 1 is unlocked.
/// </summary>
public class DataLoader {
    public static string sDataDefault = BuildDataDefault();

    private static string BuildDataDefault() {
        StringBuilder pBuilder = new StringBuilder();
        for (int i = 0; i < 297; i++) {
            pBuilder.Append(i == 0 ? "false" : "true").Append(",0,0,0,");
        }
        return pBuilder.ToString();
    }
}
