/// <summary>
/// Game root phases from menu through play and pause to game over.
/// </summary>
public enum GameRootState
{
    Menu = 0x0,
    Playing = 0x1,
    Pause = 0x2,
    GameOver = 0x3
}
