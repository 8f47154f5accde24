/// <summary>
/// The tutorial battle (scene 7): the battle under the name GPlayer.play_wave looks for.
/// </summary>
public class GameTutorial : GameRuns {
}
