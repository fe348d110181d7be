/*
 * Quits the application when the exit button handler is invoked.
 */
using UnityEngine;

public class UIExitGame : UIForm
{
    public void OnExitGameButtonClicked()
    {
        Application.Quit();
    }
}
