/// <summary>
/// Sent through Messenger under "Game Event".
/// </summary>
public enum GameEvent
{
    CHARACTER_CHANGE,
    BoughtStarterPack
}
