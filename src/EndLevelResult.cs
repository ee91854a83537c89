using UnityEngine;

/// <summary>
/// How a level ended: win, lose or quit, valued 0 to 2.
/// </summary>
public enum EndLevelResult {
    END_WIN,
    END_LOSE,
    END_QUIT
}
