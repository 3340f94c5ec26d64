using System.Collections.Generic;

/// <summary>
/// The octopus that jumps among the fish. It is never caught; each penguin that hits it counts once.
/// </summary>
public class Fish_3 : Fish {

    private List<int> m_hitIndexList = new List<int>();

    /// <summary>
    /// Records the penguin's index on its first hit, so a later contact by the same penguin is a
    /// duplicate.
    /// </summary>
    public bool isDuplicated(int index) {
        if (m_hitIndexList.Contains(index)) {
            return true;
        }
        m_hitIndexList.Add(index);
        return false;
    }
}
