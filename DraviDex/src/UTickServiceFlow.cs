/*
 * When the game flow pauses or resumes, stops or restarts every registered tick service.
 */
using BRARIMEX;

public class UTickServiceFlow : GameFlow
{
    public override void OnPause(bool isPaused)
    {
        foreach (var service in UTickService.Services)
        {
            service.IsRunning = !isPaused;
        }
    }
}
