/// <summary>
/// Stages of a round, broadcast by GameplayManager as "Gameplay Event".
/// </summary>
public enum GameplayState
{
    prestart,
    playing,
    died,
    endSession,
    restart,
    end,
    game
}
