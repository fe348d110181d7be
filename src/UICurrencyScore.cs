/*
 * Counter for one currency that animates toward its new value. Start tints the text and reads the
 * first value; later enables resync to the current value without animating. While enabled,
 * onCurrencyChanged for this type calls UpdateStats. A change fades the glow from full to zero and
 * counts the text from old to new over 0.8 seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICurrencyScore : MonoBehaviour
{
    public CurrencyData.Type currencyType;
    public bool showMax;
    public Text currencyQuantity;
    public CanvasGroup currencyGlow;

    private const float _animationTime = 0.8f;
    /// <summary>
    /// Keeps OnEnable from resyncing before Start has done the first sync.
    /// </summary>
    private bool _initialized;
    private int _previousValue;

    void Start()
    {
        CurrencyData cData = InventoryData.instance.GetCurrencyByType(currencyType);
        if (cData != null)
        {
            currencyQuantity.color = cData.color;
        }

        _previousValue = CurrencyManager.instance.GetCurrency(currencyType);
        SetQuantityTextValue(_previousValue);
        currencyGlow.gameObject.SetActive(false);
        UpdateStats();
        _initialized = true;
    }

    void OnEnable()
    {
        EventManager.instance.onCurrencyChanged.AddListener(OnCurrencyChanged);

        if (_initialized)
        {
            _previousValue = CurrencyManager.instance.GetCurrency(currencyType);
            SetQuantityTextValue(_previousValue);
            currencyGlow.gameObject.SetActive(false);
            UpdateStats();
        }
    }

    void OnDisable()
    {
        EventManager.instance.onCurrencyChanged.RemoveListener(OnCurrencyChanged);
    }

    void OnCurrencyChanged(CurrencyData.Type t)
    {
        if (currencyType == t)
        {
            UpdateStats();
        }
    }

    void UpdateStats()
    {
        int currency = CurrencyManager.instance.GetCurrency(currencyType);

        // Only a real change animates. _previousValue is updated after the coroutine starts, so
        // the coroutine's first step still reads the old value.
        if (currency != _previousValue)
        {
            currencyGlow.gameObject.SetActive(true);
            currencyGlow.DOKill();
            currencyGlow.alpha = 1.0f;
            currencyGlow.DOFade(0f, _animationTime);

            // Started and stopped by name so a new change cancels a running count. The new count
            // starts from the last target, not from the number on screen.
            StopCoroutine("ChangeCurrencyValueText");
            StartCoroutine("ChangeCurrencyValueText", currency);

            _previousValue = currency;
        }
    }

    IEnumerator ChangeCurrencyValueText(int newValue)
    {
        int oldValue = _previousValue;

        var elapsed = 0f;
        while (elapsed <= _animationTime)
        {
            yield return null;
            elapsed += Time.deltaTime;
            // Example: from 100 to 200, at 0.4 s the text shows 150. The last step clamps to 1, so
            // it ends exactly on 200.
            SetQuantityTextValue((int)Mathf.Lerp(oldValue, newValue, Mathf.InverseLerp(0.0f, _animationTime, elapsed)));
        }
    }

    void SetQuantityTextValue(int value)
    {
        // With showMax the text reads value/max, for example 3/5.
        if (showMax)
            currencyQuantity.text = (value.ToString() + "/" + CurrencyManager.instance.GetMaxCurrency(currencyType));
        else
            currencyQuantity.text = value.ToString();
    }
}
