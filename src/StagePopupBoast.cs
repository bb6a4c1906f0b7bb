using ElsarixFramework;

/// <summary>
/// The popup that tells friends of a new record. Its list clears the sent friends through
/// m_ClearUIHandler once a message went out.
/// </summary>
public class StagePopupBoast : Stage
{
    public delegate void ClearUIHandler();
    public static ClearUIHandler m_ClearUIHandler;
}
