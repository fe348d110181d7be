using UnityEngine;

/// <summary>
/// A loading screen put over the menu while something slow runs (a cloud sync); whoever shows it
/// must hide it.
/// </summary>
public class LoadingScreenManager : MonoBehaviour
{
    public static LoadingScreenManager instance = null;

    public Transform loadingScreen;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void ShowLoading()
    {
        loadingScreen.gameObject.SetActive(true);
    }

    public void HideLoading()
    {
        loadingScreen.gameObject.SetActive(false);
    }
}
