/*
 * Shows the notifications form once a watched object becomes active. Start calls
 * canvasAnimationOnFinish.Starting, and a coroutine turns checking on after 1 second. Update then
 * waits for objectToCheckVisibility to be active in the hierarchy, shows the form and calls
 * Starting again. Clearing _checkObject makes this happen only once.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class UITutorialWarehouseAskNotifications : MonoBehaviour
{
    public Transform objectToCheckVisibility;

    public Transform    formAskNotifications;

    public CanvasAnimation  canvasAnimationOnFinish;

    private bool _checkObject;

    void Start()
    {
        canvasAnimationOnFinish.Starting();
        StartCoroutine(CheckObject());
    }

    IEnumerator CheckObject()
    {
        yield return new WaitForSeconds(1f);
        _checkObject = true;
    }

    void Update()
    {
        if (_checkObject && objectToCheckVisibility.gameObject.activeInHierarchy)
        {
            _checkObject = false;
            formAskNotifications.gameObject.SetActive(true);
            canvasAnimationOnFinish.Starting();
        }
    }
}
