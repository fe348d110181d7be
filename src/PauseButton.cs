/*
 * Makes the pause button non-interactable on victory, on failure and on the pre-death event.
 * Nothing in this class makes it interactable again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour
{
    public Button button;
    
    /// <summary>
    /// The listeners follow the object's enabled state, so events that fire while it is disabled
    /// are missed and the button keeps its current state.
    /// </summary>
    void OnEnable()
    {
        EventManager.instance.onGameVictory.AddListener(OnGameVictory);
        EventManager.instance.onGameFail.AddListener(OnGameFail);
        EventManager.instance.onGamePreDie.AddListener(OnGamePreDie);
    }

    void OnDisable()
    {
        EventManager.instance.onGameVictory.RemoveListener(OnGameVictory);
        EventManager.instance.onGameFail.RemoveListener(OnGameFail);
        EventManager.instance.onGamePreDie.RemoveListener(OnGamePreDie);
    }

    #region Event Callbacks

    void OnGameVictory()
    {
        EnableButton(false);
    }

    void OnGameFail()
    {
        EnableButton(false);
    }

    void OnGamePreDie()
    {
        EnableButton(false);
    }

    #endregion
    
    #region Utils

    private void EnableButton(bool enable)
    {
        button.interactable = enable;
    }
    #endregion
}
