/*
 * Raises the tutorial player trigger event whenever any collider enters its 2D trigger.
 */
using UnityEngine;

public class TutorialPlayerTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        EventManager.instance.onTutorialPlayerTriggerEnter.Invoke();
    }
}
