/// <summary>
/// Horse mini-game states: one horse's lifecycle, and the screen's flow from menu through race.
/// </summary>
public enum MG1HorseState{
    NotReady = 0,
    Comming = 1,
    Idle = 2,
    Running = 3,
    Finished = 4,
}

public enum MiniGameHorseState{
    Menu = 0,
    HorseCustomization = 1,
    Opening = 11,
    CountingDown = 12,
    Running = 13,
    Finishing = 14,
    Checkpoint = 15,
}
