/*
 * Queues messages, each with an optional icon, and shows them one at a time in a container. A
 * single coroutine, started only when none is running, checks each frame and loads the next
 * message whenever the container is inactive. Each message therefore waits until something else
 * deactivates the container showing the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MessageEntryHUD : MonoBehaviour
{
    public Text labelDescription;
    public Image icon;
    public Transform container;

    private bool _coroutinePlaying;

    private List<MessageEntry> _pendingMessages = new List<MessageEntry>();

    public void Show(string message, Sprite icon = null)
    {
        _pendingMessages.Add(new MessageEntry(message, icon));

        if (!_coroutinePlaying)
        {
            StartCoroutine(ShowCoroutine());
        }
    }

    private IEnumerator ShowCoroutine()
    {
        _coroutinePlaying = true;

        while (_pendingMessages.Count > 0)
        {
            if (!container.gameObject.activeSelf)
            {
                MessageEntry m = _pendingMessages[0];
                labelDescription.text = m.message;
                // A null icon hides the image instead of showing an empty sprite.
                icon.gameObject.SetActive(m.icon != null);
                icon.sprite = m.icon;
                _pendingMessages.RemoveAt(0);
                container.gameObject.SetActive(true);
            }
            yield return null;
        }

        _coroutinePlaying = false;
    }

    private class MessageEntry
    {
        public string message;
        public Sprite icon;

        public MessageEntry() { }

        public MessageEntry(string message, Sprite icon)
        {
            this.message = message;
            this.icon = icon;
        }
    }
}
